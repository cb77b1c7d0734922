/*
 * Clears comments on every segment that meets a chosen condition by writing the placeholder "
 * Comment   ". The condition is one of: the same comment as the selected segment, the same text as
 * SegCommTextBoxA, a given checkbox state, matching comment text plus checkbox state, or a 1-based
 * range plus checkbox state. The content and range variants are reached through dialogs opened by
 * SegCheckByCommentWinOpen and SegCheckByRangeWinOpen in the "ClearAll" mode, whose results are
 * applied by SegClearAllByCommContent and SegClearAllByRangeVoid. Every bulk path brackets its
 * loop with the UndoIsBulk/BulkCountAtLog setup and UndoBulkCountModify in finally, then refreshes
 * the commented count.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {

        private void SegmentComment_ClearAll_If_SameWithMe_Click(object sender, RoutedEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            int index = listBox.SelectedIndex; if (index < 0) { return; }
            try
            {
                UndoIsBulk = -11; BulkCountAtLog = 0;
                // The key is read once before the loop because the loop overwrites the selected
                // segment too; reading it per iteration would switch the key to the placeholder
                // partway through.
                string ssTmpSame = vooo.ProjectSegmentList[index].SegmentCommentString;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    if (ssTmpSame == vooo.ProjectSegmentList[i].SegmentCommentString)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = "   Comment   ";
                    }
                }
                SegCommTextBoxCurr.Text = "";
                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, ");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }

        private void SegmentComment_ClearAll_If_SameWith_TextBox_Click(object sender, RoutedEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            string ssIfSome = SegCommTextBoxA.Text; if (string.IsNullOrEmpty(ssIfSome)) { return; }
            int index = listBox.SelectedIndex;
            // Whether the selected segment matches must be recorded before the loop, because
            // afterwards its comment is already the placeholder; ssIsMe set to "yy" marks that
            // case.
            string ssIsMe = ""; if (index >= 0 && ssIfSome == vooo.ProjectSegmentList[index].SegmentCommentString) { ssIsMe = "yy"; }
            try
            {
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    if (ssIfSome == vooo.ProjectSegmentList[i].SegmentCommentString)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = "   Comment   ";
                    }
                }
                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, ");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
                // The current-comment box is emptied only when nothing is selected or the selected
                // segment was one of those cleared.
                if (index < 0 || ssIsMe == "yy") { SegCommTextBoxCurr.Text = ""; }
            }
        }

        private void SegmentComment_ClearAll_If_Checked_Click(object sender, RoutedEventArgs e)
        {
            SegmentComment_ClearAll_If_Checked(true);
        }

        private void SegmentComment_ClearAll_If_UnChecked_Click(object sender, RoutedEventArgs e)
        {
            SegmentComment_ClearAll_If_Checked(false);
        }

        /// <summary>
        /// bbBool true clears every checked segment, false every unchecked one; the comment text is
        /// not looked at.
        /// </summary>
        private void SegmentComment_ClearAll_If_Checked(bool bbBool)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            try
            {
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    if (vooo.ProjectSegmentList[i].SegmentCheckBoxBool == bbBool)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = "   Comment   ";
                    }
                }
                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, ");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
                SegCommWinTextBoxVoid(bbBool,"");
            }
        }

        private void SegmentComment_Clear_ByCommentContent_Click(object sender, RoutedEventArgs e)
        {
            SegCheckByCommentWinOpen("ClearAll", "Clear\nif  ☑", "Clear\nif  ☐", 14, 14, "Clear", "","Strings in Comment");
        }

        private void SegmentComment_Clear_ByRange_Click(object sender, RoutedEventArgs e)
        {
            SegCheckByRangeWinOpen("ClearAll", "Clear\nif  ☑", "Clear\nif  ☐", 14, 14, "", "");
        }

        private void SegClearAllByCommContent(bool bbIfChecked, string ssTextBox)
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) { return; }
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    // Both conditions must hold: TextCompareListItem matches the comment against
                    // ssTextBox under the case and whole-word toggles, and the checkbox state
                    // equals bbIfChecked.
                    if (TextCompareListItem(vooo.ProjectSegmentList[i].SegmentCommentString, ssTextBox, ToggleCaseSegCheckAllByComm, ToggleWholeSegCheckAllByComm)
                            && vooo.ProjectSegmentList[i].SegmentCheckBoxBool == bbIfChecked)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = "   Comment   ";
                    }
                }
                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, Seg Clear All By CommContent");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }

        private void SegClearAllByRangeVoid(bool bbIfChecked,int iiFrom,int iiTo)
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) { return; }
                UndoIsBulk = -11; BulkCountAtLog = 0;

                // iiFrom and iiTo are 1-based and inclusive: From 3 To 5 visits indices 2, 3 and
                // 4. Bounds are not checked here, so the caller must supply 1 <= iiFrom and iiTo
                // <= Count.
                for (int i = iiFrom - 1; i < iiTo; i++)
                {
                    if (vooo.ProjectSegmentList[i].SegmentCheckBoxBool == bbIfChecked)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = "   Comment   ";
                    }
                }
                SegmentCountOfCommented_TextVoid();
                int inow = listBox.SelectedIndex;
                if (inow < 0)
                {
                    SegCommTextBoxCurr.Text = "";
                }
                else if (inow >= iiFrom - 1 && inow < iiTo && vooo.ProjectSegmentList[inow].SegmentCheckBoxBool == bbIfChecked)
                {
                    SegCommTextBoxCurr.Text = "";
                }
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, Seg Clear All By Range");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }
    }
}
