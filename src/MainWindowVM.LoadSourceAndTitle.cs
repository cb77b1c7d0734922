/*
 * Provides the main window view model's commands for cutting, screenshots and settings, plus
 * helpers that set the loaded source and the title text. The keyframe cut probes keyframe times in
 * a chosen range and builds one ProjectSettings per usable keyframe gap in ProjectForCutting. It
 * then runs ffmpeg.Cut for each entry through the shared ffmpeg.settings object. The screenshot
 * commands build ffmpeg arguments that write one JPEG frame, and the thumbnail commands loop over
 * ProjectSegmentList. Long loops open a progress dialog and poll a cancel flag between items. Each
 * command property is expression-bodied, so every read returns a new RelayCommand.
 */
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Key = System.Windows.Input.Key;
using static SelvaTro.MainWindow;
using static SelvaTro.SettingsWindow;

namespace SelvaTro;

internal sealed partial class MainWindowVM : GalaSoft.MvvmLight.ViewModelBase
{
    /// <summary>
    /// Splits the source between the keyframes found in the range from KeyFrameCutInputBoxStart to
    /// KeyFrameCutInputBoxEnd and writes one output file per usable gap. Each entry cuts from 500
    /// ms before the next keyframe to just before that keyframe. Gaps of 0.5 s or less are skipped
    /// and reported afterwards.
    /// </summary>
    public RelayCommand KeyFrameCutCommand =>
    new(async () =>
    {
        try
        {
            // The guards below return in order: no source, a URL source, a source of 5 s or less,
            // and audio or image media.
            if (host.SourceNullReturnVoid())
            {
                MessageBoxMaOKOnly("There is no file opened .", "");
                return;
            }
            if (URLOpened == "yy")
            {
                return;
            }
            // Every accepted range must span at least 5 s, so a source this short can never
            // qualify.
            if (SourceDuration - TimeSpan.FromSeconds((double)5) <= TimeSpan.Zero)
            {
                return;
            }
            if (KindCurrentVideo is "Audio" or "Image")
            {
                return;
            }
            var ttInputFrom = TimeSpan.Zero;
            var ttInputTo = TimeSpan.Zero;
            // A null Value also makes the lifted comparison false, so an empty box is reset to
            // zero and the command stops.
            if (!(host.KeyFrameCutInputBoxStart.Value >= TimeSpan.Zero))
            {
                host.KeyFrameCutInputBoxStart.Value = TimeSpan.Zero;
                return;
            }
            if (!(host.KeyFrameCutInputBoxEnd.Value >= TimeSpan.Zero))
            {
                host.KeyFrameCutInputBoxEnd.Value = TimeSpan.Zero;
                return;
            }
            // Both boxes already hold TimeSpan values, and this round-trips each one through its
            // string form into the local variables.
            if (!TimeSpan.TryParse($"{host.KeyFrameCutInputBoxStart.Value}", out ttInputFrom))
            {
                return;
            }
            if (!TimeSpan.TryParse($"{host.KeyFrameCutInputBoxEnd.Value}", out ttInputTo))
            {
                return;
            }
            // Example: from 00:01:00 and to 00:01:04 differ by 4 s, which is under 5 s, so the
            // range is rejected.
            if (ttInputTo - ttInputFrom < TimeSpan.FromSeconds((double)5))
            {
                MessageBoxMaOKOnly("The input values are not valid . Cutto should be larger than cutfrom by at least 5 seconds .", "");
                return;
            }
            // The start must leave at least 5 s before the end of the source.
            if (ttInputFrom > SourceDuration - TimeSpan.FromSeconds((double)5))
            {
                MessageBoxMaOKOnly("The cutfrom is not valid . ", "");
                return;
            }
            // An end beyond the source is clamped rather than rejected.
            if (ttInputTo > SourceDuration)
            {
                ttInputTo = SourceDuration;
            }

            // Common preparation that pauses the media; the progress dialog it opens is then set
            // to indeterminate because the number of cuts is not yet known.
            await CutVoidCommonAtBegin(IfVlcHidden: "", IfToMediaPause: "yy", IfCutResultClearNo: "");
            progressDialogController.SetIndeterminate();

            string ssSource = host.pathOfOpenedFile;

            // Cleared both here and in the finally block, so a list from an earlier run or a
            // failed run never leaks into this one.
            ProjectForCutting.Clear();

            TimeSpan ttStart;
            var ttMiddle = TimeSpan.Zero;
            var ttEnd = TimeSpan.Zero;
            // Matroska files get a larger gap before each keyframe; see the value aa below.
            bool iFileIsMkv = new string[] { ".mkv" }.Any(c => ssSource.EndsWith(c, StringComparison.OrdinalIgnoreCase));

            List<double> ddListA = new(64);

            // The probe returns text; only entries that parse with the invariant culture and lie
            // inside [from, to] seconds are kept, in the order returned.
            var lsttA = host.KeyFrameProbeVoid(ttInputFrom.TotalSeconds, (ttInputTo - ttInputFrom).TotalSeconds, ssSource);

            for (int i = 0; i < lsttA.Count; i++)
            {
                if (double.TryParse(lsttA[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double ddouble))
                {
                    if (ddouble >= ttInputFrom.TotalSeconds)
                    {
                        if (ddouble <= ttInputTo.TotalSeconds)
                        {
                            ddListA.Add(ddouble);
                        }
                    }
                }
            }

            // Fails when no keyframe lies in range, or when the second and third probe entries are
            // both "N/A".
            if (ddListA.Count <= 0 || ((lsttA.Count >= 3) && lsttA[1] == "N/A" && lsttA[2] == "N/A"))
            {
                host.JumpToKeyFrameMessageFailedVoid();
                await KeyFrameCutFinishVoid();
                return;
            }
            // -1 s marks ttStart as not yet set. ddToOri runs parallel to ProjectForCutting and
            // holds the time each entry ends at, which is used only for the output names.
            ttStart = TimeSpan.FromSeconds((double)-1);
            List<double> ddToOri = new(ddListA.Count);
            int inform11 = 0;
            double ddFromMiddle33 = 0.0;
            sbaa.Clear();

            // When the range starts within the first 500 ms and the first keyframe is at 0.5 s or
            // later, a leading entry from zero to just before that keyframe is added. aa is 10 ms;
            // for mkv it adds two frame durations with integer division, e.g. 25 fps gives 10 + 2
            // × 40 = 90 ms.
            if ((ttInputFrom < TimeSpan.FromMilliseconds((double)500)) && ddListA[0] >= 0.5)
            {
                int aa = 10;
                if (iFileIsMkv && SourceFrameRate > 0)
                {
                    aa = 10 + (2 * (1000 / SourceFrameRate));
                }
                ProjectSettings save = new(host)
                {
                    SourceFile = SourceFile,
                    MaxDuration = SourceDuration,
                    CutFrom = TimeSpan.Zero,
                    CutTo = TimeSpan.FromSeconds(ddListA[0]) - TimeSpan.FromMilliseconds((double)aa)
                };
                ProjectForCutting.Add(save);
                ttStart = TimeSpan.Zero;
                ddToOri.Add(ddListA[0]);
            }

            // Walks consecutive keyframe pairs. A gap of 0.5 s or less is counted in inform11 and
            // logged to sbaa instead of being cut.
            for (int i = 0; i < ddListA.Count - 1; i++)
            {
                ddFromMiddle33 = ddListA[i + 1] - ddListA[i];
                if (ddFromMiddle33 <= 0.5)
                {
                    inform11++;
                    _ = sbaa.Append($"\nSegment {i + 1}\t{host.TimeSS_DayN_F3(TimeSpan.FromSeconds(ddListA[i]))}\t\t{ddFromMiddle33}\n");
                    continue;
                }
                int aa = 10;
                if (iFileIsMkv && SourceFrameRate > 0)
                {
                    aa = 10 + (2 * (1000 / SourceFrameRate));
                }
                // Example: keyframes at 10.0 s and 14.0 s in an mp4 give CutFrom 13.5 s and CutTo
                // 13.99 s (14 s minus 10 ms).
                ttMiddle = TimeSpan.FromSeconds(ddListA[i + 1]) - TimeSpan.FromMilliseconds((double)500);
                ttEnd = TimeSpan.FromSeconds(ddListA[i + 1]) - TimeSpan.FromMilliseconds((double)aa);
                ProjectSettings save = new(host)
                {
                    SourceFile = SourceFile,
                    MaxDuration = SourceDuration,
                    CutFrom = ttMiddle,
                    CutTo = ttEnd
                };
                ProjectForCutting.Add(save);
                // ttStart only takes the first keyframe when the leading entry above was not
                // added.
                if (i == 0 && ttStart < TimeSpan.Zero)
                {
                    ttStart = TimeSpan.FromSeconds(ddListA[0]);
                }
                ddToOri.Add(ddListA[i + 1]);
            }

            // Adds a trailing entry covering the last 500 ms of the source. This happens only when
            // the range reaches within 1 s of the end, the last keyframe is before the end, and
            // that 500 ms window starts after the last keyframe.
            if ((TimeSpan.FromSeconds(ddListA[ddListA.Count - 1]) < SourceDuration) && ttInputTo > (SourceDuration - TimeSpan.FromSeconds(1)))
            {
                ttMiddle = SourceDuration - TimeSpan.FromMilliseconds((double)500);
                if (ttMiddle > TimeSpan.FromSeconds(ddListA[ddListA.Count - 1]))
                {
                    ProjectSettings save = new(host)
                    {
                        SourceFile = SourceFile,
                        MaxDuration = SourceDuration,
                        CutFrom = ttMiddle,
                        CutTo = SourceDuration
                    };
                    ProjectForCutting.Add(save);
                    ddToOri.Add(SourceDuration.TotalSeconds);
                }
            }

            // ProjectForCutting.Count is the total count for cutting.
            for (int i = 0; i < ProjectForCutting.Count; i++)
            {
                // ffmpeg.settings is shared state, so it must be replaced with this entry before
                // Cut runs.
                var iCut = ProjectForCutting[i];
                ffmpeg.settings = iCut;

                string ssExtraStringFrom = "";
                // The name range for the first entry starts at ttStart; each later entry starts
                // where the previous one ended in ddToOri.
                TimeSpan ttStringFrom = ttStart;
                if (i >= 1)
                {
                    ttStringFrom = TimeSpan.FromSeconds(ddToOri[i - 1]);
                }
                // ChangeExtension inserts a dot before the new text. For example, "a.mp4" becomes
                // "a.__<from>~<to>__1_.mp4", with the original extension kept at the end.
                ssExtraStringFrom = $"__{host.TimeSS_ForCut_F1_DurY(ttStringFrom, SourceDuration)}~{host.TimeSS_ForCut_F1_DurY(TimeSpan.FromSeconds(ddToOri[i]), SourceDuration)}__{i + 1}_{Path.GetExtension(ssSource)}";
                ffmpeg.settings.OutputFile = Path.ChangeExtension(ssSource, ssExtraStringFrom);
                ffmpeg.settings.OutputFile = RenameForSaveFolder(ffmpeg.settings.OutputFile);

                // The progress text is updated on every tenth cut, showing "0 / N", "10 / N" and
                // so on.
                _ = Math.DivRem(i, 10, out int rem);
                if (rem == 0)
                {
                    progressDialogController.SetMessage(message: $"{i} / {ProjectForCutting.Count}");
                }
                await ffmpeg.Cut(InfoNumber: "xxSplitSep", Info: $"{i + 1}");

                await host.CutResultFileListAddVoid(ffmpeg.settings.OutputFile, FromWhere: "", ssManyCut: "");

                // Cancellation is checked after each finished cut. Returning here skips
                // KeyFrameCutFinishVoid and the keyframe list save, but the finally block still
                // clears the list.
                if (CutProgressIfCanceled == "yy")
                {
                    host.CutResultColumnIndexHeaderVoid();
                    return;
                }
            }

            // Optionally saves all in-range keyframe times, not only the ones that were cut.
            if (host.KeyFrameCutToggleSaveList.IsOn)
            {
                host.KeyFrameListSaveVoid(ddListA, RenameForSaveFolder(ssSource), nn: "nn", ttInputFrom, ttInputTo);
            }
            await KeyFrameCutFinishVoid();
            // sbaa is non-empty only if at least one gap was skipped, so the report shows only
            // then.
            if (sbaa.ToString() != "")
            {
                MessageBoxMaOKAndClip(ssText: $"Unable to cut the following {inform11} segments because their durations are too short , less than 0.5 seconds .\n\n{sbaa.ToString()}", ssTitle: "");
                sbaa.Clear();
            }
            SystemSounds.Hand.Play();
        }
        catch (Exception ee)
        {
            // Closes the cut state before reporting, so a failure does not leave the progress
            // dialog up.
            await KeyFrameCutFinishVoid();
            host.CatchVoidEx($"\n\n{ee.ToString()}", "Catch, Key Frame Cut");
        }
        finally
        {
            ProjectForCutting.Clear();
        }
    });

    /// <summary>
    /// Builds thumbnails only for segments that have none, in list order. A progress dialog is
    /// shown when 20 or more are missing.
    /// </summary>
    public RelayCommand SegmentThumbnailRefreshCommand =>
    new(async () =>
    {
        if (ProjectSegmentList.Count <= 0)
        {
            return;
        }

        string ifProgressDialogOpened = "";
        try
        {
            int iRunCount = 0;
            int iRunFinished = 0;
            int iMod = 0;
            for (int i = 0; i < ProjectSegmentList.Count; i++)
            {
                if (ProjectSegmentList[i].Thumbnail == null)
                {
                    iRunCount++;
                }
            }
            if (iRunCount >= 20)
            {
                ifProgressDialogOpened = "yy";
                await MeDialogFFmpegShow(dialogSettingTextFont20);
            }
            for (int i = 0; i < ProjectSegmentList.Count; i++)
            {
                // The cancel flag is reset when it is consumed, so the next run starts uncanceled.
                if (ProgressIfCanceledProbe == "yy")
                {
                    ProgressIfCanceledProbe = "";
                    break;
                }
                if (ProjectSegmentList[i].Thumbnail == null)
                {
                    await ProjectSegmentList[i].UpdateThumbnailBB();

                    if (ifProgressDialogOpened == "yy")
                    {
                        iRunFinished++;
                        // Progress is reported on every fifth thumbnail. Example: 5 of 40 gives
                        // 12.5, which decimal Math.Round turns into 12 by rounding to even. The
                        // short delay yields so the dialog can repaint.
                        _ = Math.DivRem(iRunFinished, 5, out iMod);
                        if (iMod == 0)
                        {
                            progressDialogController.SetMessage(message: $"{Math.Round((decimal)iRunFinished / (decimal)iRunCount * (decimal)100)} %");
                            await Task.Delay(20);
                        }
                    }
                }
            }
        }
        catch (Exception RR)
        {
            host.CatchVoidEx($"\n\n{RR.ToString()}", "Catch, Thumbnail Refresh");
        }
        finally
        {
            // The dialog is hidden only if this run opened it.
            if (ifProgressDialogOpened == "yy")
            {
                await MeDialogFFmpegHide(host);
            }
        }
    });

    /// <summary>
    /// Retry helper that calls action up to maxAttemptCount times and returns the first result that
    /// does not throw. Before each retry it blocks the calling thread for retryInterval. If every
    /// attempt throws, all the collected exceptions are thrown together in one AggregateException.
    /// With a count of zero or less it throws at once with no inner exceptions.
    /// </summary>
    private static T Do<T>(Func<T> action, TimeSpan retryInterval, int maxAttemptCount = 3)
    {
        var exceptions = new List<Exception>();

        for (int attempted = 0; attempted < maxAttemptCount; attempted++)
        {
            try
            {
                if (attempted > 0)
                {
                    Thread.Sleep(retryInterval);
                }
                return action();
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }
        }
        throw new AggregateException(exceptions);
    }

    /// <summary>
    /// Moves playback forward by dd milliseconds after a screenshot. Example: with a 60 s source,
    /// dd = 1000 and the position at 59.2 s, ttCheck is 59 s, so the player stays put and "Reached
    /// the end" is shown.
    /// </summary>
    private void ScreenShotPositionVoid(double dd)
    {
        if (SourceDuration < TimeSpan.FromSeconds((double)1))
        {
            return;
        }
        TimeSpan ttCheck = SourceDuration - TimeSpan.FromMilliseconds(dd);
        host.MmkkTimeMaxVoid();
        if (TimeSpan.FromMilliseconds(host.mmkk.Time) >= ttCheck)
        {
            MessageBoxMaOKOnly("Reached the end", "");
        }
        else
        {
            host.mmkk.SeekTo(TimeSpan.FromMilliseconds(host.mmkk.Time) + TimeSpan.FromMilliseconds(dd));
        }
        host.CurrentPositionVoid();
    }
    /// <summary>
    /// Saves the current frame as a JPEG named after the source plus the position. Afterwards it
    /// advances playback by a step chosen from the key held down.
    /// </summary>
    public RelayCommand ScreenShotCommand =>
    new(async () =>
    {
        try
        {
            if (SourceVideoWidth <= 0)
            {
                return;
            }
            if (SourceVideoHeight <= 0)
            {
                return;
            }
            if (host.SourceNullReturnVoid())
            {
                return;
            }
            if (SourceDuration <= TimeSpan.FromSeconds((double)1))
            {
                return;
            }

            string getss = host.pathOfOpenedFile;
            // A path without a backslash is not a local Windows path, so the user chooses the base
            // file name; cancelling the dialog aborts the command.
            if (!getss.Contains("\\"))
            {
                SaveFileDialog saveFileDialog1 = new()
                {
                    FileName = Path.GetFileName(getss)
                };
                if (saveFileDialog1.ShowDialog() == true)
                {
                    getss = saveFileDialog1.FileName;
                }
                else
                {
                    return;
                }
            }
            if (string.IsNullOrWhiteSpace(getss))
            {
                return;
            }

            if (host.mmkk.IsPlaying)
            {
                host.mmkk.SetPause(true);
            }
            host.MmkkTimeMaxVoid();
            var ssA = TimeSpan.FromMilliseconds(host.mmkk.Time);
            if (ssA < TimeSpan.FromSeconds((double)0))
            {
                return;
            }
            string tticon = $"{(int)ssA.TotalHours:00}.{ssA.Minutes:00}.{ssA.Seconds:00}.{ssA.Milliseconds:000}";
            string ffoutout = getss + "__" + tticon + "_.jpg";
            if (ffoutout.Length > 255)
            {
                MessageBoxMaOKAndClip(ssText: $"File path is too long .\nPlease shorten it and try again .\n\n{ffoutout}", "");
                return;
            }

            // -ss comes before -i, so the input is seeked before decoding. -frames:v 1 writes a
            // single frame and -y overwrites an existing file. The TimeSpan is written in its
            // default hh:mm:ss.fffffff form.
            string StringFfSubcom = $" -hide_banner -ss {ssA} -i \"{host.pathOfOpenedFile}\" -frames:v 1 -y \"{ffoutout}\"";
            await ffmpeg.ScreenShotFFCommand(StringFfSubcom);

            await Task.Delay(100);

            // Alt counts only when it is the only modifier held, and it is checked before the
            // letter keys. It steps five frames: at 30 fps, integer 1000 / 30 = 33, so 165 ms. It
            // returns before the beep.
            if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt)
            {
                if (SourceFrameRate <= 0)
                {
                    return;
                }
                double ddA = (double)Math.Round((decimal)(1000 / SourceFrameRate * 5), MidpointRounding.AwayFromZero);
                ScreenShotPositionVoid(ddA);
                return;
            }
            if (Keyboard.IsKeyDown(Key.Z))
            {
                ScreenShotPositionVoid(dd: 1000);
            }
            else if (Keyboard.IsKeyDown(Key.X))
            {
                ScreenShotPositionVoid(dd: 2000);
            }
            else if (Keyboard.IsKeyDown(Key.C))
            {
                ScreenShotPositionVoid(dd: 5000);
            }
            else if (Keyboard.IsKeyDown(Key.V))
            {
                // 30000 × 20 / 60 = 10000 ms. The steps run Z 1 s, X 2 s, C 5 s, V 10 s, B 30 s, A
                // 1 min, S 2 min, D 5 min, F 10 min, G 30 min and Q 60 min; W and E use the custom
                // times from the settings.
                ScreenShotPositionVoid(dd: 30000 * 20 / 60);
            }
            else if (Keyboard.IsKeyDown(Key.B))
            {
                ScreenShotPositionVoid(dd: 30000);
            }
            else if (Keyboard.IsKeyDown(Key.A))
            {
                ScreenShotPositionVoid(dd: 30000 * 2);
            }
            else if (Keyboard.IsKeyDown(Key.S))
            {
                ScreenShotPositionVoid(dd: 30000 * 4);
            }
            else if (Keyboard.IsKeyDown(Key.D))
            {
                ScreenShotPositionVoid(dd: 30000 * 10);
            }
            else if (Keyboard.IsKeyDown(Key.F))
            {
                ScreenShotPositionVoid(dd: 30000 * 20);
            }
            else if (Keyboard.IsKeyDown(Key.G))
            {
                ScreenShotPositionVoid(dd: 30000 * 60);
            }
            else if (Keyboard.IsKeyDown(Key.Q))
            {
                ScreenShotPositionVoid(dd: 30000 * 120);
            }
            else if (Keyboard.IsKeyDown(Key.W))
            {
                ScreenShotPositionVoid(dd: ScreenShotTimeCustom1.TotalMilliseconds);
            }
            else if (Keyboard.IsKeyDown(Key.E))
            {
                ScreenShotPositionVoid(dd: ScreenShotTimeCustom2.TotalMilliseconds);
            }
            else
            {
                // With no key held, playback advances one frame plus 1 ms, for example 40 + 1 = 41
                // ms at 25 fps.
                if (SourceFrameRate <= 0)
                {
                    return;
                }
                double ddA = (double)(1000 / SourceFrameRate) + 1;
                ScreenShotPositionVoid(ddA);
            }
            SystemSounds.Beep.Play();
        }
        catch (Exception ee)
        {
            host.CatchVoidEx($"\n\n{ee.ToString()}", "Catch, Screen Shot Command");
        }
    });
    /// <summary>
    /// Saves a JPEG of the frame at CutFrom for each checked video segment whose source exists on
    /// disk or contains '/'.
    /// </summary>
    public RelayCommand SegThumbSaveCommand =>
    new(async () =>
    {
        if (ProjectSegmentList.Count <= 0)
        {
            return;
        }

        int iRunCount = 0;
        string ifProgressDialogOpened = "";
        int iMod = 0;
        try
        {
            string ssSavePath = "";
            string ifUrlOpen = "";

            if (host.mmkk.IsPlaying)
            {
                host.mmkk.SetPause(true);
            }

            // When a URL source is open, one chosen save path is used for every segment; otherwise
            // ifUrlOpen stays empty and each segment's own source path is used.
            if (!host.pathOfOpenedFile.Contains("\\"))
            {
                if (URLOpened == "yy")
                {
                    SaveFileDialog saveFileDialog1 = new()
                    {
                        FileName = Path.GetFileName(host.pathOfOpenedFile)
                    };
                    if (saveFileDialog1.ShowDialog() == true)
                    {
                        ifUrlOpen = saveFileDialog1.FileName;
                        ssSavePath = ifUrlOpen;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // ListForCutSegIndex holds the indexes of the segments that passed the filters, in
            // list order.
            ListForCutSegIndex.Clear();
            for (int i = 0; i < ProjectSegmentList.Count; i++)
            {
                if (ProjectSegmentList[i].SegmentCheckBoxBool)
                {
                    if (File.Exists(ProjectSegmentList[i].SourceFile) || ProjectSegmentList[i].SourceFile.Contains("/"))
                    {
                        if (ProjectSegmentList[i].SourceFileKind == ("Video"))
                        {
                            ListForCutSegIndex.Add(i);
                        }
                    }
                }
            }

            if (ListForCutSegIndex.Count <= 0)
            {
                MessageBoxMaOKOnly("All segments are out of condition for proceeding .", "");
                return;
            }

            if (ListForCutSegIndex.Count >= 10)
            {
                ifProgressDialogOpened = "yy";
                await MeDialogFFmpegShow(dialogSettingTextFont20);
            }

            foreach (int ii in ListForCutSegIndex)
            {
                if (ProgressIfCanceledProbe == "yy")
                {
                    ProgressIfCanceledProbe = "";
                    break;
                }

                // Main execution start

                if (ifUrlOpen == "")
                {
                    ssSavePath = ProjectSegmentList[ii].SourceFile;
                    // Paths over 200 characters are shortened: the name without its extension is
                    // cut to 200 characters and " ~~" is appended. Segments whose directory name
                    // alone is 180 characters or more are skipped.
                    if (ssSavePath.Length > 200)
                    {
                        if (Path.GetDirectoryName(ssSavePath).Length >= 180)
                        {
                            continue;
                        }
                        string exx = ssSavePath.Replace(Path.GetExtension(ssSavePath), "");
                        exx = exx[..Math.Min(200, exx.Length)] + " ~~";
                        ssSavePath = Path.Combine(Path.GetDirectoryName(ssSavePath), Path.GetFileName(exx) + Path.GetExtension(ssSavePath));
                    }
                }

                TimeSpan ttA = ProjectSegmentList[ii].CutFrom;
                // Same position-to-name format as ScreenShotCommand, taken from the segment's
                // CutFrom.
                string ttT = $"{(int)ttA.TotalHours:00}.{ttA.Minutes:00}.{ttA.Seconds:00}.{ttA.Milliseconds:000}";
                string ffoutout = ssSavePath + "__" + ttT + "_.jpg";

                ffoutout = RenameForSaveFolder(ffoutout);

                string StringFfSubcom = $" -hide_banner -ss {ttA} -i \"{ProjectSegmentList[ii].SourceFile}\" -frames:v 1 -y \"{ffoutout}\"";

                await ffmpeg.ScreenShotFFCommand(StringFfSubcom);
                await Task.Delay(50);

                // Main execution finish

                iRunCount++;
                if (ifProgressDialogOpened == "yy")
                {
                    // The percentage is updated on every fifth saved image, using the same
                    // rounding as the thumbnail refresh.
                    _ = Math.DivRem(iRunCount, 5, out iMod);
                    if (iMod == 0)
                    {
                        progressDialogController.SetMessage(message: $"{Math.Round((decimal)iRunCount / (decimal)ListForCutSegIndex.Count * (decimal)100)} %");
                        // Preventing codes after this line to be executed before this line, added code.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { })).Wait();
                    }
                }
            }
            SystemSounds.Beep.Play();
        }
        catch (Exception ee)
        {
            host.CatchVoidEx($"\n\n{ee.ToString()}", "Catch, Seg Thumb Save Command");
        }
        finally
        {
            // Without a progress dialog, a brief "Done" message is shown only if at least one
            // image was written.
            if (ifProgressDialogOpened == "yy")
            {
                await MeDialogFFmpegHide(host);
            }
            else
            {
                if (iRunCount > 0)
                {
                    host.ProgTimerA_MessageDoneA(700, "Done");
                }
            }
        }
    });

    // Setting Window
    public RelayCommand SettingsWindowOpen =>
    new(() =>
    {
        // Reads the values after the modal dialog closes, whatever way it was closed.
        try
        {
            SettingsWindow settingsWindow1 = new();
            _ = settingsWindow1.ShowDialog();

            var tt1 = TimeSpan.Zero;
            var tt2 = TimeSpan.Zero;
            var tt3 = TimeSpan.Zero;
            // Jump times that are null or not positive become zero instead of keeping their
            // earlier values.
            if (settingsWindow1.TimeSettingJumpButton1.Value > TimeSpan.Zero)
            {
                tt1 = settingsWindow1.TimeSettingJumpButton1.Value.Value;
            }
            if (settingsWindow1.TimeSettingJumpButton2.Value > TimeSpan.Zero)
            {
                tt2 = settingsWindow1.TimeSettingJumpButton2.Value.Value;
            }
            if (settingsWindow1.TimeSettingJumpButton3.Value > TimeSpan.Zero)
            {
                tt3 = settingsWindow1.TimeSettingJumpButton3.Value.Value;
            }

            host.JumpButtonCustom1Text.Text = host.TimeSS_DayN_JumpCustom(tt1);
            host.JumpButtonCustom2Text.Text = host.TimeSS_DayN_JumpCustom(tt2);
            host.JumpCustomForFullScreenText1.Text = host.TimeSS_DayN_JumpCustom(tt1);
            host.JumpCustomForFullScreenText2.Text = host.TimeSS_DayN_JumpCustom(tt2);
            JumpButtonCustomToDouble1 = (double)tt1.TotalMilliseconds;
            JumpButtonCustomToDouble2 = (double)tt2.TotalMilliseconds;
            JumpButtonCustomToDouble3 = (double)tt3.TotalMilliseconds;

            // The add-segment and screenshot times are updated only when the box holds a
            // non-negative value; a null box keeps the current setting.
            if (settingsWindow1.TimeSettingAddSegment1.Value >= TimeSpan.Zero)
            {
                AddSegmentToDouble1 = (double)settingsWindow1.TimeSettingAddSegment1.Value.Value.TotalMilliseconds;
            }
            if (settingsWindow1.TimeSettingAddSegment2.Value >= TimeSpan.Zero)
            {
                AddSegmentToDouble2 = (double)settingsWindow1.TimeSettingAddSegment2.Value.Value.TotalMilliseconds;
            }

            if (settingsWindow1.TimeSettingScreenShot1.Value >= TimeSpan.Zero)
            {
                ScreenShotTimeCustom1 = (TimeSpan)settingsWindow1.TimeSettingScreenShot1.Value;
            }
            if (settingsWindow1.TimeSettingScreenShot2.Value >= TimeSpan.Zero)
            {
                ScreenShotTimeCustom2 = (TimeSpan)settingsWindow1.TimeSettingScreenShot2.Value;
            }
            BeepAfterCuttingBool = settingsWindow1.BeepAfterCutting.IsOn;

            SystemTrayIconToggleBool = settingsWindow1.SystemTrayIconToggle.IsOn;

            // An empty stay-time box falls back to SrtTimeDefaultValO; the text fields are copied
            // as they are.
            SRTSubCurrentValueStayTime = settingsWindow1.SRTInputBoxStayTime.Value ?? SrtTimeDefaultValO;
            SRTSubCurrentValueFontName = settingsWindow1.SRTInputBoxFontName.Text;
            SRTSubCurrentValueFontColor = settingsWindow1.SRTInputBoxFontColorTextBox.Text;
            SRTSubCurrentValueFontSize = settingsWindow1.SRTInputBoxFontSize.Text;
            FileNameForCut00S = settingsWindow1.FileNameForCut00.Text;
            FileNameForCut05S = settingsWindow1.FileNameForCut05.Text;
            FileNameForCut22S = settingsWindow1.FileNameForCut22.Text;
            FileNameForCut30S = settingsWindow1.FileNameForCut30.Text;
            FileNameForCut33S = settingsWindow1.FileNameForCut33.Text;
        }
        catch (Exception ee)
        {
            host.CatchVoidEx($"\n\n{ee.ToString()}", "Catch, Settings Window Open");
        }
        return;
    });

    /// <summary>
    /// Any non-empty URLOpened value skips the file existence check, so URL sources are accepted.
    /// </summary>
    public void LoadSourceFile(string file)
    {
        if (!File.Exists(file) && URLOpened == "")
        {
            return;
        }
        SourceFile = file;
    }

    /// <summary>
    /// Reloads only when the player is seekable and its non-blank path differs from SourceFile. For
    /// URL sources, LoadSourceMinimum is set before loading.
    /// </summary>
    public void LoadSourceIfNotSameWithCurrentMedia()
    {
        string ssA = host.pathOfOpenedFile;
        if (host.mmkk.IsSeekable && ssA != SourceFile && !string.IsNullOrWhiteSpace(ssA))
        {
            if (URLOpened == "yy")
            {
                LoadSourceMinimum = "yy";
            }
            LoadSourceFile(ssA);
        }
    }

    public void TitleVoidA()
    {
        SourceFileName = Path.GetFileName(host.pathOfOpenedFile);
    }
    public void TitleVoidB(string ss)
    {
        SourceFileName = ss;
    }
    /// <summary>
    /// Example: "F" with ii = 2 and listCount = 10 gives " 3 / 10 **  name.mp4", and "B" gives " 3
    /// **  name.mp4". A list of one shows the bare file name.
    /// </summary>
    public void TitleVoidForFileList(string FromWhere, string ssPath, int ii, int listCount)
    {
        if (FromWhere == "F" && listCount > 1)
        {
            SourceFileName = $" {ii + 1} / {listCount} **  {Path.GetFileName(ssPath)}";
        }
        else if (FromWhere == "B" && listCount > 1)
        {
            SourceFileName = $" {ii + 1} **  {Path.GetFileName(ssPath)}";
        }
        else
        {
            SourceFileName = Path.GetFileName(ssPath);
        }
        TitleToBeModifiedLater = "";
        // In the two minimum screen modes the title is also copied to the bottom title box.
        if (host.FullScreenType == "NormalMinimum" || host.FullScreenType == "FullMinimum")
        {
            host.FullScreenBottomTitleTextBox.Text = SourceFileName;
        }
    }

    /// <summary>
    /// Resets the slider bookmarks and both tick-bar text blocks together.
    /// </summary>
    public void BookmarkTickBarClearVoid()
    {
        host.SliderBookmarkResetFull();
        host.SliderTickBarTextBlockReset1();
        host.SliderTickBarTextBlockReset2();
    }

    /// <summary>
    /// Only stores the path and returns an already-completed task, so awaiting it does no
    /// asynchronous work.
    /// </summary>
    public Task LoadAndOpenSetString(string ssPath)
    {
        LoadAndOpenSsPath = ssPath;
        return Task.CompletedTask;
    }
}
