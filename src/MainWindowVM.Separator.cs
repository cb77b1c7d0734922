/*
 * Cuts and previews short "separator" clips from the open source, which are meant to go between
 * cut segments, and cuts a selected segment whose output is labelled with a target file size. The
 * two speed helpers turn a rate into its reciprocal, or -1 for "no speed change", and that value
 * feeds both ffmpeg.Cut and the separator file name suffix. SeparatorPlayToCheckTask cuts a
 * preview and caches its path and duration in two paired lists. SeparatorSegmentTaskCut either
 * reuses the separator returned by host.SeparatorTaskPathCustom or cuts a new one, leaving its
 * path in SeparatorSegmentListZ. Every cut first assigns ffmpeg.settings and its OutputFile, and
 * the methods clear ProjectForSeparatorSegment and the CutStartedCommon/UndoNotToAdd flags as they
 * finish.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Threading;
using static System.Drawing.Imaging.ImageFormat;
using Clipboard = System.Windows.Clipboard;
using Point = System.Windows.Point;
namespace SelvaTro
{
    sealed partial class MainWindowVM :
       ViewModelBase
    {
        /// <summary>
        /// Returns the reciprocal of the player rate for the cut buttons, or -1 meaning no speed
        /// change; callers compare the result against -1. Example: rate 2 gives 0.5 and rate 0.5
        /// gives 2. Rate 1 gives 1, which is turned into -1, and so is any argument other than
        /// "yy", a switched-off slider, or a rate of 0 or less.
        /// </summary>
        public float SpeedDivideByOneForCutButtons(string IfSpeedRateCut)
        {
            var ddS = -1f;

            if (IfSpeedRateCut == "yy")
            {
                if (host.SpeedSliderCheckBoxOO.IsOn && (host.mmkk.Rate > 0))
                {
                    ddS = 1 / host.mmkk.Rate;
                    // A factor of exactly 1 changes nothing, so it is folded into the same -1
                    // sentinel as the "off" cases.
                    if (ddS == 1 || ddS <= 0)
                    {
                        ddS = -1;
                    }
                }
            }
            return ddS;
        }

        /// <summary>
        /// Same reciprocal rule as SpeedDivideByOneForCutButtons, but it reads the separator's own
        /// speed input box. Example: a value of 4 gives 0.25. A null, zero or negative value, the
        /// toggle being off, or a value of 1 all give -1.
        /// </summary>
        public float SpeedDivideByOneForSeparator()
        {
            var ddS = -1f;

            if (host.ToggleSeparatorButtonIfSpeedRate.IsOn)
            {
                // Comparing a null nullable value gives false, so the null test and the positive
                // test together keep the division away from null and zero.
                if (host.SeparatorButtonSpeedRateInputBox.Value != null && host.SeparatorButtonSpeedRateInputBox.Value > 0)
                {
                    var d = Convert.ToDouble(1);
                    d = d / Convert.ToDouble(host.SeparatorButtonSpeedRateInputBox.Value);
                    ddS = (float)(d);

                    if (ddS == 1 || ddS <= 0)
                    {
                        ddS = -1;
                    }
                }
            }
            return ddS;
        }

        /// <summary>
        /// Builds the name fragment that marks speed and mute on a separator file. Example: input
        /// box 2 with mute on gives "_Mute__x2_". With ffRate -1 and mute off it gives an empty
        /// string.
        /// </summary>
        public string SeparatorFileNameAppendA(float ffRate)
        {
            // The label shows the typed rate from the input box, not the reciprocal ffRate that is
            // passed in.
            var a1 = $"_x{host.SeparatorButtonSpeedRateInputBox.Value}_";
            // The -1 sentinel, or any non-positive factor, means no speed change, so no "_x" part
            // is added.
            if (ffRate <= 0)
            {
                a1 = "";
            }
            if (host.ToggleSeparatorButtonMute.IsOn)
            {
                a1 = "_Mute_" + a1;
            }
            return a1;
        }

        /// <summary>
        /// Switches end-of-media handling to "Separator" and stores the mode it replaces. The guard
        /// keeps repeated calls from overwriting the stored previous mode with "Separator" itself.
        /// </summary>
        private void SeparatorSetIfAutoPlay()
        {
            if (host.MediaEndedIfPlayNextFile != "Separator")
            {
                host.MediaEndedIfPlayStringPrev = host.MediaEndedIfPlayNextFile;
            }
            host.MediaEndedIfPlayNextFile = "Separator";
        }

        /// <summary>
        /// Cuts the range ddCutFrom..ddCutTo (milliseconds) from the open source into a temporary
        /// separator file, plays it and shows its duration. Results are cached by output path, so
        /// asking again for the same file only replays it. FromWhere goes into the file name, and
        /// the value 999 means outputPath is used as given.
        /// </summary>
        public async Task<Task> SeparatorPlayToCheckTask(double FromWhere, double ddCutFrom, double ddCutTo, string outputPath = "")
        {
            // Set to "yy" only when this method opened a progress dialog, so that the dialog is
            // hidden on the success path and in the catch block.
            string ssIfProgressDialog = "";
            try
            {
                // Guards: nothing open, a URL source, an image, or an audio file combined with a
                // speed change all end without cutting.
                if (host.SourceNullReturnVoid())
                {
                    MessageBoxMaOKOnly("There is no file opened .", "");
                    return Task.CompletedTask;
                }

                if (URLOpened == "yy")
                {
                    return Task.CompletedTask;
                }

                if (KindCurrentVideo == "Image")
                {
                    MessageBoxMaOKOnly("Unable to process if it is an image file .", "");

                    return Task.CompletedTask;
                }

                var ffRate = SpeedDivideByOneForSeparator();

                if (ffRate != -1 && KindCurrentVideo == "Audio")
                {
                    MessageBoxMaOKOnly("Audio files are not supported for speed rate cutting .", "");

                    return Task.CompletedTask;
                }

                // The player speed is put back to 1 before the preview file is played.
                host.SpeedRatioSlider.Value = 1;

                var projectPath = host.FolderMyDocumentsKLVC;

                var a1 = SeparatorFileNameAppendA(ffRate);

                // The name holds FromWhere, the speed/mute suffix and the source extension. A
                // different start, speed or mute setting therefore gives a different file and a
                // separate cache entry.
                var a0 = $"Separator_Temp_A__{FromWhere}_second_{a1}{System.IO.Path.GetExtension(SourceFile)}";
                string outputFilename = Path.Combine(projectPath, a0);

                if (FromWhere == 999)
                {
                    outputFilename = outputPath;
                }

                // SeparatorPlayCutPathListZ and SeparatorPlayDurationListS are parallel lists, so
                // the same index reads the matching duration text. Both must be added to and
                // removed from together.
                var bb = SeparatorPlayCutPathListZ.IndexOf(outputFilename);
                if (bb >= 0)
                {
                    // Cache hit: replay the existing file with its stored duration text. If the
                    // file was deleted, the stale pair is dropped and the cut goes ahead.
                    if (System.IO.File.Exists(outputFilename))
                    {
                        host.MediaPlayVoidMinimum(outputFilename, "yy", "");
                        host.TotalTimeTextBlock.Text = SeparatorPlayDurationListS[bb];
                        SegmentNullVoid();
                        SeparatorSetIfAutoPlay();
                        return Task.CompletedTask;
                    }
                    else
                    {
                        SeparatorPlayCutPathListZ.RemoveAt(bb);
                        SeparatorPlayDurationListS.RemoveAt(bb);
                    }
                }

                // The progress dialog is opened only for an exact cut of at least 30000 ms (30 s)
                // that does not start at 0. Other cuts just mark a cut as started and pause
                // playback.
                if (host.ToggleSeparatorButtonIfCutExactly.IsOn && (ddCutTo - ddCutFrom >= 30000) && (ddCutFrom != 0))
                {
                    await CutVoidCommonAtBegin("yy", "yy", "yy");
                    ssIfProgressDialog = "yy";
                }
                else
                {
                    host.CutStartedCommon = "yy";
                    if (host.mmkk.IsPlaying)
                    {
                        host.mmkk.SetPause(true);
                    }
                }

                // ProjectForSeparatorSegment is shared with SeparatorSegmentTaskCut. It is cleared
                // here and in finally so that index 0 is this method's project.
                ProjectForSeparatorSegment.Clear();

                var project = new ProjectSettings(host)
                {
                    SourceFile = SourceFile,
                    MaxDuration = SourceDuration,
                    SourceFileKind = KindCurrentVideo,
                    SegmentCodecSh = SourceCodecShort,
                    SourceStartTimeP = SourceStartTimeV,
                    CutFrom = TimeSpan.FromMilliseconds(ddCutFrom), // Set the start time here
                    CutTo = TimeSpan.FromMilliseconds(ddCutTo), // Set the end time here
                };
                ProjectForSeparatorSegment.Add(project);

                // ffmpeg.settings points at the project object itself, so setting OutputFile
                // writes into that project.
                ffmpeg.settings = ProjectForSeparatorSegment[0];
                ffmpeg.settings.OutputFile = outputFilename;

                if (ssIfProgressDialog == "yy")
                {
                    progressDialogController?.SetTitle("0 %" + Environment.NewLine);
                    progressDialogController.SetMessage("Please wait ...");
                }

                // ccc2 names the cut mode for ffmpeg.Cut. Example: exact on and mute on gives
                // "CutExactCut_SeparatorForPlay_O_MuteSeparator". Mute alone gives
                // "_MuteSeparator".
                var ccc2 = "";
                if (host.ToggleSeparatorButtonIfCutExactly.IsOn)
                {
                    ccc2 = "CutExactCut_SeparatorForPlay_O";
                }
                if (host.ToggleSeparatorButtonMute.IsOn)
                {
                    ccc2 = ccc2 + "_MuteSeparator";
                }

                await ffmpeg.Cut("xx", "", ccc2, ffRate, "", null);

                if (ssIfProgressDialog == "yy")
                {
                    ssIfProgressDialog = "";
                    await MeDialogHideO(host);
                }

                // A missing or zero-byte output counts as failure, and a zero-byte file is deleted
                // before the message is shown.
                if (!System.IO.File.Exists(outputFilename) || (GetFileSize(outputFilename) == 0))
                {
                    if (GetFileSize(outputFilename) == 0)
                    {
                        FileDeleteVoid(outputFilename);
                    }

                    MessageBoxMaOKOnly("Failed to create a separator file .", "");
                    return Task.CompletedTask;
                }

                host.MediaPlayVoidMinimum(outputFilename, "yy", "");

                // The new file is probed so that the displayed and cached duration comes from the
                // output, not from the requested range. The duration is in milliseconds, judging
                // by the TimeSpan.FromMilliseconds conversion.
                FFprobeGetInfoTemporarily(outputFilename, "");
                var ssA = host.TimeSS_DayN_F0(TimeSpan.FromMilliseconds(ffprobeDurationDouble));

                host.TotalTimeTextBlock.Text = ssA;
                SeparatorPlayCutPathListZ.Add(outputFilename);
                SeparatorPlayDurationListS.Add(ssA);

                SegmentNullVoid();
                SeparatorSetIfAutoPlay();

                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                if (ssIfProgressDialog == "yy")
                {
                    ssIfProgressDialog = "";
                    await MeDialogHideO(host);
                }

                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Separator Play To Check");
                return Task.CompletedTask;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the cut flags and the
                // shared project list never stay set.
                host.CutStartedCommon = "";
                host.UndoNotToAdd = "";
                ProjectForSeparatorSegment.Clear();
            }
        }

        /// <summary>
        /// Produces the separator file to put between cut segments and stores its path as the only
        /// item in SeparatorSegmentListZ. The separator that "Play separator" cut is reused only
        /// in the plain modes it was cut for (no crop, audio-only, video-only or exact segments)
        /// and unless the codec is empty, mpeg4 or msmpeg4v3. Otherwise a new one is cut from the
        /// current source.
        /// </summary>
        public async Task<Task> SeparatorSegmentTaskCut(string FromWhere, string seKind, string seCodecSh, TimeSpan bbStartTime, string ssIfProgressDialog = "yy")
        {
            try
            {
                // Cleared first, so on any failure path that returns before the Add the list stays
                // empty.
                SeparatorSegmentListZ.Clear();

                var ssSep = await host.SeparatorTaskPathCustom("CutForInsert");
                // Reuse the prepared separator only when the file exists and every listed codec
                // and mode condition holds.
                if (File.Exists(ssSep) && (seCodecSh != "") && (seCodecSh != "mpeg4") && (seCodecSh != "msmpeg4v3") && (host.CropButtonCheckIfRunning != "yy") && (CutAudioOnlyString != "yy") && (CutVideoOnlyString != "yy") && (CutExactString != "yy"))
                {
                    SeparatorSegmentListZ.Add(ssSep);
                    IfCutIsSeparatorSegment = "yy";
                }
                else
                {
                    ProjectForSeparatorSegment.Clear();

                    var ddSeparatorFrom = SeparatorSegmentSetSecondFrom;
                    var ddSeparatoTo = SeparatorSegmentSetSecondTo;
                    // For a bulk cut the separator range is clamped to the current source.
                    // Example: source 10000 ms with From 9000 and To 12000 gives 8000..10000
                    // (9000+2000 exceeds 10000). From 3000 and To 12000 only trims To to 10000.
                    if (FromWhere == "CutBulk")
                    {
                        var SourceTo = SourceDuration.TotalMilliseconds;
                        if (ddSeparatorFrom + 2000 > SourceTo)
                        {
                            ddSeparatorFrom = (SourceTo - 2000);
                            ddSeparatoTo = SourceTo;
                        }
                        else if (ddSeparatoTo > SourceTo)
                        {
                            ddSeparatoTo = SourceTo;
                        }
                    }
                    else if (FromWhere == "FileListMerge")
                    {
                        // A merge of a file list uses the whole current source as the separator.
                        ddSeparatorFrom = 0;
                        ddSeparatoTo = SourceDuration.TotalMilliseconds;
                    }

                    var project = new ProjectSettings(host)
                    {
                        SourceFile = SourceFile,
                        MaxDuration = SourceDuration,
                        SourceFileKind = seKind,
                        SegmentCodecSh = seCodecSh,
                        SourceStartTimeP = bbStartTime,
                        CutFrom = TimeSpan.FromMilliseconds(ddSeparatorFrom), // Set the start time here
                        CutTo = TimeSpan.FromMilliseconds(ddSeparatoTo), // Set the end time here
                    };
                    ProjectForSeparatorSegment.Add(project);

                    // The list holds exactly one project here, so the loop runs once and the last
                    // OutputFile is the one stored after the loop.
                    for (int ii = 0; ii < ProjectForSeparatorSegment.Count; ii++)
                    {
                        var projectItem = ProjectForSeparatorSegment[ii];

                        ffmpeg.settings = projectItem;
                        // Path.ChangeExtension replaces only the last extension. Example:
                        // "clip.mp4" becomes "clip.Separator_Temp_92_.mp4" before
                        // RenameForSaveFolder is applied.
                        var a1 = "Separator_Temp_92_" + Path.GetExtension(SourceFile);
                        ffmpeg.settings.OutputFile = RenameForSaveFolder(Path.ChangeExtension(SourceFile, a1));

                        // Speed change is dropped for audio sources and audio-only cuts by forcing
                        // the -1 sentinel.
                        var tsSeparat = SpeedDivideByOneForSeparator();
                        if (tsSeparat != -1)
                        {
                            if ((seKind == "Audio") || (CutAudioOnlyString == "yy"))
                            {
                                tsSeparat = -1;
                            }
                        }

                        // Uses the same 30-second, non-zero-start rule as the preview, so the
                        // dialog message is set only when a progress dialog is expected.
                        if ((ssIfProgressDialog == "yy") && host.ToggleSeparatorButtonIfCutExactly.IsOn && (ddSeparatoTo - ddSeparatorFrom >= 30000) && (ddSeparatorFrom != 0))
                        {
                            progressDialogController.SetMessage("Step 1  ::  Cutting the Separator");
                        }

                        var ccc = "";
                        if (host.CropButtonCheckIfRunning == "yy")
                        {

                            // A null nullable value also fails ">= 0", so null as well as negative
                            // crop boxes become 0. This lets the .Value.Value reads below succeed.
                            if (!(host.CropInputBoxLengthWidth.Value >= 0)) { host.CropInputBoxLengthWidth.Value = 0; }
                            if (!(host.CropInputBoxLengthHeight.Value >= 0)) { host.CropInputBoxLengthHeight.Value = 0; }
                            if (!(host.CropInputBoxStartPointX.Value >= 0)) { host.CropInputBoxStartPointX.Value = 0; }
                            if (!(host.CropInputBoxStartPointY.Value >= 0)) { host.CropInputBoxStartPointY.Value = 0; }

                            // For a bulk cut, the frame size comes from the list view row that
                            // matches this source in FileListOfBox. If the source is not found,
                            // the previously probed size stays.
                            if (host.CropFromWhichButton == "BulkCut")
                            {
                                var bulkK = 0;
                                bulkK = FileListOfBox.IndexOf(SourceFile);
                                if (bulkK >= 0)
                                {
                                    var itemSelected = (host.listViewFile.Items[bulkK] as ListViewClass);
                                    host.ProbeVideoWidth = itemSelected.ListViewClassVideoWidthInt;
                                    host.ProbeVideoHeight = itemSelected.ListViewClassVideoHeightInt;
                                }

                                // CropIntArray is width, height, X, Y. Each "Center_n_of_10"
                                // preset takes n/10 of each side and centres it. Example:
                                // 1920x1080 with Center_1_of_10 gives 192x108 at 864,486, and
                                // 864+96 = 960 is the midpoint. Integer division truncates odd
                                // sizes.
                                if (CropPresetDefaultSizeStringForFileName != "--")
                                {
                                    if (CropPresetDefaultSizeStringForFileName == "Center_1_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth / 10, host.ProbeVideoHeight / 10, host.ProbeVideoWidth * 9 / 20, host.ProbeVideoHeight * 9 / 20];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_2_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth / 5, host.ProbeVideoHeight / 5, host.ProbeVideoWidth * 2 / 5, host.ProbeVideoHeight * 2 / 5];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_3_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth * 3 / 10, host.ProbeVideoHeight * 3 / 10, host.ProbeVideoWidth * 7 / 20, host.ProbeVideoHeight * 7 / 20];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_4_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth * 2 / 5, host.ProbeVideoHeight * 2 / 5, host.ProbeVideoWidth * 3 / 10, host.ProbeVideoHeight * 3 / 10];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_5_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth / 2, host.ProbeVideoHeight / 2, host.ProbeVideoWidth / 4, host.ProbeVideoHeight / 4];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_6_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth * 3 / 5, host.ProbeVideoHeight * 3 / 5, host.ProbeVideoWidth / 5, host.ProbeVideoHeight / 5];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_7_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth * 7 / 10, host.ProbeVideoHeight * 7 / 10, host.ProbeVideoWidth * 3 / 20, host.ProbeVideoHeight * 3 / 20];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_8_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth * 4 / 5, host.ProbeVideoHeight * 4 / 5, host.ProbeVideoWidth / 10, host.ProbeVideoHeight / 10];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Center_9_of_10")
                                    {
                                        CropIntArray = [host.ProbeVideoWidth * 9 / 10, host.ProbeVideoHeight * 9 / 10, host.ProbeVideoWidth / 20, host.ProbeVideoHeight / 20];
                                    }
                                    else if (CropPresetDefaultSizeStringForFileName == "Original_size")
                                    {
                                        // Full frame from the top-left corner.
                                        CropIntArray = [host.ProbeVideoWidth, host.ProbeVideoHeight, 0, 0];
                                    }
                                    else
                                    {
                                        CropIntArray = [host.CropInputBoxLengthWidth.Value.Value, host.CropInputBoxLengthHeight.Value.Value, host.CropInputBoxStartPointX.Value.Value, host.CropInputBoxStartPointY.Value.Value];
                                    }

                                }
                                else
                                {
                                    // "--" means no preset, and the crop values are set by
                                    // CropArrayAndFileRenameForDiverseFileAndNotPresetDefault
                                    // instead.
                                    CropArrayAndFileRenameForDiverseFileAndNotPresetDefault("CropValue");
                                }

                            }
                            else
                            {
                                CropIntArray = [host.CropInputBoxLengthWidth.Value.Value, host.CropInputBoxLengthHeight.Value.Value, host.CropInputBoxStartPointX.Value.Value, host.CropInputBoxStartPointY.Value.Value];
                            }
                            // A video-only crop takes no mute suffix, while a normal crop can add
                            // "_MuteSeparator".
                            if (host.CropTypeString == "VideoOnly")
                            {
                                ccc = "Crop_VideoOnly";
                            }
                            else
                            {
                                ccc = "Crop_Normal";
                                if (host.ToggleSeparatorButtonMute.IsOn)
                                {
                                    ccc = ccc + "_MuteSeparator";
                                }
                            }

                            await ffmpeg.Cut("xx", "", ccc, tsSeparat, "", CropIntArray);
                        }
                        else
                        {
                            // Precedence: audio-only, then video-only, then the normal cut. In the
                            // video-only and normal branches, "SeparatorAndSegment" replaces
                            // "SeparatorOnly" when CutExactString is also "yy". Mute is appended
                            // only in the normal branch.
                            if (CutAudioOnlyString == "yy")
                            {
                                ccc = "CutAudioOnlyCut";
                            }
                            else if (CutVideoOnlyString == "yy")
                            {
                                ccc = "Cut_VideoOnly";
                                if (host.ToggleSeparatorButtonIfCutExactly.IsOn)
                                {
                                    ccc = "CutExactCut_SeparatorOnly_VideoOnly";
                                    if (CutExactString == "yy")
                                    {
                                        ccc = "CutExactCut_SeparatorAndSegment_VideoOnly";
                                    }
                                }
                            }
                            else
                            {
                                if (host.ToggleSeparatorButtonIfCutExactly.IsOn)
                                {
                                    ccc = "CutExactCut_SeparatorOnly_O";
                                    if (CutExactString == "yy")
                                    {
                                        ccc = "CutExactCut_SeparatorAndSegment_O";
                                    }
                                }
                                if (host.ToggleSeparatorButtonMute.IsOn)
                                {
                                    ccc = ccc + "_MuteSeparator";
                                }
                            }

                            await ffmpeg.Cut("xx", "", ccc, tsSeparat, "", null);
                        }

                        // A missing or empty output aborts. Nothing is added to
                        // SeparatorSegmentListZ and IfCutIsSeparatorSegment stays unchanged.
                        if (!System.IO.File.Exists(ffmpeg.settings.OutputFile) || (GetFileSize(ffmpeg.settings.OutputFile) == 0))
                        {
                            MessageBoxMaOKOnly("Failed to create a separator file .", "");
                            host.CutStartedCommon = "";
                            return Task.CompletedTask;
                        }
                    }

                    // Reached only after the single cut succeeded, so the list ends with one path.
                    SeparatorSegmentListZ.Add(ffmpeg.settings.OutputFile);
                    IfCutIsSeparatorSegment = "yy";
                }
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Separator Segment Task Cut");
                return Task.CompletedTask;
            }
            finally
            {
                // Shares ProjectForSeparatorSegment with the preview method and empties it on
                // every exit.
                ProjectForSeparatorSegment.Clear();
            }
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand. The command cuts the selected
        /// segment, or the first one, into a file named with the entered size in MB.
        /// </summary>
        public RelayCommand CutAFileByFileSizeCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    var IfProgressOpened = "";
                    try
                    {
                        // A null value also fails "> 0", so an empty size box quietly does
                        // nothing.
                        if (!(host.CutByFileSizeUserInput.Value > 0))
                        {
                            return;
                        }
                        if (host.SourceNullReturnVoid())
                        {
                            MessageBoxMaOKOnly("There is no file opened .", "");
                            return;
                        }
                        if (ProjectSegmentList.Count <= 0)
                        {
                            MessageBoxMaOKOnly("There is no segment created .", "");
                            return;
                        }
                        // URL sources and sources of 5 seconds or less skip the cut with no
                        // message.
                        if ((URLOpened != "yy") && (SourceDuration - TimeSpan.FromSeconds(5) > TimeSpan.Zero))
                        {
                            var ssSource = host.pathOfOpenedFile;
                            int fileSizeTextBox = host.CutByFileSizeUserInput.Value.Value;
                            // Makes sure a segment exists before the selected index is read. A
                            // negative index falls back to segment 0.
                            SelectedSegmentIfNullMakeNewSeg("");

                            var ii = host.listBox.SelectedIndex;
                            if (ii <= -1)
                            {
                                ii = 0;
                            }

                            if (SpeedDivideByOneForCutButtons("yy") != -1)
                            {
                                if (ProjectSegmentList[ii].SourceFileKind == "Audio")
                                {
                                    MessageBoxMaOKOnly("Audio files are not supported for speed rate cutting .", "");
                                    return;
                                }
                            }

                            var ttCutFrom = ProjectSegmentList[ii].CutFrom;
                            // The naming helpers fill the token values (DU, SC, CN and so on) that
                            // the template replacement below reads.
                            CutFileNameCustomizeBySegIndex(ii);
                            CutFileNameCustomizeVariable(ssSource, -111, "ClassA");

                            // Opens the progress dialog. IfProgressOpened lets finally close it on
                            // every later return.
                            await CutVoidCommonAtBegin("", "yy", "");
                            IfProgressOpened = "yy";

                            var project = ProjectSegmentList[ii];
                            ffmpeg.settings = project;

                            var aa = NamingEmptyS;
                            var oo = ProjectSegmentList.Count;
                            var bb = host.TimeSS_ForCut_F1_DurN(ttCutFrom);
                            var cc = fileSizeTextBox.ToString() + "_MB";
                            CutFileNameCustomizeSegmentComment(ii);

                            var rrr = "";
                            var FilenameCustomized = "";
                            // Template tokens are replaced in this order. Longer tokens come
                            // before their prefixes, for example CDT before CD and MDT before MD,
                            // so that "CDT" is not partly consumed by "CD". Here CT holds the size
                            // text, for example "50_MB".
                            if ((!string.IsNullOrWhiteSpace(FileNameForCut00S) && (host.ToggleFileNaming.IsOn)))
                            {
                                FilenameCustomized = FileNameForCut00S
                                .Replace("NN", aa ?? "").Replace("TN", $"{oo}").Replace("CF", bb ?? "").Replace("CT", cc ?? "")
                                .Replace("DU", DU ?? "").Replace("SC", SC ?? "").Replace("CN", CN ?? "").Replace("FW", $"{FW}").Replace("FH", $"{FH}")
                                .Replace("FR", FR ?? "").Replace("TB", $"{TB}").Replace("FS", FS ?? "").Replace("CDT", CDT ?? "").Replace("CD", CD ?? "").Replace("MDT", MDT ?? "")
                                .Replace("MD", MD ?? "").Replace("TDT", TDT ?? "").Replace("TD", TD ?? "");
                            }
                            else
                            {
                                // Without a template the suffix is ".__" + start time + "~~" +
                                // size. Example: ".__" + bb + "~~50_MB".
                                rrr = ".__" + bb + "~~" + cc;
                            }

                            ffmpeg.settings.OutputFile = CutAudioOrVideoOnlyMergeRename(ssSource, "", "", "", rrr, FilenameCustomized, "yya", ffmpeg.settings.SourceFileKind);
                            ffmpeg.settings.OutputFile = RenameForSaveFolder(ffmpeg.settings.OutputFile);
                            outputFilenameCheckIfExist(ffmpeg.settings.OutputFile);
                            // "yy" from the existence check means the user cancelled, so the
                            // dialog is closed and nothing is cut. "ToModify" means the name gets
                            // an automatic suffix instead of overwriting.
                            if (CheckIfReturnAtVoid == "yy")
                            {
                                CheckIfReturnAtVoid = "";
                                await MeDialogHideVlcNo(host);
                                return;
                            }
                            else if (CheckIfReturnAtVoid == "ToModify")
                            {
                                ffmpeg.settings.OutputFile = IfFileExistAutoRename(ffmpeg.settings.OutputFile, 1);
                            }

                            progressDialogController.SetIndeterminate();
                            // The start time in seconds is passed with a "---FromCutByFileSize"
                            // tag in the same string.
                            await TaskFFmpegCut("", 0, "yy", ttCutFrom.TotalSeconds.ToString() + "---FromCutByFileSize");

                            // On a missing or empty output, any partial file is deleted. Delete
                            // errors are ignored. The error message is shown only when the cut was
                            // not cancelled.
                            if (!System.IO.File.Exists(ffmpeg.settings.OutputFile) || (GetFileSize(ffmpeg.settings.OutputFile) == 0))
                            {
                                await MeDialogHideVlcNo(host);
                                if (System.IO.File.Exists(ffmpeg.settings.OutputFile))
                                {
                                    try
                                    {
                                        File.Delete(ffmpeg.settings.OutputFile);
                                    }
                                    catch
                                    {

                                    }
                                }

                                if ((ffmpeg.ssCancelCut == "") && (CutProgressIfCanceled != "yy"))
                                {
                                    host.MessageCatchVoid_A("Output File Error 2, Cut A FileBy FileSize Command");
                                }
                                return;
                            }

                            // The file is added to the result list before the cancel check, so
                            // output from a cut cancelled late is still listed.
                            await host.CutResultFileListAddVoid(ffmpeg.settings.OutputFile, "", "");

                            if (CutProgressIfCanceled == "yy")
                            {
                                return;
                            }

                            host.CutResultColumnIndexHeaderVoid();
                            // The beep depends on the user setting and needs at least one segment.
                            if ((ProjectSegmentList.Count >= 1) && BeepAfterCuttingBool == true)
                            {
                                SystemSounds.Hand.Play();
                            }
                            return;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Marks the taskbar progress as an error before reporting the exception.
                        host.CutResultColumnIndexHeaderVoid();
                        host.TaskbarInfo.ProgressState = TaskbarItemProgressState.Error;
                        host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Cut A File By File Size");
                        return;
                    }
                    finally
                    {
                        host.CutStartedCommon = "";
                        host.UndoNotToAdd = "";

                        if (IfProgressOpened == "yy")
                        {
                            await MeDialogHideVlcNo(host);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Shared end step for a cut: clears the cut-started and undo flags, refreshes the result
        /// list header and hides the progress dialog.
        /// </summary>
        private async Task KeyFrameCutFinishVoid()
        {
            host.CutStartedCommon = "";
            host.UndoNotToAdd = "";
            host.CutResultColumnIndexHeaderVoid();
            await MeDialogHideVlcNo(host);
        }
    }
}
