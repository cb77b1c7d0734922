/*
 * Reports whether an NPOI library file is missing from the running executable's folder, and can
 * tell the user which files were expected.
 */
using LibVLCSharp.Shared;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        #region NPOING

        /// <summary>
        /// Returns true when NPOI.Core.dll or NPOI.OOXML.dll is absent from the folder of the
        /// process's main module. The message naming both paths appears only when ifShowMessage is
        /// "yy".
        /// </summary>
        private bool BoolFileNotExistNPOI(string FromWhere, string ifShowMessage)
        {
            string dirApp = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            string checkfile1 = dirApp + @"\NPOI.Core.dll";
            string checkfile2 = dirApp + @"\NPOI.OOXML.dll";

            if (File.Exists(checkfile1) == false || File.Exists(checkfile2) == false)
            {
                if (ifShowMessage == "yy")
                {
                    MainWindowVM.MessageBoxMaOKAndCliStatic("NPOI file is missing" + "\n\n" + checkfile1 + "\n" + checkfile2, "Error");
                }

                return true;
            }

            return false;
        }

        #endregion
    }
}
