/*
 * Opens and cancels the merge-image dialog. The menu item shows the dialog inside the shared
 * center root grid and puts keyboard focus on its input box. Cancel stamps the preview-suppression
 * time, collapses the center grid and then collapses the dialog's own root.
 */
using GalaSoft.MvvmLight;
using LibVLCSharp.Shared;
using LibVLCSharp.WPF;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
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

        private void MergeImageMenuItem_Click(object sender, RoutedEventArgs e) {
            CenterRootGridVoidVisible(MergeImageWindowRoot);

            // Focus is set after the dialog is made visible, because a collapsed element cannot
            // take keyboard focus.
            Keyboard.Focus(MergeImageWinInputBox);
        }

        private void MergeImageWinButtonCancel_Click(object sender, RoutedEventArgs e) {
            // Without this stamp, the pointer resting over the time slider after the dialog closes
            // could open the hover preview at once.
            PreviewNoJobs();
            CenterRootGridVoidCollapsed();
            MergeImageWindowRoot.Visibility = Visibility.Collapsed;
        }

    }
}
