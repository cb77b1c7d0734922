/*
 * Gathers files into the file list from drops, an open-file dialog, remembered folders and saved
 * list files, probing each path for kind, duration, size, codec and timestamps. Drops and folder
 * menus expand to plain paths and meet in FileImportFromDrag, which builds one ListViewClass per
 * accepted path and appends it to vooo.FileListOfClass. List files such as .txt, .xlsx and .html
 * go through FileList_ImportByExtension and are read as lists rather than probed. Probing goes
 * through vooo, whose ffprobe fields are read right after each classification call, so those calls
 * and reads must stay paired. FiiCommonVoidA repeats the same classification for the single path
 * held in the shared Fii fields.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;
using static SelvaTro.MainWindow;
using static SelvaTro.MainWindowVM;

namespace SelvaTro
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        //  File List Import  このすぐ下だよ。

        private async void listViewFileDrag_DragDrop(object sender, System.Windows.DragEventArgs e)
        {
            // Expands each dropped entry into file paths and hands them all to FileImportFromDrag
            // tagged "DragDrop"; failures while expanding end in one message box with the
            // exception text.
            try
            {
                string ssDropFilePath = "";
                // GetData returns null when the drop carries no file list; the Length read below
                // then throws and the catch reports it.
                string[] baAll = e.Data.GetData(System.Windows.DataFormats.FileDrop, false) as string[];
                List<string> llInt = new List<string>(capacity: 8);

                for (int i = 0; i < baAll.Length; i++)
                {
                    ssDropFilePath = baAll[i];
                    // A folder contributes every file under it, sub folders included, in
                    // enumeration order; a plain file is kept as is, so mixed drops become one
                    // flat list.
                    if (System.IO.Directory.Exists(ssDropFilePath)) // check if it is a directory
                    {
                        llInt.AddRange(System.IO.Directory.EnumerateFiles(ssDropFilePath, "*", System.IO.SearchOption.AllDirectories));
                    }
                    else
                    { llInt.Add(ssDropFilePath); }
                }

                await FileImportFromDrag(llInt, "DragDrop");
            }
            catch (System.Exception ex) { MainWindowVM.MessageBoxMaOKAndCliStatic(SsFailedToImportFile + "\n\n" + ex.ToString(), "listView File Drag Drop"); }
        }

        /// <summary>
        /// Probes every path in llListOld and appends accepted ones to vooo.FileListOfClass.
        /// ssFromWhere is compared with "DragDrop", "OpenWindow" and "FolderButton": only
        /// "FolderButton" lets the include toggles drop audio, image and non-media kinds, and only
        /// a single file added by a drag or the open window gets a follow-up afterwards.
        /// </summary>
        public async Task FileImportFromDrag(List<string> llListOld, string ssFromWhere)
        {
            // Counted before any filtering, so the thresholds below and the total in the progress
            // text include every path, media or not.
            int iiListCount = llListOld.Count;

            string ifProgressOpened = "";
            string ssIfReturned = "";

            try
            {

                // Stays "yy" for the whole import and is cleared in finally, also after an early
                // return or an exception.
                UndoNotToAdd = "yy";
                if (mmkk.IsPlaying == true)
                { mmkk.SetPause(true); }

                // 10000 or more paths need an explicit OK; declining returns before the progress
                // dialog opens, so nothing needs hiding.
                if (iiListCount >= 10000)
                {
                    if (MainWindowVM.MessageBoxMaYesCancelO($"There are as many as {iiListCount} files in the list , including non-media files . Do you really want me to process so many files ? ", "", "OK", "Cancel") != MessageBoxResult.OK)
                    {
                        ssIfReturned = "yy";
                        return;
                    }
                }

                // From 100 paths a progress dialog is shown; ifProgressOpened records that so the
                // wrap-up and the catch know to hide it.
                if (iiListCount >= 100) 
                {
                    ifProgressOpened = "yy";
                    await ProgressDialogForOpenFilesVoidOpen($"Analyzing {iiListCount} files");
                }

                int iiCountIncr = 0;
                int iiNumberOfAddedFiles = 0;
                int iiDiv = 1;
                // The row count before adding marks where the new rows start; after the loop the
                // row at this index is selected.
                int iiFileCountAtStart = listViewFile.Items.Count;

                string ssPathOfFirstFile = "";

                int informIndex11 = 0;
                // sbaa is a shared builder that collects the too-long paths of this run, so it is
                // emptied first.
                sbaa.Clear();

                string ssKind = "";
                string ssCodecSh = "";
                string ssCodecLo = "";
                double diDuraBySec = 0.0;
                int iiWidthInt;
                int iiHeightInt;
                int iiFpsInt;
                string ssEndStr = "";
                string ssEndStrForSort = "";
                string sstheName = "";
                string ssIsIndexedAtEnd = "";
                TimeSpan ssStartTime = TimeSpan.FromSeconds(00);

                string ssFileMono = "";
                // Only the first path decides whether name endings are indexed; an empty list
                // leaves ssFileMono empty and the check below finds nothing.
                if (llListOld.Count >= 1)
                { ssFileMono = System.IO.Path.GetFileNameWithoutExtension(llListOld[0]); }

                // The tail from the last ".__" to the end of the name must have at least six dots,
                // at least two "__" pairs, a final "_", and both "~" and "s_" somewhere.
                int iiTheLastStrtWithUnderscore = ssFileMono.LastIndexOf(".__");  // .__ （指定は.3h__だけ落としてあとで.3h__  .4i__  .5q__とかや_0001_とかを調査するため）
                if (iiTheLastStrtWithUnderscore >= 0)
                {
                    string sstheLast = ssFileMono.Substring(iiTheLastStrtWithUnderscore, ssFileMono.Length - iiTheLastStrtWithUnderscore);  //. までを全部与える

                    int ifindDotCountSix = sstheLast.Length - sstheLast.Replace(".", "").Length;
                    // Replacing "__" shortens the text by two per pair, so this is twice the pair
                    // count; "a__b__" gives 6 - 2 = 4, so 4 or more means at least two pairs.
                    int ifind_UU_CountFo = sstheLast.Length - sstheLast.Replace("__", "").Length;

                    if (ifindDotCountSix >= 6)
                    {
                        if (ifind_UU_CountFo >= 4)
                        {
                            if (sstheLast.EndsWith("_"))
                            {
                                if (sstheLast.Contains("~") == true)     // ~
                                {
                                    if (sstheLast.Contains("s_") == true)    // s_
                                    {
                                        // Once the first name passes, every path in this run gets
                                        // its end string computed below, whether or not its own
                                        // name has that shape.
                                        ssIsIndexedAtEnd = "yy";
                                    }
                                }
                            }
                        }
                    }
                }



                for (int ii = 0; ii < llListOld.Count; ii++)
                {
                    string kkPath = llListOld[ii];

                    // Cancel in the progress dialog arrives through this flag; it is reset so the
                    // next run starts uncanceled, and only the loop stops: rows already added stay
                    // and the wrap-up still runs.
                    if (vooo.ProgressIfCanceledProbe == "yy")
                    {
                        vooo.ProgressIfCanceledProbe = "";
                        break;
                    }

                    //////////////////////////////////////////////////////////////////////////////////////////////  find out info

                    ListViewClass FileAddClass;

                    // Incremented for every path, skipped or not, so the number written for a long
                    // path is its 1-based position in the incoming list.
                    int iiIncr99 = iiCountIncr++;

                    // Paths over 258 characters are neither probed nor added; each is listed in
                    // sbaa with its position and counted in informIndex11 for the report after the
                    // loop.
                    if (kkPath.Length > 258)
                    {
                        sbaa.Append("\n\n" + iiCountIncr + "\t" + kkPath);
                        int iiIncr444 = informIndex11++;
                    }
                    else
                    {
                        // Probe results are reset per path so a branch that leaves a value unset
                        // does not carry over the previous file's value.
                        diDuraBySec = 0;
                        iiWidthInt = 0;
                        iiHeightInt = 0;
                        iiFpsInt = 0;
                        ssCodecLo = "";
                        ssCodecSh = "";
                        ssStartTime = TimeSpan.FromSeconds(0);

                        // With the any-file toggle on, a path whose extension is not in the media
                        // list is never probed and becomes kind "??" with fixed placeholder
                        // numbers; with the toggle off such a path falls through to the later
                        // branches.
                        if (ToggleFileImportIncludeAnyFile.IsOn == true
                            && MainWindowVM.ListDefinedExtensionMediaYesAll.Any(c => kkPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)) == false)
                        {////////////////////////////////////////////////////////////////////  doesn't matter about extension
                            ssKind = "??";
                            diDuraBySec = 85536009000;
                            iiWidthInt = 99999;
                            iiHeightInt = 99999;
                            iiFpsInt = 99999;
                        }
                        else if (MainWindowVM.ListDefinedForExtensionImageList.Any
                            (c => kkPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
                        {///////////////////////////////////////////////  Image by staic extension and ShellFileW but cannnot to tag-lib
                            // Image extensions are read through shell properties first; when the
                            // shell reports a width the file is taken as an image without ffprobe,
                            // except that a GIF is still probed for duration, frame rate, codec
                            // and start time.
                            Nullable<System.UInt32> vHSSS_ = ((Microsoft.WindowsAPICodePack.Shell.ShellObject)Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(kkPath)).Properties.System.Image.HorizontalSize.Value;

                            if (vHSSS_ != null)
                            {
                                ssKind = "Image";

                                iiWidthInt = (int)vHSSS_.Value;
                                iiHeightInt = 0;

                                // A missing height leaves 0 while the width is kept.
                                Nullable<System.UInt32> vVSSS_ = ((Microsoft.WindowsAPICodePack.Shell.ShellObject)Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(kkPath)).Properties.System.Image.VerticalSize.Value;
                                if (vVSSS_ != null)
                                {
                                    iiHeightInt = (int)vVSSS_.Value;
                                }

                                iiFpsInt = 0;

                                if (kkPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
                                {
                                    vooo.FindOutInfoByProbeOnly(kkPath, "yy", "");
                                    diDuraBySec = vooo.ffprobeDurationDouble;

                                    iiFpsInt = vooo.ffprobeFrameRateInt;

                                    ssCodecLo = vooo.ffprobeCodecLong;
                                    ssCodecSh = vooo.ffprobeCodecShort;
                                    ssStartTime = vooo.ffprobeStartTime;
                                }
                            }
                            else
                            {
                                // Without a shell width the path is classified by ffprobe like any
                                // other file; an "Image" result for a non-GIF gets frame rate and
                                // start time zeroed.
                                ssKind = vooo.FindOutAudioOrVideo(kkPath, "yy");

                                diDuraBySec = vooo.ffprobeDurationDouble;
                                iiWidthInt = vooo.ffprobeVideoWidthInt;
                                iiHeightInt = vooo.ffprobeVideoHeightInt;
                                iiFpsInt = vooo.ffprobeFrameRateInt;

                                ssCodecLo = vooo.ffprobeCodecLong;
                                ssCodecSh = vooo.ffprobeCodecShort;
                                ssStartTime = vooo.ffprobeStartTime;

                                if (ssKind == "Image" && kkPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) == false)
                                {
                                    iiFpsInt = 0;
                                    ssStartTime = TimeSpan.FromSeconds(0);
                                }
                            }
                        }
                        else if (new string[] { "desktop.ini" }
                            .Any(c => kkPath.Contains(c, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Any path containing "desktop.ini" anywhere, case-insensitively,
                            // becomes kind "-" without probing, with a second fixed set of
                            // placeholder numbers.
                            ssKind = "-";
                            diDuraBySec = 85536001000;
                            iiWidthInt = 99991;
                            iiHeightInt = 99991;
                            iiFpsInt = 99991;
                        }
                        else
                        {
                            // The vooo ffprobe fields hold the results of this latest call, so
                            // they must be read here before any other probe runs.
                            ssKind = vooo.FindOutAudioOrVideo(kkPath, "yy");

                            diDuraBySec = vooo.ffprobeDurationDouble;
                            iiWidthInt = vooo.ffprobeVideoWidthInt;
                            iiHeightInt = vooo.ffprobeVideoHeightInt;
                            iiFpsInt = vooo.ffprobeFrameRateInt;

                            ssCodecLo = vooo.ffprobeCodecLong;
                            ssCodecSh = vooo.ffprobeCodecShort;
                            ssStartTime = vooo.ffprobeStartTime;

                            // A "-" result from the probe gets the same placeholders as the
                            // desktop.ini branch; audio keeps every probed value as it is.
                            if (ssKind == "-")
                            {
                                diDuraBySec = 85536001000;
                                iiWidthInt = 99991;
                                iiHeightInt = 99991;
                                iiFpsInt = 99991;
                                ssStartTime = TimeSpan.FromSeconds(0);
                            }
                            else if (ssKind == "Audio")
                            { }
                            else if (ssKind == "Image")
                            {
                                if (kkPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase)) { }
                                else
                                {
                                    iiFpsInt = 0;
                                    ssStartTime = TimeSpan.FromSeconds(0);
                                }
                            }
                        }

                        // && binds tighter than ||: kind "-" passes only for a "FolderButton" run
                        // with the any-file toggle on, and every other kind passes this test.
                        if (ssFromWhere == "FolderButton" && ToggleFileImportIncludeAnyFile.IsOn == true || ssKind != "-")
                        {
                            // Audio is dropped only in a "FolderButton" run with both the any-file
                            // and the audio toggles off; drags and the open window always keep it.
                            if (ssFromWhere != "FolderButton" || ToggleFileImportIncludeAnyFile.IsOn == true || ssKind != "Audio" || ToggleFileImportIncludeAudio.IsOn == true)
                            {
                                // Same rule for images, with the image toggle in place of the
                                // audio one.
                                if (ssFromWhere != "FolderButton" || ToggleFileImportIncludeAnyFile.IsOn == true || ssKind != "Image" || ToggleFileImportIncludeImage.IsOn == true)
                                {

                                    // With codec filling on, a path whose probe gave no long codec
                                    // name, such as a shell-read image, is asked again; the short
                                    // name is read from vooo right after that call.
                                    if (ToggleCodecColumnFill.IsOn == true && String.IsNullOrWhiteSpace(ssCodecLo) == true)
                                    {
                                        ssCodecLo = vooo.GetCodecLongNameOnly(kkPath, ssKind);  //  Video  Audio  Image
                                        ssCodecSh = vooo.ffprobeCodecShort;
                                    }



                                    ssEndStr = "";
                                    ssEndStrForSort = "";
                                    // Example: name "movie.__x__07_" gives ssEndStr "07_", the
                                    // text after the last "__", and ssEndStrForSort is the folder
                                    // path joined with "movie07_", the part before ".__" plus that
                                    // ending.
                                    if (ssIsIndexedAtEnd == "yy")
                                    {
                                        sstheName = System.IO.Path.GetFileNameWithoutExtension(kkPath);
                                        if (sstheName.Contains("__") == true)
                                        {
                                            ssEndStr = sstheName.Substring(sstheName.LastIndexOf("__") + 2);   //  _10_  _11_  _09_    _14_  _15_  _13_   
                                        }
                                        // A name without ".__" keeps an empty sort string even
                                        // when it has an end string.
                                        int itheDotUU = sstheName.LastIndexOf(".__");
                                        if (itheDotUU >= 0)
                                        {
                                            ssEndStrForSort = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(kkPath), sstheName.Substring(0, itheDotUU) + ssEndStr);

                                        }
                                    }


                                    // Each accepted path gets a fresh row, numbered from the
                                    // shared counter FileClassIndexIncrV, which advances by one
                                    // per row.
                                    FileAddClass = new ListViewClass(this) { ListViewClassForSortWord = "", ListViewClassForBlankSpace = "" };

                                    FileAddClass.ListViewIndexIncP = FileClassIndexIncrV++;
                                    FileAddClass.IsChecked = true;
                                    FileAddClass.ListViewClassFileName = System.IO.Path.GetFileNameWithoutExtension(kkPath);
                                    FileAddClass.ListViewClassFilePath = kkPath;
                                    FileAddClass.ListViewClassFolderPath = System.IO.Path.GetDirectoryName(kkPath);
                                    FileAddClass.ListViewClassEndString = ssEndStr;
                                    FileAddClass.ListViewClassEndStrForSort = ssEndStrForSort;
                                    // The duration value is taken as milliseconds for the display
                                    // text, and the raw number is stored beside it unchanged,
                                    // placeholders included.
                                    FileAddClass.ListViewClassDuration = FormatTimeSpanToStringForFileList(TimeSpan.FromMilliseconds(diDuraBySec), kkPath, ssKind);  // pulled data
                                    FileAddClass.ListViewClassDurationOriginalDouble = diDuraBySec;  //  pulled data
                                    FileAddClass.ListViewClassFileExt = System.IO.Path.GetExtension(kkPath);
                                    FileAddClass.ListViewClassCodecLo = ssCodecLo;
                                    FileAddClass.ListViewClassCodecSh = ssCodecSh;
                                    FileAddClass.ListViewClassStartTime = ssStartTime;
                                    FileAddClass.ListViewClassKindInt = KindStringToInt(ssKind);
                                    FileAddClass.ListViewClassKindString = ssKind;
                                    FileAddClass.ListViewClassFileSize = GetFileSize(kkPath);  //  pulled data
                                    FileAddClass.ListViewClassFileSizeForDisplay = FormatByteForDisplay(GetFileSize(kkPath));

                                    // Counts the file name with its extension, not the full path.
                                    FileAddClass.ListViewClassLengthInt = System.IO.Path.GetFileName(kkPath).Length;
                                    FileAddClass.ListViewClassVideoWidthInt = iiWidthInt;  //  pulled data
                                    FileAddClass.ListViewClassVideoWidthString = FormatIntToStringForListView(iiWidthInt, ssKind, "Width");
                                    FileAddClass.ListViewClassVideoHeightInt = iiHeightInt;  //  pulled data
                                    FileAddClass.ListViewClassVideoHeightString = FormatIntToStringForListView(iiHeightInt, ssKind, "Heigh");
                                    FileAddClass.ListViewClassFrameRateInt = iiFpsInt;  //  pulled data
                                    FileAddClass.ListViewClassFrameRateString = FormatIntToStringForListView(iiFpsInt, ssKind, "FrameRate");
                                    // Both timestamps use a 12-hour clock with an AM/PM marker, in
                                    // local time as the File methods return it.
                                    FileAddClass.ListViewClassCreationTime = Microsoft.VisualBasic.Strings.Format(System.IO.File.GetCreationTime(kkPath), "yyyy-MM-dd  tt hh:mm:ss");
                                    FileAddClass.ListViewClassModifiedTime = Microsoft.VisualBasic.Strings.Format(System.IO.File.GetLastWriteTime(kkPath), "yyyy-MM-dd  tt hh:mm:ss");

                                    // Rows are appended in input order; only accepted paths are
                                    // counted, and the first one is remembered for the single-file
                                    // follow-up.
                                    vooo.FileListOfClass.Add(FileAddClass);

                                    if (iiNumberOfAddedFiles == 0) { ssPathOfFirstFile = kkPath; }
                                    iiNumberOfAddedFiles = iiNumberOfAddedFiles + 1;

                                    //////////////////////////////
                                    if (ifProgressOpened == "yy")
                                    {
                                        // The remainder by 100 is 0 on every 100th added file, so
                                        // 300 added of 950 shows "300 / 950"; the 20 ms await
                                        // gives the dialog a chance to repaint.
                                        Math.DivRem(iiNumberOfAddedFiles, 100, out iiDiv);
                                        if (iiDiv == 0)
                                        {
                                            vooo.progressDialogController.SetMessage($"{iiNumberOfAddedFiles} / {iiListCount}");

                                            await Task.Delay(20);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                await listViewCountIsAbove1000Void();
                // The flag is cleared after hiding so the catch cannot hide the dialog a second
                // time.
                if (ifProgressOpened == "yy")
                {
                    ifProgressOpened = "";
                    await vooo.MetroDialogHideForProbe(this, "yy");
                }

                // The long-path report takes precedence: when any path was skipped, the no-files
                // messages and the early return below do not run, even if nothing was added.
                if (sbaa.ToString() != "")
                {
                    vooo.MessageBoxMaOKAndClip($"Unable to import the following {informIndex11} files because they are very lengthy in file paths ." + System.Environment.NewLine + sbaa, "File List Import Void");
                }
                else if (iiNumberOfAddedFiles == 0)
                {
                    // With nothing added, the message depends on the source: a folder run says
                    // there are no files, a single path gets vooo's not-media message after
                    // pausing playback, and several paths get a general one.
                    if (ssFromWhere == "FolderButton")
                    {
                        MainWindowVM.MessageBoxMaOKOnly("There are no files to import .", "");
                    }
                    else if (llListOld.Count == 1)
                    {
                        if (mmkk.IsPlaying == true)
                        { mmkk.SetPause(true); }

                        vooo.messageVoidItIsNotMediaFileRoot(llListOld[0], "...");
                    }
                    else
                    {
                        MainWindowVM.MessageBoxMaOKOnly("There are no media files .", "");
                    }

                    ssIfReturned = "yy";
                    return;
                }

                if (iiNumberOfAddedFiles > 0)
                {
                    // The row at the old count is the first one this run added; it is selected and
                    // scrolled into view.
                    if (listViewFile.Items.Count > iiFileCountAtStart)
                    {
                        listViewFile.SelectedItem = listViewFile.Items[iiFileCountAtStart];
                        listViewFile.ScrollIntoView(listViewFile.Items[iiFileCountAtStart]);
                    }
                }


                if (ToggleCodecColumnFill.IsOn == true)
                {
                    listViewFile.Items.Refresh();
                }


                // Only a single added file from a drag or the open window gets a follow-up; a
                // folder run never does.
                if (iiNumberOfAddedFiles == 1 && ssFromWhere != "FolderButton")
                {
                    if (ssFromWhere == "DragDrop")
                    {
                        await DraggedFileToPlayVoid(ssPathOfFirstFile);
                    }

                    if (ssFromWhere == "OpenWindow")
                    {
                        // When a project has segments and the added file is pathOfOpenedFile but
                        // not the first segment's source, the source is marked new unless the
                        // segments already use differing files.
                        if (vooo.ProjectSegmentList.Count >= 1)
                        {
                            if (ssPathOfFirstFile == pathOfOpenedFile)
                            {
                                if (pathOfOpenedFile != vooo.ProjectSegmentList[0].SourceFile)
                                {
                                    if (vooo.CheckIfSegmentFilesDiverse != "yy")
                                    {
                                        vooo.CheckIfSourceFileIsNew = "yy";
                                    }
                                }
                            }
                        }

                        // Opening runs in this order: set the path, load the source through
                        // ThreadNewAwait, make sure a segment is selected, then reset auto-play.
                        await vooo.LoadAndOpenSetString(ssPathOfFirstFile);

                        await ThreadNewAwait(vooo.LoadSourceAndOpen());
                        vooo.SelectedSegmentIfNullMakeNewSeg("");

                        FileListAutoPlayReset("yy");
                    }

                    // The last row of vooo.FileListOfClass is taken as the file just added, and
                    // its codec name is saved after opening.
                    ListViewClass ClassForCoPull = vooo.FileListOfClass[vooo.FileListOfClass.Count - 1];
                    if (ssIfReturned == "")
                    {
                        CodecNameSaveAfterOpen(ClassForCoPull);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Hides the dialog only if the flag says it is still open, then reports the
                // exception; finally still clears UndoNotToAdd.
                if (ifProgressOpened == "yy")
                {
                    await vooo.MetroDialogHideForProbe(this, "yy");
                }
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, File List Import Void");
            }
            finally
            {
                UndoNotToAdd = "";
            }

        }



        /// <summary>
        /// Drags that allow only Move are left alone with no effect set; any other drag over the
        /// list shows Copy and records "CutButton" in FileDragOntoWhichButton.
        /// </summary>
        private void listViewFileDrag_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Move)
            {
                return;
            }

            FileDragOntoWhichButton = "CutButton";
            e.Effects = System.Windows.DragDropEffects.Copy;
        }

        /// <summary>
        /// A drop on the list only raises IfFileListDropped here; nothing is read from the drop
        /// data.
        /// </summary>
        private void listViewFile_Drop(object sender, DragEventArgs e)
        {
            IfFileListDropped = "yy";
        }


        /// <summary>
        /// Routes a list file by extension: .xlsx to the Excel reader, .html to the HTML reader,
        /// any other extension in ListExt_FileList_Drag to the text reader; anything else only gets
        /// a message naming the accepted types.
        /// </summary>
        private async Task FileList_ImportByExtension(string ssFilePath)
        {
            if (MainWindowVM.ListExt_FileList_Drag.Any(
                c => ssFilePath.EndsWith(c, StringComparison.OrdinalIgnoreCase)) == true)
            {
                if (ssFilePath.EndsWith(".xlsx", System.StringComparison.OrdinalIgnoreCase) == true)
                {
                    await FileListOpenVoid_Excel(ssFilePath);
                }
                else if (ssFilePath.EndsWith(".html", StringComparison.OrdinalIgnoreCase) == true)
                {
                    await FileListOpenVoid_Html(ssFilePath);
                }
                else
                {
                    await FileImportFromTextFile(ssFilePath, "");
                }
            }
            else
            {
                MainWindowVM.MessageBoxMaOKOnly("\nOnly the following kinds of files can be imported  :: "
                    + " " + " \n" + ".csv  .html  .srt  .text  .txt  .tsv  .xlsx" + "\n\n\n" + ssFilePath + "\n"
                    , "");
            }
        }

        /// <summary>
        /// Picks one list file using the filters in ListExt_FileList_Dialog and passes it to the
        /// extension router.
        /// </summary>
        private async void BulkMergeFileListOpen_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = MainWindowVM.ListExt_FileList_Dialog;
            if (ofd.ShowDialog() != true) { return; }   // ダイアログのキャンセルチェックここ  じゃないとエラるよ

            await FileList_ImportByExtension(ofd.FileName);
        }

        /// <summary>
        /// List files dropped on the import button are read as lists, not added as media.
        /// </summary>
        private async void FileListImportButton_Drop(object sender, DragEventArgs e)
        {
            // Marked handled so parent elements do not also process the same drop.
            e.Handled = true;
            // A drop without file data is ignored; the files are imported one after another, each
            // awaited before the next starts.
            if (e.Data.GetData(DataFormats.FileDrop) is not string[] files) { return; }
            foreach (string ss in files) { await FileList_ImportByExtension(ss); }
        }

        private void FileListImportUsageTip_Click(object sender, RoutedEventArgs e)
        {
            MainWindowVM.MessageBoxMaOKOnly("An alternative method of importing is to drag and drop onto this button .", "");
        }

        /// <summary>
        /// Puts the picked folders first in the import-by-folder menu (10 at most).
        /// </summary>
        private void FileImportByFolderAdd_Click(object sender, RoutedEventArgs e)
        {
            // Several folders can be picked at once; picked paths that no longer exist are
            // skipped.
            var dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog { IsFolderPicker = true, Multiselect = true };
            if (dialog.ShowDialog() != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok) { return; }
            // Walking the picks in reverse while inserting at 0 leaves them at the front in picked
            // order, and removing first keeps each folder once; list A, B with picks C, A becomes
            // C, A, B.
            foreach (string ss in dialog.FileNames.Reverse().Where(System.IO.Directory.Exists))
            {
                FileImportByFolderListL.Remove(ss);
                FileImportByFolderListL.Insert(0, ss);
            }
            // Entries past the tenth are removed from the end before FileImportByFolderListVoid
            // runs.
            while (FileImportByFolderListL.Count > 10) { FileImportByFolderListL.RemoveAt(10); }
            FileImportByFolderListVoid();
        }

        /// <summary>
        /// Imports the files of the menu's folder, with its sub folders when that toggle is on; the
        /// include toggles filter them during the import.
        /// </summary>
        private async void FileImportByFolderMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked item's position in FileImportByFolderMenuItemList picks the folder
                // from FileImportByFolderListL, so both lists must stay in the same order; a
                // position outside the folder list does nothing.
                int ii = FileImportByFolderMenuItemList.IndexOf((MenuItem)sender);
                if (ii < 0 || ii >= FileImportByFolderListL.Count) { return; }
                // A folder that has disappeared gets vooo's missing-folder message and no import.
                if (!System.IO.Directory.Exists(FileImportByFolderListL[ii])) { vooo.MessageVoidNotExistDirectory(FileImportByFolderListL[ii]); return; }
                FileImportByFolderToUse = FileImportByFolderListL[ii];
                FileImportByFolderTextColorVoid(ii);
                // The sub-folder toggle sets the search depth, and sorting with
                // ComparerWinExplorerLike fixes the order the rows arrive in.
                string[] files = System.IO.Directory.GetFiles(FileImportByFolderToUse, "*", ToggleFileImportIncludeSubFolders.IsOn ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly);
                Array.Sort(files, new ComparerWinExplorerLike());
                await FileImportFromDrag(files.ToList(), "FolderButton");
            }
            catch (System.Exception ex) { MainWindowVM.MessageBoxMaOKAndCliStatic(SsFailedToImportFile + "\n\n" + ex.ToString(), "File Import By Folder Menu"); }
        }


        /// <summary>
        /// Re-imports a quick-use list saved as a text file named by ssIndex, then labels its
        /// button with how many rows were added.
        /// </summary>
        private async Task FileListOpenVoid1(string ssIndex)
        {
            // ssIndex "3" reads Lists\File_List_for_Quick_Use_3_.txt under FolderMyDocumentsKLVC.
            string ssExisting = System.IO.Path.Combine(FolderMyDocumentsKLVC, @"Lists\File_List_for_Quick_Use_" + ssIndex + "_.txt");

            if (System.IO.File.Exists(ssExisting) == false)
            {
                // The not-saved hint appears only while the button still shows its default label,
                // " 1 " for plain indexes or " 6 " for ones starting with "m"; either way the
                // label is then reset with a count of 0.
                if ((ssIndex.StartsWith("m") == false
                    && FileListSaveOpenTextBlock_1.Content.ToString() == " 1 ")
                    || (ssIndex.StartsWith("m") == true
                        && FileListSaveOpen_m1.Content.ToString() == " 6 "))
                {
                    MainWindowVM.MessageBoxMaOKOnly("Unable to import because it has not yet been saved . Right-click me to save it .", "");
                }
                FileListButtonTextVoid(ssIndex, 0);
                return;
            }

            int informFilecount = vooo.FileListOfClass.Count;

            await FileImportFromTextFile(ssExisting, "");

            // The count is the growth of the shared list, so 40 rows before and 52 after passes
            // 12.
            FileListButtonTextVoid(ssIndex, vooo.FileListOfClass.Count - informFilecount);
        }

        /// <summary>
        /// Returns what follows the first space of the trimmed line, trimmed again with every
        /// double quote removed; a line without an inner space gives an empty string. The line file
        /// "clip one.mp4" gives clip one.mp4, keeping the space inside the name.
        /// </summary>
        private string FileImportTokenSpaceA(string ssLine)
        {
            ssLine = ssLine.Trim();
            string ssValue = "";
            if (ssLine.Split(" ").Length >= 2)
            {
                int iSpace = ssLine.IndexOf(" ");
                ssValue = ssLine.Substring(iSpace + 1);
                ssValue = ssValue.Trim();
                ssValue = ssValue.Replace("\"", "");  //  path
            }
            return ssValue;
        }


        /// <summary>
        /// Classifies the path in FiiPath with the same branches as the import loop, writing
        /// results into the shared Fii fields instead of a row, so FiiPath must be set before the
        /// call and the fields read after it; playback is paused first and the return value is
        /// always empty.
        /// </summary>
        private string FiiCommonVoidA()
        {
            if (mmkk.IsPlaying == true)
            { mmkk.SetPause(true); }

            // Non-media extensions become "??" without probing under the any-file toggle, as in
            // FileImportFromDrag.
            if (ToggleFileImportIncludeAnyFile.IsOn == true
                && MainWindowVM.ListDefinedExtensionMediaYesAll.Any(c => FiiPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)) == false)
            {////////////////////////////////////////////////////////////////////  doesn't matter about extension
                FiiKind = "??";
                FiiDurDouble = 85536009000;
                FiiVideoWidth = 99999;
                FiiVideoHeight = 99999;
                FiiFrameRate = 99999;
            }
            else if (MainWindowVM.ListDefinedForExtensionImageList.Any
                (c => FiiPath.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
            {///////////////////////////////////////////////  Image by staic extension and ShellFileW but cannnot to tag-lib
                {
                    // Same shell-first image read as in the import loop; a GIF still goes to
                    // ffprobe for timing and codec.
                    Nullable<System.UInt32> vHSSS_ = ((Microsoft.WindowsAPICodePack.Shell.ShellObject)Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(FiiPath)).Properties.System.Image.HorizontalSize.Value;

                    if (vHSSS_ != null)
                    {
                        FiiKind = "Image";

                        FiiVideoWidth = (int)vHSSS_.Value;
                        FiiVideoHeight = 0;

                        Nullable<System.UInt32> vVSSS_ = ((Microsoft.WindowsAPICodePack.Shell.ShellObject)Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(FiiPath)).Properties.System.Image.VerticalSize.Value;
                        if (vVSSS_ != null)
                        {
                            FiiVideoHeight = (int)vVSSS_.Value;
                        }

                        FiiFrameRate = 0;

                        if (FiiPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
                        {
                            vooo.FindOutInfoByProbeOnly(FiiPath, "yy", "");
                            FiiDurDouble = vooo.ffprobeDurationDouble;

                            FiiFrameRate = (int)vooo.ffprobeFrameRateInt;

                            FiiCodecLo = vooo.ffprobeCodecLong;
                            FiiCodecSh = vooo.ffprobeCodecShort;
                            FiiStartTime = vooo.ffprobeStartTime;
                        }
                    }
                    else
                    {
                        FiiKind = vooo.FindOutAudioOrVideo(FiiPath, "yy");

                        FiiDurDouble = vooo.ffprobeDurationDouble;
                        FiiVideoWidth = vooo.ffprobeVideoWidthInt;
                        FiiVideoHeight = vooo.ffprobeVideoHeightInt;
                        FiiFrameRate = vooo.ffprobeFrameRateInt;

                        FiiCodecLo = vooo.ffprobeCodecLong;
                        FiiCodecSh = vooo.ffprobeCodecShort;
                        FiiStartTime = vooo.ffprobeStartTime;

                        if (FiiKind == "Image" && FiiPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) == false)
                        {
                            FiiFrameRate = 0;
                            FiiStartTime = TimeSpan.FromSeconds(0);
                        }
                    }
                }

            }
            else if (new string[] { "desktop.ini" }
                .Any(c => FiiPath.Contains(c, StringComparison.OrdinalIgnoreCase)))
            {
                FiiKind = "-";
                FiiDurDouble = 85536001000;
                FiiVideoWidth = 99991;
                FiiVideoHeight = 99991;
                FiiFrameRate = 99991;
            }
            else
            {
                // The vooo ffprobe fields are read right after FindOutAudioOrVideo, before any
                // other probe can replace them.
                FiiKind = vooo.FindOutAudioOrVideo(FiiPath, "yy");

                FiiDurDouble = vooo.ffprobeDurationDouble;
                FiiVideoWidth = vooo.ffprobeVideoWidthInt;
                FiiVideoHeight = vooo.ffprobeVideoHeightInt;
                FiiFrameRate = vooo.ffprobeFrameRateInt;

                FiiCodecLo = vooo.ffprobeCodecLong;
                FiiCodecSh = vooo.ffprobeCodecShort;
                FiiStartTime = vooo.ffprobeStartTime;

                if (FiiKind == "-")
                {
                    FiiDurDouble = 85536001000;
                    FiiVideoWidth = 99991;
                    FiiVideoHeight = 99991;
                    FiiFrameRate = 99991;
                    FiiStartTime = TimeSpan.FromSeconds(0);
                }
                else if (FiiKind == "Audio")
                {
                }
                else if (FiiKind == "Image")
                {
                    if (FiiPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase)) { }
                    else
                    {
                        FiiFrameRate = 0;
                        FiiStartTime = TimeSpan.FromSeconds(0);
                    }
                }
            }

            // Codec filling asks again only when the probe left the long name blank.
            if (ToggleCodecColumnFill.IsOn == true
                && String.IsNullOrWhiteSpace(FiiCodecLo) == true)
            {
                FiiCodecLo = vooo.GetCodecLongNameOnly(FiiPath, FiiKind);  //  Video  Audio  Image
                FiiCodecSh = vooo.ffprobeCodecShort;
            }                

            // Stored as the text "True", whereas rows built in FileImportFromDrag use a bool.
            FiiIsChecked = "True";

            // Timestamps are read only for an existing file; otherwise the Fii time fields keep
            // whatever they held before.
            if (System.IO.File.Exists(FiiPath)==true) 
            {
                FiiTimeCreated = Microsoft.VisualBasic.Strings.Format(System.IO.File.GetCreationTime(FiiPath), "yyyy-MM-dd  tt hh:mm:ss");
                FiiTimeModified = Microsoft.VisualBasic.Strings.Format(System.IO.File.GetLastWriteTime(FiiPath), "yyyy-MM-dd  tt hh:mm:ss");
            }            

            return "";
        }
    }
}
