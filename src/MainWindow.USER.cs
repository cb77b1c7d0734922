/*
 * Runs bulk actions on the segment list and on a ten-slot list of frequent comment words. Each
 * frequent-word slot has one-line click handlers that pass its zero-based slot number, 0 to 9, to
 * shared routines. The sort handler switches that list between ComparerWinExplorerLike order and
 * the reverse of it. The check routines walk vooo.ProjectSegmentList, set SegmentCheckBoxBool,
 * then call vooo.SegmentsTotalConverter once, with undo bulk fields set before the loop and passed
 * on or reset in finally. Two small dialogs, one for a text and one for a From ~ To range, store a
 * mode string in a control's Uid; their buttons read that Uid to choose a routine, and their
 * cancel handlers clear it and bring back the comment window when Clear All was opened from there.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Linq;

using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace SelvaTro
{
    //main_window_part_USER_code_start
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// The index read is the button number minus one, so button 8 reads
        /// SegmentCommentFreqWordListZ[7] and button 10 reads [9].
        /// </summary>
        private void SegmentFreqWord8_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[7]); }
        private void SegmentFreqWord9_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[8]); }
        private void SegmentFreqWord10_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[9]); }

        /// <summary>
        /// Each check-all button passes true and its zero-based slot, so button 1 passes 0 and
        /// button 10 passes 9; all ten pass the same empty third argument.
        /// </summary>
        private void SegmentFreqWord1_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 0, ""); }
        private void SegmentFreqWord2_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 1, ""); }
        private void SegmentFreqWord3_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 2, ""); }
        private void SegmentFreqWord4_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 3, ""); }
        private void SegmentFreqWord5_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 4, ""); }
        private void SegmentFreqWord6_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 5, ""); }
        private void SegmentFreqWord7_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 6, ""); }
        private void SegmentFreqWord8_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 7, ""); }
        private void SegmentFreqWord9_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 8, ""); }
        private void SegmentFreqWord10_All_Checked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(true, 9, ""); }

        /// <summary>
        /// Same as the row above, except the first argument is false.
        /// </summary>
        private void SegmentFreqWord1_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 0, ""); }
        private void SegmentFreqWord2_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 1, ""); }
        private void SegmentFreqWord3_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 2, ""); }
        private void SegmentFreqWord4_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 3, ""); }
        private void SegmentFreqWord5_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 4, ""); }
        private void SegmentFreqWord6_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 5, ""); }
        private void SegmentFreqWord7_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 6, ""); }
        private void SegmentFreqWord8_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 7, ""); }
        private void SegmentFreqWord9_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 8, ""); }
        private void SegmentFreqWord10_All_UnChecked_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_AllChecked(false, 9, ""); }

        /// <summary>
        /// These pass true with the slot index to SegmentFreqWordVoid_All_UnCommented; the next row
        /// passes false for the same slots.
        /// </summary>
        private void SegmentFreqWord1_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 0, ""); }
        private void SegmentFreqWord2_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 1, ""); }
        private void SegmentFreqWord3_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 2, ""); }
        private void SegmentFreqWord4_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 3, ""); }
        private void SegmentFreqWord5_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 4, ""); }
        private void SegmentFreqWord6_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 5, ""); }
        private void SegmentFreqWord7_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 6, ""); }
        private void SegmentFreqWord8_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 7, ""); }
        private void SegmentFreqWord9_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 8, ""); }
        private void SegmentFreqWord10_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(true, 9, ""); }

        /// <summary>
        /// The false twin of the row above, slot for slot.
        /// </summary>
        private void SegmentFreqWord1_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 0, ""); }
        private void SegmentFreqWord2_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 1, ""); }
        private void SegmentFreqWord3_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 2, ""); }
        private void SegmentFreqWord4_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 3, ""); }
        private void SegmentFreqWord5_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 4, ""); }
        private void SegmentFreqWord6_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 5, ""); }
        private void SegmentFreqWord7_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 6, ""); }
        private void SegmentFreqWord8_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 7, ""); }
        private void SegmentFreqWord9_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 8, ""); }
        private void SegmentFreqWord10_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e) { SegmentFreqWordVoid_All_UnCommented(false, 9, ""); }

        /// <summary>
        /// Same-file buttons pass only the slot index and an empty string to
        /// SegmentComment_SameSource_Void.
        /// </summary>
        private void SegmentFreqWord1_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(0, ""); }
        private void SegmentFreqWord2_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(1, ""); }
        private void SegmentFreqWord3_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(2, ""); }
        private void SegmentFreqWord4_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(3, ""); }
        private void SegmentFreqWord5_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(4, ""); }
        private void SegmentFreqWord6_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(5, ""); }
        private void SegmentFreqWord7_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(6, ""); }
        private void SegmentFreqWord8_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(7, ""); }
        private void SegmentFreqWord9_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(8, ""); }
        private void SegmentFreqWord10_All_SameFile_Click(object sender, RoutedEventArgs e) { SegmentComment_SameSource_Void(9, ""); }

        /// <summary>
        /// Range buttons tag the call with "FreqButton" and the slot index so
        /// SegmentByRangeWithTextWinOpen can tell which slot opened it.
        /// </summary>
        private void SegmentFreqWord1_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 0); }
        private void SegmentFreqWord2_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 1); }
        private void SegmentFreqWord3_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 2); }
        private void SegmentFreqWord4_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 3); }
        private void SegmentFreqWord5_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 4); }
        private void SegmentFreqWord6_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 5); }
        private void SegmentFreqWord7_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 6); }
        private void SegmentFreqWord8_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 7); }
        private void SegmentFreqWord9_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 8); }
        private void SegmentFreqWord10_All_ByRange_Click(object sender, RoutedEventArgs e) { SegmentByRangeWithTextWinOpen("FreqButton", 9); }

        /// <summary>
        /// Remove buttons pass the slot index to SegmentCommentFreqWordListVoid, the same routine
        /// the sort handler calls with -1 after reordering.
        /// </summary>
        private void SegmentFreqWord1_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(0); }
        private void SegmentFreqWord2_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(1); }
        private void SegmentFreqWord3_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(2); }
        private void SegmentFreqWord4_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(3); }
        private void SegmentFreqWord5_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(4); }
        private void SegmentFreqWord6_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(5); }
        private void SegmentFreqWord7_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(6); }
        private void SegmentFreqWord8_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(7); }
        private void SegmentFreqWord9_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(8); }
        private void SegmentFreqWord10_Remove_Click(object sender, RoutedEventArgs e) { SegmentCommentFreqWordListVoid(9); }

        /// <summary>
        /// The sort state lives in CheckIfSortedSegmentCommentFreqWordList: the first click sorts
        /// and sets "yy", and the next click reverses that order and clears it, so a third click
        /// sorts again. With words b, a, c the clicks give a b c, then c b a, then a b c again.
        /// </summary>
        private void SegmentFreqWordSort_Click(object sender, RoutedEventArgs e)
        {
            // A list of zero or one word has no order to change, so both the list and the flag are
            // left as they are.
            if (SegmentCommentFreqWordListZ.Count <= 1) { return; }
            if (CheckIfSortedSegmentCommentFreqWordList == "yy")
            {
                // List<T>.Reverse works in place, and it runs only when the flag says the previous
                // click sorted, so the result is the sorted order turned round.
                SegmentCommentFreqWordListZ.Reverse();
                CheckIfSortedSegmentCommentFreqWordList = "";
            }
            else
            {
                // Sorting goes through an array because Array.Sort takes the comparer object; the
                // sorted array then becomes a new list.
                string[] ss = SegmentCommentFreqWordListZ.ToArray();
                Array.Sort(ss, new ComparerWinExplorerLike());
                // The old list object is emptied before the field points at the new one, so any
                // other reference still holding the old object sees an empty list.
                SegmentCommentFreqWordListZ.Clear();
                SegmentCommentFreqWordListZ = ss.ToList();
                // Setting "yy" only after a real sort is what lets the next click take the reverse
                // branch.
                CheckIfSortedSegmentCommentFreqWordList = "yy";
            }
            // Both branches end here so the slots are redrawn from the new order; -1 is passed
            // where the remove buttons pass a slot index.
            SegmentCommentFreqWordListVoid(-1);
        }



        /// <summary>
        /// Sets every segment to the opposite of the first segment's state: if segment 1 is checked
        /// all become unchecked, otherwise all become checked, whatever the others held before.
        /// </summary>
        private void ButtonSegmentCheckBoxAll_click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returning here happens before BulkCountAtLog is reset, yet finally still runs
                // and passes its current value to UndoBulkCountModify.
                if (vooo.ProjectSegmentList.Count <= 0) { return; }
                // The undo fields are set before any check box changes, and finally hands
                // BulkCountAtLog to UndoBulkCountModify even when the loop throws.
                UndoIsBulk = -11;
                BulkCountAtLog = 0;

                bool bb = true;
                // Only segment 0 is read, so a mixed list is made uniform rather than inverted.
                if (vooo.ProjectSegmentList[0].SegmentCheckBoxBool) { bb = false; }
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++) { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = bb; }
                // SegmentsTotalConverter is called once after the whole loop, not once per
                // segment.
                vooo.SegmentsTotalConverter();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, "); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }

        /// <summary>
        /// Inverts each segment on its own, so 3 checked and 2 unchecked out of five become 2
        /// checked and 3 unchecked.
        /// </summary>
        private void SegmentList_CheckAll_InvertCheck_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty list returns before the undo setup, but finally still resets UndoIsBulk
                // and UndoNotToAdd.
                if (vooo.ProjectSegmentList.Count <= 0) { return; }

                // Unlike the other routines here, this one sets UndoIsBulk to the segment count
                // and passes it to UndoFileListSetNotToAdd, and its finally resets the fields
                // instead of calling UndoBulkCountModify.
                UndoIsBulk = vooo.ProjectSegmentList.Count;
                UndoFileListSetNotToAdd(UndoIsBulk);

                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    if (vooo.ProjectSegmentList[i].SegmentCheckBoxBool) { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = false; }
                    else { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = true; }
                }
                vooo.SegmentsTotalConverter();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, "); }
            finally { UndoIsBulk = 0; UndoNotToAdd = ""; }
        }

        /// <summary>
        /// The flag string has to be written before the shared routine runs, since that routine
        /// reads the field and takes no parameter.
        /// </summary>
        private void SegmentList_CheckAll_IfCommented_Check_Click(object sender, RoutedEventArgs e) {
            SegmentListCheckAllByIfCommentedBool = "true"; SegmentList_CheckAll_IfCommentedVoid(); }
        private void SegmentList_CheckAll_IfCommented_UnCheck_Click(object sender, RoutedEventArgs e) {
            SegmentListCheckAllByIfCommentedBool = "false"; SegmentList_CheckAll_IfCommentedVoid(); }

        /// <summary>
        /// Acts on every segment whose comment differs from the exact string "   Comment   " (three
        /// spaces on each side) and leaves segments holding that string untouched.
        /// </summary>
        private void SegmentList_CheckAll_IfCommentedVoid()
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) { return; }
                UndoIsBulk = -11;
                BulkCountAtLog = 0;

                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    // The compare is exact and case-sensitive, so a comment with other spacing or
                    // case is acted on.
                    if (vooo.ProjectSegmentList[i].SegmentCommentString == "   Comment   ") { continue; }
                    // Any flag value other than "true" unchecks.
                    if (SegmentListCheckAllByIfCommentedBool == "true") { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = true; }
                    else { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = false; }
                }
                vooo.SegmentsTotalConverter();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, "); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }


        /// <summary>
        /// Same pattern as the commented pair: the flag is written first, then the routine reads
        /// it.
        /// </summary>
        private void SegmentList_CheckAll_IfUnCommented_Check_Click(object sender, RoutedEventArgs e) {
            SegmentListCheckAllByIfUnCommentedBool = "true"; SegmentList_CheckAll_IfUnCommentedVoid(); }
        private void SegmentList_CheckAll_IfUnCommented_UnCheck_Click(object sender, RoutedEventArgs e) {
            SegmentListCheckAllByIfUnCommentedBool = "false"; SegmentList_CheckAll_IfUnCommentedVoid(); }

        /// <summary>
        /// Mirror of the routine above: it acts only on segments whose comment equals "   Comment
        /// " and skips all others.
        /// </summary>
        private void SegmentList_CheckAll_IfUnCommentedVoid()
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) { return; }
                UndoIsBulk = -11;
                BulkCountAtLog = 0;

                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    // The != is the only difference from the loop in
                    // SegmentList_CheckAll_IfCommentedVoid.
                    if (vooo.ProjectSegmentList[i].SegmentCommentString != "   Comment   ") { continue; }
                    if (SegmentListCheckAllByIfUnCommentedBool == "true") { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = true; }
                    else { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = false; }
                }
                vooo.SegmentsTotalConverter();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, "); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }

        /// <summary>
        /// The four openers differ only in mode key, button labels, font sizes and title; the mode
        /// key is what the dialog buttons dispatch on later.
        /// </summary>
        private void SegmentList_CheckAll_ByCommentContent_Click(object sender, RoutedEventArgs e) {
            SegCheckByCommentWinOpen("Check_ByComment", "☑", "☐", 16, 20, "Check", "", "Strings in Comment"); }

        private void SegmentList_CheckAll_BySourceFile_Click(object sender, RoutedEventArgs e) {
            SegCheckByCommentWinOpen("Check_BySourceFile", "☑", "☐", 16, 20, "Check", "", "Strings in Source File"); }

        private void FileListCheckByFileName_Click(object sender, RoutedEventArgs e) {
            SegCheckByCommentWinOpen("FileList_Check_ByFileName", "☑", "☐", 16, 20, "Check", "", "Strings in File Name"); }

        /// <summary>
        /// Remove uses two-line labels at size 14 on both buttons, where the check modes use the
        /// box symbols at 16 and 20.
        /// </summary>
        private void FileListRemoveByFileName_Click(object sender, RoutedEventArgs e) {
            SegCheckByCommentWinOpen("FileList_Remove_ByFileName", "Remove\nif  ☑", "Remove\nif  ☐", 14, 14, "Remove", "", "Strings in File Name"); }

        /// <summary>
        /// Fills the text dialog for one mode and shows it; fromWhere goes into the title's Uid,
        /// where both button handlers read it to choose the routine.
        /// </summary>
        private void SegCheckByCommentWinOpen(string fromWhere, string buttonAText, string buttonBText, int iiFontSizeA, int iiFontSizeB, string ssTitlePrefix, string ssTitleMiddle, string ssTitleSuffix)
        {
            // Only the ClearAll mode records whether the comment window was visible, so that
            // cancel can show it again.
            if (fromWhere == "ClearAll")
            {
                // this expression must be writen here , put next if can not close Window . v0.9.11
                if (SegmentCommentWindowRoot.Visibility == Visibility.Visible) { IfSegCommWinOpenedBefore = "yy"; }
            }
            
            // Only "nn" drops the middle part; any other value, including the empty string every
            // opener here passes, becomes the fixed matching text, so "Check" with "Strings in
            // Comment" gives "Check  ::  Run by String Matching , Strings in Comment".
            if (ssTitleMiddle == "nn") { ssTitleMiddle = ""; }
            else { ssTitleMiddle = "  ::  Run by String Matching , "; }
            SegCheckByCommentWinTitle.Text = ssTitlePrefix + ssTitleMiddle + ssTitleSuffix;
            
            // This Uid is the mode key shared by both button handlers, and cancel sets it back to
            // null.
            SegCheckByCommentWinTitle.Uid = fromWhere;
            SegCheckByCommentWinButtonCheckText.Text      = buttonAText; SegCheckByCommentWinButtonCheckText.FontSize = iiFontSizeA;
            SegCheckByCommentWinButtonUnCheckText.Text = buttonBText; SegCheckByCommentWinButtonUnCheckText.FontSize = iiFontSizeB;


            //Visibility.Hidden ===>  image  not visible but box of image be occupied.
            //Visibility.Collapsed ===>  image  not visible and box of image be gone.
            if (fromWhere.StartsWith("Move")) { SegCheckByCommentWinVisibleBoxA.Visibility = Visibility.Visible; }
            else { SegCheckByCommentWinVisibleBoxA.Visibility = Visibility.Hidden; }
            
            // The labels and the mode key are all set before the dialog root and its text box are
            // passed on here.
            VideoScreenRightCenterVoid(SegCheckByCommentWinRoot, SegCheckByCommWinTextBox);
        }


        /// <summary>
        /// Handles the first dialog button for the mode in the title's Uid; each branch returns, so
        /// only the first matching test runs.
        /// </summary>
        private void SegCheckByCommentWinButtonCheck_Click(object sender, RoutedEventArgs e)
        {
            string txb = SegCheckByCommWinTextBox.Text;
            // An empty text box stops every mode here, including the Move modes, whose branch does
            // not use the text.
            if (string.IsNullOrEmpty(txb)) { return; }

            if (SegCheckByCommentWinTitle.Uid == "Check_ByComment") { SegCheckByCommentVoid(            "ByComment", "Check", txb); return; }
            if (SegCheckByCommentWinTitle.Uid == "Check_BySourceFile") { SegCheckByCommentVoid(        "BySourceFile", "Check", txb); return; }
            if (SegCheckByCommentWinTitle.Uid == "ClearAll") { SegClearAllByCommContent(true, txb); return; }
            if (SegCheckByCommentWinTitle.Uid.StartsWith("SegRemove")) { SegRemoveByCommContent(true, txb); return; } //because Split add number to last .
            // Move modes ignore the text and move toward "DownEnd"; the second button moves toward
            // "UpHome".
            if (SegCheckByCommentWinTitle.Uid.StartsWith("Move")) { SegMoveAllButton("FromWin", "DownEnd"); return; }

            // The file-list check passes "Check" here and an empty string from the second button;
            // removal passes true here and false there.
            if (SegCheckByCommentWinTitle.Uid == "FileList_Check_ByFileName") { FileListCheckByFileNameVoid("Check", txb); return; }
            if (SegCheckByCommentWinTitle.Uid == "FileList_Remove_ByFileName") { FileListRemoveByFileNameVoid(true, txb); return; }
        }

        /// <summary>
        /// Second-button twin of the handler above: the same dispatch order, with "Check" replaced
        /// by an empty string, true by false and the move direction by "UpHome".
        /// </summary>
        private void SegCheckByCommentWinButtonUnCheck_Click(object sender, RoutedEventArgs e)
        {
            string txb = SegCheckByCommWinTextBox.Text;
            if (string.IsNullOrEmpty(txb)) { return; }

            if (SegCheckByCommentWinTitle.Uid == "Check_ByComment") { SegCheckByCommentVoid(            "ByComment", "", txb); return; }
            if (SegCheckByCommentWinTitle.Uid == "Check_BySourceFile") { SegCheckByCommentVoid(        "BySourceFile", "", txb); return; }
            if (SegCheckByCommentWinTitle.Uid == "ClearAll") { SegClearAllByCommContent(false, txb); return; }
            if (SegCheckByCommentWinTitle.Uid.StartsWith("SegRemove")) { SegRemoveByCommContent(false, txb); return; }
            if (SegCheckByCommentWinTitle.Uid.StartsWith("Move")) { SegMoveAllButton("FromWin", "UpHome"); return; }

            if (SegCheckByCommentWinTitle.Uid == "FileList_Check_ByFileName") { FileListCheckByFileNameVoid("", txb); return; }
            if (SegCheckByCommentWinTitle.Uid == "FileList_Remove_ByFileName") { FileListRemoveByFileNameVoid(false, txb); return; }
        }
        /// <summary>
        /// The third and fourth buttons always move, "DownDown" and "UpUp", and unlike the first
        /// two they run even when the text box is empty.
        /// </summary>
        private void SegCheckByCommentWinButton_3_Click(object sender, RoutedEventArgs e) { SegMoveAllButton("FromWin", "DownDown"); }
        private void SegCheckByCommentWinButton_4_Click(object sender, RoutedEventArgs e) { SegMoveAllButton("FromWin", "UpUp"); }




        /// <summary>
        /// For each segment, tests the text against the comment, or against the source file's name
        /// when fromWhere is "BySourceFile", using the ToggleCase and ToggleWhole settings; matched
        /// segments are checked or unchecked and unmatched ones keep their state.
        /// </summary>
        private void SegCheckByCommentVoid(string fromWhere, string CheckOrUnCheck, string ssTextBox)
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) { return; }
                UndoIsBulk = -11;
                BulkCountAtLog = 0;

                string str = "";
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    str = vooo.ProjectSegmentList[i].SegmentCommentString;

                    // Path.GetFileName drops the folders, so a source "media/part1/clip.mp4" is
                    // matched as "clip.mp4" and folder names never match.
                    if (fromWhere == "BySourceFile") { str = System.IO.Path.GetFileName(vooo.ProjectSegmentList[i].SourceFile); }

                    if (TextCompareListItem(str, ssTextBox, ToggleCaseSegCheckAllByComm, ToggleWholeSegCheckAllByComm))
                    {
                        // Any CheckOrUnCheck other than "Check" unchecks, which is how the second
                        // button's empty string works.
                        if (CheckOrUnCheck == "Check") { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = true; }
                        else { vooo.ProjectSegmentList[i].SegmentCheckBoxBool = false; }
                    }
                }
                vooo.SegmentsTotalConverter();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Segment List Check All By Comment"); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }

        private void SegmentCheckAllByCommentWinClearText_Click(object sender, RoutedEventArgs e) { SegCheckByCommWinTextBox.Text = ""; }

        /// <summary>
        /// Hides the text dialog, then either shows the comment window again, when Clear All was
        /// opened from it, or hides VisibilityVideoRightCenterRoot.
        /// </summary>
        private void SegmentListCheckAllByCommentContentButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            SegCheckByCommentWinRoot.Visibility = Visibility.Hidden;

            if(SegCheckByCommentWinTitle.Uid == "ClearAll" && IfSegCommWinOpenedBefore == "yy")
            {
                // The flag is reset before reuse so a later opening from elsewhere does not
                // restore the comment window.
                IfSegCommWinOpenedBefore = "";
                SegmentCommentWindowRoot.Visibility = Visibility.Visible;
            }
            else { VisibilityVideoRightCenterRoot.Visibility = Visibility.Hidden; }
            // Nulling the Uid drops the mode key so no earlier mode is kept after closing.
            SegCheckByCommentWinTitle.Uid = null;
        }

        /// <summary>
        /// Treats the range as 1-based and inclusive, so From 5 and To 7 touch indexes 4, 5 and 6;
        /// it checks no bounds itself and relies on SegCheckByRangeWinRunVoid to clamp To and
        /// reject a From below 1 or past To.
        /// </summary>
        private void SegmentListCheckAllByRangeButtonRunVoid(string CheckOrUnCheck, int iiFrom, int iiTo)
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) { return; }

                UndoIsBulk = -11;
                BulkCountAtLog = 0;

                // The -1 turns the 1-based From into a list index while To stays as the exclusive
                // end.
                for (int j = iiFrom - 1; j < iiTo; j++)
                {
                    if (CheckOrUnCheck == "Check") { vooo.ProjectSegmentList[j].SegmentCheckBoxBool = true; }
                    else { vooo.ProjectSegmentList[j].SegmentCheckBoxBool = false; }
                }
                vooo.SegmentsTotalConverter();

            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, "); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }

        /// <summary>
        /// CheckAll passes no comment text and no title, so the opener shows its fixed example
        /// title.
        /// </summary>
        private void SegmentList_CheckAll_ByRange_Click(object sender, RoutedEventArgs e) {
            SegCheckByRangeWinOpen("CheckAll", "☑", "☐", 16, 20, "", ""); }

        /// <summary>
        /// Fills the range dialog for one mode: fromWhere becomes the first button's Uid, the mode
        /// key, and commentText the second button's Uid, before the root and the From box are
        /// passed on.
        /// </summary>
        private void SegCheckByRangeWinOpen(string fromWhere, string buttonAText, string buttonBText, int iiFontSizeA, int iiFontSizeB, string commentText , string winTitle)
        {
            if (fromWhere == "ClearAll")
            {
                // this expression must be writen here , put next if can not close Window . v0.9.11
                if (SegmentCommentWindowRoot.Visibility == Visibility.Visible) { IfSegCommWinOpenedBefore = "yy"; }
            }

            SegCheckByRangeWinButtonCheck.Uid = fromWhere;
            SegCheckByRangeWinButtonCheck.Text = buttonAText; SegCheckByRangeWinButtonCheck.FontSize = iiFontSizeA;

            // The second button's Uid holds commentText, not a mode; SegCheckByRangeWinRunVoid
            // reads only the first button's Uid.
            SegCheckByRangeWinButtonUnCheck.Uid = commentText;
            SegCheckByRangeWinButtonUnCheck.Text = buttonBText; SegCheckByRangeWinButtonUnCheck.FontSize = iiFontSizeB;

            // Only these four modes show the caller's winTitle, at size 16; every other mode shows
            // the fixed 5 ~ 7 example at 14 and ignores winTitle.
            if (fromWhere == "SegDuplicate" || fromWhere == "SegRemoveAll" || fromWhere == "FileListCheck" || fromWhere == "FileListRemove")
            { SegCheckByRangeWinTitle.Text = winTitle; SegCheckByRangeWinTitle.FontSize = 16; }
            else { SegCheckByRangeWinTitle.Text = "For example , 5 ~ 7 will process the three segments , from 5th until 7th ."; SegCheckByRangeWinTitle.FontSize = 14; }

            //Visibility.Hidden ===>  image  not visible but box of image be occupied.
            //Visibility.Collapsed ===>  image  not visible and box of image be gone.
            if (fromWhere.StartsWith("Move")) { SegCheckByRangeWinVisibleBoxA.Visibility = Visibility.Visible; }
            else { SegCheckByRangeWinVisibleBoxA.Visibility = Visibility.Hidden; }

            VideoScreenRightCenterVoid(SegmentListCheckAllByRangeWindowRoot, SegmentListCheckAllByRangeUserInputFrom);
        }

        private void SegCheckByRangeWinButtonCheck_Click(object sender, RoutedEventArgs e) { SegCheckByRangeWinRunVoid(true); }
        private void SegCheckByRangeWinButtonUnCheck_Click(object sender, RoutedEventArgs e) { SegCheckByRangeWinRunVoid(false); }

        /// <summary>
        /// Runs the mode kept in the check button's Uid on the From ~ To segments; bbCheck is true
        /// for the first button (check, if checked, move down) and false for the second.
        /// </summary>
        private void SegCheckByRangeWinRunVoid(bool bbCheck)
        {
            // This is the mode key written by SegCheckByRangeWinOpen and set to null by the cancel
            // handler.
            string ssMode = SegCheckByRangeWinButtonCheck.Uid;
            // The move reads the two boxes itself.
            if (ssMode == "Move_ByRange")
            {
                if (bbCheck) { SegMoveAllByRange("DownEnd"); }
                else { SegMoveAllByRange("UpHome"); }
                return;
            }

            // The three runs below check no bounds, so the range is kept inside the list here the
            // way SegMoveAllByRange keeps it: To is clamped to the count, and an empty box or a
            // From past To does nothing.
            int iiFrom = SegmentListCheckAllByRangeUserInputFrom.Value ?? 0;
            int iiTo = SegmentListCheckAllByRangeUserInputTo.Value ?? 0;
            // With 10 segments, From 8 and To 12 become 8 ~ 10 and touch three segments; an empty
            // From box reads as 0 and returns.
            if (iiTo > vooo.ProjectSegmentList.Count) { iiTo = vooo.ProjectSegmentList.Count; }
            if (iiFrom < 1 || iiFrom > iiTo) { return; }

            // The empty string sent by the second button unchecks in
            // SegmentListCheckAllByRangeButtonRunVoid.
            if (ssMode == "CheckAll")
            {
                if (bbCheck) { SegmentListCheckAllByRangeButtonRunVoid("Check", iiFrom, iiTo); }
                else { SegmentListCheckAllByRangeButtonRunVoid("", iiFrom, iiTo); }
            }
            // These two take the button choice as a bool together with the clamped range; a mode
            // matching none of the three tests does nothing.
            if (ssMode == "SegDuplicate") { SegmentDuplicateByRangeVoid(bbCheck, iiFrom, iiTo); }
            if (ssMode == "ClearAll") { SegClearAllByRangeVoid(bbCheck, iiFrom, iiTo); }
        }

        /// <summary>
        /// Collapses rather than hides the range dialog, and shows the comment window again only
        /// for ClearAll when the opener recorded it as visible.
        /// </summary>
        private void SegmentListCheckAllByRangeButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            SegmentListCheckAllByRangeWindowRoot.Visibility = Visibility.Collapsed;
            // Clear comments ▸ By range is opened from the comment window, which comes back here.
            if (SegCheckByRangeWinButtonCheck.Uid == "ClearAll" && IfSegCommWinOpenedBefore == "yy")
            {
                IfSegCommWinOpenedBefore = "";
                SegmentCommentWindowRoot.Visibility = Visibility.Visible;
            }
            else { VisibilityVideoRightCenterRoot.Visibility = Visibility.Collapsed; }
            // Clearing the mode key here pairs with the Uid write in SegCheckByRangeWinOpen.
            SegCheckByRangeWinButtonCheck.Uid = null;
        }

    }
}
//main_window_part_USER_code_end
