/*
 * Opens text typed into the URL panel, either as a local file or as network media played through
 * LibVLC, and resets the window's state for the new source. OpenURLSetString stores the arguments
 * in OpenURL fields, and OpenURLVoid reads and then clears them, so the two must run in that
 * order. OpenURLVoid validates the path, resets state, starts playback, loads source info, and
 * sets up the paused preview player mmbb, bookmarks and a first segment. On error it falls back
 * through OpenURLCancelVoid. UrlJobsToDo_TextChanged acts on job strings placed in
 * vooo.UrlJobString.
 */
using LibVLCSharp.Shared;
using MahApps.Metro.Controls;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Path = System.IO.Path;
namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Takes the first line of the text box, trimmed and with quotes removed; for example,
        /// "\"C:\v.mp4\"" becomes C:\v.mp4. An existing file is loaded, text with "/" and no spaces
        /// is opened as a URL, and anything else just closes the panel.
        /// </summary>
        private async void OpenURLWindowButtonOpen_Click(object sender, RoutedEventArgs e)
        {
            string ssPath1 = OpenURLWindowTextBox.Text.Split("\n")[0];
            ssPath1 = ssPath1.Trim();
            ssPath1 = ssPath1.Replace("\"", "");
            if (File.Exists(ssPath1))
            {
                await vooo.LoadAndOpenSetString(ssPath1);
                // ThreadNewAwait returns the open's task, so this await waits for the open to
                // finish.
                await ThreadNewAwait(vooo.LoadSourceAndOpen());
            }
            else if (ssPath1.Contains("/") && !ssPath1.Contains(" "))
            {
                await OpenURLSetString(ssPath1, "yy", "", -1);
                await ThreadNewAwait(OpenURLVoid());
            }
            else
            {
                PreviewNoJobs();
                CenterRootGridVoidCollapsed();
                OpenURLWindowRoot.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Clears the opened path and the URL flag and hides the panel. If mmkk is seekable, the
        /// normal video view is restored; otherwise the video view is collapsed and the manual is
        /// shown.
        /// </summary>
        private void OpenURLCancelVoid()
        {
            pathOfOpenedFile = "";
            vooo.URLOpened = "";
            OpenURLWindowRoot.Visibility = Visibility.Hidden;
            if (mmkk.IsSeekable)
            {
                VisibilityOfAllForOpenVideo();  // Visibility Of All For Open Video
            }
            else
            {
                vlcVieww.Visibility = Visibility.Collapsed;
                VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Visible;
                vooo.MainManualVoidVisible();
            }
        }

        private void OpenURLWindowButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            PreviewNoJobs();
            CenterRootGridVoidCollapsed();
            OpenURLWindowRoot.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The previous media is disposed before the new one plays. The returned task is already
        /// complete, so awaiting it doesn't wait for playback to start.
        /// </summary>
        private Task URLPlayVoid(string urlPath)
        {
            if (mmkk.Media != null) { mmkk.Media.Dispose(); }
            using (var media = new Media(libVLC, urlPath, FromType.FromLocation))
            {
                mmkk.Play(media);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Stores the arguments for the next OpenURLVoid call. An ifNewSeg of "nn" stops the first
        /// segment from being added, and a fromWhere of "Box" keeps the auto-play mode.
        /// </summary>
        public Task OpenURLSetString(string urlPath, string ifNewSeg, string fromWhere, int fileListIndex)
        {
            OpenURLSsPath = urlPath;
            OpenURLSsIfNewSeg = ifNewSeg;
            OpenURLSsFromWhere = fromWhere;
            OpenURLSsFileListIndex = fileListIndex;
            return Task.CompletedTask;
        }

        public async Task OpenURLVoid()
        {
            OpeningStartedURL = "yy";
            string urlPath = OpenURLSsPath; string ssIfNewSeg = OpenURLSsIfNewSeg; string fromWhere = OpenURLSsFromWhere; int fileListIndex = OpenURLSsFileListIndex;
            // The fields are cleared as soon as they are read, so a later call can't reuse stale
            // arguments.
            OpenURLSsPath = ""; OpenURLSsIfNewSeg = ""; OpenURLSsFromWhere = ""; OpenURLSsFileListIndex = 0;
            try
            {
                urlPath = urlPath.Trim();
                if (new string[] { ".csv", ".ini", ".lnk", ".text", ".txt", ".url", ".zip" }.Any(new Func<string, bool>((c) => urlPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
                    || string.IsNullOrWhiteSpace(Path.GetExtension(urlPath)) || !urlPath.Contains("/"))
                {
                    MainWindowVM.MessageBoxMaOKAndCliStatic("Failed to open . It seems the URL is not valid .\n\n\"\"" + urlPath + "\"\""
                        , "Open URL Void , URL not valid");
                    return;
                }
                // The bookmark history is saved before pathOfOpenedFile is replaced with the URL.
                BooHistorySave();
                pathOfOpenedFile = urlPath;
                vooo.URLOpened = "yy";
                IfFileOpeningWasFailed = "";
                vooo.OpeningErrorOccuredDoNotLoad = "";
                SegmentPlayLoopResetVoid();
                ResetSpeedStrAtPlayStart();
                VisibilityOfAllForOpenVideo();
                OpenedFileIsInvalidTextGrid.Visibility = Visibility.Hidden;
                IfMakeNewSegURL = "yy";
                if (ssIfNewSeg == "nn") { IfMakeNewSegURL = ""; }
                if (fromWhere != "Box") { MediaEndedIfPlayNextFile = ""; }
                DDDurationAB = TimeSpan.Zero;
                // Source info is zeroed first, so values from the previous file don't remain if
                // loading the URL fails.
                vooo.SourceVideoWidth = 0; vooo.SourceVideoHeight = 0; vooo.SourceCodecLong = ""; vooo.SourceCodecShort = ""; vooo.SourceStartTimeV = TimeSpan.Zero;
                await URLPlayVoid(urlPath);
                vooo.LoadSourceFile(urlPath);
                TextBlockButtonCut.Text = "Cannot cut if the file is on the Internet";
                DDDurationAB = vooo.SourceDuration;
                TotalTimeTextVoid(vooo.SourceDuration);
                Jump1FButtonTextBlock.Text = $"1F" + Environment.NewLine + $"{vooo.SourceFrameRate}";
                if (vooo.SourceVideoWidth > 0 && vooo.KindCurrentVideo == "Video")
                {
                    PreviewSetWidthHeightVoid(vooo.PreviewSizeCurrentWidth, vooo.PreviewSizeCurrentHeight);
                }
                else { SliderPreviewGridB.Width = 1; SliderPreviewGridB.Height = 1; PreviewBorderO.Width = 1; PreviewBorderO.Height = 1; }
                // The preview runs only when previews are enabled, the duration is over one
                // second, and the path contains "/". The second player starts paused.
                if (vooo.PreviewSizeSettingString != "NoPreview" && vooo.SourceDuration > TimeSpan.FromSeconds(1) && pathOfOpenedFile.Contains("/"))
                {
                    PreviewVisibilityVisible();
                    if (mmbb.Media != null) { mmbb.Media.Dispose(); }
                    pathOfOpenedFile = pathOfOpenedFile.Replace("\"", "");
                    using (Media media2 = new(libVLC, new Uri(pathOfOpenedFile)))
                    {
                        media2.AddOption(":start-paused");
                        mmbb.Play(media2);
                    }
                }
                else { PreviewVisibilityHidden(); }
                SliderBookmarkResetFull();
                SliderTickBarVoid();
                // If this URL is in the bookmark history, its saved entry is restored.
                int bIndex = BooHistoryPath.IndexOf(pathOfOpenedFile);
                if (bIndex >= 0) { BooHistoryOpen(bIndex); }
                ImageMusicGrid.Visibility = Visibility.Hidden;
                if (vooo.KindCurrentVideo == "Audio" || pathOfOpenedFile.Contains("_Audio_only"))
                {
                    ImageMusicGrid.Visibility = Visibility.Visible;
                }
                // A first segment is added only when IfMakeNewSegURL is still "yy", meaning the
                // caller did not pass "nn".
                if (IfMakeNewSegURL == "yy") { vooo.AddNewSegAfterOpeningFile(vooo.SourceFile, TimeSpan.FromSeconds(-11), TimeSpan.FromSeconds(-11), "yy", ""); }
                SegmentCountOfCommented_TextVoid();
            }
            catch (Exception ex)
            {
                OpenURLCancelVoid();
                CatchVoidEx("\n\n\"\"" + urlPath + "\"\"\n\n" + ex.ToString(), "Catch, OpenURLWindow ButtonOpen Click --1");
            }
            finally
            {
                OpeningStartedURL = "";
                CenterRootGridVoidCollapsed();
                OpenURLWindowRoot.Visibility = Visibility.Hidden;
                // The slider maximum is set from mmkk.Length only while the URL is still open;
                // OpenURLCancelVoid clears that flag on error.
                PositionSlider2.Value = 0; if (vooo.URLOpened == "yy") { PositionSlider2.Maximum = mmkk.Length; }
                // If playback has already ended and the last segment belongs to this URL, that
                // segment is removed while UndoNotToAdd holds "yy".
                if (mmkk.State == VLCState.Ended && vooo.ProjectSegmentList.Count > 0
                    && vooo.ProjectSegmentList[^1].SourceFile == urlPath)
                { UndoNotToAdd = "yy"; vooo.ProjectSegmentList.RemoveAt(vooo.ProjectSegmentList.Count - 1); UndoNotToAdd = ""; }
            }
        }

        /// <summary>
        /// An empty job string does nothing. For "OpenErrorA", the string is cleared first so a
        /// later text change doesn't handle it again; then the tip is closed, the invalid-file
        /// message is shown and the media is closed.
        /// </summary>
        private void UrlJobsToDo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (vooo.UrlJobString == "")
                {
                }
                else if (vooo.UrlJobString == "OpenErrorA")
                {
                    vooo.UrlJobString = ""; floatingTipForTimeSliderRoot.IsOpen = false;
                    vooo.FileIsInvalidTextBlockVoid(vooo.SsFailedToProcessA, vooo.SourceFile);
                    MediaCloseCommonVoid();
                    return;
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Url Jobs To Do");
            }
        }
    }
}
