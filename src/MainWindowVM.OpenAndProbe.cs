/*
 * Opens a chosen file into the VLC player and classifies it as Video, Audio, Image or an
 * unresolved kind, using Windows shell properties, an ffprobe wrapper and the player's live state.
 * LoadSourceAndOpen drives the open: it resets state, calls the host's open and play routines,
 * re-checks kind and duration from the player when the probe result is doubtful, then either shows
 * the invalid-file panel or finishes loading and adds a segment. The probe methods share instance
 * fields as a cache and scratch area: FindOutInfoByProbeOnly fills KindCurrentKind and the
 * ffprobe* fields, and GetInfoAllOfCurrentVideo copies them into the Source* properties. A repeat
 * call for the same path returns early unless the "yy" loop flag forces a fresh probe.
 */
using GalaSoft.MvvmLight;
using LibVLCSharp.Shared;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using LibVLCSharp.WPF;

#pragma warning disable CS4014, CA1416, CS8600, CS8602, IDE1006, IDE0011, IDE0037, IDE0019, IDE0060

namespace SelvaTro
{
    sealed partial class MainWindowVM : ViewModelBase
    {
        /// <summary>
        /// Flags in this class are strings, with "" for off and "yy" for on. The finally block runs
        /// after every early return below, so OpeningStartedFile, LoadSourceIncludeOpenAndNoSegment
        /// and the slider maximum are reset even when the file is rejected at the first checks.
        /// </summary>
        public async Task LoadSourceAndOpen()
        {
            // The pending path is captured before the field is cleared on the next lines, so a
            // second call finds it empty and returns at once, while the finally block can still
            // compare segments against this path.
            string ssPath = LoadAndOpenSsPath;
            try
            {
                URLOpened = ""; OpeningErrorOccuredDoNotLoad = ""; CheckIfReturnAtVoid = "";
                LoadAndOpenSsPath = "";
                if (String.IsNullOrWhiteSpace(ssPath)) { return; }
                // The failed-path marker is reset only further down, after this check, so a path
                // that failed last time is refused until some other file gets past this line.
                if (ssPath == host.IfFileOpeningWasFailed) return;
                if (!File.Exists(ssPath))
                {
                    MessageVoidNotExistFile(ssPath, "Load Source And Open , File not exist", ""); return;
                }
                host.BooHistorySave();
                // Segments added during an earlier open are dropped before the new file is loaded.
                if (host.SegAddedAtOpening != "") { host.SegAddedAtOpening = ""; ProjectSegmentList.Clear(); }
                host.pathOfOpenedFile = ssPath;
                SourceFile = ssPath; await Task.Delay(20);
                host.IfOpenedDurTooSmall = ""; // reset
                host.IfFileOpeningWasFailed = ""; // reset
                host.OpenedFileIsInvalidTextGrid.Visibility = Visibility.Collapsed;
                OpeningStartedFile = "yy";
                host.ChapCount = 999;
                MediaPositionString = "00:00:00.000";
                PlayPercentageString = "0.0 %";
                MediaRemainingTimeString = "0:00:00";
                await host.MediaOpenVoid(ssPath);
                host.ResetSpeedStrAtPlayStart();
                await host.MediaPlayVoidO(ssPath);
                await Task.Delay(50);
                // An empty action at ApplicationIdle priority is waited on, so everything queued
                // on the dispatcher at higher priority, including property updates raised while
                // the player opened, has run before the kind and duration are read.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { })).Wait();
                // The kind is saved before the player re-check below may overwrite it; the
                // rejection test further down needs the original "-" to know the probe found
                // nothing.
                string KindFromProbe = KindCurrentVideo;
                // Example: a probed "Video" of 0.5 s, or any kind other than Video, Audio or Image
                // such as "-VorI", enters the player re-check; an "Image", or a "Video" of 10 s,
                // skips it.
                if ((SourceDuration <= TimeSpan.FromSeconds(1) && (KindCurrentVideo == "Video" || KindCurrentVideo == "Audio")) ||
                    KindCurrentVideo != "Video" && KindCurrentVideo != "Audio" && KindCurrentVideo != "Image")
                {
                    // shows duration to find out if media file.         
                    await Task.Delay(300);
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { })).Wait();
                    host.vlcGridO.Uid = host.mmkk.State.ToString();
                    // The player is given one more second when it is still opening, before its
                    // Length is read as the duration in milliseconds.
                    if (host.mmkk.State == VLCState.Opening) { await Task.Delay(1000); }
                    SourceDuration = TimeSpan.FromMilliseconds(host.mmkk.Length);
                    // Tracks at -1 mean none is selected. Video plus audio gives Video, video
                    // alone gives Image, audio alone gives Audio, neither gives KindUnknown, so a
                    // silent video file is classed Image here.
                    if (host.mmkk.VideoTrack >= 0) // when VVVVVV.MOV is only 1MB.
                    {
                        if (host.mmkk.AudioTrack >= 0) { KindCurrentVideo = "Video"; } else { KindCurrentVideo = "Image"; }
                    }
                    else if (host.mmkk.AudioTrack >= 0) { KindCurrentVideo = "Audio"; }
                    else { KindCurrentVideo = "KindUnknown"; }
                    if (KindCurrentVideo != "Audio")
                    {
                        // show width at mmkk events also, because this progrem's width sometimes shows 90000.
                        GetFrameWidthAndRateOfCurrentVideoVoid();
                        // Rounding is half away from zero: 29.97 fps becomes 30 and 23.5 becomes
                        // 24, while the float keeps the exact rate.
                        SourceFrameRate = (int)Math.Round(host.mmkk.Fps, MidpointRounding.AwayFromZero); // can't get rate from mmbb
                        SourceFrameRaFloat = host.mmkk.Fps; // can't get rate from mmbb
                    }
                }
                // Still one second or shorter after the re-check: playback is paused and the
                // shell's kind text decides whether the file is kept.
                if (SourceDuration <= TimeSpan.FromSeconds(1))
                {
                    if (host.mmkk.IsPlaying) { host.mmkk.SetPause(true); }
                    host.PreviewVisibilityHidden();
                    String KindMessage = ShellFile.FromFilePath(ssPath).Properties.System.KindText.Value;
                    // duration of svg and dng file is always 90000.
                    if (KindFromProbe == "-")
                    {
                        // The file is rejected only if all hold: the probe found nothing, then
                        // duration is not positive, width is not positive or the extension is not
                        // in the media list, then it is not Music with a positive duration, and
                        // not a Picture with positive width and height. Example: probe "-", shell
                        // Picture, 800 by 600 is kept.
                        if ((SourceDuration <= TimeSpan.FromSeconds(0) || SourceVideoWidth <= 0) || (ListDefinedExtensionMediaYesAll.All(c => !ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase))))
                        {
                            if ((KindMessage != "Music") || (SourceDuration <= TimeSpan.FromSeconds(0)))
                            { 
                                if ((KindMessage != "Picture") || (SourceVideoWidth <= 0 || SourceVideoHeight <= 0))
                                { 
                                    messageVoidItIsNotMediaFileRoot(ssPath, ".");
                                    return;
                                }
                            }
                        }
                    }
                    // A short file that survived the checks is marked so later code can tell it
                    // apart from a normal open.
                    host.IfOpenedDurTooSmall = "yy";
                }
                // The open fails if the error flag was raised while opening, or the player has
                // already Ended on media of at least 10000 ms, that is 10 seconds.
                if (OpeningErrorOccuredDoNotLoad == "yy" || (host.mmkk.State == VLCState.Ended && host.mmkk.Length >= 10000))
                {
                    String ssEvent = "From event"; if (OpeningErrorOccuredDoNotLoad != "yy") { ssEvent = "From Ended"; host.IfFileOpeningWasFailed = host.pathOfOpenedFile; host.pathOfOpenedFile = ""; }
                    FileIsInvalidTextBlockVoid(SsFailedToProcessA + "\nLoad Error , " + ssEvent, ssPath); return;
                }
                // Stops here if any step above recorded this open as failed.
                if (host.IfFileOpeningWasFailed != "") return;
                if (host.pathOfOpenedFile == "") { MessageBoxMaOKOnly("Failed to open . Something is wrong .", ""); return; }
                await host.MediaOpenAfterVoid();
                // The second player is opened only for media longer than one second.
                if (host.mmkk.Length > 1000) { await host.mmbbOpenVoid(ssPath); }
                // A segment is added unless one was already added during this open or the caller
                // asked for an open without a segment.
                if (host.SegAddedAtOpening == "" && LoadSourceIncludeOpenAndNoSegment == "") AddNewSegAfterOpeningFile(ssPath, TimeSpan.FromSeconds(-11), TimeSpan.FromSeconds(-11), "yy", "");
                host.SegmentPrevNextButtonTextReset(); host.SegmentCountOfCommented_TextVoid(); return;
            }
            catch (Exception ex)
            {
                // An exception raised after the error flag is set produces no message box.
                if (OpeningErrorOccuredDoNotLoad != "yy") host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Load Source And Open");
            }
            finally
            {
                OpeningStartedFile = ""; LoadSourceIncludeOpenAndNoSegment = "";
                if (EventWhenEndedStringA == "Few sec") { EventWhenEndedStringA = "EventFailed"; }
                // For images the segment selection is dropped and the player paused after a short
                // delay, so a still picture does not stay in playing state.
                if (KindCurrentVideo == "Image") { SelectedSegment = null; await Task.Delay(50); if (host.mmkk.IsPlaying) { host.mmkk.SetPause(true); } }
                // When playback already Ended and the newest segment belongs to this file, that
                // segment is removed, with host.UndoNotToAdd held at "yy" only for the duration of
                // the removal.
                if (host.mmkk.State == VLCState.Ended && ProjectSegmentList.Count > 0 && ProjectSegmentList[ProjectSegmentList.Count - 1].SourceFile == ssPath)
                {
                    // no need .ToString(); at ProjectSegmentList[ProjectSegmentList.Count - 1].SourceFile 
                    host.UndoNotToAdd = "yy"; ProjectSegmentList.RemoveAt(ProjectSegmentList.Count - 1); host.UndoNotToAdd = "";
                }
                host.PositionSlider2.Value = 0;
                // Failed opens and non-gif images get a zero duration and a fixed 60000 slider
                // range; otherwise the range is the duration in milliseconds, e.g. 90.5 s gives
                // 90500.
                if (host.pathOfOpenedFile == "" || (KindCurrentVideo == "Image" && (!ssPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))))
                {
                    SourceDuration = TimeSpan.Zero;
                    host.PositionSlider2.Maximum = 60000;
                }
                else { host.PositionSlider2.Maximum = SourceDuration.TotalMilliseconds; }
            }
        }

        /// <summary>
        /// Shows the invalid-file panel with message ssA and file name ssB, hides the manual text
        /// and the time tooltip, then waits for the host's band removal to run on the dispatcher
        /// before returning.
        /// </summary>
        public void FileIsInvalidTextBlockVoid(String ssA, String ssB)
        {
            host.TextBlockButtonCut.Text = "Cut"; host.OpenedFileIsInvalidTextBlockA.Text = ssA; host.OpenedFileIsInvalidTextBlockB.Text = ssB;
            host.MainScreenManualTextBlock.Visibility = Visibility.Collapsed; host.OpenedFileIsInvalidTextGrid.Visibility = Visibility.Visible;
            TitleVoidB(""); host.floatingTipForTimeSliderRoot.IsOpen = false;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { host.VlcBandsRemoveVoid(); })).Wait();
        }

        /// <summary>
        /// Clears the opened path and records ssPath as failed, which is the marker
        /// LoadSourceAndOpen checks on its next call; all UI changes run through the dispatcher and
        /// are waited on, so the panel is shown before this method returns.
        /// </summary>
        public void messageVoidItIsNotMediaFileRoot(String ssPath, String FromWhere)
        {
            try
            {
                host.pathOfOpenedFile = ""; host.IfFileOpeningWasFailed = ssPath;
                Boolean BooIsSeekable = host.mmbb.IsSeekable;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    BookmarkTickBarClearVoid();
                    host.PreviewVisibilityHidden();
                    SelectedSegment = null; MediaRemainingTimeString = "0:00:00"; host.TotalTimeTextBlock.Text = "0:00:00";
                    string ssFileName = Path.GetFileName(ssPath);
                    // Long names are cut to 211 characters plus "~~~" plus the extension: a
                    // 300-character name ending ".mp4" becomes 218 characters.
                    if (ssFileName.Length > 233) ssFileName = ssFileName.Substring(0, 211) + "~~~" + Path.GetExtension(ssFileName);

                    FileIsInvalidTextBlockVoid("Could not open . It may not be a media file ." + FromWhere, ssFileName);
                    return;
                })).Wait();
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, ");
            }
        }

        /// <summary>
        /// Pairs with VlcVisibleNo, which hides the video view and remembers whether the music
        /// image grid was shown; this restores both in that case, otherwise shows the manual text
        /// for a non-seekable player, or else the video view.
        /// </summary>
        public void VlcVisibleYes()
        {
            if (IfAudioImageWasVisible == "yy")
            {
                IfAudioImageWasVisible = ""; host.ImageMusicGrid.Visibility = Visibility.Visible; host.vlcVieww.Visibility = Visibility.Visible;
                return;
            }
            if (!host.mmkk.IsSeekable) { MainManualVoidVisible(); return; }
            host.vlcVieww.Visibility = Visibility.Visible;
        }

        public void VlcVisibleNo()
        {
            host.vlcVieww.Visibility = Visibility.Hidden; host.OpenedFileIsInvalidTextGrid.Visibility = Visibility.Collapsed;
            if (host.ImageMusicGrid.Visibility == Visibility.Visible)
            {
                IfAudioImageWasVisible = "yy"; host.ImageMusicGrid.Visibility = Visibility.Collapsed;
            }
        }

        public void MainManualVoidVisible() { host.MainScreenManualTextBlock.Visibility = Visibility.Visible; host.floatingTipForTimeSliderRoot.IsOpen = false; }
        public void MainManualVoidIfNotSeekableVisible()
        {
            if (!host.mmkk.IsSeekable) { MainManualVoidVisible(); }
        }

        /// <summary>
        /// A missing file reports 0, the same as an empty file.
        /// </summary>
        internal static long GetFileSize(string FilePath)
        {
            return File.Exists(FilePath) ? (long)new FileInfo(FilePath).Length : 0;
        }

        /// <summary>
        /// Returns "yy" for a media file and "" otherwise, trying cheap shell properties first and
        /// ffprobe last. Video or Music with a positive shell duration, or any Picture except .ico,
        /// is accepted; Document kind or an extension in the excluded list is refused before
        /// probing.
        /// </summary>
        public string FindOutIfMediaFile(string ssPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ssPath) || !File.Exists(ssPath)) { return ""; }
                ulong? ullDuration = ShellFile.FromFilePath(ssPath).Properties.System.Media.Duration.Value;
                var KindMessage = ShellFile.FromFilePath(ssPath).Properties.System.KindText.Value;
                // A null shell duration compares as false here, so the kind alone does not accept
                // the file.
                if (ullDuration > 0 && (KindMessage == "Video" || KindMessage == "Music")) { return "yy"; }
                if (KindMessage == "Picture" && !ssPath.EndsWith(".ico", StringComparison.OrdinalIgnoreCase)) { return "yy"; }
                if (KindMessage == "Document" || ListDefinedExtensionMediaNoUsedA.Contains(Path.GetExtension(ssPath).ToLowerInvariant())) { return ""; }
                // SourceInfo is a shared field, so this probe replaces whatever the last probe
                // left in it.
                SourceInfo = ffprobe.GetInfos(ssPath);
                if (SourceInfo.Streams.Length == 0) { return ""; }
                // With two or more streams, a positive probed duration decides: e.g. an audio and
                // a video stream of 5 s return "yy", the same streams with zero duration return
                // "".
                if (SourceInfo.Streams.Length >= 2) { if (SourceInfo.Duration > TimeSpan.FromSeconds(0)) { return "yy"; } return ""; }
                if (!ListDefinedExtensionMediaNoUsedA.Contains(Path.GetExtension(ssPath).ToLowerInvariant())) { return "yy"; }
                if (SourceInfo.Duration > TimeSpan.FromSeconds(1)) { return "yy"; }
                return "";
            }
            catch
            {
                host.MessageCatchVoid_A("Catch, Find Out If Media File");
                return "";
            }
        }

        /// <summary>
        /// Marks width, height and frame rate with one shared value whenever the kind cannot be
        /// determined.
        /// </summary>
        void ffprobeWidthVoidIfKindIsNull()
        {
            ffprobeVideoWidthInt = 99991; ffprobeVideoHeightInt = 99991; ffprobeFrameRateInt = 99991;
        }

        /// <summary>
        /// Classifies a path using the shell's Video or Music kind when it reports a duration, and
        /// ffprobe otherwise. Results are cached by path in KindCurrentPath and KindCurrentKind;
        /// IfFromForLoop "yy" forces a fresh run.
        /// </summary>
        public string FindOutAudioOrVideo(string ssPath, string IfFromForLoop)
        {
            if (KindCurrentPath == ssPath && IfFromForLoop != "yy") { return KindCurrentKind; }
            // Scratch fields are cleared first, so a failed probe cannot leave values from the
            // previous path.
            KindCurrentPath = ssPath; KindCurrentKind = "-"; ffprobeDurationDouble = 0; ffprobeVideoWidthInt = 0; ffprobeVideoHeightInt = 0; ffprobeFrameRateInt = 0;
            ffprobeCodecLong = ""; ffprobeCodecShort = ""; ffprobeStartTime = TimeSpan.FromSeconds(0);
            try
            {
                if (string.IsNullOrWhiteSpace(ssPath) || !File.Exists(ssPath) && !ssPath.Contains("/"))
                {
                    // Every failure path sets the same large duration and the width marker, here
                    // and in the fallback and catch below.
                    ffprobeDurationDouble = 85536001000; ffprobeWidthVoidIfKindIsNull(); return "-"; // max
                }
                // 1.MP4.pdf File>Properties>Details>System.Media.Duration  is "" not 1, Duration is 0
                ulong? ullDuration = null;
                // Paths containing "/" and .ogg files skip the shell lookup and go straight to
                // ffprobe.
                if (!ssPath.Contains("/") && (new[] { ".ogg" }).All(c => !ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
                { ullDuration = ShellFile.FromFilePath(ssPath).Properties.System.Media.Duration.Value; }
                if (ullDuration.HasValue)
                {
                    if (ShellFile.FromFilePath(ssPath).Properties.System.KindText.Value == "Video")
                    {               
                        uint ulWidth = ShellFile.FromFilePath(ssPath).Properties.System.Video.FrameWidth.Value ?? 0;
                        ffprobeVideoWidthInt = (int)ulWidth;
                        uint ulHeight = ShellFile.FromFilePath(ssPath).Properties.System.Video.FrameHeight.Value ?? 0;
                        ffprobeVideoHeightInt = (int)ulHeight;
                        ffprobeFrameRateInt = GetFrameRateOnly(ssPath);
                        // Only positive width and height make it Video from shell data; otherwise
                        // ffprobe decides and resets the width fields just set. The "yy" flag is
                        // needed because KindCurrentPath already equals ssPath, which would make
                        // the probe return from its cache.
                        if (ulWidth > 0 && ulHeight > 0) { KindCurrentKind = "Video"; }
                        else { FindOutInfoByProbeOnly(ssPath, "yy", ""); }
                    }
                    else
                    {
                        if (ShellFile.FromFilePath(ssPath).Properties.System.KindText.Value == "Music") { KindCurrentKind = "Audio"; }
                        else { FindOutInfoByProbeOnly(ssPath, "yy", ""); }
                    }
                    host.apiDurToTimeSpanVoidA(ullDuration);
                }
                else
                {
                    FindOutInfoByProbeOnly(ssPath, "yy", ""); 
                    if (KindCurrentKind == "-")
                    {
                        ffprobeDurationDouble = 85536001000; // max
                        ffprobeWidthVoidIfKindIsNull();
                    }
                }
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Find Out Audio Or Video");
                ffprobeDurationDouble = 85536001000; ffprobeWidthVoidIfKindIsNull();
            }
            return KindCurrentKind;
        }

        /// <summary>
        /// Fills the Source* properties for one path, cached by its own key,
        /// ProbeSourceFileSsPathPrevious. It always forces a fresh FindOutInfoByProbeOnly with
        /// display ratio parsing, then copies the probe fields across; a blank or missing local
        /// path leaves the zeroed defaults and kind "-".
        /// </summary>
        public void GetInfoAllOfCurrentVideo(string ssPath, string IfFromForLoop)
        {
            if (ProbeSourceFileSsPathPrevious == ssPath && IfFromForLoop != "yy") { return; }
            ProbeSourceFileSsPathPrevious = ssPath;
            KindCurrentVideo = "-"; SourceDuration = TimeSpan.Zero; SourceVideoWidth = 0; SourceVideoHeight = 0; SourceFrameRate = 0; SourceFrameRaFloat = 0;
            SourceDisplayRatioW = 0; SourceDisplayRatioH = 0; SourceCodecLong = ""; SourceCodecShort = ""; SourceStartTimeV = TimeSpan.Zero;

            try
            {
                if (string.IsNullOrWhiteSpace(ssPath) || !File.Exists(ssPath) && !ssPath.Contains("/")) { return; }
                FindOutInfoByProbeOnly(ssPath, "yy", "yy");
                KindCurrentVideo = KindCurrentKind;
                // The probe duration is read as milliseconds.
                SourceDuration = TimeSpan.FromMilliseconds(ffprobeDurationDouble);
                SourceVideoWidth = ffprobeVideoWidthInt;
                SourceVideoHeight = ffprobeVideoHeightInt;
                SourceFrameRate = ffprobeFrameRateInt;
                SourceFrameRaFloat = ffprobeFrameRaFloat;
                SourceCodecLong = ffprobeCodecLong;
                SourceCodecShort = ffprobeCodecShort;
                SourceStartTimeV = ffprobeStartTime;
                // When the next-file mode starts with "Box", the current file list entry is marked
                // as probed.
                if (host.MediaEndedIfPlayNextFile.StartsWith("Box") && host.listViewFile.Items.Count > 0)
                {
                    int iCurr = FindCurrIndexOfFileList();
                    if (iCurr >= 0) { (host.listViewFile.Items[iCurr] as ListViewClass).ListViewClassIfProbeDone = "yy"; }
                }
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Get Info All Of Current Video");
            }
        }

        void FFprobeGetInfoTempWidthNull() { ffprobeVideoWidthInt = 0; ffprobeVideoHeightInt = 0; ffprobeFrameRateInt = 0; ffprobeFrameRaFloat = 0; }
        /// <summary>
        /// The first helper clears only picture fields; the second also clears the duration.
        /// </summary>
        void FFprobeGetInfoTempAllNull() { FFprobeGetInfoTempWidthNull(); ffprobeDurationDouble = 0; }

        /// <summary>
        /// Classifies by ffprobe alone. KindCurrentKind ends as "-" when nothing matched,
        /// "Error_Probe_Null", "Image", "Video", "Audio", "-Vid_?", "-VorI", or a catch marker.
        /// Dimensions and codec come from stream 0, or from stream 1 when stream 0 has no width, as
        /// in a file whose audio stream comes first.
        /// </summary>
        public void FindOutInfoByProbeOnly(string ssPath, string IfFromForLoop, string IfDisRatio)
        {
            if (KindCurrentPath == ssPath && IfFromForLoop != "yy") { return; }
            KindCurrentPath = ssPath; KindCurrentKind = "-"; ffprobeDurationDouble = 0; FFprobeGetInfoTempWidthNull();
            ffprobeCodecLong = ""; ffprobeCodecShort = ""; ffprobeStartTime = TimeSpan.FromSeconds(0); AudioAlbumPictureExist = "";
            // Paths containing "/" skip the existence check and are handed to ffprobe as they are.
            if (string.IsNullOrWhiteSpace(ssPath) || !File.Exists(ssPath) && !ssPath.Contains("/")) { return; }
            try
            {
                TempFileOpenProbeIfNull = "";
                SourceInfo = ffprobe.GetInfos(ssPath);
                if (SourceInfo == null || SourceInfo.Streams == null)
                {
                    TempFileOpenProbeIfNull = "Error_Probe_Null  " + ssPath;
                    KindCurrentKind = "Error_Probe_Null";
                    return;
                }
                int iSourceAudioVideoLength = SourceInfo.Streams.Length;
                if (iSourceAudioVideoLength <= 0) { return; }
                ffprobeDurationDouble = SourceInfo.DurDouble;
                TimeSpan ssDuration = SourceInfo.Duration;
                int ffprobeWidth = SourceInfo.Streams[0].Width;
                ffprobeCodecLong = SourceInfo.Streams[0].CodecLongName;
                ffprobeCodecShort = SourceInfo.Streams[0].CodecName;
                ffprobeStartTime = SourceInfo.Streams[0].StartTime;
                if (ffprobeWidth > 0)
                {
                    ffprobeVideoWidthInt = ffprobeWidth; ffprobeVideoHeightInt = SourceInfo.Streams[0].Height; ffprobeFrameRaFloat = SourceInfo.Streams[0].FrameRate;
                }
                else if (ffprobeWidth <= 0 && iSourceAudioVideoLength >= 2 && SourceInfo.Streams[1].Width > 0)
                {
                    ffprobeVideoWidthInt = SourceInfo.Streams[1].Width; ffprobeVideoHeightInt = SourceInfo.Streams[1].Height; ffprobeFrameRaFloat = SourceInfo.Streams[1].FrameRate;
                    ffprobeCodecLong = SourceInfo.Streams[1].CodecLongName;
                    ffprobeCodecShort = SourceInfo.Streams[1].CodecName;
                    ffprobeStartTime = SourceInfo.Streams[1].StartTime;
                }
                ffprobeFrameRateInt = (int)Math.Round(ffprobeFrameRaFloat, MidpointRounding.AwayFromZero); // for image, = 25
                if (IfDisRatio == "yy")
                {
                    // Ratios are "W:H" text, e.g. "16:9" gives 16 and 9; stream 1 is tried when
                    // stream 0 has none, and a non-positive part leaves the properties unchanged.
                    string ssDisplayRatio = SourceInfo.Streams[0].DisplayRatio;
                    if (ssDisplayRatio == "" && iSourceAudioVideoLength >= 2) { ssDisplayRatio = SourceInfo.Streams[1].DisplayRatio; }
                    if (ssDisplayRatio != "")
                    {
                        String[] ssDisplyArr = ssDisplayRatio.Split(':');
                        if (Int32.TryParse(ssDisplyArr[0], out int ssRatioW) && Int32.TryParse(ssDisplyArr[1], out int ssRatioH))
                        {
                            if (ssRatioW > 0 && ssRatioH > 0) { SourceDisplayRatioW = ssRatioW; SourceDisplayRatioH = ssRatioH; }
                        }
                    }
                }
                // "yy" needs an audio first stream plus an mjpeg second stream; an audio file with
                // one stream gets "nn", and audio with a non-mjpeg second stream keeps "".
                if (SourceInfo.Streams[0].CodecType.Equals("audio", StringComparison.OrdinalIgnoreCase) && iSourceAudioVideoLength >= 2)
                {
                    if (SourceInfo.Streams[1].CodecName.Equals("mjpeg", StringComparison.OrdinalIgnoreCase)) AudioAlbumPictureExist = "yy";
                }
                else AudioAlbumPictureExist = "nn";
                // A lone subtitle, text or ansi stream, or amr_wb outside the audio extensions,
                // leaves the kind at "-".
                if (iSourceAudioVideoLength == 1 && SourceInfo.Streams[0].CodecType == "subtitle") return;
                if (iSourceAudioVideoLength == 1 && SourceInfo.Streams[0].CodecName == "text") return;
                if (iSourceAudioVideoLength == 1 && SourceInfo.Streams[0].CodecName == "ansi") return;
                if (SourceInfo.Streams[0].CodecName == "amr_wb" && (ListDefinedForExtensionAudioList.All(c => !ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)))) return;
                // No positive duration: a picture stream makes it Image, otherwise it stays "-".
                if (ssDuration <= TimeSpan.FromSeconds(0))
                {
                    if (ffprobeWidth <= 0) { return; }
                    KindCurrentKind = "Image"; return;
                }
                // This program windows-api mmkk.Length >= 30, width > 0 does not work in 2.0313.svg. This program duration = 0:00:00 and it is image. 2023/09/26
                if (iSourceAudioVideoLength == 1 && SourceInfo.Streams[0].CodecName == "gif" && ffprobeWidth > 0)
                {
                    KindCurrentKind = "Image"; return;
                }
                string ssKindText = "";
                if (!ssPath.Contains("/")) ssKindText = ShellFile.FromFilePath(ssPath).Properties.System.KindText.Value;
                // Two or more streams, unless the shell says Music: Video if either of the first
                // two streams has width, else "-Vid_?".
                if (iSourceAudioVideoLength >= 2 && ssKindText != "Music")
                {
                    // yes 0:00:09.927000 01:42.447000 , no 0:00:00 & 0:00:00.040000 , 000:00:59.071000 for jpg & mp3 & dtskill & gif.mov
                    if (ffprobeWidth > 0) { KindCurrentKind = "Video"; return; }
                    if (SourceInfo.Streams[1].Width > 0) { KindCurrentKind = "Video"; return; }
                    KindCurrentKind = "-Vid_?"; return;
                }
                // Stream 0 has no width here: audio counts only if longer than one second, named
                // "_Audio_only" or with an audio extension; anything else has its duration and
                // codec cleared and stays "-".
                if (ffprobeWidth <= 0)
                {
                    // width should be 0 for audio.
                    if (SourceInfo.Streams[0].CodecType == "audio")
                    {
                        // ogg file duration is zero when opening by ffmpeg , but vlc can open it and audio can be played by speakers, also it is not file error.   
                        if (ssDuration > TimeSpan.FromSeconds(1) || ssPath.Contains("_Audio_only") || ListDefinedForExtensionAudioList.Any(c => ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
                        {
                            //dur is not > 0 ms, isoball-2-turboback- -1.mp3 width is 0,,,, matroska-test-files-master_09_vp9.webm is too big file, 1.9G -na-
                            KindCurrentKind = "Audio"; ffprobeCodecLong = SourceInfo.Streams[0].CodecLongName; ffprobeCodecShort = SourceInfo.Streams[0].CodecName;
                            FFprobeGetInfoTempWidthNull(); return;
                        }
                    }
                    ffprobeDurationDouble = 0; ffprobeCodecLong = ""; ffprobeCodecShort = "";
                    FFprobeGetInfoTempWidthNull(); return;
                }
                // it is not a file error and duration is > 0 at Audio, mp3, aac., It is also not file error for a 0.04s ogg.  for gif width is 640 , fps is the same as screen FPS
                if (ssDuration > TimeSpan.FromSeconds(1)) { KindCurrentKind = "Video"; return; }
                if (ssPath.Contains("_Video_only")) { KindCurrentKind = "Video"; return; }
                if (ListDefinedForExtensionVideoList.Any(c => ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase))) { KindCurrentKind = "Video"; return; }
                if (ListDefinedForExtensionImageList.Any(c => ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase))) { KindCurrentKind = "Image"; return; }
                KindCurrentKind = "-VorI";
            }
            catch (Exception ex) // Image caused errors in this line. SharpGLTF Model .glb and .gltf crashed this program in this line.
            {
                KindCurrentKind = "CatchError_FindOut_InfoBy_Probe_Only";
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Find Out Info By Probe Only");
            }
        }

        /// <summary>
        /// Takes the shell frame rate through the host's formatter and falls back to ffprobe when
        /// the result is not between 1 and 999, using stream 0's rate or stream 1's when stream 0
        /// has none; it replaces the shared SourceInfo.
        /// </summary>
        public int GetFrameRateOnly(String ssPath)
        {
            // Doesn't work in A_New_Lucy_s_Luck_3Dialogue_HD_4.API.mp4 & matroska-test-files-master_01_resolution_change.webm
            int iFrameRate = 0; uint? ulFrameRate = ShellFile.FromFilePath(ssPath).Properties.System.Video.FrameRate.Value;
            if (ulFrameRate != null)
            {
                iFrameRate = host.FormatIntDividedThousandForSort(ulFrameRate.ToString()); 
            }
            if (iFrameRate <= 0 || iFrameRate >= 1000)
            {
                // short format, and duration - A_New_Lucy_s_Luck_3Dialogue_HD_4.API.mp4
                SourceInfo = ffprobe.GetInfos(ssPath);
                // With no streams the shell value is returned unchanged, even if 0 or 1000 and
                // above.
                if (SourceInfo.Streams.Length == 0) { return iFrameRate; }
                float ffprobeFloatFrameRa = SourceInfo.Streams[0].FrameRate;
                if (ffprobeFloatFrameRa <= 0 && SourceInfo.Streams.Length >= 2) { ffprobeFloatFrameRa = SourceInfo.Streams[1].FrameRate; }
                iFrameRate = (int)Math.Round(ffprobeFloatFrameRa, MidpointRounding.AwayFromZero);
            }
            return iFrameRate;
        }

        /// <summary>
        /// Returns "" for kinds outside the listed five, compared ignoring case; otherwise the long
        /// codec name of stream 0, or of stream 1 when stream 0 has no width and the kind is not
        /// Audio.
        /// </summary>
        public string GetCodecLongNameOnly(String ssPath, String ssKind)
        {
            if (!(new[] { "Image", "Audio", "Video", "-Vid_?", "-VorI" }).Any(c => ssKind.Equals(c, StringComparison.OrdinalIgnoreCase))) { return ""; }
            SourceInfo = ffprobe.GetInfos(ssPath);
            int iSourceAudioVideoLength = SourceInfo.Streams.Length;
            if (iSourceAudioVideoLength <= 0) { return ""; }
            // The long name is a local that hides the field of the same name, so only the short
            // name and start time fields are updated by this method.
            string ffprobeCodecLong = SourceInfo.Streams[0].CodecLongName; ffprobeCodecShort = SourceInfo.Streams[0].CodecName; ffprobeStartTime = SourceInfo.Streams[0].StartTime;
            if (SourceInfo.Streams[0].Width <= 0 && iSourceAudioVideoLength >= 2 && ssKind != "Audio")
            {
                if (SourceInfo.Streams[1].Width > 0)
                {
                    ffprobeCodecLong = SourceInfo.Streams[1].CodecLongName; ffprobeCodecShort = SourceInfo.Streams[1].CodecName; ffprobeStartTime = SourceInfo.Streams[1].StartTime;
                }
                else { ffprobeCodecLong = ""; ffprobeCodecShort = ""; ffprobeStartTime = TimeSpan.FromSeconds(98); }
            }
            return ffprobeCodecLong;
        }
    }
}
