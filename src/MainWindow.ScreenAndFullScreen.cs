/*
 * Reacts to player events for chapter changes, end of media and open errors. It builds the
 * position, remaining-time and percentage texts, and handles mouse input on the video surface for
 * play/pause, wheel seeking and double-click full screen. It also switches the window between
 * normal, minimal and full-screen layouts. Chapter titles pass through a chain of two
 * DispatcherTimers: TimerChapterA waits 100 ms, then shows the title and starts TimerChapterB,
 * which hides it. The compact layout is applied by FullScreenVoidMinimumA, which first saves the
 * original sizes into fields. FullScreenVoidResetO writes those saved values back, so the two must
 * be called in that order.
 */
using GalaSoft.MvvmLight.CommandWpf;
using LibVLCSharp.Shared;
using Microsoft.WindowsAPICodePack.Dialogs;
using SelvaTro;
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula.Eval;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SelvaTro
{
    public partial class MainWindow
    {
        /// <summary>
        /// Runs when the player reports a chapter change. If chapter titles are switched on and the
        /// media has fewer than 100 chapters, it records the chapter index on a worker thread and
        /// starts the short timer that later shows the title.
        /// </summary>
        private void mmkk_ChapterChanged(object sender, MediaPlayerChapterChangedEventArgs e)
        {
            try
            {
                // An empty ChapTitleShowOn means chapter titles are off, so no index is tracked
                // and no title is shown.
                if (ChapTitleShowOn == "")
                {
                    return;
                }
                if (ChapCount >= 100)
                {
                    return;
                }
                // The worker only updates ChapterCurrIndex. During the first 5000 ms of playback
                // it takes any index, including negative ones. After that it ignores a negative
                // index or one equal to the stored value.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    int intAChapterCurrIndex = mmkk.Chapter;

                    if (mmkk.Time < 5000)
                    {
                        ChapterCurrIndex = intAChapterCurrIndex;
                        return;
                    }
                    if (ChapterCurrIndex == intAChapterCurrIndex || intAChapterCurrIndex < 0)
                    {
                        return;
                    }
                    ChapterCurrIndex = intAChapterCurrIndex;
                    return;
                });
                #region
                // The title is not read here. TimerChapterA_TickA reads it 100 ms later and
                // removes this Tick subscription on its first tick, so each Start yields one tick.
                TimerChapterA.Interval = TimeSpan.FromMilliseconds(100);
                TimerChapterA.Tick += TimerChapterA_TickA;
                TimerChapterA.Start();
                #endregion
            }
            catch (Exception Ex)
            {
                // If setting up the timer throws, playback is paused from the thread pool and the
                // exception text is stored in vooo.StringForLibVlcEventErrorMessage for display
                // elsewhere.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    if (mmkk.IsPlaying)
                    {
                        mmkk.SetPause(true);
                    }
                    vooo.StringForLibVlcEventErrorMessage = "\nCatch, mmkk _Chapter Changed\n\n" + Ex.ToString();
                });
            }
        }
        /// <summary>
        /// Reads the current chapter's name from the current title's chapter descriptions and shows
        /// it in ChapterTitleDisplayGrid. It then starts TimerChapterB for the stay time, after
        /// which TimerChapterB_TickB hides the grid again.
        /// </summary>
        public void TimerChapterA_TickA(object? sender, EventArgs e)
        {
            // Stopping the timer and unsubscribing turns the repeating DispatcherTimer into a
            // one-shot delay.
            TimerChapterA.Stop();
            TimerChapterA.Tick -= TimerChapterA_TickA;
            // With no valid title, or a chapter index past ChapterCount, the description lookup
            // would be out of range, so nothing is shown.
            if (mmkk.Title < 0 || mmkk.Chapter >= mmkk.ChapterCount)
            {
                return;
            }
            // Chapter names are taken from the description list of the current title.
            string strChapName = mmkk.ChapterDescription(mmkk.Title)[mmkk.Chapter].Name;
            ChapterTitleDisplayTextBox.Text = strChapName;
            // SrtStayTimeAutoSetVoid receives the configured subtitle stay time and the chapter
            // name, and its result is used as the display duration in seconds.
            double dblStayTime = SrtStayTimeAutoSetVoid(vooo.SRTSubCurrentValueStayTime, strChapName);
            #region
            TimerChapterB.Interval = TimeSpan.FromSeconds(dblStayTime);
            TimerChapterB.Tick += TimerChapterB_TickB;
            TimerChapterB.Start();
            #endregion
            ChapterTitleDisplayGrid.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Ends the title display started in TimerChapterA_TickA. It unsubscribes itself so that
        /// the next chapter change attaches exactly one handler again.
        /// </summary>
        public void TimerChapterB_TickB(object? sender, EventArgs e)
        {
            TimerChapterB.Stop();
            TimerChapterB.Tick -= TimerChapterB_TickB;
            ChapterTitleDisplayGrid.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Runs when playback reaches the end. If an open was just started, the end is treated as a
        /// failed open. Otherwise vooo.EventWhenEndedStringA is set to "Ended" and, 20 ms later, to
        /// "Few sec" when an auto-next mode is active.
        /// </summary>
        private async void mmkk_MediaEndReached(object? sender, EventArgs e)
        {
            // In this case pathOfOpenedFile is passed to vooo.messageVoidItIsNotMediaFileRoot. The
            // URL flag and the next-file mode are cleared so that no next file is opened.
            if (vooo.OpeningStartedFile == "yy" || OpeningStartedURL == "yy")
            {
                vooo.messageVoidItIsNotMediaFileRoot(pathOfOpenedFile, ".");
                vooo.URLOpened = "";
                MediaEndedIfPlayNextFile = "";
                return;
            }
            vooo.EventWhenEndedStringA = "Ended";
            await Task.Delay(20);
            // "Few sec" is the only value EventWhenEndedForPlayNext_TextChanged acts on. An empty
            // mode or "Separator" therefore leaves playback stopped at the end.
            if (MediaEndedIfPlayNextFile != "Separator" && MediaEndedIfPlayNextFile != "")
            {
                vooo.EventWhenEndedStringA = "Few sec";
            }
        }
        /// <summary>
        /// Runs when the player fails to open or play the media.
        /// </summary>
        private void mmkk_MediaEncounteredError(object? sender, EventArgs e)
        {
            try
            {
                // The failed path is kept in IfFileOpeningWasFailed, and pathOfOpenedFile is
                // cleared. After this, MediaPlayOrPauseVoid returns at its empty-path check until
                // another file is opened.
                IfFileOpeningWasFailed = pathOfOpenedFile;
                pathOfOpenedFile = "";
                vooo.OpeningErrorOccuredDoNotLoad = "yy";
                if (vooo.URLOpened == "yy")
                {
                    // For a URL open, the failure is passed on through vooo.UrlJobString as
                    // "OpenErrorA".
                    vooo.UrlJobString = "OpenErrorA";
                }
            }
            catch (Exception Ex)
            {
                vooo.StringForLibVlcEventErrorMessage = "\n\n" + IfFileOpeningWasFailed + "Catch, mmkk _Media Encountered Error\n\n" + Ex.ToString();
            }
        }
        /// <summary>
        /// Builds three strings on a worker thread: the elapsed time, the remaining time and either
        /// a percentage or an estimated position in the source. Invalid or not-yet-known times
        /// leave all three unchanged.
        /// </summary>
        public void MediaPositionTextVoid()
        {
            try
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    long lngMedTime = mmkk.Time;
                    long lngMedLength = mmkk.Length;
                    // A negative time, or one above TimeSpanMaxModified, is skipped rather than
                    // formatted.
                    if (lngMedTime < 0 || lngMedTime > TimeSpanMaxModified)
                    {
                        return;
                    }
                    // A length of zero or less is skipped, which also keeps the percentage below
                    // from dividing by zero.
                    if (lngMedLength <= 0)
                    {
                        return;
                    }

                    TimeSpan tsGetTime = TimeSpan.FromMilliseconds(lngMedTime);
                    TimeSpan tsLeftTime = TimeSpan.FromMilliseconds(lngMedLength - lngMedTime);
                    // The custom format prints escaped colons and a dot but no hours. For example,
                    // 3723456 ms gives ":02:03.456".
                    string strPositionTextString = string.Format("{0:\\:mm\\:ss\\.fff}", tsGetTime);

                    // Hours include whole days, so 26 hours prints as 26. Values below 10 get a
                    // leading underscore: the example above becomes "_1:02:03.456", while 12 hours
                    // gives "12:…" with no prefix.
                    int intHour = (tsGetTime.Days * 24) + tsGetTime.Hours;
                    if (intHour < 10)
                    {
                        vooo.MediaPositionString = "_" + intHour + strPositionTextString;
                    }
                    else
                    {
                        vooo.MediaPositionString = "" + intHour + strPositionTextString;
                    }
                    vooo.MediaRemainingTimeString = TimeSS_DayN_F0(tsLeftTime);

                    strPositionTextString = "";
                    // When SpeedAtFileNameCutFrom and SpeedAtFileNameSpeed are set and the media
                    // is longer than 1 s, an approximate position in the source is shown instead
                    // of a percentage. Example: cut from 00:10:00 at speed 2, at 60000 ms gives 10
                    // min + 2 min = "≈ 0:12:00".
                    if (SpeedAtFileNameCutFrom >= TimeSpan.Zero && SpeedAtFileNameSpeed > 0 && lngMedLength > 1000)
                    {
                        tsGetTime = SpeedAtFileNameCutFrom + (TimeSpan.FromMilliseconds(lngMedTime) * SpeedAtFileNameSpeed);
                        strPositionTextString = "≈ " + (tsGetTime.Days * 24 + tsGetTime.Hours) + string.Format("{0:\\:mm\\:ss}", tsGetTime);
                    }
                    else
                    {
                        // The ratio is rounded to three decimals, rounding halves away from zero,
                        // and then multiplied by 100. For example, 1234 / 10000 = 0.1234 becomes
                        // 0.123 and is shown as "12.3 %".
                        strPositionTextString = (double)(100 * Math.Round((decimal)lngMedTime / (decimal)lngMedLength, 3, MidpointRounding.AwayFromZero)) + " %";
                    }
                    vooo.PlayPercentageString = strPositionTextString;
                });
            }
            catch { }
        }
        /// <summary>
        /// Opens the next or previous item after media end, but only when
        /// vooo.EventWhenEndedStringA reads "Few sec" and auto play is on. The direction and source
        /// (folder, list box or cut results) come from MediaEndedIfPlayNextFile.
        /// </summary>
        private async void EventWhenEndedForPlayNext_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (vooo.EventWhenEndedStringA == "Few sec")
                {
                    if (ToggleAutoPlayNext.IsOn == true)
                    {
                        // With at most one entry in the chosen list there is nothing else to move
                        // to, so the state stays at "Few sec" and nothing opens.
                        if (MediaEndedIfPlayNextFile.StartsWith("Fol") && vooo.FileListOfSFolder.Count <= 1)
                        { return; }
                        if (MediaEndedIfPlayNextFile.StartsWith("Box") && listViewFile.Items.Count <= 1)
                        { return; }
                        if (MediaEndedIfPlayNextFile.StartsWith("CutResult") && vooo.CutResultListForPlayOO.Count <= 1)
                        { return; }

                        // The state is changed before the first await. Any further change event
                        // raised while a file is opening sees "ToPlay" and does not start a second
                        // open.
                        vooo.EventWhenEndedStringA = "ToPlay";

                        if (MediaEndedIfPlayNextFile == "FolNext")
                        {
                            await OpenNextFile_InFolder_Task();
                        }
                        else if (MediaEndedIfPlayNextFile == "FolPrev")
                        {
                            await OpenPrevFile_InFolder_Task("");
                        }
                        else if (MediaEndedIfPlayNextFile == "BoxNext")
                        {
                            await OpenNextFile_InBox_Task();
                        }
                        else if (MediaEndedIfPlayNextFile == "BoxPrev")
                        {
                            await OpenPrevFile_InBox_Task();
                        }
                        else if (MediaEndedIfPlayNextFile == "CutResultNext")
                        {
                            await PlayCutResult_Next_Task();
                        }
                        else if (MediaEndedIfPlayNextFile == "CutResultPrev")
                        {
                            await PlayCutResult_Prev_Task();
                        }
                    }
                    else
                    {
                        // With auto play off, the pending "Few sec" state is cleared so that it
                        // cannot trigger later.
                        vooo.EventWhenEndedStringA = "";
                    }
                }
            }
            catch (Exception Ex)
            {
                CatchVoidEx("\n\n" + Ex.ToString(), "Catch, Event When Ended Play Next");
            }
        }
        /// <summary>
        /// Toggles full screen on a left double-click when FullScreenDoubleClickToggle is on.
        /// </summary>
        private void ButtonMediaScreenClick_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount >= 2 && FullScreenDoubleClickToggle.IsOn == true)
                {
                    // Clicks in a fast run keep ClickCount at 2 or more. Accepting only one toggle
                    // per 500 ms stops a triple click from switching twice.
                    if (e.Timestamp - FullScrDouClickedTimePrev < 500)
                    {
                        return;
                    }
                    FullScrDouClickedTimePrev = e.Timestamp;
                    FullScreenResetVoid("DoubleClick");
                }
            }
        }
        /// <summary>
        /// A left click ends any segment loop and then toggles play/pause. On a double-click this
        /// also runs for each button release, separately from the full-screen toggle.
        /// </summary>
        private void ButtonMediaScreenClick_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SegmentPlayLoopResetVoid();
            MediaPlayOrPauseVoid();
        }
        /// <summary>
        /// Sets the play/pause button symbol from mmkk.IsPlaying. With "ScreenClick" the symbol is
        /// the reverse of the one other callers get: playing shows "▷" instead of "▯▯".
        /// </summary>
        private void PlayOrPauseAsImageVoid(string FromWhere)
        {
            PlayOrPauseButton.FontSize = 24;
            string strButtonText = "";
            if (mmkk.IsPlaying)
            {
                if (FromWhere == "ScreenClick")
                {
                    strButtonText = "▷";
                }
                else
                {
                    strButtonText = "▯▯";
                }
            }
            else
            {
                if (FromWhere == "ScreenClick")
                {
                    strButtonText = "▯▯";
                }
                else
                {
                    strButtonText = "▷";
                }
            }
            PlayOrPauseButton.Text = strButtonText;
        }
        /// <summary>
        /// A right click on the screen only refreshes the button symbol, and only for seekable
        /// media.
        /// </summary>
        private void ButtonMediaScreenClick_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mmkk.IsSeekable == false) { return; }
            PlayOrPauseAsImageVoid("ScreenClick");
        }
        /// <summary>
        /// Turns the wheel into jumps of vooo.JumpButtonCustomToDouble3. Wheel down (negative
        /// Delta) jumps right and wheel up jumps left. A step of 0 disables wheel seeking.
        /// </summary>
        private void ButtonMediaScreenClick_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (mmkk.IsSeekable == false) { return; }
                if (vooo.JumpButtonCustomToDouble3 == 0)
                { return; }
                if (e.Delta < 0)
                {
                    JumpButtonCustomVoidRight(vooo.JumpButtonCustomToDouble3);
                }
                else if (e.Delta > 0)
                {
                    JumpButtonCustomVoidLeft(vooo.JumpButtonCustomToDouble3);
                }
            }
            catch
            {
                MessageCatchVoid_A("Catch, Button MediaScreen MouseWheel");
            }
        }
        /// <summary>
        /// Same action as a left click on the screen. Passing "MediaScreenMenu" also refreshes the
        /// button symbol and the visibility of the playback controls.
        /// </summary>
        private void PlayOrPauseAtMediaScreenMenu_Click(object sender, RoutedEventArgs e)
        {
            SegmentPlayLoopResetVoid();
            MediaPlayOrPauseVoid("MediaScreenMenu");
        }
        /// <summary>
        /// Toggles playback for the opened file. It returns without action for non-seekable media,
        /// when no file path is set, while the manual text covers the screen, and for still images.
        /// </summary>
        public void MediaPlayOrPauseVoid(string FromWhere = "")
        {
            if (mmkk.IsSeekable == false)
            { return; }
            if (pathOfOpenedFile == "") { return; }

            if (MainScreenManualTextBlock.Visibility == Visibility.Visible) { return; }

            // Images are skipped unless the path ends in ".gif" (case-insensitive), so animated
            // GIFs can still be paused.
            if (vooo.KindCurrentVideo == "Image" && !pathOfOpenedFile.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            SegmentPlayArrowButtonIfPlayEnded = "";
            // A file paused within 500 ms of its end is played again through MediaPlayVoidO rather
            // than resumed. Example: length 60000 and time 59700 leave 300 ms, so this branch is
            // taken. Media of 1 s or less never takes it.
            if (mmkk.State == VLCState.Paused && mmkk.Length > 1000 && mmkk.Length - mmkk.Time < 500)
            {
                MediaPlayVoidO(pathOfOpenedFile);
            }
            else if (mmkk.State == VLCState.Ended)
            {
                MediaPlayAfterEndedVoid("yy");
            }
            else if (mmkk.State == VLCState.Stopped)
            {
                mmkk.Play();
            }
            else
            {
                // For playing or paused states, LibVLC's Pause toggles between the two.
                mmkk.Pause();
            }
            if (FromWhere == "MediaScreenMenu")
            {
                PlayOrPauseAsImageVoid("ButtonClick");
                VisibilityOfAllForOpenVideo();
            }
        }
        /// <summary>
        /// Switches to or from a screen-only layout without changing the window state. "" hides the
        /// controls, the title bar and the side list; "yy" restores them. Any other value only
        /// moves focus.
        /// </summary>
        private void ScreenNormal_ButtonNoneVoid(string isNotFirstRun)
        {
            #region
            if (isNotFirstRun == "")
            {
                BelowMedia.Visibility = Visibility.Collapsed;
                ShowTitleBar = false;
                // FullScreenSubVoidC_o saves the list column and margin that
                // FullScreenSubVoidC_Reset later restores, so leaving must follow entering.
                FullScreenSubVoidC_o();
            }
            else if (isNotFirstRun == "yy")
            {
                ShowTitleBar = true;
                FullScreenSubVoidC_Reset();
            }
            FocusableTextBlockA.Focus();
            #endregion
        }
        /// <summary>
        /// Shows the compact bar below the video together with its extra full-screen button boxes.
        /// </summary>
        private void FullScreenNewButtonsToVisible()
        {
            BelowMedia.Visibility = Visibility.Visible;
            FullScreenBottomBoxEtcButtons.Visibility = Visibility.Visible;
            FullScreenBottomBoxVisibility.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hides the same three elements that FullScreenNewButtonsToVisible shows.
        /// </summary>
        private void FullScreenNewButtonsToCollapse()
        {
            BelowMedia.Visibility = Visibility.Collapsed;
            FullScreenBottomBoxEtcButtons.Visibility = Visibility.Collapsed;
            FullScreenBottomBoxVisibility.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Makes the window borderless, maximized and outside the taskbar. Window_SizeChanged runs
        /// only when "yy" is passed.
        /// </summary>
        private void FullScreenSubVoidToFull(string IfToRunWinSizeChangedVoid)
        {
            ShowInTaskbar = false;
            IgnoreTaskbarOnMaximize = true;
            ResizeMode = ResizeMode.NoResize;
            // Passing through Normal makes the following Maximized a real state change. An already
            // maximized window is therefore maximized again with the border removed.
            WindowState = WindowState.Normal;
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
            if (IfToRunWinSizeChangedVoid == "yy")
            {
                Window_SizeChanged();
            }
        }
        /// <summary>
        /// Reverses FullScreenSubVoidToFull. It restores the taskbar entry, resizing and the
        /// standard border, and leaves the window in the Normal state.
        /// </summary>
        private void FullScreenSubVoidToNormal(string IfToRunWinSizeChangedVoid)
        {
            ShowInTaskbar = true;
            ResizeMode = ResizeMode.CanResize;
            WindowStyle = WindowStyle.SingleBorderWindow;
            WindowState = System.Windows.WindowState.Normal;
            IgnoreTaskbarOnMaximize = false;
            if (IfToRunWinSizeChangedVoid == "yy")
            {
                Window_SizeChanged();
            }
        }
        /// <summary>
        /// Enters ("") or leaves ("yy") full screen with all controls kept, changing only the title
        /// bar and the window state.
        /// </summary>
        private void FullScreen_ButtonAll_Void(string isNotFirstRun)
        {
            if (isNotFirstRun == "")
            {
                ShowTitleBar = false;
                FullScreenSubVoidToFull("");
            }
            if (isNotFirstRun == "yy")
            {
                ShowTitleBar = true;
                FullScreenSubVoidToNormal("");
            }
        }
        /// <summary>
        /// Resets the button of the previous screen mode to the inactive colour and gives the
        /// current mode's button the highlight colour. An unknown name leaves its button as it is.
        /// If both names match, the button ends highlighted because the current mode is applied
        /// second.
        /// </summary>
        private void FullScreenButtonsColorVoid(string PreviousType, string CurrentType)
        {
            #region
            #region
            if (PreviousType == "NormalMinimum")
            {
                FullScreenButtonNorMinimum.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF656565");
            }
            else if (PreviousType == "NormalNone")
            {
                FullScreenButtonNorNone.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF656565");
            }
            else if (PreviousType == "FullMinimum")
            {
                FullScreenButtonFulMinimum.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF656565");
            }
            else if (PreviousType == "FullAll")
            {
                FullScreenButtonFulAll.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF656565");
            }
            #endregion
            #region
            if (CurrentType == "NormalMinimum")
            {
                FullScreenButtonNorMinimum.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FFD30000");

            }
            else if (CurrentType == "NormalNone")
            {
                FullScreenButtonNorNone.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FFD30000");
            }
            else if (CurrentType == "FullMinimum")
            {
                FullScreenButtonFulMinimum.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FFD30000");
            }
            else if (CurrentType == "FullAll")
            {
                FullScreenButtonFulAll.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#FFD30000");
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// Enters ("") or leaves ("yy") the compact control layout. NormalOrFull decides whether
        /// the window also goes to or from full screen. Entering must come before leaving, because
        /// leaving restores sizes saved on entry.
        /// </summary>
        private void FullScreen_Minimum_Void(string isNotFirstRun, string NormalOrFull)
        {
            #region
            try
            {
                if (isNotFirstRun == "")
                {
                    FullScreenVoidMinimumO();
                    if (NormalOrFull == "ScreenIsFull")
                    {
                        FullScreenSubVoidToFull("");
                    }
                    ShowTitleBar = false;
                }
                else if (isNotFirstRun == "yy")
                {
                    FullScreenVoidResetO();
                    if (NormalOrFull == "ScreenIsFull")
                    {
                        FullScreenSubVoidToNormal("");
                    }
                    ShowTitleBar = true;
                }
                // The normal-window variant changes no window state, so Window_SizeChanged is
                // called here directly after the layout change.
                if (NormalOrFull == "ScreenIsNormal")
                {
                    Window_SizeChanged();
                }
                FocusableTextBlockA.Focus();
            }
            catch
            {
                MessageCatchVoid_A("Catch, FullScreenMenu Click");
            }
            #endregion
        }
        /// <summary>
        /// Applies the compact bar without forcing BelowMedia visible, then hides the side list and
        /// bottom buttons.
        /// </summary>
        private void FullScreenVoidMinimumO()
        {
            FullScreenVoidMinimumA("");
            FullScreenSubVoidC_o();
        }
        /// <summary>
        /// Shrinks the timeline area into a single 30 px bar. Passing "yy" also makes BelowMedia
        /// visible.
        /// </summary>
        private void FullScreenVoidMinimumA(string ifToSetVisibilityOfBelowMe)
        {
            #region
            #region
            // These fields are the only record of the original sizes used by FullScreenVoidResetO.
            // A second call before a reset would save the compact values over the originals.
            BelowMediaHeight = BelowMedia.Height;
            TimelineRowHeight = TimelineRow.Height;
            TimelineRowVerticalAlignment = TimelineRow.VerticalAlignment;
            TotalTimeGridWidth = TotalTimeGrid.Width;
            TotalTimeTextBlockHeight = TotalTimeTextBlock.Height;
            RemainingTimeTextBlockHeight = RemainingTimeTextBlock.Height;
            CurrentTimeTextBlockHeight = CurrentTimeTextBlock.Height;
            CurrentTimeTextBlockPadding = CurrentTimeTextBlock.Padding;
            CurrentTimeTextBlockMargin = CurrentTimeTextBlock.Margin;
            CutMarkerHeight = CutMarker.Height;
            PositionSlider2Height = PositionSlider2.Height;
            SliderTickBarCanvasHeight = SliderTickBarCanvas.Height;
            PreviewSliderOHeight = PreviewSliderO.Height;
            PreviewGridForFullScrHeight = PreviewGridForFullScr.Height;
            UpSliderDownSliderSeparatorLineMargin = UpSliderDownSliderSeparatorLine.Margin;
            JumpCustomFullScr1FontSize = JumpCustomForFullScreenText1.FontSize;
            JumpCustomFullScr2FontSize = JumpCustomForFullScreenText2.FontSize;
            JumpCustomFullScr1Padding = JumpCustomForFullScreenText1.Padding;
            JumpCustomFullScr2Padding = JumpCustomForFullScreenText2.Padding;
            #endregion
            #region
            r333Row2TwoRowsRoot.Visibility = Visibility.Collapsed;
            CutMarker.Visibility = Visibility.Collapsed;
            r333CloseButton.Visibility = Visibility.Collapsed;
            FullScreenBottomBoxEtcButtons.Visibility = Visibility.Visible;
            FullScreenBottomBoxVisibility.Visibility = Visibility.Visible;
            FullScrVolumeMenu.Visibility = Visibility.Visible;
            vooo.SpeedUsageTipVisibleBind = Visibility.Collapsed;
            #endregion
            #region
            if (ifToSetVisibilityOfBelowMe == "yy")
            {
                BelowMedia.Visibility = Visibility.Visible;
            }
            // The 440 px right margin leaves room beside the bar, presumably for the full-screen
            // button boxes made visible above.
            BelowMedia.Height = 30;
            BelowMedia.Margin = new Thickness(2, 1, 440, 2);
            TimelineRow.Height = 30;
            TimelineRow.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

            TotalTimeGrid.Width = 70;
            TotalTimeGrid.Height = 30;

            RemainingTimeTextBlock.Height = 18;
            RemainingTimeTextBlock.FontSize = 16;
            RemainingTimeTextBlock.Margin = new Thickness(0, -5, 0, 17);
            TotalTimeTextBlock.Height = 18;
            TotalTimeTextBlock.FontSize = 16;
            if (RemainingTimeShowOrNot == "yy")
            {
                TotalTimeTextBlock.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                TotalTimeTextBlock.Margin = new Thickness(0, 0, 0, 3);
            }

            CurrentTimeTextBlock.Height = 30;
            CurrentTimeTextBlock.Padding = new Thickness(0, 0, 0, 0);
            // The percentage text is pushed left past the time text and its own background.
            // Example: background widths of 110 and 72 give a right margin of 7 + 110 + 72 = 189.
            Double dblCurrTextRightPlus = 7 + CurrentTimeTextBlockBackground.Width + PlayPercentageTextBackground.Width;
            CurrentTimeTextBlock.Margin = new Thickness(0, 0, 0, 4);
            PlayPercentageGrid.Margin = new Thickness(0, 8, dblCurrTextRightPlus, 0);
            PlayPercentageTextBackground.Margin = new Thickness(0, 9, dblCurrTextRightPlus, 0);

            CutMarker.Height = 31;
            PositionSlider2.Height = 30;
            SliderTickBarCanvas.Height = 17;
            PreviewSliderO.Height = 15;
            PreviewGridForFullScr.Height = 15;
            UpSliderDownSliderSeparatorLine.Margin = new Thickness(0, 15, 0, 0);
            JumpCustomForFullScreenText1.FontSize = 13;
            JumpCustomForFullScreenText1.Padding = new Thickness(2, 0, 2, 0);
            JumpCustomForFullScreenText2.FontSize = 13;
            JumpCustomForFullScreenText2.Padding = new Thickness(2, 0, 2, 0);
            BooClaGrid.Margin = new Thickness(0, 0, 0, 0);
            // Each item in vooo.BooClaList is shrunk to 17 px height and font size 12.
            // FullScreenVoidResetO sets them back to 20 and 14.
            for (int i = 0; i < vooo.BooClaList.Count; i++)
            {
                vooo.BooClaList[i].BooHeight = 17;
                vooo.BooClaList[i].BooFontSize = 12;
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// Hides the side list and the bottom button rows, and collapses the list column so the
        /// video fills the width. The margin and column width are saved first for
        /// FullScreenSubVoidC_Reset.
        /// </summary>
        private void FullScreenSubVoidC_o()
        {
            ListBoxAndListViewAndTabWin.Visibility = Visibility.Collapsed;
            VideoBottomButtonGrid.Visibility = Visibility.Collapsed;
            VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Collapsed;

            MediaAndListBoxMargin = MediaAndListBox.Margin;
            MediaAndListColumnWidth = MediaAndListBox.ColumnDefinitions[1].Width;
            // MinWidth must be cleared first; otherwise the 0 px width would be held at the
            // column's minimum.
            MediaAndListBox.ColumnDefinitions[1].MinWidth = 0;
            MediaAndListBox.ColumnDefinitions[1].Width = new System.Windows.GridLength(0, GridUnitType.Pixel);
            GridSplitterForListViewSplit.Visibility = Visibility.Collapsed;
            GridSplitterForListViewButtonForMessageBoxA.Visibility = Visibility.Collapsed;
            MediaAndListBox.Margin = new Thickness(0, 0, 0, 0);
        }
        /// <summary>
        /// Restores what FullScreenSubVoidC_o saved and sets the list column's minimum width to
        /// 576. It also makes BelowMedia visible, which FullScreenSubVoidC_o does not hide itself.
        /// </summary>
        private void FullScreenSubVoidC_Reset()
        {
            MediaAndListBox.Margin = MediaAndListBoxMargin;
            MediaAndListBox.ColumnDefinitions[1].Width = MediaAndListColumnWidth;
            MediaAndListBox.ColumnDefinitions[1].MinWidth = 576;
            VideoBottomButtonGrid.Visibility = Visibility.Visible;
            VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Visible;
            GridSplitterForListViewSplit.Visibility = Visibility.Visible;
            GridSplitterForListViewButtonForMessageBoxA.Visibility = Visibility.Visible;
            ListBoxAndListViewAndTabWin.Visibility = Visibility.Visible;
            BelowMedia.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Undoes FullScreenVoidMinimumA. Most sizes come from the saved fields, while some
        /// heights, font sizes and margins are set to fixed values. It ends by restoring the side
        /// list and buttons.
        /// </summary>
        private void FullScreenVoidResetO()
        {
            BelowMedia.Height = BelowMediaHeight;
            BelowMedia.Margin = new Thickness(2, 1, 2, 2);
            TimelineRow.Height = TimelineRowHeight;
            TimelineRow.VerticalAlignment = TimelineRowVerticalAlignment;

            TotalTimeGrid.Width = TotalTimeGridWidth;
            TotalTimeGrid.Height = 60;

            RemainingTimeTextBlock.Height = RemainingTimeTextBlockHeight;
            RemainingTimeTextBlock.FontSize = 20;
            RemainingTimeTextBlock.Margin = new Thickness(0, 2, 0, 0);
            TotalTimeTextBlock.Height = TotalTimeTextBlockHeight;
            TotalTimeTextBlock.FontSize = 20;
            TotalTimeTextBlock.Margin = new Thickness(0, 0, 0, 0);

            CurrentTimeTextBlock.Height = CurrentTimeTextBlockHeight;
            CurrentTimeTextBlock.Padding = CurrentTimeTextBlockPadding;
            CurrentTimeTextBlock.Margin = CurrentTimeTextBlockMargin;
            PlayPercentageGrid.Margin = new Thickness(0, 0, 0, 0);
            PlayPercentageTextBackground.Margin = new Thickness(0, 1, 0, 0);
            // The percentage background is widened to 100 when the estimated "≈" position replaces
            // the percentage, using the same test as MediaPositionTextVoid.
            if (SpeedAtFileNameCutFrom >= TimeSpan.Zero && SpeedAtFileNameSpeed > 0 && mmkk.Length > 1000)
            {
                PlayPercentageTextBackground.Width = 100;
            }
            else
            {
                PlayPercentageTextBackground.Width = 72;
            }

            CutMarker.Height = CutMarkerHeight;
            PositionSlider2.Height = PositionSlider2Height;
            SliderTickBarCanvas.Height = SliderTickBarCanvasHeight;
            PreviewSliderO.Height = PreviewSliderOHeight;
            PreviewGridForFullScr.Height = PreviewGridForFullScrHeight;
            UpSliderDownSliderSeparatorLine.Margin = UpSliderDownSliderSeparatorLineMargin;
            JumpCustomForFullScreenText1.FontSize = JumpCustomFullScr1FontSize;
            JumpCustomForFullScreenText2.FontSize = JumpCustomFullScr2FontSize;
            JumpCustomForFullScreenText1.Padding = JumpCustomFullScr1Padding;
            JumpCustomForFullScreenText2.Padding = JumpCustomFullScr2Padding;
            BooClaGrid.Margin = new Thickness(0, 29, 0, 0);
            for (int i = 0; i < vooo.BooClaList.Count; i++)
            {
                vooo.BooClaList[i].BooHeight = 20;
                vooo.BooClaList[i].BooFontSize = 14;
            }
            FullScreenBottomBoxEtcButtons.Visibility = Visibility.Collapsed;
            FullScreenBottomBoxVisibility.Visibility = Visibility.Collapsed;
            FullScrVolumeMenu.Visibility = Visibility.Collapsed;
            vooo.SpeedUsageTipVisibleBind = Visibility.Visible;
            r333Row2TwoRowsRoot.Visibility = Visibility.Visible;
            CutMarker.Visibility = Visibility.Visible;
            r333CloseButton.Visibility = Visibility.Visible;
            FullScreenSubVoidC_Reset();
        }
        /// <summary>
        /// Flips the double-click full-screen setting that
        /// ButtonMediaScreenClick_MouseLeftButtonDown checks.
        /// </summary>
        private void FullScreenDoubleClickToggleMenu_Click(object sender, RoutedEventArgs e)
        {
            if (FullScreenDoubleClickToggle.IsOn == true)
            {
                FullScreenDoubleClickToggle.IsOn = false;
            }
            else
            {
                FullScreenDoubleClickToggle.IsOn = true;
            }
        }
    }
}
