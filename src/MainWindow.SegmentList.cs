/*
 * Handles the segment list: it plays, checks, removes, duplicates and reorders the segments in
 * vooo.ProjectSegmentList from list-box, menu and mouse events, and it sets the bottom button
 * margins when the pane is resized. The play buttons seek the player mmkk to a segment's CutFrom
 * or CutTo and share the fields SegmentCurrentSelected and SegmentPlayLoopStr as loop state. Bulk
 * edits set UndoIsBulk to -11 and BulkCountAtLog to 0 before they change the list, and call
 * UndoBulkCountModify in a finally block. Every reordering path calls
 * vooo.SegmentNumberingLeftVoid afterwards so the list is renumbered.
 */
namespace SelvaTro;

public partial class MainWindow : MahApps.Metro.Controls.MetroWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {

    private void ListBoxAndListViewAndTabWin_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e) {
        double DummyDouble;
        double LLLeft;
        double RightDistance;
        double LeftDistance;
        // The margins depend on the pane width r and, above 573, also on the widths of the blank
        // spacer and the media area; c is the fixed left offset for the upper button panel.
        double r = ((System.Windows.FrameworkElement)ListBoxAndListViewAndTabWin).ActualWidth;
        int c = 748;
        // At 573 or narrower, both rows get fixed margins: the grid sits 2 to the right and the
        // upper panel starts at c (748).
        if (r <= 573d) {
            ((System.Windows.FrameworkElement)VideoBottomButtonGrid).Margin = new System.Windows.Thickness(2d, 0d, 0d, 0d);
            ((System.Windows.FrameworkElement)VideoScreen_BottomButtons_UpperPanel_Root).Margin = new System.Windows.Thickness((double)c, 0d, 2d, 0d);
        }
        if (r > 573d) {
            DummyDouble = ((System.Windows.FrameworkElement)ForBlankSpaceOfBottomLeftSide).Width;
            LLLeft = ((System.Windows.FrameworkElement)MediaAndBottomButtons).ActualWidth;
            // The grid's left margin grows as the media area gets narrower relative to the spacer.
            // With a spacer width of 100 and a media width of 950, RightDistance = 200 - 950 + 820
            // = 70 and LeftDistance = 748 + 70 = 818.
            RightDistance = 2d * DummyDouble - LLLeft + 820d;
            LeftDistance = (double)c + RightDistance;
            // The offset margins are used only when the gap is at least 5 and the media area is
            // wider than 818 plus the spacer; in the example, 70 >= 5 and 950 > 918, so margins 70
            // and 818 apply.
            if (RightDistance >= 5d && LLLeft > 818d + DummyDouble) {
                ((System.Windows.FrameworkElement)VideoBottomButtonGrid).Margin = new System.Windows.Thickness(RightDistance, 0d, 0d, 0d);
                ((System.Windows.FrameworkElement)VideoScreen_BottomButtons_UpperPanel_Root).Margin = new System.Windows.Thickness(LeftDistance, 0d, 0d, 0d);
            } else {
                ((System.Windows.FrameworkElement)VideoBottomButtonGrid).Margin = new System.Windows.Thickness(0d, 0d, 0d, 0d);
                // In the fallback the grid has no margin. The upper panel keeps offset c while the
                // media area is wider than 818; otherwise it follows the media width, so a width
                // of 800 puts it at 733.
                if (LLLeft > 818d) {
                    ((System.Windows.FrameworkElement)VideoScreen_BottomButtons_UpperPanel_Root).Margin = new System.Windows.Thickness((double)c, 0d, 2d, 0d);
                } else {
                    ((System.Windows.FrameworkElement)VideoScreen_BottomButtons_UpperPanel_Root).Margin = new System.Windows.Thickness(LLLeft - 67d, 0d, 0d, 0d);
                }
            }
        }
    }

    /// <summary>
    /// When no file path is open or vooo flags the segments' files as diverse ("yy"), the selection
    /// is cleared, but only if the list has at least one segment. Otherwise the list box is
    /// re-pointed at iiIndex.
    /// </summary>
    private void SegmentNotToBeSelectedIfVoid(int iiIndex) {
        if (string.IsNullOrWhiteSpace(pathOfOpenedFile) || vooo.CheckIfSegmentFilesDiverse == "yy") {
            if (vooo.ProjectSegmentList.Count >= 1) {
                vooo.SelectedSegment = null;
            }
        } else {
            ((System.Windows.Controls.Primitives.Selector)listBox).SelectedIndex = iiIndex;
        }
    }

    /// <summary>
    /// Marks that a drag-drop happened, so that the next selection change knows the order may have
    /// changed.
    /// </summary>
    private void listBox_Drop(object sender, System.Windows.DragEventArgs e) {
        IfSegmentDropped = "yy";
    }

    /// <summary>
    /// Renumbering runs only for the selection change that follows a drop; the flag is cleared
    /// first, so ordinary clicks do not renumber.
    /// </summary>
    private void listBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
        if (IfSegmentDropped != "yy") {
            return;
        }
        IfSegmentDropped = "";
        vooo.SegmentNumberingLeftVoid();
    }

    private void listBox_Selected(object sender, System.Windows.RoutedEventArgs e) {
    }

    private void Grid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
    }

    /// <summary>
    /// A left or a right click on a segment row resets the previous/next button text in the same
    /// way.
    /// </summary>
    private void SegmentTemplateGridRoot_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegmentPrevNextButtonTextReset();
    }

    private void SegmentTemplateGridRoot_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegmentPrevNextButtonTextReset();
    }

    /// <summary>
    /// Toggling a segment's checkbox changes the checked set, so vooo.SegmentsTotalConverter is
    /// rerun.
    /// </summary>
    private void SegmentCheckBoxOO_Click(object sender, System.Windows.RoutedEventArgs e) {
        vooo.SegmentsTotalConverter();
    }

    /// <summary>
    /// -1 matches no list index, so after this reset the next left play press seeks to the segment
    /// instead of toggling pause, because the index comparison in the play handler fails.
    /// </summary>
    public void SegmentPlayLoopResetVoid() {
        SegmentCurrentSelected = -1;
        SegmentPlayLoopStr = "";
        SegmentPlayLoopIfArrowButton = "";
    }

    /// <summary>
    /// A left press plays the selected segment from its start. A second press on the same looping
    /// segment toggles pause instead of seeking again.
    /// </summary>
    private void SegmentListPlayButton_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        try {
            int SSSelectedIndex = ((System.Windows.Controls.Primitives.Selector)listBox).SelectedIndex;
            if (SSSelectedIndex < 0) {
                return;
            }
            // Toggling is chosen only while more than a second remains before CutTo. With CutTo at
            // 30 s and the player at 20,000 ms, 30,000 > 21,000, so the press pauses or resumes;
            // at 29,500 ms it seeks back to CutFrom instead.
            if (SSSelectedIndex == SegmentCurrentSelected && SegmentPlayLoopStr == "yy" && vooo.ProjectSegmentList[SSSelectedIndex].CutTo.TotalMilliseconds > mmkk.Time + 1000) {
                MediaPlayOrPauseVoid("");
                return;
            }
            // The segment is assigned to vooo.SelectedSegment only when the last open failed or
            // its source file differs from the open one.
            if (!string.IsNullOrWhiteSpace(IfFileOpeningWasFailed) || pathOfOpenedFile != vooo.ProjectSegmentList[SSSelectedIndex].SourceFile) {
                vooo.SelectedSegment = vooo.ProjectSegmentList[SSSelectedIndex];
            }
            // Recording the index and the "yy" flag is what lets the next press on the same row
            // take the toggle branch above.
            SegmentCurrentSelected = SSSelectedIndex;
            SegmentPlayLoopStr = "yy";
            // Nothing is seeked unless the player reports it can seek. An ended player is
            // restarted through MediaPlayAfterEndedVoid with "yy". A loaded "Separator" file at
            // least 60 s shorter than the source duration triggers ReloadAfterSeparatorPlay.
            if (mmkk.IsSeekable) {
                if (mmkk.State == LibVLCSharp.Shared.VLCState.Ended) {
                    MediaPlayAfterEndedVoid("yy");
                } else if (vooo.SourceDuration.TotalMilliseconds - mmkk.Length >= 60000.0 && System.IO.Path.GetFileName(mmkk.Media.Mrl).StartsWith("Separator")) {
                    ReloadAfterSeparatorPlay();
                }
                // For an opened URL, a start at or past DDDurationAB is pulled back to one second
                // before it, and the end is set to DDDurationAB, so the seek stays inside the
                // stream.
                if (vooo.URLOpened == "yy" && vooo.SelectedSegment.CutFrom >= DDDurationAB) {
                    vooo.SelectedSegment.CutFrom = DDDurationAB - System.TimeSpan.FromSeconds(1.0);
                    vooo.SelectedSegment.CutTo = DDDurationAB;
                }
                mmkk.SeekTo(vooo.SelectedSegment.CutFrom);
                // After the seek, a paused player whose time lands within one second of CutTo on
                // either side is unpaused.
                if (mmkk.Time > vooo.SelectedSegment.CutTo.TotalMilliseconds - 1000.0 && mmkk.Time < vooo.SelectedSegment.CutTo.TotalMilliseconds + 1000.0 && !mmkk.IsPlaying) {
                    mmkk.SetPause(false);
                }
                CurrentPositionVoid();
            }
        }
        catch {
            MessageCatchVoid_A("Catch, SegmentList PlayButton Left");
        }
    }

    /// <summary>
    /// A right press seeks to the segment's CutTo instead of its start. It does not touch
    /// SegmentCurrentSelected or the loop flag, so it does not affect the left-press toggle.
    /// </summary>
    private void SegmentListPlayButton_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        try {
            int SSSelectedIndex = ((System.Windows.Controls.Primitives.Selector)listBox).SelectedIndex;
            if (SSSelectedIndex < 0) {
                return;
            }
            if (!string.IsNullOrWhiteSpace(IfFileOpeningWasFailed) || pathOfOpenedFile != vooo.ProjectSegmentList[SSSelectedIndex].SourceFile) {
                vooo.SelectedSegment = vooo.ProjectSegmentList[SSSelectedIndex];
            }
            // Set before the seek so that code elsewhere reading this flag can tell that the right
            // play button caused the jump.
            PlayCheckForSegmentListThumbnailMouseRight = "yy";
            if (mmkk.IsSeekable) {
                if (mmkk.State == LibVLCSharp.Shared.VLCState.Ended) {
                    MediaPlayAfterEndedVoid("");
                } else if (vooo.SourceDuration.TotalMilliseconds - mmkk.Length >= 60000.0 && System.IO.Path.GetFileName(mmkk.Media.Mrl).StartsWith("Separator")) {
                    ReloadAfterSeparatorPlay();
                }
                // For a URL, the end is clamped to DDDurationAB first, and only a start that then
                // lies at or past that point is moved to one second before it.
                if (vooo.URLOpened == "yy" && vooo.SelectedSegment.CutTo > DDDurationAB) {
                    vooo.SelectedSegment.CutTo = DDDurationAB;
                    if (vooo.SelectedSegment.CutFrom >= DDDurationAB) {
                        vooo.SelectedSegment.CutFrom = DDDurationAB - System.TimeSpan.FromSeconds(1.0);
                    }
                }
                mmkk.SeekTo(vooo.SelectedSegment.CutTo);
                CurrentPositionVoid();
            }
        }
        catch {
            MessageCatchVoid_A("Catch, SegmentList PlayButton Right");
        }
    }

    private void TimeInputBoxStartSegments_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e) {
    }

    private void TimeInputBoxEndSegments_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e) {
    }

    /// <summary>
    /// These menu handlers differ only in their arguments: the action ("Check", "UnCheck" or
    /// removal) and the key ("Comment" compares SegmentCommentString, "File" compares SourceFile).
    /// </summary>
    private void CommAndSource_CheckAll_IfSameComment_Click(object sender, System.Windows.RoutedEventArgs e) {
        CheckAllIfSameCommentVoid(sender, "Check", "Comment");
    }

    private void CommAndSource_UnCheckAll_IfSameComment_Click(object sender, System.Windows.RoutedEventArgs e) {
        CheckAllIfSameCommentVoid(sender, "UnCheck", "Comment");
    }

    private void CommAndSource_CheckAll_IfSameFile_Click(object sender, System.Windows.RoutedEventArgs e) {
        CheckAllIfSameCommentVoid(sender, "Check", "File");
    }

    private void CommAndSource_UnCheckAll_IfSameFile_Click(object sender, System.Windows.RoutedEventArgs e) {
        CheckAllIfSameCommentVoid(sender, "UnCheck", "File");
    }

    private void CommAndSource_RemoveAll_IfSameComment_Click(object sender, System.Windows.RoutedEventArgs e) {
        RemoveAllIfSameCommentVoid(sender, "Comment");
    }

    private void CommAndSource_RemoveAll_IfSameFile_Click(object sender, System.Windows.RoutedEventArgs e) {
        RemoveAllIfSameCommentVoid(sender, "File");
    }

    /// <summary>
    /// Left click moves the matching segments down one step ("DownDown") or to the end ("DownEnd");
    /// right click moves them up one step ("UpUp") or to the top ("UpHome").
    /// </summary>
    private void CommAndSource_MoveDown_IfSameComment_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegMoveAllByText(sender, "Comment", "DownDown");
    }

    private void CommAndSource_MoveDown_IfSameComment_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllByText(sender, "Comment", "UpUp");
    }

    private void CommAndSource_MoveEnd_IfSameComment_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegMoveAllByText(sender, "Comment", "DownEnd");
    }

    private void CommAndSource_MoveEnd_IfSameComment_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllByText(sender, "Comment", "UpHome");
    }

    private void CommAndSource_MoveDown_IfSameFile_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegMoveAllByText(sender, "File", "DownDown");
    }

    private void CommAndSource_MoveDown_IfSameFile_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllByText(sender, "File", "UpUp");
    }

    private void CommAndSource_MoveEnd_IfSameFile_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegMoveAllByText(sender, "File", "DownEnd");
    }

    private void CommAndSource_MoveEnd_IfSameFile_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllByText(sender, "File", "UpHome");
    }

    /// <summary>
    /// Finds which segment a context-menu item belongs to: the item's parent MenuItem carries the
    /// segment's 1-based number in its Uid, and the result is zero-based.
    /// </summary>
    private int CommAndSourceGetSegIndex(object sender) {
        int SSLLIndex;
        System.Windows.FrameworkElement parent = ((System.Windows.FrameworkElement)sender as System.Windows.Controls.MenuItem).Parent as System.Windows.Controls.MenuItem;
        // A Uid that does not parse becomes -1, so the method returns -2, which every caller
        // rejects with its < 0 check. A Uid of "3" yields 2.
        if (!int.TryParse(((System.Windows.UIElement)parent).Uid, out SSLLIndex)) {
            SSLLIndex = -1;
        }
        return SSLLIndex - 1;
    }

    /// <summary>
    /// Sets or clears the checkbox of every segment whose comment or source file equals that of the
    /// segment the menu was opened on.
    /// </summary>
    private void CheckAllIfSameCommentVoid(object sender, string CheckOrUnCheck, string fromWhere) {
        try {
            int SSSlectedIndex;
            string SmethText;
            bool CheckOrNot;
            if (vooo.ProjectSegmentList.Count <= 0) {
                return;
            }
            // The reference segment comes from the menu's Uid, not from the list-box selection.
            SSSlectedIndex = CommAndSourceGetSegIndex(sender);
            if (SSSlectedIndex < 0) {
                return;
            }
            // Marks the following changes as one bulk step for undo; the finally block reports
            // BulkCountAtLog when the method exits.
            UndoIsBulk = -11;
            BulkCountAtLog = 0;
            CheckOrNot = false;
            // The reference text is read once before the loop. With "Comment" and a reference
            // comment "Intro", every segment whose comment is exactly "Intro" matches, including
            // the reference itself.
            SmethText = vooo.ProjectSegmentList[SSSlectedIndex].SegmentCommentString;
            if (fromWhere == "File") {
                SmethText = vooo.ProjectSegmentList[SSSlectedIndex].SourceFile;
            }
            for (int i = 0; i < vooo.ProjectSegmentList.Count; i++) {
                CheckOrNot = false;
                if (fromWhere == "Comment" && vooo.ProjectSegmentList[i].SegmentCommentString == SmethText) {
                    CheckOrNot = true;
                }
                if (fromWhere == "File" && vooo.ProjectSegmentList[i].SourceFile == SmethText) {
                    CheckOrNot = true;
                }
                if (CheckOrNot) {
                    if (CheckOrUnCheck == "Check") {
                        vooo.ProjectSegmentList[i].SegmentCheckBoxBool = true;
                    } else {
                        vooo.ProjectSegmentList[i].SegmentCheckBoxBool = false;
                    }
                }
            }
            // Rerun after the checks change so that whatever vooo derives from the checked set is
            // refreshed.
            vooo.SegmentsTotalConverter();
        }
        catch (System.Exception ex) {
            System.Exception ex2 = ex;
            CatchVoidEx("\n\n" + ex2.ToString(), "Catch, Check All If Same Comment Void");
        }
        finally {
            UndoBulkCountModify(BulkCountAtLog);
        }
    }

    /// <summary>
    /// Deletes every segment whose comment or source file equals that of the menu's segment,
    /// including the segment itself.
    /// </summary>
    private void RemoveAllIfSameCommentVoid(object sender, string fromWhere) {
        try {
            int SSSlectedIndex;
            string SmethText;
            bool RemoveOrNot;
            if (vooo.ProjectSegmentList.Count <= 0) {
                return;
            }
            SSSlectedIndex = CommAndSourceGetSegIndex(sender);
            if (SSSlectedIndex < 0) {
                return;
            }
            UndoIsBulk = -11;
            BulkCountAtLog = 0;
            RemoveOrNot = false;
            SmethText = vooo.ProjectSegmentList[SSSlectedIndex].SegmentCommentString;
            if (fromWhere == "File") {
                SmethText = vooo.ProjectSegmentList[SSSlectedIndex].SourceFile;
            }
            // Walking from the end means RemoveAt(i) shifts only positions already visited, so no
            // segment is skipped.
            for (int i = vooo.ProjectSegmentList.Count - 1; i >= 0; i--) {
                // SelectedSegment is cleared whenever one segment remains, before that last
                // segment may be removed.
                if (vooo.ProjectSegmentList.Count == 1) {
                    vooo.SelectedSegment = null;
                }
                RemoveOrNot = false;
                if (fromWhere == "Comment" && vooo.ProjectSegmentList[i].SegmentCommentString == SmethText) {
                    RemoveOrNot = true;
                }
                if (fromWhere == "File" && vooo.ProjectSegmentList[i].SourceFile == SmethText) {
                    RemoveOrNot = true;
                }
                if (RemoveOrNot) {
                    vooo.ProjectSegmentList.RemoveAt(i);
                }
            }
            // Renumbers once after all removals rather than once per deletion.
            NumberingForSegmentBulkRemoveVoid();
        }
        catch (System.Exception ex) {
            System.Exception ex2 = ex;
            CatchVoidEx("\n\n" + ex2.ToString(), "Catch, Remove All If Same CommentVoid");
        }
        finally {
            UndoBulkCountModify(BulkCountAtLog);
        }
    }

    /// <summary>
    /// These handlers pick what to duplicate. "CheckBox" uses TrueOrFalse to choose checked or
    /// unchecked segments. "Commented" and "UnCommented" compare against the default text "
    /// Comment   ". The "ByCurrent" modes match the selected row's comment or file.
    /// </summary>
    private void SegDupliAll_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegDupliAll_Void("All", TrueOrFalse: true);
    }

    private void SegDupliAll_Checked_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegDupliAll_Void("CheckBox", TrueOrFalse: true);
    }

    private void SegDupliAll_UnChecked_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegDupliAll_Void("CheckBox", TrueOrFalse: false);
    }

    private void SegDupliAll_Commented_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegDupliAll_Void("Commented", TrueOrFalse: false);
    }

    private void SegDupliAll_UnCommented_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegDupliAll_Void("UnCommented", TrueOrFalse: false);
    }

    private void SegDupliAll_ByContentOfComment_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegDupliAll_Void("ByCurrentComm", TrueOrFalse: false);
    }

    private void SegDupliAll_BySourceFile_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegDupliAll_Void("ByCurrentFile", TrueOrFalse: false);
    }

    /// <summary>
    /// Duplicates every segment that meets the fromWhere test. The work is bracketed by
    /// vooo.DupliSegVoidBegin and vooo.DupliSegVoidFinish, and the finish call runs in finally
    /// whatever happens in the loop.
    /// </summary>
    private void SegDupliAll_Void(string fromWhere, bool TrueOrFalse) {
        string TTITitle;
        bool Sssooo;
        try {
            int SSCount = vooo.ProjectSegmentList.Count;
            if (SSCount <= 0) {
                return;
            }
            Sssooo = false;
            TTITitle = "";
            // Only the two "ByCurrent" modes need a selected row. Its comment, or its source file
            // for "ByCurrentFile", becomes the text every segment is compared with.
            if (fromWhere == "ByCurrentComm" || fromWhere == "ByCurrentFile") {
                int SSSlectedIndex = ((System.Windows.Controls.Primitives.Selector)listBox).SelectedIndex;
                if (SSSlectedIndex < 0) {
                    return;
                }
                TTITitle = vooo.ProjectSegmentList[SSSlectedIndex].SegmentCommentString;
                if (fromWhere == "ByCurrentFile") {
                    TTITitle = vooo.ProjectSegmentList[SSSlectedIndex].SourceFile;
                }
            }
            vooo.DupliSegVoidBegin();
            // The loop starts at the count taken before any duplication and walks downward, so an
            // insert at or after position i leaves every index still to visit unchanged.
            for (int i = SSCount - 1; i >= 0; i--) {
                Sssooo = false;
                if (fromWhere == "All") {
                    Sssooo = true;
                } else if (fromWhere == "CheckBox" && vooo.ProjectSegmentList[i].SegmentCheckBoxBool == TrueOrFalse) {
                    Sssooo = true;
                } else if (fromWhere == "Commented" && vooo.ProjectSegmentList[i].SegmentCommentString != "   Comment   ") {
                    Sssooo = true;
                } else if (fromWhere == "UnCommented" && vooo.ProjectSegmentList[i].SegmentCommentString == "   Comment   ") {
                    Sssooo = true;
                } else if (fromWhere == "ByCurrentComm" && vooo.ProjectSegmentList[i].SegmentCommentString == TTITitle) {
                    Sssooo = true;
                } else if (fromWhere == "ByCurrentFile" && vooo.ProjectSegmentList[i].SourceFile == TTITitle) {
                    Sssooo = true;
                }
                if (Sssooo) {
                    // The segment is passed together with its current index.
                    vooo.DupliSegVoidMain(vooo.ProjectSegmentList[i], i);
                }
            }
        }
        catch (System.Exception ex) {
            System.Exception ex2 = ex;
            CatchVoidEx("\n\n" + ex2.ToString(), "Catch, Seg Dupli All _Check");
        }
        finally {
            vooo.DupliSegVoidFinish();
        }
    }

    /// <summary>
    /// Opens the shared range window in "SegDuplicate" mode with its labels and title; the values
    /// the user enters there are later used by SegmentDuplicateByRangeVoid.
    /// </summary>
    private void SegDupliAll_ByRange_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegCheckByRangeWinOpen("SegDuplicate", "Duplicate\nif  ☑", "Duplicate\nif  ☐", 14, 14, "", "Duplicate By Range");
    }

    /// <summary>
    /// iiFrom and iiTo are 1-based and inclusive. From 2 to 4 visits indices 3, 2, 1, top-down, and
    /// duplicates those whose check state equals trueOrFalse.
    /// </summary>
    private void SegmentDuplicateByRangeVoid(bool trueOrFalse, int iiFrom, int iiTo) {
        try {
            if (vooo.ProjectSegmentList.Count <= 0) {
                return;
            }
            vooo.DupliSegVoidBegin();
            for (int i = iiTo - 1; i >= iiFrom - 1; i--) {
                if (vooo.ProjectSegmentList[i].SegmentCheckBoxBool == trueOrFalse) {
                    vooo.DupliSegVoidMain(vooo.ProjectSegmentList[i], i);
                }
            }
        }
        catch (System.Exception ex) {
            System.Exception ex2 = ex;
            CatchVoidEx("\n\n" + ex2.ToString(), "Catch, Segment Duplicate By Range Button OK");
        }
        finally {
            vooo.DupliSegVoidFinish();
        }
    }

    /// <summary>
    /// The tab button moves the selected segment one row down on left click and one row up on right
    /// click.
    /// </summary>
    private void SegmentListTabButtonMoveUpDown_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegmentMoveSelectedOne("Down", "One");
    }

    private void SegmentListTabButtonMoveUpDown_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegmentMoveSelectedOne("Up", "One");
    }

    private void SegmentListBox_MoveUpDown_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        // ModifierKeys must equal Alt exactly, so Alt combined with another modifier falls
        // through. Alt opens the panel for choosing a target position; Shift moves the segment to
        // the end; a plain click moves it one row down.
        if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt) {
            VideoScreenRightCenterVoid(SegmentToYourChoiceRoot, SegmentToYourChoiceUserInput);
        } else if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift)) {
            SegmentMoveSelectedOne("Down", "End");
        } else {
            SegmentMoveSelectedOne("Down", "One");
        }
    }

    private void SegmentListBox_MoveUpDown_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift)) {
            SegmentMoveSelectedOne("Up", "End");
        } else {
            SegmentMoveSelectedOne("Up", "One");
        }
    }

    /// <summary>
    /// Shift turns "move to end" into "move to top".
    /// </summary>
    private void SegMoveToEnd_Click(object sender, System.Windows.RoutedEventArgs e) {
        if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift)) {
            SegmentMoveSelectedOne("Up", "End");
        } else {
            SegmentMoveSelectedOne("Down", "End");
        }
    }

    private void SegMoveToHome_Click(object sender, System.Windows.RoutedEventArgs e) {
        SegmentMoveSelectedOne("Up", "End");
    }

    /// <summary>
    /// Moves the selected segment one row or all the way in one direction. It needs at least two
    /// segments and a selected row.
    /// </summary>
    private void SegmentMoveSelectedOne(string UpOrDown, string ifOneRowOrEnd) {
        try {
            int SSSelectedIndex;
            int SSProCount = vooo.ProjectSegmentList.Count;
            if (SSProCount <= 1) {
                return;
            }
            if (listBox.SelectedItems.Count < 1) {
                return;
            }
            SSSelectedIndex = ((System.Windows.Controls.Primitives.Selector)listBox).SelectedIndex;
            if (SSSelectedIndex < 0) {
                return;
            }
            // The bounds checks skip moves that would leave the list: down only if a row exists
            // below, up only if the row is not the first.
            if (UpOrDown == "Down" && SSSelectedIndex + 1 < SSProCount) {
                if (ifOneRowOrEnd == "One") {
                    vooo.ProjectSegmentList.Move(SSSelectedIndex, SSSelectedIndex + 1);
                }
                if (ifOneRowOrEnd == "End") {
                    vooo.ProjectSegmentList.Move(SSSelectedIndex, SSProCount - 1);
                }
            }
            if (UpOrDown == "Up" && SSSelectedIndex > 0) {
                if (ifOneRowOrEnd == "One") {
                    vooo.ProjectSegmentList.Move(SSSelectedIndex, SSSelectedIndex - 1);
                }
                if (ifOneRowOrEnd == "End") {
                    vooo.ProjectSegmentList.Move(SSSelectedIndex, 0);
                }
            }
            // The list is renumbered after the move, whichever branch ran.
            vooo.SegmentNumberingLeftVoid();
            // For "End" moves, with vooo's diverse flag empty, SelectedIndex is set back to the
            // old index. The row highlighted afterwards is the one that now sits at that position.
            if (ifOneRowOrEnd == "End" && vooo.CheckIfSegmentFilesDiverse == "") {
                ((System.Windows.Controls.Primitives.Selector)listBox).SelectedIndex = SSSelectedIndex;
            }
            // Scrolls whichever item is now selected into view.
            object itm = ((System.Windows.Controls.Primitives.Selector)listBox).SelectedItem;
            listBox.ScrollIntoView(itm);
        }
        catch (System.Exception ex) {
            System.Exception ex2 = ex;
            CatchVoidEx("\n\n" + ex2.ToString(), "Catch, Segment Move Selected One");
        }
    }

    /// <summary>
    /// Moves every segment whose comment or source file matches the menu's segment. Down modes walk
    /// from the last index upward; up modes walk from the first downward.
    /// </summary>
    private void SegMoveAllByText(object sender, string fromWhere, string UpOrDown) {
        try {
            int SSIIICount = vooo.ProjectSegmentList.Count;
            if (SSIIICount <= 1) {
                return;
            }
            UndoIsBulk = -11;
            BulkCountAtLog = 0;
            // This method sets the undo bracket before checking the menu index, so the finally
            // block also runs after the early return below.
            int SSSlectedIndex = CommAndSourceGetSegIndex(sender);
            if (SSSlectedIndex < 0) {
                return;
            }
            // SSUpper marks the edge of matching segments already packed against the end, or the
            // start in up modes, which cannot move further. SSLower is the next slot a "to end" or
            // "to top" move fills.
            int SSUpper = 0;
            int SSLower = 0;
            if (UpOrDown == "DownDown" || UpOrDown == "DownEnd") {
                SSUpper = SSIIICount - 1;
                SSLower = SSIIICount - 1;
            }
            bool aOutput2 = false;
            string SmethText = vooo.ProjectSegmentList[SSSlectedIndex].SegmentCommentString;
            if (fromWhere == "File") {
                SmethText = vooo.ProjectSegmentList[SSSlectedIndex].SourceFile;
            }
            if (UpOrDown == "DownDown" || UpOrDown == "DownEnd") {
                // "DownDown" with A,B,A,A and key A: indices 3 and 2 are already packed, so
                // SSUpper falls to 1. Index 1 (B) is skipped. Index 0 moves to 1, giving B,A,A,A.
                for (int i = SSIIICount - 1; i >= 0; i--) {
                    aOutput2 = false;
                    if (fromWhere == "Comment" && vooo.ProjectSegmentList[i].SegmentCommentString == SmethText) {
                        aOutput2 = true;
                    }
                    if (fromWhere == "File" && vooo.ProjectSegmentList[i].SourceFile == SmethText) {
                        aOutput2 = true;
                    }
                    if (!aOutput2) {
                        continue;
                    }
                    // A match at SSUpper stays put and narrows the packed edge; any other match
                    // moves one row down.
                    if (UpOrDown == "DownDown") {
                        if (i == SSUpper) {
                            SSUpper--;
                        } else {
                            vooo.ProjectSegmentList.Move(i, i + 1);
                        }
                    } else if (i == SSUpper) {
                        // "DownEnd" with A,B,A,C and key A: index 2 moves to 3 (A,B,C,A) and
                        // SSLower becomes 2; then index 0 moves to 2, giving B,C,A,A. Relative
                        // order is kept.
                        SSUpper--;
                        SSLower--;
                    } else {
                        vooo.ProjectSegmentList.Move(i, SSLower);
                        SSLower--;
                    }
                }
            } else {
                // The up modes mirror the down modes. "UpUp" with A,A,B,A packs indices 0 and 1
                // (SSUpper becomes 2), skips B, and moves index 3 to 2, giving A,A,A,B.
                for (int j = 0; j < vooo.ProjectSegmentList.Count; j++) {
                    aOutput2 = false;
                    if (fromWhere == "Comment" && vooo.ProjectSegmentList[j].SegmentCommentString == SmethText) {
                        aOutput2 = true;
                    }
                    if (fromWhere == "File" && vooo.ProjectSegmentList[j].SourceFile == SmethText) {
                        aOutput2 = true;
                    }
                    if (!aOutput2) {
                        continue;
                    }
                    if (UpOrDown == "UpUp") {
                        if (j == SSUpper) {
                            SSUpper++;
                        } else {
                            vooo.ProjectSegmentList.Move(j, j - 1);
                        }
                    } else if (j == SSUpper) {
                        SSUpper++;
                        SSLower++;
                    } else {
                        vooo.ProjectSegmentList.Move(j, SSLower);
                        SSLower++;
                    }
                }
            }
            // Renumbers once after all moves.
            vooo.SegmentNumberingLeftVoid();
        }
        catch {
            MessageCatchVoid_A("Catch, Segment Move All Down");
        }
        finally {
            UndoBulkCountModify(BulkCountAtLog);
        }
    }

    /// <summary>
    /// Works like SegMoveAllByText but selects segments by check state, by having a non-default
    /// comment, or by comparing text from the comment window with TextCompareListItem under the
    /// case and whole/part toggles.
    /// </summary>
    private void SegMoveAllButton(string fromWhere, string UpOrDown) {
        try {
            int SSIIICount = vooo.ProjectSegmentList.Count;
            if (SSIIICount <= 1) {
                return;
            }
            UndoIsBulk = -11;
            BulkCountAtLog = 0;
            MahApps.Metro.Controls.ToggleSwitch SSCompareCaseOfComment = ToggleCaseSegCheckAllByComm;
            MahApps.Metro.Controls.ToggleSwitch SSWholeOrPartOfComment = ToggleWholeSegCheckAllByComm;
            string TTString = SegCheckByCommWinTextBox.Text;
            // "FromWin" comes from the comment window. Empty search text does nothing; otherwise
            // the window title's Uid decides whether comments or source file names are compared.
            if (fromWhere == "FromWin") {
                if (string.IsNullOrEmpty(TTString)) {
                    return;
                }
                fromWhere = "ByComment";
                if (((System.Windows.UIElement)SegCheckByCommentWinTitle).Uid.Contains("BySourceFile")) {
                    fromWhere = "BySourceFile";
                }
            }
            // Same bounds scheme as in SegMoveAllByText. SSUpper and SSLower start at the last
            // index for down modes and at 0 for up modes.
            int SSUpper = 0;
            int SSLower = 0;
            if (UpOrDown == "DownDown" || UpOrDown == "DownEnd") {
                SSUpper = SSIIICount - 1;
                SSLower = SSIIICount - 1;
            }
            bool aOutput2 = false;
            if (UpOrDown == "DownDown" || UpOrDown == "DownEnd") {
                for (int i = SSIIICount - 1; i >= 0; i--) {
                    aOutput2 = false;
                    if (fromWhere == "Checked" && vooo.ProjectSegmentList[i].SegmentCheckBoxBool) {
                        aOutput2 = true;
                    } else if (fromWhere == "Commented" && vooo.ProjectSegmentList[i].SegmentCommentString != "   Comment   ") {
                        aOutput2 = true;
                    } else if (fromWhere == "ByComment" && vooo.ProjectSegmentList[i].SegmentCommentString != "   Comment   ") {
                        // "ByComment" compares only segments whose comment is not the default; a
                        // default-comment segment never matches, whatever the search text.
                        aOutput2 = TextCompareListItem(vooo.ProjectSegmentList[i].SegmentCommentString, TTString, SSCompareCaseOfComment, SSWholeOrPartOfComment);
                    } else if (fromWhere == "BySourceFile") {
                        // Only the file name part of SourceFile is compared, so folders in the
                        // path never match the search text.
                        aOutput2 = TextCompareListItem(System.IO.Path.GetFileName(vooo.ProjectSegmentList[i].SourceFile), TTString, SSCompareCaseOfComment, SSWholeOrPartOfComment);
                    }
                    if (!aOutput2) {
                        continue;
                    }
                    if (UpOrDown == "DownDown") {
                        if (i == SSUpper) {
                            SSUpper--;
                        } else {
                            vooo.ProjectSegmentList.Move(i, i + 1);
                        }
                    } else if (i == SSUpper) {
                        SSUpper--;
                        SSLower--;
                    } else {
                        vooo.ProjectSegmentList.Move(i, SSLower);
                        SSLower--;
                    }
                }
            } else {
                for (int j = 0; j < vooo.ProjectSegmentList.Count; j++) {
                    aOutput2 = false;
                    if (fromWhere == "Checked" && vooo.ProjectSegmentList[j].SegmentCheckBoxBool) {
                        aOutput2 = true;
                    } else if (fromWhere == "Commented" && vooo.ProjectSegmentList[j].SegmentCommentString != "   Comment   ") {
                        aOutput2 = true;
                    } else if (fromWhere == "ByComment" && vooo.ProjectSegmentList[j].SegmentCommentString != "   Comment   ") {
                        aOutput2 = TextCompareListItem(vooo.ProjectSegmentList[j].SegmentCommentString, TTString, SSCompareCaseOfComment, SSWholeOrPartOfComment);
                    } else if (fromWhere == "BySourceFile") {
                        aOutput2 = TextCompareListItem(System.IO.Path.GetFileName(vooo.ProjectSegmentList[j].SourceFile), TTString, SSCompareCaseOfComment, SSWholeOrPartOfComment);
                    }
                    if (!aOutput2) {
                        continue;
                    }
                    if (UpOrDown == "UpUp") {
                        if (j == SSUpper) {
                            SSUpper++;
                        } else {
                            vooo.ProjectSegmentList.Move(j, j - 1);
                        }
                    } else if (j == SSUpper) {
                        SSUpper++;
                        SSLower++;
                    } else {
                        vooo.ProjectSegmentList.Move(j, SSLower);
                        SSLower++;
                    }
                }
            }
            // Renumbers after the moves, as in the other move paths.
            vooo.SegmentNumberingLeftVoid();
        }
        catch {
            MessageCatchVoid_A("Catch, Segment Move All Button");
        }
        finally {
            UndoBulkCountModify(BulkCountAtLog);
        }
    }

    /// <summary>
    /// Moves the 1-based, inclusive range given in the range inputs as one block, using the same
    /// SSUpper/SSLower scheme with every index in the range treated as a match.
    /// </summary>
    private void SegMoveAllByRange(string UpOrDown) {
        try {
            int SSIIICount = vooo.ProjectSegmentList.Count;
            if (SSIIICount <= 1) {
                return;
            }
            // An empty input reads as -1. That input is then set to 1 and the method returns
            // without moving anything, so the user sees a value to confirm.
            int SSFFrrrom = SegmentListCheckAllByRangeUserInputFrom.Value ?? (-1);
            int SSTTooo = SegmentListCheckAllByRangeUserInputTo.Value ?? (-1);
            if (SSFFrrrom == -1) {
                SegmentListCheckAllByRangeUserInputFrom.Value = 1;
                return;
            }
            if (SSTTooo == -1) {
                SegmentListCheckAllByRangeUserInputTo.Value = 1;
                return;
            }
            // A start beyond the list does nothing; an end beyond it is clamped to the count.
            if (SSFFrrrom > SSIIICount) {
                return;
            }
            if (SSTTooo > SSIIICount) {
                SSTTooo = SSIIICount;
            }
            UndoIsBulk = -11;
            BulkCountAtLog = 0;
            int SSUpper = 0;
            int SSLower = 0;
            if (UpOrDown == "DownDown" || UpOrDown == "DownEnd") {
                SSUpper = SSIIICount - 1;
                SSLower = SSIIICount - 1;
            }
            if (UpOrDown == "DownDown" || UpOrDown == "DownEnd") {
                // With 10 segments and a range of 3 to 5, "DownDown" moves indices 4, 3 and 2 down
                // one each, so the block ends up at positions 4 to 6.
                for (int i = SSTTooo - 1; i >= SSFFrrrom - 1; i--) {
                    if (UpOrDown == "DownDown") {
                        if (i == SSUpper) {
                            SSUpper--;
                        } else {
                            vooo.ProjectSegmentList.Move(i, i + 1);
                        }
                    } else if (i == SSUpper) {
                        SSUpper--;
                        SSLower--;
                    } else {
                        vooo.ProjectSegmentList.Move(i, SSLower);
                        SSLower--;
                    }
                }
            } else {
                // The up modes walk the range from its first index. A range starting at 1 is
                // already at the top, so "UpUp" leaves those rows in place.
                for (int j = SSFFrrrom - 1; j < SSTTooo; j++) {
                    if (UpOrDown == "UpUp") {
                        if (j == SSUpper) {
                            SSUpper++;
                        } else {
                            vooo.ProjectSegmentList.Move(j, j - 1);
                        }
                    } else if (j == SSUpper) {
                        SSUpper++;
                        SSLower++;
                    } else {
                        vooo.ProjectSegmentList.Move(j, SSLower);
                        SSLower++;
                    }
                }
            }
            // The list is renumbered after the block move.
            vooo.SegmentNumberingLeftVoid();
        }
        catch {
            MessageCatchVoid_A("Catch, Segment Move All Button");
        }
        finally {
            UndoBulkCountModify(BulkCountAtLog);
        }
    }

    /// <summary>
    /// These preview handlers move checked or commented segments: left button down (one step or to
    /// the end), right button up (one step or to the top).
    /// </summary>
    private void SegMoveAll_Checked_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllButton("Checked", "DownDown");
    }

    private void SegMoveAll_Checked_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllButton("Checked", "UpUp");
    }

    private void SegMoveAll_Commented_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllButton("Commented", "DownDown");
    }

    private void SegMoveAll_Commented_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllButton("Commented", "UpUp");
    }

    private void SegMoveAllToEnd_Checked_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllButton("Checked", "DownEnd");
    }

    private void SegMoveAllToEnd_Checked_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllButton("Checked", "UpHome");
    }

    private void SegMoveAllToEnd_Commented_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        SegMoveAllButton("Commented", "DownEnd");
    }
}
