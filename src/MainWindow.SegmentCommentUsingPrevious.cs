/*
 * Writes the previously used comment word, or any given text, onto the selected segment only.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {

        private void SegmentComment_Comment_UsingPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (SegmentCommentWordPrevious == "") { return; }
            SegmentCommentOnThisOne(SegmentCommentWordPrevious);
        }

        private void SegmentCommentOnThisOne(string ssTempO)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            int index = listBox.SelectedIndex;
            if (index < 0) { return; }
            string ssTempCurVoid = "";
            try
            {
                string ssCommentBlank = "   Comment   ";

                // Null or empty text is stored as the placeholder, but SegmentCommentOnVoidCommonA
                // still receives the text as given.
                if (string.IsNullOrEmpty(ssTempO)) { vooo.ProjectSegmentList[index].SegmentCommentString = ssCommentBlank; }
                else
                {
                    // ssTempCurVoid stays empty for the placeholder and is written in finally, so
                    // SegCommTextBoxCurr shows blank instead of the placeholder even if an
                    // exception was caught.
                    if (ssTempO != ssCommentBlank) { ssTempCurVoid = ssTempO; }
                    vooo.ProjectSegmentList[index].SegmentCommentString = ssTempO;
                }
                SegmentCommentOnVoidCommonA(ssTempO);
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, ");
            }
            finally
            {
                SegCommTextBoxCurr.Text = ssTempCurVoid;
            }

        }
    }
}
