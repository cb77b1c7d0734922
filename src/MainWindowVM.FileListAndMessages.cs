/*
 * This part of the view model works over the file list view. It locates the open file among the
 * rows and writes chapters into media files through an ffmpeg run. It also writes a tab-separated
 * report of the list, builds output names that avoid existing files, builds SRT font and style
 * tags, and shows message boxes. Chapter work depends on shared state: the caller fills
 * MergeSegListDur and MergeSegListComm first, where slot 0 is not a chapter entry.
 * ChapterAddForMerge then turns those lists into FFMetaData.txt, runs ffmpeg.Cut, and moves the
 * result over the source path. FileListSaveVoid2 reads the same MergeSegListDur together with the
 * checked-file lists to lay out its concat preamble and bookmark list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using BespokeFusion;
using GalaSoft.MvvmLight;
using LibVLCSharp.Shared;

namespace SelvaTro
{
    internal sealed partial class MainWindowVM : ViewModelBase
    {
        /// <summary>
        /// Rebuilds FileListOfBox with the path of every row in display order, so
        /// FileListOfBox.IndexOf(path) gives that row's index in listViewFile. FileListSaveVoid2
        /// relies on this mapping. Each item is read through an "as ListViewClass" cast.
        /// </summary>
        public void FileListOfBoxVoid()
        {
            FileListOfBox.Clear();
            for (int j3 = 0; j3 < host.listViewFile.Items.Count; j3++)
            {
                ListViewClass LVCTemp = host.listViewFile.Items[j3] as ListViewClass;
                FileListOfBox.Add(LVCTemp.ListViewClassFilePath);
            }
        }

        /// <summary>
        /// Looks for SourceFile in three places, in order: the selected row, the row below it, then
        /// the row above it. It returns the first matching index, or -1 when none of the three
        /// matches, even if SourceFile sits further away. For example, if row 4 is selected and
        /// SourceFile is in row 5, the result is 5. With no selection (SelectedIndex -1), only row
        /// 0 is tested.
        /// </summary>
        public int FindCurrIndexOfFileList()
        {
            int jHnyBC = host.listViewFile.SelectedIndex;
            string ssClassFilePath = "";

            if ((jHnyBC >= 0)
            && ((host.listViewFile.Items[jHnyBC] as ListViewClass).ListViewClassFilePath == SourceFile))
            {
                // "yy" is the found flag. The later checks run only while it is still empty, and
                // the final branch reads it.
                ssClassFilePath = "yy";
            }

            if (ssClassFilePath == "")
            {
                int jHnBC = jHnyBC + 1;
                if (jHnBC < host.listViewFile.Items.Count)
                {
                    if ((host.listViewFile.Items[jHnBC] as ListViewClass).ListViewClassFilePath == SourceFile)
                    {
                        ssClassFilePath = "yy";
                        jHnyBC = jHnBC;
                    }
                }
            }

            if (ssClassFilePath == "")
            {
                // jHnyBC still holds the selected index here because the check below failed, so
                // this tests the row just above the selection.
                int jHnyC = jHnyBC - 1;
                if ((jHnyC < host.listViewFile.Items.Count) && (jHnyC >= 0) && ((host.listViewFile.Items[jHnyC] as ListViewClass).ListViewClassFilePath == SourceFile))
                {
                    ssClassFilePath = "yy";
                    jHnyBC = jHnyC;
                }
            }

            if (ssClassFilePath == "yy")
            {
                return jHnyBC;
            }
            else
            {
                return -1;
            }

        }

        /// <summary>
        /// Joins the row's short codec name with its long name using "___". The long name is taken
        /// from ListViewClassCodecLo, or from ListViewClassCodecll when that one is blank. For
        /// example, Sh "a", Lo blank and ll "b" give "a___b". If either part is blank, the result
        /// is "".
        /// </summary>
        public string FileList_CodecCombined(int indexOfFileListBox)
        {
            ListViewClass LVCTemp = host.listViewFile.Items[indexOfFileListBox] as ListViewClass;
            string ssCodecSh = LVCTemp.ListViewClassCodecSh;
            string ssTemp5 = LVCTemp.ListViewClassCodecLo;
            if (string.IsNullOrWhiteSpace(ssTemp5))
            {
                ssTemp5 = LVCTemp.ListViewClassCodecll;
            }


            if (!string.IsNullOrWhiteSpace(ssCodecSh) && !string.IsNullOrWhiteSpace(ssTemp5))
            {
                return ssCodecSh + "___" + ssTemp5;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Writes into each checked file of the file list the cues of its subtitle file of the
        /// same name (srt, vtt, smi, ass or ssa) as chapters; ChapterAddForMerge moves the
        /// original into "Original Files".
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ChapterAddFromSubtitleInBulkCommand => new(async () =>
        {
            // The loop overwrites SourceDuration with each file's duration, so the value for the
            // opened media is saved here and restored in finally. It is restored even when an
            // exception ends the loop early.
            TimeSpan tsOpenedDuration = SourceDuration;
            try
            {
                // The loop below reads FileListCheckBoxClass. Returning on "Cancel" still runs the
                // finally block, which clears that list and resets the shared flags.
                await VoidToMakeCheckBoxClass("");
                if (CheckBoxClassFileInvalid == "Cancel")
                {
                    return;
                }
                // Runs once before the loop. The matching cleanup (CutStartedCommon, UndoNotToAdd,
                // MeDialogHideO) happens once in finally, not per file.
                await CutVoidCommonAtBegin("yy", "yy");
                for (int ii = 0; ii < FileListCheckBoxClass.Count; ii++)
                {
                    ListViewClass oo = FileListCheckBoxClass[ii];
                    string ssSub = "";
                    // Extensions are tried in this fixed order and the first existing file wins.
                    // For example, with movie.srt and movie.ass both beside movie.mp4, the .srt is
                    // used. Appending "" turns a null from ChangeExtension into an empty string.
                    foreach (string ssExt in new[] { ".srt", ".vtt", ".smi", ".ass", ".ssa" })
                    {
                        string ssTry = Path.ChangeExtension(oo.ListViewClassFilePath, ssExt) + "";
                        if (File.Exists(ssTry))
                        {
                            ssSub = ssTry;
                            break;
                        }
                    }
                    // A file with no matching subtitle is skipped without touching the merge
                    // lists. They are reset only once a subtitle is found.
                    if (ssSub == "") { continue; }
                    // As for bookmarks, slot 0 is a dummy that the chapter routine skips.
                    MergeSegListDur.Clear();
                    MergeSegListDur.Add(TimeSpan.Zero);
                    MergeSegListComm.Clear();
                    MergeSegListComm.Add("asdERT567Comment");
                    if (ssSub.EndsWith(".smi"))
                    {
                        // Only .smi files are read with the encoding detected by
                        // TextEncodingToFindOut. The other formats use ReadAllLines' default of
                        // UTF-8 with BOM detection.
                        SmiImportVoid("SrtBulk", File.ReadAllLines(ssSub, host.TextEncodingToFindOut(ssSub)));
                    }
                    else if (ssSub.EndsWith(".ass") || ssSub.EndsWith(".ssa"))
                    {
                        AssImportVoid("SrtBulk", File.ReadAllLines(ssSub));
                    }
                    else
                    {
                        SrtImportVoid("SrtBulk", File.ReadAllLines(ssSub));
                    }
                    // The open media is closed before its file is replaced, so the player does
                    // not hold the file.
                    if (oo.ListViewClassFilePath == host.pathOfOpenedFile)
                    {
                        host.MediaCloseVoidNoPlay("");
                        host.MediaStopVoid();
                    }
                    // The last chapter runs to the end of this file, not of the opened one.
                    SourceDuration = TimeSpan.FromMilliseconds(oo.ListViewClassDurationOriginalDouble);
                    // ChapterAddForMerge catches its own errors, so a failure on one file lets the
                    // loop go on to the next. Errors raised while reading a subtitle here go to
                    // the outer catch and stop the whole run.
                    await ChapterAddForMerge("SrtBulk", oo.ListViewClassFilePath, "");
                }
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Chapter Add From Subtitle In Bulk");
            }
            finally
            {
                // Restoring SourceDuration and clearing the lists here leaves no per-file state
                // behind, whether the loop finished, returned or threw.
                SourceDuration = tsOpenedDuration;
                MergeSegListDur.Clear();
                MergeSegListComm.Clear();
                host.CutStartedCommon = "";
                host.UndoNotToAdd = "";
                FileListCheckBoxClass.Clear();
                await MeDialogHideO(host);
            }
        });

        /// <summary>
        /// Writes chapters into the media file at ssMergePath. It builds an ffmetadata text with
        /// TIMEBASE=1/1000, so all times are in milliseconds, from MergeSegListDur and
        /// MergeSegListComm. It then has ffmpeg.Cut copy the streams into a new file with those
        /// chapters. "SegmentCut" and "FileList" treat the list entries as durations, while
        /// "Bookmark" and "SrtBulk" treat them as start times. IfProcessedOK and IfProgressOpened
        /// drive the cleanup in finally.
        /// </summary>
        public async Task ChapterAddForMerge(string FromWhere, string ssMergePath, string ifMakeNewFile)
        {
            string IfProcessedOK = "";
            string IfProgressOpened = "";

            try
            {
                // Nothing is written unless all of these hold: the file exists, the cut was not
                // canceled, the toggle for SegmentCut or FileList is on, and at least one entry
                // exists past slot 0. The finally block still runs when this test fails.
                if (File.Exists(ssMergePath)
                    && (CutProgressIfCanceled != "yy")
                    && !(FromWhere == "SegmentCut" && host.ChapterAdd_Seg_ToggleButton.IsOn == false)
                    && !(FromWhere == "FileList" && host.ChapterAdd_File_ToggleButton.IsOn == false)
                    && MergeSegListDur.Count > 1
                    )
                {

                    int jVideoListCount = MergeSegListDur.Count;
                    TimeSpan jChapStart = TimeSpan.Zero; TimeSpan jChapEnd = TimeSpan.Zero; TimeSpan jChapBegin = TimeSpan.Zero;
                    string ssMetaPath = Path.Combine(host.FolderMyDocumentsKLVC, "FFMetaData.txt");
                    string jTemp = "";
                    StringBuilder text = new StringBuilder();
                    if ((FromWhere == "Bookmark") || (FromWhere == "SrtBulk"))
                    {
                        // When the first start time is after zero, a "Chapter 0" from 0 to that
                        // start is prepended so the file's opening is covered. For example, a
                        // first cue at 12 s gives START=0 and END=12000.
                        if (MergeSegListDur[1] > TimeSpan.Zero)
                        {
                            text.AppendLine("[CHAPTER]"
                                + "\nTIMEBASE=1/1000");

                            text.AppendLine($"START={0}");
                            text.AppendLine($"END={MergeSegListDur[1].TotalMilliseconds}");

                            text.AppendLine($"title=Chapter 0");
                        }

                    }
                    // Starts at 1 because slot 0 is not a chapter entry.
                    for (int i31 = 1; i31 < jVideoListCount; i31++)
                    {
                        if ((FromWhere == "SegmentCut")
                            || (FromWhere == "FileList"))
                        {
                            jChapBegin = jChapStart;
                            // Each chapter runs from the previous chapter's end to that end plus
                            // slot 0 plus this entry's duration, so slot 0 is added once per
                            // segment. For example, with slot 0 at zero and durations of 10 s and
                            // 20 s, the chapters are 0–10000 and 10000–30000.
                            jChapStart = jChapStart + MergeSegListDur[0] + MergeSegListDur[i31];
                            if (FromWhere == "SegmentCut")
                            {
                                jTemp = $"Segment {i31}";
                                // Comments are used as titles only when there are at least as many
                                // of them as durations. The placeholder "   Comment   " falls back
                                // to "Segment n".
                                if (jVideoListCount <= MergeSegListComm.Count)
                                {
                                    jTemp = MergeSegListComm[i31];
                                }
                                if (jTemp == "   Comment   ")
                                {
                                    jTemp = $"Segment {i31}";
                                }
                            }
                            if (FromWhere == "FileList")
                            {
                                jTemp = $"File {i31}";
                            }
                        }
                        if ((FromWhere == "Bookmark")
                            || (FromWhere == "SrtBulk"))
                        {
                            // jChapEnd holds the previous chapter's begin (it is set at the end of
                            // this block), so each begin is forced at least 1 ms past the previous
                            // one. For example, two cues both at 5000 ms begin at 5000 and 5001.
                            jChapBegin = MergeSegListDur[i31];
                            if (jChapBegin <= jChapEnd)
                            {
                                jChapBegin = jChapEnd + TimeSpan.FromMilliseconds(1);
                            }

                            if (i31 + 1 >= jVideoListCount)
                            {
                                // The last chapter ends at SourceDuration. For SrtBulk, the caller
                                // has set that to the processed file's length.
                                jChapStart = SourceDuration;
                            }
                            else
                            {
                                jChapStart = MergeSegListDur[i31 + 1];
                            }
                            // When the end is not after the begin, it is rebuilt. If the previous
                            // begin is within 1 ms of the old end, the end becomes begin + 1 ms.
                            // For example, previous 5000, this 5001 and next 5000 give an end of
                            // 5002. Otherwise the end becomes begin + 5 s. For example, previous
                            // 3000, this 8000 and next 6000 give an end of 13000.
                            if (jChapBegin >= jChapStart)
                            {
                                if (jChapEnd >= jChapStart - TimeSpan.FromMilliseconds(1))
                                {
                                    jChapStart = jChapBegin + TimeSpan.FromMilliseconds(1);
                                }
                                else
                                {
                                    jChapStart = jChapBegin + TimeSpan.FromSeconds(5);
                                }
                            }

                            jChapEnd = jChapBegin;
                            jTemp = MergeSegListComm[i31];
                            // A first entry titled "Chap 0" or "Chapter 0" at time zero is renamed
                            // "Chapter 1". No separate Chapter 0 was prepended in that case,
                            // because MergeSegListDur[1] is zero.
                            if (i31 == 1)
                            {
                                if ((jTemp == "Chap 0") || (jTemp == "Chapter 0"))
                                {
                                    if (MergeSegListDur[1] == TimeSpan.Zero)
                                    {
                                        jTemp = "Chapter 1";
                                    }
                                }
                            }
                        }

                        text.AppendLine("[CHAPTER]"
                            + "\nTIMEBASE=1/1000");
                        // START is the begin time in milliseconds plus 0.001, written as a double.
                        // For example, a begin of 5001 ms is written as "START=5001.001".
                        text.AppendLine($"START={jChapBegin.TotalMilliseconds + 0.001}");

                        text.AppendLine($"END={jChapStart.TotalMilliseconds}");
                        text.AppendLine($"title={jTemp}");
                    }

                    // The metadata file has a fixed name in FolderMyDocumentsKLVC and is
                    // overwritten on every call.
                    File.WriteAllText(ssMetaPath, text.ToString());

                    string ssExt = Path.GetExtension(ssMergePath);
                    if (FromWhere == "Bookmark")
                    {
                        // The flag records that this call ran CutVoidCommonAtBegin, so finally
                        // calls MeDialogHideO only for Bookmark calls that reached this point.
                        IfProgressOpened = "yy";
                        await CutVoidCommonAtBegin("yy", "", "");
                    }
                    string ssTracks = "";
                    if ((FromWhere == "Bookmark") || (FromWhere == "SrtBulk"))
                    {
                        // libVLC parses the file only to count its tracks. With more than two,
                        // every stream is mapped explicitly. For example, 4 tracks give "-map 0:0
                        // -map 0:1 -map 0:2 -map 0:3 ". With two or fewer, no -map is passed and
                        // ffmpeg's default stream selection applies.
                        using (Media media1 = new Media(host.libVLC, ssMergePath))
                        {
                            await media1.Parse(MediaParseOptions.ParseLocal);
                            int ii = (media1.Tracks.Length);
                            if (ii > 2)
                            {
                                for (int y7 = 2; y7 < ii; y7++)
                                {
                                    ssTracks = ssTracks + $"-map 0:{y7} ";
                                }
                                ssTracks = "-map 0:0 -map 0:1 " + ssTracks;
                            }
                        }
                    }

                    // The argument string starts with the token "Chapter7788Add", which ffmpeg.Cut
                    // receives as-is. Input 1 is the metadata file, -map_chapters 1 takes chapters
                    // from it, -map_metadata 0 keeps the source's tags, and -codec copy avoids
                    // re-encoding. The output is the source path with its extension appended
                    // again, so "a.mp4" becomes "a.mp4.mp4".
                    string r = "Chapter7788Add"
                        + $" -i \"{ssMergePath}\""
                        + $" -f ffmetadata -i \"{ssMetaPath}\""
                        + $" -map_metadata 0"
                        + $" -map_chapters 1"
                        + $" {ssTracks}"
                        + $"-codec copy"
                        + $" -y \"{ssMergePath}{ssExt}\"";

                    await ffmpeg.Cut("", "", "", 0f, r);
                    // Success is judged only by the output file existing after the run.
                    if (File.Exists(ssMergePath + ssExt))
                    {
                        IfProcessedOK = "yy";
                        // A Bookmark call with ifMakeNewFile "yy" keeps the source and renames the
                        // output to name_Ch.ext, or an incremented name such as "a_Ch_1_.mp4" if
                        // that one is taken. RenameFile takes only a file name, which is why the
                        // directory is stripped first. ssMergePath is updated so finally adds the
                        // new file to the result list.
                        if ((FromWhere == "Bookmark") && (ifMakeNewFile == "yy"))
                        {
                            string ssFilenameCutted = Path.GetFileNameWithoutExtension(ssMergePath) + "_Ch" + Path.GetExtension(ssMergePath);
                            ssFilenameCutted = IfFileExistAutoRename(Path.Combine(Path.GetDirectoryName(ssMergePath), ssFilenameCutted));
                            ssFilenameCutted = Path.GetFileNameWithoutExtension(ssFilenameCutted) + Path.GetExtension(ssFilenameCutted);

                            Microsoft.VisualBasic.FileIO.FileSystem.RenameFile(ssMergePath + ssExt, ssFilenameCutted);
                            ssMergePath = Path.Combine(Path.GetDirectoryName(ssMergePath), ssFilenameCutted);

                            return;
                        }

                        // SrtBulk first moves the source into an "Original Files" subfolder,
                        // overwriting any earlier backup with the same name. The output then takes
                        // the source's place.
                        if (FromWhere == "SrtBulk")
                        {
                            //backup source
                            string ssBackupForSrtSub = Path.GetDirectoryName(ssMergePath) + @"\Original Files";
                            if (!Directory.Exists(ssBackupForSrtSub))
                            {
                                Directory.CreateDirectory(ssBackupForSrtSub);
                            }
                            File.Move(ssMergePath,
                                Path.Combine(ssBackupForSrtSub, Path.GetFileNameWithoutExtension(ssMergePath) + Path.GetExtension(ssMergePath)),
                                true);
                        }

                        // For the other sources, the chaptered output replaces the source file in
                        // place.
                        File.Move(ssMergePath + ssExt, ssMergePath, overwrite: true);
                    }
                }
            }
            catch (Exception exc123)
            {
                host.CatchVoidEx("\n\n" + exc123, "Catch, Chapter Add For File");
            }
            finally
            {
                // Only Bookmark calls clear the merge lists and flags here. SrtBulk leaves that to
                // its caller's finally, which also clears them between files.
                if (FromWhere == "Bookmark")
                {
                    MergeSegListDur.Clear();
                    MergeSegListComm.Clear();
                    host.CutStartedCommon = "";
                    host.UndoNotToAdd = "";

                    if (IfProgressOpened == "yy")
                    {
                        await MeDialogHideO(host);
                    }
                }
                if (IfProcessedOK == "yy")
                {
                    // A successful Bookmark or SrtBulk result is added through
                    // CutResultFileListAddVoid. For a new-file Bookmark this is the renamed file;
                    // otherwise it is the source path.
                    if ((FromWhere == "Bookmark") || (FromWhere == "SrtBulk"))
                    {
                        await host.CutResultFileListAddVoid(ssMergePath, FromWhere: "AddChapter",
                            ssManyCut: "");
                    }
                }
            }
        }

        /// <summary>
        /// Writes a text report of the file list to uuuu, overwriting it, using Encoding.Default
        /// and a 16384-byte buffer. For the three concat modes, the report starts with an SRT block
        /// holding one cue per file at its start time, and ends with a matching bookmark list. In
        /// between is a tab-separated table with one row per file. zX8003 counts the rows written
        /// and is reported if an exception occurs.
        /// </summary>
        public void FileListSaveVoid2(string uuuu, string ssMergePath, string ProgressDialogShowOrNot,
            string FromWhere)
        {
            int zX8003 = 0;
            string zVal = "";



            using (var stream = new StreamWriter(uuuu, false, Encoding.Default, 16384))
            {
                StreamWriter T = stream;
                try
                {
                    string ss4 = "  ";
                    string ss = "", ssMetaSize = "", ssMetaWidth = "", ssMetaHeig = "",
                        ssMetaFrameRate = "", ssMetaDateCreated = "", ssMetaDateModified = "",
                        ssCodec = "";
                    string ssFirstFilePath = "";
                    // In ConcatInBulkSeparatorYes, the path of row 0 is excluded from both the cue
                    // list and the table.
                    if (host.listViewFile.Items.Count >= 1)
                    {
                        ssFirstFilePath = (host.listViewFile.Items[0] as ListViewClass).ListViewClassFilePath;
                    }
                    if ((FromWhere == "ConcatCommand")
                        || (FromWhere == "ConcatInBulkSeparatorYes")
                        || (FromWhere == "ConcatInBulkSeparatorNo"))
                    {
                        // The bulk modes take their paths from FileListCheckBoxList. ConcatCommand
                        // takes them from FileListCheckBoxClass.
                        List<string> FileListChecked23 = new(8);
                        {
                            if ((FromWhere == "ConcatInBulkSeparatorYes")
                                || (FromWhere == "ConcatInBulkSeparatorNo"))
                            {
                                for (int j9 = 0; j9 < FileListCheckBoxList.Count; j9++)
                                {
                                    string ssTemp2 = FileListCheckBoxList[j9];
                                    if ((FromWhere == "ConcatInBulkSeparatorYes")
                                    && (ssTemp2 == ssFirstFilePath))
                                    {
                                        continue;
                                    }
                                    FileListChecked23.Add(ssTemp2);
                                }
                            }
                            else
                            {
                                for (int j3 = 0; j3 < FileListCheckBoxClass.Count; j3++)
                                {
                                    FileListChecked23.Add(FileListCheckBoxClass[j3].ListViewClassFilePath);
                                }
                            }

                            // Cue 0 sits at zero and carries the two section markers, separated by
                            // 11 spaces.
                            T.WriteLine("0");
                            T.WriteLine("0:00:00,000 --> 0:00:00,000");
                            T.WriteLine(ss4 + "File_List_Start()"
                                 + string.Empty.PadLeft(11) + "Bookmark_List_Start()");
                            T.WriteLine();
                            TimeSpan tsDur = TimeSpan.Zero;
                            string ssMoveBy = "";
                            string ssCopyStartTime = "";
                            string ssCopyEndTime = "";
                            string ssCopyFontInfoSrt = SRTSettingStringCombineA();
                            string ssCopyWindowInfoSrtStart = SRTSettingStringCombineBA();
                            string ssCopyWindowInfoSrtEnd = SRTSettingStringCombineBB();
                            // There are Count-1 cues, and FileListChecked23 must hold at least
                            // that many paths. The start of cue k8 is the sum of slot 0 plus the
                            // durations of entries 1..k8. For example, slot 0 at zero with
                            // durations of 10 s, 20 s and 30 s gives cues at 0, 10 s and 30 s. The
                            // last duration is not needed for any start.
                            for (int k8 = 0; k8 < (MergeSegListDur.Count - 1); k8++)
                            {
                                if (k8 > 0)
                                {
                                    tsDur = tsDur + MergeSegListDur[0]
                                       + MergeSegListDur[k8];
                                }

                                ssMoveBy = $"({k8 + 1}) {Path.GetFileName(FileListChecked23[k8])}";
                                // dCount is how many seconds the cue stays on screen, as returned
                                // by SrtStayTimeAutoSetVoid for this comment.
                                double dCount = host.SrtStayTimeAutoSetVoid(SRTSubCurrentValueStayTime, ssComment: ssMoveBy);

                                ssCopyStartTime = host.TimeSS_DayN_ForSRT(tsDur);
                                ssCopyEndTime = host.TimeSS_DayN_ForSRT(tsDur + TimeSpan.FromSeconds(dCount));
                                if (k8 == 0)
                                {
                                    // The first cue starts at 0:00:00,001 instead of zero.
                                    T.WriteLine("1");
                                    T.WriteLine("0:00:00,001" + " --> "
                                        + host.TimeSS_DayN_ForSRT(TimeSpan.FromSeconds(dCount)));
                                }
                                else
                                {
                                    T.WriteLine(k8 + 1);
                                    T.WriteLine(ssCopyStartTime + " --> " + ssCopyEndTime);
                                }
                                // The text gets the style tags from SRTSettingStringCombineBA and
                                // SRTSettingStringCombineBB, and the font tag from
                                // SRTSettingStringCombineA when that one is not blank.
                                if (string.IsNullOrWhiteSpace(ssCopyFontInfoSrt))
                                {
                                    T.WriteLine(ssCopyWindowInfoSrtStart + ssMoveBy + ssCopyWindowInfoSrtEnd);
                                }
                                else
                                {
                                    T.WriteLine(ssCopyFontInfoSrt + ssCopyWindowInfoSrtStart + ssMoveBy + ssCopyWindowInfoSrtEnd + "</font>");
                                }
                                T.WriteLine();
                            }
                            // Cue 99999 at a far-off time closes the SRT block, and the
                            // "File_List_Start" marker follows the blank lines.
                            T.WriteLine("99999");
                            T.WriteLine("99999:00:00,000 --> 99999:00:00,001");
                            T.WriteLine();
                            T.WriteLine();
                            T.WriteLine();
                            T.WriteLine();
                            T.WriteLine(ss4 + "File_List_Start");
                        }
                    }
                    ListViewClass LVCTemp;

                    if (FromWhere == "File_List_Quick_Nothing")
                    {
                        // "File_List_Quick_Nothing" writes only this placeholder instead of the
                        // header and rows.
                        T.WriteLine("Quick_Use 0 file .......");
                        T.WriteLine();
                    }
                    else
                    {
                        T.WriteLine(ss4 + "#" + "\t" + "Check" + "\t"
                            + "Duration" + string.Empty.PadLeft(5) + "\t"
                            + "File size" + string.Empty.PadLeft(9) + "\t"
                            + "File extension" + "\t"
                            + "Kind" + "\t"
                            + "Width" + "\t"
                            + "Height" + "\t"
                            + "F- rate" + "\t"
                            + "Date created" + string.Empty.PadLeft(11) + "\t"
                            + "Date modified" + string.Empty.PadLeft(11) + "\t"
                            + "Codec Name" + string.Empty.PadLeft(15) + "\t"
                            + "\t"
                            + "File name" + string.Empty.PadLeft(47) + "\t"
                            + "File path" + "\t"
                            + "\t" + "Index at Name" + "\t"
                            + "Start time" + "\t");
                        T.WriteLine();
                        ss = "";
                        string ss7 = "";
                        double dd4 = 0;
                        int iWidth = 0, iHeight = 0, iFrameRate = 0;
                        string ssTemp = "";
                        int x7PathFiles = 0, x7PathFilesb = 0;
                        ListViewClass LVCTemp2 = null;
                        // The bulk modes walk FileListCheckBoxList and find each path's row
                        // through FileListOfBox, which is refreshed here. Paths that are no longer
                        // in the list are skipped. All other modes walk every row.
                        if ((FromWhere == "ConcatInBulkSeparatorYes")
                                || (FromWhere == "ConcatInBulkSeparatorNo"))
                        {
                            FileListOfBoxVoid();
                            x7PathFilesb = FileListCheckBoxList.Count;
                        }
                        else
                        {
                            x7PathFilesb = host.listViewFile.Items.Count;
                        }

                        for (int j3 = 0; j3 < x7PathFilesb; j3++)
                        {
                            if ((FromWhere == "ConcatInBulkSeparatorYes") || (FromWhere == "ConcatInBulkSeparatorNo"))
                            {
                                ssTemp = FileListCheckBoxList[j3];
                                if ((FromWhere == "ConcatInBulkSeparatorYes") && (ssTemp == ssFirstFilePath))
                                {
                                    continue;
                                }
                                x7PathFiles = FileListOfBox.IndexOf(ssTemp);
                                if (x7PathFiles < 0)
                                {
                                    continue;
                                }
                                LVCTemp = host.listViewFile.Items[x7PathFiles] as ListViewClass;
                            }
                            else
                            {
                                x7PathFiles = j3;
                                LVCTemp = host.listViewFile.Items[x7PathFiles] as ListViewClass;
                                // ConcatCommand skips unchecked rows. The exception is when the
                                // separator toggle is on and no row has been written yet: then row
                                // 0 is written even if unchecked. For example, rows [unchecked A,
                                // checked B, unchecked C] with the toggle on give A and B.
                                if (((FromWhere == "ConcatCommand") && (LVCTemp.IsChecked != true) && (zX8003 == 0) && (host.FileList_Merge_Separator_ToggleButton.IsOn == false))
                                    || ((FromWhere == "ConcatCommand") && (LVCTemp.IsChecked != true) && (zX8003 >= 1)))
                                {
                                    continue;
                                }
                            }
                            // zX8003 becomes this row's 1-based number in the first column.
                            zX8003++;
                            LVCTemp2 = host.listViewFile.Items[x7PathFiles] as ListViewClass;
                            ssCodec = "";
                            dd4 = 0;
                            iWidth = 0;
                            iHeight = 0;
                            iFrameRate = 0;
                            ss = LVCTemp2.ListViewClassKindString;
                            // Rows of kind "-" or "??" keep zero duration and size values. Audio
                            // rows zero the picture fields, and images other than .gif get a zero
                            // duration.
                            if ((ss != "-") && (ss != "??"))
                            {
                                dd4 = LVCTemp2.ListViewClassDurationOriginalDouble;
                                iWidth = LVCTemp2.ListViewClassVideoWidthInt;
                                iHeight = LVCTemp2.ListViewClassVideoHeightInt;
                                iFrameRate = LVCTemp2.ListViewClassFrameRateInt;
                            }
                            if (ss == "Audio")
                            {
                                iWidth = 0;
                                iHeight = 0;
                                iFrameRate = 0;
                            }
                            if ((ss == "Image") && !LVCTemp2.ListViewClassFilePath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
                            {
                                dd4 = 0;
                            }
                            zVal = FileNameToShorten(Path.GetFileName(LVCTemp2.ListViewClassFilePath));
                            ss7 = host.TimeSS_DayY_F0or3(TimeSpan.FromMilliseconds(dd4));
                            ssCodec = FileList_CodecCombined(x7PathFiles);
                            string ssStartTime = $"{LVCTemp2.ListViewClassStartTime}";
                            // A start time of exactly 98 seconds is written as an empty field.
                            if (LVCTemp2.ListViewClassStartTime == TimeSpan.FromSeconds(98))
                            {
                                ssStartTime = "";
                            }

                            ssMetaSize = LVCTemp2.ListViewClassFileSizeForDisplay + " KB";
                            ssMetaWidth = $"{iWidth}";
                            ssMetaHeig = $"{iHeight}";

                            ssMetaFrameRate = $"{iFrameRate}";
                            ssMetaDateCreated = LVCTemp2.ListViewClassCreationTime;
                            ssMetaDateModified = LVCTemp2.ListViewClassModifiedTime;
                            // Short fields are padded with spaces to keep the columns aligned. A
                            // duration text of up to 8 characters gets 5 spaces, and a size text
                            // under 11 characters gets 9.
                            if (ss7.Length <= 8)
                            {
                                ss7 = ss7 + "     ";
                            }

                            if (ssMetaSize.Length < 11)
                            {
                                ssMetaSize = ssMetaSize + "         ";
                            }
                            T.WriteLine($"{ss4}{zX8003}"
                                + "\t" + $"{LVCTemp2.IsChecked}"
                                + "\t" + $"{ss7}"
                                + "\t" + $"{ssMetaSize}"
                                + "\t" + $"{LVCTemp2.ListViewClassFileExt}"
                                + "\t" + $"{ss}"
                                + "\t" + $"{ssMetaWidth}"
                                + "\t" + $"{ssMetaHeig}"
                                + "\t" + $"{ssMetaFrameRate}"
                                + "\t" + $"{ssMetaDateCreated}"
                                + "\t" + $"{ssMetaDateModified}"
                                + "\t" + $"{ssCodec}"
                                + "\t\t"
                                + $"{zVal}" + "\t"
                                + $"{LVCTemp2.ListViewClassFilePath}"
                                + "\t\t"
                                + LVCTemp2.ListViewClassEndString + "\t"
                                + $"{ssStartTime}" + "\t"
                                );
                        }
                    }
                    if ((FromWhere == "ConcatCommand")
                    || (FromWhere == "ConcatInBulkSeparatorYes")
                        || (FromWhere == "ConcatInBulkSeparatorNo"))
                    {
                        T.WriteLine();
                        T.WriteLine();
                        T.WriteLine();

                        TimeSpan tsDur = TimeSpan.Zero; string ssTemp4;
                        T.WriteLine(ss4 + "Bookmark_List_Start");
                        // The first bookmark is fixed at one second, written with TimeSpan's
                        // default format ("00:00:01"). The following bookmarks use the same
                        // cumulative starts as the cues. With the durations above, they fall at 10
                        // s and 30 s.
                        ssTemp4 = $"{ss4}Bookmark\t_{1}\t{TimeSpan.FromSeconds(1)}\t\t";
                        T.WriteLine(ssTemp4);
                        for (int k8 = 1; k8 < (MergeSegListDur.Count - 1); k8++)
                        {
                            tsDur = tsDur + MergeSegListDur[0]
                                 + MergeSegListDur[k8];
                            ssTemp4 = $"{ss4}Bookmark\t_{k8 + 1}\t{host.TimeSS_DayY_F0or3(tsDur)}\t\t";
                            T.WriteLine(ssTemp4);
                        }
                        T.WriteLine();
                    }
                    T.WriteLine();
                    T.WriteLine(ss4 + "End");
                    // DateTime.Now is written in the current culture's format.
                    T.WriteLine(ss4 + "Created on " + DateTime.Now);
                    // The writer is closed before the Done message and the beep. The using block
                    // then disposes it again.
                    stream.Close();
                    if (ProgressDialogShowOrNot == "yy")
                    {
                        host.ProgTimerA_MessageDoneA(700, "Done");
                    }
                    if (FromWhere == "Quick")
                    {
                        SystemSounds.Beep.Play();
                    }
                }
                catch (Exception exc123)
                {
                    // Reports the number and shortened name of the last row reached, so a failure
                    // can be traced to its file.
                    stream.Dispose();
                    stream.Close();
                    host.CatchVoidEx($"\n\nRow_{zX8003}  {zVal}\n\n" + exc123, "Catch, 20220503--17--FileList Save Void 2");
                }
            }
        }

        /// <summary>
        /// Returns its answer through CheckIfReturnAtVoid, which is set only when filePath exists;
        /// otherwise it keeps its previous value. Cancel sets it to "yy". OK deletes the file,
        /// ignoring any delete error, and leaves it as "". Any other result sets it to "ToModify".
        /// </summary>
        public void outputFilenameCheckIfExist(string filePath)
        {
            if (File.Exists(filePath))
            {
                MessageBoxResult dialogResult001
                    = MessageBoxMaYesNoCancel("Overwrite", "Increment",
                        "Cancel", "The destination file already exists .\n\n" + filePath, "");

                CheckIfReturnAtVoid = "";
                if (dialogResult001 == MessageBoxResult.Cancel)
                {
                    CheckIfReturnAtVoid = "yy";
                    return;
                }
                if (dialogResult001 == MessageBoxResult.OK)
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    CheckIfReturnAtVoid = "ToModify";
                }
            }
        }

        /// <summary>
        /// Returns outputFilename unchanged if it does not exist. Otherwise it tries name + "_" + n
        /// + "_" + ext for n from 1 to 9999. For example, "a.mp4" becomes "a_1_.mp4", then
        /// "a_2_.mp4". The first "_" is dropped when howManyUnderline is 0 or the name already ends
        /// in "_", so "b_.mp4" becomes "b_1_.mp4". If every candidate exists, the one for n = 9999
        /// is returned.
        /// </summary>
        public string IfFileExistAutoRename(string outputFilename, int howManyUnderline = 1)
        {
            string ssPath = outputFilename;
            string ssFormatUnderline = "_";
            if (howManyUnderline == 0)
            {
                ssFormatUnderline = "";
            }
            else if (Path.GetFileNameWithoutExtension(ssPath).EndsWith("_"))
            {
                ssFormatUnderline = "";
            }

            if (File.Exists(outputFilename))
            {
                for (int xx = 1; xx < 10000; xx++)
                {
                    outputFilename = Path.Combine(Path.GetDirectoryName(ssPath),
                            $"{Path.GetFileNameWithoutExtension(ssPath)}{ssFormatUnderline}{xx}_{Path.GetExtension(ssPath)}");
                    if (!File.Exists(outputFilename))
                    {
                        break;
                    }
                }
            }

            return outputFilename;
        }

        public string IfFileExistRenameTemporarily(string ss)
        {
            if (File.Exists(ss))
            {
                // Appends "_k11_" once, so "a.mp4" becomes "a_k11_.mp4". Whether that name already
                // exists is not checked.
                ss = Path.Combine(Path.GetDirectoryName(ss),
                        Path.GetFileNameWithoutExtension(ss) + "_k11_" + Path.GetExtension(ss));
            }
            return ss;
        }

        /// <summary>
        /// Names over 30 characters are cut to 30 and get " ~~" appended. Shorter names are
        /// right-aligned by left-padding: lengths 13–19 to width 34, 7–12 to width 40, and under 7
        /// to width 45. Lengths 20–30 are left as they are. For example, "abc.mp4" (7 characters)
        /// gets 33 spaces in front.
        /// </summary>
        public string FileNameToShorten(string ss)
        {
            string ssRet = "";
            if (ss.Length > 30)
            {
                ssRet = ss.Substring(0, 30) + " ~~";
            }
            else
            {
                int iPadLeft = 0;
                if (ss.Length >= 13 && ss.Length < 20)
                {
                    iPadLeft = 34;
                }
                else if (ss.Length >= 7 && ss.Length < 13)
                {
                    iPadLeft = 40;
                }
                else if (ss.Length < 7)
                {
                    iPadLeft = 45;
                }
                ssRet = ss.PadLeft(iPadLeft);
            }
            return ssRet;
        }

        /// <summary>
        /// Builds an opening &lt;font&gt; tag from the SRTSubCurrentValue font name, color and
        /// size, leaving out any that are blank. Runs of spaces left by the empty parts are
        /// collapsed. For example, a color of red alone gives "&lt;font color=\"red\" &gt;", and
        /// all blank gives "&lt;font &gt;".
        /// </summary>
        public string SRTSettingStringCombineA()
        {
            string ssSrtFontTotal = "";
            string ssFn = "";
            string ssFc = "";
            string ssFs = "";
            if (!string.IsNullOrWhiteSpace(SRTSubCurrentValueFontName))
            {
                ssFn = "face=\"" + SRTSubCurrentValueFontName.Trim() + "\"";
            }
            if (!string.IsNullOrWhiteSpace(SRTSubCurrentValueFontColor))
            {
                ssFc = "color=\"" + SRTSubCurrentValueFontColor.Trim() + "\"";
            }
            if (!string.IsNullOrWhiteSpace(SRTSubCurrentValueFontSize))
            {
                ssFs = "size=\"" + SRTSubCurrentValueFontSize.Trim() + "\"";
            }
            ssSrtFontTotal = $"<font {ssFn} {ssFc} {ssFs}>";

            return ssSrtFontTotal.Replace("   ", " ").Replace("  ", " ");
        }

        /// <summary>
        /// Builds opening tags from the SRT window controls in the order &lt;b&gt;, &lt;i&gt;,
        /// &lt;u&gt;, then &lt;font …&gt;. The font tag is added only when there is a name, a color
        /// or a size above zero.
        /// </summary>
        public string SRTSettingStringCombineBA()
        {
            string ssSrtFontTotal = "";

            string ssBold, ssItaly, ssUndLin;
            string ssFn, ssFc, ssFs;
            string ssFont = "", ssFontTotal = "";

            string ssFonName = host.SRTWindowInputBoxFontName.Text;
            string ssFgColor = host.SRTWindowFontColorTextBox.Text;
            int iFontSize = 0;
            int? iFontSize2 = host.SRTWindowInputBoxFontSize.Value;
            // A null size value makes this comparison false, so iFontSize stays 0 and no size
            // attribute is written.
            if (iFontSize2 > 0)
            {
                iFontSize2 = host.SRTWindowInputBoxFontSize.Value;
                iFontSize = (int)iFontSize2;
            }

            ssFont = ""; ssBold = ""; ssItaly = ""; ssUndLin = "";
            ssFn = ""; ssFc = ""; ssFs = "";
            if ((!string.IsNullOrWhiteSpace(ssFonName))
                || (!string.IsNullOrWhiteSpace(ssFgColor))
                || iFontSize > 0)
            {
                if (!string.IsNullOrWhiteSpace(ssFonName))
                {
                    ssFn = "face=\"" + ssFonName.Trim() + "\"";
                }
                if (!string.IsNullOrWhiteSpace(ssFgColor))
                {
                    ssFc = "color=\"" + ssFgColor.Trim() + "\"";
                }
                if (iFontSize > 0)
                {
                    ssFs = $"size=\"{iFontSize}\"";
                }
                ssFontTotal = $"<font {ssFn} {ssFc} {ssFs}>";
                ssFont = ssFontTotal;
            }
            if (host.SRTWindowInputBoxBold.IsOn == true)
            {
                ssBold = "<b>";
            }
            if (host.SRTWindowInputBoxItalic.IsOn == true)
            {
                ssItaly = "<i>";
            }
            if (host.SRTWindowInputBoxUnderline.IsOn == true)
            {
                ssUndLin = "<u>";
            }

            ssSrtFontTotal = ssBold + ssItaly + ssUndLin + ssFont;
            return ssSrtFontTotal.Replace("   ", " ").Replace("  ", " ");
        }

        /// <summary>
        /// Builds the closing tags in the order &lt;/b&gt;, &lt;/i&gt;, &lt;/u&gt;, &lt;/font&gt;,
        /// each only when its toggle or field is set. The &lt;/font&gt; test matches the one in
        /// SRTSettingStringCombineBA; a null size counts as unset.
        /// </summary>
        public string SRTSettingStringCombineBB()
        {
            string ssSrtFontTotal = "";
            string ssBold = "", ssItaly = "", ssUndLin = "";
            string ssFont = "";

            if ((string.IsNullOrWhiteSpace(host.SRTWindowInputBoxFontName.Text))
                && (string.IsNullOrWhiteSpace(host.SRTWindowFontColorTextBox.Text))
                && !(host.SRTWindowInputBoxFontSize.Value > 0))
            {
            }
            else
            {
                ssFont = "</font>";
            }
            if (host.SRTWindowInputBoxBold.IsOn == true)
            {
                ssBold = "</b>";
            }
            if (host.SRTWindowInputBoxItalic.IsOn == true)
            {
                ssItaly = "</i>";
            }
            if (host.SRTWindowInputBoxUnderline.IsOn == true)
            {
                ssUndLin = "</u>";
            }

            ssSrtFontTotal = ssBold + ssItaly + ssUndLin + ssFont;
            return ssSrtFontTotal.Replace("   ", " ").Replace("  ", " ");
        }

        public void MessageVoidNotExistDirectory(string ssPath)
        {
            MessageBoxMaOKAndClip("Directory does not exist ::" + "\n\n" + ssPath, "Message Void Directory Not Exist");
        }

        /// <summary>
        /// When if1000Void is "yy", listViewCountIsAbove1000Void runs before the message is shown.
        /// </summary>
        public void MessageVoidNotExistFile(string ssPath, string ssTitle, string if1000Void)
        {
            if (if1000Void == "yy")
            {
                host.listViewCountIsAbove1000Void();
            }
            MessageBoxMaOKAndClip("Windows cannot find the file ::" + "\n\n" + ssPath, ssTitle);
        }

        private void CutMergeMessageVoid()
        {
            progressDialogController.SetMessage("Merging files");
        }

        public void messageVoidDoneAA(string ssPath)
        {
            MessageBoxMaOKAndClip("Done  ::\n\n" + ssPath, "");
        }

        public static void messageDllAutoDone(int iiTimeToWait)
        {
            // "Done" is padded with 22 spaces on each side. No owner window and no flags are
            // passed, and iiTimeToWait goes in as the last argument.
            MessageBoxTimeout((IntPtr)0, string.Empty.PadLeft(22) + "Done" + string.Empty.PadLeft(22),
                   "", (uint)0, 0, iiTimeToWait);
        }

        public static void messageDllAutoA(string ssText, int iiTimeToWait)
        {
            MessageBoxTimeout((IntPtr)0, ssText,
                   "", (uint)0, 0, iiTimeToWait);
        }

        public void messageVoidDoneAutoA(int iiTimeToWait)
        {
            // Unlike messageDllAutoDone, this routes through the host's ProgTimerA_MessageDoneVlc
            // instead of MessageBoxTimeout.
            host.ProgTimerA_MessageDoneVlc(iiTimeToWait, "Done");
        }

        public void messageVoidAutoA(string ssText, int iiTimeToWait)
        {
            host.ProgTimerA_MessageDoneVlc(iiTimeToWait, ssText);
        }

        public static void messageVoidAutoProcessFailed(int iiTimeToWait, string ssTitleSuffix)
        {
            // The text is always SsFailedToProcessStatic. The title is "MessageBox-Ma-" followed
            // by the caller's suffix, such as "MaA".
            MessageBoxTimeout((IntPtr)0, $"{SsFailedToProcessStatic}",
                   "MessageBox-Ma-" + ssTitleSuffix, (uint)0, 0, iiTimeToWait);
        }

        /// <summary>
        /// Shows a styled message box. If creating the box fails, a timed failure box is shown instead.
        /// </summary>
        public static void MessageBoxMaA(string ssText, string ssTitle = "")
        {
            try
            {
                // Show is non-modal, so this returns at once and the caller cannot read which
                // button was pressed. The box sizes to its content within a 350–850 width and a
                // 750 height limit.
                CustomMaterialMessageBox objCustomBox6 = new CustomMaterialMessageBox();
                objCustomBox6.TxtTitle.Text = ssTitle;
                objCustomBox6.TxtTitle.FontSize = 14;
                objCustomBox6.TxtTitle.TextAlignment = TextAlignment.Center;
                objCustomBox6.TxtMessage.Text = ssText;
                objCustomBox6.TxtMessage.Foreground = System.Windows.Media.Brushes.Black;
                objCustomBox6.TxtMessage.FontSize = 14;
                objCustomBox6.ButtonOkTextBlock.Text = "OK";
                objCustomBox6.ButtonOkTextBlock.FontSize = 14;
                objCustomBox6.ButtonOkTextBlock.FontWeight = FontWeights.Normal;
                objCustomBox6.ButtonCancelTextBlock.Text = "Cancel";
                objCustomBox6.ButtonCancelTextBlock.FontSize = 14;
                objCustomBox6.ButtonCancelTextBlock.FontWeight = FontWeights.Normal;
                objCustomBox6.MainContentControl.Background = System.Windows.Media.Brushes.White;
                objCustomBox6.TitleBackgroundPanel.Background = System.Windows.Media.Brushes.White;
                objCustomBox6.BorderBrush = System.Windows.Media.Brushes.DeepSkyBlue;
                objCustomBox6.ResizeMode = ResizeMode.CanResize;
                objCustomBox6.SizeToContent = SizeToContent.WidthAndHeight;
                objCustomBox6.MinWidth = 350;
                objCustomBox6.MaxWidth = 850;
                objCustomBox6.MaxHeight = 750;
                objCustomBox6.BtnOk.Focus();
                objCustomBox6.Show();
            }
            catch
            {
                // The fallback box closes on its own after 3000 ms.
                messageVoidAutoProcessFailed(3000, "MaA");
            }
        }


        /// <summary>
        /// Opens the box with ShowDialog, which waits for the user, and returns the button chosen.
        /// Any failure returns Cancel.
        /// </summary>
        public static MessageBoxResult MessageBoxMaYesCancelCopyNo(string ssText, string ssTitle)
        {
            try
            {
                CustomMaterialMessageBox objCustomBox6 = new CustomMaterialMessageBox();
                objCustomBox6.TxtTitle.Text = ssTitle;
                objCustomBox6.TxtTitle.FontSize = 14;
                objCustomBox6.TxtTitle.TextAlignment = TextAlignment.Center;
                objCustomBox6.TxtMessage.Text = ssText;
                objCustomBox6.TxtMessage.Foreground = System.Windows.Media.Brushes.Black;
                objCustomBox6.TxtMessage.FontSize = 14;
                objCustomBox6.ButtonOkTextBlock.Text = "OK";
                objCustomBox6.ButtonOkTextBlock.FontSize = 14;
                objCustomBox6.ButtonOkTextBlock.FontWeight = FontWeights.Normal;
                objCustomBox6.ButtonCancelTextBlock.Text = "Cancel";
                objCustomBox6.ButtonCancelTextBlock.FontSize = 14;
                objCustomBox6.ButtonCancelTextBlock.FontWeight = FontWeights.Normal;
                // The copy-message button is hidden here, which MessageBoxMaA does not do. The
                // rest of the styling matches MessageBoxMaA.
                objCustomBox6.BtnCopyMessage.Visibility = Visibility.Collapsed;
                objCustomBox6.MainContentControl.Background = System.Windows.Media.Brushes.White;
                objCustomBox6.TitleBackgroundPanel.Background = System.Windows.Media.Brushes.White;
                objCustomBox6.BorderBrush = System.Windows.Media.Brushes.DeepSkyBlue;
                objCustomBox6.ResizeMode = ResizeMode.CanResize;
                objCustomBox6.SizeToContent = SizeToContent.WidthAndHeight;
                objCustomBox6.MinWidth = 350;
                objCustomBox6.MaxWidth = 850;
                objCustomBox6.MaxHeight = 750;
                objCustomBox6.BtnOk.Focus();
                objCustomBox6.ShowDialog();
                // Result is read only after ShowDialog returns, so it holds the choice made before
                // the box closed.
                return objCustomBox6.Result;
            }
            catch
            {
                messageVoidAutoProcessFailed(3000, "YesCancel CopyNo");
                return MessageBoxResult.Cancel;
            }
        }

    }
}
