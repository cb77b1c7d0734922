/*
 * Runs ffmpeg cut jobs for the main window view model and resets its state afterwards.
 * TaskFFmpegCut picks one of four paths from its string arguments and the "yy" flag fields:
 * chapter cut, size-limited split, crop, or plain cut. Each path awaits ffmpeg.Cut with a mode
 * tag, the speed divisor, and either a raw command line or a crop rectangle.
 * CutAudioVideoStringToNullVoid clears the flags that choose the path. CutCommandReturnVoid
 * restores the source file, re-probes frame size after multi-segment crops and clears the cut
 * markers. SeparatorSpeedCutDurationCheck returns "nn" when the user declines a sped-up separator
 * that would be very short.
 */
using GalaSoft.MvvmLight;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

namespace SelvaTro
{
    internal sealed partial class MainWindowVM : ViewModelBase
    {
        #region TaskFFmpegCut
        /// <summary>
        /// Both the normal and the catch path return Task.CompletedTask, so awaiting this method's
        /// result gives an inner task that is already done. Any exception is passed to
        /// host.CatchVoidEx with a leading blank line and is not rethrown.
        /// </summary>
        public async Task<Task> TaskFFmpegCut(string IfBulkCut, int iiIndex, string IfSpeedRateCut, string IfByFileSizePrecisely = "", string IfToMerge = "")
        {
            try
            {
                // Index zero becomes an empty string (3 gives "3", 0 gives ""). Only the crop and
                // plain-cut calls pass this value on.
                string IiIndexMinusOne = $"{iiIndex}";
                if (iiIndex == 0) { IiIndexMinusOne = ""; }

                // Only the size-split branch tests SpeedDiv itself (> 0f). The other branches pass
                // it straight through to ffmpeg.Cut.
                float SpeedDiv = SpeedDivideByOneForCutButtons(IfSpeedRateCut);

                // Cut by Chapter
                if (IfByFileSizePrecisely.Contains("Chapter7788MetaData"))
                {
                    // The marker can appear anywhere in the argument. The whole string goes
                    // through as the command argument, with empty bulk, index and mode values.
                    await ffmpeg.Cut("", "", "", SpeedDiv, IfByFileSizePrecisely);
                }

                // Over Size Split, By File Size Precisely
                else if (IfByFileSizePrecisely != "")
                {
                    long CountLong;
                    if (IfByFileSizePrecisely != "")
                    {
                        // "00:01:00---FromCutByFileSize" splits into a start of "00:01:00" and
                        // takes its limit from CutByFileSizeUserInput. Any other string is used
                        // whole as the start time, and the limit comes from
                        // textBoxSplitByFileSize. The cast to long comes before the
                        // multiplications, so 25 gives 25*1024*1024 = 26214400 bytes in long
                        // arithmetic for -fs.
                        string[] FromCutByFileSize = IfByFileSizePrecisely.Split("---");
                        if (FromCutByFileSize.Length > 1 && FromCutByFileSize[1] == "FromCutByFileSize")
                        {
                            IfByFileSizePrecisely = FromCutByFileSize[0];
                            CountLong = (long)host.CutByFileSizeUserInput.Value.Value * 1024 * 1024;
                        }
                        else
                        {
                            CountLong = (long)host.textBoxSplitByFileSize.Value.Value * 1024 * 1024;
                        }

                        // Speed Rate
                        string P3 = "";
                        string P4 = "-acodec copy";
                        // With a speed change, -itsscale rescales the input timestamps and -an
                        // drops audio. Without one, the audio stream is copied unchanged.
                        if (SpeedDiv > 0f)
                        {
                            P3 = $" -itsscale {SpeedDiv}";
                            P4 = " -an";
                        }

                        // -ss comes before -i, so it seeks the input. -fs stops writing once the
                        // output reaches CountLong bytes. -avoid_negative_ts make_zero starts
                        // output timestamps at zero. Video and subtitle streams are copied,
                        // -map_metadata 0 takes global metadata from the input, and -y overwrites
                        // the output file.
                        string MyCommand = $" -hide_banner{P3} -ss {IfByFileSizePrecisely}" +
                            $" -i \"{host.pathOfOpenedFile}\" -fs {CountLong} -avoid_negative_ts make_zero" +
                            $" {P4} -vcodec copy -scodec copy -movflags +faststart -map_metadata 0 -ignore_unknown -y \"{ffmpeg.settings.OutputFile}\"";

                        await ffmpeg.Cut(IfBulkCut, "", "", SpeedDiv, MyCommand);
                    }
                }

                // Not Cut, Crop
                else if (host.CropButtonCheckIfRunning == "yy")
                {
                    // A null NumericUpDown value makes the lifted >= comparison false, so null,
                    // like any negative value, becomes 0. That is why the .Value.Value reads below
                    // find a value.
                    if (host.CropInputBoxLengthWidth.Value >= 0) { }
                    else { host.CropInputBoxLengthWidth.Value = 0; }
                    if (host.CropInputBoxLengthHeight.Value >= 0) { }
                    else { host.CropInputBoxLengthHeight.Value = 0; }
                    if (host.CropInputBoxStartPointX.Value >= 0) { }
                    else { host.CropInputBoxStartPointX.Value = 0; }
                    if (host.CropInputBoxStartPointY.Value >= 0) { }
                    else { host.CropInputBoxStartPointY.Value = 0; }

                    // -> from Crop Preset
                    if (host.CropFromWhichButton == "BulkCut")
                    {
                        // The arrays are ordered width, height, x, y, matching the manual-box
                        // fallback. Center_N_of_10 takes N/10 of each probed dimension and offsets
                        // it by (10-N)/20, so it is centred. For example, 1920x1080 with
                        // Center_5_of_10 gives 960x540 at 480,270. Integer division truncates odd
                        // sizes. "--" sends the choice to the per-file helper, and an unknown name
                        // falls back to the manual boxes.
                        if (CropPresetDefaultSizeStringForFileName != "--")
                        {
                            if (CropPresetDefaultSizeStringForFileName == "Center_1_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth / 10, host.ProbeVideoHeight / 10, host.ProbeVideoWidth * 9 / 20, host.ProbeVideoHeight * 9 / 20 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_2_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth / 5, host.ProbeVideoHeight / 5, host.ProbeVideoWidth * 2 / 5, host.ProbeVideoHeight * 2 / 5 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_3_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth * 3 / 10, host.ProbeVideoHeight * 3 / 10, host.ProbeVideoWidth * 7 / 20, host.ProbeVideoHeight * 7 / 20 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_4_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth * 2 / 5, host.ProbeVideoHeight * 2 / 5, host.ProbeVideoWidth * 3 / 10, host.ProbeVideoHeight * 3 / 10 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_5_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth / 2, host.ProbeVideoHeight / 2, host.ProbeVideoWidth / 4, host.ProbeVideoHeight / 4 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_6_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth * 3 / 5, host.ProbeVideoHeight * 3 / 5, host.ProbeVideoWidth / 5, host.ProbeVideoHeight / 5 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_7_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth * 7 / 10, host.ProbeVideoHeight * 7 / 10, host.ProbeVideoWidth * 3 / 20, host.ProbeVideoHeight * 3 / 20 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_8_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth * 4 / 5, host.ProbeVideoHeight * 4 / 5, host.ProbeVideoWidth / 10, host.ProbeVideoHeight / 10 }; }
                            else if (CropPresetDefaultSizeStringForFileName == "Center_9_of_10")
                            { CropIntArray = new int[] { host.ProbeVideoWidth * 9 / 10, host.ProbeVideoHeight * 9 / 10, host.ProbeVideoWidth / 20, host.ProbeVideoHeight / 20 }; }

                            else if (CropPresetDefaultSizeStringForFileName == "Original_size")
                            { CropIntArray = new int[] { host.ProbeVideoWidth, host.ProbeVideoHeight, 0, 0 }; }

                            else
                            {
                                CropIntArray = new int[]
                                {
                                    host.CropInputBoxLengthWidth.Value.Value,
                                    host.CropInputBoxLengthHeight.Value.Value,
                                    host.CropInputBoxStartPointX.Value.Value,
                                    host.CropInputBoxStartPointY.Value.Value
                                };
                            }
                        }
                        else
                        {
                            CropArrayAndFileRenameForDiverseFileAndNotPresetDefault("CropValue");
                        }
                    }

                    else
                    {
                        // The helper fills the crop values when segments come from different files
                        // or the first listed path is not the opened file. Otherwise the manual
                        // boxes are used as entered.
                        if (IfSegDiverseForCut == "yy" || ListForCutFilePath[0] != host.pathOfOpenedFile)
                        {
                            CropArrayAndFileRenameForDiverseFileAndNotPresetDefault("CropValue");
                        }
                        else
                        {
                            CropIntArray = new int[]
                            {
                                host.CropInputBoxLengthWidth.Value.Value,
                                host.CropInputBoxLengthHeight.Value.Value,
                                host.CropInputBoxStartPointX.Value.Value,
                                host.CropInputBoxStartPointY.Value.Value
                            };
                        }
                    }

                    // CropTypeString only selects the mode tag. Both calls pass the same index,
                    // speed and rectangle.
                    if (host.CropTypeString == "VideoOnly")
                    {
                        await ffmpeg.Cut(IfBulkCut, IiIndexMinusOne, "Crop_VideoOnly", SpeedDiv, "", CropIntArray);
                    }
                    else
                    {
                        await ffmpeg.Cut(IfBulkCut, IiIndexMinusOne, "Crop_Normal", SpeedDiv, "", CropIntArray);
                    }
                }

                // Cut Else
                else
                {
                    string MyString = "";

                    // Precedence is exact, then audio-only, then video-only. Exact combined with
                    // video-only gives its own tag. With no flag set, the tag stays empty.
                    if (CutExactString == "yy")
                    {
                        if (CutVideoOnlyString == "yy") { MyString = "CutExactCutVideoOnly"; }
                        else { MyString = "CutExactCutOo"; }
                    }
                    else if (CutAudioOnlyString == "yy")
                    {
                        MyString = "CutAudioOnlyCut";
                    }
                    else if (CutVideoOnlyString == "yy")
                    {
                        MyString = "Cut_VideoOnly";
                    }

                    // IfToMerge reaches ffmpeg.Cut only on this plain-cut path.
                    await ffmpeg.Cut(IfBulkCut, IiIndexMinusOne, MyString, SpeedDiv, "", null, IfToMerge);
                }

                return Task.CompletedTask;
            }
            catch (Exception eX)
            {
                host.CatchVoidEx("\n\n" + eX.ToString(), "Catch, Task FFmpeg Cut");
                return Task.CompletedTask;
            }
        }
        #endregion

        #region SeparatorSpeedCutDurationCheck
        /// <summary>
        /// An empty string lets the caller continue, and "nn" means the user did not confirm.
        /// </summary>
        public string SeparatorSpeedCutDurationCheck()
        {
            // A null, zero or negative rate is reset to 1 before the division below uses it.
            if (host.SeparatorButtonSpeedRateInputBox.Value > 0) { }
            else { host.SeparatorButtonSpeedRateInputBox.Value = 1; }

            // ToggleSeparatorButtonIfSpeedRate
            if (host.ToggleSeparatorButtonIfSpeedRate.IsOn == true)
            {
                double SeparatorSpeedCutDuration = SeparatorSegmentSetSecondTo - SeparatorSegmentSetSecondFrom;
                // The threshold 50 is compared with the span divided by the rate; the prompt calls
                // this 0.05 seconds. For example, a span of 1000 to 1080 is 80, and at rate 2 that
                // is 40, below 50. Because of &&, the dialog appears only for short results, and
                // any answer except OK returns "nn".
                if ((SeparatorSpeedCutDuration / (double)host.SeparatorButtonSpeedRateInputBox.Value) < 50
                    && MessageBoxMaYesCancelCopyNo("The separator has been set to change the speed , and the duration of the output separator" +
                    " may be less than 0.05 seconds . It may be too short . Do you want to proceed anyway ?", "") != MessageBoxResult.OK)
                {
                    return "nn";
                }
            }
            return "";
        }
        #endregion

        #region CutAudioVideoStringToNullVoid
        /// <summary>
        /// Clearing these flags makes TaskFFmpegCut's next call take the plain-cut path with an
        /// empty mode tag.
        /// </summary>
        private void CutAudioVideoStringToNullVoid()
        {
            CutExactString = "";
            CutAudioOnlyString = "";
            CutVideoOnlyString = "";
            host.CropButtonCheckIfRunning = "";
        }
        #endregion

        #region CutCommandReturnVoid
        /// <summary>
        /// Because this method is async void, callers cannot await it and continue before the
        /// dialog has been hidden.
        /// </summary>
        private async void CutCommandReturnVoid()
        {
            // Reloads the file that was recorded during the cut, if it differs from the current
            // SourceFile, then clears the record so it is not reloaded twice.
            if (DuringCutSourcePathTemp != "" && DuringCutSourcePathTemp != SourceFile)
            {
                LoadSourceFile(DuringCutSourcePathTemp);
                DuringCutSourcePathTemp = "";
            }

            if (host.CropButtonCheckIfRunning == "yy")
            {
                host.CropButtonCheckIfRunning = "";
                // With two or more segments from different files, the opened file is probed again.
                // ProbeVideoWidth and ProbeVideoHeight then match it again for the centre-preset
                // sizes.
                if (CheckIfSegmentFilesDiverse == "yy" && ProjectSegmentList.Count >= 2)
                {
                    FFprobeGetInfoTemporarily(host.pathOfOpenedFile, "");
                    host.ProbeVideoWidth = ffprobeVideoWidthInt;
                    host.ProbeVideoHeight = ffprobeVideoHeightInt;
                }
            }

            // Clears the markers that show a cut is in progress or should return early.
            host.CutStartedCommon = "";
            CheckIfCutStarted = "";
            CheckIfReturnAtVoid = "";

            // Separator files are deleted and the result column header is refreshed before the
            // dialog is hidden.
            SeparatorSegmentFileDeleteVoid();
            host.CutResultColumnIndexHeaderVoid();
            await MeDialogHideO(host);
        }
        #endregion
    }
}
