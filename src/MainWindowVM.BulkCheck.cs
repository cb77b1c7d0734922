using GalaSoft.MvvmLight;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace SelvaTro
{
    internal sealed partial class MainWindowVM : ViewModelBase
    {
        #region VoidToMakeCheckBoxClass
        /// <summary>
        /// Collects the checked rows of the file list that suit the job into FileListCheckBoxClass,
        /// with their one-based rows in FileListCheckBoxIndexOriPlus: images for "ImageMerge",
        /// video or audio otherwise. Checked rows that don't suit, or whose file is gone, are
        /// named in one message; CheckBoxClassFileInvalid is then "yy", or "Cancel" when the user
        /// cancels there.
        /// </summary>
        public Task VoidToMakeCheckBoxClass(string kind)
        {
            FileListCheckBoxClass.Clear();
            FileListCheckBoxIndexOriPlus.Clear();
            CheckBoxClassFileInvalid = "";
            string invalidRows = "";

            for (int ii = 0; ii < FileListOfClass.Count; ii++)
            {
                ListViewClass row = FileListOfClass[ii];
                if (!row.IsChecked) { continue; }

                bool suits = kind == "ImageMerge"
                    ? row.ListViewClassKindString == "Image"
                    : row.ListViewClassKindString == "Video" || row.ListViewClassKindString == "Audio";
                if (suits && File.Exists(row.ListViewClassFilePath))
                {
                    FileListCheckBoxClass.Add(row);
                    FileListCheckBoxIndexOriPlus.Add(ii + 1);
                }
                else
                {
                    invalidRows = invalidRows == "" ? $"{ii + 1}" : $"{invalidRows}, {ii + 1}";
                }
            }

            if (invalidRows != "")
            {
                CheckBoxClassFileInvalid = "yy";
                string wanted = kind == "ImageMerge" ? "images" : "video or audio files";
                if (MessageBoxMaYesCancelO($"The checked files at rows  {invalidRows}  are not {wanted} , or no longer exist . They will be skipped .", "", "OK", "Cancel") != MessageBoxResult.OK)
                {
                    CheckBoxClassFileInvalid = "Cancel";
                }
            }
            return Task.CompletedTask;
        }
        #endregion

        #region CutBulkCommandReturnVoid
        /// <summary>
        /// The bulk twin of CutCommandReturnVoid, for a cancelled bulk cut: the flags are cleared,
        /// the file that was open before is loaded again, and the dialog is hidden. The per-run
        /// lists are cleared by VoidBulkSplitFinish.
        /// </summary>
        private async void CutBulkCommandReturnVoid()
        {
            host.CutStartedCommon = "";
            CheckIfBulkCutStarted = "";
            CheckIfReturnAtVoid = "";

            LoadSourceIfNotSameWithCurrentMedia();
            host.CutResultColumnIndexHeaderVoid();
            await MeDialogHideO(host);
        }
        #endregion

        #region ConcatFileNameModifyIfEndsWithNumber
        /// <summary>
        /// The first piece of a split ends in "__{n}s_1_"; the merged name drops the piece number
        /// and keeps the count: "a.__0.00.10.0~0.00.20.0__3s_1_" gives
        /// "a.__0.00.10.0~0.00.20.0__3s_". Other names come back unchanged.
        /// </summary>
        public string ConcatFileNameModifyIfEndsWithNumber(string name)
        {
            if (Regex.IsMatch(name, @"__\d+s_1_$"))
            {
                return name.Substring(0, name.Length - 2);
            }
            return name;
        }
        #endregion
    }
}
