/*
 * Builds three concatenation commands on the main window view model, each a RelayCommand whose
 * async body checks the input, opens the progress session with CutVoidCommonAtBegin, builds an
 * output name, and passes a list of paths plus a total duration to ffmpeg.Merge. The first merges
 * checked file-list entries in groups, split either at names ending "_1_" or at folder changes.
 * The second cuts one segment and repeats it N times, and the third repeats the opened file N
 * times. Any of them can put a separator file between copies and write bookmarks or chapters from
 * per-file durations read through ffprobe. They share view-model state (MergeSegListComm,
 * MergeSegListDur, FileListCheckBoxList, and naming fields such as DU, CN and TD), which their
 * finally blocks clear.
 */
using Microsoft.WindowsAPICodePack.Shell;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NPOI.SS.Formula.PTG;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shell;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Threading.Channels;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using LibVLCSharp.WPF;
using Hardcodet.Wpf.TaskbarNotification;
using DispatcherTimer = System.Windows.Threading.DispatcherTimer;
using Point = System.Windows.Point;
using TabControl = System.Windows.Controls.TabControl;
using MessageBox = System.Windows.MessageBox;
using Forms = System.Windows.Forms;
using MediaBrushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using NPOI.SS.UserModel;
using NPOI.HSSF.Record;
using ComboBox = System.Windows.Controls.ComboBox;


namespace SelvaTro
{
    /// <summary>
    /// Main Window View Model
    /// </summary>
    internal sealed partial class MainWindowVM : ViewModelBase
    {

        /// <summary>
        /// Concat files in file list
        /// </summary>
        public RelayCommand ConcatInBulkByFileNameCommand
        {
            // Each read of the property returns a new RelayCommand instance wrapping the same
            // async body.
            get
            {
                return new RelayCommand(async () =>
                {
                    // Row 0 is read right below, so an empty list has to stop here.
                    if (this.host.listViewFile.Items.Count <= 0)
                    {
                        MessageBoxMaOKOnly("Unable to process because there is no file in the file list . \nDrag all files or folders you want onto the 'Cut' button , and try again .", "");
                        return;
                    }

                    string ssSeparatorRunningAtFileList = "";
                    // Row 0 of the list view, not the first checked row, acts as the separator
                    // when the separator toggle is on. Its path is reused below as ssFirstFile.
                    ListViewClass? listClassFirst = host.listViewFile.Items[0] as ListViewClass;
                    if (this.host.FileList_Merge_Separator_ToggleButton.IsOn)
                    {
                        // The duration is in milliseconds, so the accepted range 500..600000 is
                        // 0.5 s to 10 min. For example, 45000 passes and 300 is rejected.
                        double du = listClassFirst.ListViewClassDurationOriginalDouble;
                        if (!(du >= 500 && du <= 600000))
                        {
                            MessageBoxMaOKAndClip("It seems like the separator file is not valid in terms of length . The duration of a separator file should be 0.5 seconds ~ 10 minutes .", "");
                            return;
                        }
                        // "yy" is the string flag used throughout as true, and "" as false.
                        ssSeparatorRunningAtFileList = "yy";
                    }

                    // The code below relies on this call to fill FileListCheckBoxClass with the
                    // checked rows and to set CheckBoxClassFileInvalid. The value "Cancel" makes
                    // the command stop silently.
                    await VoidToMakeCheckBoxClass("FileListMerge");
                    await System.Threading.Tasks.Task.Delay(100);

                    if (CheckBoxClassFileInvalid == "Cancel")
                    {
                        return;
                    }
                    // With fewer than two checked rows, the message appears only when
                    // CheckBoxClassFileInvalid is empty. Otherwise the command returns without a
                    // message here.
                    if (FileListCheckBoxClass.Count <= 1)
                    {
                        if (CheckBoxClassFileInvalid == "")
                        {
                            MessageBoxMaOKOnly("Please check at least 2 files to do a merge .", "");
                        }
                        return;
                    }
                    else
                    {
                        CutResultListForSRT.Clear();
                        SortedCheckBoxList.Clear();
                        // SortedCheckBoxList starts in list order. llCheckBoxPathListO keeps that
                        // order so that a path's index maps back to its row in
                        // FileListCheckBoxClass when durations are summed.
                        SortedCheckBoxList = FileListCheckBoxClass.Select(o => o.ListViewClassFilePath).ToList();
                        List<string> llCheckBoxPathListO = SortedCheckBoxList.ToList();
                        // In folder mode (not by file name) the paths are sorted with
                        // ComparerWinExplorerLike into an array, and the list is replaced with it
                        // only after a delay that grows with the count.
                        if (this.ConcatInBulkIsByFileName != "yy")
                        {
                            string[] ListaaArray = SortedCheckBoxList.ToArray();
                            Array.Sort(ListaaArray, new ComparerWinExplorerLike());
                            int llCheckCountOfMerge = SortedCheckBoxList.Count;
                            // Delay steps: under 100 files waits 0.5 s, under 500 waits 1 s, under
                            // 1000 waits 2 s, under 5000 waits 3 s, under 10000 waits 5 s, and
                            // anything larger waits 7 s. For example, 750 files wait 2 s.
                            if (llCheckCountOfMerge < 100)
                            {
                                await System.Threading.Tasks.Task.Delay(500);
                            }
                            else if (llCheckCountOfMerge < 500)
                            {
                                await System.Threading.Tasks.Task.Delay(1000);
                            }
                            else if (llCheckCountOfMerge < 1000)
                            {
                                await System.Threading.Tasks.Task.Delay(2000);
                            }
                            else if (llCheckCountOfMerge < 5000)
                            {
                                await System.Threading.Tasks.Task.Delay(3000);
                            }
                            else if (llCheckCountOfMerge < 10000)
                            {
                                await System.Threading.Tasks.Task.Delay(5000);
                            }
                            else
                            {
                                await System.Threading.Tasks.Task.Delay(7000);
                            }
                            SortedCheckBoxList.Clear();
                            SortedCheckBoxList = ListaaArray.ToList();
                        }
                        // Asks for confirmation only from 1000 files up; Cancel ends the command
                        // before any work starts.
                        if ((SortedCheckBoxList.Count >= 1000))
                        {
                            if (MessageBoxMaYesCancelO("Are you sure to merge the " + SortedCheckBoxList.Count + " files ?", "", "OK", "Cancel") == MessageBoxResult.Cancel)
                            {
                                return;
                            }
                        }
                        string outputFilename = "";
                        // Counts the expected outputs for the progress text. In name mode each
                        // name ending "_1_" starts a group, and the first path counts as a start
                        // even without the marker. For example, x, a_1_, a_2_ gives 1 + 1 = 2.
                        int iiTotalCountOfMerge = SortedCheckBoxList.Count(o => System.IO.Path.GetFileNameWithoutExtension(o).EndsWith("_1_"));
                        if (!System.IO.Path.GetFileNameWithoutExtension(SortedCheckBoxList[0]).EndsWith("_1_"))
                        {
                            iiTotalCountOfMerge += 1;
                        }
                        if (ConcatInBulkIsByFileName != "yy")
                        {
                            // In folder mode the total is the number of distinct directories
                            // instead.
                            iiTotalCountOfMerge = SortedCheckBoxList.ConvertAll(o => { return System.IO.Path.GetDirectoryName(o); }).Distinct().Count();
                        }


                        try
                        {
                            // Opens the cut session. Every exit after this point resets
                            // host.CutStartedCommon and calls MeDialogHideO, except the cancel
                            // return inside the loop.
                            await CutVoidCommonAtBegin("yy", "yy");

                            string ssFirstFile = listClassFirst.ListViewClassFilePath;
                            bool blIfSepFileExist = System.IO.File.Exists(ssFirstFile);
                            bool MergeInfoSaveIsChecked = this.host.MergeInfoSave_File_ToggleButton.IsOn;
                            bool bbSaveSrtOrChapter = false;
                            // Durations are only probed when bookmarks (srt) or chapters are
                            // wanted, because only those outputs use them.
                            if (this.host.MergeInfoSave_File_ToggleButton.IsOn || this.host.ChapterAdd_File_ToggleButton.IsOn)
                            {
                                bbSaveSrtOrChapter = true;
                            }
                            TimeSpan TimeSpanOfSeparator = TimeSpan.Zero;
                            // ffprobe prints the container duration as bare seconds, such as
                            // "12.500000", parsed with the invariant culture to 12.5 s. A parse
                            // failure leaves the separator duration at zero.
                            if (bbSaveSrtOrChapter && ssSeparatorRunningAtFileList == "yy")
                            {
                                if (blIfSepFileExist)
                                {
                                    using (Process? ffprobeDurationFfffProcess = NewProcess(ffprobePathClass.ffprobePath, "-v error -select_streams v:0 -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"" + ssFirstFile + "\""))
                                    {
                                        ffprobeDurationFfffProcess.Start();
                                        try
                                        {
                                            TimeSpanOfSeparator = TimeSpan.FromSeconds(Convert.ToDouble(ffprobeDurationFfffProcess.StandardOutput.ReadToEnd(), System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                        catch
                                        {
                                        }
                                        ffprobeDurationFfffProcess.WaitForExit();
                                    }
                                }
                            }
                            int iiIndexOfFileList = 0;
                            string ssFileOOO = "";
                            string ssFileNaming = "";
                            string ssSepNaming = "";
                            // Each outer pass builds one group that starts at index ii. The inner
                            // loop appends paths until a boundary: in name mode, a later name
                            // ending "_1_"; in folder mode, a directory differing from the
                            // previous path's.
                            for (int ii = 0; ii < SortedCheckBoxList.Count; ii++)
                            {
                                FileListCheckBoxList.Clear();
                                TimeSpan dddSpan = TimeSpan.Zero;
                                for (int ss = ii; ss < SortedCheckBoxList.Count; ss++)
                                {
                                    if (ConcatInBulkIsByFileName == "yy")
                                    {
                                        if (ss != ii && System.IO.Path.GetFileNameWithoutExtension(SortedCheckBoxList[ss]).EndsWith("_1_"))
                                        {
                                            break;
                                        }
                                    }
                                    else if (ss >= ii + 1 && System.IO.Path.GetDirectoryName(SortedCheckBoxList[ss]) != System.IO.Path.GetDirectoryName(SortedCheckBoxList[ss - 1]))
                                    {
                                        break;
                                    }
                                    // Adds the separator before every group member except the
                                    // first, so a group of three becomes f, s, f, s, f.
                                    if (ss != ii && ssSeparatorRunningAtFileList == "yy")
                                    {
                                        FileListCheckBoxList.Add(ssFirstFile);
                                    }
                                    FileListCheckBoxList.Add(SortedCheckBoxList[ss]);
                                    // dddSpan sums the original millisecond durations of the real
                                    // files only. The separator time is not included, and a path
                                    // not found in the original order adds nothing.
                                    iiIndexOfFileList = llCheckBoxPathListO.IndexOf(SortedCheckBoxList[ss]);
                                    if (iiIndexOfFileList >= 0)
                                    {
                                        dddSpan += TimeSpan.FromMilliseconds(FileListCheckBoxClass[iiIndexOfFileList].ListViewClassDurationOriginalDouble);
                                    }
                                }
                                int llFileListCount = FileListCheckBoxList.Count;
                                if (ssSeparatorRunningAtFileList == "yy")
                                {
                                    // With separators the list holds 2n-1 entries for n files, so
                                    // (5 + 1) / 2 = 3 recovers the file count.
                                    llFileListCount = (llFileListCount + 1) / 2;
                                }
                                // Single-file groups are skipped. For larger groups ii jumps to
                                // the group's last index, so the loop's ii++ lands on the next
                                // group start; for example, ii = 4 with 3 files gives ii = 6 and
                                // then 7.
                                if (llFileListCount > 1)
                                {
                                    ii = ii - 1 + llFileListCount;

                                    ssFileOOO = FileListCheckBoxList[0];

                                    // The output is named after the group's first file: its
                                    // directory plus its name without extension.
                                    string sswwwFirstOO = Path.Combine(Path.GetDirectoryName(ssFileOOO), Path.GetFileNameWithoutExtension(ssFileOOO));
                                    string ssWordShiftOO = "";
                                    if (ssSeparatorRunningAtFileList == "yy")
                                    {
                                        ssWordShiftOO = "__+Sep";
                                    }
                                    if (MergeInfoSaveIsChecked)
                                    {
                                        // "__+Bookmark" is added when the first name lacks the
                                        // "_1_" marker, or when custom naming is active.
                                        if (!sswwwFirstOO.EndsWith("_1_") || (sswwwFirstOO.EndsWith("_1_") && !string.IsNullOrWhiteSpace(FileNameForCut33S) && this.host.ToggleFileNaming.IsOn))
                                        {
                                            ssWordShiftOO += "__+Bookmark";
                                        }
                                    }
                                    // Custom naming fills the FileNameForCut33S template. Most
                                    // tokens become NamingEmptyS, TN becomes the file count, and
                                    // TD and TDT become today's date. CDT, MDT and TDT are
                                    // replaced before CD, MD and TD so that the shorter tokens do
                                    // not split the longer ones.
                                    if (!string.IsNullOrWhiteSpace(FileNameForCut33S) && this.host.ToggleFileNaming.IsOn)
                                    {
                                        string llEmptyS = NamingEmptyS;

                                        ssFileNaming = llEmptyS;
                                        ssSepNaming = llEmptyS;
                                        string ssWidthNaming = llEmptyS;
                                        string ssHeightNaming = llEmptyS;
                                        string ssBitRateNaming = llEmptyS;
                                        DU = llEmptyS;
                                        SC = llEmptyS;
                                        CN = llEmptyS;
                                        FR = llEmptyS;
                                        FS = llEmptyS;
                                        CDT = llEmptyS;
                                        CD = llEmptyS;
                                        MDT = llEmptyS;
                                        MD = llEmptyS;
                                        int iiTNNumber = llFileListCount;

                                        TD = $"{DateTime.Now:yyyy-MM-dd}";
                                        TDT = $"{DateTime.Now:yyyy-MM-dd__tt-hh-mm-ss}";
                                        string ssNameReplaceResult = FileNameForCut33S.Replace("NN", ssFileNaming).Replace("TN", $"{iiTNNumber}").Replace("CF", ssSepNaming).Replace("CT", ssSepNaming).Replace("DU", DU).Replace("SC", SC).Replace("CN", CN).Replace("FW", ssWidthNaming).Replace("FH", ssHeightNaming).Replace("FR", FR).Replace("TB", ssBitRateNaming).Replace("FS", FS).Replace("CDT", CDT).Replace("CD", CD).Replace("MDT", MDT).Replace("MD", MD).Replace("TDT", TDT).Replace("TD", TD);
                                        if (ssWordShiftOO != "")
                                        {
                                            ssWordShiftOO += "_";
                                        }
                                        // The name becomes first path + "." + template result +
                                        // tag + extension. For example, "D:\v\clip" with result
                                        // "X", tag "__+Sep_" and ".mp4" gives
                                        // "D:\v\clip.X__+Sep_.mp4".
                                        string ssExtensionB = "." + ssNameReplaceResult + ssWordShiftOO + Path.GetExtension(ssFileOOO);
                                        if (sswwwFirstOO.EndsWith("_1_"))
                                        {
                                            sswwwFirstOO = ConcatFileNameModifyIfEndsWithNumber(sswwwFirstOO);
                                        }
                                        // The cap applies to the whole path (directory and name),
                                        // cutting to 150 characters and marking the cut with "
                                        // ~~". The default branch uses 200.
                                        if (sswwwFirstOO.Length > 150)
                                        {
                                            sswwwFirstOO = sswwwFirstOO.Substring(0, 150) + " ~~";
                                        }
                                        outputFilename = sswwwFirstOO + ssExtensionB;
                                    }
                                    else
                                    {
                                        string ssFFFF = UnderlineForMergeA(ssFileOOO);
                                        // Default name: first path + UnderlineForMergeA prefix +
                                        // "Merged_N_Files" + tag + "_", such as
                                        // "...Merged_3_Files_.mp4" for three files with no tag.
                                        string ssExtensionB = $"{ssFFFF}Merged_{llFileListCount}_Files{ssWordShiftOO}_";
                                        if (sswwwFirstOO.EndsWith("_1_"))
                                        {
                                            string wwwFirstBefore = sswwwFirstOO;
                                            sswwwFirstOO = ConcatFileNameModifyIfEndsWithNumber(sswwwFirstOO);
                                            // When ConcatFileNameModifyIfEndsWithNumber changed
                                            // the "_1_" name, the Merged label is dropped, leaving
                                            // only "__+Sep_" when separators are used, or nothing.
                                            if (wwwFirstBefore != sswwwFirstOO)
                                            {
                                                if (ssSeparatorRunningAtFileList == "yy")
                                                {
                                                    ssExtensionB = "__+Sep_";
                                                }
                                                else
                                                {
                                                    ssExtensionB = "";
                                                }
                                            }
                                        }
                                        if (sswwwFirstOO.Length > 200)
                                        {
                                            sswwwFirstOO = sswwwFirstOO.Substring(0, 200) + " ~~";
                                        }
                                        outputFilename = sswwwFirstOO + ssExtensionB + Path.GetExtension(ssFileOOO);
                                    }

                                    outputFilename = RenameForSaveFolder(outputFilename);
                                    // Names that contain "_Audio_only", "_Video_only" or
                                    // "_Speed_x" get a trailing "_" before the extension. For
                                    // example, "a_Speed_x2.mp4" becomes "a_Speed_x2_.mp4".
                                    if (!System.IO.Path.GetFileNameWithoutExtension(outputFilename).EndsWith("_"))
                                    {
                                        if (outputFilename.Contains("_Audio_only") || outputFilename.Contains("_Video_only") || outputFilename.Contains("_Speed_x"))
                                        {
                                            outputFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(outputFilename), System.IO.Path.GetFileNameWithoutExtension(outputFilename) + "_" + System.IO.Path.GetExtension(outputFilename));
                                        }
                                    }
                                    // This call sets CheckIfReturnAtVoid. "yy" ends the whole
                                    // command after closing the session, and "ToModify" switches
                                    // to an automatically renamed path. Any other value keeps the
                                    // name.
                                    outputFilenameCheckIfExist(outputFilename);
                                    if (CheckIfReturnAtVoid == "yy")
                                    {
                                        CheckIfReturnAtVoid = "";
                                        host.CutStartedCommon = "";
                                        await MeDialogHideO(host);
                                        return;
                                    }
                                    else if (CheckIfReturnAtVoid == "ToModify")
                                    {
                                        outputFilename = IfFileExistAutoRename(outputFilename);
                                    }
                                    if (bbSaveSrtOrChapter)
                                    {
                                        // MergeSegListDur starts with the separator duration (zero
                                        // when there is none), followed by one probed duration per
                                        // real file.
                                        MergeSegListDur.Clear();
                                        MergeSegListDur.Add(TimeSpanOfSeparator);
                                        int iiInOOO = 0;
                                        int n = 1;
                                        for (int ww = 0; ww < FileListCheckBoxList.Count; ww++)
                                        {
                                            iiInOOO++;
                                            // With separators the list alternates file, separator,
                                            // so only odd positions are probed; for f, s, f,
                                            // positions 1 and 3 are probed and 2 is skipped. A
                                            // failed parse adds zero so the entries stay aligned
                                            // with the files.
                                            Math.DivRem(iiInOOO, 2, out n);
                                            if (ssSeparatorRunningAtFileList != "yy" || n != 0)
                                            {
                                                using (Process? ffprobeDurationFfffProcess = NewProcess(ffprobePathClass.ffprobePath, "-v error -select_streams v:0 -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"" + FileListCheckBoxList[ww] + "\""))
                                                {
                                                    ffprobeDurationFfffProcess.Start();
                                                    try
                                                    {
                                                        MergeSegListDur.Add(TimeSpan.FromSeconds(Convert.ToDouble(ffprobeDurationFfffProcess.StandardOutput.ReadToEnd(), System.Globalization.CultureInfo.InvariantCulture)));
                                                    }
                                                    catch
                                                    {
                                                        MergeSegListDur.Add(TimeSpan.Zero);
                                                    }
                                                    ffprobeDurationFfffProcess.WaitForExit();
                                                }
                                            }
                                        }
                                        if (MergeInfoSaveIsChecked)
                                        {
                                            // The srt file goes next to the output with the same
                                            // base name. The mode string passed on tells
                                            // FileListSaveVoid2 whether separators are
                                            // interleaved.
                                            string utterance = Path.Combine(Path.GetDirectoryName(outputFilename) + "", Path.GetFileNameWithoutExtension(outputFilename) + ".srt");
                                            if (ssSeparatorRunningAtFileList == "yy")
                                            {
                                                FileListSaveVoid2(utterance, outputFilename, "", "ConcatInBulkSeparatorYes");
                                            }
                                            else
                                            {
                                                FileListSaveVoid2(utterance, outputFilename, "", "ConcatInBulkSeparatorNo");
                                            }
                                        }
                                    }

                                    // The current number shown is the count of
                                    // CutResultListForPlayOO plus one, out of the precomputed
                                    // total.
                                    this.progressDialogController.SetMessage($"{CutResultListForPlayOO.Count + 1} / {iiTotalCountOfMerge}");
                                    await ffmpeg.Merge(outputFilename, FileListCheckBoxList, dddSpan);

                                    await host.CutResultFileListAddVoid(outputFilename, "CutResultMerge", "yy");
                                    if (this.host.ChapterAdd_File_ToggleButton.IsOn)
                                    {
                                        await ChapterAddForMerge("FileList", outputFilename, "");
                                    }
                                    // Cancellation is checked once per finished merge, so the
                                    // current group completes and no further group starts.
                                    if (CutProgressIfCanceled == "yy")
                                    {
                                        return;
                                    }
                                }
                            }

                            // Normal completion: clear the session flag, refresh the result list
                            // header, hide the dialog and play the system sound.
                            host.CutStartedCommon = "";
                            host.CutResultColumnIndexHeaderVoid();
                            await MeDialogHideO(host);

                            SystemSounds.Hand.Play();
                        }
                        catch (Exception ex)
                        {
                            host.CutStartedCommon = "";
                            host.CutResultColumnIndexHeaderVoid();
                            await MeDialogHideO(host);
                            // On an exception the session is closed the same way, the taskbar
                            // shows an error state and the full exception text is reported.
                            host.TaskbarInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;
                            host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Concat In Bulk By File Name");
                        }
                        finally
                        {

                            // Runs on every exit after the try starts, so the shared lists are
                            // empty for the next command. Returns before the try leave them as
                            // they are.
                            this.host.UndoNotToAdd = "";
                            FileListCheckBoxClass.Clear();
                            FileListCheckBoxList.Clear();
                            FileListOfBox.Clear();
                            MergeSegListDur.Clear();
                            SortedCheckBoxList.Clear();
                        }
                    }
                });
            }
        }




        /// <summary>
        /// Concat the selected segment repeatedly into one file .
        /// </summary>
        public RelayCommand ConcatRepeatedlySegment
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    try
                    {
                        // The prompt is shown before any other check, so it also appears when
                        // nothing is open.
                        string llGetString = DialogManager.ShowModalInputExternal(this.host, "How many times to repeat ?", "", this.dialogSettingInputModal);
                        int iiInputNumber;
                        // No source, no segments, an opened URL or blank input end the command
                        // silently. Only a value that is not an integer, or is below 2, gets a
                        // message.
                        if (host.SourceNullReturnVoid())
                        {
                            return;
                        }
                        else if (ProjectSegmentList.Count <= 0)
                        {
                            return;
                        }
                        else if (this.URLOpened == "yy")
                        {
                            return;
                        }
                        else if (string.IsNullOrWhiteSpace(llGetString))
                        {
                            return;
                        }
                        else if (!int.TryParse(llGetString, out iiInputNumber) || iiInputNumber < 2)
                        {
                            MessageBoxMaOKOnly("It is not a valid number . It should be a number larger than 1 .", "");
                            return;
                        }
                        int iiIndexSelected = host.listBox.SelectedIndex;

                        if (iiIndexSelected <= -1)
                        {
                            MessageBoxMaOKOnly("There is no segment selected .", "");
                            return;
                        }
                        // A return of -1 is treated as no speed change. Any other rate marks a
                        // speed cut, and audio segments are rejected for it.
                        float ffRate = SpeedDivideByOneForCutButtons("yy");
                        if (ffRate != -1 && ProjectSegmentList[iiIndexSelected].SourceFileKind == "Audio")
                        {
                            MessageBoxMaOKOnly("Audio files are not supported for speed rate cutting .", "");
                            return;
                        }

                        string ssSource = host.pathOfOpenedFile;
                        string outputFilename = "";
                        await CutVoidCommonAtBegin("yy", "yy");
                        CutFileNameCustomizeBySegIndex(iiIndexSelected);
                        CutFileNameCustomizeVariable(ssSource, -111);
                        // IfCutIsSeparatorSegment is cleared first. Separators are inserted later
                        // only if it reads "yy" after SeparatorSegmentTaskCut and
                        // SeparatorSegmentListZ has an entry.
                        IfCutIsSeparatorSegment = "";
                        if (host.SeparatorSegmentToggleButton.IsOn)
                        {
                            // A result of "nn" ends the command through CutCommandReturnVoid
                            // before any cut.
                            if (SeparatorSpeedCutDurationCheck() == "nn")
                            {
                                CutCommandReturnVoid();
                                return;
                            }

                            await SeparatorSegmentTaskCut("", KindCurrentVideo, SourceCodecShort, SourceStartTimeV);
                        }
                        TimeSpan ttSegmentDur = TimeSpan.Zero;
                        List<string> fileList = new List<string>(iiInputNumber);
                        if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                        {
                            // A fixed first entry precedes the per-repetition comments added in
                            // the loop below, so comment i + 1 belongs to repetition i.
                            MergeSegListComm.Clear();
                            MergeSegListComm.Add("asdERT567Comment");
                        }
                        ProjectSettings projectSettingse = ProjectSegmentList[iiIndexSelected];
                        // Later writes to ffmpeg.settings.OutputFile set the output of the cut
                        // that TaskFFmpegCut runs.
                        ffmpeg.settings = projectSettingse;
                        string llEmptyS = NamingEmptyS;

                        int iiTN = iiInputNumber;
                        // The formatted start text is kept so that it can be swapped out of the
                        // file name if the start is corrected below.
                        string ssWordSpForCutFrom = host.TimeSS_ForCut_F1_DurY(projectSettingse.CutFrom, projectSettingse.MaxDuration);
                        string ssWordSpForCutTo = host.TimeSS_ForCut_F1_DurY(projectSettingse.CutTo, projectSettingse.MaxDuration);
                        string ssCutFrom = ssWordSpForCutFrom;
                        string ssCutTo = ssWordSpForCutTo;
                        CutFileNameCustomizeSegmentComment(iiIndexSelected);
                        string ssOutPara = "";

                        if (!string.IsNullOrWhiteSpace(FileNameForCut00S) && this.host.ToggleFileNaming.IsOn)
                        {
                            ssOutPara = FileNameForCut00S.Replace("NN", llEmptyS).Replace("TN", $"{iiTN}").Replace("CF", ssCutFrom).Replace("CT", ssCutTo).Replace("DU", DU).Replace("SC", SC).Replace("CN", CN).Replace("FW", $"{FW}").Replace("FH", $"{FH}").Replace("FR", FR).Replace("TB", $"{TB}").Replace("FS", FS).Replace("CDT", CDT).Replace("CD", CD).Replace("MDT", MDT).Replace("MD", MD).Replace("TDT", TDT).Replace("TD", TD) + Path.GetExtension(ssSource);
                        }
                        else
                        {
                            // Path.ChangeExtension adds the missing dot, so "D:\a\b.mp4" becomes
                            // "D:\a\b.__<from>~~<to>_.mp4".
                            ssOutPara = $"__{ssCutFrom}~~{ssCutTo}_{Path.GetExtension(ssSource)}";
                        }

                        ffmpeg.settings.OutputFile = Path.ChangeExtension(ssSource, ssOutPara);

                        ffmpeg.settings.OutputFile = RenameForSaveFolder(ffmpeg.settings.OutputFile);
                        // ssOutputNameForModify is the intended name. IfFileExistRenameTemporarily
                        // may return a different path when that name exists, and the cut is
                        // written there.
                        string ssOutputNameForModify = ffmpeg.settings.OutputFile;
                        string ssRevisedFileName = ssOutputNameForModify;
                        ffmpeg.settings.OutputFile = IfFileExistRenameTemporarily(ssOutputNameForModify);

                        string ssOutputNameCut = ffmpeg.settings.OutputFile;
                        // Cuts the selected segment once. That single file is repeated in the
                        // merge.
                        await TaskFFmpegCut("", 0, "yy", "", "yy");
                        if (CutProgressIfCanceled == "yy")
                        {
                            host.CutStartedCommon = "";
                            SeparatorSegmentFileDeleteVoid();
                            return;
                        }
                        else if (ffmpeg.ssCancelCut == "yy")
                        {
                            CutCommandReturnVoid();
                            return;
                        }
                        // A missing or zero-byte cut is deleted. The error message is suppressed
                        // when the user cancelled.
                        if (!File.Exists(ssOutputNameCut) || GetFileSize(ssOutputNameCut) == 0)
                        {
                            if (System.IO.File.Exists(ssOutputNameCut))
                            {
                                try { File.Delete(ssOutputNameCut); } catch { }
                            }
                            if (ffmpeg.ssCancelCut == "" && CutProgressIfCanceled != "yy")
                            {
                                host.MessageCatchVoid_A("Output File Error 2 , Concat Repeatedly Segment");
                            }
                            CutCommandReturnVoid();
                            return;
                        }
                        // Start correction: when the segment does not start at zero, is not audio,
                        // and the rate is not a slow-down between 0 and 1, the real cut length is
                        // probed to find where the cut actually began.
                        if (projectSettingse.CutFrom != TimeSpan.Zero && ffmpeg.settings.SourceFileKind != "Audio")
                        {
                            if (!(ffRate > 0 && ffRate < 1))
                            {
                                if (System.IO.File.Exists(ssOutputNameCut) && SourceDuration > TimeSpan.FromSeconds(0))
                                {
                                    using (Process? ffprobeDurationFfffProcess = NewProcess(ffprobePathClass.ffprobePath, "-v error -select_streams v:0 -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"" + ssOutputNameCut + "\""))
                                    {
                                        ffprobeDurationFfffProcess.Start();
                                        try
                                        {
                                            ttSegmentDur = TimeSpan.FromSeconds(Convert.ToDouble(ffprobeDurationFfffProcess.StandardOutput.ReadToEnd(), System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                        catch
                                        {
                                        }
                                        ffprobeDurationFfffProcess.WaitForExit();
                                        if (ttSegmentDur > TimeSpan.FromSeconds(0))
                                        {
                                            TimeSpan llDurationMinus = ttSegmentDur;
                                            // For a speed-up, the probed length is divided by the
                                            // rate to get source time. For example, 5 s at x2 is
                                            // 10 s of source.
                                            if (ffRate > 1)
                                            {
                                                llDurationMinus = ttSegmentDur / ffRate;
                                            }
                                            // New start = CutTo - real length + 100 ms, floored at
                                            // zero. For example, CutTo 20 s with 10.4 s probed
                                            // gives 9.7 s. Being earlier than the requested 10 s,
                                            // it replaces the start text in the name.
                                            TimeSpan llCutFromNew = projectSettingse.CutTo - llDurationMinus + TimeSpan.FromMilliseconds(100, 0);
                                            if (llCutFromNew < TimeSpan.Zero)
                                            {
                                                llCutFromNew = TimeSpan.Zero;
                                            }
                                            if (projectSettingse.CutFrom - llCutFromNew > TimeSpan.FromMilliseconds(0, 0))
                                            {
                                                ssRevisedFileName = ssOutputNameForModify.Replace(ssWordSpForCutFrom, host.TimeSS_ForCut_F1_DurY(llCutFromNew, projectSettingse.MaxDuration));
                                            }
                                        }
                                        else
                                        {
                                            // A probe that yields no positive duration ends the
                                            // command.
                                            CutCommandReturnVoid();
                                            return;
                                        }
                                    }
                                }
                            }

                        }
                        // Moves the cut to the revised or intended name when the temporary path or
                        // a corrected start made them differ, picking a free name if that one
                        // exists.
                        if (ssOutputNameForModify != ssOutputNameCut || ssOutputNameCut != ssRevisedFileName)
                        {
                            ssRevisedFileName = IfFileExistAutoRename(ssRevisedFileName);
                            File.Move(ssOutputNameCut, ssRevisedFileName);
                        }
                        // Builds N references to the same cut file, with the separator before
                        // every copy except the first. For N = 3 with a separator this gives c, s,
                        // c, s, c.
                        for (int yy = 0; yy < iiInputNumber; yy++)
                        {
                            if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                            {
                                MergeSegListComm.Add(ProjectSegmentList[iiIndexSelected].SegmentCommentString);
                            }
                            if (IfCutIsSeparatorSegment == "yy" && SeparatorSegmentListZ.Count >= 1)
                            {
                                if (yy != 0)
                                {
                                    fileList.Add(SeparatorSegmentListZ[0]);
                                }
                            }
                            fileList.Add(ssRevisedFileName);
                        }

                        string ssBookOption = "";
                        if (ffRate != -1)
                        {
                            ssBookOption = $"__Speed_x{host.mmkk.Rate}";
                        }
                        string llDotSep = OutputNameSepBook(IfCutIsSeparatorSegment, "", KindCurrentVideo);
                        // For example, "b.__<from>~~<to>_.mp4" with N = 3 gives
                        // "b.__<from>~~<to>__Concat_3_.mp4", before any separator or speed parts.
                        outputFilename = Path.Combine(Path.GetDirectoryName(ssRevisedFileName) + "", $"{Path.GetFileNameWithoutExtension(ssRevisedFileName)}_Concat_{iiInputNumber}{llDotSep}{ssBookOption}_{Path.GetExtension(ssRevisedFileName)}");

                        CutMergeMessageVoid();
                        // ttSegmentDur stays zero whenever the probe branch was skipped, and the
                        // merge then receives a zero total span.
                        TimeSpan llMergeSpan = ttSegmentDur * iiInputNumber;

                        await ffmpeg.Merge(outputFilename, fileList, llMergeSpan);

                        if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                        {
                            // Writes the bookmark durations, then saves the segment list as an srt
                            // file beside the output.
                            await CutInfoSaveVoid_DurationList(fileList, IfCutIsSeparatorSegment, ttSegmentDur);

                            string ssSrtFileName = Path.Combine(Path.GetDirectoryName(outputFilename) + "", Path.GetFileNameWithoutExtension(outputFilename) + ".srt");
                            VoidSaveSegmentListForCut(ssSource, ssSrtFileName, "FromMerge");
                        }
                        try
                        {
                            // fileList[0] is always the cut file, because separators are only
                            // added after the first copy. Deleting it and the separator files is
                            // best effort, and failures are ignored.
                            File.Delete(fileList[0]);
                            SeparatorSegmentFileDeleteVoid();
                        }
                        catch
                        {

                        }
                        host.CutStartedCommon = "";

                        await host.CutResultFileListAddVoid(outputFilename, "CutResultMerge");

                        host.CutResultColumnIndexHeaderVoid();
                        // On cancellation the command returns here, after the result has been
                        // added but before the dialog hide and the sound.
                        if (CutProgressIfCanceled == "yy")
                        {
                            return;
                        }
                        await MeDialogHideO(host);
                        SystemSounds.Hand.Play();
                    }

                    catch (Exception ex)
                    {
                        // Any exception ends the session through CutCommandReturnVoid, sets the
                        // taskbar error state and reports the exception text.
                        CutCommandReturnVoid();
                        host.TaskbarInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;
                        host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Concat Repeatedly Segment");
                    }
                    finally
                    {

                        // Clears the shared comment and duration lists on every exit so that the
                        // next merge starts empty.
                        this.host.UndoNotToAdd = "";
                        MergeSegListComm.Clear();
                        MergeSegListDur.Clear();
                    }
                });
            }
        }







        /// <summary>
        /// Concat the opened file repeatedly into one file .
        /// </summary>
        public RelayCommand ConcatRepeatedlyOpenedFileCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    try
                    {
                        // PreviewNoJobs runs before any check, even when the command then stops.
                        host.PreviewNoJobs();
                        if (this.URLOpened == "yy")
                        {
                            return;
                        }
                        else if (host.SourceNullReturnVoid())
                        {
                            MessageBoxMaOKOnly("There is no file opened .", "");
                            return;
                        }

                        int iiInputNumber;
                        // The count comes from the host's input control, and a null value counts
                        // as 0 and is rejected.
                        iiInputNumber = (int)(this.host.ConcatRepeatedlyFileWindowUserInput.Value ?? 0);
                        if (!(iiInputNumber >= 2))
                        {
                            MessageBoxMaOKOnly("It is not a valid number . It should be a number larger than 1 .", "");
                            return;
                        }

                        iiInputNumber = (int)(this.host.ConcatRepeatedlyFileWindowUserInput.Value ?? 0);
                        // Images are rejected because they have no duration to repeat.
                        if (KindCurrentVideo == "Image")
                        {
                            MessageBoxMaOKOnly("Unable to process if it is an image file .", "");
                            return;
                        }

                        host.ConcatRepeatedlyFileWindowCloseVoid();
                        string ssSource = host.pathOfOpenedFile;
                        string outputFilename = "";
                        await CutVoidCommonAtBegin("yy", "yy");
                        // Naming tokens come from the source's own properties. CF, CT and SC stay
                        // empty because no segment is involved.
                        DU = host.TimeSS_ForCut_F0(SourceDuration);
                        CN = SourceCodecShort;
                        FW = SourceVideoWidth;
                        FH = SourceVideoHeight;
                        FR = $"{SourceFrameRate}";
                        CutFileNameCustomizeVariable(ssSource, -111);
                        IfCutIsSeparatorSegment = "";
                        if (host.SeparatorSegmentToggleButton.IsOn)
                        {
                            if (SeparatorSpeedCutDurationCheck() == "nn")
                            {
                                host.CutStartedCommon = "";
                                await MeDialogHideO(host);
                                return;
                            }

                            await SeparatorSegmentTaskCut("", KindCurrentVideo, SourceCodecShort, SourceStartTimeV);
                        }
                        List<string> fileList = new List<string>(iiInputNumber);
                        if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                        {
                            MergeSegListComm.Clear();
                            MergeSegListComm.Add("asdERT567Comment");
                        }
                        string llEmptyS = NamingEmptyS;
                        int iiTN = iiInputNumber;
                        string ssCutFrom = llEmptyS;
                        string ssCutTo = llEmptyS;
                        SC = llEmptyS;
                        string llNamingNaming = $"__Concat_{iiInputNumber}";
                        string llDotSep = OutputNameSepBook(IfCutIsSeparatorSegment, "", KindCurrentVideo);
                        // Default name: the source path with its extension replaced. For example,
                        // "D:\a\b.mp4" with N = 3 and no separator part gives
                        // "D:\a\b.__Concat_3_.mp4".
                        string ssOutPara = llNamingNaming + llDotSep + "_" + Path.GetExtension(ssSource);

                        if (!string.IsNullOrWhiteSpace(FileNameForCut00S) && this.host.ToggleFileNaming.IsOn)
                        {
                            // The template branch replaces the same tokens as in the segment
                            // command, then appends the separator part, "_" and the source
                            // extension.
                            ssOutPara = FileNameForCut00S.Replace("NN", llEmptyS).Replace("TN", $"{iiTN}").Replace("CF", ssCutFrom).Replace("CT", ssCutTo).Replace("DU", DU).Replace("SC", SC).Replace("CN", CN).Replace("FW", $"{FW}").Replace("FH", $"{FH}").Replace("FR", FR).Replace("TB", $"{TB}").Replace("FS", FS).Replace("CDT", CDT).Replace("CD", CD).Replace("MDT", MDT).Replace("MD", MD).Replace("TDT", TDT).Replace("TD", TD) + llDotSep + "_" + Path.GetExtension(ssSource);
                        }
                        outputFilename = Path.ChangeExtension(ssSource, ssOutPara);

                        outputFilename =
                        RenameForSaveFolder(outputFilename);
                        // The source path itself is listed N times with separators between copies,
                        // so no intermediate cut file is made. Each copy adds a blank comment
                        // after the fixed first entry.
                        for (int yy = 0; yy < iiInputNumber; yy++)
                        {
                            if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                            {
                                MergeSegListComm.Add("");
                            }
                            if (IfCutIsSeparatorSegment == "yy" && SeparatorSegmentListZ.Count >= 1)
                            {
                                if (yy != 0)
                                {
                                    fileList.Add(SeparatorSegmentListZ[0]);
                                }
                            }
                            fileList.Add(ssSource);
                        }
                        CutMergeMessageVoid();
                        // The total span is the source duration times N. The separator time is not
                        // counted.
                        TimeSpan llMergeSpan = SourceDuration * iiInputNumber;
                        await ffmpeg.Merge(outputFilename, fileList, llMergeSpan);
                        if (host.MergeInfoSaveSegmentToggleButton.IsOn)
                        {
                            await CutInfoSaveVoid_DurationList(fileList, IfCutIsSeparatorSegment, SourceDuration);

                            string ssSrtFileName = Path.Combine(Path.GetDirectoryName(outputFilename) + "", Path.GetFileNameWithoutExtension(outputFilename) + ".srt");
                            VoidSaveSegmentListForCut(ssSource, ssSrtFileName, "FromMerge");
                        }

                        // Only the generated separator files are deleted. The source listed N
                        // times is left in place.
                        try
                        {
                            SeparatorSegmentFileDeleteVoid();
                        }
                        catch
                        {

                        }
                        host.CutStartedCommon = "";
                        await host.CutResultFileListAddVoid(outputFilename, "CutResultMerge");

                        host.CutResultColumnIndexHeaderVoid();
                        // On cancellation the command returns after the result is added, without
                        // hiding the dialog or playing the sound.
                        if (CutProgressIfCanceled == "yy")
                        {
                            return;
                        }
                        await MeDialogHideO(host);
                        SystemSounds.Hand.Play();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions close the session through CutCommandReturnVoid, mark the
                        // taskbar with an error and report the exception text.
                        CutCommandReturnVoid();
                        host.TaskbarInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;
                        host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Concat Repeatedly Opened File");
                    }
                    finally
                    {

                        // Clears the shared comment and duration lists whatever the outcome.
                        this.host.UndoNotToAdd = "";
                        MergeSegListComm.Clear();
                        MergeSegListDur.Clear();
                    }
                });
            }
        }





    }
}
