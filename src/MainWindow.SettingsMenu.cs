/*
 * Handles the main window's settings menu and a right-click diagnostics entry. The right-click
 * handler checks which letter key is held and then either shows a diagnostic text through
 * vooo.MessageBoxMaOKAndClip or does a small action, such as toggling a view, pausing, or opening
 * a file. Most menu handlers flip a MahApps ToggleSwitch or set a menu header's text; the
 * hardware-decode handlers also set both players, mmkk and mmbb. CurrentTimeInfoVoid builds one
 * report from the cut-range boxes and the mmkk player's time, length, frame rate and picture
 * statistics, then shows it or copies it.
 */
using MahApps.Metro.Controls;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Process = System.Diagnostics.Process;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Key dispatch runs in two chains. The first chain (H, D, S, T) has no return, so after
        /// its message the handler goes on to the path check and the second chain. The second chain
        /// runs only when a usable path is open and neither Control alone nor Shift alone is held.
        /// Any exception in any branch ends in CatchVoidEx.
        /// </summary>
        private async void PreviewSizeSettingMenuItemRoot_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // H shows a help text that lists the letter keys this handler reacts to.
                if (Keyboard.IsKeyDown(Key.H))
                {
                    vooo.MessageBoxMaOKAndClip($" \nA = api result info  \nB = mmkk info  \nD = Memory Clear ...  \nE = Error message for only me  ...  \nF = probeChapterMeta  \n \nI = Thumbnail image , VideoWidth  \n \n \nL = Selected Index ,   \nM = Play Or Pause  \nO = Open File Dialog Only -- All open-related task will not be excuted \nP = Probe result info \nS = Info at Source Null Void :: mmkk.~~~  Duration , SourcePath , Media Ended IfPlay NextFile , \nT = Temp Use \n \nU = Undo related info \nV = ButtonMediaScreenClick.Visibility  \nW = ButtonMediaScreenClick.Visibility toggle  \nX = vlcVieww.Visibility toggle  \nZ = CheckIfSegmentFilesDiverse   \n \n \n \n \n", "");
                }
                else if (Keyboard.IsKeyDown(Key.D))
                {
                    // Integer division turns bytes into whole megabytes before collection, e.g.
                    // 157,286,400 bytes / 1024 / 1024 = 150.
                    long DPM = Process.GetCurrentProcess().PagedMemorySize64 / 1024 / 1024;

                    // Collect, wait for finalizers, then collect again, so objects released by
                    // finalizers in the first pass are reclaimed by the second before the new size
                    // is read.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();

                    MainWindowVM ss = this.vooo;
                    // Shows the paged memory size before and after the forced collections side by
                    // side.
                    ss.MessageBoxMaOKAndClip($"PreMemory MB={DPM} " +
                               $"\nPagedMemorySize64={Process.GetCurrentProcess().PagedMemorySize64 / 1024 / 1024}", "");
                }
                else if (Keyboard.IsKeyDown(Key.S))
                {
                    MainWindowVM ss = this.vooo;
                    // S dumps source paths, player time, length and state, slider range, file-kind
                    // flags, culture and process figures in one message; mmkk.Length and mmkk.Time
                    // are milliseconds, so they are turned into TimeSpan values for display.
                    ss.MessageBoxMaOKAndClip($"vooo.SourceFile={vooo.SourceFile} " +
                               $"\npathOfOpenedFile={pathOfOpenedFile} \n" +
                               $"\nmmkk.Duration={TimeSpan.FromMilliseconds(this.mmkk.Length)} " +
                               $"\nDDDurationAB={DDDurationAB} " +
                               $"\nvooo.SourceDuration={vooo.SourceDuration} \n" +
                               $"\nmmkk.Time={TimeSpan.FromMilliseconds(this.mmkk.Time)} " +
                               $"\nmmkk.State={mmkk.State} " +
                               $"\nmmkk.IsSeekable={mmkk.IsSeekable} \n" +
                               $"\nvlcVieww={vlcVieww.Visibility} \n" +
                               $"\nMedia Ended IfPlay NextFile ={MediaEndedIfPlayNextFile} " +
                               $"\nEvent When Ended StringA ={vooo.EventWhenEndedStringA} \n" +
                               $"\nUrlJobString={vooo.UrlJobString} " +
                               $"\n\nPosition Slider2.Value ={TimeSpan.FromMilliseconds(PositionSlider2.Value)}= " +
                               $"\nPosition Slider2.Maxi mum ={TimeSpan.FromMilliseconds(PositionSlider2.Maximum)}= " +
                               $"\n\nKindCurrentVideo={vooo.KindCurrentVideo}     " +
                               $"KindCurrentKind={vooo.KindCurrentKind}= " +
                               $"\nTempFileOpenProbeIfNull={vooo.TempFileOpenProbeIfNull}= " +
                               $"\nIfFileOpeningWasFailed={IfFileOpeningWasFailed}= " +
                               $"\n\nIfOpenedDurTooSmall={IfOpenedDurTooSmall}= " +
                               $"\nmmkk.State={vlcGridO.Uid} \n" +
                               $"\nCurrent Culture={CultureInfo.CurrentCulture.EnglishName}= " +
                               $"\nInstalled UI Culture={CultureInfo.InstalledUICulture.EnglishName}= \n" +
                               $"\nThreads Count={Process.GetCurrentProcess().Threads.Count}= " +
                               $"\nnPagedMemorySize64 MB={Process.GetCurrentProcess().PagedMemorySize64 / 1024 / 1024}= \n\n"
                               , "");
                }
                else if (Keyboard.IsKeyDown(Key.T))
                {
                    MainWindowVM ss = this.vooo;
                    // T prints the pending auto-play value held in ssTempForAutoPlay.
                    ss.MessageBoxMaOKAndClip($" " +
                               $"\nWidth== \n" +
                               $"\nssToPlay ={ssTempForAutoPlay}= \n" +
                               $"\n" +
                               $" \n\n"
                               , "");

                }
                // Guard for the second chain: a blank path always stops here. A path that is not
                // an existing file passes only when vooo.URLOpened is "yy".
                string ssPath = this.pathOfOpenedFile;
                if (string.IsNullOrWhiteSpace(ssPath) || (!File.Exists(ssPath) && this.vooo.URLOpened != "yy"))
                {
                    return;
                }
                // This matches Control alone, because ModifierKeys must equal Keys.Control
                // exactly; Control with Shift still reaches the key chain.
                if ((Control.ModifierKeys == Keys.Control))
                {
                    vooo.MessageBoxMaOKAndClip("","");
                    return;
                }
                // Shift alone skips every key action below. Any other modifier state, including
                // none, enters the chain.
                if ((Control.ModifierKeys != Keys.Shift))
                {
                    // A reads Windows Shell properties of the open file, so it is skipped when
                    // vooo.URLOpened is "yy".
                    if (Keyboard.IsKeyDown(Key.A) && vooo.URLOpened != "yy")
                    {
                        // Each property read creates its own ShellFile from the same path.
                        string ssKindString = ShellFile.FromFilePath(ssPath).Properties.System.KindText.Value;
                        TimeSpan TimeApi = TimeSpan.Zero;
                        // System.Media.Duration is in 100-nanosecond units; dividing by 10000
                        // gives milliseconds, e.g. 600,000,000 / 10000 = 60,000 ms = 00:01:00. A
                        // missing value leaves TimeApi at zero.
                        ulong? lu = ShellFile.FromFilePath(ssPath).Properties.System.Media.Duration.Value;
                        if (lu.HasValue)
                            TimeApi = TimeSpan.FromMilliseconds((long)lu.Value / 10000);

                        // -1 marks a stream number or frame count that the shell did not provide.
                        int IstreamNumber = -1;
                        int IframeCount = -1;
                        string StreamName = ShellFile.FromFilePath(ssPath).Properties.System.Video.StreamName.Value;

                        ushort? sss = ShellFile.FromFilePath(ssPath).Properties.System.Video.StreamNumber.Value;
                        uint? sssArt = ShellFile.FromFilePath(ssPath).Properties.System.Media.FrameCount.Value;
                        if (sss.HasValue)
                            IstreamNumber = sss.Value;
                        if (sssArt.HasValue)
                            IframeCount = (int)sssArt.Value;

                        // The ?? 0 means a missing width, height or frame rate is printed as 0
                        // rather than left empty.
                        uint? frameWidth = ShellFile.FromFilePath(ssPath)
                                                .Properties.System.Video.FrameWidth.Value ?? 0;
                        uint? frameHeight = ShellFile.FromFilePath(ssPath)
                                                 .Properties.System.Video.FrameHeight.Value ?? 0;
                        uint? frameRate = ShellFile.FromFilePath(ssPath)
                                               .Properties.System.Video.FrameRate.Value ?? 0;

                        MainWindowVM ss = this.vooo;
                        ss.MessageBoxMaOKAndClip($"api System.KindText={ssKindString} " +
                                   $"\napi Media.Duration={TimeApi} " +
                                   $"\nMedia.FrameCount={IframeCount} " +
                                   $"\n" +
                                   $"\nVideo.StreamName={StreamName} " +
                                   $"\nVideo.StreamNumber={IstreamNumber} " +
                                   $"\n" +
                                   $"\nVideo.Width={frameWidth} " +
                                   $"\nVideo.Height={frameHeight} " +
                                   $"\nVideo.FrameRate={frameRate} "
                                   , "");
                        // Returns after A so no other key branch runs in the same click.
                        return;
                    }
                    if (Keyboard.IsKeyDown(Key.B))
                    {
                        MainWindowVM ss = this.vooo;
                        // B reports player state from mmkk and libVLC. Tracks[0] throws when the
                        // media has no tracks, which sends control to the outer catch instead of
                        // showing this message.
                        ss.MessageBoxMaOKAndClip($"deleteThisChapCount={ChapCount}= \n" +
                                $"mmkk.Chapter Count={mmkk.ChapterCount}= \n" +
                                $"mmkk.SpuCount={mmkk.SpuCount}= " +
                                $"\n" +
                                $"\nlibVLC.Clock={TimeSpan.FromMicroseconds(libVLC.Clock)}\n\n" +
                                $"mmkk.Fps={mmkk.Fps}  " +
                                $"\nMedia.Mrl={DecodeUrlString(mmkk.Media.Mrl)}\n" +
                                $"mmkk.AspectRatio={mmkk.AspectRatio ?? "NullString"} " +
                                $"\nSourceDisplayRatioW={vooo.SourceDisplayRatioW}       " +
                                $"SourceDisplayRatioH={vooo.SourceDisplayRatioH}=\n" +
                                $"\nmedia.Tracks.Length={this.mmkk.Media.Tracks.Length}= " +
                                $"\nTracks[0].TrackType={this.mmkk.Media.Tracks[0].TrackType}= " +
                                $"\nmmkk.VideoTrack ID ={this.mmkk.VideoTrack}  " +
                                $"\nmmkk.AudioTrack ID ={this.mmkk.AudioTrack}\n" +
                                $"\nStatistics-DemuxCorrupted={this.mmkk.Media.Statistics.DemuxCorrupted}= " +
                                $"\nlibVLC.LastLibVLCError={libVLC.LastLibVLCError ?? "NullString"}= \n"
                                , "");
                    }
                    else if (Keyboard.IsKeyDown(Key.C))
                    {
                    }
                    else if (Keyboard.IsKeyDown(Key.E))
                    {
                        // E shows the stored error text, or a fixed note when it is empty, and
                        // then clears it, so each stored message is shown once.
                        string ssTextBox = vooo.MeStringForErrorMessage;
                        if (ssTextBox == "")
                            ssTextBox = "String is blank";
                        vooo.MessageBoxMaOKAndClip(ssTextBox?? "", "");
                        vooo.MeStringForErrorMessage = "";
                    }
                    else if (Keyboard.IsKeyDown(Key.F))
                    {
                        // F writes the file's metadata, chapters included, to a fixed text file in
                        // the documents folder and then shows that file.
                        string ssMetaPath = System.IO.Path.Combine(this.FolderMyDocumentsKLVC, "ffMetaDataChapterMyOwn.txt");

                        string ssA = $"Chapter7788MetaData";
                        // The argument string gives the input with -i, asks for the ffmetadata
                        // output format with -f, and uses -y to overwrite the previous output; a
                        // tag word comes before the arguments.
                        string ssTaskNameStr = ssA + $" -i \"{ssPath}\" -f ffmetadata -y \"{ssMetaPath}\"";
                        // Awaited so the file read below starts only after the task returns. If
                        // the output file does not exist, ReadAllText throws and the outer catch
                        // handles it.
                        await vooo.TaskFFmpegCut("", 1, "", ssTaskNameStr);


                        vooo.MessageBoxMaOKAndClip($"{ssPath}" + $"\n\n{File.ReadAllText(ssMetaPath)}"
                                    , "");
                    }
                    else if (Keyboard.IsKeyDown(Key.G))
                    {
                    }
                    else if (Keyboard.IsKeyDown(Key.I))
                    {
                        if(this.vooo.ProjectSegmentList.Count <= 0)
                            return;
                        MainWindowVM ss = this.vooo;
                        ss.MessageBoxMaOKAndClip($"ProjectSegmentList[0].SegmentFrameWidth=" +
                              $"{this.vooo.ProjectSegmentList[0].SegmentFrameWidth}=  " +
                              $"\nProjectSegmentList[0].SegmentFrameRate={this.vooo.ProjectSegmentList[0].SegmentFrameRate}"
                                    ,"");
                    }
                    else if (Keyboard.IsKeyDown(Key.L))
                    {
                        MainWindowVM ss = this.vooo;
                        // SelectedIndex is -1 when nothing in the list box is selected.
                        int selectedIndex = this.listBox.SelectedIndex;
                        ss.MessageBoxMaOKAndClip($"selectedIndex={selectedIndex}=",
                                      "");
                    }
                    else if (Keyboard.IsKeyDown(Key.M))
                    {
                        // M passes an empty string as the caller tag to the play/pause routine.
                        MediaPlayOrPauseVoid("");
                    }
                    else if (Keyboard.IsKeyDown(Key.O))
                    {
                        // O pauses the player before the modal dialog opens, so playback does not
                        // run on behind it.
                        mmkk.SetPause(true);
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        // ShowDialog returns bool?; the check against true treats both cancel
                        // (false) and null as no choice.
                        if (openFileDialog.ShowDialog() != true)
                            return;
                        // Opens the chosen file through MediaPlayVoidO, the open path the help
                        // text marks as skipping the other open-related tasks.
                        await MediaPlayVoidO(openFileDialog.FileName);
                    }
                    else if (Keyboard.IsKeyDown(Key.P))
                    {
                        // P probes the open path and stores the result in vooo.SourceInfo, so it
                        // replaces the stored source info as well as reporting the stream count.
                        FfprobeUtil A1 = new FfprobeUtil();
                        vooo.SourceInfo = A1.GetInfos(ssPath);
                        string ssterrr = $"Streams.Length={vooo.SourceInfo.Streams.Length}";
                        vooo.MessageBoxMaOKAndClip(ssterrr,"");

                    }
                    else if (Keyboard.IsKeyDown(Key.U))
                    {
                        MainWindowVM ss = this.vooo;
                        // U reports the sizes of the undo and redo stores kept in the view model
                        // and in this window.
                        ss.MessageBoxMaOKAndClip($"UndoStackSize={vooo.UndoStackSize} {"\n"}" +
                               $"RedoStackSize={vooo.RedoStackSize} {"\n"} {"\n"}" +
                               $"UndoListO={UndoListO.Count} {"\n"}" +
                               $"RedoListO={RedoListO.Count} {"\n"}" +
                               $"{"\n"}BooUndoListCount={BooUndoCurTime.Count} {"\n"}" +
                               $"BooRedoCurTime={BooRedoCurTime.Count}" +
                               $"{"\n"}"
                               , "");
                    }
                    else if (Keyboard.IsKeyDown(Key.V))
                    {
                        MainWindowVM ss = this.vooo;
                        ss.MessageBoxMaOKAndClip($"vlcVieww.Visibility={vlcVieww.Visibility} " +
                              $"\nButtonMediaScreenClick={ButtonMediaScreenClick.Visibility}"
                                , "");
                    }
                    else if (Keyboard.IsKeyDown(Key.W))
                    {
                        // W toggles between Visible and Hidden. Hidden keeps the control's layout
                        // space, unlike Collapsed.
                        if (ButtonMediaScreenClick.Visibility == Visibility.Visible)
                        {
                            ButtonMediaScreenClick.Visibility = Visibility.Hidden;
                        }
                        else
                            ButtonMediaScreenClick.Visibility = Visibility.Visible;

                    }
                    else if (Keyboard.IsKeyDown(Key.X))
                    {
                        // X toggles the video view the same way, also keeping its layout space
                        // while hidden.
                        if (vlcVieww.Visibility == Visibility.Visible)
                        {
                            vlcVieww.Visibility = Visibility.Hidden;
                        }
                        else
                            vlcVieww.Visibility = Visibility.Visible;

                    }
                    else if (Keyboard.IsKeyDown(Key.Y))
                    {
                        // Y ends the handler with no action.
                        return;
                    }
                    else if (Keyboard.IsKeyDown(Key.Z))
                    {
                        MainWindowVM ss = this.vooo;
                        // Z shows the view model's CheckIfSegmentFilesDiverse value.
                        ss.MessageBoxMaOKAndClip($"CheckIfSegmentFilesDiverse=" +
                              $"{vooo.CheckIfSegmentFilesDiverse}=" +
                              $""
                              , "");
                    }
                }
            }
            catch (Exception EEoo)
            {
                // Passes the full exception text, stack included, with a heading that names this
                // handler as the source.
                CatchVoidEx("\n\n" + EEoo.ToString(), "Catch, At void for Experiment");
            }
        }
        private void SettingsButton_Open_Explorer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the program's own documents folder in the file explorer.
            vooo.openExplorerVoidFolder(this.FolderMyDocumentsKLVC);
        }

        /// <summary>
        /// Menu-item counterpart of the file-naming switch: it flips IsOn and leaves any effect to
        /// the switch's own handling.
        /// </summary>
        private void FileNamingToggleMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(ToggleFileNaming.IsOn)
            {
                ToggleFileNaming.IsOn = false;
                return;
            }
            ToggleFileNaming.IsOn = true;
        }
        /// <summary>
        /// Applies the switch to both players only after the window is loaded. While
        /// WindowLoadCompleted is "" or "FinishA", changes to IsOn do not touch the players.
        /// </summary>
        private void ToggleHardwareDecode_Toggled(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.WindowLoadCompleted == "" || this.WindowLoadCompleted == "FinishA")
                return;
            if (this.ToggleHardwareDecode.IsOn)
            {
                // mmkk and mmbb are always kept at the same setting.
                this.mmkk.EnableHardwareDecoding = true;
                this.mmbb.EnableHardwareDecoding = true;
                return;
            }
            this.mmkk.EnableHardwareDecoding = false;
            this.mmbb.EnableHardwareDecoding = false;
        }
        /// <summary>
        /// Flips the switch and also sets both players directly, so the menu path works without the
        /// load-state check in ToggleHardwareDecode_Toggled.
        /// </summary>
        private void HardwareDecodeMenu_Click(object sender, RoutedEventArgs e)
        {
            if (this.ToggleHardwareDecode.IsOn)
            {
                this.ToggleHardwareDecode.IsOn = false;
                this.mmkk.EnableHardwareDecoding = false;
                this.mmbb.EnableHardwareDecoding = false;
                return;
            }
            this.ToggleHardwareDecode.IsOn = true;
            this.mmkk.EnableHardwareDecoding = true;
            this.mmbb.EnableHardwareDecoding = true;
        }
        private void HardwareDecodeUsageTip_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Explains the hardware decoding option to the user.
            vooo.MessageBoxMaOKAndClip($"Enable to utilize the dedicated hardware (like the GPU) for video decoding instead of the CPU .\n" +
                                     $"\n" +
                                     $"CPU encoding is more compatible , flexible , and consistent , but slower , more resource-intensive , and more prone to bottlenecking .\n" +
                                     $"\n" +
                                     $"GPU encoding improves overall system performance , leading to smoother playback and reduced lag , especially for high-definition videos .","");
        }
        /// <summary>
        /// Flips the play-after-drag switch from its menu item.
        /// </summary>
        private void PlayAfterDragToggleMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (TogglePlayAfterDrag.IsOn)
            {
                TogglePlayAfterDrag.IsOn = false;
                return;
            }
            TogglePlayAfterDrag.IsOn = true;
        }
        /// <summary>
        /// Flips the auto-play-next switch from its menu item.
        /// </summary>
        private void AutoPlayNextToggleMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ToggleAutoPlayNext.IsOn)
            {
                ToggleAutoPlayNext.IsOn = false;
                return;
            }
            ToggleAutoPlayNext.IsOn = true;
        }

        /// <summary>
        /// Each of the four subtitle items only sets the menu header text, and that text is where
        /// the chosen subtitle import mode is held.
        /// </summary>
        private void SubtitleOpenSetItem_1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SubtitleOpenSetMenuHeader.Text = "Import as bookmarks";
        }
        private void SubtitleOpenSetItem_2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SubtitleOpenSetMenuHeader.Text = "Import as segments";
        }
        private void SubtitleOpenSetItem_3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SubtitleOpenSetMenuHeader.Text = "Import as both";
        }
        private void SubtitleOpenSetItem_4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SubtitleOpenSetMenuHeader.Text = "Do nothing";
        }
        private void SubtitleOpenSetUsageTip_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The default and maximum come from the live input box, so the tip always matches its
            // current limits.
            vooo.MessageBoxMaOKAndClip($"A program restart is required to apply the modification .\n\nIt may not work in some cases .\n" +
                                       $"\nDefault value = {this.SubtitleOpenSetInputBox.DefaultValue}" +
                                       $"\nMaximum value = {this.SubtitleOpenSetInputBox.Maximum}" ,"");
        }
        private void SubtitleOpenSetInputBox_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        /// <summary>
        /// The five chapter items work the same way and record the chosen chapter-import mode as
        /// the header text.
        /// </summary>
        private void ChapterEmbeddedSetItem_1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ChapterEmbeddedSetMenuHeader.Text = "Show the window";
        }
        private void ChapterEmbeddedSetItem_2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ChapterEmbeddedSetMenuHeader.Text = "Import as bookmarks";
        }
        private void ChapterEmbeddedSetItem_3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ChapterEmbeddedSetMenuHeader.Text = "Import as segments";
        }
        private void ChapterEmbeddedSetItem_4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ChapterEmbeddedSetMenuHeader.Text = "Import as both";
        }
        private void ChapterEmbeddedSetItem_5_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ChapterEmbeddedSetMenuHeader.Text = "Do nothing";
        }
        private void ToggleChapterTitleDisplay_Toggled(object sender, RoutedEventArgs e)
        {
            // The chapter-title flag is stored as "yy" when on and as an empty string when off.
            if (ToggleChapterTitleDisplay.IsOn)
                ChapTitleShowOn = "yy";
            else
                ChapTitleShowOn = "";
        }
        private void CurrentTimeInfoMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // "MessageWin" makes CurrentTimeInfoVoid show the report in a message.
            this.CurrentTimeInfoVoid("MessageWin");
        }
        private void CurrentTimeInfoCopy_Click(object sender, RoutedEventArgs e)
        {
            // "Copy" makes CurrentTimeInfoVoid put the same report on the clipboard.
            this.CurrentTimeInfoVoid("Copy");
        }
        /// <summary>
        /// Any fromWhere other than "MessageWin" or "Copy" builds the report but shows and copies
        /// nothing. Any exception while building it is caught, and then no report appears.
        /// </summary>
        private void CurrentTimeInfoVoid(string fromWhere)
        {
            try
            {
                TimeSpan StartT;
                // If parsing fails, TryParse sets StartT to TimeSpan.Zero, so a bad start box
                // counts as zero; the same holds for EndT below.
                TimeSpan.TryParse(this.TimeInputBoxStart.Value.ToString(), out StartT);
                TimeSpan EndT;
                TimeSpan.TryParse(this.TimeInputBoxEnd.Value.ToString(), out EndT);

                string ssB = $"  ::  ";

                // The cut length is End minus Start and can be negative if the start box is later
                // than the end box.
                string ssP0 = $"CutTo - CutFrom" + ssB + TimeSS_DayY_F0or3(EndT - StartT) + "\n\n";
                // These zero values are the fallback texts shown when the media is one second long
                // or shorter.
                string ssP1 = TimeSpan.Zero.ToString();
                string ssP2 = "0";
                string ssP3 = "0";
                string ssP4 = TimeSpan.Zero.ToString();
                string ssP5 = "0 %";
                string ssP6 = TimeSpan.Zero.ToString();
                string ssP7 = "0";
                string ssP8 = "0";

                // Length is in milliseconds, so live figures are used only for media longer than
                // one second.
                if (mmkk.Length > 1000)
                {
                    this.MmkkTimeMaxVoid();
                    float ssFps = mmkk.Fps;
                    // When the player reports no usable frame rate (1 or less), the source frame
                    // rate from the view model is used instead.
                    if (ssFps <= 1)
                        ssFps = (float)(vooo.SourceFrameRaFloat);
                    // Frame index = floor(seconds × fps), e.g. Time 12,345 ms at 25 fps gives
                    // floor(12.345 × 25) = floor(308.625) = 308. The total frame count below uses
                    // Length the same way.
                    ssP2 = Math.Floor(mmkk.Time / 1000f * ssFps) + "";
                    ssP3 = Math.Floor(mmkk.Length / 1000f * ssFps) + "";

                    ssP1 = TimeSS_DayY_F0or3(TimeSpan.FromMilliseconds(mmkk.Time));
                    ssP4 = TimeSS_DayY_F0or3(TimeSpan.FromMilliseconds(mmkk.Length - mmkk.Time));
                    // Decimal division avoids binary rounding before rounding to three places,
                    // away from zero. For example, 12,345 / 60,000 = 0.20575, which rounds to
                    // 0.206 and is shown as 20.6 %.
                    ssP5 = ((double)(100 * (Math.Round((decimal)mmkk.Time / (decimal)mmkk.Length, 3, MidpointRounding.AwayFromZero)))) + " %";
                    ssP6 = TimeSS_DayY_F0or3(TimeSpan.FromMilliseconds(mmkk.Length));
                    // Displayed and lost picture counts come from the current media's playback
                    // statistics.
                    ssP7 = mmkk.Media.Statistics.DisplayedPictures + "";
                    ssP8 = mmkk.Media.Statistics.LostPictures + "";
                }

                // Each part gets its label and line end here. The final string places the frame
                // position before the current time, so the order differs from the variable
                // numbering.
                ssP2 = "Current frame position" + ssB + ssP2 + " / " + ssP3 + Environment.NewLine;
                ssP1 = "Current time" + ssB + ssP1 + Environment.NewLine;
                ssP4 = "Remaining time" + ssB + ssP4 + Environment.NewLine;
                ssP5 = "% played" + ssB + ssP5 + Environment.NewLine;
                ssP6 = "Total time" + ssB + ssP6 + Environment.NewLine + Environment.NewLine;

                ssP7 = "Displayed Pictures" + ssB + ssP7 + Environment.NewLine;
                ssP8 = "Lost Pictures" + ssB + ssP8;

                string FinalString = "CutFrom" + ssB + TimeSS_DayY_F0or3(StartT) + Environment.NewLine +
                                     "CutTo" + ssB + TimeSS_DayY_F0or3(EndT) + Environment.NewLine +
                                     ssP0 +
                                     ssP2 + Environment.NewLine +
                                     ssP1 + ssP4 + ssP5 + ssP6 +
                                     ssP7 + ssP8;

                // The two mode checks are separate ifs, but a single fromWhere value can match at
                // most one of them.
                if (fromWhere == "MessageWin")
                    vooo.MessageBoxMaOKAndClip(FinalString, "");
                if (fromWhere == "Copy")
                {
                    try
                    {
                        // Clipboard.SetText can throw, for example when another process holds the
                        // clipboard. The inner catch handles that, so nothing is copied and no
                        // message appears.
                        System.Windows.Clipboard.SetText(FinalString);
                    }
                    catch (System.Exception E)
                    {
                        string s = E.Message;
                    }
                }
            }
            catch
            {
                ;
            }
        }
        /// <summary>
        /// Flips the add-segment-after-drag switch from its menu item.
        /// </summary>
        private void AddNewSegAfterDragToggleMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.ToggleAddNewSegmentAfterDrag.IsOn)
            {
                this.ToggleAddNewSegmentAfterDrag.IsOn = false;
                return;
            }
            this.ToggleAddNewSegmentAfterDrag.IsOn = true;
        }
        private void AddRandomSegMenu_Click(object sender, RoutedEventArgs e)
        {
            // Shows the random-segment panel near the bottom center of the video screen, together
            // with its integer input box.
            this.VideoScreenCenterBottomVoidVisible(AddRandomSegmentWindowRoot, AddRandomSegmentIntegerBox);
        }
    }
}
