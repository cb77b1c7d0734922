/*
 * Holds one result row's file details: path, name, extension, duration, size, video dimensions,
 * frame rate and timestamps. It is meant for a bound list. Only CutResultClassIndex raises change
 * notifications; the other properties are plain auto-properties. CompareTo supplies an
 * Explorer-like natural order keyed by extension or file name.
 */
using GalaSoft.MvvmLight;
using System;
using System.Runtime.InteropServices;



namespace SelvaTro
{
    /*  2024年4月15日23:41:08
     *  剪切完成后返回的结果类
     *  CutResultClassOO
	 */   
    public class CutResultClassOO : ObservableObject, IComparable
	{
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        static extern int StrCmpLogicalW(string x, string y);

        /// <summary>
        /// Selects the key in CompareTo: "FileExtension" sorts by extension, and any other value,
        /// including null, sorts by file name.
        /// </summary>
        public string? CutResultClassForSortWord { get; set; }
        public string? CutResultClassForBlankSpace { get; set; }
        private int _CutResultClassIndex;
        /// <summary>
        /// MvvmLight's Set stores the value and raises PropertyChanged only when the new value
        /// differs from the stored one.
        /// </summary>
        public int CutResultClassIndex
        {
            get => _CutResultClassIndex;
            set => Set(() => CutResultClassIndex, ref _CutResultClassIndex, value);
        }




		public string? CutResultClassFilePath { get; set; }
		public string? CutResultClassFileName { get; set; }
		/// <summary>
		/// Duration, size, width, height and frame rate each keep a display string alongside the
		/// raw number.
		/// </summary>
		public string? CutResultClassDuration { get; set; }
		public double CutResultClassDurationOriginalDouble { get; set; }
		public long CutResultClassFileSize { get; set; }
		public string? CutResultClassFileSizeForDisplay { get; set; }
		public string? CutResultClassFileExt { get; set; }
		public string? CutResultClassKindString { get; set; }
		public int CutResultClassVideoWidthInt { get; set; }
		public string? CutResultClassVideoWidthString { get; set; }
		public int CutResultClassVideoHeightInt { get; set; }
		public string? CutResultClassVideoHeightString { get; set; }
		public int CutResultClassFrameRateInt { get; set; }
		public string? CutResultClassFrameRateString { get; set; }
		public string? CutResultClassCreationTime { get; set; }
		public string? CutResultClassModifiedTime { get; set; }



		public int CompareTo(object? obj)
		{
			CutResultClassOO thisRow = this;
			CutResultClassOO otherRow = (CutResultClassOO)obj!;


			// Only this row's sort word is read, so every row in one sort should carry the same
			// value for the order to be consistent. StrCmpLogicalW compares digit runs as numbers,
			// so "part2.mp4" sorts before "part10.mp4".
			if (thisRow.CutResultClassForSortWord == "FileExtension")
			{
				return StrCmpLogicalW(thisRow.CutResultClassFileExt, otherRow.CutResultClassFileExt);    //此为sol 2024年4月14日 20:32:21
			}
			else
				return StrCmpLogicalW(thisRow.CutResultClassFileName, otherRow.CutResultClassFileName);
		}
	}
}
