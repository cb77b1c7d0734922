/*
 * Main-window view model that holds the open media's properties and the cut, segment and file-list
 * state. The window reads and writes this state directly. Keyboard commands are forwarded to the
 * MainWindow passed to the constructor. ffmpeg progress events drive the taskbar and a shared
 * MahApps progress dialog. The cancel handlers kill the worker processes and then choose which
 * hide method closes that dialog. Collection change events on the file list and segment list go
 * through UndoManager.PushFromEvent into AppendLog, which writes readable lines into the host's
 * undo and redo lists. Most yes/no state is kept as string flags, where "yy" means set.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SelvaTro.FFProbe;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Threading;
using TagLib;
using YaUnd;
using YaUnd.EventArgs;


namespace SelvaTro
{
    sealed partial class MainWindowVM : ViewModelBase
    {
        /// <summary>
        /// Set only by the MainWindow constructor. Almost every method here goes through it, so
        /// those methods need an instance built that way.
        /// </summary>
        readonly MainWindow host;

        /// <summary>
        /// Host is assigned before any handler is attached, so a progress or collection event
        /// raised right after construction already finds the window.
        /// </summary>
        public MainWindowVM(MainWindow mainWindow)
        {
            host = mainWindow;

            // Progress is pushed to the taskbar and the current progress dialog as ffmpeg reports
            // it.
            ffmpeg.Progress += Ffmpeg_Progress;

            // Keeps UndoStackSize and RedoStackSize in step with the undo manager's stacks.
            UndoManager.StackChanged += UndoManager_StackChanged;

            // Each list reports to the same recorder with its own tag, "File_list" or "Segment".
            // Those tags prefix every log line and let UndoClearThisList and AppendLog find that
            // list's entries.
            FileListOfClass.CollectionChanged += this.WatchCollectionChanges;
            ProjectSegmentList.CollectionChanged += this.WatchCollectionChangesSeg;
        }
        /// <summary>
        /// Builds an instance with no host, no progress hook and no collection watchers, so undo
        /// recording and dialog handling don't run on it.
        /// </summary>
        public MainWindowVM(PreviewSizeUserInput previewSizeUserInput){ }
        /// <summary>
        /// Also leaves host unassigned and no events attached. It only adjusts the default subtitle
        /// stay time.
        /// </summary>
        public MainWindowVM()
        {
            // Compares the culture's English name, so any Korean culture variant matches.
            if (CultureInfo.CurrentCulture.EnglishName.StartsWith("Korean") == true)
            {
                // Writes the backing field directly, so no PropertyChanged is raised for
                // SrtTimeDefaultValO here.
                srtTimeDefaultValA = 20;
            }
        }

        public readonly string SsFailedToProcessA = "Failed to process . Something is wrong .";
        public readonly string AudioCropNotPossible = "Unable to crop if it is an audio file . Only the video files are possible .";

        /// <summary>
        /// Choices offered when an opened file carries embedded chapters.
        /// </summary>
        public string[] ChapterEmbeddedAtOpeningStr { get; set; } = new string[] { "Show the window", "Import as bookmarks", "Import as segments", "Import as both", "Do nothing" };

        /// <summary>
        /// One ffmpeg wrapper per view model. Its Progress event and its cancel methods are what
        /// the handlers below use.
        /// </summary>
        readonly FfmpegUtil ffmpeg = new FfmpegUtil();
        readonly FfprobeUtil ffprobe = new FfprobeUtil();

        StringBuilder sbaa = new StringBuilder(1000);
        StringBuilder sbb = new StringBuilder(100);

        /// <summary>
        /// Receives progress as a fraction, where 1 is done. It mirrors that fraction to the
        /// taskbar and the open progress dialog.
        /// </summary>
        private void Ffmpeg_Progress(ProgressEventArgs obj)
        {
            double progress = obj.Progress;
            // Values outside 0 to 1 are dropped rather than clamped, so a bogus report leaves the
            // last shown value in place.
            if (progress < 0 || progress > 1)
            {
                return;
            }

            // Taskbar info belongs to the window's UI thread, so the write is sent to the
            // dispatcher at Background priority. Invoke waits for it, so this handler blocks until
            // the UI thread gets to it.
            Application.Current.Dispatcher.Invoke(() => host.TaskbarInfo.ProgressValue = progress, DispatcherPriority.Background);

            // The controller is null whenever no dialog is open, because every hide method clears
            // it. The null-conditional calls make late progress events harmless.
            progressDialogController?.SetProgress(progress);
            // Rounds the percentage for the title. For example, 0.456 becomes 45.6, which rounds
            // to 46 and shows as "46 %". Math.Round rounds halves to even, so 0.125 shows as "12
            // %".
            progressDialogController?.SetTitle($"{Math.Round((double)(progress * 100))} %{Environment.NewLine}");
        }

        /// <summary>
        /// The one dialog shared by cut, ffmpeg and probe work. Whoever opens it attaches a
        /// Canceled handler, and the matching hide method must detach that same handler.
        /// </summary>
        public MahApps.Metro.Controls.Dialogs.ProgressDialogController progressDialogController;

        /// <summary>
        /// Plain public fields with no change notification. Bindings to them won't refresh when
        /// they are reassigned.
        /// </summary>
        public MediaInfoY SourceInfo;
        public int SourceVideoWidth;
        public int SourceVideoHeight;
        public int SourceFrameRate;
        public float SourceFrameRaFloat;
        public TimeSpan SourceDuration = TimeSpan.Zero;
        public int SourceStreamLength;
        public int SourceDisplayRatioW;
        public int SourceDisplayRatioH;
        public string SourceCodecLong = "";
        public string SourceCodecShort = "";
        public TimeSpan SourceStartTimeV = TimeSpan.Zero;

        public double ffprobeDurationDouble;
        public int ffprobeVideoWidthInt;
        public int ffprobeVideoHeightInt;
        public int ffprobeFrameRateInt;
        public float ffprobeFrameRaFloat;
        public string ffprobeCodecLong = "";
        public string ffprobeCodecShort = "";
        public TimeSpan ffprobeStartTime = TimeSpan.Parse("00:01:38");

        public string ProbeTemporarilySsPathPrevious = "";
        public string ProbeSourceFileSsPathPrevious = "";
        public string SelectedSegReturnImmediately = "";
        public string SegmentSelectedFromA = "";
        public string SegmentSelectedFromB = "";
        public string TitleToBeModifiedLater = "";

        public double cutTime5;
        public double JumpButtonCustomToDouble3;
        public double AddSegmentToDouble1 = 1000;
        public double AddSegmentToDouble2 = 1000;

        public bool SystemTrayIconToggleBool;
        public TimeSpan ScreenShotTimeCustom1 = TimeSpan.Zero;
        public TimeSpan ScreenShotTimeCustom2 = TimeSpan.Zero;
        public bool BeepAfterCuttingBool = true;

        /// <summary>
        /// Plain fields like the ones above, so changes to them reach the UI only through code that
        /// reads them again.
        /// </summary>
        public int SRTSubCurrentValueStayTime = 30;
        public string SRTSubCurrentValueFontName = "";
        public string SRTSubCurrentValueFontColor = "";
        public string SRTSubCurrentValueFontSize = "";
        /// <summary>
        /// SpaceChar3 is the separator placed between the parts of every undo and redo log line
        /// built below.
        /// </summary>
        public string SpaceChar2 = "  ";
        public string SpaceChar3 = "   ";

        public string KindCurrentPath = "";
        public string KindCurrentKind = "";
        public string KindCurrentVideo = "";

        /// <summary>
        /// Backing field for SrtTimeDefaultValO. It is public, and a write straight to it skips the
        /// change notification the property raises.
        /// </summary>
        public int srtTimeDefaultValA = 30;
        /// <summary>
        /// Like the properties below, the setter returns early on an equal value, so
        /// PropertyChanged fires only on a real change and bindings aren't refreshed needlessly.
        /// </summary>
        public int SrtTimeDefaultValO
        {
            get { return srtTimeDefaultValA; }
            set
            {
                if (srtTimeDefaultValA == value)
                {
                    return;
                }
                srtTimeDefaultValA = value;
                RaisePropertyChanged(nameof(SrtTimeDefaultValO));
            }
        }

        /// <summary>
        /// Starts at a zero position in hours, minutes, seconds and milliseconds until playback
        /// updates it.
        /// </summary>
        string mediaPositionString = "00:00:00.000";
        public string MediaPositionString
        {
            get { return mediaPositionString; }
            set
            {
                if (mediaPositionString == value)
                {
                    return;
                }
                mediaPositionString = value;
                RaisePropertyChanged(nameof(MediaPositionString));
            }
        }

        /// <summary>
        /// Holds the played share as display text, starting at zero.
        /// </summary>
        string playPercentageString = "0.0 %";
        public string PlayPercentageString
        {
            get { return playPercentageString; }
            set
            {
                if (playPercentageString == value)
                {
                    return;
                }
                playPercentageString = value;
                RaisePropertyChanged(nameof(PlayPercentageString));
            }
        }

        string media2CurrentTimeString = "0:00:00.0";
        public string Media2CurrentTimeString
        {
            get { return media2CurrentTimeString; }
            set
            {
                if (media2CurrentTimeString == value)
                {
                    return;
                }
                media2CurrentTimeString = value;
                RaisePropertyChanged(nameof(Media2CurrentTimeString));
            }
        }

        string mediaRemainingTimeString = "0:00:00";
        public string MediaRemainingTimeString
        {
            get { return mediaRemainingTimeString; }
            set
            {
                if (mediaRemainingTimeString == value)
                {
                    return;
                }
                mediaRemainingTimeString = value;
                RaisePropertyChanged(nameof(MediaRemainingTimeString));
            }
        }

        string eventWhenEndedStringA = "";
        public string EventWhenEndedStringA
        {
            get { return eventWhenEndedStringA; }
            set
            {
                if (eventWhenEndedStringA == value)
                {
                    return;
                }
                eventWhenEndedStringA = value;
                RaisePropertyChanged(nameof(EventWhenEndedStringA));
            }
        }

        string urlJobString = "";
        public string UrlJobString
        {
            get { return urlJobString; }
            set
            {
                if (urlJobString == value)
                {
                    return;
                }
                urlJobString = value;
                RaisePropertyChanged(nameof(UrlJobString));
            }
        }

        string stringForLibVlcEventErrorMessage = "";
        public string StringForLibVlcEventErrorMessage
        {
            get { return stringForLibVlcEventErrorMessage; }
            set
            {
                if (stringForLibVlcEventErrorMessage == value)
                {
                    return;
                }
                stringForLibVlcEventErrorMessage = value;
                RaisePropertyChanged(nameof(StringForLibVlcEventErrorMessage));
            }
        }

        string meStringForErrorMessage = "";
        public string MeStringForErrorMessage
        {
            get { return meStringForErrorMessage; }
            set
            {
                if (meStringForErrorMessage == value)
                {
                    return;
                }
                meStringForErrorMessage = value;
                RaisePropertyChanged(nameof(MeStringForErrorMessage));
            }
        }

        /// <summary>
        /// Text for the undo popup. RedoPopupString below is its counterpart.
        /// </summary>
        string _undoPopupString = "";
        public string UndoPopupString
        {
            get { return _undoPopupString; }
            set
            {
                if (_undoPopupString == value)
                {
                    return;
                }
                _undoPopupString = value;
                RaisePropertyChanged(nameof(UndoPopupString));
            }
        }

        string _redoPopupString = "";
        public string RedoPopupString
        {
            get { return _redoPopupString; }
            set
            {
                if (_redoPopupString == value)
                {
                    return;
                }
                _redoPopupString = value;
                RaisePropertyChanged(nameof(RedoPopupString));
            }
        }

        /// <summary>
        /// Visible is the enum's zero value, so the tip counts as visible until something sets
        /// this.
        /// </summary>
        Visibility __SpeedUsageTipVisibleBind;
        public Visibility SpeedUsageTipVisibleBind
        {
            get { return __SpeedUsageTipVisibleBind; }
            set
            {
                if (__SpeedUsageTipVisibleBind == value)
                {
                    return;
                }
                __SpeedUsageTipVisibleBind = value;
                RaisePropertyChanged(nameof(SpeedUsageTipVisibleBind));
            }
        }


        #region --- KeyDownCommands ---
        /// <summary>
        /// The segment play loop is reset before toggling playback. A space typed in a text box stays text.
        /// </summary>
        public RelayCommand KeyPlayOrPause => new RelayCommand(() =>
        {
            // Runs before the toggle, so a paused or resumed segment loop doesn't keep repeating
            // from its old point.
            host.SegmentPlayLoopResetVoid();
            host.MediaPlayOrPauseVoid("");
        }, () => System.Windows.Input.Keyboard.FocusedElement is not System.Windows.Controls.Primitives.TextBoxBase);

        /// <summary>
        /// The "Key" argument tells the host that the reset came from the keyboard.
        /// </summary>
        public RelayCommand KeyFullScreenReset => new RelayCommand(() =>
        {
            host.FullScreenResetVoid("Key");
        });

        /// <summary>
        /// Each read of an expression-bodied command property builds a new RelayCommand. Bindings
        /// hold the instance they got, while code comparing instances sees a new one each time.
        /// Left and right arrows jump by the first custom amount; up and down use the second.
        /// </summary>
        public RelayCommand KeyArrowRight => new RelayCommand(() =>
        {
            host.JumpButtonCustomVoidLeft(JumpButtonCustomToDouble1);

        });
        public RelayCommand KeyArrowLeft => new RelayCommand(() =>
        {
            host.JumpButtonCustomVoidRight(JumpButtonCustomToDouble1);
        });
        /// <summary>
        /// Up and down use the second custom jump amount, so two step sizes are available from the
        /// keyboard.
        /// </summary>
        public RelayCommand KeyArrowUp => new RelayCommand(() =>
        {
            host.JumpButtonCustomVoidLeft(JumpButtonCustomToDouble2);

        });
        public RelayCommand KeyArrowDown => new RelayCommand(() =>
        {
            host.JumpButtonCustomVoidRight(JumpButtonCustomToDouble2);

        });

        /// <summary>
        /// The async lambda is turned into an async void action. Execute returns at the first
        /// await, and the file opening finishes later on the UI thread.
        /// </summary>
        public RelayCommand KeyEnd => new RelayCommand(async () =>
        {
            await host.OpenNextFile_InFolder_Task();
        });

        /// <summary>
        /// Home and End step through files in the source folder. Page Up and Page Down step through
        /// the file box list instead.
        /// </summary>
        public RelayCommand KeyHome => new RelayCommand(async () =>
        {
            await host.OpenPrevFile_InFolder_Task("");
        });

        public RelayCommand KeyPageDown => new RelayCommand(async () =>
        {
            await host.OpenNextFile_InBox_Task();
        });

        public RelayCommand KeyPageUp => new RelayCommand(async () =>
        {
            await host.OpenPrevFile_InBox_Task("");
        });
        #endregion



        /// <summary>
        /// Animations are off in every settings object here, so dialogs open and close at once
        /// instead of fading.
        /// </summary>
        public readonly MetroDialogSettings dialogSettingForYesNo = new MetroDialogSettings()
        {
            AnimateShow = false,
            AnimateHide = false,
            DialogTitleFontSize = 18,
            DialogButtonFontSize = 14,
            AffirmativeButtonText = "Yes",
            NegativeButtonText = "No"
        };

        public readonly MetroDialogSettings dialogSettingForCut = new MetroDialogSettings()
        {
            DialogTitleFontSize = 20,
            DialogMessageFontSize = 20,
            AnimateShow = false,
            AnimateHide = false,
        };

        public readonly MetroDialogSettings dialogSettingTitle20 = new MetroDialogSettings()
        {
            DialogTitleFontSize = 20,
            AnimateShow = false,
            AnimateHide = false,
        };

        public readonly MetroDialogSettings dialogSettingTextFont20 = new MetroDialogSettings()
        {
            DialogTitleFontSize = 20,
            DialogMessageFontSize = 20,
            AnimateShow = false,
            AnimateHide = false,
        };

        /// <summary>
        /// Focus starts on the affirmative button, so pressing Enter confirms the input dialog.
        /// </summary>
        public readonly MetroDialogSettings dialogSettingInputModal = new MetroDialogSettings()
        {
            DefaultButtonFocus = MessageDialogResult.Affirmative,
            DialogTitleFontSize = 16,
            AnimateShow = false,
            AnimateHide = false,
        };

        /// <summary>
        /// Holds comment text for segments, with the same skip-if-equal notification as the other
        /// bound strings.
        /// </summary>
        string segCommentUsePrev = "";
        public string SegCommentUsePrevString
        {
            get { return segCommentUsePrev; }
            set
            {
                if (segCommentUsePrev == value)
                {
                    return;
                }
                segCommentUsePrev = value; RaisePropertyChanged(nameof(SegCommentUsePrevString));
            }
        }

        /// <summary>
        /// Closes the progress dialog opened for a cut and restores the video view. It detaches
        /// CutProgressDialogCanceled first, so a cancel click during the close can't start a second
        /// cancel path.
        /// </summary>
        public async Task MeDialogHideO(MahApps.Metro.Controls.MetroWindow parent)
        {
            try
            {
                if (progressDialogController != null)
                {
                    progressDialogController.Canceled -= CutProgressDialogCanceled;
                    await progressDialogController.CloseAsync();
                    // Cleared after closing so Ffmpeg_Progress and the next open see no dialog.
                    progressDialogController = null;
                }

                // The taskbar and video view belong to the UI thread, so they are reset through
                // the parent's dispatcher. This method can therefore be resumed on any thread.
                parent.Dispatcher.Invoke(() =>
                {
                    host.TaskbarInfo.ProgressState = TaskbarItemProgressState.None;
                    VlcVisibleYes();
                });

            }
            catch (Exception ex)
            {
                host.CatchVoidEx($"\n\n" + ex.ToString(), "Catch, Metro Dialog Task Hide");
            }
        }

        /// <summary>
        /// Counterpart for ffmpeg jobs whose dialog carries ProgressCanceledFfmpegA. Detaching a
        /// handler that was never attached does nothing, so pairing this with the wrong dialog
        /// would leave the real handler attached.
        /// </summary>
        public async Task MeDialogFFmpegHide(MahApps.Metro.Controls.MetroWindow parent)
        {
            try
            {
                
                if (progressDialogController != null)
                {
                    progressDialogController.Canceled -= ProgressCanceledFfmpegA;
                    await progressDialogController.CloseAsync();
                    progressDialogController = null;
                }

                // Unlike MeDialogHideO, this touches the taskbar and video view without the
                // dispatcher, so it has to be awaited from the UI thread.
                host.TaskbarInfo.ProgressState = TaskbarItemProgressState.None;
                VlcVisibleYes();

            }
            catch (Exception ex)
            {
                host.CatchVoidEx($"\n\n" + ex.ToString(), "Catch, Metro Dialog FfmpegA");
            }
        }

        /// <summary>
        /// Closes a probe dialog that carries ProgressDialogCanceled_Probe. The video view is
        /// restored only when ifVlcVisible is "yy". Any other value, including an empty one, leaves
        /// it as it is.
        /// </summary>
        public async Task MetroDialogHideForProbe(MahApps.Metro.Controls.MetroWindow parent, string ifVlcVisible)
        {
            try
            {
                if (progressDialogController != null)
                {
                    progressDialogController.Canceled -= ProgressDialogCanceled_Probe;
                    await progressDialogController.CloseAsync();
                    progressDialogController = null;
                }

                if (ifVlcVisible == "yy")
                {
                    parent.Dispatcher.Invoke(() =>
                    {
                        VlcVisibleYes();
                    });
                }

            }
            catch (Exception ex)
            {
                host.CatchVoidEx($"\n\n" + ex.ToString(), "Catch, Metro Dialog Hide Probe");
            }
        }

        /// <summary>
        /// For dialogs opened without a Canceled handler. It detaches nothing and does not touch
        /// the taskbar state.
        /// </summary>
        public async Task MetroDialogHideNoCancel(MahApps.Metro.Controls.MetroWindow parent, string ifVlcVisible)
        {
            try
            {
                if (progressDialogController != null)
                {
                    await progressDialogController.CloseAsync();
                    progressDialogController = null;
                }

                if (ifVlcVisible == "yy")
                {
                    parent.Dispatcher.Invoke(() =>
                    {
                        VlcVisibleYes();
                    });
                }

            }
            catch (Exception ex)
            {
                host.CatchVoidEx($"\n\n" + ex.ToString(), "Catch, Metro Dialog NoCancel");
            }
        }

        /// <summary>
        /// Like MeDialogHideO, but it keeps the video view as it is. The cancel handler uses it
        /// when the centre grid or the VLC view is already showing.
        /// </summary>
        public async Task MeDialogHideVlcNo(MahApps.Metro.Controls.MetroWindow parent)
        {
            try
            {
                if (progressDialogController != null)
                {
                    progressDialogController.Canceled -= CutProgressDialogCanceled;
                    await progressDialogController.CloseAsync();
                    progressDialogController = null;
                }

                host.TaskbarInfo.ProgressState = TaskbarItemProgressState.None;
            }
            catch (Exception ex)
            {
                host.CatchVoidEx($"\n\n" + ex.ToString(), "Catch, Metro Dialog Hide NoVisible");
            }
        }

        /// <summary>
        /// Runs when the user cancels a cut. It flags the cancel, tells the ffmpeg wrapper, kills
        /// ffmpeg processes, and then picks how to unwind.
        /// </summary>
        private async void CutProgressDialogCanceled(object sender, EventArgs e)
        {
            // Set before the processes are killed, so cut code that sees ffmpeg end early can tell
            // a cancel from a failure.
            CutProgressIfCanceled = "yy";
            host.CutStartedCommon = "";
            ffmpeg.CutProgressCanceledVoid();

            // Matches by process name, so each running process called ffmpeg is ended. The
            // HasExited check skips ones that already finished.
            foreach (Process process in Process.GetProcessesByName("ffmpeg"))
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }

            // Order matters. A single cut is unwound first, then a bulk cut. Only when neither is
            // running is the dialog closed here. The visibility test then picks whether the video
            // view is restored.
            if (CheckIfCutStarted == "yy")
            {
                CutCommandReturnVoid();
            }
            else if (CheckIfBulkCutStarted == "yy")
            {
                CutBulkCommandReturnVoid();
            }
            else if (host.VisibilityCenterRootGrid.Visibility == Visibility.Visible || host.vlcVieww.Visibility == Visibility.Visible)
            {
                await MeDialogHideVlcNo(host);
            }
            else
            {
                await MeDialogHideO(host);
            }
        }

        /// <summary>
        /// Cancel handler for general ffmpeg dialogs. It sets the same flag as the probe cancel and
        /// kills ffmpeg processes, but leaves closing the dialog to the caller's
        /// MeDialogFFmpegHide.
        /// </summary>
        public void ProgressCanceledFfmpegA(object sender, EventArgs e)
        {
            ProgressIfCanceledProbe = "yy";
            ffmpeg.ProgressCancelVoidProbe();

            foreach (Process process in Process.GetProcessesByName("ffmpeg"))
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
        }

        /// <summary>
        /// Cancel handler for probe dialogs. It only flags the cancel and kills processes named
        /// ffprobe. The dialog is closed through MetroDialogHideForProbe.
        /// </summary>
        public void ProgressDialogCanceled_Probe(object sender, EventArgs e)
        {
            ProgressIfCanceledProbe = "yy";

            foreach (Process process in Process.GetProcessesByName("ffprobe"))
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
        }

        /// <summary>
        /// State flags shared between the cut, probe and open code. "yy" marks set, and an empty
        /// string or "--" marks unset.
        /// </summary>
        public string CheckIfReturnAtVoid = "";
        public string IfAudioImageWasVisible = "";
        public string CheckIfCutStarted = "";
        public string CheckIfBulkCutStarted = "";
        public string CutProgressIfCanceled = "";
        public string ProgressIfCanceledProbe = "";
        string IfCutIsSeparatorSegment = "";
        string DuringCutSourcePathTemp = "";
        string DU = NamingEmptyS;
        string CN = NamingEmptyS;
        string SC = "";
        string FR = NamingEmptyS;
        uint? TB = 0;
        string FS = NamingEmptyS;
        string CDT = NamingEmptyS;
        string CD = NamingEmptyS;
        string MDT = NamingEmptyS;
        string MD = NamingEmptyS;
        string TDT = NamingEmptyS;
        string TD = NamingEmptyS;
        int SegmentCheckBoxIfBothExist;
        int CountSegForCut;
        int breakCount;
        int FW;
        int FH;
        public string FileNameForCut00S;
        public string FileNameForCut05S;
        public string FileNameForCut22S;
        public string FileNameForCut30S;
        public string FileNameForCut33S;
        int[] CropIntArray;
        int DuringCutProbeWidth;
        int DuringCutProbeHeight;
        /// <summary>
        /// The starting capacities only presize the lists. They grow as items are added.
        /// </summary>
        List<int> ListForCutSegIndex = new List<int>(4);
        List<string> ListForCutFilePath = new List<string>(4);
        List<int> LLMergeIndexComm = new List<int>(4);
        public List<string> MergeSegListComm = new List<string>(4);
        public List<TimeSpan> MergeSegListDur = new List<TimeSpan>(4);
        public string CutAudioOnlyString = "";
        public string CutVideoOnlyString = "";
        public string CutExactString = "";
        public string CropPresetDefaultSizeStringData = "--";
        public string CropPresetDefaultSizeStringForFileName = "--";
        public string CheckIfCropWindowOpened = "--";
        public string CropCommandToCancel = "--";
        public string CheckIfOpenedDifferentFile = "--";

        public string CheckIfSourceFileIsNew = "";
        public string TempFileOpenProbeIfNull = "";

        public string LoadSourceMinimum = "--";
        public string LoadSourceIncludeOpenAndNoSegment = "";
        public string LoadSourceMaximumIncludePlay = "--";
        public string OpeningErrorOccuredDoNotLoad = "";
        public string OpeningStartedFile = "";

        ProjectSettings _SelectedSegment;
        string _SourceFile;
        string _sourceFileName = "";
        public string AudioAlbumPictureExist = "";
        string LoadAndOpenSsPath = "";

        public string CheckIfSegmentFilesDiverse = "--";
        public string IfSegDiverseForCut = "";
        List<string> FileListCheckBoxList = new List<string>(4);
        List<int> FileListCheckBoxIndexOriPlus = new List<int>(4);
        List<string> SortedCheckBoxList = new List<string>(4);
        public List<string> FileListOfBox = new List<string>(8);
        public List<string> FileListOfMainL = new List<string>(8);
        public List<int> FileBoxIncrIndexL = new List<int>(8);
        public List<int> FileClassIncrIndexL = new List<int>(8);
       public List<string> FileListOfSFolder = new List<string>(8);

        int SegIndexIncV = 1;

        /// <summary>
        /// Observable so the result list on screen updates as cut outputs are added. The plain
        /// lists next to it give no notice to bindings.
        /// </summary>
        public ObservableCollection<CutResultClassOO> CutResultFileListOO { get; set; } = new ObservableCollection<CutResultClassOO>();
        public List<string> CutResultListForPlayOO = new List<string>(4);
        public List<string> CutResultListForSRT = new List<string>(4);

        string CheckBoxClassFileInvalid = "";

        public ObservableCollection<BooClass> BooClaList { get; } = new ObservableCollection<BooClass>();

        /// <summary>
        /// Watched by the undo recorder from the constructor. The other segment collections below
        /// are not, so changes to them are never logged.
        /// </summary>
        public ObservableCollection<ProjectSettings> ProjectSegmentList { get; } = new ObservableCollection<ProjectSettings>();
        ObservableCollection<ProjectSettings> ProjectForCutting { get; } = new ObservableCollection<ProjectSettings>();
        public ObservableCollection<ProjectSettings> ProjectForSampleCut = new ObservableCollection<ProjectSettings>();
        ObservableCollection<ProjectSettings> ProjectForSeparatorSegment { get; } = new ObservableCollection<ProjectSettings>();

        public double SeparatorSegmentSetSecondFrom;
        public double SeparatorSegmentSetSecondTo = 1000;
        List<string> SeparatorSegmentListZ = new List<string>(4);
        public List<string> SeparatorPlayCutPathListZ = new List<string>(4);
        public List<string> SeparatorPlayDurationListS = new List<string>(4);

        public string SplitByHowManyCustomSize = "2";
        public string SplitByTimeCustomSize = "--";
        public string SplitByFileSizeCustomSize = "0";
        public string ConcatInBulkIsByFileName = "";

        public TimeSpan BulkCutDuration;

        public string PreviewSizeSettingString = "";
        public string PreviewSizeSettingCustomSizeCanceled = "--";

        public int PreviewSizeCurrentWidth;
        public int PreviewSizeCurrentHeight;

        public string URLOpened = "";

        #region --- Undo Redo Methods ---

        /// <summary>
        /// Watched by the undo recorder under the "File_list" tag.
        /// </summary>
        public ObservableCollection<ListViewClass> FileListOfClass { get; set; } = new ObservableCollection<ListViewClass>();
        ObservableCollection<ListViewClass> FileListCheckBoxClass { get; set; } = new ObservableCollection<ListViewClass>();

        /// <summary>
        /// Plain auto-properties filled by UndoManager_StackChanged. They carry no change
        /// notification, so readers must fetch them when needed.
        /// </summary>
        public int UndoStackSize { get; set; }
        public int RedoStackSize { get; set; }

        private void WatchCollectionChanges(object? sender, NotifyCollectionChangedEventArgs e)
        {
            UndoCollectionVoid(sender, e, "File_list");
        }

        private void WatchCollectionChangesSeg(object? sender, NotifyCollectionChangedEventArgs e)
        {
            UndoCollectionVoid(sender, e, "Segment");
        }


        /// <summary>
        /// Turns one collection change into an undo stack entry and a log line. Reset, suppressed
        /// and oversized bulk changes are skipped.
        /// </summary>
        private void UndoCollectionVoid(object? sender, NotifyCollectionChangedEventArgs e, string whichList)
        {
            try
            {
                // UndoNotToAdd is the host's switch for pausing recording, for example while a
                // list is being rebuilt.
                if (host.UndoNotToAdd == "yy") { return; }
                // A Reset, such as from Clear, carries no item details, so it can't be recorded or
                // reversed.
                if (e.Action.ToString() == "Reset") { return; }

                // When a bulk operation runs past the allowed count plus ten, recording is
                // switched off by setting UndoNotToAdd. The switch stays on for later changes
                // until the host clears it. For example, with a maximum of 100 the limit is 110,
                // so a bulk count of 111 stops recording.
                int limit = host.NotToAddMaxFileList + 10;
                if(host.UndoIsBulk > limit || host.BulkCountAtLog > limit)
                {
                    host.UndoNotToAdd = "yy";
                    return;
                }

                int incV = 0;
                if(whichList == "Segment")
                {
                    if (e.Action.ToString() == "Move")
                    {
                        // Skips a move that the host reports as coming from its own segment index
                        // handling.
                        if(host.UndoIsRunningSegIndexIncCheck() == "yy") { return; }

                        // CollectionChanged fires after the move, so the moved segment now sits at
                        // NewStartingIndex. Its SegIndexIncP goes with the push so the move can be
                        // matched to that segment.
                        incV = ProjectSegmentList[e.NewStartingIndex].SegIndexIncP;
                    }
                }

                bool ifThisEvent = false;
                // PushFromEvent answers with tab-separated fields. A reply with fewer than two
                // fields means nothing usable was pushed, and nothing is logged.
                string[] result = UndoManager.PushFromEvent(sender, e, whichList, incV).Split('\t');
                if(result.Length <= 1) { return; }

                // The first field says whether the push came from this event. If it fails to
                // parse, it counts as false and only a running undo or redo still leads to
                // logging.
                bool.TryParse(result[0], out ifThisEvent);

                if (ifThisEvent == true || UndoManager.IsPerformingUndoOrRedo)
                {
                    string eCheck = $"{e.Action}";
                    string aaO = SpaceChar3;
                    if (eCheck == "Add") { }
                    else if (eCheck == "Remove")
                    {
                        // Row labels are one-based. Removing index 2 logs "Row_3", and a move from
                        // 0 to 3 logs "Row_1 --> Row_4". Add and any other action get only the
                        // separator.
                        aaO = $"{SpaceChar3}Row_{e.OldStartingIndex + 1}";
                    }
                    else if (eCheck == "Move") 
                    { 
                        aaO = $"{SpaceChar3}Row_{e.OldStartingIndex + 1} --> Row_{e.NewStartingIndex + 1}"; 
                    }

                    AppendLog(whichList, eCheck, aaO);
                }
            }
            catch (Exception ex)
            { 
                host.CatchVoidEx($"\n\n" + ex.ToString(), "Catch, Undo--Collection Void ");
            }
        }

        /// <summary>
        /// Formats a single property edit into a readable log line. For example, ticking the
        /// checkbox of the second segment gives "Segment", the separator, "CheckBox", then "Row_2"
        /// and "☐ --&gt; ☑".
        /// </summary>
        public void LogPropertyChange(string propertyName, object before, object after, string whichList, int iiIndex)
        {
            // Both checkbox property names are logged under one label, shown as box glyphs. Any
            // value other than the text "True" shows as unticked.
            if (propertyName == "IsChecked" || propertyName == "SegmentCheckBoxBool")
            {
                propertyName = "CheckBox";
                if (before.ToString() == "True") { before = "☑"; }
                else { before = "☐"; }

                if (after.ToString() == "True") { after = "☑"; }
                else { after = "☐"; }
            }

            if (propertyName == "CutFrom" || propertyName == "CutTo")
            {
                TimeSpan tb = TimeSpan.Zero;
                TimeSpan ta = TimeSpan.Zero;

                // TryParse leaves TimeSpan.Zero on text it can't read, so an unparsable cut time
                // is logged as zero rather than failing.
                TimeSpan.TryParse(before.ToString(), out tb);
                TimeSpan.TryParse(after.ToString(), out ta);

                before = host.TimeSS_DayN_F3(tb);
                after = host.TimeSS_DayN_F3(ta);
            }

            if(propertyName == "SegmentCommentString")
            {
                propertyName = "Comment";

                string stringB = before.ToString(); string stringA = after.ToString();

                // Both the placeholder text and an empty comment are shown as "( )".
                if(stringB == "   Comment   " || string.IsNullOrEmpty(stringB) == true)
                {
                    stringB = "( )";
                }
                if (stringA == "   Comment   " || string.IsNullOrEmpty(stringA) == true)
                {
                    stringA = "( )";
                }

                // Long comments are cut to ten characters. For example, "Intro scene long" is
                // logged as "Intro scen".
                if(stringB.Length > 10) { stringB = stringB.Substring(0, 10); }
                if(stringA.Length > 10) {  stringA = stringA.Substring(0, 10); }

                before = stringB;
                after = stringA;
            }

            string eO = SpaceChar3;
            // Only the file list and segment list log a row number. Other lists, such as
            // bookmarks, get just the separator.
            if (whichList == "File_list" || whichList == "Segment") 
            {  
                eO = $"{SpaceChar3}Row_{iiIndex + 1}{SpaceChar3}"; 
            }

            AppendLog(whichList, propertyName, $"{eO}{before} --> {after}");
        }

        /// <summary>
        /// Adds one line to the host's undo list. A line is written only for a new user action,
        /// never while an undo or redo is replaying.
        /// </summary>
        public void AppendLog(string whichList, string actionOrProperty, string ssEtcWords)
        {
            if (host.UndoIsRunning != "yy" && host.RedoIsRunning != "yy")
            {
                // A new action makes older redo entries for the same list stale. They are removed
                // from the end backward so the remaining indices stay valid during removal.
                if (host.RedoListO.Count >= 1)
                {
                    for (int i = host.RedoListO.Count - 1; i >= 0; i--)
                    {
                        if (host.RedoListO[i].StartsWith(whichList))
                        {
                            host.RedoListO.RemoveAt(i);
                        }
                    }
                }

                // A new bookmark action also drops the saved bookmark redo times.
                if (whichList == "Bookmark" && host.BooRedoCurTime.Count >= 1)
                {
                    host.BooRedoCurTime.Clear();
                }


                string dd = "";
                // Bulk value -11 counts each logged change in BulkCountAtLog, which the limit
                // check in UndoCollectionVoid reads, and gives a fixed marker prefix. Values of 2
                // or more put the bulk number itself in the prefix.
                if (host.UndoIsBulk == -11)
                {
                    host.BulkCountAtLog++;
                    dd = $"Bulk_hhjj115599{SpaceChar3}";
                }
                if (host.UndoIsBulk >= 2)
                {
                    dd = $"Bulk_{host.UndoIsBulk}{SpaceChar3}";
                }

                // The list name comes first, which is what the StartsWith filters in this class
                // match on.
                host.UndoListO.Add($"{whichList}{SpaceChar3}{dd}{actionOrProperty}{ssEtcWords}");
            }
        }

        public void UndoManager_StackChanged(object? sender, StackChangeEventArgs e)
        {
            UndoStackSize = e.UndoStackSize;
            RedoStackSize = e.RedoStackSize;
        }

        /// <summary>
        /// Clears every undo and redo log and the bookmark side lists. The undo manager's own
        /// stacks are cleared only when includeStack is "yy".
        /// </summary>
        public void UndoClearVoid(string includeStack)
        {
            if (includeStack == "yy")
            {
                UndoManager.StackClearO();
            }

            host.UndoListO.Clear();
            host.BooUndoCurTime.Clear();
            host.BooUndoCreaTime.Clear();
            host.BooUndoComm.Clear();

            host.RedoListO.Clear();
            host.BooRedoCurTime.Clear();

            // Indexes of deleted segments are dropped with the logs, so no later undo refers to
            // them.
            host.IncIndexOfDeletedSeg.Clear();
        }

        /// <summary>
        /// Clears undo and redo history for one list only, both in the manager and in the host's
        /// log lines, and leaves other lists' history intact.
        /// </summary>
        public void UndoClearThisList(string whichList)
        {
            UndoManager.StackClearThisList(whichList);

            // The deleted-segment indexes belong to segment history, so they go only when the
            // segment list is cleared.
            if (whichList == "Segment")
            {
                host.IncIndexOfDeletedSeg.Clear();
            }

            for (int i = host.UndoListO.Count - 1; i >= 0; i--)
            {
                if (host.UndoListO[i].StartsWith(whichList))
                {
                    host.UndoListO.RemoveAt(i);
                }
            }

            for (int i = host.RedoListO.Count - 1; i >= 0; i--)
            {
                if (host.RedoListO[i].StartsWith(whichList))
                {
                    host.RedoListO.RemoveAt(i);
                }
            }
        }
        #endregion


        /// <summary>
        /// Declares the user32 MessageBoxTimeout function, which shows a message box that closes
        /// itself after the given milliseconds. SetLastError lets a failure code be read with
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern int MessageBoxTimeout(IntPtr hwnd, string text, string title, uint type, short wLanguageId, int milliseconds);

    }
}
