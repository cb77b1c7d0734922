/*
 * Handles window-level events for the main window: a one-shot memory check, resizing, shutdown,
 * tray state and opening a dragged file. The memory check unhooks itself from the always-running
 * timer and, when paged memory passes 5000 MB, arms the one-shot timer to close the program after
 * ten minutes. On close, temporary files are removed, changed lists and favourites are saved, and
 * every remembered setting is written as numbered, tab-separated lines to a session file in the
 * documents folder. Resizing re-lays out markers, tick bars, preview size, bookmark positions and
 * the crop aspect ratio from the new size.
 */
using LibVLCSharp.Shared;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Threading.Tasks.Sources;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Windows.Size;

namespace SelvaTro;

public partial class MainWindow : MahApps.Metro.Controls.MetroWindow
{
    #region MemoryChecking

    public void TimerToRunAlways_MemoryCheck(object? sender, EventArgs e)
    {
        // Unsubscribing first makes this check run only on the first tick after it was attached; a
        // shutdown it schedules is not scheduled again on later ticks.
        TimerToRunAlways.Tick -= TimerToRunAlways_MemoryCheck;

        // Dividing bytes by 1024 twice gives whole megabytes, truncated; for example 5,368,709,120
        // bytes becomes 5120, which is above the 5000 threshold.
        long kk = (Process.GetCurrentProcess().PagedMemorySize64 / 1024) / 1024;
        if (kk > 5000)
        {
            // The megabyte figure is passed as the second argument, beside the message text.
            System.Windows.MessageBoxResult kkkk = MainWindowVM.MessageBoxMaYesCancelO("Something is wrong . Please restart the program . Otherwise , it is going to be closed in 10 minutes .", $"{kk}", "OK", "Cancel");

            // Either answer arms the shutdown, so the user can only acknowledge it; any other
            // result leaves the program running.
            if (kkkk is System.Windows.MessageBoxResult.OK or System.Windows.MessageBoxResult.Cancel)
            {
                // 600 seconds is the ten minutes announced in the message.
                TimerToRunOnlyOnce.Interval = TimeSpan.FromSeconds(600);
                TimerToRunOnlyOnce.Tick += TimerToRunOnlyOnce_CloseTheProg;
                TimerToRunOnlyOnce.Start();
            }
        }
    }

    public void TimerToRunOnlyOnce_CloseTheProg(object? sender, EventArgs e)
    {
        // Closing is delegated entirely to ApplicationCloseVoid.
        ApplicationCloseVoid();
    }
    #endregion

    #region Window Size Changed

    private void MetroWindow_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The event arguments are not used; the layout is recomputed from the controls' current
        // sizes.
        Window_SizeChanged();
    }

    private void Window_SizeChanged()
    {
        try
        {
            // When SourceNullReturnVoid reports true, nothing below runs, so none of the layout
            // steps are recomputed for that resize.
            if (SourceNullReturnVoid())
            {
                return;
            }
            MarkerForTimeButtonVoid();
            // InvalidateVisual forces the tick bar canvas to re-render at the new size.
            SliderTickBarCanvas.InvalidateVisual();

            SliderTickBarVoid();

            // The preview is resized only when a preview size is set, i.e. the setting is anything
            // other than "NoPreview".
            if (vooo.PreviewSizeSettingString != "NoPreview")
            {
                PreviewSizeCurrentToApply();
            }

            if (vooo.BooClaList.Count > 0)
            {
                // Margins are rebuilt from scratch: clearing first keeps one entry per bookmark
                // instead of appending a second set on every resize.
                BookmarkListMargin.Clear();
                for (int i = 0; i < vooo.BooClaList.Count; i++)
                {
                    // Each bookmark's index and stored time are passed so its marker is placed
                    // again against the new width.
                    BookmarkMarginVoid(i, vooo.BooClaList[i].CurTimeDouble);
                }
            }

            if (vooo.CheckIfCropWindowOpened == "yy")
            {
                // The crop ratio follows the video view's actual pixel size; an 800 by 450 view
                // gives "800:450".
                mmkk.AspectRatio = $"{vlcVieww.ActualWidth}:{vlcVieww.ActualHeight}";
            }
        }
        catch (Exception ex)
        {
            // Any failure during re-layout is reported through CatchVoidEx rather than thrown out
            // of the resize event.
            CatchVoidEx("\n\n" + ex.ToString(), "Catch, Metro Window Size Changed");
        }
    }

    #endregion

    #region Closing
    /// <summary>
    /// When Closing, This is automatically getting run so that tmp files are deleted and all other preparations are made before the window getting destroyed .
    /// </summary>
    private void MainWindow_Closing(object sender, CancelEventArgs e)
    {
        // The builder is emptied before anything else, so the Setting.txt rewrite further down
        // starts from an empty buffer.
        sbaa.Clear();

        if (CheckIfTrayIconCreated == "yy")
        {
            // The tray icon is disposed only when the flag shows it was created.
            tbi.Dispose();
        }

        // The undo stack handler is detached before shutdown work continues.
        YaUnd.UndoManager.StackChanged -= vooo.UndoManager_StackChanged;

        #region Auto Save

        // Bookmarks are auto-saved before any files are deleted or the documents folder is
        // checked, so this runs even when that folder is missing.
        BooAutoSaveVoid();

        #endregion

        #region SeparatorTemp Delete

        if (vooo.SeparatorPlayCutPathListZ.Count > 0)
        {
            /// If you just close the window before playing ended  , release the media first and then delete the file .
            MediaPauseVoid();

            // Distinct makes each path be tried once even if it was recorded several times.
            foreach (var ok in vooo.SeparatorPlayCutPathListZ.Distinct().ToList())
            {
                try
                {
                    if (File.Exists(ok))
                    {
                        File.Delete(ok);
                    }
                }
                catch
                {
                    // Each deletion failure is ignored per file, so one locked or missing file
                    // does not stop the remaining deletions or the rest of closing.
                    ;
                }
            }
        }


        #endregion

        // Without the documents folder there is nowhere to save, so all text saving and settings
        // remembering below is skipped.
        if(Directory.Exists(FolderMyDocumentsKLVC) is false)
        {
            return;
        }

        // The trailing asterisk makes this a wildcard pattern for every file whose name starts
        // with Separator_Temp_.
        string ExtensionSeparatorTemp = Path.Combine(FolderMyDocumentsKLVC, "Separator_Temp_*");
        
        #region Temp File Deleting

        // The bulk delete only runs on days 5, 10, 15, 20, 25 and 30 of a month; closing on day
        // 11, for example, leaves these files in place.
        if (DateTime.Today.Day % 5 == 0)
        {
            vooo.CmdExecuteCommand($"DEL \"{ExtensionSeparatorTemp}\"");
        }

        #endregion
        #region Text Saving

        #region Split By

        // A change to any one of the three split lists triggers a save of all three.
        if (CheckIfSplitByHowManyListValueChanged == "yy" || 
            CheckIfSplitByTimeListValueChanged == "yy" || 
            CheckIfSplitByFileSizeListValueChanged == "yy")
        {
            SplitByCustomListSaveToFileVoid();    /// This contains all 3.
        }


        #endregion

        // The favourite words are collected and saved only while the segment comment window is
        // visible.
        if (SegmentCommentWindowRoot.Visibility == Visibility.Visible)
        {
            List<TextBlock> ListForSegFavComment = new List<TextBlock>()
                {
                    SegmentCommentWinFav1 , SegmentCommentWinFav2 , SegmentCommentWinFav3 , SegmentCommentWinFav4 , SegmentCommentWinFav5,
                    SegmentCommentWinFav6 , SegmentCommentWinFav7 , SegmentCommentWinFav8 , SegmentCommentWinFav9 , SegmentCommentWinFav10
                };

            SegmentCommentFreqWordListZ.Clear();
            // Empty boxes are skipped, so the saved list is compacted; with only boxes 1 and 3
            // filled, two words are saved in that order.
            foreach (var item in ListForSegFavComment)
            {
                if (string.IsNullOrEmpty(item.Text) == false)
                {
                    SegmentCommentFreqWordListZ.Add(item.Text);
                }
            }

            SegmentCommentFreqWordSaveVoid();
        }
               
        if (BookmarkCommentWindowRoot.Visibility == Visibility.Visible)
        {
            // The bookmark favourites are saved only while the bookmark comment window is visible.
            BookmarkCommentFreqWordSaveVoid();
        }

        #region New Jump Custom Time

        // Setting.txt, when it exists, is rewritten only when the wheel changed a jump time. Every line is copied
        // unchanged except the two jump button lines, which get the new TimeSpan values.
        if (JumpCustomModifiedByWheel == "yy" && File.Exists(Path.Combine(FolderMyDocumentsKLVC, "Setting.txt")))
        {
            string WfPath = Path.Combine(FolderMyDocumentsKLVC, "Setting.txt");
            string tt = "";
            // ReadAllLines reads the whole file before WriteAllText replaces it, so reading and
            // writing the same path is done in sequence. File.Exists above skips a missing file.
            foreach (var item2 in File.ReadAllLines(WfPath))
            {
                tt = item2;

                if (tt.Contains("TimeSettingJumpButton1"))
                {
                    // The line is rebuilt with its index, key and the new TimeSpan; 5000 ms is
                    // written as "  1\tTimeSettingJumpButton1\t00:00:05".
                    tt = $"  1\tTimeSettingJumpButton1\t{TimeSpan.FromMilliseconds(MainWindowVM.JumpButtonCustomToDouble1)}";
                }
                if (tt.Contains("TimeSettingJumpButton2"))
                {
                    tt = $"  2\tTimeSettingJumpButton2\t{TimeSpan.FromMilliseconds(MainWindowVM.JumpButtonCustomToDouble2)}";
                }

                // Every line, changed or not, is appended with a newline, so the file keeps its
                // line count and order.
                sbaa.Append($"{tt}{Environment.NewLine}");
            }
            File.WriteAllText(WfPath, sbaa.ToString());
            // Clearing after the write leaves the shared builder empty for later use.
            sbaa.Clear();
        }
        #endregion

        #endregion
        #region Settings Remembering

        using StreamWriter file = new StreamWriter(Path.Combine(FolderMyDocumentsKLVC, "Setting__Follow_Previous_Session.txt"), append: false, Encoding.Default, bufferSize: 1024 * 8);

        // Each setting line is two spaces, a running index, a tab, the key, space padding, two
        // tabs and the value, e.g. "  1\tSubtitleOpenFontSize" + 12 spaces + "\t\t" + value. pp++
        // numbers lines in write order, so inserting a line shifts the number of every later one.
        int pp = 1;
        string padding = "  ";
        string padding2 = "\t\t";

        file.WriteLine($"{padding}{pp++}\tSubtitleOpenFontSize{string.Empty.PadLeft(12)}{padding2}{SubtitleOpenSetInputBox.Value}");
        file.WriteLine($"{padding}{pp++}\tFullScreenPrevString{string.Empty.PadLeft(15)}{padding2}{FullScreenPrevA}");
        file.WriteLine($"{padding}{pp++}\tFullScreenPrevDefaultString{string.Empty.PadLeft(15)}{padding2}{FullScreenPrevIfDefault}");
        file.WriteLine($"{padding}{pp++}\tFullScreenDoubleClickString{string.Empty.PadLeft(15)}{padding2}{FullScreenDoubleClickToggle.IsOn}");
        file.WriteLine($"{padding}{pp++}\tPreviewCheckBoxString{string.Empty.PadLeft(15)}{padding2}{PreviewCheckBoxOO.IsChecked}");
        file.WriteLine($"{padding}{pp++}\tPreviewSizeSettingCustomBoth{padding2}{vooo.PreviewSizeCurrentWidth}\t\t\t{vooo.PreviewSizeCurrentHeight}");
        file.WriteLine($"{padding}{pp++}\tSaveFolderCustomPath{string.Empty.PadLeft(18)}{padding2}{SaveFolderFolderToUse}");
        file.WriteLine($"{padding}{pp++}\tSaveFolderIfToggleChecked{string.Empty.PadLeft(14)}{padding2}{SaveFolderToggleButton.IsOn}");
        file.WriteLine($"{padding}{pp++}\tToggleSettingWinFileName{string.Empty.PadLeft(15)}{padding2}{ToggleFileNaming.IsOn}");
        file.WriteLine($"{padding}{pp++}\tszPlayAfterDragToggle{string.Empty.PadLeft(18)}{padding2}{TogglePlayAfterDrag.IsOn}");
        file.WriteLine($"{padding}{pp++}\tszHardwareDecodeToggle{string.Empty.PadLeft(17)}{padding2}{ToggleHardwareDecode.IsOn}");
        file.WriteLine($"{padding}{pp++}\tToggleAutoPlayWhenEndedS{string.Empty.PadLeft(14)}{padding2}{ToggleAutoPlayNext.IsOn}");

        List<string> SSList = new List<string>() { "What to do ?"  , "Show the window" , "Import as bookmarks" , "Import as segments" , "Import as both" , "Do nothing" };
        // The menu header text is mapped to its position in SSList; for example "Import as
        // segments" is stored as 3.
        int iss = SSList.IndexOf(SubtitleOpenSetMenuHeader.Text);
        // Unknown text (-1) and "Show the window" (1) are both stored as 2, so this subtitle line
        // is only ever 0, 2, 3, 4 or 5.
        if (iss < 0 || iss == 1)
        {
            iss = 2;
        }
        file.WriteLine($"{padding}{pp++}\tSubtitleEmbeddedText{string.Empty.PadLeft(12)}{padding2}{iss}");

        iss = SSList.IndexOf(ChapterEmbeddedSetMenuHeader.Text);
        // Unlike the subtitle line, only unknown text falls back to 2 here, so "Show the window"
        // stays 1 for chapters.
        if (iss < 0)
        {
            iss = 2;
        }
        file.WriteLine($"{padding}{pp++}\tChapterEmbeddedText{string.Empty.PadLeft(12)}{padding2}{iss}");

        file.WriteLine($"{padding}{pp++}\tChapterTitleDisplayToggle{string.Empty.PadLeft(8)}{padding2}{ToggleChapterTitleDisplay.IsOn}");
        file.WriteLine($"{padding}{pp++}\tUndoDisplayMax{string.Empty.PadLeft(17)}{padding2}{UndoLogDisplayMax}");
        file.WriteLine($"{padding}{pp++}\tszAddNewSegmentToggle{string.Empty.PadLeft(7)}{padding2}{ToggleAddNewSegmentAfterDrag.IsOn}");      
        file.WriteLine($"{padding}{pp++}\tMergeToggleButton{string.Empty.PadLeft(15)}{padding2}{ToggleMerge.IsOn}");
        file.WriteLine($"{padding}{pp++}\tMergeSegmentTypeS{string.Empty.PadLeft(11)}{padding2}{MergeSegmentTypeString}");
        

        string VideoScreenHideShow = "Visible";
        // Only Hidden is written as "Hidden"; Visible and Collapsed are both written as "Visible".
        if (VideoScreen_BottomButtons_UpperPanel_SubRootA.Visibility==Visibility.Hidden)
        {
            VideoScreenHideShow = "Hidden";
        }
        file.WriteLine($"{padding}{pp++}\tVideoScreenUpperButtons{string.Empty.PadLeft(15)}{padding2}{VideoScreenHideShow}");

        
        file.WriteLine($"{padding}{pp++}\tMergeInfoSaveSegment{string.Empty.PadLeft(11)}{padding2}{MergeInfoSaveSegmentToggleButton.IsOn}");
        file.WriteLine($"{padding}{pp++}\tMergeInfoSaveFileList{string.Empty.PadLeft(11)}{padding2}{MergeInfoSave_File_ToggleButton.IsOn}");
        file.WriteLine($"{padding}{pp++}\tChapterAddAtSegment{string.Empty.PadLeft(11)}{padding2}{ChapterAdd_Seg_ToggleButton.IsOn}");
        file.WriteLine($"{padding}{pp++}\tChapterAddAtFileList{string.Empty.PadLeft(11)}{padding2}{ChapterAdd_File_ToggleButton.IsOn}");
        
        #region Separator

        file.WriteLine($"{padding}{pp++}\tSeparatorSegmentToggle{string.Empty.PadLeft(11)}{padding2}{SeparatorSegmentToggleButton.IsOn}");
        file.WriteLine($"{padding}{pp++}\tSeparatorCutExactToggl{string.Empty.PadLeft(12)}{padding2}{ToggleSeparatorButtonIfCutExactly.IsOn}");
        file.WriteLine($"{padding}{pp++}\tSeparatorMuteToggle{string.Empty.PadLeft(15)}{padding2}{ToggleSeparatorButtonMute.IsOn}");
        file.WriteLine($"{padding}{pp++}\tSeparatorSpeedToggle{string.Empty.PadLeft(11)}{padding2}{ToggleSeparatorButtonIfSpeedRate.IsOn}");
        file.WriteLine($"{padding}{pp++}\tSeparatorSpeedValue{string.Empty.PadLeft(14)}{padding2}{SeparatorButtonSpeedRateInputBox.Value}");
        file.WriteLine($"{padding}{pp++}\tSeparatorSegmentTime{string.Empty.PadLeft(11)}{padding2}{vooo.SeparatorSegmentSetSecondFrom} - {vooo.SeparatorSegmentSetSecondTo}");
        file.WriteLine($"{padding}{pp++}\tSeparatorFileToggle{string.Empty.PadLeft(16)}{padding2}{FileList_Merge_Separator_ToggleButton.IsOn}");
        #endregion
        #region Thumbnail

        file.WriteLine($"{padding}{pp++}\tThumbnailSettingToggle{string.Empty.PadLeft(15)}{padding2}{ToggleSegmentThumbnailSet.IsOn}");
        file.WriteLine($"{padding}{pp++}\tThumbnailSettingSegmentMax{string.Empty.PadLeft(10)}{padding2}{SettingThumbnailDisplaySegMax.Value}");
        file.WriteLine($"{padding}{pp++}\tThumbnailSettingWidth{string.Empty.PadLeft(15)}{padding2}{SettingThumbnailDisplayVideoWidth.Value}");
        file.WriteLine($"{padding}{pp++}\tThumbnailSettingHeight{string.Empty.PadLeft(15)}{padding2}{SettingThumbnailDisplayVideoHeight.Value}");
        file.WriteLine($"{padding}{pp++}\tThumbnailSettingFrameR{string.Empty.PadLeft(15)}{padding2}{SettingThumbnailDisplayFrameRate.Value}");
        #endregion

        file.WriteLine($"{padding}{pp++}\tRemoveAllSegIntBoxS{string.Empty.PadLeft(15)}{padding2}{RemoveAllSegmentIntegerBox.Value}");
        // Width.Value writes only the number of the GridLength without its unit type, so a star
        // width of 2* is saved as 2.
        file.WriteLine($"{padding}{pp++}\tGridSplitterColumnDefA{string.Empty.PadLeft(11)}{padding2}{MediaAndListBox.ColumnDefinitions[0].Width.Value}");
        file.WriteLine($"{padding}{pp++}\tGridSplitterColumnDefB{string.Empty.PadLeft(11)}{padding2}{MediaAndListBox.ColumnDefinitions[1].Width.Value}");
        file.WriteLine($"{padding}{pp++}\tGridViewColumnFileNameWidth{string.Empty.PadLeft(0)}{padding2}{GridViewColumnFileName.Width}");
        file.WriteLine($"{padding}{pp++}\tCodecColumnFillToggle{string.Empty.PadLeft(11)}{padding2}{ToggleCodecColumnFill.IsOn}");

        // Row heights are saved the same way, as the bare number of each GridLength.
        file.WriteLine($"{padding}{pp++}\tGridSplitterCutResultRowDefA{string.Empty.PadLeft(5)}{padding2}{ListView.RowDefinitions[0].Height.Value}");
        file.WriteLine($"{padding}{pp++}\tGridSplitterCutResultRowDefB{string.Empty.PadLeft(5)}{padding2}{ListView.RowDefinitions[1].Height.Value}");     
        file.WriteLine($"{padding}{pp++}\tCutResultColumnNameWidth{string.Empty.PadLeft(5)}{padding2}{CutResultColumnFileName.Width}");     
        #region Split Result
        file.WriteLine($"{padding}{pp++}\tSplitSizePrevSessionByHowMany{string.Empty.PadLeft(0)}{padding2}{textBoxSplitByHowMany.Value}");
        file.WriteLine($"{padding}{pp++}\tSplitSizePrevSessionByTime{string.Empty.PadLeft(5)}{padding2}{textBoxSplitByTime.Value}");
        file.WriteLine($"{padding}{pp++}\tSplitSizePrevSessionByFileSize{string.Empty.PadLeft(5)}{padding2}{textBoxSplitByFileSize.Value}");     
        #endregion

        #region File Import Setting
        file.WriteLine($"{padding}{pp++}\tFileImportByFolderPath{string.Empty.PadLeft(11)}{padding2}{FileImportByFolderToUse}");
        file.WriteLine($"{padding}{pp++}\tFileImportIncludeSsAnyFile{string.Empty.PadLeft(8)}{padding2}{ToggleFileImportIncludeAnyFile.IsOn}");
        file.WriteLine($"{padding}{pp++}\tFileImportIncludeSsAudio{string.Empty.PadLeft(10)}{padding2}{ToggleFileImportIncludeAudio.IsOn}");
        file.WriteLine($"{padding}{pp++}\tFileImportIncludeSsImage{string.Empty.PadLeft(11)}{padding2}{ToggleFileImportIncludeImage.IsOn}");
        file.WriteLine($"{padding}{pp++}\tFileImportIncludeSsSubFol{string.Empty.PadLeft(10)}{padding2}{ToggleFileImportIncludeSubFolders.IsOn}");
        #endregion

        file.WriteLine($"{padding}{pp++}\tszRemainingTimeShow{string.Empty.PadLeft(7)}{padding2}{RemainingTimeShowOrNot}");
        file.WriteLine($"{padding}{pp++}\tSoundVolume{string.Empty.PadLeft(25)}{padding2}{VolumeSlider.Value}");
        file.WriteLine($"{padding}{pp++}\tSound2Volume{string.Empty.PadLeft(25)}{padding2}{VolumeTwoSliderS.Value}");
        file.WriteLine($"{padding}{pp++}\tSoundMuteVisibility_1{string.Empty.PadLeft(16)}{padding2}{VolumeMuteToggle.Visibility}");
        file.WriteLine($"{padding}{pp++}\tSoundMuteVisibility_2{string.Empty.PadLeft(16)}{padding2}{Volume2MuteToggleImage.Visibility}");
        file.WriteLine($"{padding}{pp++}\tToggleKeyFrameCutSaveList{string.Empty.PadLeft(7)}{padding2}{KeyFrameCutToggleSaveList.IsOn}");
        file.WriteLine($"{padding}{pp++}\tszIfNotFirstImportBookmark{string.Empty.PadLeft(7)}{padding2}{IfNotFirstForImportBookmark}");
        file.WriteLine($"{padding}{pp++}\tToggleBookmarkToolTip{string.Empty.PadLeft(11)}{padding2}{ToolTipService.GetIsEnabled(BookmarkSliderButton)}");     
        file.WriteLine($"{padding}{pp++}\tToggleBooAutoSave{string.Empty.PadLeft(11)}{padding2}{ToggleBookmarkAutoSave.IsOn}");

        #region SRT

        file.WriteLine($"{padding}{pp++}\tSRTWindowStayTime{string.Empty.PadLeft(16)}{padding2}{SRTWindowInputBoxStayTime.Value}");
        file.WriteLine($"{padding}{pp++}\tSRTWindowFontBold{string.Empty.PadLeft(16)}{padding2}{SRTWindowInputBoxBold.IsOn}");
        file.WriteLine($"{padding}{pp++}\tSRTWindowFontItalic{string.Empty.PadLeft(16)}{padding2}{SRTWindowInputBoxItalic.IsOn}");
        file.WriteLine($"{padding}{pp++}\tSRTWindowFontUnderline{string.Empty.PadLeft(7)}{padding2}{SRTWindowInputBoxUnderline.IsOn}");
        file.WriteLine($"{padding}{pp++}\tSRTWindowFontSize{string.Empty.PadLeft(16)}{padding2}{SRTWindowInputBoxFontSize.Value}");
        file.WriteLine($"{padding}{pp++}\tSRTWindowFontColor{string.Empty.PadLeft(16)}{padding2}{SRTWindowFontColorTextBox.Text}");
        file.WriteLine($"{padding}{pp++}\tSRTWindowFontName{string.Empty.PadLeft(16)}{padding2}{SRTWindowInputBoxFontName.Text}");
        file.WriteLine($"{padding}{pp++}\tSRTWindowMemoBox{string.Empty.PadLeft(16)}{padding2}{MemoTextBoxForSetting.Text}");
        #endregion        

        #region FavText

        // Every label is followed by a slash, including the last, so seven labels a to g give
        // "a/b/c/d/e/f/g/"; null content leaves an empty field between slashes.
        file.WriteLine($"{padding}{pp++}\tFavTextSegmentA{string.Empty.PadLeft(20)}{padding2}{TimeStampTempSave1_Text.Content}/{TimeStampTempSave2_Text.Content}/{TimeStampTempSave3_Text.Content}/{TimeStampTempSave4_Text.Content}/{TimeStampTempSave5_Text.Content}/{TimeStampTempSave6_Text.Content}/{TimeStampTempSave7_Text.Content}/");
        
        file.WriteLine($"{padding}{pp++}\tFavTextSegmentM{string.Empty.PadLeft(20)}{padding2}{SegmentSaveOpen_m1.Content}/{SegmentSaveOpen_m2.Content}/{SegmentSaveOpen_m3.Content}/{SegmentSaveOpen_m4.Content}/{SegmentSaveOpen_m5.Content}/{SegmentSaveOpen_m6.Content}/{SegmentSaveOpen_m7.Content}/{SegmentSaveOpen_m8.Content}/{SegmentSaveOpen_m9.Content}/{SegmentSaveOpen_m10.Content}/{SegmentSaveOpen_m11.Content}/{SegmentSaveOpen_m12.Content}/{SegmentSaveOpen_m13.Content}/{SegmentSaveOpen_m14.Content}/") ;

        file.WriteLine($"{padding}{pp++}\tFavTextFileListA{string.Empty.PadLeft(20)}{padding2}{FileListSaveOpenTextBlock_1.Content}/{FileListSaveOpenTextBlock_2.Content}/{FileListSaveOpenTextBlock_3.Content}/{FileListSaveOpenTextBlock_4.Content}/{FileListSaveOpenTextBlock_5.Content}/");
        
        file.WriteLine($"{padding}{pp++}\tFavTextFileListM{string.Empty.PadLeft(20)}{padding2}{FileListSaveOpen_m1.Content}/{FileListSaveOpen_m2.Content}/{FileListSaveOpen_m3.Content}/{FileListSaveOpen_m4.Content}/{FileListSaveOpen_m5.Content}/{FileListSaveOpen_m6.Content}/{FileListSaveOpen_m7.Content}/{FileListSaveOpen_m8.Content}/{FileListSaveOpen_m9.Content}/{FileListSaveOpen_m10.Content}/{FileListSaveOpen_m11.Content}/{FileListSaveOpen_m12.Content}/{FileListSaveOpen_m13.Content}/{FileListSaveOpen_m14.Content}/") ;

        file.WriteLine($"{padding}{pp++}\tFavTextBookmarkListA{string.Empty.PadLeft(20)}{padding2}{BookmarkFavoriteSaOp_1.Content}/{BookmarkFavoriteSaOp_2.Content}/{BookmarkFavoriteSaOp_3.Content}/{BookmarkFavoriteSaOp_4.Content}/{BookmarkFavoriteSaOp_5.Content}/{BookmarkFavoriteSaOp_6.Content}/{BookmarkFavoriteSaOp_7.Content}/");
        #endregion

        file.WriteLine($"{padding}{pp++}\tTimeStampMemoBox{string.Empty.PadLeft(16)}{padding2}{TimeStampMemoTextBox.Text}");

        // A blank line ends the file before the writer is closed and flushed.
        file.WriteLine();
        file.Close();
        #endregion


    }

    #endregion

    #region TrayIconThings

    private void TrayOnStateChanged(object sender, EventArgs args)
    {
        // Without a tray icon the state is not tracked at all.
        if (CheckIfTrayIconCreated != "yy")
        {
            return;
        }
        // Minimized is never stored, so the remembered state is the last normal or maximized one.
        if(WindowState==WindowState.Minimized)
        {
            return;  
        }
        // This value is what RestoreWindow returns the window to.
        m_storedWindowState = WindowState;
    }

    private void RestoreWindow()
    {
        // Show comes before the state change so the window is on screen when it is set back to
        // normal or maximized.
        Show();
        WindowState = m_storedWindowState;
    }
    public ContextMenu CreateContextMenue()
    {
        ContextMenu mm = new ContextMenu();
        // The only entry is Exit, which calls Close and so goes through MainWindow_Closing with
        // its saving and cleanup.
        mm.AddMenueItem("Exit", (sender, e) => Close());
        return mm;
    }


    private async Task DraggedFileToPlayVoid(string ssFilePath)
    {
        try
        {
            // The flag is set for the whole load and reset to empty in finally, even if loading
            // throws.
            UndoNotToAdd = "yy";

            string ssPath = pathOfOpenedFile;
            // When the dropped file is already open and has segments, it is only played again, and
            // the segments and selection are kept.
            if (ssFilePath == ssPath && vooo.ProjectSegmentList.Count > 0)
            {
                /// Video File Opening Setting        
                VisibilityOfAllForOpenVideo();
                MediaPlayVoidMinimum(ssPath, "yy" , "yy");
                return;
            }
            #region Procedure
            if (vooo.ProjectSegmentList.Count >= 1)
            {
                // The selection is cleared before the segments it could point to are removed.
                vooo.SelectedSegment = null;
            }

            // Removing from the last index down keeps every remaining index valid while items are
            // removed one by one.
            for (int i = vooo.ProjectSegmentList.Count - 1; i >= 0; i--)
            {
                vooo.ProjectSegmentList.RemoveAt(i);
            }
            // The path is set first and awaited, then LoadSourceAndOpen runs through
            // ThreadNewAwait, so the source is opened only after the path is in place.
            await vooo.LoadAndOpenSetString(ssFilePath);
            await ThreadNewAwait(vooo.LoadSourceAndOpen());              
            FileListAutoPlayReset("yy");
            SegmentSortResetVoid();
            #endregion
        }
        catch (Exception e)
        {
            CatchVoidEx("\n\n" + e.ToString(), "Catch, ");
        }
        finally
        {
            UndoNotToAdd = "";

            // The segment undo list is cleared after every attempt, including the early replay and
            // failed loads.
            vooo.UndoClearThisList("Segment");
        }
    }

    #endregion
}
