using Hardcodet.Wpf.TaskbarNotification;
using LibVLCSharp.Shared;
using MahApps.Metro.Controls;
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        #region Fields
        public LibVLC libVLC;
        public LibVLCSharp.Shared.MediaPlayer mmkk, mmbb, mmcb, mmcc;
        internal MainWindowVM vooo;
        internal MainWindowVP vppp;
        TaskbarIcon tbi;
        WindowState m_storedWindowState = WindowState.Normal;
        // Layout values saved by FullScreenVoidMinimumA and restored by FullScreenVoidResetO.
        double BelowMediaHeight, TotalTimeGridWidth, TotalTimeTextBlockHeight, RemainingTimeTextBlockHeight, CurrentTimeTextBlockHeight;
        double CutMarkerHeight, PositionSlider2Height, SliderTickBarCanvasHeight, PreviewSliderOHeight, PreviewGridForFullScrHeight;
        double JumpCustomFullScr1FontSize, JumpCustomFullScr2FontSize;
        Thickness CurrentTimeTextBlockPadding, CurrentTimeTextBlockMargin, UpSliderDownSliderSeparatorLineMargin, JumpCustomFullScr1Padding, JumpCustomFullScr2Padding, MediaAndListBoxMargin;
        GridLength MediaAndListColumnWidth;
        double TimelineRowHeight;
        VerticalAlignment TimelineRowVerticalAlignment;
        int FullScrDouClickedTimePrev;
        string SliderTickCountAbove30 = "NN";
        double NoOtherJobsAaValue;
        static double PreviewNoOtherJobs;
        public int ProbeVideoWidth, ProbeVideoHeight, CropForBulkCutVideoWidthTemp, CropForBulkCutVideoHeightTemp;
        double FiiDurDouble;
        int FiiFrameRate, FiiVideoWidth, FiiVideoHeight;
        int OpenURLSsFileListIndex;
        public int FileListPlayCurrIndexIncP, FileListPlayPrevCount;
        #endregion

        #region Player
        /// <summary>
        /// Readies the window for a new local file before it plays: loop, duration and layout.
        /// </summary>
        public Task MediaOpenVoid(string ssPath)
        {
            try
            {
                SegmentPlayLoopResetVoid();
                DDDurationAB = TimeSpan.Zero;
                TextBlockButtonCut.Text = "Cut";
                VisibilityOfAllForOpenVideo();
                // The kind was probed when SourceFile was set; audio shows the music picture.
                ImageMusicGrid.Visibility = (vooo.KindCurrentVideo == "Audio" || ssPath.Contains("_Audio_only")) ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Media Open Void"); }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The twin of the URL branch after URLPlayVoid: times, preview size, ticks, bookmarks and
        /// the play/pause state the open was asked for.
        /// </summary>
        public Task MediaOpenAfterVoid()
        {
            try
            {
                DDDurationAB = vooo.SourceDuration;
                // Crop drawing, presets and bulk crop scale from the opened video's size.
                ProbeVideoWidth = vooo.SourceVideoWidth;
                ProbeVideoHeight = vooo.SourceVideoHeight;
                ChapCount = mmkk.ChapterCount;
                TotalTimeTextVoid(vooo.SourceDuration);
                Jump1FButtonTextBlock.Text = $"1F" + Environment.NewLine + $"{vooo.SourceFrameRate}";
                if (vooo.SourceVideoWidth > 0 && vooo.KindCurrentVideo == "Video")
                {
                    PreviewSetWidthHeightVoid(vooo.PreviewSizeCurrentWidth, vooo.PreviewSizeCurrentHeight);
                }
                else { SliderPreviewGridB.Width = 1; SliderPreviewGridB.Height = 1; PreviewBorderO.Width = 1; PreviewBorderO.Height = 1; }
                SliderBookmarkResetFull();
                SliderTickBarVoid();
                int bIndex = BooHistoryPath.IndexOf(pathOfOpenedFile);
                if (bIndex >= 0) { BooHistoryOpen(bIndex); }
                // A segment picked in the list starts at its CutFrom; "nn" (was paused) keeps the
                // new file paused.
                if (PlayTheSelectedSeg == "yy" || PlayCheckForOpenNextPrevFile == "nn") { WaitUntilSeekableVoid(); }
                if (PlayTheSelectedSeg == "yy" && vooo.SelectedSegment != null && vooo.SelectedSegment.SourceFile == pathOfOpenedFile)
                {
                    mmkk.SeekTo(vooo.SelectedSegment.CutFrom);
                }
                if (PlayCheckForOpenNextPrevFile == "nn") { mmkk.SetPause(true); }
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Media Open After Void"); }
            finally { PlayTheSelectedSeg = ""; PlayCheckForOpenNextPrevFile = ""; }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Plays an existing file by path, or anything else (a URL) by location, in the main player;
        /// the previous media is disposed first.
        /// </summary>
        public Task MediaPlayVoidO(string ssPath)
        {
            if (mmkk.Media != null) { mmkk.Media.Dispose(); }
            FromType fromType = FromType.FromLocation;
            if (File.Exists(ssPath)) { fromType = FromType.FromPath; }
            using (var media = new Media(libVLC, ssPath, fromType))
            {
                mmkk.Play(media);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Plays a file without probing or resetting the project (a separator clip, or the opened
        /// file again). IfOpenedFile "yy" puts the opened file's times back.
        /// </summary>
        public void MediaPlayVoidMinimum(string ssPath, string IfToPlay, string IfOpenedFile)
        {
            try
            {
                MediaPlayVoidO(ssPath);
                WaitUntilSeekableVoid();
                if (IfToPlay != "yy") { mmkk.SetPause(true); }
                if (IfOpenedFile == "yy")
                {
                    TotalTimeTextVoid(vooo.SourceDuration);
                    PositionSlider2.Maximum = vooo.SourceDuration.TotalMilliseconds;
                }
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Media Play Void Minimum"); }
        }

        // Callers seek right after a (re)start, which needs a seekable player; waits at most 1 s.
        private void WaitUntilSeekableVoid()
        {
            for (int i = 0; i < 100 && !mmkk.IsSeekable; i++) { Thread.Sleep(10); }
        }

        /// <summary>
        /// An ended player must be stopped before it plays again. "yy" keeps it playing; otherwise
        /// it waits paused for the caller's seek.
        /// </summary>
        public void MediaPlayAfterEndedVoid(string IfToPlay)
        {
            mmkk.Stop();
            mmkk.Play();
            WaitUntilSeekableVoid();
            if (IfToPlay != "yy") { mmkk.SetPause(true); }
        }

        public void MediaPauseVoid()
        {
            if (mmkk.IsPlaying) { mmkk.SetPause(true); }
            if (mmbb.IsPlaying) { mmbb.SetPause(true); }
        }

        // Stopped players close their input, so the opened file is no longer held.
        public void MediaStopVoid()
        {
            mmkk.Stop(); mmbb.Stop();
        }

        /// <summary>
        /// Clears what belongs to the opened media: path, URL flag, loop, times and preview.
        /// </summary>
        public void MediaCloseCommonVoid()
        {
            try
            {
                pathOfOpenedFile = ""; vooo.URLOpened = ""; DDDurationAB = TimeSpan.Zero;
                SegmentPlayLoopResetVoid();
                PreviewVisibilityHidden();
                TotalTimeTextVoid(TimeSpan.Zero);
                vooo.MediaPositionString = "00:00:00.000"; vooo.MediaRemainingTimeString = "0:00:00"; vooo.PlayPercentageString = "0.0 %";
                PositionSlider2.Value = 0;
                CutMarker.X1 = 0; CutMarker.X2 = 0;
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Media Close Common Void"); }
        }

        /// <summary>
        /// Closes the opened media so nothing plays, and shows the empty screen. "yy" also stops
        /// the players; callers that stop them next pass "".
        /// </summary>
        public void MediaCloseVoidNoPlay(string IfToStop)
        {
            MediaEndedIfPlayNextFile = "";
            MediaCloseCommonVoid();
            VlcBandsRemoveVoid();
            vooo.MainManualVoidVisible();
            if (IfToStop == "yy") { MediaStopVoid(); }
        }

        /// <summary>
        /// Opens the file in the preview player, paused, like the URL branch does.
        /// </summary>
        public Task mmbbOpenVoid(string ssPath)
        {
            try
            {
                if (vooo.PreviewSizeSettingString == "NoPreview" || string.IsNullOrWhiteSpace(ssPath)) { PreviewVisibilityHidden(); return Task.CompletedTask; }
                PreviewVisibilityVisible();
                if (mmbb.Media != null) { mmbb.Media.Dispose(); }
                FromType fromType = FromType.FromLocation;
                if (File.Exists(ssPath)) { fromType = FromType.FromPath; }
                using (var media = new Media(libVLC, ssPath, fromType))
                {
                    media.AddOption(":start-paused");
                    mmbb.Play(media);
                }
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, mmbb Open Void"); }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Comes on libvlc's thread: the readouts go through MediaPositionTextVoid, the slider and
        /// the segment loop through the Dispatcher.
        /// </summary>
        private void mmkk_TimeChanged(object? sender, MediaPlayerTimeChangedEventArgs e)
        {
            MediaPositionTextVoid();
            long lngTime = e.Time;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (IsDraggingSlider != "yy") { PositionSlider2.Value = lngTime; }
                    // A looping segment goes back to its CutFrom once CutTo is reached.
                    ProjectSettings seg = vooo.SelectedSegment;
                    if (SegmentPlayLoopStr == "yy" && seg != null && seg.SourceFile == pathOfOpenedFile && lngTime >= seg.CutTo.TotalMilliseconds)
                    {
                        mmkk.SeekTo(seg.CutFrom);
                    }
                }
                catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, mmkk Time Changed"); }
            }));
        }

        // The preview plays on from the hovered point; its time tip and the slider tip follow the frame it shows.
        private void mmbb_TimeChanged(object? sender, MediaPlayerTimeChangedEventArgs e)
        {
            long lngTime = e.Time;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TimeSpan ts = TimeSpan.FromMilliseconds(lngTime);
                vooo.Media2CurrentTimeString = $"{(int)ts.TotalHours}:{ts:mm\\:ss\\.f}";
                if (PreviewMoveStarted == "yy" && IsDraggingSlider != "yy" && mmkk.Length > 0)
                {
                    floatingTipForTimeSliderTextBlock.Text = $"{TimeSS_DayN_F3(TimeSpan.FromMilliseconds(lngTime))}  {(double)(100 * Math.Round((decimal)lngTime / mmkk.Length, 3, MidpointRounding.AwayFromZero))} %";
                }
            }));
        }

        /// <summary>
        /// Near the end the player can report a time beyond its length; it is pulled back, so the
        /// time the caller reads next is a valid bound.
        /// </summary>
        public void MmkkTimeMaxVoid()
        {
            if (mmkk.Length > 0 && mmkk.Time > mmkk.Length) { mmkk.Time = mmkk.Length; }
            else if (mmkk.Time < 0 && mmkk.IsSeekable) { mmkk.Time = 0; }
        }

        public void TotalTimeTextVoid(TimeSpan duration)
        {
            TotalTimeTextBlock.Text = TimeSS_DayN_F0(duration);
        }

        public void VisibilityOfAllForOpenVideo()
        {
            vlcVieww.Visibility = Visibility.Visible;
            MainScreenManualTextBlock.Visibility = Visibility.Collapsed;
            // The minimal full-screen layouts keep the button panel hidden.
            if (FullScreenType == "") { VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Visible; }
        }

        // The video surfaces, the audio picture and the segment marker go away with an invalid file.
        public void VlcBandsRemoveVoid()
        {
            vlcVieww.Visibility = Visibility.Hidden;
            vlcViewB.Visibility = Visibility.Hidden;
            ImageMusicGrid.Visibility = Visibility.Collapsed;
            CutMarker.X1 = 0; CutMarker.X2 = 0;
        }

        /// <summary>
        /// A cut named "...__Speed_x2.__0.01.23.4~..." carries its source start and speed; they
        /// let the readout estimate the time in the source. Other files reset them.
        /// </summary>
        public void ResetSpeedStrAtPlayStart()
        {
            SpeedAtFileNameCutFrom = TimeSpan.FromSeconds(-1); SpeedAtFileNameSpeed = -1.0d;
            try
            {
                Match mm = Regex.Match(Path.GetFileName(pathOfOpenedFile), @"__Speed_x([\d.,]+)\.__([\d.]+)~");
                // The speed was written in the current culture (1.5, or 1,5).
                if (!mm.Success || !double.TryParse(mm.Groups[1].Value, NumberStyles.Float, CultureInfo.CurrentCulture, out double dSpeed)) { return; }
                // h.mm.ss.f, as TimeSS_ForCut_F1_DurY writes it.
                int[] pp = Array.ConvertAll(mm.Groups[2].Value.Split('.'), int.Parse);
                if (pp.Length < 3) { return; }
                SpeedAtFileNameCutFrom = new TimeSpan(0, pp.Length > 3 ? pp[^4] : 0, pp[^3], pp[^2], pp[^1] * 100);
                SpeedAtFileNameSpeed = dSpeed;
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Reset Speed Str At Play Start"); }
        }

        /// <summary>
        /// After a separator clip the opened file goes back into the player, in the same play
        /// state, and the play-next mode saved by SeparatorSetIfAutoPlay is restored.
        /// </summary>
        public void ReloadAfterSeparatorPlay()
        {
            MediaPlayVoidMinimum(pathOfOpenedFile, mmkk.IsPlaying ? "yy" : "", "yy");
            if (MediaEndedIfPlayNextFile == "Separator") { MediaEndedIfPlayNextFile = MediaEndedIfPlayStringPrev; MediaEndedIfPlayStringPrev = ""; }
        }

        // The red line above the slider spans the selected segment.
        public void MarkerForTimeButtonVoid()
        {
            MarkerForSegmentVoid(vooo.SelectedSegment);
        }

        /// <summary>
        /// "yy" marks the selected segment; otherwise the segment iiFromEnd places before the end
        /// of the list (0 = the one just added).
        /// </summary>
        public void MarkerForTimeUpDownButton(int iiFromEnd, string IfSelected)
        {
            int ii = vooo.ProjectSegmentList.Count - 1 - iiFromEnd;
            MarkerForSegmentVoid(IfSelected == "yy" ? vooo.SelectedSegment : (ii >= 0 ? vooo.ProjectSegmentList[ii] : null));
        }

        private void MarkerForSegmentVoid(ProjectSettings? seg)
        {
            if (seg == null || DDDurationAB <= TimeSpan.Zero || seg.SourceFile != pathOfOpenedFile) { CutMarker.X1 = 0; CutMarker.X2 = 0; return; }
            double ww = PositionSlider2Grid.ActualWidth / DDDurationAB.TotalMilliseconds;
            CutMarker.X1 = seg.CutFrom.TotalMilliseconds * ww;
            CutMarker.X2 = seg.CutTo.TotalMilliseconds * ww;
        }

        public void ApplicationCloseVoid()
        {
            // Close runs MainWindow_Closing, which saves the session and cleans up.
            Close();
        }
        #endregion

        #region Full screen
        /// <summary>
        /// Double-click or key: from the normal layout the mode last used (FullScreenPrevA) is
        /// entered; from any full-screen mode the normal layout comes back.
        /// </summary>
        public void FullScreenResetVoid(string FromWhere)
        {
            try
            {
                string ssPrev = FullScreenType;
                string ssMode = ssPrev == "" ? FullScreenPrevA : ssPrev;
                string ssRun = ssPrev == "" ? "" : "yy";
                if (ssMode == "NormalMinimum") { FullScreen_Minimum_Void(ssRun, "ScreenIsNormal"); }
                else if (ssMode == "FullMinimum") { FullScreen_Minimum_Void(ssRun, "ScreenIsFull"); }
                else if (ssMode == "NormalNone") { ScreenNormal_ButtonNoneVoid(ssRun); }
                else if (ssMode == "FullAll") { FullScreen_ButtonAll_Void(ssRun); }
                else { return; }
                FullScreenType = ssPrev == "" ? ssMode : "";
                FullScreenButtonsColorVoid(ssPrev, FullScreenType);
            }
            catch { MessageCatchVoid_A("Catch, Full Screen Reset , " + FromWhere); }
        }
        #endregion

        #region Open next/prev in the file list
        public async Task OpenNextFile_InBox_Task()
        {
            await OpenFileInBoxStepTask(1, "BoxNext");
        }

        // As in the folder, Prev keeps auto-play going backwards only with left Shift held.
        public async Task OpenPrevFile_InBox_Task(string ifKeyShift = "")
        {
            await OpenFileInBoxStepTask(-1, ifKeyShift == "yy" ? "BoxPrev" : "");
        }

        /// <summary>
        /// Opens the list row after (1) or before (-1) the playing one, wrapping at the ends. The
        /// remembered row counts only while the list keeps its count and the row its IncP.
        /// </summary>
        private async Task OpenFileInBoxStepTask(int step, string ssMode)
        {
            try
            {
                int count = listViewFile.Items.Count;
                if (count < 1) { return; }
                int index = FileListPlayCurrentIndex;
                if (index < 0 || index >= count || count != FileListPlayPrevCount || (listViewFile.Items[index] as ListViewClass).ListViewIndexIncP != FileListPlayCurrIndexIncP)
                {
                    index = vooo.FindCurrIndexOfFileList();
                }
                if (index >= 0 && count < 2) { return; }
                // With no playing row, Next starts at the first row and Prev at the last.
                index = index < 0 ? (step > 0 ? 0 : count - 1) : (index + step + count) % count;
                ListViewClass itemL = listViewFile.Items[index] as ListViewClass;
                string newFile = itemL.ListViewClassFilePath;
                if (!File.Exists(newFile) && !newFile.Contains("/")) { FileListPlayNotExist(newFile, "Open File In Box", itemL); return; }
                listViewFile.SelectedItem = itemL; listViewFile.ScrollIntoView(itemL);
                await OpenNextPrevFileVoid(pathOfOpenedFile, newFile, "Box", index);
                if (vooo.CheckIfReturnAtVoid == "yy") { vooo.CheckIfReturnAtVoid = ""; return; }
                if (ssMode != "") { MediaEndedIfPlayNextFile = ssMode; }
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Open File In Box"); }
        }
        #endregion
    }
}
