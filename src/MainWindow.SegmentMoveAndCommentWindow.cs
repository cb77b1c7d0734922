/*
 * Handlers for the main window's segment comment panel and the windows it opens: moving segments
 * within vooo.ProjectSegmentList, editing the selected segment's comment while the mmcc player
 * previews that segment, stepping to the next or previous segment, a read-only listing of all
 * segment or bookmark comments with find, copy and save, and bulk commenting by check state or
 * range. Most handlers read listBox.SelectedIndex as the current segment, and they treat the text
 * "   Comment   " as an empty comment. Panels share string flags set to "yy" or ""
 * (IfSegCommWinOpenedBefore, IfSegCommentWinFavModified, UndoNotToAdd) and control Uid values that
 * carry a mode or a loaded path between handlers.
 */
using GalaSoft.MvvmLight;
using GongSolutions.Wpf.DragDrop;
using Hardcodet.Wpf.TaskbarNotification;
using LibVLCSharp.Shared;
using LibVLCSharp.WPF;
using MahApps.Metro.Controls;
using Microsoft.VisualBasic;
using NPOI.SS.Formula.Functions;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks.Dataflow;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using WinForms = System.Windows.Forms;

namespace SelvaTro
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        // ==============Right Click================
        private void SegMoveAllToEnd_Commented_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right click hands the "Commented" filter and the "UpHome" direction to the shared
            // move routine.
            SegMoveAllButton("Commented", "UpHome");
        }
        private void SegMoveAll_ByComment_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reuses the check-by-comment window for moving; the first argument is the mode tag,
            // and the labels turn its buttons into move-down and move-up actions.
            SegCheckByCommentWinOpen("Move_ByComment", "Move ↓↓", "Move ↑↑", 14, 14, "Move", "", "Strings in Comment");
        }
        private void SegMoveAll_ByRange_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the range window in move mode, with the same button labels as the by-comment
            // move.
            SegCheckByRangeWinOpen("Move_ByRange", "Move ↓↓", "Move ↑↑", 14, 14, "", "");
        }
        private void SegMoveAll_BySourceFile_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same window as the by-comment move, but the mode tag makes it match text in the
            // segment's source file.
            SegCheckByCommentWinOpen("Move_BySourceFile", "Move ↓↓", "Move ↑↑", 14, 14, "Move", "", "Strings in Source File");
        }
        private void SegmentToYourChoiceCommand_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The target typed by the user is a 1-based position, and the selected index is
                // 0-based, so the code compares indx + 1 with it.
                int VLV = vooo.ProjectSegmentList.Count;
                if (VLV <= 1)
                    return;
                // An empty input gives -1, which leaves the list unchanged.
                int fromUser = SegmentToYourChoiceUserInput.Value ?? -1;
                if (fromUser < 0)
                    return;
                // Zero is read as the first position.
                if (fromUser == 0)
                    fromUser = 1;
                int indx = listBox.SelectedIndex;
                if (indx < 0)
                    return;
                if (fromUser == (indx + 1))
                    return;
                // Targets past the end are clamped to the last position; for example, with 5
                // segments and input 9, the target becomes 5 and Move(indx, 4) sends the selection
                // to the end.
                if (fromUser > VLV)
                    fromUser = VLV;
                // Repeated after clamping, because a clamped target can now equal the current
                // position; for example, the last of 5 segments selected with input 9 gives 5 == 4
                // + 1, so nothing moves.
                if ((indx + 1) == fromUser)
                    return;
                vooo.ProjectSegmentList.Move(indx, (fromUser - 1));
                // After the move, the segments are renumbered so their shown numbers match their
                // new order.
                vooo.SegmentNumberingLeftVoid();
            }
            catch
            {
                MessageCatchVoid_A("Catch, Segment ToYourChoice Command_Click");
            }
        }
        private void SegmentToYourChoiceCancel_Click(object sender, RoutedEventArgs e)
        {
            VisibilityVideoRightCenterRoot.Visibility = Visibility.Collapsed;
            SegmentToYourChoiceRoot.Visibility = Visibility.Collapsed;
        }
        private void SegmentCommentButtonAtListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the comment window for the selected segment: it shows the current comment,
            // empties the new-comment box, fills the ten favourite slots, and loads the segment
            // into the preview player.
            string comt = "";
            int iIndex = listBox.SelectedIndex;
            if (iIndex >= 0)
            {
                comt = vooo.ProjectSegmentList[iIndex].SegmentCommentString;
                // The placeholder comment is shown as an empty box, so it is never edited as real
                // text.
                if (comt == "   Comment   ")
                    comt = "";
            }
            SegCommTextBoxCurr.Text = comt;
            SegCommTextBoxA.Text = "";
            var List10 = new List<TextBlock>(10);
            TextBlock[] TextBlockList10 = { SegmentCommentWinFav1, SegmentCommentWinFav2, SegmentCommentWinFav3, SegmentCommentWinFav4, SegmentCommentWinFav5, SegmentCommentWinFav6, SegmentCommentWinFav7, SegmentCommentWinFav8, SegmentCommentWinFav9, SegmentCommentWinFav10 };
            List10.AddRange(TextBlockList10);
            // Favourites fill the text blocks in list order, starting at the first slot.
            int kIndeX = 0;
            foreach (var xx in SegmentCommentFreqWordListZ)
            {
                List10[kIndeX].Text = xx;
                kIndeX += 1;
            }
            for (int i = (SegmentCommentFreqWordListZ.Count); i < 10; i++)//Rest of the textblocks will be cleared, 10-SegmentCommentFreqWordList.Count
            {
                List10[i].Text = "";
            }
            // The commented count is refreshed only if the window is already visible; that method
            // returns early when it is collapsed.
            SegmentCountOfCommented_TextVoid();
            VlcCommWinSegView.Visibility = Visibility.Visible;
            VlcCommWinSegGridM.Visibility = Visibility.Visible;
            VideoScreenRightCenterVoid(SegmentCommentWindowRoot, SegCommTextBoxA);
            // With no selection, iIndex is -1, and mmccOpenVoid ignores it, so the window opens
            // without loading media.
            mmccOpenVoid(iIndex);
        }
        private void mmccOpenVoid(int iIndex)
        {
            // Any index outside the list leaves the player unchanged.
            if ((iIndex < 0) || (iIndex >= vooo.ProjectSegmentList.Count))
                return;
            string getOpenedPath = vooo.ProjectSegmentList[iIndex].SourceFile;
            // VlcCommWinSegView.Uid holds the path last loaded into mmcc, so a segment from the
            // same file only seeks and does not reload.
            if (getOpenedPath != VlcCommWinSegView.Uid)
            {
                // A missing source file returns before the seek, so the player keeps whatever it
                // showed.
                if (!File.Exists(getOpenedPath))
                    return;
                // Queues an empty action at ApplicationIdle priority and waits for it, which lets
                // pending higher-priority UI work finish before playback starts.
                _ = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { return; })).Wait();
                using (var media = new Media(libVLC, new Uri(getOpenedPath)))
                {
                    mmcc.Play(media);
                    // The path is recorded only after Play, so a failed load leaves the old Uid in
                    // place.
                    VlcCommWinSegView.Uid = getOpenedPath;
                }
            }
            if ((iIndex >= 0) && (iIndex < vooo.ProjectSegmentList.Count))
                mmcc.SeekTo(vooo.ProjectSegmentList[iIndex].CutFrom);
            // Playback runs for about 100 ms, and then TimerCommWinVoidSeg pauses it, so the view
            // shows a frame at the segment start without continuing to play.
            TimerCommWinPlayPause.Interval = TimeSpan.FromMilliseconds(100);
            TimerCommWinPlayPause.Tick += new System.EventHandler(TimerCommWinVoidSeg);
            TimerCommWinPlayPause.Start();
        }
        public void TimerCommWinVoidSeg(object? sender, EventArgs e)
        {
            // The handler removes itself on its first tick, so each call to mmccOpenVoid gives one
            // pause only.
            TimerCommWinPlayPause.Tick -= new System.EventHandler(TimerCommWinVoidSeg);
            TimerCommWinPlayPause.Stop();
            mmcc.SetPause(true);
        }
        private void VlcCommWinSegMenu_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // In LibVLCSharp, Pause toggles between playing and paused, so clicking the view menu
            // resumes or stops the preview.
            mmcc.Pause();
        }

        // ==============SegmentCommentWindow From Grid List ================
        public void SegCommentWinTextBoxAVoid()
        {
            // Refreshes the current-comment box when the selection changes, but only while the
            // comment window is shown.
            if (SegmentCommentWindowRoot.Visibility == Visibility.Collapsed)
                return;
            int iIndex = listBox.SelectedIndex;
            if (iIndex < 0)
            {
                SegCommTextBoxCurr.Text = "";
                return;
            }
            // The placeholder is again shown as empty text.
            string comt = vooo.ProjectSegmentList[iIndex].SegmentCommentString;
            if (comt == "   Comment   ")
                comt = "";
            SegCommTextBoxCurr.Text = comt;
        }
        /// <summary>
        /// Writes every edit in the current-comment box straight into the selected segment, so the
        /// box and the list stay in step as the user types.
        /// </summary>
        private void SegCommTextBoxCurr_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0)
                {
                    // With no segments, the box is forced empty, because there is no segment to
                    // store the text in.
                    SegCommTextBoxCurr.Text = "";
                    return;
                }
                int iIndex = listBox.SelectedIndex;
                if (iIndex < 0)
                    return;
                // UndoNotToAdd is "yy" only while the comment is written, and the finally block
                // clears it even if the write throws.
                UndoNotToAdd = "yy";
                string segmentComment = SegCommTextBoxCurr.Text;
                // An empty box stores the placeholder, so clearing the text gives the same value
                // that uncommented segments hold.
                if (string.IsNullOrEmpty(segmentComment))
                    segmentComment = "   Comment   ";
                vooo.ProjectSegmentList[iIndex].SegmentCommentString = segmentComment;
                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Segment Comment TextBoxA_MouseLeave");
            }
            finally
            {
                UndoNotToAdd = "";
            }
        }
        public void SegmentCountOfCommented_TextVoid()
        {
            // Skipped while a file is being opened and while the comment window is collapsed, so
            // bulk loads don't recount on every change.
            if (vooo.OpeningStartedFile == "yy")
                return;
            if (SegmentCommentWindowRoot.Visibility == Visibility.Collapsed)
                return;
            int FromBooList = vooo.ProjectSegmentList.Count;
            int ZeroCount_null = vooo.ProjectSegmentList.Count(i => i.SegmentCommentString == null);
            int ZeroCount_Empty = vooo.ProjectSegmentList.Count(i => i.SegmentCommentString == "");
            int ZeroCount_Commen = vooo.ProjectSegmentList.Count(i => i.SegmentCommentString == "   Comment   ");
            // Null, empty and placeholder comments all count as uncommented; for example, 10
            // segments with 2 null, 1 empty and 3 placeholders show "4 / 10".
            int CommentedCount = FromBooList - (ZeroCount_null + ZeroCount_Empty + ZeroCount_Commen);
            SegmentCountOfCommentedTextBlock.Text = CommentedCount.ToString() + " / " + FromBooList.ToString();
        }
        private void SegmentCommentButtonClearTextbox_Click(object sender, RoutedEventArgs e)
        {
            SegCommTextBoxA.Text = string.Empty;
        }
        private void SegmentPrevNextCommentWindow_Click(object sender, RoutedEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 1)
                return;
            // With no selection, SelectedIndex is -1, so "next" starts at the first segment.
            int indx = listBox.SelectedIndex + 1;
            if (indx >= vooo.ProjectSegmentList.Count)
            {
                // Past the end, the selection wraps to the first segment; a confirmation is asked
                // only when the list has more than 10 segments, and Cancel leaves the selection
                // where it is.
                if (vooo.ProjectSegmentList.Count > 10)
                    if (MessageBoxResult.Cancel == MainWindowVM.MessageBoxMaDefaultIsCancelA("Reached the end of the list .\nDo you want to start again from the first ?", ""))
                        return;
                indx = 0;
            }
            vooo.SelectedSegment = vooo.ProjectSegmentList[indx];
            SegmentPrevNextButtonTextVoid(indx);
            // When the target segment comes from another file, mmccOpenVoid loads it and seeks;
            // otherwise only a seek is needed.
            if (VlcCommWinSegView.Uid != vooo.ProjectSegmentList[indx].SourceFile)
            {
                mmccOpenVoid(indx);
                return;
            }
            mmcc.SeekTo(vooo.ProjectSegmentList[indx].CutFrom);
        }
        private void SegmentPrevNextCommentWindow_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 1)
                return;
            // The mirror of the next handler: a right click steps back, and both a first-item
            // selection and no selection (-1 - 1) wrap to the last segment.
            int indx = listBox.SelectedIndex - 1;
            if (indx < 0)
            {
                if (vooo.ProjectSegmentList.Count > 10)
                    if (MessageBoxResult.Cancel == MainWindowVM.MessageBoxMaDefaultIsCancelA("Reached the start of the list .\nDo you want to start again from the end ?", ""))
                        return;
                indx = vooo.ProjectSegmentList.Count - 1;
            }
            vooo.SelectedSegment = vooo.ProjectSegmentList[indx];
            SegmentPrevNextButtonTextVoid(indx);
            if (VlcCommWinSegView.Uid != vooo.ProjectSegmentList[indx].SourceFile)
            {
                mmccOpenVoid(indx);
                return;
            }
            mmcc.SeekTo(vooo.ProjectSegmentList[indx].CutFrom);
        }
        private void SegmentCommentButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Pauses the preview before hiding its view, so no playback continues behind the
            // collapsed window.
            mmcc.SetPause(true);
            VlcCommWinSegView.Visibility = Visibility.Collapsed;
            VlcCommWinSegGridM.Visibility = Visibility.Collapsed;
            VisibilityVideoRightCenterRoot.Visibility = Visibility.Collapsed;
            SegmentCommentWindowRoot.Visibility = Visibility.Collapsed;
            // Favourites are written back only if they were edited while the window was open.
            if (IfSegCommentWinFavModified == "yy")
            {
                IfSegCommentWinFavModified = "";
                var List10 = new List<TextBlock>(10);
                TextBlock[] TextBlockList10 = { SegmentCommentWinFav1, SegmentCommentWinFav2, SegmentCommentWinFav3, SegmentCommentWinFav4, SegmentCommentWinFav5, SegmentCommentWinFav6, SegmentCommentWinFav7, SegmentCommentWinFav8, SegmentCommentWinFav9, SegmentCommentWinFav10 };
                List10.AddRange(TextBlockList10);
                // The list is rebuilt from the ten slots in order, and empty slots are dropped;
                // for example, texts in slots 1, 3 and 4 become a three-item list.
                SegmentCommentFreqWordListZ.Clear();
                foreach (var xx in List10)
                {
                    if (!string.IsNullOrEmpty(xx.Text))
                        SegmentCommentFreqWordListZ.Add(xx.Text);
                }
                SegmentCommentFreqWordListVoid(-1);
                // The sort flag is cleared after the rebuild, because the new list follows slot
                // order rather than any earlier sorting.
                CheckIfSortedSegmentCommentFreqWordList = "";
            }
        }
        private void SegmentWinButtonShowAll_Click(object sender, RoutedEventArgs e)
        {
            // sbaa is a shared StringBuilder, so it is cleared before building and again after its
            // text is copied out.
            sbaa.Clear();
            if (vooo.ProjectSegmentList.Count > 0)
            {
                string comt = "";
                for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                {
                    ProjectSettings aaBb = vooo.ProjectSegmentList[i];
                    comt = aaBb.SegmentCommentString;
                    if (comt == "   Comment   ")
                        comt = "";
                    // Each line reads "number  from  to  comment", numbered from 1, with the
                    // placeholder shown as empty.
                    sbaa.Append($"{i + 1}  {TimeSS_DayN_F3(aaBb.CutFrom)}  {TimeSS_DayN_F3(aaBb.CutTo)}  {comt}{Environment.NewLine}");
                }
            }
            // The title decides which panel SegCommShowAllWinButtonClose_Click restores and which
            // list SegCommShowAllRunVoid checks.
            SegCommShowAllWinTitle.Text = "Segment";
            SegCommShowAllWinTextBox.Text = sbaa.ToString();
            sbaa.Clear();
            if (BookmarkCommentWindowRoot.Visibility == Visibility.Visible)
                BookmarkCommentWindowRoot.Visibility = Visibility.Collapsed;
            VlcCommWinSegView.Visibility = Visibility.Collapsed;
            VlcCommWinSegGridM.Visibility = Visibility.Collapsed;
            // The comment window is set Hidden rather than Collapsed while the listing is shown;
            // the close handler makes it Visible again.
            SegmentCommentWindowRoot.Visibility = Visibility.Hidden;
            VideoScreenCenterBottomVoidVisible(SegCommShowAllWinRoot, SegCommShowAllWinTextBox);
        }
        private void BookmarkWinButtonShowAll_Click(object sender, RoutedEventArgs e)
        {
            sbaa.Clear();
            if (vooo.BooClaList.Count > 0)
            {
                string comt = "";
                // Bookmarks are sorted by time before listing, so the numbering follows playback
                // order; the time and margin lists and the current bookmark follow it.
                BooClass? booCurrent = vooo.BooClaList.ElementAtOrDefault(BooIndexCurrent);
                vooo.BooClaList.Sort(o => o.CurTimeDouble, "");
                BookmarkListsInStepVoid(booCurrent);
                for (int i = 0; i < vooo.BooClaList.Count; i++)
                {
                    comt = "";
                    // Only bookmarks flagged with IfCommented == 1 show their text, so the others
                    // list their time alone.
                    if (vooo.BooClaList[i].IfCommented == 1)
                        comt = vooo.BooClaList[i].BooComment;
                    // Bookmark times are stored as seconds, so they are converted to a TimeSpan
                    // for the shared formatter.
                    string sgFrom = TimeSS_DayN_F3(TimeSpan.FromSeconds(vooo.BooClaList[i].CurTimeDouble));
                    sbaa.Append($"{i + 1}  {sgFrom}  {comt}{Environment.NewLine}");
                }
            }
            SegCommShowAllWinTitle.Text = "Bookmark";
            SegCommShowAllWinTextBox.Text = sbaa.ToString();
            sbaa.Clear();
            VlcCommWinBooView.Visibility = Visibility.Collapsed;
            VlcCommWinBooGridM.Visibility = Visibility.Collapsed;
            BookmarkCommentWindowRoot.Visibility = Visibility.Hidden;
            VideoScreenCenterBottomVoidVisible(SegCommShowAllWinRoot, SegCommShowAllWinTextBox);
        }
        //to find in Window the Grid Comment / Comment
        private void CommFindTextVoid(int FindFromIndex, bool FindPreviousIndex)
        {
            // Searches the listing text for the find box text and selects the match; the found
            // index is kept in CommFindIndex, so Next and Prev can continue from it.
            string cText = SegCommShowAllWinTextBox.Text;
            CommFindText = CommShowAllWinFindTextBox.Text;
            if (string.IsNullOrWhiteSpace(cText))
                return;
            if (string.IsNullOrWhiteSpace(CommFindText))
                return;
            try
            {
                Keyboard.Focus(SegCommShowAllWinTextBox);
                // The start is clamped into the text, so the start values handed in by Next and
                // Prev can't go out of range.
                if (FindFromIndex < 0)
                    FindFromIndex = 0;
                if (FindFromIndex >= cText.Length)
                    FindFromIndex = FindFromIndex = cText.Length - 1;
                if (FindPreviousIndex == false)
                {
                    // A forward search runs from the start point to the end; if that fails, it
                    // wraps and searches only the part before the start point.
                    CommFindIndex = cText.IndexOf(CommFindText, FindFromIndex);
                    if (CommFindIndex == -1)
                    {
                        // For example, text "ab ab", searching for "ab" from 4: the first search
                        // fails, and this one searches the first 4 characters and finds 0.
                        CommFindIndex = cText.IndexOf(CommFindText, 0, FindFromIndex);
                    }
                }
                else
                {
                    // A backward search runs from the start point toward the beginning; if that
                    // fails, it wraps and searches back from the end down to the start point.
                    CommFindIndex = cText.LastIndexOf(CommFindText, FindFromIndex);
                    if (CommFindIndex == -1)
                    {
                        // The count Length - FindFromIndex limits this search to the tail after
                        // the first pass; for example, a length of 20 and a start of 5 search back
                        // 15 characters from index 19.
                        CommFindIndex = cText.LastIndexOf(CommFindText, cText.Length - 1, cText.Length - FindFromIndex);
                    }
                }
                if (CommFindIndex > -1)
                {
                    SegCommShowAllWinTextBox.Select(CommFindIndex, CommFindText.Length);
                }
                else
                {
                    MainWindowVM.messageDllAutoA("\t\tCannot find \"" + CommFindText + "\"\t\t", 1000);
                }
            }
            catch (Exception es)
            {
                CatchVoidEx("\n\n" + es.ToString(), "Catch, ");
            }
        }
        private void CommShowAllWinFindO_Click(object sender, RoutedEventArgs e)
        {
            // A new search begins at the caret in the listing.
            CommFindTextVoid(SegCommShowAllWinTextBox.SelectionStart, false);
        }
        private void CommShowAllWinFindNext_Click(object sender, RoutedEventArgs e)
        {
            // Next continues right after the current match; for example, a match at 10 for a
            // 3-character text searches again from 13.
            CommFindTextVoid((CommFindIndex + CommShowAllWinFindTextBox.Text.Length), false);
        }
        private void CommShowAllWinFindPrev_Click(object sender, MouseButtonEventArgs e)
        {
            // Prev searches backward from one character before the current match, so the same
            // match isn't found again.
            CommFindTextVoid(CommFindIndex - 1, true);
        }
        private void SegCommShowAllWinButtonClose_Click(object sender, RoutedEventArgs e)
        {
            SegCommShowAllWinRoot.Visibility = Visibility.Collapsed;
            // The title set by the show-all handler decides which window, with its player view, is
            // brought back.
            if (SegCommShowAllWinTitle.Text == "Bookmark")
            {
                VlcCommWinBooView.Visibility = Visibility.Visible;
                VlcCommWinBooGridM.Visibility = Visibility.Visible;
                BookmarkCommentWindowRoot.Visibility = Visibility.Visible;
            }
            if (SegCommShowAllWinTitle.Text == "Segment")
            {
                VlcCommWinSegView.Visibility = Visibility.Visible;
                VlcCommWinSegGridM.Visibility = Visibility.Visible;
                SegmentCommentWindowRoot.Visibility = Visibility.Visible;
                VisibilityVideoCenterBottomRoot.Visibility = Visibility.Collapsed;
            }
            // The title is cleared last, so a later close or run without a fresh listing matches
            // neither mode.
            SegCommShowAllWinTitle.Text = "";
        }
        private void SegCommShowAllWinButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            SegCommShowAllRunVoid("Copy");
        }
        private void SegCommShowAllWinButtonSave_Click(object sender, RoutedEventArgs e)
        {
            SegCommShowAllRunVoid(" Save");
        }
        private void SegCommShowAllRunVoid(string fromWhere)
        {
            // Nothing is copied or saved when the list behind the current listing is empty or the
            // listing text is blank.
            if ((vooo.BooClaList.Count <= 0) && (SegCommShowAllWinTitle.Text == "Bookmark"))
                return;
            if ((vooo.ProjectSegmentList.Count <= 0) && (SegCommShowAllWinTitle.Text == "Segment"))
                return;
            if (string.IsNullOrWhiteSpace(SegCommShowAllWinTextBox.Text))
                return;
            try
            {
                string txt2 = SegCommShowAllWinTextBox.Text;
                if (fromWhere == "Copy")
                {
                    // A clipboard failure is swallowed, so the done message still shows.
                    try { System.Windows.Clipboard.SetText(txt2); } catch (Exception ex) { string aaaa = ex.Message; }
                }
                if (fromWhere == " Save")
                {
                    string openedPath = pathOfOpenedFile;
                    var dlg = new Microsoft.Win32.SaveFileDialog();
                    // The suggested name is the opened file's name with "_List_.txt" appended, in
                    // that file's folder.
                    dlg.FileName = Path.GetFileName(openedPath) + "_List_.txt";
                    dlg.InitialDirectory = Path.GetDirectoryName(openedPath);
                    bool? result = dlg.ShowDialog();
                    // A cancelled dialog returns before anything is written.
                    if (result == false) { return; }
                    // The file is written under the name that IfFileExistAutoRename returns for
                    // the chosen path.
                    var fNamePath = vooo.IfFileExistAutoRename(dlg.FileName, 1);
                    // The saved text gets a leading blank line and a trailing "Created on" line
                    // with the local time.
                    txt2 = Environment.NewLine + txt2 + Environment.NewLine + "  Created on " + DateTime.Now.ToString() + Environment.NewLine;
                    File.WriteAllText(fNamePath, txt2);
                }
                MainWindowVM.messageDllAutoDone(700);
            }
            catch
            {
            }
        }

        // ==============SegmentCommentWindow Buttons ================
        private void SegmentCommentWindowButtonOKThisOne_Click(object sender, RoutedEventArgs e)
        {
            SegmentCommentOnThisOne(SegCommTextBoxA.Text);
        }
        private void Segment_CommentOn_All_Checked_Click(object sender, RoutedEventArgs e)
        {
            Segment_CommentOn_All_Checked_Void(true);
        }
        private void Segment_CommentOn_All_UnChecked_Click(object sender, RoutedEventArgs e)
        {
            Segment_CommentOn_All_Checked_Void(false);
        }
        /// <summary>
        /// Empty text and the placeholder are rejected, so a bulk action can't write a blank
        /// comment; true and false pick checked or unchecked segments.
        /// </summary>
        private void Segment_CommentOn_All_Checked_Void(bool bbBool)
        {
            string cmmnts = SegCommTextBoxA.Text;
            if (string.IsNullOrEmpty(cmmnts))
                return;
            if (cmmnts == "   Comment   ")
                return;
            SegmentFreqWordVoid_AllChecked(bbBool, -1, cmmnts);
        }
        /// <summary>
        /// Comments only the segments that have no comment yet; this one and the next share the
        /// same guards and differ only in the check state passed on.
        /// </summary>
        private void Segment_CommentOn_All_UnCommentedAndCheck_Click(object sender, RoutedEventArgs e)
        {
            string cmmnts = SegCommTextBoxA.Text;
            if (string.IsNullOrEmpty(cmmnts))
                return;
            if (cmmnts == "   Comment   ")
                return;
            SegmentFreqWordVoid_All_UnCommented(true, -1, cmmnts);
        }
        private void Segment_CommentOn_All_UnCommentedAndUnCheck_Click(object sender, RoutedEventArgs e)
        {
            string cmmnts = SegCommTextBoxA.Text;
            if (string.IsNullOrEmpty(cmmnts))
                return;
            if (cmmnts == "   Comment   ")
                return;
            SegmentFreqWordVoid_All_UnCommented(false, -1, cmmnts);
        }
        private void Segment_CommentOn_All_ByRange_Click(object sender, RoutedEventArgs e)
        {
            SegmentByRangeWithTextWinOpen("CommentByRangeFromWin", -1);
        }

        /// <summary>
        /// Remembers whether the comment window was open, so the range window's Cancel can bring it
        /// back.
        /// </summary>
        private void SegmentByRangeWithTextWinOpen(string fromWhere, int iIndex)
        {
            if (SegmentCommentWindowRoot.Visibility == Visibility.Visible)
                IfSegCommWinOpenedBefore = "yy";
            string txtFrmComment = "";
            // The text comes from the comment window's box or, in other modes, from favourite
            // iIndex; an index past the favourites list opens nothing.
            if (fromWhere == "CommentByRangeFromWin")
                txtFrmComment = SegCommTextBoxA.Text;
            else
            {
                if (iIndex >= SegmentCommentFreqWordListZ.Count)
                    return;
                txtFrmComment = SegmentCommentFreqWordListZ[iIndex];
            }
            // The From input's Uid carries the mode to the Yes and No handlers.
            SegmentByRangeWithTextWinInputFrom.Uid = fromWhere;
            SegmentByRangeWithTextWinTextBox.Text = txtFrmComment;
            VideoScreenRightCenterVoid(SegmentByRangeWithTextWinRoot, SegmentByRangeWithTextWinInputFrom);
        }
        private void SegmentByRangeWithTextWin_Yes_Click(object sender, RoutedEventArgs e)
        {
            // Yes applies the text to checked segments in the range, and No to unchecked ones,
            // matching each segment's SegmentCheckBoxBool against the flag.
            if (SegmentByRangeWithTextWinInputFrom.Uid == "CommentByRangeFromWin")
                SegCommentAllByRangeVoid("CommentByRangeFromWin", true);
            if (SegmentByRangeWithTextWinInputFrom.Uid == "FreqButton")
                SegCommentAllByRangeVoid("", true);
        }
        private void SegmentByRangeWithTextWin_No_Click(object sender, RoutedEventArgs e)
        {
            if (SegmentByRangeWithTextWinInputFrom.Uid == "CommentByRangeFromWin")
                SegCommentAllByRangeVoid("CommentByRangeFromWin", false);
            if (SegmentByRangeWithTextWinInputFrom.Uid == "FreqButton")
                SegCommentAllByRangeVoid("", false);
        }
        private void SegmentByRangeWithTextWinButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            SegmentByRangeWithTextWinRoot.Visibility = Visibility.Collapsed;
            // Restores the comment window if it was open before; otherwise, the right-center
            // container is hidden.
            if (IfSegCommWinOpenedBefore == "yy")
            {
                IfSegCommWinOpenedBefore = "";
                SegmentCommentWindowRoot.Visibility = Visibility.Visible;
            }
            else
                VisibilityVideoRightCenterRoot.Visibility = Visibility.Collapsed;
            SegCheckByRangeWinButtonCheck.Uid = null;
        }
        private void SegCommentAllByRangeVoid(string fromWhere, bool bbBool)
        {
            // These early returns come before the try, so they skip the bulk-undo finally below.
            string cmmnts = SegmentByRangeWithTextWinTextBox.Text;
            if (string.IsNullOrEmpty(cmmnts))
                return;
            if (cmmnts == "   Comment   ")
                return;
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0)
                    return;
                // The bulk-undo counters are reset before any change, and the finally block passes
                // the count to UndoBulkCountModify after returns or errors inside the try.
                UndoIsBulk = -11;
                BulkCountAtLog = 0;
                var CountFromBooList = vooo.ProjectSegmentList.Count;
                int rngFrom = SegmentByRangeWithTextWinInputFrom.Value ?? -1;
                int rngTo = SegmentByRangeWithTextWinInputTo.Value ?? -1;
                // An empty input is filled with 1 and nothing is applied, so the user must press
                // again with the filled-in value.
                if (rngFrom == -1)
                {
                    SegmentByRangeWithTextWinInputFrom.Value = 1;
                    return;
                }
                if (rngTo == -1)
                {
                    SegmentByRangeWithTextWinInputTo.Value = 1;
                    return;
                }
                // The range is 1-based and inclusive: a start past the list does nothing, and an
                // end past it is clamped; for example, 8 segments with 3 to 20 cover indices 2 to
                // 7.
                if (rngFrom > CountFromBooList)
                    return;
                if (rngTo > CountFromBooList)
                    rngTo = CountFromBooList;
                for (int i = (rngFrom - 1); i < rngTo; i++)
                {
                    if (vooo.ProjectSegmentList[i].SegmentCheckBoxBool == bbBool)
                        vooo.ProjectSegmentList[i].SegmentCommentString = cmmnts;
                }
                SegmentCommentOnVoidCommonA(cmmnts);
                int iIndex = listBox.SelectedIndex;
                // When the text came from the comment window and the selected segment lies in the
                // range, that window's text box is refreshed too.
                if (fromWhere == "CommentByRangeFromWin")
                    if ((iIndex >= (rngFrom - 1)) && (iIndex < rngTo))
                        SegCommWinTextBoxVoid(bbBool, cmmnts);
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Seg Comment All By Range");
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }
        private void Segment_CommentOn_Sequentially_All_Click(object sender, RoutedEventArgs e)
        {
            // The mode string tells SegCommentRandomlyVoid to comment every segment in sequence;
            // the next handler limits this to uncommented ones.
            SegCommentRandomlyVoid("CommentSequentially_All", true);
        }
        private void Segment_CommentOn_Sequentially_UnCommented_Click(object sender, RoutedEventArgs e)
        {
            SegCommentRandomlyVoid("CommentSequentially_UnCommented", true);
        }
        private void Segment_CommentOn_Randomly_Click(object sender, RoutedEventArgs e)
        {
            // Records that the comment window was open before showing the random-comment window,
            // as the range window does.
            if (SegmentCommentWindowRoot.Visibility == Visibility.Visible)
                IfSegCommWinOpenedBefore = "yy";
            VideoScreenRightCenterVoid(SegCommRandomWinRoot, SegCommRandomWinInputFrom);
        }
        private void SegCommRandomWin_All_Click(object sender, RoutedEventArgs e)
        {
            // "All" and "" are the random window's modes; Yes and No pass true and false for the
            // check state to match.
            SegCommentRandomlyVoid("All", true);
        }
        private void SegCommRandomWin_Yes_Click(object sender, RoutedEventArgs e)
        {
            SegCommentRandomlyVoid("", true);
        }
        private void SegCommRandomWin_No_Click(object sender, RoutedEventArgs e)
        {
            SegCommentRandomlyVoid("", false);
        }
    }
}
