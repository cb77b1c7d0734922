/*
 * Keeps up to ten favorite comment words in the TextBlocks SegmentCommentWinFav1 to
 * SegmentCommentWinFav10. The add button stores the text of SegCommTextBoxA in a slot, a left
 * click on a slot copies its text back into SegCommTextBoxA, and a right click empties the slot.
 * Every change to a slot's text sets IfSegCommentWinFavModified to "yy"; left clicks change no
 * slot and leave the flag as it is.
 */
using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Empty text is ignored and the placeholder "   Comment   " is refused with a message; no
        /// check is made for duplicates, so one word can fill several slots.
        /// </summary>
        private void SegmentCommentButtonSetFavoriteWords_Click(object sender, RoutedEventArgs e)
        {
            string ssComment = SegCommTextBoxA.Text;
            if (string.IsNullOrEmpty(ssComment)) { return; }
            if (ssComment == "   Comment   ") { MainWindowVM.MessageBoxMaOKOnly("The word '" + ssComment + "' is not allowed as a favorite .", ""); return; }
            // List order fixes the slot numbers: index 0 is slot 1 and index 9 is slot 10, the
            // fallback slot.
            List<TextBlock> oFav = new List<TextBlock>(10) { SegmentCommentWinFav1, SegmentCommentWinFav2, SegmentCommentWinFav3, SegmentCommentWinFav4, SegmentCommentWinFav5, SegmentCommentWinFav6, SegmentCommentWinFav7, SegmentCommentWinFav8, SegmentCommentWinFav9, SegmentCommentWinFav10 };
            string ssIfFull = "";
            // The loop stops at Count - 1, so only slots 1 to 9 are searched for an empty one, and
            // ssIfFull becomes "yy" when one is found. Otherwise slot 10 receives the word whether
            // it was empty or not: with slots 1 to 9 full, each new word replaces the previous
            // content of slot 10.
            for (int i = 0; i < oFav.Count - 1; i++)
            {
                if (string.IsNullOrEmpty(oFav[i].Text)) { oFav[i].Text = ssComment; ssIfFull = "yy"; break; }
            }
            if (ssIfFull != "yy") { oFav[9].Text = ssComment; }
            IfSegCommentWinFavModified = "yy";
        }

        /// <summary>
        /// Only fills the input box; no segment is commented until one of the commenting actions is
        /// used.
        /// </summary>
        private void SegCommentWinFavApplyVoid(string ss)
        {
            SegCommTextBoxA.Text = ss;
        }

        /// <summary>
        /// Each left-click handler passes its own slot's text, so clicking an empty slot empties
        /// SegCommTextBoxA.
        /// </summary>
        private void SegmentCommentWinFav1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav1.Text);
        }

        private void SegmentCommentWinFav2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav2.Text);
        }

        private void SegmentCommentWinFav3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav3.Text);
        }

        private void SegmentCommentWinFav4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav4.Text);
        }

        private void SegmentCommentWinFav5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav5.Text);
        }

        private void SegmentCommentWinFav6_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav6.Text);
        }

        private void SegmentCommentWinFav7_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav7.Text);
        }

        private void SegmentCommentWinFav8_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav8.Text);
        }

        private void SegmentCommentWinFav9_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav9.Text);
        }

        private void SegmentCommentWinFav10_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegCommentWinFavApplyVoid(SegmentCommentWinFav10.Text);
        }



        /// <summary>
        /// Each right-click handler empties its own slot, which makes that slot available to the
        /// next add if it is among slots 1 to 9.
        /// </summary>
        private void SegmentCommentWinFav1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav1.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav2_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav2.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav3_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav3.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav4_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav4.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav5_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav5.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav6_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav6.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav7_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav7.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav8_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav8.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav9_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav9.Text = "";
            IfSegCommentWinFavModified = "yy";
        }

        private void SegmentCommentWinFav10_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentCommentWinFav10.Text = "";
            IfSegCommentWinFavModified = "yy";
        }
    }
}
