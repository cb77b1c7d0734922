/*
 * Applies or clears segment comments for groups of segments in vooo.ProjectSegmentList: every
 * segment sharing the selected segment's SourceFile, the selected segment alone, or the whole
 * list. Clearing writes the placeholder "   Comment   " rather than an empty string. The
 * commenting path refuses that same value, so the placeholder stands for an uncommented segment.
 * Each bulk path sets UndoIsBulk and BulkCountAtLog before touching segments and calls
 * UndoBulkCountModify in its finally block, so that call happens even when an exception is caught
 * and reported through CatchVoidEx. Afterwards the refresh helpers and SegCommTextBoxCurr are
 * updated to match the selected segment.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {

        private void SegmentComment_Comment_IfSameSource_Click(object sender, RoutedEventArgs e)
        {
            // Empty text or the placeholder is rejected, so this handler cannot be used to clear
            // comments; -1 tells the shared method to use this text rather than a frequent-word
            // entry.
            string ssComm = SegCommTextBoxA.Text;
            if (string.IsNullOrEmpty(ssComm)) { return; }
            if (ssComm == "   Comment   ") { return; }
            SegmentComment_SameSource_Void(-1, ssComm);
        }

        private void SegmentComment_SameSource_Void(int iIndex, string ssComm)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            try
            {
                // A non-negative iIndex replaces ssComm with that entry of
                // SegmentCommentFreqWordListZ; an index at or past its end, such as 3 in a list of
                // 3, ends without changes.
                if (iIndex >= SegmentCommentFreqWordListZ.Count) { return; }
                if (iIndex >= 0) { ssComm = SegmentCommentFreqWordListZ[iIndex]; }
                UndoIsBulk = -11; BulkCountAtLog = 0;
                int index = listBox.SelectedIndex; if (index < 0) { return; }
                // The selected segment's SourceFile is the match key, so the selected segment
                // itself is always among those updated.
                string ssSource = vooo.ProjectSegmentList[index].SourceFile;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    if (vooo.ProjectSegmentList[i].SourceFile == ssSource)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = ssComm;
                    }
                }
                SegmentCommentOnVoidCommonA(ssComm);
                if (index < 0) { SegCommTextBoxCurr.Text = ""; }
                else if (vooo.ProjectSegmentList[index].SourceFile == ssSource) { SegCommTextBoxCurr.Text = ssComm; }
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, Segment Comment Comment IfSame Source");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }



        private void SegmentComment_Clear_IfSameSource_Click(object sender, RoutedEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            int index = listBox.SelectedIndex; if (index < 0) { return; }
            try
            {
                UndoIsBulk = -11; BulkCountAtLog = 0;
                string ssSource = vooo.ProjectSegmentList[index].SourceFile;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    if (ssSource == vooo.ProjectSegmentList[i].SourceFile)
                    {
                        vooo.ProjectSegmentList[i].SegmentCommentString = "   Comment   ";
                    }
                }
                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception eX)
            {
                CatchVoidEx("\n\n" + eX.ToString(), "Catch, Segment Comment Clear IfSame Source");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }

        private void SegmentComment_Clear_Click(object sender, RoutedEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            int index = listBox.SelectedIndex; if (index < 0) { return; }
            vooo.ProjectSegmentList[index].SegmentCommentString = "   Comment   ";
            SegCommTextBoxCurr.Text = "";
            SegmentCountOfCommented_TextVoid();
        }

        private void SegmentComment_ClearAll_Click(object sender, RoutedEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 0) { return; }
            // Lists of 10 or fewer segments are cleared without asking; from 11 on, anything but
            // OK from the dialog cancels before undo state is touched.
            if (vooo.ProjectSegmentList.Count >= 11) { if (MainWindowVM.MessageBoxMaYesCancelCopyNo("Are you sure to clear all the comments ?", "") != MessageBoxResult.OK) { return; } }
            try
            {
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    vooo.ProjectSegmentList[i].SegmentCommentString = "   Comment   ";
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
    }
}
