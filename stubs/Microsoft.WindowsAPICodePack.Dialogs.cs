// Replaces Microsoft.WindowsAPICodePack.Dialogs (CommonOpenFileDialog, CommonFileDialogResult): a
// small stand-in with only the members SelvaTro uses, handing on to the WPF folder dialog.
using System.Collections.Generic;
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { Ok, Cancel }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }

        /// <summary>The folders picked by the last ShowDialog.</summary>
        public IEnumerable<string> FileNames { get; private set; } = new string[0];

        public CommonFileDialogResult ShowDialog()
        {
            var folders = new OpenFolderDialog { Multiselect = Multiselect };
            if (folders.ShowDialog() != true) return CommonFileDialogResult.Cancel;
            FileNames = folders.FolderNames;
            return CommonFileDialogResult.Ok;
        }
    }
}
