/*
 * Drives the bookmark comment window, the bookmark jump buttons, the bookmark hover tips, ten
 * favourite comment phrases and the SRT style window for this partial MainWindow. Bookmarks live
 * in vooo.BooClaList, with BookmarkListMargin and BookmarkListTime holding matching entries at the
 * same positions; removal deletes the same index from all three, so they must stay aligned.
 * BooIndexCurrent tracks the bookmark shown in the comment window, and BooJumpButtonIndex tracks
 * the bookmark last reached by the jump button. String flags set to "yy" or "nn" mark a
 * programmatic change, so the next TextChanged or ValueChanged handler returns once without
 * storing anything. Favourite phrases are written to disk only when the comment window closes, and
 * only if a slot was changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelvaTro;

public partial class MainWindow
{
    #region Bookmark comment textbox and bookmark remove

    /// <summary>
    /// Stores whatever is typed in the current comment box into the current bookmark. IfCommented
    /// becomes 1 for non-empty text and 0 for empty text, so clearing the box also marks the
    /// bookmark as uncommented.
    /// </summary>
    private void BooCommTextBoxCurr_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Select file etc. , clear the comment textbox .
            if (SourceNullReturnVoid() || vooo.BooClaList.Count <= 0)
            {
                BooCommTextBoxCurr.Text = "";

                BookmarkWindowTimeSpanBox.Value = TimeSpan.Zero;

                return;
            }

            // A jump sets this flag just before it loads another bookmark's comment into the box,
            // so this text change is not the user's typing. The flag is cleared and nothing is
            // written back.
            if (BooWinMoveButtonClicked != "")
            {
                BooWinMoveButtonClicked = "";

                return;
            }

            // With no valid current bookmark, the typed text is dropped and the window jumps to
            // the next bookmark after the playback position, which loads that bookmark instead.
            if (BooIndexCurrent < 0 || BooIndexCurrent >= vooo.BooClaList.Count)
            {
                BookmarkJumpVoid("Forward", "yy");

                return;
            }

            var ssComm = BooCommTextBoxCurr.Text;
            vooo.BooClaList[BooIndexCurrent].BooComment = ssComm;

            if (string.IsNullOrEmpty(ssComm))
            {
                vooo.BooClaList[BooIndexCurrent].IfCommented = 0;
            }

            else
            {
                vooo.BooClaList[BooIndexCurrent].IfCommented = 1;
            }
        }
        catch (Exception ex)
        {
            CatchVoidEx("\n\n" + ex, "Catch, Bookmark Window TextBox TextChanged");
        }
    }

    /// <summary>
    /// Moves the current bookmark to the time typed in the time box. The bookmark is removed
    /// without an undo entry and re-created at the new time with its original created time and
    /// comment. The player then seeks there.
    /// </summary>
    private void BookmarkWindowTimeSpanBox_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        try
        {
            if (SourceNullReturnVoid())
            {
                return;
            }

            if (vooo.BooClaList.Count <= 0)
            {
                return;
            }

            // BookmarkWinTimeBoxNullVoid sets "nn" before it fills the box, so that one
            // programmatic change does not move the bookmark.
            if (BookmarkTimeModifiedAtInputBox == "nn")
            {
                BookmarkTimeModifiedAtInputBox = "";

                return;
            }

            // Accepts only times from zero up to just under 100 hours; anything else puts the box
            // back to zero.
            if (BookmarkWindowTimeSpanBox.Value == null || BookmarkWindowTimeSpanBox.Value < TimeSpan.Zero || BookmarkWindowTimeSpanBox.Value >= TimeSpan.FromHours(100))
            {
                BookmarkWindowTimeSpanBox.Value = TimeSpan.Zero;

                return;
            }

            var tsBooWinTimeBoxVal = BookmarkWindowTimeSpanBox.Value.Value;

            // Too large when it is used as slider value

            var tsLimit = vooo.SourceDuration - TimeSpan.FromSeconds(1);

            // Clamps the time to one second before the end of the source. For a 600 s source, an
            // entry of 00:10:00 becomes 599 s.
            if (tsBooWinTimeBoxVal > tsLimit)
            {
                tsBooWinTimeBoxVal = tsLimit;
            }

            var iiii = BooIndexCurrent;

            if (iiii < 0 || iiii >= vooo.BooClaList.Count)
            {
                BookmarkJumpVoid("Forward", "yy");

                return;
            }

            // The created time is kept and the comment is kept only when IfCommented is 1, so the
            // re-created bookmark carries over both.
            var ssCreat = vooo.BooClaList[iiii].CreatedTime;

            var ssComm = "";

            if (vooo.BooClaList[iiii].IfCommented == 1)
            {
                ssComm = vooo.BooClaList[iiii].BooComment;
            }

            // The "NotToUndo" part of this tag makes BookmarkRemoveAt skip the undo log, because
            // this is a move rather than a deletion.
            BookmarkRemoveAt(iiii, "Redo__NotToUndo");

            BookmarkSliderVoid(tsBooWinTimeBoxVal.TotalSeconds, ssCreat, ssComm, "", -1, "BooWinTimeBox");

            BookmarkButtonJuTextVoid(0, "yy");

            mmkk.SeekTo(tsBooWinTimeBoxVal);

            CurrentPositionVoid();
        }
        catch (Exception ex)
        {
            CatchVoidEx("\n\n" + ex, "Catch, Bookmark Window Button Time Modify");
        }
    }

    /// <summary>
    /// Shows bookmark ii's time in the time box. 360000 s is the 100-hour bound rejected by the
    /// ValueChanged handler, so such times are shown as 352800 s (98 h) instead.
    /// </summary>
    private void BookmarkWinTimeBoxNullVoid(string fromWhere, int ii)
    {
        try
        {
            var timeDd = vooo.BooClaList[ii].CurTimeDouble;

            if (timeDd >= 360000)
            {
                timeDd = 352800;
            }

            // Must be set before the assignment below, so the ValueChanged handler sees "nn" and
            // returns instead of moving the bookmark.
            BookmarkTimeModifiedAtInputBox = "nn";

            BookmarkWindowTimeSpanBox.Value = TimeSpan.FromSeconds(timeDd);
        }
        catch (Exception ex)
        {
            CatchVoidEx("\n\n" + ex, "Catch, ");
        }
    }

    #endregion


    #region Bookmark window>> Marker Next / Prev, etc.

    /// <summary>
    /// A left click steps forward; a right click on the same button steps backward.
    /// </summary>
    private void BookmarkWindowButtonJumpPrevNext_Click(object sender, RoutedEventArgs e)
    {
        BooWinJumpVoid("Forward");
    }

    private void BookmarkWindowButtonJumpPrevNext_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BooWinJumpVoid("Backward");
    }

    /// <summary>
    /// Steps from the current bookmark to its neighbour in time order, wrapping at both ends. With
    /// sorted times [10, 30, 50] and the current bookmark at 50, forward gives index 3, which wraps
    /// to 0 (10 s); backward from 10 gives -1, which wraps to 2 (50 s). The comment box, time box,
    /// jump-button text and the second player (mmcb) are then updated for the bookmark landed on.
    /// </summary>
    private void BooWinJumpVoid(string ssDirection)
    {
        if (SourceNullReturnVoid())
        {
            return;
        }

        if (vooo.BooClaList.Count <= 0)
        {
            return;
        }

        try
        {
            // Set before the comment box is refilled further down, so the TextChanged handler does
            // not write that text back as a new comment.
            BooWinMoveButtonClicked = "yy";

            if (BooIndexCurrent < 0 || BooIndexCurrent >= vooo.BooClaList.Count)
            {
                if (ssDirection == "Forward")
                {
                    BookmarkJumpVoid("Forward", "yy");
                }

                if (ssDirection == "Backward")
                {
                    BookmarkJumpVoid("Backward", "yy");
                }
            }

            else
            {
                // Sorting a copy leaves BookmarkListTime in step with BooClaList. If the current
                // time is not found, IndexOf gives -1, so forward lands on the first bookmark and
                // backward on the last.
                int iJumped = -1;

                var timeDd = vooo.BooClaList[BooIndexCurrent].CurTimeDouble;

                // Sort is essential for jumping one by one from left to right

                var listDuplicated = new List<double>(BookmarkListTime);
                listDuplicated.Sort();

                var iiCurrent = listDuplicated.IndexOf(timeDd);

                iJumped = iiCurrent + 1;

                var iiiJump = iJumped;

                var ddToTime = 0.0;

                if (iJumped < listDuplicated.Count)
                {
                    ddToTime = listDuplicated[iJumped];
                }

                else
                {
                    ddToTime = listDuplicated[0];
                    iiiJump = 0;
                }

                if (ssDirection == "Backward")
                {
                    iJumped = iiCurrent - 1;

                    if (iJumped < 0)
                    {
                        iJumped = listDuplicated.Count - 1;
                    }

                    ddToTime = listDuplicated[iJumped];
                    iiiJump = iJumped;
                }

                mmkk.SeekTo(TimeSpan.FromSeconds(ddToTime));

                // Maps the chosen time back to a list position by exact value. When several
                // bookmarks share a time, the first one in the list wins.
                for (var ii = 0; ii < vooo.BooClaList.Count; ii++)
                {
                    if (vooo.BooClaList[ii].CurTimeDouble == ddToTime)
                    {
                        BooIndexCurrent = BooIndexVoid(ii);

                        break;
                    }
                }

                var ssComm = "";

                if (vooo.BooClaList[BooIndexCurrent].IfCommented == 1)
                {
                    ssComm = vooo.BooClaList[BooIndexCurrent].BooComment;
                }

                BooCommTextBoxCurr.Text = ssComm;

                BookmarkWinTimeBoxNullVoid("", BooIndexCurrent);

                CurrentPositionVoid();

                // The jump button shows a 1-based position in time order, not the list index.
                BookmarkButtonJuTextVoid(iiiJump + 1, "");
            }

            // If the second view's Uid is not the opened file's path, mmcbOpenVoid is called for
            // this bookmark; otherwise the already-open mmcb player just seeks to the bookmark's
            // time.
            if (VlcCommWinBooView.Uid != pathOfOpenedFile)
            {
                mmcbOpenVoid(BooIndexCurrent);
            }

            else
            {
                mmcb.SeekTo(TimeSpan.FromSeconds(vooo.BooClaList[BooIndexCurrent].CurTimeDouble));
            }
        }
        catch (Exception ex)
        {
            CatchVoidEx("\n\n" + ex, "Catch, Bookmark Window Jump Next");
        }
    }

    /// <summary>
    /// Clears only the input box A; no bookmark comment is touched.
    /// </summary>
    private void BookmarkWindowButtonClearTextbox_Click(object sender, RoutedEventArgs e)
    {
        BooCommTextBoxA.Text = string.Empty;
    }

    /// <summary>
    /// If there is no valid current bookmark, jumps first and then clears the comment of the
    /// bookmark it lands on.
    /// </summary>
    private void BookmarkWindowButtonClearCommentThisOne_Click(object sender, RoutedEventArgs e)
    {
        if (vooo.BooClaList.Count <= 0)
        {
            return;
        }

        if (BooIndexCurrent < 0 || BooIndexCurrent >= vooo.BooClaList.Count)
        {
            BookmarkJumpVoid("Forward", "yy");
        }

        if (BooIndexCurrent >= 0 && BooIndexCurrent < vooo.BooClaList.Count)
        {
            vooo.BooClaList[BooIndexCurrent].BooComment = "";
            vooo.BooClaList[BooIndexCurrent].IfCommented = 0;
        }
        
        BooCommTextBoxCurr.Text = "";
    }

    /// <summary>
    /// Removes the comment from every bookmark and marks all of them as uncommented.
    /// </summary>
    private void BookmarkWindowButtonClearCommentAll_Click(object sender, RoutedEventArgs e)
    {
        if (vooo.BooClaList.Count <= 0)
        {
            return;
        }

        for (var ii = 0; ii < vooo.BooClaList.Count; ii++)
        {
            vooo.BooClaList[ii].BooComment = "";
            vooo.BooClaList[ii].IfCommented = 0;
        }

        BooCommTextBoxCurr.Text = "";
    }

    /// <summary>
    /// Copies box A into the current bookmark, jumping first if there is no valid current one.
    /// Empty text clears the comment.
    /// </summary>
    private void BookmarkWindowButtonCurrentOnly_Click(object sender, RoutedEventArgs e)
    {
        if (vooo.BooClaList.Count <= 0)
        {
            return;
        }

        if (BooIndexCurrent < 0 || BooIndexCurrent >= vooo.BooClaList.Count)
        {
            BookmarkJumpVoid("Forward", "yy");
        }

        if (BooIndexCurrent >= 0 && BooIndexCurrent < vooo.BooClaList.Count)
        {
            var comment = BooCommTextBoxA.Text;
            
            vooo.BooClaList[BooIndexCurrent].BooComment = comment;
            
            BooCommTextBoxCurr.Text = comment;
            
            if (string.IsNullOrEmpty(comment))
            {
                vooo.BooClaList[BooIndexCurrent].IfCommented = 0;
            }

            else
            {
                vooo.BooClaList[BooIndexCurrent].IfCommented = 1;
            }
        }
    }

    /// <summary>
    /// Gives the text in box A to every bookmark that has no comment yet and leaves existing
    /// comments unchanged. Empty text returns early, so this button can never clear comments.
    /// </summary>
    private void BookmarkWindowButtonAllUnCommented_Click(object sender, RoutedEventArgs e)
    {
        if (vooo.BooClaList.Count <= 0)
        {
            return;
        }

        var comment = BooCommTextBoxA.Text;

        if (string.IsNullOrEmpty(comment))
        {
            return;
        }

        for (var ii = 0; ii < vooo.BooClaList.Count; ii++)
        {
            if (vooo.BooClaList[ii].IfCommented == 0)
            {
                vooo.BooClaList[ii].BooComment = comment;
                vooo.BooClaList[ii].IfCommented = 1;
            }
        }

        // The current box is filled only when it shows nothing, which is when the current bookmark
        // may have just received the text.
        if (string.IsNullOrEmpty(BooCommTextBoxCurr.Text))
        {
            BooCommTextBoxCurr.Text = comment;
        }
    }

    /// <summary>
    /// Closing pauses the second player, hides its view and the window, and then saves the
    /// favourites if any slot changed.
    /// </summary>
    private void BookmarkWindowButtonCancel_Click(object sender, RoutedEventArgs e)
    {
        mmcb.SetPause(true);

        VlcCommWinBooView.Visibility = Visibility.Collapsed;
        VlcCommWinBooGridM.Visibility = Visibility.Collapsed;

        VideoScreenCenterBottomVoidCollapse(BookmarkCommentWindowRoot);

        BookmarkCommentFreqWordSaveVoid();
    }

    #endregion


    #region Bookmark Comment Frequent Words
    
    /// <summary>
    /// Adds box A's text to the favourites, accepting up to 100 characters. The loop stops one
    /// short of the end, so it looks only at slots 1 to 9 and fills the first empty one; if all
    /// nine are filled, slot 10 is overwritten. The same text can be added more than once.
    /// </summary>
    private void BookmarkWindowButtonFavorites_Click(object sender, RoutedEventArgs e)
    {
        var ss = BooCommTextBoxA.Text;

        if (string.IsNullOrEmpty(ss))
        {
            return;
        }
        
        if (ss.Length > 100)
        {
            MainWindowVM.MessageBoxMaOKOnly("It is too lengthy . A Favorite should be less than 100 characters .", "");
            return;
        }

        var listFavoriteTextblock = new List<TextBlock>(10);
        
        var list = new[]
        {
            BookmarkFavoriteButton1, BookmarkFavoriteButton2, BookmarkFavoriteButton3, BookmarkFavoriteButton4, BookmarkFavoriteButton5, BookmarkFavoriteButton6, BookmarkFavoriteButton7, BookmarkFavoriteButton8, BookmarkFavoriteButton9, BookmarkFavoriteButton10
        };
        
        listFavoriteTextblock.AddRange(list);

        var checkIfFilled = "";
        
        for (var ii = 0; ii < listFavoriteTextblock.Count - 1; ii++)
        {
            if (string.IsNullOrEmpty(listFavoriteTextblock[ii].Text))
            {
                listFavoriteTextblock[ii].Text = ss;

                checkIfFilled = "yy";
                
                break;
            }
        }

        if (checkIfFilled != "yy")
        {
            listFavoriteTextblock[listFavoriteTextblock.Count - 1].Text = ss;
        }
        
        // Marks the favourites as changed, so the next close of the window writes them to disk.
        CheckIfBookmarkFavoriteModified = "yy";
    }
    
    /// <summary>
    /// Writes all ten slots, empty ones included, as "number&lt;TAB&gt;text" lines numbered from 1,
    /// replacing the file. The flag is cleared first, so a second close without changes writes
    /// nothing.
    /// </summary>
    private void BookmarkCommentFreqWordSaveVoid()
    {
        if (CheckIfBookmarkFavoriteModified == "yy")
        {
            CheckIfBookmarkFavoriteModified = "";

            var listFavoriteTextblock = new List<TextBlock>(10);

            var list = new[]
            {
                BookmarkFavoriteButton1, BookmarkFavoriteButton2, BookmarkFavoriteButton3, BookmarkFavoriteButton4, BookmarkFavoriteButton5, BookmarkFavoriteButton6, BookmarkFavoriteButton7, BookmarkFavoriteButton8, BookmarkFavoriteButton9, BookmarkFavoriteButton10
            };
        
            listFavoriteTextblock.AddRange(list);

            var ii = 0;

            using var writer = new StreamWriter(Path.Combine(FolderMyDocumentsKLVC, "Bookmark_Freq_Used_Word_List_.txt"));
            foreach (var ssFav in listFavoriteTextblock)
            {
                ii++;

                writer.WriteLine($"{ii}\t{ssFav.Text}");
            }

            writer.Close();
        }
    }

    /// <summary>
    /// Only fills box A; one of the apply buttons must still be used to put the text on a bookmark.
    /// </summary>
    private void BookmarkFavoriteWordApplyVoid(string ss)
    {
        BooCommTextBoxA.Text = ss;
    }

    /// <summary>
    /// Left-clicking a favourite slot copies its text into box A.
    /// </summary>
    private void BookmarkFavoriteButton1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton1.Text);
    }

    private void BookmarkFavoriteButton2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton2.Text);
    }

    private void BookmarkFavoriteButton3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton3.Text);
    }

    private void BookmarkFavoriteButton4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton4.Text);
    }

    private void BookmarkFavoriteButton5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton5.Text);
    }

    private void BookmarkFavoriteButton6_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton6.Text);
    }

    private void BookmarkFavoriteButton7_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton7.Text);
    }

    private void BookmarkFavoriteButton8_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton8.Text);
    }

    private void BookmarkFavoriteButton9_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton9.Text);
    }

    private void BookmarkFavoriteButton10_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteWordApplyVoid(BookmarkFavoriteButton10.Text);
    }

    /// <summary>
    /// Right-clicking a favourite slot empties it and marks the list for saving.
    /// </summary>
    private void BookmarkFavoriteButton1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton1.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton2_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton2.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton3_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton3.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton4_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton4.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton5_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton5.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton6_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton6.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton7_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton7.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton8_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton8.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton9_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton9.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    private void BookmarkFavoriteButton10_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkFavoriteButton10.Text = "";
        CheckIfBookmarkFavoriteModified = "yy";
    }

    #endregion


    #region Bookmark jump, etc.

    /// <summary>
    /// The text block's Tag holds the bookmark time in seconds. A Tag that cannot be parsed seeks
    /// to the start.
    /// </summary>
    private void BooCcTextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (!double.TryParse((sender as TextBlock)?.Tag.ToString(), out var dd))
        {
            dd = 0;
        }

        mmkk.SeekTo(TimeSpan.FromSeconds(dd));

        CurrentPositionVoid();
    }

    /// <summary>
    /// The Uid holds the bookmark's IndexInc, not its list position, so the position is looked up
    /// first. The removal is logged for undo because "Redo" lacks "NotToUndo". Afterwards, indices
    /// that pointed past the removed entry are shifted down so they still name the same bookmark:
    /// removing position 2 while BooIndexCurrent is 5 makes it 4.
    /// </summary>
    private void BooCcTextBlock_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        IfBooRemoved = "yy";
        
        if (!int.TryParse((sender as TextBlock)?.Uid, out var iiiInc) || iiiInc < 0)
        {
            return;
        }

        var iiIndexA = vooo.BooClaList.Select(o => o.IndexInc).ToList().IndexOf(iiiInc);

        BookmarkRemoveAt(iiIndexA, "Redo");

        if (iiIndexA < BooIndexCurrent)
        {
            BooIndexCurrent--;
        }
        
        if (iiIndexA < BooJumpButtonIndex)
        {
            BooJumpButtonIndex--;
        }
    }

    private void BooCcTextBlock_MouseWheel(object sender, MouseWheelEventArgs e)
    {
        var scssA = sender as TextBlock;

        if (!int.TryParse(scssA!.Uid, out var iiiInc) || iiiInc < 0)
        {
            BookmarkWindowOpenVoid("", -11); // By tag has no comment , to BookmarkWindowOpenVoid() to return

            return;
        }

        // Translates the IndexInc in Uid into the list position that BookmarkWindowOpenVoid
        // expects.
        var iiIndexA = vooo.BooClaList.Select(o => o.IndexInc).ToList().IndexOf(iiiInc);

        BookmarkWindowOpenVoid(scssA.Text, iiIndexA);
    }

    /// <summary>
    /// Passing -1 makes BooFloatingVoidA read the time and text from the hovered text block itself.
    /// </summary>
    private void BooCcTextBlock_MouseEnter(object sender, MouseEventArgs e)
    {
        BooTextBoxEntered = "yy";
        
        BooFloatingVoidA(sender, -1);
    }

    /// <summary>
    /// Shows the hover tip above the position slider with the time, its percentage of the duration
    /// and the comment. A negative iIndex reads from the sender (Tag holds seconds; MinHeight 0
    /// means no comment). An in-range iIndex reads from BooClaList, and an out-of-range positive
    /// iIndex leaves time 0 and no comment. Any exception is swallowed and no tip change follows.
    /// </summary>
    private void BooFloatingVoidA(object sender, int iIndex)
    {
        try
        {
            if (SourceNullReturnVoid())
            {
                return;
            }

            if (IsDraggingSlider == "yy")
            {
                return;
            }

            var dd = 0.0;
            var ssComment = "";

            if (iIndex < 0)
            {
                var txt = sender as TextBlock;

                if (!double.TryParse(((TextBlock)sender).Tag.ToString(), out dd))
                {
                    dd = 0;
                }

                ssComment = txt!.Text;

                if (txt.MinHeight == 0)
                {
                    ssComment = "";
                }
            }

            if (iIndex >= 0 && iIndex < vooo.BooClaList.Count)
            {
                dd = vooo.BooClaList[iIndex].CurTimeDouble;
                ssComment = vooo.BooClaList[iIndex].BooComment;

                if (vooo.BooClaList[iIndex].IfCommented == 0)
                {
                    ssComment = "";
                }
            }

            // A zero or negative duration returns here, before the division below.
            var dduration = DDDurationAB.TotalSeconds;

            if (dduration <= 0)
            {
                return;
            }

            // Rounds the fraction to three places before multiplying by 100. For 75 s of 600 s,
            // 0.125 gives 12.5 %; for 100 s of 600 s, 0.1666… rounds to 0.167 and gives 16.7 %.
            var ssPerc = (double)((decimal)100 * Math.Round((decimal)dd / (decimal)dduration, 3, MidpointRounding.AwayFromZero));

            var ssgg = $"{ssPerc} %";

            floatingTipForBookmarkTextBlock.Text = $"{TimeSS_DayN_F3(TimeSpan.FromSeconds(dd))}  {ssgg}\n{ssComment}";

            floatingTipForTimeSliderRoot.IsOpen = false;

            floatingTipForBookmarkRoot.IsOpen = true;

            var pt = new Point();

            // Places the tip in proportion along the slider grid: on an 800-pixel grid, 75 s of
            // 600 s gives an offset of 100 pixels. A vertical offset of -38 lifts it above the
            // slider.
            pt.X = ((PositionSlider2Grid.ActualWidth) * dd) / dduration;

            floatingTipForBookmarkRoot.HorizontalOffset = pt.X;

            floatingTipForBookmarkRoot.VerticalOffset = -1 * 38;

            if (floatingTipForBookmarkRoot.HorizontalOffset < 0)
            {
                floatingTipForBookmarkRoot.IsOpen = false;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Hides the bookmark tip. The time slider tip is reopened only when mmkk.Length and
    /// PositionSlider2.Maximum differ by no more than 10000.
    /// </summary>
    private void BooCcTextBlock_MouseLeave(object sender, MouseEventArgs e)
    {
        BooTextBoxEntered = "";
        
        floatingTipForBookmarkRoot.IsOpen = false;

        if (Math.Abs(mmkk.Length - PositionSlider2.Maximum) > 10000)
        {
            return;
        }

        floatingTipForTimeSliderRoot.IsOpen = true;
    }

    #endregion


    #region To remove bookmark and undo deletion etc.

    /// <summary>
    /// Before removing a bookmark, resets the width of its left neighbour (the largest margin below
    /// the removed margin) to 52. If the removed bookmark sat closer than 52 to that neighbour, the
    /// width becomes the gap to the next bookmark on the right, provided that gap is between 0 and
    /// 52. Margins 100, 120, 140 with 120 removed give the left neighbour a width of 40; margins
    /// 100, 130, 160 with 130 removed keep 52.
    /// </summary>
    private void BookmarkRemoveAt(int iiIndexA, string fromWhere)
    {
        if (iiIndexA < 0)
        {
            return;
        }

        // The undo entry is recorded before anything changes, while the entry at iiIndexA is still
        // the one being removed.
        if (!fromWhere.Contains("NotToUndo"))
        {
            UndoBookmarkLogVoid(iiIndexA);
        }

        var ddTime1 = vooo.BooClaList[iiIndexA].MarginLeft;

        var listTime = new List<double>(BookmarkListMargin);
        listTime.Sort();

        var ddFound2 = 0.0;

        for (var ii = 0; ii < listTime.Count; ii++)
        {
            if (listTime[ii] > ddTime1)
            {
                ddFound2 = listTime[ii];

                break;
            }
        }

        listTime.Reverse();
        var ddFound1 = 0.0;

        for (var ii1 = 0; ii1 < listTime.Count; ii1++)
        {
            if (listTime[ii1] < ddTime1)
            {
                ddFound1 = listTime[ii1];

                break;
            }
        }

        var iiFound1 = BookmarkListMargin.IndexOf(ddFound1);

        // Zero doubles as the "not found" value here, so a left neighbour at margin 0 is never
        // adjusted. With no right neighbour, ddFound2 stays 0, ddNear2 is negative, and the width
        // stays 52.
        if (iiFound1 >= 0 && ddFound1 > 0)
        {
            var ddNear = ddTime1 - ddFound1;

            vooo.BooClaList[iiFound1].BooWidth = 52.0;

            if (ddNear < 52.0)
            {
                var ddNear2 = ddFound2 - ddFound1;

                if (ddNear2 > 0 && ddNear2 < 52.0)
                {
                    vooo.BooClaList[iiFound1].BooWidth = ddNear2;
                }
            }
        }

        // All three lists lose the same index so their positions stay aligned.
        vooo.BooClaList.RemoveAt(iiIndexA);

        BookmarkListMargin.RemoveAt(iiIndexA);

        BookmarkListTime.RemoveAt(iiIndexA);

        BookmarkButtonJuTextVoid(0, "yy");
    }

    #endregion
    
    #region Bookmark button jump, etc.

    private void BookmarkButtonJump_Click(object sender, RoutedEventArgs e)
    {
        BookmarkJumpVoid("Forward", "");
    }

    private void BookmarkButtonJump_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        BookmarkJumpVoid("Backward", "");
    }

    /// <summary>
    /// Forgetting the last jumped bookmark makes the next press jump relative to the playback
    /// position again, not step from that bookmark.
    /// </summary>
    private void BookmarkButtonJump_MouseLeave(object sender, MouseEventArgs e)
    {
        BooJumpButtonIndex = -1;

        floatingTipForBookmarkRoot.IsOpen = false;
    }

    /// <summary>
    /// Builds two lines of text: the position and the total, such as "3" and "7", or "⮂" and the
    /// total when ifTotalOnly is "yy". The text goes to the full-screen button or the normal button
    /// depending on FullScreenType, and also to the comment window's button when that window is
    /// visible.
    /// </summary>
    private void BookmarkButtonJuTextVoid(int iiIndexFromOne, string ifTotalOnly)
    {
        var ssAA = iiIndexFromOne.ToString();

        if (ifTotalOnly == "yy")
        {
            ssAA = "⮂";
        }

        ssAA = ssAA + Environment.NewLine + vooo.BooClaList.Count;
        
        if (FullScreenType is "NormalMinimum" or "FullMinimum")
        {
            FullScrButtonBooJumpText.Text = ssAA;
        }

        else
        {
            BookmarkButtonJumpTextA.Text = ssAA;
        }

        if (BookmarkCommentWindowRoot.Visibility == Visibility.Visible)
        {
            BookWinButtonJumpTextA.FontSize = 16;
            BookWinButtonJumpTextA.Text = ssAA;
        }
    }

    /// <summary>
    /// Jumps between bookmarks in time order. While the pointer stays on the jump button, it steps
    /// from the last bookmark reached; otherwise it searches from the playback position. With times
    /// [10, 30, 50] and the position at 32: forward lands on 50; at 55, forward wraps to 10.
    /// Backward skips bookmarks within 5 s when playing, landing on 10 at 32 s while playing and on
    /// 30 at 32 s while paused.
    /// </summary>
    private void BookmarkJumpVoid(string ssDirection, string ifFromBookmarkWindow)
    {
        try
        {
            if (SourceNullReturnVoid())
            {
                return;
            }
            
            if (vooo.BooClaList.Count <= 0)
            {
                return;
            }

            var iJumped = -1;

            MmkkTimeMaxVoid();

            // mmkk.Time is in milliseconds; the bookmark times it is compared with are in seconds.
            var timePosi = TimeSpan.FromMilliseconds(mmkk.Time).TotalSeconds;

            // Sort is essential for jumping one by one from left to right

            var listDuplicated = new List<double>(BookmarkListTime);
            listDuplicated.Sort();

            // Step mode is used only for the main jump button. Calls from the comment window
            // always search from the playback position.
            if (BooJumpButtonIndex >= 0 && ifFromBookmarkWindow == "")
            {
                var timeDd = vooo.BooClaList[BooJumpButtonIndex].CurTimeDouble;

                var iiCurrent = listDuplicated.IndexOf(timeDd);
                
                var iJumped2 = iiCurrent + 1;

                if (iJumped2 >= listDuplicated.Count)
                {
                    iJumped2 = 0;
                }

                if (ssDirection == "Backward")
                {
                    iJumped2 = iiCurrent - 1;

                    if (iJumped2 < 0)
                    {
                        iJumped2 = listDuplicated.Count - 1;
                    }
                }

                iJumped = iJumped2;
            }

            else
            {
                if (ssDirection == "Forward")
                {
                    for (var ii = 0; ii < listDuplicated.Count; ii++)
                    {
                        if (listDuplicated[ii] > timePosi)
                        {
                            iJumped = ii;

                            break;
                        }
                    }

                    if (iJumped < 0)
                    {
                        iJumped = 0;
                    }
                }

                if (ssDirection == "Backward")
                {
                    var listReverse = new List<double>(listDuplicated);
                    listReverse.Reverse();

                    var ddTimeMinus = 0.0;

                    if (mmkk.IsPlaying)
                    {
                        ddTimeMinus = 5.0;
                    }
                    
                    // A bookmark must lie strictly more than ddTimeMinus before the position, so
                    // when paused, a bookmark exactly at the position is skipped.
                    for (var ii = 0; ii < listReverse.Count; ii++)
                    {
                        if ((timePosi - listReverse[ii]) > ddTimeMinus)
                        {
                            // Converts the reversed index back to the sorted index: with 3
                            // entries, reversed index 0 is sorted index 2.
                            iJumped = listReverse.Count - ii - 1;

                            break;
                        }
                    }

                    if (iJumped < 0)
                    {
                        iJumped = listDuplicated.Count - 1;
                    }
                }
            }

            mmkk.SeekTo(TimeSpan.FromSeconds(listDuplicated[iJumped]));

            var iiPosi = iJumped;

            CurrentPositionVoid();

            // Set so that loading a comment into the window's box is not written back by the
            // TextChanged handler.
            BooWinMoveButtonClicked = "yy";

            BookmarkButtonJuTextVoid(iiPosi + 1, "");

            // Maps the sorted time back to its list position; the first match wins for duplicate
            // times, and -1 falls back to 0.
            var iiiFound = BookmarkListTime.IndexOf(listDuplicated[iiPosi]);

            if (iiiFound < 0)
            {
                iiiFound = 0;
            }

            BooIndexCurrent = BooIndexVoid(iiiFound);

            BooJumpButtonIndex = iiiFound;

            // From the comment window, loads the bookmark's comment and time into the window;
            // otherwise shows the hover tip for it.
            if (ifFromBookmarkWindow == "yy")
            {
                var ssComment = "";

                if (vooo.BooClaList[iiiFound].IfCommented == 1)
                {
                    ssComment = vooo.BooClaList[iiiFound].BooComment;
                }

                BooCommTextBoxCurr.Text = ssComment;

                BookmarkWinTimeBoxNullVoid("", iiiFound);
            }

            else
            {
                BooFloatingVoidA(null, iiiFound);
            }
        }
        catch (Exception ex)
        {
            CatchVoidEx("\n\n" + ex, "Catch, Bookmark Jump Void Forward");
        }
    }

    #endregion


    #region SRTBookmarkButton, SRTWindowButtonFontColor etc.

    /// <summary>
    /// Shows the SRT window. On the first opening only, it loads up to ten favourites from the
    /// second tab-separated field of each line, skipping lines with fewer than two fields. The
    /// import flag is set even when the file is missing, so the file is not read again while the
    /// window exists.
    /// </summary>
    private void SRTBookmarkButton_Click(object sender, RoutedEventArgs e)
    {
        CenterRootGridVoidVisible(SRTSubtitleWindowA);
        
        if (SRTWinFavoriteFileIfimported == "")
        {
            SRTWinFavoriteFileIfimported = "yy";

            var srtFavorite = Path.Combine(FolderMyDocumentsKLVC, "SRT_Setting_Favorite_List_.txt");

            if (File.Exists(srtFavorite))
            {
                var files = File.ReadAllLines(srtFavorite);

                foreach (var ssA in files)
                {
                    var listTab = ssA.Split('\t');

                    if (listTab.Length >= 2)
                    {
                        SRTWinFavoriteListA.Add(listTab[1]);

                        if (SRTWinFavoriteListA.Count >= 10)
                        {
                            break;
                        }
                    }
                }

                SRTWinFavoriteListFileNoSaveAndNoLatterPart = "yy";

                SRTWinFavoriteListVoid();
            }
        }
    }

    /// <summary>
    /// Opens the Windows Forms colour dialog with its custom-colour section shown. Only OK writes
    /// the chosen colour into the box, as hex.
    /// </summary>
    private void SRTWindowFontColorButton_Click(object sender, RoutedEventArgs e)
    {
        var colorDialogS = new System.Windows.Forms.ColorDialog();
        colorDialogS.FullOpen = true;
        
        if (colorDialogS.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            SRTWindowFontColorTextBox.Text = MainWindowVM.ColorToHex(colorDialogS.Color);
        }
    }

    /// <summary>
    /// Resets every style control; the stay time goes back to the value held in vooo rather than to
    /// zero.
    /// </summary>
    private void SRTSubtitleWindowButtonReset_Click(object sender, RoutedEventArgs e)
    {
        SRTWindowInputBoxStayTime.Value = vooo.SrtTimeDefaultValO;

        SRTWindowInputBoxFontName.Text = "";

        SRTWindowInputBoxFontSize.Value = 0;
        
        SRTWindowFontColorTextBox.Text = "";
        
        SRTWindowInputBoxBold.IsOn = false;

        SRTWindowInputBoxItalic.IsOn = false;

        SRTWindowInputBoxUnderline.IsOn = false;
    }

    /// <summary>
    /// Puts the window's current style first in the favourites (10 at most), saves them and
    /// renews the context menu.
    /// </summary>
    private void SRTSubtitleWindowButtonFavoriteAdd_Click(object sender, RoutedEventArgs e)
    {
        string ssStyle = vooo.SRTSettingStringCombineBA();
        // An empty style or one already in the list leaves the favourites unchanged.
        if (ssStyle == "" || SRTWinFavoriteListA.Contains(ssStyle)) { return; }
        SRTWinFavoriteListA.Insert(0, ssStyle);
        // After the insert there can be at most 11 entries, so removing index 10 drops the oldest
        // one.
        if (SRTWinFavoriteListA.Count > 10) { SRTWinFavoriteListA.RemoveAt(10); }
        SRTWinFavoriteListVoid();
    }

    private void SRTSubtitleWindowButtonClose_Click(object sender, RoutedEventArgs e)
    {
        CenterRootGridVoidCollapsed();
        SRTSubtitleWindowA.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Stay time is reading time plus two seconds: 30 characters at 15 per second gives 4 s. With a
    /// rate of 0, the double division gives infinity, or NaN for an empty comment.
    /// </summary>
    public double SrtStayTimeAutoSetVoid(double iCharsPerSec, string ssComment)
    {
        return (ssComment.Length / iCharsPerSec) + 2;
    }

    #endregion
}
