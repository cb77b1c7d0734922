/*
 * Keeps a list of frequently used segment comments, saves it to a text file in the documents
 * folder and mirrors it into two sets of ten menu items. It also applies a chosen word to the
 * selected segment, or to every segment with a given check state. SegmentCommentFreqWordListVoid
 * removes or refreshes an entry, saves unless the skip flag is "yy", and then rebuilds the menus.
 * Every apply path ends in SegmentCommentOnVoidCommonA, which records the word as the previous
 * comment and refreshes the commented count. The bulk appliers prepare the undo fields inside try
 * and pass BulkCountAtLog to UndoBulkCountModify in finally, so that call runs even after an early
 * return or an exception.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Rewrites the whole file each time as tab-separated lines, numbered from 1.
        /// </summary>
        private void SegmentCommentFreqWordSaveVoid()
        {
            // iNow gives each line a 1-based number. For example, the words "a" and "b" are
            // written as "1\ta" and "2\tb".
            int iNow = 0;
            // The writer does not append, so the fixed file is truncated and holds only the
            // current list.
            using (StreamWriter outf = new StreamWriter(System.IO.Path.Combine(FolderMyDocumentsKLVC, "Segment_Comment_Freq_Used_Word_List_.txt")))
            {
                foreach (string item in SegmentCommentFreqWordListZ)
                {
                    iNow++;
                    outf.WriteLine(iNow + "\t" + item);
                }
                outf.Close();
            }
        }

        /// <summary>
        /// Removes the word at iiIndex, clamped to the last entry, then rebuilds the ten menu
        /// slots; a negative index only rebuilds.
        /// </summary>
        private void SegmentCommentFreqWordListVoid(int iiIndex)
        {
            // The index is clamped to the last entry. With 3 words, an index of 7 becomes 2, so
            // the last word is removed. With an empty list, the index becomes -1 and nothing is
            // removed.
            if (iiIndex >= SegmentCommentFreqWordListZ.Count) { iiIndex = SegmentCommentFreqWordListZ.Count - 1; }
            if (iiIndex >= 0) { SegmentCommentFreqWordListZ.RemoveAt(iiIndex); }
            // The count is taken after the removal, so the header and the slots show the remaining
            // words.
            int c = SegmentCommentFreqWordListZ.Count;
            // The "yy" flag skips saving for one call and is reset at the end of this method.
            if (SegmentCommentFreqWordListFileNoSaveAndNoLatterPart != "yy") { SegmentCommentFreqWordSaveVoid(); }
            // The limit shown is always 10. For example, three words give "Set  :  3 / 10 個".
            SegmentCommentFreqWordMenuSet.Header = "Set" + "  :  " + c + " / " + 10 + " 個";
            List<MenuItem> oFreq = new List<MenuItem>(10) { SegmentFreqWord1, SegmentFreqWord2, SegmentFreqWord3, SegmentFreqWord4, SegmentFreqWord5, SegmentFreqWord6, SegmentFreqWord7, SegmentFreqWord8, SegmentFreqWord9, SegmentFreqWord10 };
            // Both lists keep the same order, so slot i in each menu shows word i.
            List<MenuItem> oFreqText = new List<MenuItem>(10) { SegmentFreqWordText1, SegmentFreqWordText2, SegmentFreqWordText3, SegmentFreqWordText4, SegmentFreqWordText5, SegmentFreqWordText6, SegmentFreqWordText7, SegmentFreqWordText8, SegmentFreqWordText9, SegmentFreqWordText10 };
            // Assumes the list holds at most ten words, since there are only ten menu items.
            for (int i = 0; i < c; i++)
            {
                oFreq[i].Header = SegmentCommentFreqWordListZ[i];
                oFreq[i].Visibility = Visibility.Visible;
                oFreqText[i].Header = SegmentCommentFreqWordListZ[i];
            }
            // Slots from c to 9 are reset, so a removed word does not linger in a later slot.
            for (int i = c; i < 10; i++)
            {
                oFreq[i].Header = "-";
                oFreq[i].Visibility = Visibility.Collapsed;
                oFreqText[i].Header = "";
            }
            // The usage tip is shown only while the list is empty.
            if (c >= 1) { SegmentCommentFreqWordMenuUsageTip.Visibility = Visibility.Collapsed; }
            else { SegmentCommentFreqWordMenuUsageTip.Visibility = Visibility.Visible; }
            // The flag is cleared here, so only one call skips the save.
            SegmentCommentFreqWordListFileNoSaveAndNoLatterPart = "";
        }

        /// <summary>
        /// Remembers the last applied comment so it can be reused.
        /// </summary>
        private void SegmentCommentOnVoidCommonA(string ssPrevious)
        {
            // The value is kept both on the window and in vooo.
            SegmentCommentWordPrevious = ssPrevious;
            vooo.SegCommentUsePrevString = ssPrevious;
            SegmentCountOfCommented_TextVoid();
        }

        private void SegmentFreqWordVoid_Clicked(string ss)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            // Nothing happens when there are no segments or no segment is selected.
            int index = listBox.SelectedIndex; if (index < 0) { return; }
            // Only the selected segment is changed, and no bulk-undo fields are set.
            vooo.ProjectSegmentList[index].SegmentCommentString = ss;
            SegCommTextBoxCurr.Text = ss;
            SegmentCommentOnVoidCommonA(ss);
        }

        private void SegCommWinTextBoxVoid(bool bbBool, string ss)
        {
            // With no selection, the current box is cleared whatever bbBool is.
            int ii = listBox.SelectedIndex;
            if (ii < 0)
            {
                SegCommTextBoxCurr.Text = "";
            }
            else
            {
                // When the selected segment's check state differs, the box is left unchanged.
                if (vooo.ProjectSegmentList[ii].SegmentCheckBoxBool == bbBool)
                {
                    SegCommTextBoxCurr.Text = ss;
                }
            }
        }

        private void SegmentFreqWordVoid_AllChecked(bool bbBool, int iIndex, string ss)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            try
            {
                // A non-negative iIndex picks a word from the list, and a negative one keeps the
                // ss passed in.
                if (iIndex >= SegmentCommentFreqWordListZ.Count) { return; }
                if (iIndex >= 0) { ss = SegmentCommentFreqWordListZ[iIndex]; }
                // The bulk-undo fields are set only after the index check. An out-of-range iIndex
                // returns inside try, so finally still calls UndoBulkCountModify with the existing
                // BulkCountAtLog.
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    // Every segment whose check state equals bbBool is overwritten, including
                    // segments that already have a comment.
                    if (vooo.ProjectSegmentList[i].SegmentCheckBoxBool == bbBool) { vooo.ProjectSegmentList[i].SegmentCommentString = ss; }
                }
                SegmentCommentOnVoidCommonA(ss);
            }
            catch (Exception eX)
            {
                // The exception is reported, and finally still updates the undo count and the box.
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, ");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
                // The box gets ss only when the selected segment's check state matches bbBool.
                SegCommWinTextBoxVoid(bbBool, ss);
            }
        }
        private void SegmentFreqWordVoid_All_UnCommented(bool bbBool, int iIndex, string ss)
        {
            // The value "yy" marks that the selected segment was blank and matched bbBool before
            // the loop ran.
            string ssIfComtIsMe = "";
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            int indexNow = listBox.SelectedIndex;
            // Taken before the loop, since afterwards the selected segment is no longer blank.
            if (indexNow >= 0 && vooo.ProjectSegmentList[indexNow].SegmentCommentString == "   Comment   " && vooo.ProjectSegmentList[indexNow].SegmentCheckBoxBool == bbBool) { ssIfComtIsMe = "yy"; }
            try
            {
                if (iIndex >= SegmentCommentFreqWordListZ.Count) { return; }
                if (iIndex >= 0) { ss = SegmentCommentFreqWordListZ[iIndex]; }
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    // Only segments that still hold the placeholder text and match bbBool are
                    // filled in. Segments that already have a comment are kept.
                    if (vooo.ProjectSegmentList[i].SegmentCommentString == "   Comment   " && vooo.ProjectSegmentList[i].SegmentCheckBoxBool == bbBool)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = ss;
                    }
                }
                SegmentCommentOnVoidCommonA(ss);
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, ");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
                // Without a selection the box is cleared. With a selection, the box changes only
                // when that segment was one of the blanks filled in, and is otherwise left as it
                // was.
                if (indexNow < 0) { SegCommTextBoxCurr.Text = ""; }
                if (ssIfComtIsMe == "yy") { SegCommTextBoxCurr.Text = ss; }
            }
        }


        private void SegmentFreqWord1_Click(object sender, RoutedEventArgs e)
        {
            // Assumes the menu item shows only when the list holds that entry, so the index is in
            // range.
            SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[0]);
        }

        /// <summary>
        /// Each handler passes a fixed 0-based index, so the second item reads entry 1.
        /// </summary>
        private void SegmentFreqWord2_Click(object sender, RoutedEventArgs e)
        {
            SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[1]);
        }

        private void SegmentFreqWord3_Click(object sender, RoutedEventArgs e)
        {
            SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[2]);
        }

        private void SegmentFreqWord4_Click(object sender, RoutedEventArgs e)
        {
            SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[3]);
        }

        private void SegmentFreqWord5_Click(object sender, RoutedEventArgs e)
        {
            SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[4]);
        }

        private void SegmentFreqWord6_Click(object sender, RoutedEventArgs e)
        {
            SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[5]);
        }

        private void SegmentFreqWord7_Click(object sender, RoutedEventArgs e)
        {
            SegmentFreqWordVoid_Clicked(SegmentCommentFreqWordListZ[6]);
        }
    }
}
