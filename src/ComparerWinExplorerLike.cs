/*
 * Orders strings the way Windows Explorer orders file names by passing both to shlwapi's
 * StrCmpLogicalW, which compares digit runs numerically.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;
using Binding = System.Windows.Data.Binding;

namespace SelvaTro
{
    public class ComparerWinExplorerLike : IComparer<string>
	{
		[DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
		static extern int StrCmpLogicalW(string x, string y);

		public int Compare(string? x, string? y)
		{
			return StrCmpLogicalW(x, y);
		}
	}
}
