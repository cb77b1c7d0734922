/*
 * Cuts each segment listed in ListForCutSegIndex out of its source file with ffmpeg. For each
 * segment it builds an output name, writes the cut, then moves the file to its final name. When
 * merging is on, the pieces are joined into one file, or into one file per group of segments
 * sharing a comment or a source. Shared view-model state carries data between the steps: the cut
 * index and path lists, "yy" string flags set by helper calls that decide whether to stop, and
 * MergeSegListComm, LLMergeIndexComm and ttSum, which feed the merge and info-save helpers. Most
 * stops after cutting begins go through CutCommandReturnVoid, and the finally block clears the
 * shared lists on every exit.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Shell;
using System.Diagnostics;
using System.IO;
using MahApps.Metro.Controls;
using System.Runtime.InteropServices;
using LibVLCSharp.Shared;
using Microsoft.Win32;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Threading;
using BespokeFusion;
using LibVLCSharp.Shared.Structures;
using System.Net.Http;
using System.Diagnostics.SymbolStore;
using System.Drawing;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Point = System.Drawing.Point;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Unicode;
using NPOI.HSSF.Util;
using Path = System.IO.Path;
using Window = System.Windows.Window;

namespace SelvaTro
{
    internal sealed partial class MainWindowVM : ViewModelBase
    {
        /// <summary>
        /// The expression-bodied property builds a new RelayCommand each time it is read. Its
        /// action is an async lambda run by the command, so errors are handled by the catch block
        /// below rather than returned to a caller.
        /// </summary>
        public RelayCommand CutVideo => new(async () =>
        {
            try
            {
                // A run of this command while CropCommandToCancel is "yy" acts as a cancel press.
                // It resets that flag to "--", clears the crop-running marker and returns before
                // any cutting; the finally block still clears the cut lists.
                if (CropCommandToCancel == "yy") // Cancel Cut
                {
                    CropCommandToCancel = "--";
                    host.CropButtonCheckIfRunning = "";
                    return;
                }

                if (ProjectSegmentList.Count <= 0)
                {
                    return;
                }

                // Counts the distinct checkbox values: 1 means every segment has the same value, 2
                // means a mix. Example: [false, false] gives 1 with the first false, so nothing is
                // checked and the message shows. [true, false] gives 2 and the cut goes on.
                SegmentCheckBoxIfBothExist = ProjectSegmentList.Select(i => i.SegmentCheckBoxBool).Distinct().Count();
                if (SegmentCheckBoxIfBothExist == 1 && ProjectSegmentList[0].SegmentCheckBoxBool == false)
                {
                    MessageBoxMaOKOnly("Please check at least one segment to cut .", "");
                    return;
                }

                // The pre-cut check reports failure by setting CheckIfReturnAtVoid to "yy". The
                // flag is reset before returning so a later run is not stopped by the stale value.
                await VoidCheckAllBeforeCut("Cut1");
                if (CheckIfReturnAtVoid == "yy")
                {
                    CheckIfReturnAtVoid = "";
                    return;
                }

                // CountSegForCut is the number of segments to cut; it is later the TN value in
                // names and the total in the progress message. IfSegDiverseForCut becomes "yy"
                // when the segments come from more than one file: paths [a, a, b] give 2 distinct
                // paths.
                CountSegForCut = ListForCutSegIndex.Count;
                IfSegDiverseForCut = "";
                if (ListForCutFilePath.Distinct().Count() > 1)
                {
                    IfSegDiverseForCut = "yy";
                }

                //merge - option
                List<string> llMergeSaveSegInfoAll = new(4);
                // In merge by source these hold one list of tab-joined entries per group
                // (mergeSegListListA) and the group being filled (mergeSegListSub). Merge by
                // comment rebuilds both from llMergeSaveSegInfoAll after the loop.
                List<List<string>> mergeSegListListA = new(4);
                List<string> mergeSegListSub = new(4);

                //merge - extra speed up
                string mergeCommCompare = "";

                //merge - general
                string mergeWillRun = "";
                string mergeSegTypeStringZ = "";
                // Merging needs at least two segments; with one segment mergeWillRun stays "" and
                // the piece is kept as a single file. mergeSegTypeStringZ stays "" for a plain
                // merge in cut order, or names a grouping by comment or by source.
                if (host.ToggleMerge.IsOn && CountSegForCut >= 2)
                {
                    if (host.MergeSegmentTypeString == "MergeByComment")
                    {
                        mergeSegTypeStringZ = "MergeTypeComment";
                    }

                    if (host.MergeSegmentTypeString == "MergeBySource")
                    {
                        mergeSegTypeStringZ = "MergeTypeSource";
                    }

                    mergeWillRun = "yy";
                }

                // Set only after every early check has passed, so the stops above never mark a cut
                // as started.
                CheckIfCutStarted = "yy";

                //*** some common ffmpeg vars
                await CutVoidCommonAtBegin("yy", "yy", ""); // cli,checkStopAuto,btnBoth

                // A separator piece is prepared only when the separator toggle is on and a merge
                // will run. SeparatorSpeedCutDurationCheck returning "nn" ends the run through
                // CutCommandReturnVoid before any segment is cut.
                IfCutIsSeparatorSegment = "";
                if (host.SeparatorSegmentToggleButton.IsOn && mergeWillRun == "yy")
                {
                    //mark as of,this speed cut,must same as source-speed duration
                    if (SeparatorSpeedCutDurationCheck() == "nn")
                    {
                        CutCommandReturnVoid();
                        return;
                    }

                    // The separator is cut here, once for the whole run. Groups by source cut
                    // their own separator again inside the grouping loop below.
                    await SeparatorSegmentTaskCut("CutButton", KindCurrentVideo, SourceCodecShort, SourceStartTimeV, "yy");
                }

                CheckIfSegmentFilesDiverse = "";
                if (IfSegmentSourceDiverse())
                {
                    CheckIfSegmentFilesDiverse = "yy";
                }


                //if segment file is not same as source
                var FirstSegPath = ProjectSegmentList[0].SourceFile;
                // When all segments share one file and it is not the loaded source, that file is
                // loaded and opened first. After a 50 ms wait playback is paused if it started, so
                // the player and probe state describe the file being cut.
                if (SourceFile != FirstSegPath && CheckIfSegmentFilesDiverse != "yy")
                {
                    LoadSourceIncludeOpenAndNoSegment = "yy";
                    await LoadAndOpenSetString(FirstSegPath);
                    await host.ThreadNewAwait(LoadSourceAndOpen());
                    await Task.Delay(50);
                    if (host.mmkk.IsPlaying)
                    {
                        host.mmkk.SetPause(true);
                    }
                }

                DuringCutSourcePathTemp = host.pathOfOpenedFile;
                // When the segments come from a single file that is already open, the naming
                // variables (the values behind tokens such as FW, FH, FR, DU) are computed once
                // here. Otherwise the loop computes them again for every segment.
                if (IfSegDiverseForCut != "yy" && ListForCutFilePath[0] == host.pathOfOpenedFile)
                {
                    CutFileNameCustomizeBySegIndex(ListForCutSegIndex[0]);
                    CutFileNameCustomizeVariable(ListForCutFilePath[0], -111, "ClassA");
                }

                // bbSaveSrtOrChapter is true when a merged subtitle list or chapters must be
                // written. MergeSegListComm then starts with a fixed leading entry and gets one
                // comment per cut segment in the loop.
                bool bbSaveSrtOrChapter = false;
                if (host.MergeInfoSaveSegmentToggleButton.IsOn || host.ChapterAdd_Seg_ToggleButton.IsOn)
                {
                    bbSaveSrtOrChapter = true;
                }

                //Activate? MergeSegListComm, for both seg-save and chapter, but not for session save
                if (mergeWillRun == "yy")
                {
                    if (bbSaveSrtOrChapter)
                    {
                        MergeSegListComm.Clear();
                        MergeSegListComm.Add("asdERT567Comment");
                    }
                }

                // HowManyRunWithInFor is the 1-based position of the current segment in cut order;
                // it is NN in names and the numerator of the progress message. ttSum sums
                // CutDuration for the plain merge, and fileList collects the paths that merge
                // joins.
                int HowManyRunWithInFor = 1;
                string ssFileNamingCustom;
                string ssOutputNameForModify;
                string ssRevisedFileName;
                string ssOutputNameForCut;
                string ssWordSpForCutFrom = "";
                string ChapterCutTo = "";
                TimeSpan SourceDurationForCut = TimeSpan.Zero;
                TimeSpan ttSum = TimeSpan.Zero;

                List<string> fileList = new(4);

                //project
                float ffRate = SpeedDivideByOneForCutButtons("yy");

                // KKK and ii are indexes into ProjectSegmentList, not loop positions.
                // ffmpeg.settings is pointed at that segment's settings so the cut helper works on
                // it.
                foreach (int KKK in ListForCutSegIndex)
                {
                    int ii = KKK;
                    ProjectSettings settings = ProjectSegmentList[ii];
                    ffmpeg.settings = settings;
                    {
                        //basic import

                        SourceDurationForCut = ProjectSegmentList[ii].MaxDuration;
                        var ssInputForCut = ProjectSegmentList[ii].SourceFile;
                        // ffRate comes from SpeedDivideByOneForCutButtons and is later used to
                        // scale the measured output length, with -1 turning that scaling off. Once
                        // an audio-kind segment is met, ffRate is set to -1 and stays so for every
                        // later segment of this run.
                        if (ffRate != -1)
                        {
                            if (ProjectSegmentList[ii].SourceFileKind == "Audio")
                            {
                                ffRate = -1;
                            }
                        }

                        // NN TN FW FH FR TB
                        if (IfSegDiverseForCut == "yy" || ListForCutFilePath[0] != host.pathOfOpenedFile)
                        {
                            // Naming variables are computed for each segment when the files differ
                            // or the single file is not the one open.
                            CutFileNameCustomizeBySegIndex(ii);
                            CutFileNameCustomizeVariable(ssInputForCut, -111, "ClassA");
                        }

                        // last seg can out source-maxduration, cutTo can be equal? ,minus 1 seconds
                        if (SourceDurationForCut < settings.CutFrom)
                        {
                            // A start past the end of the file is moved to one second before the
                            // end: with MaxDuration 60 s, CutFrom 62 s becomes 59 s.
                            settings.CutFrom = SourceDurationForCut - TimeSpan.FromSeconds(1);
                        }

                        if (SourceDurationForCut < settings.CutTo)
                        {
                            // An end past the end of the file is set to the end: with MaxDuration
                            // 60 s, CutTo 65 s becomes 60 s.
                            settings.CutTo = SourceDurationForCut;
                        }

                        //pre-read then Tasktransfer, merge rename files, comment for CF CT CL, etc
                        CutFileNameCustomizeSegmentComment(ii);

                        //after "NN"
                        int AA = HowManyRunWithInFor;
                        int BB = CountSegForCut;
                        // CF and CT are the clamped start and end, formatted by
                        // TimeSS_ForCut_F1_DurY together with MaxDuration. They feed the name
                        // tokens, the default suffix and the start-time rename further down, which
                        // looks for this CF text in the name.
                        ssWordSpForCutFrom = host.TimeSS_ForCut_F1_DurY(settings.CutFrom, settings.MaxDuration);
                        ChapterCutTo = host.TimeSS_ForCut_F1_DurY(settings.CutTo, settings.MaxDuration);
                        string CF = ssWordSpForCutFrom;
                        string CT = ChapterCutTo;
                        string ssWordPercentSpecific = "";
                        ssFileNamingCustom = "";
                        // A segment that starts at zero and ends within 1000 ms of MaxDuration is
                        // treated as the whole file, so no suffix or custom name is made and both
                        // strings stay empty. Example: MaxDuration 120 s and CutTo 119.5 s leave a
                        // gap of 500 ms.
                        if (!(settings.CutFrom == TimeSpan.Zero && Math.Abs((settings.MaxDuration - settings.CutTo).TotalMilliseconds) < 1000))
                        {
                            // Single-segment custom pattern. Tokens are replaced in a fixed order,
                            // with CDT, MDT and TDT before CD, MD and TD, so a longer token is not
                            // consumed as the shorter one plus a trailing T. Null values become
                            // empty text.
                            if (CountSegForCut == 1 && !string.IsNullOrWhiteSpace(FileNameForCut00S) && host.ToggleFileNaming.IsOn)
                            {
                                ssFileNamingCustom = FileNameForCut00S
                                    .Replace("NN", $"{AA}")
                                    .Replace("TN", $"{BB}")
                                    .Replace("CF", CF ?? "")
                                    .Replace("CT", CT ?? "")
                                    .Replace("DU", DU ?? "")
                                    .Replace("SC", SC ?? "")
                                    .Replace("CN", CN ?? "")
                                    .Replace("FW", $"{FW}")
                                    .Replace("FH", $"{FH}")
                                    .Replace("FR", FR ?? "")
                                    .Replace("TB", $"{TB}")
                                    .Replace("FS", FS ?? "")
                                    .Replace("CDT", CDT ?? "")
                                    .Replace("CD", CD ?? "")
                                    .Replace("MDT", MDT ?? "")
                                    .Replace("MD", MD ?? "")
                                    .Replace("TDT", TDT ?? "")
                                    .Replace("TD", TD ?? "");
                            }
                            else
                                if (CountSegForCut > 1 && !string.IsNullOrWhiteSpace(FileNameForCut05S) && host.ToggleFileNaming.IsOn)
                            {
                                // With several segments, a custom pattern must contain NN, or both
                                // CF and CT, so each segment's name carries its number or its
                                // range. Otherwise the run stops through CutCommandReturnVoid and
                                // shows a message.
                                if (FileNameForCut05S.Contains("NN") || (FileNameForCut05S.Contains("CF") && FileNameForCut05S.Contains("CT")))
                                {
                                    ssFileNamingCustom = FileNameForCut05S
                                        .Replace("NN", $"{AA}")
                                        .Replace("TN", $"{BB}")
                                        .Replace("CF", CF ?? "")
                                        .Replace("CT", CT ?? "")
                                        .Replace("DU", DU ?? "")
                                        .Replace("SC", SC ?? "")
                                        .Replace("CN", CN ?? "")
                                        .Replace("FW", $"{FW}")
                                        .Replace("FH", $"{FH}")
                                        .Replace("FR", FR ?? "")
                                        .Replace("TB", $"{TB}")
                                        .Replace("FS", FS ?? "")
                                        .Replace("CDT", CDT ?? "")
                                        .Replace("CD", CD ?? "")
                                        .Replace("MDT", MDT ?? "")
                                        .Replace("MD", MD ?? "")
                                        .Replace("TDT", TDT ?? "")
                                        .Replace("TD", TD ?? "");
                                }
                                else
                                {
                                    CutCommandReturnVoid();
                                    MessageBoxMaOKOnly(
                                        "The file name was customized wrongly . It must include the following variables : NN , or both CF and CT .", "");
                                    return;
                                }
                            }
                            else
                            {
                                // Default suffix when no custom pattern applies: ".__<CF>~<CT>".
                                // When two or more segments come from one file it also gets
                                // "__<count>s_<position>", so the second of three segments gives
                                // ".__<CF>~<CT>__3s_2".
                                ssWordPercentSpecific = $".__{ssWordSpForCutFrom}~{ChapterCutTo}";
                                if (CountSegForCut >= 2 && IfSegDiverseForCut != "yy")
                                {
                                    ssWordPercentSpecific = $"{ssWordPercentSpecific}__{CountSegForCut}s_{AA}";
                                }
                            }
                        }


                        // merge list
                        if (mergeWillRun == "yy")
                        {
                            if (bbSaveSrtOrChapter)
                            {
                                // One comment per cut segment, added in cut order after the fixed
                                // leading entry.
                                MergeSegListComm.Add(ProjectSegmentList[ii].SegmentCommentString);
                            }
                        }


                        // CropCrop <<< when non-Diverse, retrieve Source probe info as cutting uses probe info
                        if (host.CropButtonCheckIfRunning == "yy")
                        {
                            // During a crop, each segment's own file is probed when files differ
                            // or the file is not the one open. Its width and height replace the
                            // host's probe size for this segment's cut.
                            if (IfSegDiverseForCut == "yy" || ListForCutFilePath[0] != host.pathOfOpenedFile)
                            {
                                FFprobeGetInfoTemporarily(ProjectSegmentList[ii].SourceFile, "yy");
                                host.ProbeVideoWidth = ffprobeVideoWidthInt;
                                host.ProbeVideoHeight = ffprobeVideoHeightInt;
                            }
                        }

                        //after "WP%" or FN
                        ffmpeg.settings.OutputFile = CutAudioOrVideoOnlyMergeRename(ssInputForCut, "", "", "",
                            ssWordPercentSpecific, ssFileNamingCustom, "yya", ffmpeg.settings.SourceFileKind);
                        // The name is built by CutAudioOrVideoOnlyMergeRename from the input and
                        // the suffix or custom name, then placed by RenameForSaveFolder. That
                        // result is kept both as ssOutputNameForModify, the intended name, and as
                        // ssRevisedFileName, the final name that may be revised below.
                        ffmpeg.settings.OutputFile = RenameForSaveFolder(ffmpeg.settings.OutputFile);
                        ssOutputNameForModify = ffmpeg.settings.OutputFile;
                        ssRevisedFileName = ffmpeg.settings.OutputFile;
                        // IfFileExistRenameTemporarily returns the path the cut writes to, kept in
                        // ssOutputNameForCut. When it differs from the final name, the file is
                        // moved after the cut.
                        ffmpeg.settings.OutputFile = IfFileExistRenameTemporarily(ssOutputNameForModify);

                        ssOutputNameForCut = ffmpeg.settings.OutputFile;

                        if (CutExactString == "yy" || host.CropButtonCheckIfRunning == "yy")
                        {
                            progressDialogController?.SetTitle($"0 %" + Environment.NewLine);
                        }

                        // Progress reads "position / total segments", for example "2 / 5
                        // segments".
                        progressDialogController.SetMessage($"{HowManyRunWithInFor} / {CountSegForCut} segments");

                        // TaskFFmpegCut gets the 1-based project index (ii + 1) and the merge
                        // flag. A cancel during the cut is reported back through
                        // ffmpeg.ssCancelCut.
                        await TaskFFmpegCut("", ii + 1, "yy", "", mergeWillRun);

                        if (ffmpeg.ssCancelCut == "yy")
                        {
                            CutCommandReturnVoid();
                            return;
                        }

                        //* Seems likely that, "File muxing failure" would happen . But now we could predict if cut fail.
                        if (ii == 0)
                        {
                            // This output check runs only for the segment at project index 0 and
                            // only when all segments share one file. A missing or zero-byte output
                            // leads to deleting the empty file (delete errors are ignored), an
                            // error message unless the cut was cancelled, and the end of the run.
                            if (!File.Exists(ssOutputNameForCut) || GetFileSize(ssOutputNameForCut) == 0)
                            {
                                if (IfSegDiverseForCut != "yy")
                                {
                                    if (File.Exists(ssOutputNameForCut))
                                    {
                                        try
                                        {
                                            File.Delete(ssOutputNameForCut);
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    if (ffmpeg.ssCancelCut == "" && CutProgressIfCanceled != "yy")
                                    {
                                        host.MessageCatchVoid_A("Output File Error 2 , Cut Video");
                                    }

                                    CutCommandReturnVoid();
                                    return;
                                }
                            }
                        }


                        //***rename according to actual cut start

                        //End Seg File Rename
                        string ssOutputNameForRevise = ssOutputNameForModify;
                        // Renames the output so its name shows where the cut really started. This
                        // runs only for a non-exact cut of a non-audio source with a non-zero
                        // start, outside audio-only and crop modes. It also needs ffRate not
                        // between 0 and 1, no merge, an existing output and a source longer than
                        // 10 s.
                        if (settings.CutFrom != TimeSpan.Zero && CutExactString != "yy" && ffmpeg.settings.SourceFileKind != "Audio" && CutAudioOnlyString != "yy" && host.CropButtonCheckIfRunning != "yy")
                        {
                            if (!(ffRate > 0 && ffRate < 1))
                            {
                                if (mergeWillRun == "" && File.Exists(ssOutputNameForCut) && SourceDuration > TimeSpan.FromSeconds(10))
                                {
                                    TimeSpan tsCutOnlyDuration = TimeSpan.Zero;
                                    // ffprobe prints the container duration as a bare number of
                                    // seconds. It is parsed with the invariant culture so a dot
                                    // decimal reads the same under any locale; a parse failure
                                    // leaves the length at zero, which skips the rename.
                                    using (Process pro = NewProcess(ffprobePathClass.ffprobePath, $"-v error -select_streams v:0 -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"{ssOutputNameForCut}\""))
                                    {
                                        pro.Start();
                                        try
                                        {
                                            tsCutOnlyDuration = TimeSpan.FromSeconds(Convert.ToDouble(pro.StandardOutput.ReadToEnd(), System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                        catch
                                        {
                                        }

                                        // WaitForExit comes after ReadToEnd, so ffprobe cannot
                                        // stall on a full output pipe while this waits.
                                        pro.WaitForExit();

                                        if (tsCutOnlyDuration > TimeSpan.FromSeconds(0))
                                        {
                                            var ShorterBy = tsCutOnlyDuration;
                                            // With ffRate above 1 the measured length is divided
                                            // by it before use: ffRate 2 and a 24 s output count
                                            // as 12 s.
                                            if (ffRate > 1)
                                            {
                                                ShorterBy = tsCutOnlyDuration / ffRate;
                                            }

                                            // The real start is estimated back from CutTo as CutTo
                                            // minus the output length plus 100 ms, never below
                                            // zero. Example: CutFrom 30 s, CutTo 40 s and a 12 s
                                            // output give 28.1 s. Since 30 s is later than that,
                                            // the CF text in the name is replaced by the text for
                                            // 28.1 s.
                                            var tempTs = settings.CutTo - ShorterBy + TimeSpan.FromMilliseconds(100);
                                            if (tempTs < TimeSpan.Zero)
                                            {
                                                tempTs = TimeSpan.Zero;
                                            }

                                            if ((settings.CutFrom - tempTs) > TimeSpan.FromMilliseconds(0))
                                            {
                                                // Only the CF text is swapped; the rest of the
                                                // intended name is kept, and the file is moved to
                                                // this name below.
                                                ssRevisedFileName = ssOutputNameForModify.Replace(ssWordSpForCutFrom ?? "", host.TimeSS_ForCut_F1_DurY(tempTs, settings.MaxDuration));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Any FfmpegUtil.IfFormatChanged text is added after the start-time
                        // rename, so it lands at the very end of the final name.
                        if (FfmpegUtil.IfFormatChanged != "") //last one
                        {
                            ssRevisedFileName += FfmpegUtil.IfFormatChanged;
                        }

                        // A move is needed when the cut was written under a temporary name or the
                        // final name was revised. A clash at the final name is resolved by
                        // auto-rename for a custom name or a merge, or through CheckIfReturnAtVoid
                        // otherwise.
                        if (ssOutputNameForModify != ssOutputNameForCut || ssOutputNameForCut != ssRevisedFileName)
                        {
                            if (File.Exists(ssRevisedFileName) && ssFileNamingCustom != "")
                            {
                                // With a custom name, an existing file at the final name leads to
                                // IfFileExistAutoRename with 1, without asking
                                // outputFilenameCheckIfExist.
                                ssRevisedFileName = IfFileExistAutoRename(ssRevisedFileName, 1);
                            }
                            else
                            {
                                if (mergeWillRun == "yy")
                                {
                                    // While merging, the pieces are deleted after the merge, so a
                                    // clash is simply auto-renamed.
                                    ssRevisedFileName = IfFileExistAutoRename(ssRevisedFileName, 1);
                                }
                                else
                                {
                                    // outputFilenameCheckIfExist reports through
                                    // CheckIfReturnAtVoid: "yy" stops the run and "ToModify" asks
                                    // for an auto-renamed target.
                                    outputFilenameCheckIfExist(ssRevisedFileName);
                                    if (CheckIfReturnAtVoid == "yy")
                                    {
                                        // Stopping here deletes the file just cut, ignoring delete
                                        // errors, before the common cleanup.
                                        try
                                        {
                                            File.Delete(ssOutputNameForCut);
                                        }//don't forget the first file, it has to be cleared
                                        catch
                                        {
                                        }

                                        CutCommandReturnVoid();
                                        return;
                                    }

                                    // The second argument of IfFileExistAutoRename is 1 for a
                                    // custom name and 0 otherwise.
                                    if (CheckIfReturnAtVoid == "ToModify")
                                    {
                                        int nn = 0;
                                        if (ssFileNamingCustom != "")
                                        {
                                            nn = 1;
                                        }

                                        ssRevisedFileName = IfFileExistAutoRename(ssRevisedFileName, nn);
                                    }
                                }
                            }

                            // File.Move without the overwrite flag throws when the target exists,
                            // which is why the clash handling above must come first.
                            File.Move(ssOutputNameForCut ?? "", ssRevisedFileName ?? "");
                        }


                        //// merge is the last of all Segment
                        if (mergeWillRun == "yy")
                        {
                            if (mergeSegTypeStringZ == "")
                            {
                                // Plain merge: the separator file, if any, goes before every
                                // segment except the first. Example with three segments: seg1,
                                // sep, seg2, sep, seg3.
                                if(IfCutIsSeparatorSegment=="yy" && SeparatorSegmentListZ.Count >= 1 && HowManyRunWithInFor!=1)
                                {
                                    fileList.Add(SeparatorSegmentListZ[0]);
                                }
                                fileList.Add(ssRevisedFileName);
                            }
                            else if (mergeSegTypeStringZ == "MergeTypeComment")
                            {
                                // Merge by comment: each entry is "comment\t\tCutFrom
                                // ms\tindex\tpath\tsource". The double tab lets the later split
                                // take off the comment as the sort and group key.
                                llMergeSaveSegInfoAll.Add(
                                    settings.SegmentCommentString + "\t\t" + settings.CutFrom.TotalMilliseconds +
                                    "\t" + ii + "\t" + ssRevisedFileName + "\t" + settings.SourceFile);
                            }
                            else if (mergeSegTypeStringZ == "MergeTypeSource")
                            {
                                var ssSource = settings.SourceFile;
                                // Merge by source groups runs of consecutive segments with the
                                // same source: when the source changes, a copy of the current
                                // group is stored and a new one begins. Sources A, A, B, A give
                                // three groups [A, A], [B], [A]. Entries are "CutFrom
                                // ms\tindex\tpath\tsource\tcomment".
                                if (HowManyRunWithInFor > 1 && ssSource != mergeCommCompare)
                                {
                                    var sub1 = new List<string>(mergeSegListSub);
                                    mergeSegListListA.Add(sub1);
                                    mergeSegListSub.Clear();
                                }

                                mergeSegListSub.Add(settings.CutFrom.TotalMilliseconds + "\t" + ii + "\t" +
                                                    ssRevisedFileName + "\t" +
                                                    ssSource + "\t" + settings.SegmentCommentString);
                                mergeCommCompare = ssSource;
                            }
                        }

                        //CutButton Merge Auto Save List List
                        if (mergeWillRun == "" && File.Exists(ssRevisedFileName))
                        {
                            // Without merging, each existing result is added to the result list
                            // right away; the third argument is "yy" when the segments come from
                            // different files.
                            if (IfSegDiverseForCut == "yy")
                            {
                                await host.CutResultFileListAddVoid(ssRevisedFileName, "", "yy");
                            }
                            else
                            {
                                await host.CutResultFileListAddVoid(ssRevisedFileName, "", "");
                            }
                        }

                        int KK = HowManyRunWithInFor;
                        HowManyRunWithInFor = KK + 1;
                        // ttSum adds this segment's CutDuration, the total later passed to the
                        // plain merge; grouped merges compute their own sums.
                        ttSum += settings.CutDuration;

                        // A cancel during progress leaves at once. Unlike the other stops this
                        // skips CutCommandReturnVoid, though the finally block still runs.
                        if (CutProgressIfCanceled == "yy")
                        {
                            return;
                        }
                    }
                } // of Foreach

                // The group still being filled is stored after the loop. In merge by comment this
                // list is empty and is dropped by the Clear before regrouping.
                var sub2 = new List<string>(mergeSegListSub);
                mergeSegListListA.Add(sub2);


                // if Merge
                if (mergeWillRun == "yy")
                {
                    if (fileList.Count >= 2 || llMergeSaveSegInfoAll.Count >= 2 || mergeSegListListA.Count >= 1)
                    {
                        //source name, source path, the same, different file,different video
                        ssOutputNameForCut = "";
                        ssRevisedFileName = "";
                        ssOutputNameForModify = "";
                        ssFileNamingCustom = "";
                        // ssKindFirstSeg, the kind of the first cut segment, is passed when every
                        // merged name is built.
                        string ssKindFirstSeg = ProjectSegmentList[ListForCutSegIndex[0]].SourceFileKind;

                        // ssSepBookO comes from OutputNameSepBook and is added to default merged
                        // names; custom merged names get it with a trailing underscore.
                        string ssSepBookO = OutputNameSepBook(IfCutIsSeparatorSegment,"", KindCurrentVideo);
                        string ssSepBookForNaming = "";
                        if (ssSepBookO != "")
                        {
                            ssSepBookForNaming = ssSepBookO+"_";
                        }

                        if (mergeSegTypeStringZ == "")
                        {
                            // DiffFileList counts the distinct source files among the cut segments
                            // and chooses between the many-file and one-file default names.
                            int DiffFileList = ListForCutFilePath.Distinct().Count();
                            if (!string.IsNullOrWhiteSpace(FileNameForCut22S) && host.ToggleFileNaming.IsOn)
                            {
                                if (IfSegDiverseForCut == "yy" || ListForCutFilePath[0] != host.pathOfOpenedFile)
                                {
                                    CutFileNameCustomizeBySegIndex(ListForCutSegIndex[0]);
                                    CutFileNameCustomizeVariable(ListForCutFilePath[0], -111, "ClassA");
                                }

                                string NN = NamingEmptyS;
                                int TN = CountSegForCut;
                                // In the custom merge pattern, CF and CT come from the first cut
                                // segment and CFL and CTL from the last. CFL and CTL are replaced
                                // before CF and CT because "CF" and "CT" begin the longer tokens.
                                // NN becomes NamingEmptyS here.
                                string CF = host.TimeSS_ForCut_F1_DurN(ProjectSegmentList[ListForCutSegIndex[0]].CutFrom);
                                string CT = host.TimeSS_ForCut_F1_DurN(ProjectSegmentList[ListForCutSegIndex[0]].CutTo);
                                string CFL = host.TimeSS_ForCut_F1_DurN(ProjectSegmentList[ListForCutSegIndex[ListForCutSegIndex.Count - 1]].CutFrom);
                                string CTL = host.TimeSS_ForCut_F1_DurN(ProjectSegmentList[ListForCutSegIndex[ListForCutSegIndex.Count - 1]].CutTo);
                                CutFileNameCustomizeSegmentComment(ListForCutSegIndex[0]);
                                ssOutputNameForModify = FileNameForCut22S
                                    .Replace("NN", NN ?? "")
                                    .Replace("TN", $"{TN}")
                                    .Replace("CFL", CFL ?? "")
                                    .Replace("CTL", CTL ?? "")
                                    .Replace("CF", CF ?? "")
                                    .Replace("CT", CT ?? "")
                                    .Replace("DU", DU ?? "")
                                    .Replace("SC", SC ?? "")
                                    .Replace("CN", CN ?? "")
                                    .Replace("FW", $"{FW}")
                                    .Replace("FH", $"{FH}")
                                    .Replace("FR", FR ?? "")
                                    .Replace("TB", $"{TB}")
                                    .Replace("FS", FS ?? "")
                                    .Replace("CDT", CDT ?? "")
                                    .Replace("CD", CD ?? "")
                                    .Replace("MDT", MDT ?? "")
                                    .Replace("MD", MD ?? "")
                                    .Replace("TDT", TDT ?? "")
                                    .Replace("TD", TD ?? "") + ssSepBookForNaming;
                            }
                            else
                            if (DiffFileList > 1)
                            {
                                // Many-file default name: the first file's name, cut to 33
                                // characters plus " ~~" when longer. Example: 5 segments from 2
                                // files with first file "trip" give
                                // "ManyFileCut_Merged_5_Segments_From_2_Files__trip", with any
                                // ssSepBookO text before the "__".
                                var ssFileN = Path.GetFileNameWithoutExtension(ListForCutFilePath[0]);
                                if (ssFileN.Length > 33)
                                {
                                    ssFileN = ssFileN.Substring(0, 33) + " ~~";
                                }

                                ssFileNamingCustom = $"ManyFile" + $"Cut_Merged_{CountSegForCut}_Segments_From_{DiffFileList}_Files{ssSepBookO}" + $"__{ssFileN}";
                            }
                            else
                            {
                                // One-file default name: "__Merged_<count>s", plus the start of
                                // the first segment and the start (not the end) of the last, as
                                // ".__<first CF>~~<last CF>".
                                ssFileNamingCustom = $"__Merged_{CountSegForCut}s{ssSepBookO}";
                                var ss_CutF = host.TimeSS_ForCut_F1_DurN(ProjectSegmentList[ListForCutSegIndex[0]].CutFrom);
                                var ss_CutL = host.TimeSS_ForCut_F1_DurN(ProjectSegmentList[ListForCutSegIndex[ListForCutSegIndex.Count - 1]].CutFrom);
                                ssRevisedFileName = $".__{ss_CutF}~~{ss_CutL}";
                            }

                            // The merged name takes the same path as a single cut: it is built,
                            // placed in the save folder, given any IfFormatChanged text, then
                            // checked for a clash.
                            ssOutputNameForCut = CutAudioOrVideoOnlyMergeRename(ListForCutFilePath[0], "", "yy", ssFileNamingCustom, ssRevisedFileName, ssOutputNameForModify, "yyb", ssKindFirstSeg);
                            ssOutputNameForCut = RenameForSaveFolder(ssOutputNameForCut);
                            if (FfmpegUtil.IfFormatChanged != "") //last one
                            {
                                ssOutputNameForCut += FfmpegUtil.IfFormatChanged;
                            }

                            outputFilenameCheckIfExist(ssOutputNameForCut);
                            // Stopping on a clash deletes every piece in fileList, separator
                            // entries included, because no merge will use them.
                            if (CheckIfReturnAtVoid == "yy")
                            {
                                for (int ii = 0; ii < fileList.Count; ii++)
                                {
                                    try
                                    {
                                        File.Delete(fileList[ii]);
                                    }
                                    catch
                                    {
                                    }
                                }

                                CutCommandReturnVoid();
                                return;
                            }

                            // "ToModify" gives the merged file an auto-renamed name with 1, as
                            // custom names get for single cuts.
                            if (CheckIfReturnAtVoid == "ToModify")
                            {
                                ssOutputNameForCut = IfFileExistAutoRename(ssOutputNameForCut, 1);
                            }

                            //*merge

                            CutMergeMessageVoid();
                            // ffmpeg.Merge joins fileList in list order into ssOutputNameForCut.
                            // ttSum is the summed CutDuration of the cut segments and does not
                            // include the separator.
                            await ffmpeg.Merge(ssOutputNameForCut, fileList, ttSum);


                            //merge save info
                            if (bbSaveSrtOrChapter)
                            {
                                await CutInfoSaveVoid_DurationList(fileList,IfCutIsSeparatorSegment, TimeSpan.Zero);

                                //save merged srt
                                if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                                {
                                    // The subtitle file takes the merged file's name with ".srt"
                                    // in the same folder, so "out.mp4" gives "out.srt".
                                    var outfileSrt = Path.Combine(Path.GetDirectoryName(ssOutputNameForCut), Path.GetFileNameWithoutExtension(ssOutputNameForCut) + ".srt");
                                    VoidSaveSegmentListForCut(ListForCutFilePath[0], outfileSrt, "FromMerge", "");
                                }

                                //merge chapter
                                if (host.ChapterAdd_Seg_ToggleButton.IsOn)
                                {
                                    await ChapterAddForMerge("SegmentCut", ssOutputNameForCut, "");
                                }
                            }

                            // The merged pieces in fileList go to FileDeleteVoid_Merge_SepExact
                            // with "yy" for the separator, since this plain merge is the only
                            // merge of the run.
                            FileDeleteVoid_Merge_SepExact(fileList, "yy");

                            //Auto List add, file only
                            string ssCauseDiverse = "";
                            if (IfSegDiverseForCut == "yy")
                            {
                                ssCauseDiverse = "yy";
                            }

                            await host.CutResultFileListAddVoid(ssOutputNameForCut, "CutResultMerge", ssCauseDiverse);
                        }
                        else
                        {
                            if (mergeSegTypeStringZ == "MergeTypeComment")
                            {
                                // Sorting puts equal comments together because each line starts
                                // with its comment. The rest is compared as text, so CutFrom
                                // milliseconds may not come out in numeric order; each group is
                                // reordered with ComparerWinExplorerLike below.
                                llMergeSaveSegInfoAll.Sort();
                                mergeSegListListA.Clear();
                                mergeSegListSub.Clear();
                                mergeCommCompare = "";
                                for (int ii = 0; ii < llMergeSaveSegInfoAll.Count; ii++)
                                {
                                    // Splitting on the double tab gives [comment, rest], and a new
                                    // group starts whenever the comment differs from the previous
                                    // line. Each stored entry is "rest\tcomment", the same
                                    // five-field layout as merge by source: CutFrom ms, index,
                                    // path, source, comment.
                                    var split1 = llMergeSaveSegInfoAll[ii].Split("\t\t");
                                    {
                                        if (split1.Length >= 2)
                                        {
                                            if (ii > 0 && split1[0] != mergeCommCompare)
                                            {
                                                var sub1 = new List<string>(mergeSegListSub);
                                                mergeSegListListA.Add(sub1);
                                                mergeSegListSub.Clear();
                                            }

                                            mergeSegListSub.Add(split1[1]+"\t"+split1[0]);
                                            mergeCommCompare = split1[0];
                                        }
                                    }
                                }

                                var sub3 = new List<string>(mergeSegListSub);
                                mergeSegListListA.Add(sub3);
                            }

                            if (mergeSegTypeStringZ == "MergeTypeSource")
                            {
                                //in case during cut , video stop,save
                                DuringCutSourcePathTemp = host.pathOfOpenedFile;
                                if (host.CropButtonCheckIfRunning == "yy" && !string.IsNullOrWhiteSpace(host.pathOfOpenedFile))
                                {
                                    DuringCutProbeWidth = host.ProbeVideoWidth;
                                    DuringCutProbeHeight = host.ProbeVideoHeight;
                                }
                            }

                            List<string> llTempA = new(4);
                            List<string> llTempPath = new(4);
                            List<string> llTempSourcePath = new(4);

                            // Each group becomes one merged file, or stays a single file when it
                            // has one entry. Per-group state (LLMergeIndexComm, the path lists,
                            // ttSum and the comment list) is reset at the start of each group.
                            for (int ii = 0; ii < mergeSegListListA.Count; ii++)
                            {
                                var array = mergeSegListListA[ii].ToArray();

                                if (mergeSegTypeStringZ == "MergeTypeComment")
                                {
                                    // Only groups by comment are reordered; groups by source keep
                                    // the order in which their segments were cut.
                                    Array.Sort(array, new ComparerWinExplorerLike());
                                }

                                LLMergeIndexComm.Clear();
                                llTempA.Clear();
                                llTempA = array.ToList();
                                llTempPath.Clear();
                                llTempSourcePath.Clear();
                                ttSum = TimeSpan.Zero;
                                if (bbSaveSrtOrChapter)
                                {
                                    MergeSegListComm.Clear();
                                    MergeSegListComm.Add("asdERT567Comment");
                                }

                                for (int iid = 0; iid < llTempA.Count; iid++)
                                {
                                    // Entry fields: [0] CutFrom ms, [1] project index, [2] cut
                                    // file path, [3] source file, [4] comment. Lines with fewer
                                    // than five fields are skipped.
                                    var tokens = llTempA[iid].Split('\t');

                                    if (tokens.Length >= 5)
                                    {
                                        // ii_Settings is the project index. It feeds
                                        // LLMergeIndexComm, whose first and last items are used
                                        // for names below, and ttSum for this group's merge.
                                        if (int.TryParse(tokens[1], out int ii_Settings))
                                        {
                                            LLMergeIndexComm.Add(ii_Settings);
                                            ttSum += ProjectSegmentList[ii_Settings].CutDuration;
                                        }

                                        // import the data, iid! not ii!
                                        if (iid == 0 && mergeSegTypeStringZ == "MergeTypeSource" && IfCutIsSeparatorSegment == "yy")
                                        {
                                            // For a group by source with a separator, the first
                                            // entry makes that group's source current and cuts a
                                            // new separator from it. During a crop it also sets
                                            // the probe size from that source.
                                            SourceFile = tokens[3];
                                            if (host.CropButtonCheckIfRunning == "yy")
                                            {
                                                host.ProbeVideoWidth = SourceVideoWidth;
                                                host.ProbeVideoHeight = SourceVideoHeight;
                                            }

                                            // Each group cuts its own separator, so the one held
                                            // for the group before (or for the whole cut) is
                                            // deleted, even when that group had one segment and
                                            // used none.
                                            SeparatorSegmentFileDeleteVoid();
                                            await SeparatorSegmentTaskCut("CutBulk", KindCurrentVideo, SourceCodecShort, SourceStartTimeV, "");
                                        }

                                        //merge file placement paths
                                        if (IfCutIsSeparatorSegment == "yy" && SeparatorSegmentListZ.Count >= 1 && iid != 0)
                                        {
                                            // The separator path goes before every entry except
                                            // the first, as in the plain merge.
                                            llTempPath.Add(SeparatorSegmentListZ[0]);
                                        }
                                        llTempPath.Add(tokens[2]);

                                        llTempSourcePath.Add(tokens[3]);
                                        if (bbSaveSrtOrChapter)
                                        {
                                            MergeSegListComm.Add(tokens[4]);
                                        }
                                    }
                                }

                                // howManyFilesToMerge counts entries, not separators. A one-entry
                                // group is not merged: its cut file goes to the result list
                                // unchanged, flagged "yy".
                                int howManyFilesToMerge = mergeSegListListA[ii].Count;
                                if (howManyFilesToMerge == 1)
                                {
                                    await host.CutResultFileListAddVoid(llTempPath[0], "CutResultMerge", "yy");
                                }
                                else
                                {
                                    // ifSegDiverseTemp is "yy" when the group has more than one
                                    // distinct source, and always for groups by source. It is
                                    // passed to the subtitle save.
                                    string ifSegDiverseTemp = "nn";
                                    int howManyDifferentTemp = llTempSourcePath.Distinct().Count();
                                    if (howManyDifferentTemp > 1 || mergeSegTypeStringZ == "MergeTypeSource")
                                    {
                                        ifSegDiverseTemp = "yy";
                                    }

                                    if (!string.IsNullOrWhiteSpace(FileNameForCut22S) && host.ToggleFileNaming.IsOn)
                                    {
                                        if (ifSegDiverseTemp == "yy" || llTempSourcePath[0] != host.pathOfOpenedFile)
                                        {
                                            CutFileNameCustomizeBySegIndex(LLMergeIndexComm[0]);
                                            CutFileNameCustomizeVariable(llTempSourcePath[0], -111, "ClassA");
                                        }

                                        string NN = NamingEmptyS;
                                        int TN = howManyFilesToMerge;
                                        // Custom pattern for a group: the first and last segments
                                        // are taken in LLMergeIndexComm order, and all four times
                                        // are formatted against the first segment's MaxDuration.
                                        // The replacement order matches the plain merge.
                                        string CF = host.TimeSS_ForCut_F1_DurY(ProjectSegmentList[LLMergeIndexComm[0]].CutFrom, ProjectSegmentList[LLMergeIndexComm[0]].MaxDuration);
                                        string CT = host.TimeSS_ForCut_F1_DurY(ProjectSegmentList[LLMergeIndexComm[0]].CutTo, ProjectSegmentList[LLMergeIndexComm[0]].MaxDuration);
                                        string CFL = host.TimeSS_ForCut_F1_DurY(ProjectSegmentList[LLMergeIndexComm[^1]].CutFrom, ProjectSegmentList[LLMergeIndexComm[0]].MaxDuration);
                                        string CTL = host.TimeSS_ForCut_F1_DurY(ProjectSegmentList[LLMergeIndexComm[^1]].CutTo, ProjectSegmentList[LLMergeIndexComm[0]].MaxDuration);
                                        CutFileNameCustomizeSegmentComment(LLMergeIndexComm[0]);

                                        ssOutputNameForModify = FileNameForCut22S
                                            .Replace("NN", NN ?? "")
                                            .Replace("TN", $"{TN}")
                                            .Replace("CFL", CFL ?? "")
                                            .Replace("CTL", CTL ?? "")
                                            .Replace("CF", CF ?? "")
                                            .Replace("CT", CT ?? "")
                                            .Replace("DU", DU ?? "")
                                            .Replace("SC", SC ?? "")
                                            .Replace("CN", CN ?? "")
                                            .Replace("FW", $"{FW}")
                                            .Replace("FH", $"{FH}")
                                            .Replace("FR", FR ?? "")
                                            .Replace("TB", $"{TB}")
                                            .Replace("FS", FS ?? "")
                                            .Replace("CDT", CDT ?? "")
                                            .Replace("CD", CD ?? "")
                                            .Replace("MDT", MDT ?? "")
                                            .Replace("MD", MD ?? "")
                                            .Replace("TDT", TDT ?? "")
                                            .Replace("TD", TD ?? "")
                                            + ssSepBookForNaming;
                                    }
                                    else
                                    if (howManyFilesToMerge >= 2)
                                    {
                                        // The comment of the group's first segment is added to
                                        // default names unless it is blank, equals "   Comment
                                        // ", or the grouping is by source. Otherwise it is cut to
                                        // 33 characters, trimmed at the end and given a "__"
                                        // prefix.
                                        var ssComment = ProjectSegmentList[LLMergeIndexComm[0]].SegmentCommentString;
                                        if (ssComment == "   Comment   " || string.IsNullOrWhiteSpace(ssComment) || mergeSegTypeStringZ == "MergeTypeSource")
                                        {
                                            ssComment = "";
                                        }
                                        else
                                        {
                                            if (ssComment.Length > 33)
                                            {
                                                ssComment = ssComment.Substring(0, 33);
                                            }

                                            ssComment = ssComment.TrimEnd();
                                            ssComment = $"__{ssComment}";
                                        }

                                        if (howManyDifferentTemp > 1)
                                        {
                                            var ssFileN = Path.GetFileNameWithoutExtension(llTempSourcePath[0]);
                                            if (ssFileN.Length > 33)
                                            {
                                                ssFileN = ssFileN.Substring(0, 33) + " ~~";
                                            }

                                            // Example: a group of 3 segments from 2 files, with
                                            // first file "trip" and comment "goal", gives
                                            // "ManyFileCut_Merged_3_Segments_From_2_Files__trip__goal".
                                            ssFileNamingCustom = $"ManyFile" + $"Cut_Merged_{howManyFilesToMerge}_Segments_From_{howManyDifferentTemp}_Files{ssSepBookO}" + $"__{ssFileN}{ssComment}";
                                        }
                                        else
                                        {
                                            // One-source group: "__Merged_<count>s", plus
                                            // ".__<first CF>~~<last CF><comment>".
                                            ssFileNamingCustom = $"__Merged_{howManyFilesToMerge}s{ssSepBookO}";
                                            ssRevisedFileName = $".__{host.TimeSS_ForCut_F1_DurY(ProjectSegmentList[LLMergeIndexComm[0]].CutFrom, ProjectSegmentList[LLMergeIndexComm[0]].MaxDuration)}" + $"~~{host.TimeSS_ForCut_F1_DurY(ProjectSegmentList[LLMergeIndexComm[^1]].CutFrom, ProjectSegmentList[LLMergeIndexComm[0]].MaxDuration)}{ssComment}";
                                        }
                                    }

                                    ssOutputNameForCut = CutAudioOrVideoOnlyMergeRename(llTempSourcePath[0], "", "yy", ssFileNamingCustom, ssRevisedFileName, ssOutputNameForModify, "yyb", ssKindFirstSeg);
                                    ssOutputNameForCut = RenameForSaveFolder(ssOutputNameForCut);
                                    if (FfmpegUtil.IfFormatChanged != "") //last one
                                    {
                                        ssOutputNameForCut += FfmpegUtil.IfFormatChanged;
                                    }

                                    outputFilenameCheckIfExist(ssOutputNameForCut);
                                    // Stopping on a clash deletes this group's pieces in
                                    // llTempPath, separator entries included; files from groups
                                    // merged earlier stay.
                                    if (CheckIfReturnAtVoid == "yy")
                                    {
                                        for (int ii2 = 0; ii2 < llTempPath.Count; ii2++)
                                        {
                                            try
                                            {
                                                File.Delete(llTempPath[ii2]);
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        CutCommandReturnVoid();
                                        return;
                                    }

                                    if (CheckIfReturnAtVoid == "ToModify")
                                    {
                                        ssOutputNameForCut = IfFileExistAutoRename(ssOutputNameForCut, 1);
                                    }

                                    //*merge
                                    CutMergeMessageVoid();
                                    // ttSum holds only this group's durations, summed in the entry
                                    // loop above.
                                    await ffmpeg.Merge(ssOutputNameForCut, llTempPath, ttSum);


                                    //merge save info
                                    if (bbSaveSrtOrChapter)
                                    {
                                        await CutInfoSaveVoid_DurationList(llTempPath, IfCutIsSeparatorSegment, TimeSpan.Zero);

                                        //save merged srt
                                        if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                                        {
                                            var outfileSrt = Path.Combine(Path.GetDirectoryName(ssOutputNameForCut), Path.GetFileNameWithoutExtension(ssOutputNameForCut) + ".srt");
                                            // The group's subtitle list is saved next to its
                                            // merged file, using the group's first source and its
                                            // diverse flag.
                                            VoidSaveSegmentListForCut(llTempSourcePath[0], outfileSrt, "FromMerge", ifSegDiverseTemp);
                                        }

                                        //merge chapter
                                        if (host.ChapterAdd_Seg_ToggleButton.IsOn)
                                        {
                                            await ChapterAddForMerge("SegmentCut", ssOutputNameForCut, "");
                                        }
                                    }

                                    // Groups by source cut their own separator; by comment the
                                    // one separator goes with the last group. A separator that no
                                    // merge deleted (the last group had one segment) is deleted
                                    // by CutCommandReturnVoid.
                                    string ssIfToDeleteSeparator = "";
                                    if (mergeSegTypeStringZ == "MergeTypeSource" || ii == mergeSegListListA.Count - 1)
                                    {
                                        ssIfToDeleteSeparator = "yy";
                                    }
                                    FileDeleteVoid_Merge_SepExact(llTempPath, ssIfToDeleteSeparator);

                                    // The merged group is flagged "yy" in the result list when it
                                    // came from two or more sources.
                                    if (howManyDifferentTemp >= 2)
                                    {
                                        await host.CutResultFileListAddVoid(ssOutputNameForCut, "CutResultMerge", "yy");
                                    }
                                    else
                                    {
                                        await host.CutResultFileListAddVoid(ssOutputNameForCut, "CutResultMerge", "");
                                    }
                                }
                            }
                        }

                        // A cancel during merging leaves here without CutCommandReturnVoid; the
                        // finally block still clears the lists.
                        if (CutProgressIfCanceled == "yy")
                        {
                            return;
                        }
                    }
                }


                // Normal end of the run. After CutCommandReturnVoid, the probe size saved before
                // groups by source is restored, if a crop is running and a file is open.
                CutCommandReturnVoid();

                if (mergeWillRun == "yy" && mergeSegListListA.Count >= 1 && mergeSegTypeStringZ == "MergeTypeSource")
                {
                    if (host.CropButtonCheckIfRunning == "yy" && !string.IsNullOrWhiteSpace(host.pathOfOpenedFile))
                    {
                        host.ProbeVideoWidth = DuringCutProbeWidth;
                        host.ProbeVideoHeight = DuringCutProbeHeight;
                    }
                }

                // A system sound marks the end when at least one segment was cut and the beep
                // option is on.
                if (CountSegForCut >= 1 && BeepAfterCuttingBool)
                {
                    System.Media.SystemSounds.Hand.Play();
                }
            }
            catch (Exception EX)
            {
                // Any exception is reported with its full text, the run is wound down through
                // CutCommandReturnVoid, and the taskbar progress is set to the error state.
                host.CatchVoidEx("\n\n" + EX.ToString(), "Catch, Cut Video");
                CutCommandReturnVoid();
                host.TaskbarInfo.ProgressState = TaskbarItemProgressState.Error;
            }
            finally
            {
                // Runs on every exit, early returns included, so the cut index and path lists, the
                // merge index list, and the comment and duration lists are empty before the next
                // run.
                host.UndoNotToAdd = "";
                CutAudioVideoStringToNullVoid();
                ListForCutSegIndex.Clear();
                ListForCutFilePath.Clear();
                LLMergeIndexComm.Clear();
                MergeSegListComm.Clear();
                {
                    MergeSegListDur.Clear();
                }
            }
        }, false);
    }
}
