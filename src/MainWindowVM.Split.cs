/*
 * Splits media into timed pieces, either by laying out a segment grid on the current source or by
 * cutting each checked file in the list into separate output files. The bulk commands share one
 * order: VoidToMakeCheckBoxClass builds the checked rows, VoidBulkSplitCheckAllBeforeSplit
 * validates them, SplitVoidBeforeForeach saves the opened file's frame size and starts the cut
 * session, VoidBulkSplitCut runs once per row, and VoidBulkSplitFinish restores state on the exits
 * that reach it. A row's piece count and length come from a count, a time span or a size target.
 * VoidBulkSplitCut turns them into ProjectSettings entries, placing video boundaries at key frames
 * or at points measured from short sample cuts. CheckIfReturnAtVoid set to "yy" tells a caller to
 * stop, and FileListCheckBoxClass, ProjectForCutting and ffmpeg.settings are shared across these
 * methods.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GongSolutions.Wpf.DragDrop;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;

namespace SelvaTro
{
    sealed partial class MainWindowVM : ViewModelBase
    {
        #region  Bulk Split
        /// <summary>
        /// Clears the segments through RemoveAllSegMainVoid and adds piece segments laid end to end
        /// from zero, each timepiece long except the last, which runs to DDDurationAB and takes the
        /// remainder. For example, 3 pieces of 34 s on a 100 s source give 0–34, 34–68 and 68–100
        /// s; with 1 piece the loop is skipped and one segment covers the whole source.
        /// </summary>
        void SplitMakeSegmentVoid(int piece, TimeSpan timepiece)
        {
            try
            {
                // UndoNotToAdd stays "yy" while the segments are rebuilt and is reset in finally,
                // so it is cleared even when the source check returns early or an exception is
                // caught.
                host.UndoNotToAdd = "yy";
                if (host.SourceNullReturnVoid()) { return; }
                // RemoveAllSegMainVoid and RemoveAllSegFinishVoid bracket the additions; an
                // exception between them skips the finishing call and goes to the catch.
                RemoveAllSegMainVoid("yy");
                TimeSpan aa = TimeSpan.Zero;
                TimeSpan bb = TimeSpan.Zero;
                for (int ii = 0; ii < piece - 1; ii++)
                {
                    // aa takes the previous end, so each segment starts where the last one stopped
                    // and the pieces neither overlap nor leave gaps.
                    aa = bb;
                    bb += timepiece;
                    SegmentAddVoid(aa, bb, "", true);
                }
                // The last start is computed as (piece - 1) × timepiece, and its end is the source
                // duration, so any remainder or shortfall of the grid lands in this segment.
                SegmentAddVoid((double)(piece - 1) * timepiece, host.DDDurationAB, "", true);
                // The preset grid is hidden only on success; after an exception it stays as it
                // was.
                host.SplitPresetGridRoot.Visibility = Visibility.Hidden;
                RemoveAllSegFinishVoid();
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Split Make Segment");
            }
            finally { host.UndoNotToAdd = ""; }
        }
        /// <summary>
        /// Reads the count from textBoxSplitByHowMany and turns it into a piece length for
        /// SplitMakeSegmentVoid; a null count reads as 0 and, like any count below 1, does nothing.
        /// </summary>
        public RelayCommand SplitByHowManyMakeSegmentRelayCom
        {
            get => new(() =>
            {
                // The piece length is the duration in whole seconds divided by the count, rounded
                // up. For example, 100 s in 3 pieces gives 34 s each, with a last piece of 32 s.
                // When that would push the grid past the end, the exact quotient is used instead.
                int piece = host.textBoxSplitByHowMany.Value.GetValueOrDefault();
                if (piece <= 0) { return; }
                int aa = 0;
                int bb;
                int cc = (int)host.DDDurationAB.TotalSeconds;
                // Only the remainder is kept in aa; the quotient DivRem returns is discarded and
                // recomputed as cc / piece below.
                Math.DivRem(cc, piece, out aa);
                if (aa == 0)
                {
                    bb = cc / piece;
                }
                else
                {
                    bb = cc / piece + 1;
                }
                TimeSpan timepiece = TimeSpan.FromSeconds(bb);
                // The check catches counts so high that the rounded-up length would make the last
                // piece start at or past the end. For example, 10 s in 6 pieces rounds up to 2 s,
                // and 5 × 2 = 10 ≥ 10, so the length becomes 10 / 6 ≈ 1.667 s and the last piece
                // starts at about 8.33 s.
                if ((piece - 1) * bb >= cc)
                {
                    timepiece = TimeSpan.FromSeconds((double)cc / piece);
                }
                SplitMakeSegmentVoid(piece, timepiece);
            });
        }
        /// <summary>
        /// Splits the current source into pieces of the length in textBoxSplitByTime; the final
        /// piece is shorter when the duration is not a whole multiple of that length.
        /// </summary>
        public RelayCommand SplitByTimeMakeSegmentRelayCom
        {
            get => new(() =>
            {
                // A missing length, or one under 1 s, is reset to zero in the box and nothing else
                // happens.
                if (host.textBoxSplitByTime.Value is not null && host.textBoxSplitByTime.Value >= TimeSpan.FromSeconds(1))
                { }
                else
                {
                    host.textBoxSplitByTime.Value = TimeSpan.Zero;
                    return;
                }
                TimeSpan timepiece = host.textBoxSplitByTime.Value.Value;
                // The piece count is the ceiling of the whole-second duration over the piece
                // length, so the segment grid stays within the source. For example, 95 s at 30 s
                // gives 4 pieces, and 100 s at 1.9 s gives 53.
                int bb = (int)host.DDDurationAB.TotalSeconds;
                int aa = (int)Math.Ceiling(bb / timepiece.TotalSeconds);
                SplitMakeSegmentVoid(aa, timepiece);
            });
        }
        /// <summary>
        /// Runs synchronously and returns an already completed task; its outcome is carried in
        /// CheckIfReturnAtVoid, which is "yy" when the caller must stop and "" otherwise.
        /// </summary>
        Task VoidBulkSplitCheckAllBeforeSplit()
        {
            CheckIfReturnAtVoid = "";
            // Any playing media is paused before the checks, even when a check then stops the
            // split.
            if (host.mmkk.IsPlaying) { host.mmkk.SetPause(true); }
            // A "Cancel" value in CheckBoxClassFileInvalid stops without any message.
            if (CheckBoxClassFileInvalid == "Cancel")
            {
                CheckIfReturnAtVoid = "yy";
                return Task.CompletedTask;
            }
            if (FileListCheckBoxClass.Count == 0)
            {
                // The "check at least one file" message shows only when CheckBoxClassFileInvalid
                // is empty; any other value stops silently.
                if (CheckBoxClassFileInvalid == "")
                {
                    MessageBoxMaOKOnly("Please check at least one file to cut .", "");
                }
                CheckIfReturnAtVoid = "yy";
                return Task.CompletedTask;
            }
            // Lists of 100 or more checked files need an explicit OK; any other answer stops.
            if (FileListCheckBoxClass.Count >= 100)
            {
                if (MessageBoxMaYesCancelO($"Are you sure to split the {FileListCheckBoxClass.Count} files ?", "", "OK", "Cancel") != MessageBoxResult.OK)
                {
                    CheckIfReturnAtVoid = "yy";
                    return Task.CompletedTask;
                }
            }
            // The Temp folder under local application data is created here because
            // VoidBulkSplitCut writes its sample cuts into it.
            string sourceTempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");
            if (!Directory.Exists(sourceTempFolder))
            {
                Directory.CreateDirectory(sourceTempFolder);
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Runs once before the per-file loop: resets breakCount, which VoidBulkSplitCut raises for
        /// each file whose first output is missing or empty, saves the opened file's frame size,
        /// and starts the cut session through CutVoidCommonAtBegin.
        /// </summary>
        async Task SplitVoidBeforeForeach()
        {
            breakCount = 0;
            // The opened file's size, given back by VoidBulkSplitFinish after each row's size
            // has served its crop.
            DuringCutProbeWidth = host.ProbeVideoWidth;
            DuringCutProbeHeight = host.ProbeVideoHeight;
            await CutVoidCommonAtBegin("yy", "", "");
        }
        /// <summary>
        /// Finds a pair of neighbouring key frames near a cut point. It scans the probed times from
        /// the last entry back, keeps only values from 0 to CutToInSecond + 5, and returns
        /// "first\tsecond" for the first two neighbouring entries at least 1 s apart; "NoKey" means
        /// the probe gave "N/A", and "TryAgain" means no such pair lies in the window. For example,
        /// with CutToInSecond 12 and times 10.0, 12.5, 14.2, 18.0, it skips 18.0, holds 14.2, and
        /// returns "12.5\t14.2" since 12.5 + 1 ≤ 14.2.
        /// </summary>
        string keyFrameNextForSplit(double ddFrom, double ddTo, double CutToInSecond)
        {
            // A window starting before zero is clamped to 0, which happens for cut points in the
            // first few seconds.
            if (ddFrom < 0) { ddFrom = 0; }
            int keyframeCounter = 0;
            int keyframeCounter2 = 0;
            double keyframePrev = 0;
            double aa;
            List<string> arrayUseKeyFrameString = host.KeyFrameProbeVoid(ddFrom, ddTo, SourceFile);
            // Entries are taken by index, so neighbouring means adjacent indexes in the list as
            // returned, not times after sorting.
            for (int ii = arrayUseKeyFrameString.Count - 1; ii >= 0; ii--)
            {
                if (arrayUseKeyFrameString[ii] == "N/A")
                {
                    return "NoKey";
                }
                else if (double.TryParse(arrayUseKeyFrameString[ii], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out aa))
                {
                    if (aa >= 0 && aa <= CutToInSecond + 5)
                    {
                        keyframeCounter++;
                        if (keyframeCounter == 1)
                        {
                            keyframeCounter2 = ii;
                            keyframePrev = aa;
                        }
                        else if (ii + 1 != keyframeCounter2 || aa + 1 > keyframePrev)
                        {
                            keyframeCounter2 = ii;
                            keyframePrev = aa;
                        }
                        else
                        {
                            return $"{aa}\t{keyframePrev}";
                        }
                    }
                }
            }
            return "TryAgain";
        }
        /// <summary>
        /// Builds the cut list for one checked row and cuts it, one output file per entry. Both the
        /// inner and outer tasks are already complete when returned; a stop is reported through
        /// CheckIfReturnAtVoid = "yy" after a template error, a cancelled cut or an exception.
        /// </summary>
        async Task<Task> VoidBulkSplitCut(int piece, TimeSpan timepiece, int CheckBoxClassIndex)
        {
            try
            {
                CheckIfReturnAtVoid = "";
                #region  Prepare Segments
                // ProjectForCutting is shared, so the previous row's entries are cleared before
                // this row's are built.
                ProjectForCutting.Clear();
                #region  
                TimeSpan aa = TimeSpan.Zero;
                TimeSpan bb = TimeSpan.Zero;
                string ssSourceKind = FileListCheckBoxClass[CheckBoxClassIndex].ListViewClassKindString;
                // Audio rows, or any row when CutAudioOnlyString is "yy", are cut on the plain
                // grid with no key-frame search; the last entry runs from (piece - 1) × timepiece
                // to SourceDuration.
                if (ssSourceKind == "Audio" || CutAudioOnlyString == "yy")
                {
                    for (int ii = 0; ii < piece - 1; ii++)
                    {
                        aa = bb;
                        bb += timepiece;
                        ProjectSettings zzProject = new(host)
                        {
                            SourceFile = SourceFile,
                            MaxDuration = SourceDuration,
                            SourceFileKind = ssSourceKind,
                            CutFrom = aa,
                            CutTo = bb,
                        };
                        ProjectForCutting.Add(zzProject);
                    }
                    ProjectSettings zzzProject = new(host)
                    {
                        SourceFile = SourceFile,
                        MaxDuration = SourceDuration,
                        SourceFileKind = ssSourceKind,
                        CutFrom = (double)(piece - 1) * timepiece,
                        CutTo = SourceDuration,
                    };
                    ProjectForCutting.Add(zzzProject);
                }
                else
                {
                    // For video, each inner boundary bb is moved to a key frame where one is
                    // found, otherwise to a point measured from sample cuts.
                    // ssIfBykeyFrameCurrently is "yy" while the previous boundary came from key
                    // frames, and ttPrevCutEndIfByKeyFrame holds that boundary's later key frame,
                    // from which the next segment starts.
                    string ssSamplePath = "";
                    string ssIfBykeyFrameCurrently = "";
                    TimeSpan SampleFrom = TimeSpan.Zero;
                    TimeSpan SampleTo = TimeSpan.Zero;
                    TimeSpan SampleOutputDur = TimeSpan.Zero;
                    TimeSpan ttPrevCutEndIfByKeyFrame = TimeSpan.FromMilliseconds(0);
                    for (int ii = 0; ii < piece - 1; ii++)
                    {
                        //+++++++++  CutFrom  CutTo  +++++++++
                        #region  Judge if use Key Frame
                        aa = bb;
                        bb += timepiece + TimeSpan.FromSeconds(0);
                        // ttCutEnd starts at the segment start and is replaced by one of the two
                        // branches below.
                        TimeSpan ttCutEnd = aa;
                        double CutToInSecond = bb.TotalMilliseconds / 1000;
                        // The search window widens in four steps around the boundary: from 5 s
                        // before over 10, then 15 s over 30, 30 s over 60, and 100 s over 150.
                        // Only "TryAgain" moves to the next step; "NoKey" ends the search at once.
                        string ssStrForKeyFrameUse = keyFrameNextForSplit(CutToInSecond - 5, 10, CutToInSecond);
                        if (ssStrForKeyFrameUse == "TryAgain")
                        {
                            ssStrForKeyFrameUse = keyFrameNextForSplit(CutToInSecond - 15, 30, CutToInSecond);
                        }
                        if (ssStrForKeyFrameUse == "TryAgain")
                        {
                            ssStrForKeyFrameUse = keyFrameNextForSplit(CutToInSecond - 30, 60, CutToInSecond);
                        }
                        if (ssStrForKeyFrameUse == "TryAgain")
                        {
                            ssStrForKeyFrameUse = keyFrameNextForSplit(CutToInSecond - 100, 150, CutToInSecond);
                        }
                        double CutFromByKeyFrameCalc = -1;
                        double CutToByKeyFrameCalc = -1;
                        // "NoKey" and "TryAgain" hold no tab, so they split into one part and both
                        // bounds stay -1, which selects the sample branch.
                        string[] ssSplitStrKeyFrame = ssStrForKeyFrameUse.Split('\t');
                        if (ssSplitStrKeyFrame.Length >= 2)
                        {
                            if (double.TryParse(ssSplitStrKeyFrame[0], out double dd))
                            {
                                CutFromByKeyFrameCalc = dd;
                            }
                            if (double.TryParse(ssSplitStrKeyFrame[1], out double cc))
                            {
                                CutToByKeyFrameCalc = cc;
                            }
                        }
                        // With a pair, the segment ends just before the earlier key frame: 10 ms
                        // before it, or for .mkv sources 10 ms plus two frame durations. For
                        // example, a pair of 59.2 and 61.0 s in a 25 fps .mkv ends the segment at
                        // 59.2 s − 90 ms = 59.11 s, and the next segment starts at 61.0 − 0.5 =
                        // 60.5 s.
                        if (CutFromByKeyFrameCalc >= 0 && CutToByKeyFrameCalc >= 0)
                        {
                            int iiBackTimeByFPS = 10;
                            if (new[] { ".mkv" }.Any(c => SourceFile.EndsWith(c, StringComparison.OrdinalIgnoreCase)) && SourceFrameRate > 0)
                            {
                                iiBackTimeByFPS = 10 + 2 * (1000 / SourceFrameRate); //backTimeByFPS if source is .mkv
                            }
                            ttCutEnd = TimeSpan.FromSeconds(CutFromByKeyFrameCalc) - TimeSpan.FromMilliseconds(iiBackTimeByFPS);
                            // A segment that follows a key-frame boundary starts 500 ms before
                            // that boundary's later key frame, instead of at the plain grid point
                            // aa.
                            if (ssIfBykeyFrameCurrently == "yy")
                            {
                                aa = ttPrevCutEndIfByKeyFrame - TimeSpan.FromMilliseconds(500);
                            }
                            ttPrevCutEndIfByKeyFrame = TimeSpan.FromSeconds(CutToByKeyFrameCalc);
                            ssIfBykeyFrameCurrently = "yy";
                        }
                        #endregion

                        else
                        {
                            #region  if Not Success use Sample Cutting
                            // When key frames fail right after a key-frame boundary, this segment
                            // still starts from that boundary's later key frame less 500 ms, and
                            // the flag is cleared so the following segment starts from the grid
                            // again.
                            if (ssIfBykeyFrameCurrently == "yy")
                            {
                                ssIfBykeyFrameCurrently = "";
                                aa = ttPrevCutEndIfByKeyFrame - TimeSpan.FromMilliseconds(500);
                            }
                            // The sample branch cuts from the boundary forward in 5 s steps, two
                            // samples or three for .mkv, each capped at SourceDuration; for a 60 s
                            // boundary that is 60–65 and 60–70 s, plus 60–75 s for .mkv.
                            SampleFrom = bb;
                            int iiForSampleTo = 0;
                            int iiHowManySamples = 2;
                            #region  iiHowManySamples
                            if (new[] { ".mkv" }.Any(c => SourceFile.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
                            {
                                iiHowManySamples = 3;
                            }
                            #endregion
                            List<TimeSpan> llSampleDur = new List<TimeSpan>(iiHowManySamples);
                            // ProjectForSampleCut is cleared per boundary, so iiSample indexes the
                            // sample just added.
                            ProjectForSampleCut.Clear();
                            for (int iiSample = 0; iiSample < iiHowManySamples; iiSample++)
                            {
                                iiForSampleTo += 5;
                                SampleTo = bb + TimeSpan.FromSeconds(iiForSampleTo);
                                if (SampleTo > SourceDuration) { SampleTo = SourceDuration; }
                                ProjectSettings ProjectForSample = new(host)
                                {
                                    SourceFile = SourceFile,
                                    MaxDuration = SourceDuration,
                                    CutFrom = SampleFrom,
                                    CutTo = SampleTo,
                                };
                                ProjectForSampleCut.Add(ProjectForSample);
                                // Every sample is written to the same path in the Temp folder,
                                // named with the source's extension; that path is deleted once
                                // after all boundaries are done.
                                ssSamplePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), $"Temp\\l_Temp_Files_Vids_{Path.GetExtension(SourceFile)}");
                                ffmpeg.settings = ProjectForSampleCut[iiSample];
                                ffmpeg.settings.OutputFile = ssSamplePath;
                                await ffmpeg.Cut("xxSplitSep");
                                if (File.Exists(ssSamplePath))
                                {
                                    using Process pProcessSampleDurEnd = NewProcess(ffprobePathClass.ffprobePath, $"-v error -select_streams v:0 -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"{ssSamplePath}\"");
                                    pProcessSampleDurEnd.Start();
                                    try
                                    {
                                        // Standard output is read to the end before WaitForExit,
                                        // so the process cannot block on a full output pipe; a
                                        // parse failure leaves SampleOutputDur unchanged.
                                        string getLastKeyFrameStr = pProcessSampleDurEnd.StandardOutput.ReadToEnd();
                                        SampleOutputDur = TimeSpan.FromSeconds(Convert.ToDouble(getLastKeyFrameStr, System.Globalization.CultureInfo.InvariantCulture));
                                    }
                                    catch { }
                                    if (pProcessSampleDurEnd is not null) { pProcessSampleDurEnd.WaitForExit(); }
                                }
                                // A measured length of 1 s or less is replaced by the requested
                                // sample length, and a negative result is clamped to zero.
                                if (SampleOutputDur <= TimeSpan.FromSeconds(1))
                                {
                                    SampleOutputDur = SampleTo - SampleFrom; // if fail to get keyframe , then accept this sample
                                }
                                if (SampleOutputDur < TimeSpan.Zero)
                                {
                                    SampleOutputDur = TimeSpan.Zero;
                                }
                                // Each entry is the sample end minus the measured length, the time
                                // at which the sample's content begins; for example, a 60–65 s
                                // sample measured at 5.8 s gives 59.2 s.
                                llSampleDur.Add(SampleTo - SampleOutputDur);
                            }
                            // After sorting, the last entry is the latest of these start times and
                            // becomes the segment end.
                            llSampleDur.Sort();
                            if (iiHowManySamples >= 1 && llSampleDur.Count >= iiHowManySamples)
                            {
                                ttCutEnd = llSampleDur[iiHowManySamples - 1];
                            }
                            // A small margin is then added: 50 ms for .mkv and 10 ms for every
                            // other extension.
                            int iiAddTimeByType = 0;
                            if (new[] { ".mkv" }.Any(c => SourceFile.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
                            {
                                iiAddTimeByType = 50;
                            }
                            else if (new[] { ".avi" }.Any(c => SourceFile.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
                            {
                                iiAddTimeByType = 10;
                            }
                            else
                            {
                                iiAddTimeByType = 10;
                            }
                            ttCutEnd += TimeSpan.FromMilliseconds(iiAddTimeByType);
                            #endregion
                        }
                        //+++++++++  CutFrom  CutTo  +++++++++

                        ProjectSettings zzProject = new(host)
                        {
                            SourceFile = SourceFile,
                            MaxDuration = SourceDuration,
                            SourceFileKind = ssSourceKind,
                            SourceStartTimeP = SourceStartTimeV,
                            CutFrom = aa,
                            CutTo = ttCutEnd,
                        };
                        // Each inner boundary adds one entry from aa to ttCutEnd, so the loop
                        // yields piece - 1 entries.
                        ProjectForCutting.Add(zzProject);
                    }
                    try { File.Delete(ssSamplePath); } catch { }
                    // The last segment is added only when the grid ends before the source does;
                    // after a key-frame boundary it starts at that later key frame less 500 ms,
                    // and it ends at SourceDuration.
                    if (bb < SourceDuration)
                    {
                        #region  Last Segment
                        if (ssIfBykeyFrameCurrently == "yy")
                        {
                            bb = ttPrevCutEndIfByKeyFrame - TimeSpan.FromMilliseconds(500);
                        }
                        ProjectSettings ss = new(host)
                        {
                            SourceFile = SourceFile,
                            MaxDuration = SourceDuration,
                            SourceFileKind = ssSourceKind,
                            CutFrom = bb,
                            CutTo = SourceDuration,
                        };
                        ProjectForCutting.Add(ss);
                        #endregion
                    }
                }
                #endregion
                //+++++++++  CutFrom CutTo +++++++++
                TimeSpan ttProjectCutFrom = TimeSpan.Zero;
                // CutFileNameCustomizeVariable runs for this source before the naming tokens are
                // filled below; DU, CN, FW, FH and FR are then taken from the checked row itself.
                CutFileNameCustomizeVariable(SourceFile, -111, "ClassCheckBox");
                ListViewClass filesss = FileListCheckBoxClass[CheckBoxClassIndex];
                DU = host.TimeSS_ForCut_F0(TimeSpan.FromMilliseconds(filesss.ListViewClassDurationOriginalDouble));
                CN = filesss.ListViewClassCodecSh;
                FW = filesss.ListViewClassVideoWidthInt;
                FH = filesss.ListViewClassVideoHeightInt;
                // The bulk crop presets and the scaled crop boxes take this file's size.
                host.ProbeVideoWidth = FW;
                host.ProbeVideoHeight = FH;
                FR = filesss.ListViewClassFrameRateInt.ToString();
                string sspForCF = "";
                string sspForCT = "";
                // TN is the number of outputs for this row and fills the TN token of a naming
                // template.
                int TN = ProjectForCutting.Count; // Project Count
                string ssPathSegmentAdding = "";
                string ssForFileNaming = "";
                for (int ii = 0; ii < ProjectForCutting.Count; ii++)
                {
                    ProjectSettings ProjectSettingsX = ProjectForCutting[ii];
                    ffmpeg.settings = ProjectSettingsX;
                    ssPathSegmentAdding = "";
                    ssForFileNaming = "";
                    if (ii >= 1)
                    {
                        // For names only, each entry after the first takes the previous entry's
                        // CutTo as its start time, so named ranges follow on from one another even
                        // where the actual cut starts differ.
                        ttProjectCutFrom = ProjectForCutting[ii - 1].CutTo;
                    }
                    sspForCF = host.TimeSS_ForCut_F1_DurY(ttProjectCutFrom, SourceDuration);
                    sspForCT = host.TimeSS_ForCut_F1_DurY(ProjectSettingsX.CutTo, SourceDuration);
                    SC = NamingEmptyS;
                    // The template in FileNameForCut30S is used only when it is non-blank and
                    // ToggleFileNaming is on; otherwise the name may get a range suffix.
                    if (!string.IsNullOrWhiteSpace(FileNameForCut30S) && host.ToggleFileNaming.IsOn)
                    {
                        int iiClassIndex = 1 + ii;
                        if (FileNameForCut30S.Contains("NN") || FileNameForCut30S.Contains("CF") || FileNameForCut30S.Contains("CT"))
                        {
                            // Longer tokens are replaced before the shorter tokens they contain,
                            // CDT before CD, MDT before MD and TDT before TD, so a CDT is not
                            // turned into the CD value followed by T.
                            ssForFileNaming = FileNameForCut30S.Replace("NN", $"{iiClassIndex}").Replace("TN", $"{TN}").Replace("CF", $"{sspForCF}").Replace("CT", $"{sspForCT}").Replace("DU", $"{DU}").Replace("SC", $"{SC}").Replace("CN", $"{CN}").Replace("FW", $"{FW}").Replace("FH", $"{FH}").Replace("FR", $"{FR}").Replace("TB", $"{TB}").Replace("FS", $"{FS}").Replace("CDT", $"{CDT}").Replace("CD", $"{CD}").Replace("MDT", $"{MDT}").Replace("MD", $"{MD}").Replace("TDT", $"{TDT}").Replace("TD", $"{TD}");
                        }
                        else
                        {
                            // A template without NN, CF or CT stops the whole bulk split, because
                            // the caller sees CheckIfReturnAtVoid = "yy".
                            MessageBoxMaOKOnly("The file name was customized wrongly . It must include at least one of the following variables : NN , CF , CT .", "");
                            CheckIfReturnAtVoid = "yy";
                            return Task.CompletedTask;
                        }
                    }
                    else
                    {
                        // The suffix is added only when there is more than one output, for example
                        // ".__{CF}~{CT}__3s_2" for the second of three; a single output keeps the
                        // plain name.
                        if (ProjectForCutting.Count > 1) 
                        {
                            ssPathSegmentAdding = $".__{sspForCF}~{sspForCT}__{ProjectForCutting.Count}s_{1 + ii}";
                        }
                    }
                    // The output path goes through RenameForSaveFolder before ffmpeg.settings
                    // carries it to TaskFFmpegCut.
                    ffmpeg.settings.OutputFile = RenameForSaveFolder(CutAudioOrVideoOnlyMergeRename(SourceFile, "split", "", "", ssPathSegmentAdding, ssForFileNaming, "yya", ssSourceKind));
                    // The dialog shows both counters, for example "2 / 3 segments" above "1 / 5
                    // files".
                    progressDialogController.SetMessage($"{ii + 1} / {ProjectForCutting.Count} segments{Environment.NewLine}{CheckBoxClassIndex + 1} / {FileListCheckBoxClass.Count} files");
                    await TaskFFmpegCut($"{FileListCheckBoxIndexOriPlus[CheckBoxClassIndex]}", 0, "yy");
                    if (CutProgressIfCanceled == "yy")
                    {
                        CheckIfReturnAtVoid = "yy";
                        return Task.CompletedTask;
                    }
                    // Only the first output of a row is checked: if it is missing or empty it is
                    // deleted, breakCount rises, and the rest of the row is skipped without
                    // setting CheckIfReturnAtVoid, so the caller moves on to the next row.
                    if (ii == 0)
                    {
                        if (!File.Exists(ffmpeg.settings.OutputFile) || GetFileSize(ffmpeg.settings.OutputFile) == 0)
                        {
                            if (File.Exists(ffmpeg.settings.OutputFile))
                            {
                                try { File.Delete(ffmpeg.settings.OutputFile); } catch { }
                            }
                            breakCount++;
                            break;
                        }
                    }
                    // Each finished output is added to the result list before the next entry is
                    // cut.
                    await host.CutResultFileListAddVoid(ffmpeg.settings.OutputFile);
                }
                return Task.CompletedTask;
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception is reported and also stops the caller's loop through
                // CheckIfReturnAtVoid.
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Split void");
                CheckIfReturnAtVoid = "yy";
                return Task.CompletedTask;
            }
        }
        /// <summary>
        /// Ends a bulk split that got past SplitVoidBeforeForeach, including after exceptions. The
        /// dialog, message and sound are handled only when the cut was not cancelled, while the
        /// reset below always runs: the opened file is reloaded if another one is current, the
        /// saved frame size is put back, and the shared lists are cleared for the next run.
        /// </summary>
        async Task VoidBulkSplitFinish(string notSupportedFiles, string ifToPlaySound)
        {
            if (CutProgressIfCanceled == "")
            {
                await MeDialogHideO(host);
                host.CutStartedCommon = "";
                // notSupportedFiles lists the original row numbers, each followed by ", ", of
                // files too short to split; when it is non-empty the sound is not played.
                if (notSupportedFiles != "")
                {
                    MessageBoxMaOKAndClip($"Failed to cut the files at rows  {notSupportedFiles} . Such types of files are not supported .");
                }
                else if (ifToPlaySound == "yy")
                {
                    // The sound plays only when ifToPlaySound is "yy"; the stop path passes "nn"
                    // and the exception path "", and both stay silent.
                    SystemSounds.Hand.Play();
                }
            }
            CheckIfReturnAtVoid = "";
            LoadSourceIfNotSameWithCurrentMedia();
            host.ProbeVideoWidth = DuringCutProbeWidth;
            host.ProbeVideoHeight = DuringCutProbeHeight;
            host.CutResultColumnIndexHeaderVoid();
            FileListCheckBoxClass.Clear();
            FileListCheckBoxIndexOriPlus.Clear();
            ProjectForCutting.Clear();
            ProjectForSampleCut.Clear();
        }
        /// <summary>
        /// Splits each checked file into the count from textBoxSplitByHowMany, with the piece
        /// length rounded up to whole seconds per file; for example, a 100 s file in 3 pieces has
        /// grid points at 34 and 68 s. An empty file list shows a message and stops before any
        /// check.
        /// </summary>
        public RelayCommand BulkSplitByHowManyRelayCom
        {
            get => new(async () =>
            {
                try
                {
                    int piece = host.textBoxSplitByHowMany.Value.GetValueOrDefault();
                    if (piece <= 0) { return; }
                    if (host.listViewFile.Items.Count == 0)
                    {
                        MessageBoxMaOKOnly("Unable to process because there is no file in the file list . \nDrag all files or folders you want onto the 'Cut' button , and try again .", "");
                        return;
                    }
                    await VoidToMakeCheckBoxClass("");
                    await Task.Delay(100);
                    await VoidBulkSplitCheckAllBeforeSplit();
                    if (CheckIfReturnAtVoid == "yy")
                    {
                        CheckIfReturnAtVoid = "";
                        return;
                    }
                    int cc = 0;
                    int filesIndexii = -1;
                    string notSupportedFiles = "";
                    await SplitVoidBeforeForeach();
                    for (int ii = 0; ii < FileListCheckBoxClass.Count; ii++)
                    {
                        ListViewClass filesss = FileListCheckBoxClass[ii];
                        SourceFile = filesss.ListViewClassFilePath;
                        // filesIndexii advances with ii and picks the row's original number from
                        // FileListCheckBoxIndexOriPlus for the final message.
                        filesIndexii++;
                        int aa = (int)SourceDuration.TotalSeconds;
                        // Files under 2 whole seconds are not cut; their numbers are collected and
                        // reported by VoidBulkSplitFinish.
                        if (aa < 2)
                        {
                            notSupportedFiles = $"{notSupportedFiles}{FileListCheckBoxIndexOriPlus[filesIndexii]}, ";
                        }
                        else
                        {
                            int bb;
                            // The remainder goes to cc, and a non-zero one rounds the length up;
                            // for example, 95 s in 4 pieces gives 23 + 1 = 24 s.
                            Math.DivRem(aa, piece, out cc);
                            if (cc == 0)
                            {
                                bb = aa / piece;
                            }
                            else
                            {
                                bb = aa / piece + 1;
                            }
                            TimeSpan timepiece = TimeSpan.FromSeconds(bb);
                            await VoidBulkSplitCut(piece, timepiece, ii);
                            // A stop from VoidBulkSplitCut ends the run without the sound, while a
                            // cancelled ffmpeg cut ends it with "yy", which VoidBulkSplitFinish
                            // still silences when CutProgressIfCanceled is set.
                            if (CheckIfReturnAtVoid == "yy")
                            {
                                await VoidBulkSplitFinish(notSupportedFiles, "nn");
                                return;
                            }
                            if (ffmpeg.ssCancelCut == "yy")
                            {
                                await VoidBulkSplitFinish(notSupportedFiles, "yy");
                                return;
                            }
                        }
                    }
                    await VoidBulkSplitFinish(notSupportedFiles, "yy");
                }
                catch (Exception ex)
                {
                    // On an exception the state is restored before the report is shown.
                    await VoidBulkSplitFinish("", "");
                    host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Bulk Split By How Many");
                }
                finally
                {
                    // The finally runs after every exit, including the early returns that never
                    // reach VoidBulkSplitFinish.
                    host.UndoNotToAdd = "";
                    CutAudioVideoStringToNullVoid();
                }
            });
        }
        /// <summary>
        /// Cuts each checked file into pieces of the length in textBoxSplitByTime, which must be at
        /// least 1 s; the same length applies to every file and only the count varies.
        /// </summary>
        public RelayCommand BulkSplitByTimeRelayCom
        {
            get => new(async () =>
            {
                try
                {
                    if (host.textBoxSplitByTime.Value is not null && host.textBoxSplitByTime.Value >= TimeSpan.FromSeconds(1))
                    { }
                    else
                    {
                        host.textBoxSplitByTime.Value = TimeSpan.Zero;
                        return;
                    }
                    if (host.listViewFile.Items.Count == 0)
                    {
                        MessageBoxMaOKOnly("Unable to process because there is no file in the file list . \nDrag all files or folders you want onto the 'Cut' button , and try again .", "");
                        return;
                    }
                    await VoidToMakeCheckBoxClass("");
                    await Task.Delay(100);
                    await VoidBulkSplitCheckAllBeforeSplit();
                    if (CheckIfReturnAtVoid == "yy")
                    {
                        CheckIfReturnAtVoid = "";
                        return;
                    }
                    TimeSpan timepiece = host.textBoxSplitByTime.Value.Value;
                    int filesIndexii = -1;
                    string notSupportedFiles = "";
                    await SplitVoidBeforeForeach();
                    for (int ii = 0; ii < FileListCheckBoxClass.Count; ii++)
                    {
                        ListViewClass filesss = FileListCheckBoxClass[ii];
                        SourceFile = filesss.ListViewClassFilePath;
                        filesIndexii++;
                        int timeTotalSeconds = (int)SourceDuration.TotalSeconds;
                        if (timeTotalSeconds < 2)
                        {
                            notSupportedFiles = $"{notSupportedFiles}{FileListCheckBoxIndexOriPlus[filesIndexii]}, ";
                        }
                        else
                        {
                            // As in the single-file command, the piece count is the ceiling of
                            // the whole-second duration over the piece length.
                            int aa = (int)Math.Ceiling(timeTotalSeconds / timepiece.TotalSeconds);
                            // For example, a 95 s file at 30 s gives Math.Ceiling(3.17) = 4
                            // pieces, the last one 5 s long.
                            await VoidBulkSplitCut(aa, timepiece, ii);
                            if (CheckIfReturnAtVoid == "yy")
                            {
                                await VoidBulkSplitFinish(notSupportedFiles, "nn");
                                return;
                            }
                            if (ffmpeg.ssCancelCut == "yy")
                            {
                                await VoidBulkSplitFinish(notSupportedFiles, "yy");
                                return;
                            }
                        }
                    }
                    await VoidBulkSplitFinish(notSupportedFiles, "yy");
                }
                catch (Exception ex)
                {
                    await VoidBulkSplitFinish("", "");
                    host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Bulk Split By Time");
                }
                finally
                {
                    host.UndoNotToAdd = "";
                    CutAudioVideoStringToNullVoid();
                }
            });
        }
        /// <summary>
        /// Splits each checked file into pieces aimed at a size in megabytes, estimating seconds
        /// per piece from the file's average bytes per second.
        /// </summary>
        public RelayCommand BulkSplitByFileSizeRelayCom
        {
            get => new(async () =>
            {
                try
                {
                    // A null or non-positive size fails the test and is reset to 0 in the box.
                    if (host.textBoxSplitByFileSize.Value > 0)
                    { }
                    else
                    {
                        host.textBoxSplitByFileSize.Value = 0;
                        return;
                    }
                    if (host.listViewFile.Items.Count == 0)
                    {
                        MessageBoxMaOKOnly("Unable to process because there is no file in the file list . \nDrag all files or folders you want onto the 'Cut' button , and try again .\n\n♣  This splitting by file size may not be precise . Please allow for some tolerance .", "");
                        return;
                    }
                    await VoidToMakeCheckBoxClass("");
                    await Task.Delay(100);
                    await VoidBulkSplitCheckAllBeforeSplit();
                    if (CheckIfReturnAtVoid == "yy")
                    {
                        CheckIfReturnAtVoid = "";
                        return;
                    }
                    int fileSizeTextBox = host.textBoxSplitByFileSize.Value.Value;
                    int aaSegmentCount = 0;
                    TimeSpan fileSizeSegment = TimeSpan.Zero;
                    int filesIndexii = -1;
                    string notSupportedFiles = "";
                    await SplitVoidBeforeForeach();
                    for (int ii = 0; ii < FileListCheckBoxClass.Count; ii++)
                    {
                        ListViewClass filesss = FileListCheckBoxClass[ii];
                        SourceFile = filesss.ListViewClassFilePath;
                        filesIndexii++;
                        int timeTotalSeconds = (int)SourceDuration.TotalSeconds;
                        if (timeTotalSeconds < 2)
                        {
                            notSupportedFiles = $"{notSupportedFiles}{FileListCheckBoxIndexOriPlus[filesIndexii]}, ";
                        }
                        else
                        {
                            #region  Main Calc
                            long fileSizeSource = GetFileSize(SourceFile);
                            // A source size of 0 or less ends the whole run, not only this row;
                            // like the short-piece exit below, it skips VoidBulkSplitFinish and
                            // leaves only the finally block to run.
                            if (fileSizeSource <= 0)
                            {
                                host.MessageCatchVoid_A("BulkSplit ByFileSize fileSizeSource");
                                host.CutStartedCommon = "";
                                MainManualVoidVisible();
                                return;
                            }
                            // bbMagnification is the average bytes per second, and the piece
                            // length is the target in bytes divided by it, in whole seconds
                            // because both operands are long. For example, a 314,572,800-byte file
                            // of 600 s gives 524,288 B/s, and a 70 MB target gives 73,400,320 /
                            // 524,288 = 140 s.
                            long bbMagnification = fileSizeSource / timeTotalSeconds;
                            fileSizeSegment = TimeSpan.FromSeconds((fileSizeTextBox * 1024L * 1024) / bbMagnification);
                            int cc = (int)Math.Round(fileSizeSegment.TotalSeconds, MidpointRounding.AwayFromZero);
                            // A piece length of 1 s or less, from a target too small for the
                            // file's bitrate, ends the whole run at once.
                            if (cc <= 1)
                            {
                                host.CutStartedCommon = "";
                                MainManualVoidVisible();
                                return;
                            }
                            // The count is the duration over the piece length, rounded up: 600 s
                            // at 140 s gives 4 with remainder 40, so 5 pieces, while 100 s gives
                            // exactly 6.
                            Math.DivRem(timeTotalSeconds, cc, out aaSegmentCount);
                            if (cc > 0)
                            {
                                if (aaSegmentCount != 0)
                                {
                                    aaSegmentCount = (timeTotalSeconds / cc) + 1;
                                }
                                else
                                {
                                    aaSegmentCount = timeTotalSeconds / cc;
                                }
                            }
                            #endregion 
                            await VoidBulkSplitCut(aaSegmentCount, fileSizeSegment, ii);
                            if (CheckIfReturnAtVoid == "yy")
                            {
                                await VoidBulkSplitFinish(notSupportedFiles, "nn");
                                return;
                            }
                            if (ffmpeg.ssCancelCut == "yy")
                            {
                                await VoidBulkSplitFinish(notSupportedFiles, "yy");
                                return;
                            }
                        }
                    }
                    await VoidBulkSplitFinish(notSupportedFiles, "yy");
                }
                catch (Exception ex)
                {
                    await VoidBulkSplitFinish("", "");
                    host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Bulk Split By File Size");
                }
                finally
                {
                    host.UndoNotToAdd = "";
                    CutAudioVideoStringToNullVoid();
                }
            });
        }
        #endregion 
        /// <summary>
        /// Runs ffmpeg.Cut once on a fixed 0–500 ms project built from constant values, with
        /// CutStartedCommon and UndoNotToAdd set to "yy" while it runs; any exception is swallowed
        /// and the returned task is already complete.
        /// </summary>
        public async Task<Task> CutFakeTask(string ifUndoAddStringToNull, string SourcePath = "")
        {
            try
            {
                host.CutStartedCommon = "yy";
                host.UndoNotToAdd = "yy";
                ProjectForSeparatorSegment.Clear();
                ProjectSettings ProjectSettingsX = new(host)
                {
                    SourceFile = "aassdd",
                    MaxDuration = TimeSpan.FromMilliseconds(2000),
                    CutFrom = TimeSpan.FromMilliseconds(0),
                    CutTo = TimeSpan.FromMilliseconds(500),
                };
                ProjectForSeparatorSegment.Add(ProjectSettingsX);
                ffmpeg.settings = ProjectForSeparatorSegment[0];
                ffmpeg.settings.OutputFile = Path.Combine(host.FolderMyDocumentsKLVC, "::");
                await ffmpeg.Cut("xx");
                return Task.CompletedTask;
            }
            catch {return Task.CompletedTask; }
            finally
            {
                // UndoNotToAdd is reset only when the caller passes "yy"; CutStartedCommon and
                // ProjectForSeparatorSegment are reset on every exit.
                if (ifUndoAddStringToNull == "yy")
                { host.UndoNotToAdd = ""; }
                ProjectForSeparatorSegment.Clear();
                host.CutStartedCommon = "";
            }
        }
        /// <summary>
        /// Deletes each path in SeparatorSegmentListZ, ignoring files that cannot be deleted, then
        /// empties the list so the same paths are not tried again.
        /// </summary>
        void SeparatorSegmentFileDeleteVoid()
        {
            foreach (string aa in SeparatorSegmentListZ)
            {
                try { File.Delete(aa); } catch { }
            }
            SeparatorSegmentListZ.Clear();
        }
    }
}
