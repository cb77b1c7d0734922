/*
 * While the context menu of the list-box comment button is open, TextBlockButtonCut shows
 * vooo.SegCommentUsePrevString; its own text is saved in SegCommButtonIfRightClicked and restored
 * on closing.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {

        private void SegmentCommentButtonAtListBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (vooo.SegCommentUsePrevString == "") { return; }
            SegCommButtonIfRightClicked = TextBlockButtonCut.Text;
            TextBlockButtonCut.Text = vooo.SegCommentUsePrevString;
        }

        private void SegmentCommentButtonAtListBox_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            // An empty saved text means opening swapped nothing, so there is nothing to restore.
            if (SegCommButtonIfRightClicked == "" || vooo.SegCommentUsePrevString == "") { return; }
            TextBlockButtonCut.Text = SegCommButtonIfRightClicked;
            SegCommButtonIfRightClicked = "";
        }

    }
}
