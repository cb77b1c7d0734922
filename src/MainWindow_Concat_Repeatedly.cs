/*
 * Estimates the result of joining the opened file to itself a user-chosen number of times, and
 * shows the dialog for that job. The size is the file length times the count, in MiB, and the
 * duration is the source duration times the count. The estimate is computed when the menu item
 * opens the dialog and again each time the count input changes. Cancelling stamps the
 * preview-suppression time and then hides the dialog.
 */
using GalaSoft.MvvmLight;
using LibVLCSharp.Shared;
using LibVLCSharp.WPF;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Media;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Color = System.Windows.Media.Color;
using ComboBox = System.Windows.Controls.ComboBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;
using DataFormats = System.Windows.DataFormats;
using FontFamily = System.Windows.Media.FontFamily;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Keyboard = System.Windows.Input.Keyboard;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using ToolTip = System.Windows.Controls.ToolTip;

namespace SelvaTro {
    public partial class MainWindow : MetroWindow {

        private void ConcatRepeatedlyFileEstimatedValue() {
            if (SourceNullReturnVoid()) { return; }

            // A value that cannot be parsed as an integer, or a count of 1 or less, leaves the
            // previous estimate texts unchanged.
            if (!int.TryParse($"{ConcatRepeatedlyFileWindowUserInput.Value}", out int aa) || aa <= 1) { return; }

            // bb * aa is a long product that is then divided by a double, giving MiB truncated
            // toward zero: 10,485,760 bytes with a count of 3 gives 31,457,280 / 1048576.0 = 30.
            long bb = new FileInfo(pathOfOpenedFile).Length;
            //double at first define as long, then define as double, the result will be long.
            bb = (long)(bb * aa / 1048576.0);

            // The pattern groups digits with the culture's thousands separator, and the final 0
            // makes a zero result print as "0" instead of an empty string.
            ConcatRepeatedlyFileWindowTextForSize.Text = string.Format($"{bb:###,###,###,###,###,###,##0}");
            ConcatRepeatedlyFileWindowTextForDuration.Text = TimeSS_DayN_F0(vooo.SourceDuration * aa);
        }

        private void ConcatRepeatedlyCurrentFileMenuItem_Click(object sender, RoutedEventArgs e) {
            // The estimate is filled in before the dialog is shown, so the dialog opens with
            // numbers for the current count.
            ConcatRepeatedlyFileEstimatedValue();

            CenterRootGridVoidVisible(ConcatRepeatedlyFileWindowRoot);

            Keyboard.Focus(ConcatRepeatedlyFileWindowUserInput);
        }

        private void ConcatRepeatedlyFileWindowUserInput_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            ConcatRepeatedlyFileEstimatedValue();
        }

        public void ConcatRepeatedlyFileWindowCloseVoid() {
            CenterRootGridVoidCollapsed();

            ConcatRepeatedlyFileWindowRoot.Visibility = Visibility.Collapsed;
        }

        private void ConcatRepeatedlyFileWindowButtonCancel_Click(object sender, RoutedEventArgs e) {
            // Records the click time so that the slider hover preview ignores a mouse entry within
            // 500 ms of it, for example when the dialog closes above the slider.
            PreviewNoJobs();

            ConcatRepeatedlyFileWindowCloseVoid();
        }

    }
}
