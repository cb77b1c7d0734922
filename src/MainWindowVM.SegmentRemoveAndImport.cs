/*
 * Removes segments from the project's segment list and imports segments from files. A single
 * delete picks the new selection before the item leaves the list, so the list box index it reads
 * still matches. Clearing the whole list happens in two phases: a bulk removal, then a finish step
 * that renumbers and refreshes. Import starts from a file dialog or a quick-use slot file and
 * always ends in ImportSegmentMainContent. That method handles subtitle formats by file extension
 * and otherwise samples the first lines to guess a tab- or space-separated layout. While it runs,
 * host.UndoNotToAdd is held at "yy" and the class-level builders sbaa and sbb are cleared for
 * reuse.
 */
using Hardcodet.Wpf.TaskbarNotification;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static SelvaTro.App;
using Assor = TagLib.Id3v2.AttachmentFrame;
using Asspi = TagLib.Id3v2.PrivateFrame;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using WinForms = System.Windows.Forms;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace SelvaTro
{
    sealed partial class MainWindowVM : ViewModelBase
    {
        /// <summary>
        /// Removes one segment, moves the selection if the removed segment was selected, and
        /// renumbers what remains; a null segment or one not in the list is ignored.
        /// </summary>
        public void DeleteSegment(ProjectSettings segment)
        {
            if (segment == null)
                return;
            int iOld = this.ProjectSegmentList.IndexOf(segment);
            if (iOld < 0)
                return;
            // The right-side index is read before removal because the renumbering call below needs
            // the position the removed item had.
            int indexOfRemoved = this.ProjectSegmentList[iOld].SegmentIndexRight;
            if (segment == this.SelectedSegment)
            {
                // The selection is cleared when the list is about to become empty, when no source
                // file is open, or when CheckIfSegmentFilesDiverse is "yy". Otherwise it moves to
                // a neighbour. When the list box index is 0 (or none), item 1 is chosen, which
                // becomes the first item once item 0 is removed; otherwise the item just above the
                // list box selection is chosen.
                if (this.ProjectSegmentList.Count == 1 || string.IsNullOrWhiteSpace(host.pathOfOpenedFile) || CheckIfSegmentFilesDiverse == "yy")
                    this.SelectedSegment = null;
                else if (host.listBox.SelectedIndex <= 0)
                    this.SelectedSegment = this.ProjectSegmentList[1];
                else
                    this.SelectedSegment = this.ProjectSegmentList[host.listBox.SelectedIndex - 1];
            }
            // Removal happens only after the selection change, so the list box index used above
            // still refers to the unmodified list.
            this.ProjectSegmentList.Remove(segment);
            SegmentNumberingLeftVoid();
            // Left numbering is rebuilt for the whole list first, then the right-side numbers are
            // shifted relative to the removed segment's old index.
            SegmentNumberingAfterOneSegRemovedVoid(indexOfRemoved);
            host.SegCommentWinTextBoxAVoid();
            SegBulkCommonVoid();
        } // Delete Segment
        /// <summary>
        /// Resets the project to having no source: clears the file name, collapses the cut marker
        /// line to zero and empties the segment list. Undo entries for segments, slider bookmarks
        /// and the sort state are reset too.
        /// </summary>
        void CloseProject()
        {
            SourceFileName = string.Empty;
            host.CutMarker.X1 = 0;
            host.CutMarker.X2 = 0;
            // The selection is cleared before the list is emptied, so selection-change handlers
            // never see a segment that has already been removed.
            if (this.ProjectSegmentList.Count >= 1)
                SelectedSegment = null;
            this.ProjectSegmentList.Clear();
            SegmentsTotalConverter();
            UndoClearThisList("Segment");

            host.SliderBookmarkResetFull();
            host.SegmentSortResetVoid();
        } // Close Project
        /// <summary>
        /// First phase of clearing every segment. Passing "yy" sets host.UndoNotToAdd in the
        /// finally block, so the flag is set even if removal throws; any other value leaves it
        /// unchanged.
        /// </summary>
        public void RemoveAllSegMainVoid(string ifUndoNotAdd)
        {
            try
            {
                // Marks the undo state as a bulk operation and zeroes the bulk counter before any
                // removal, so removals are recorded as one group and the counter is applied to
                // undo at the end.
                host.UndoIsBulk = -11;
                host.BulkCountAtLog = 0;
                this.SelectedSegment = null;
                // Items are removed from the last index down, so every index still to be visited
                // stays valid after each RemoveAt.
                for (int i = this.ProjectSegmentList.Count - 1; i >= 0; i--)
                    this.ProjectSegmentList.RemoveAt(i);
                host.UndoBulkCountModify(host.BulkCountAtLog);
            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Remove All Seg Main");
            }
            finally
            {
                if (ifUndoNotAdd == "yy")
                    host.UndoNotToAdd = "yy";
            }
        } // Remove All Segments - Remove
        /// <summary>
        /// Second phase of clearing. When segments are still present, it selects the first one and
        /// rebuilds both numberings; with an empty list it only runs the shared bulk refresh.
        /// </summary>
        public void RemoveAllSegFinishVoid()
        {
            if (this.ProjectSegmentList.Count > 0)
            {
                // The flag is set before assigning the selection, presumably so the selection
                // handler can skip its usual work during this bulk update.
                SelectedSegReturnImmediately = "yy";
                this.SelectedSegment = this.ProjectSegmentList[0];
                SegmentNumberingLeftVoid();
                // Right-side indices become 1-based positions: for three segments they are set to
                // 1, 2 and 3.
                for (int i = 0, n = this.ProjectSegmentList.Count; i < n; i++)
                {
                    this.ProjectSegmentList[i].SegmentIndexRight = i + 1;
                }
            }
            SegBulkCommonVoid();
        } // Remove All Segments - Finish
        /// <summary>
        /// Each read of the property builds a new command. Its action clears all segments, asking
        /// for confirmation only when the list is at least as long as the threshold in
        /// host.RemoveAllSegmentIntegerBox.
        /// </summary>
        public RelayCommand RemoveAllSegments
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // An empty list returns at once, so no dialog appears and no undo bulk
                        // state is touched.
                        if (this.ProjectSegmentList.Count == 0)
                            return;
                        // With a threshold of 5, clearing 3 segments runs without asking, while
                        // clearing 5 shows the dialog; any answer other than OK aborts.
                        if (this.ProjectSegmentList.Count >= host.RemoveAllSegmentIntegerBox.Value && MessageBoxMaYesCancelCopyNo("Clear the segment list ?", "") != MessageBoxResult.OK)
                            return;
                        // An empty argument leaves host.UndoNotToAdd as it is, so this clear can
                        // still be undone.
                        RemoveAllSegMainVoid("");

                        // Comment text, commented-segment count and previous/next button captions
                        // are refreshed after the removal and before the finish phase.
                        host.SegCommentWinTextBoxAVoid();
                        host.SegmentCountOfCommented_TextVoid();
                        host.SegmentPrevNextButtonTextReset();
                        RemoveAllSegFinishVoid();
                    }
                    catch (Exception ex)
                    {
                        host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Remove All Segments");
                    }
                }, false);
            }
        } // BBB RemoveAllSegments - Remove All Segments
        public RelayCommand DeleteSource
        {
            get
            {
                return new RelayCommand(() =>
                {
                    return;
                }, false);
            }
        } // Close Project , but can't be invoked currently
        /// <summary>
        /// Opens a file dialog, filtered by ListExt_Segment_Dialog, and hands the chosen path to
        /// the host's import-by-extension routine. Nothing happens when no source is loaded, when
        /// the opened duration is flagged as too small, or when the current source kind is "Image".
        /// </summary>
        public RelayCommand ImportSegment
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    if (host.SourceNullReturnVoid())
                        return;
                    if (host.IfOpenedDurTooSmall == "yy")
                        return;
                    if (KindCurrentVideo == "Image")
                        return;
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = ListExt_Segment_Dialog;
                    if (ofd.ShowDialog() != true)
                        return;
                    await host.Segment_ImportByExtension(ofd.FileName);
                });
            }
        } // Import Segment File
        /// <summary>
        /// Imports from a quick-use slot file named after ssIndex under the user's Documents
        /// folder; for ssIndex "3" the file name is "Time_Stamp_for_Quick_Use_3_.txt". The slot
        /// button caption is then updated with the number of segments added.
        /// </summary>
        async Task ImportSegmentVoid1(string ssIndex)
        {
            if (host.SourceNullReturnVoid())
                return;
            if (host.IfOpenedDurTooSmall == "yy")
                return;
            if (this.KindCurrentVideo == "Image")
                return;
            string Sai_file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "KLVC_Video_Cutter");
            Sai_file = Path.Combine(Sai_file, "Lists\\Time_Stamp_for_Quick_Use_" + ssIndex + "_.txt");
            // When the slot file is missing, a hint is shown only if the matching button still has
            // the checked caption. Slots whose index starts with "m" are checked against a
            // different button than the others. The caption is then reset with a count of zero.
            if (File.Exists(Sai_file) == false)
            {
                if ((ssIndex.StartsWith("m") == false && host.TimeStampTempSave1_Text.Content.ToString() == " 1 ") ||
                    (ssIndex.StartsWith("m") == true && host.SegmentSaveOpen_m1.Content.ToString() == " 8 "))
                    MessageBoxMaOKOnly("Unable to import because it has not yet been saved . Right-click me to save it .", "");
                host.TimeStampButtonTextVoid(ssIndex, 0);
                return;
            }

            // The added count is the list length after import minus the length before, which is
            // why the count is taken before awaiting the import.
            int iiCountBefore = ProjectSegmentList.Count;
            // Passing "Quick" makes the main import skip its "Failed to import" message when
            // nothing is added.
            await ImportSegmentMainContent(Sai_file, "Quick");
            host.TimeStampButtonTextVoid(ssIndex, ProjectSegmentList.Count - iiCountBefore);
        } // Main - Import Segment, Quick Save-Open
        /// <summary>
        /// Parses a start/end token pair into exactly two TimeSpans, or returns an empty list when
        /// either token is rejected. Callers treat Count &gt;= 2 as meaning "this pair is a valid
        /// segment time".
        /// </summary>
        List<TimeSpan> SegImportSimpleFileVoidA(string tokenA, string tokenB)
        {
            List<TimeSpan> listBack = new List<TimeSpan>(2);
            TimeSpan dBeginning = TimeSpan.Zero, dEnding = TimeSpan.Zero;
            int iA, iB;
            // A failed parse leaves the value at 0, which passes the range check. So only tokens
            // that are whole integers outside 0..100 are rejected here; "1:30" passes because it
            // does not parse as an int.
            int.TryParse(tokenA, out iA);
            int.TryParse(tokenB, out iB);
            if (iA < 0 || iA > 100)
                return listBack;
            if (iB < 0 || iB > 100)
                return listBack;

            // Tokens with more than three colon-separated parts are rejected outright.
            string[] saTokenA = tokenA.Split(":");
            string[] saTokenB = tokenB.Split(":");
            if (saTokenA.Length > 3)
                return listBack;
            if (saTokenB.Length > 3)
                return listBack;
            // A two-part token gets an hours field prepended. "1:30" becomes "00:1:30", read as 1
            // minute 30 seconds, whereas TimeSpan would otherwise read "1:30" as 1 hour 30
            // minutes.
            if (saTokenA.Length == 2)
                tokenA = "00:" + tokenA;
            if (saTokenB.Length == 2)
                tokenB = "00:" + tokenB;

            bool bconvert = TimeSpan.TryParse(tokenA, out dBeginning);
            bool eonvert = TimeSpan.TryParse(tokenB, out dEnding);
            // If either token fails as a TimeSpan, both are re-read as doubles in 0..100 and taken
            // as a number of days, so success needs both tokens to parse in the same way.
            if (bconvert == false || eonvert == false)
            {
                bool bconvertInt = double.TryParse(tokenA, out double daA);
                bool econvertInt = double.TryParse(tokenB, out double daB);
                if (bconvertInt == false || econvertInt == false)
                    return listBack;
                if (daA < 0 || daA > 100)
                    return listBack;
                if (daB < 0 || daB > 100)
                    return listBack;
                dBeginning = TimeSpan.FromDays(daA);
                dEnding = TimeSpan.FromDays(daB);
            }
            listBack.Add(dBeginning);
            listBack.Add(dEnding);
            return listBack;
        } // return List<TimeSpan>,   AA 00:01:00.002,  AA 00:03:00.003 return 2 TimeSpan. In other words, this can be used as a function of "is this segment time format OK?"
        /// <summary>
        /// True only when segment thumbnails are switched on and segCount is at most the configured
        /// maximum. The source width, height and frame rate must also each be strictly below their
        /// thresholds. Calling it with 0 tests just the settings and the source limits.
        /// </summary>
        public bool IfWasSetToMakeSegThumb(int segCount)
        {
            if (host.ToggleSegmentThumbnailSet.IsOn
                && segCount <= host.SettingThumbnailDisplaySegMax.Value
                && this.SourceVideoWidth < host.SettingThumbnailDisplayVideoWidth.Value
                && this.SourceVideoHeight < host.SettingThumbnailDisplayVideoHeight.Value
                && this.SourceFrameRate < host.SettingThumbnailDisplayFrameRate.Value)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Reads a segment or subtitle file and appends the segments it describes. Subtitle
        /// extensions go to their own importers, and every other file is sniffed for its layout.
        /// Missing-file failures are reported and thumbnails may be generated for the new segments.
        /// fromWhere "Quick" silences the no-result message.
        /// </summary>
        public async Task ImportSegmentMainContent(string ssFilePath, string fromWhere)
        {
            // Records whether this call opened the progress dialog, so the finally block hides
            // only a dialog it opened itself.
            string ifProgressDialogOpened = "";
            try
            {
                if (host.SourceNullReturnVoid())
                    return;
                // Undo recording is held off for the whole import; the finally block restores an
                // empty flag whether the import succeeds, returns early or throws.
                host.UndoNotToAdd = "yy";
                // sbaa collects lines whose times could not be read and sbb collects lines whose
                // media path is missing; both are cleared so text from an earlier run never
                // appears.
                sbaa.Clear();
                sbb.Clear();
                int inform11 = 0, inform22 = 0, importedCount = 0;
                // Column positions used by the native tab-separated list: cut-from at 1 (cut-to
                // follows at 2), check flag at 4, kind at 11 (colour at 12), width at 13 (then
                // bitDep and quality), path at 17.
                int iiSegCutFrom = 1;
                int iiSegCheck = 4;
                int iiSegKind = 11;
                int iiSegWidth = 13;
                int iiSegPath = 17;
                string comment = "", duration = "00:00:00", kind = "", color = "", path = "";
                TimeSpan dYouTube;
                int width, bitDep, quality;
                string line = "";
                bool bConvert = false;
                bool eConvert = false;
                TimeSpan dBeginning = TimeSpan.Zero;
                TimeSpan dEnding = TimeSpan.Zero;

                // The whole text is read to check for the "Segment_List_Start" marker. The .smi
                // branch below reads the lines with a detected encoding, while the other formats
                // use the default reader.
                string allText = File.ReadAllText(ssFilePath);
                string[] lines;
                if (ssFilePath.EndsWith(".smi", StringComparison.OrdinalIgnoreCase) == true)
                {
                    lines = File.ReadAllLines(ssFilePath, host.TextEncodingToFindOut(ssFilePath));
                }
                else
                {
                    lines = File.ReadAllLines(ssFilePath);
                }

                long fileSize = GetFileSize(ssFilePath);

                // SegCountAddedTemp is held at int.MaxValue during parsing and set back to 0
                // before thumbnails are made and again in the finally block.
                host.SegCountAddedTemp = int.MaxValue;
                // The progress dialog is opened early only if thumbnails would be made and no
                // dialog is already showing. The file must also be large: at least 10000 lines or
                // more than 512000 bytes.
                if (IfWasSetToMakeSegThumb(0) && progressDialogController == null && (lines.Length >= 10000 || fileSize > 512000))
                {
                    ifProgressDialogOpened = "yy";
                    await MeDialogFFmpegShow(dialogSettingTextFont20);
                }

                if (ssFilePath.EndsWith(".smi", StringComparison.OrdinalIgnoreCase) == true)
                {
                    importedCount = SmiImportVoid("Seg", lines);
                }
                else if (ssFilePath.EndsWith(".srt", StringComparison.OrdinalIgnoreCase) == true && allText.Contains("Segment_List_Start") == false)
                {
                    importedCount = SrtImportVoid("SegSrt", lines);
                }
                else if (ssFilePath.EndsWith(".vtt", StringComparison.OrdinalIgnoreCase) == true)
                {
                    importedCount = SrtImportVoid("SegVtt", lines);
                }
                else if (ssFilePath.EndsWith(".ass", StringComparison.OrdinalIgnoreCase) == true)
                {
                    importedCount = AssImportVoid("SegAss", lines);
                }
                else if (ssFilePath.EndsWith(".ssa", StringComparison.OrdinalIgnoreCase) == true)
                {
                    importedCount = AssImportVoid("SegSsa", lines);
                }
                else
                {
                    int iiSegTabMax = 0;
                    int iiSegTab1 = 0, iiSegTab3 = 0, iiSegTab4 = 0;
                    int iiSegTabB = 0, iiSegAsp1 = 0, iiSegAsp2 = 0, iiSegAin1Tab3 = 0, iiSegTabAin1 = 0, iiSegTabTabTab = 0;
                    int iConvert = 0, iiTitle = 0;

                    TimeSpan dConvertA1 = TimeSpan.Zero, dConvertB1 = TimeSpan.Zero;
                    string isM3UFormat = "";
                    // First probe: among lines with index up to 10 (blank ones included), lines
                    // split on double spaces into more than two parts are counted. The probe also
                    // counts how many of those have TimeSpans in fields 1 and 2.
                    for (int i = 0, n = lines.Length; i < n; i++)
                    {
                        line = lines[i];
                        if (i > 10)
                            break;
                        if (string.IsNullOrWhiteSpace(line) == true)
                            continue;
                        string[] saLine = line.Split("  ");
                        if (saLine.Length > 2)
                        {
                            iiTitle++;
                            bConvert = TimeSpan.TryParse(saLine[1], out dConvertA1);
                            eConvert = TimeSpan.TryParse(saLine[2], out dConvertB1);
                            if (bConvert == true && eConvert == true)
                                iConvert++;
                        }
                    }
                    // When more than 60% of the probed lines parse, iConvert is set to 77 to
                    // choose the double-space layout. For example, 4 of 5 lines parsing gives 0.8
                    // and selects it; 3 of 5 gives exactly 0.6 and does not.
                    if (iiTitle > 0 && (double)iConvert / iiTitle > 0.6)
                        iConvert = 77;
                    // The counter and temporaries are reset so later probes can reuse them.
                    iiTitle = 0;
                    dConvertA1 = TimeSpan.Zero;
                    dConvertB1 = TimeSpan.Zero;

                    if (iConvert != 77)
                    {
                        double iiTimeSpanCount = 0, iiChapterCount = 0;
                        // Second probe: this counts lines with three or more tab fields and how
                        // many of them start with an integer. It stops after more than 10 such
                        // lines, or after more than 10 non-blank lines in total.
                        for (int i = 0, n = lines.Length; i < n; i++)
                        {
                            line = lines[i];
                            if (string.IsNullOrWhiteSpace(line) == true)
                                continue;
                            if (iiSegTabMax > 10)
                                break;
                            // The M3U-style marker check runs only until the second tab line has
                            // been counted; a header comment containing "#", "Cut from" and "Cut
                            // to" marks the file.
                            if (iiSegTabMax == 0 || iiSegTabMax == 1)
                            {
                                if (line.Contains("#") == true && line.Contains("Cut from") == true && line.Contains("Cut to") == true)
                                    isM3UFormat = "yy";
                            }
                            string[] saLine = line.Split('\t');
                            iiTimeSpanCount++;
                            if (saLine.Length <= 2)
                            {
                                string[] space0Split = line.Split(':');
                                string[] spaceTokens = line.Split(' ');
                                // A line without enough tabs counts as a chapter line when its
                                // text before the first colon is an integer and its first two
                                // space tokens are not a valid time pair. "0:00 Intro" counts
                                // because "Intro" has no colon; "0:00 1:00" does not.
                                if (space0Split.Length >= 2 && int.TryParse(space0Split[0], out int m3uCheck) == true
                                    && (spaceTokens.Length < 2 || spaceTokens[1].Contains(':') == false || SegImportSimpleFileVoidA(spaceTokens[0], spaceTokens[1]).Count < 2))
                                    iiChapterCount++;
                                if (iiTimeSpanCount > 10)
                                    break;
                                continue;
                            }
                            iiSegTabMax++;
                            if (int.TryParse(saLine[0], out int m) == true)
                                iiSegTabTabTab++;
                        }
                        // At least 70% chapter lines sends the whole text to the chapter importer
                        // and returns; the finally block still resets the undo flag and the
                        // dialog. If every line is blank the ratio is NaN and the test is false.
                        if (iiChapterCount / iiTimeSpanCount >= 0.7)
                        {
                            host.YouTubeChapterImportVoid("", File.ReadAllText(ssFilePath), "Segment");
                            return;
                        }

                        // Third probe: for up to 11 lines that split on single spaces into more
                        // than two tokens, this counts how often token 0 and token 1 are integers.
                        for (int i = 0, n = lines.Length; i < n; i++)
                        {
                            line = lines[i];
                            if (string.IsNullOrWhiteSpace(line) == true)
                                continue;
                            if (iiTitle > 10)
                                break;
                            string[] saLine0_1 = line.Split(" ");
                            if (saLine0_1.Length > 2)
                            {
                                iiTitle++;
                                if (int.TryParse(saLine0_1[0], out int a) == true)
                                    iiSegAsp1++;
                                if (int.TryParse(saLine0_1[1], out int b) == true)
                                    iiSegAsp2++;
                            }
                        }

                        // Over 60% of tab lines starting with an integer means column 0 is an
                        // index rather than a time.
                        string isFormatSai1 = "";
                        if (iiSegTabMax > 0 && (double)iiSegTabTabTab / iiSegTabMax > 0.6)
                            isFormatSai1 = "yy";

                        string isSaiAspruFile = "";
                        string isSaiAspruFileB = "";
                        // The two flags mark space-separated files whose first token, or second
                        // token, is mostly an integer.
                        if (iiTitle > 0 && (double)iiSegAsp1 / iiTitle > 0.6)
                            isSaiAspruFile = "yy";
                        if (iiTitle > 0 && (double)iiSegAsp2 / iiTitle > 0.6)
                            isSaiAspruFileB = "yy";

                        int iiChkTheMostFormat = 0;

                        // Layout vote over up to 11 non-blank lines. Each line adds to at most one
                        // count according to which columns hold a valid time pair, and the index
                        // flags decide which candidates are allowed.
                        for (int m = 0, n = lines.Length; m < n; m++)
                        {
                            line = lines[m];
                            if (string.IsNullOrWhiteSpace(line) == true)
                                continue;
                            if (iiChkTheMostFormat > 10)
                                break;
                            iiChkTheMostFormat++;
                            string[] saLine = line.Split("\t");
                            // Tab line with times in fields 0 and 1 counts for Tab1, but only when
                            // column 0 is not mainly integers.
                            if (saLine.Length >= 2 && isFormatSai1 == "" && SegImportSimpleFileVoidA(saLine[0].Trim(), saLine[1].Trim()).Count >= 2)
                            {
                                iiSegTab1++;
                            }
                            else if (saLine.Length >= 3 && SegImportSimpleFileVoidA(saLine[1].Trim(), saLine[2].Trim()).Count >= 2)
                            {
                                bool table2Conv1OK = double.TryParse(saLine[1].Trim(), out var table2Conv1A);
                                bool table2Conv1OK2 = double.TryParse(saLine[2].Trim(), out var table2Conv1B);
                                if (isM3UFormat == "yy" && table2Conv1OK == false && table2Conv1OK2 == false)
                                    iiSegTabB++;
                                else
                                    iiSegTab3++;
                            }
                            else
                            {
                                // Space-separated candidates are tried next. A line whose second
                                // token contains a tab is not counted.
                                string[] saLine1 = line.Split(" ");
                                if (saLine1.Length > 1)
                                {
                                    string saLine0_1 = saLine1[1];
                                    if (saLine0_1.Contains("\t") == false)
                                    {
                                        // Times in tokens 0 and 1 count for Tab4, but only when
                                        // neither index flag is set.
                                        if (saLine1.Length >= 2
                                            && isSaiAspruFile == ""
                                            && isSaiAspruFileB == ""
                                            && SegImportSimpleFileVoidA(saLine1[0], saLine0_1).Count >= 2)
                                            iiSegTab4++;
                                        else
                                        {
                                            // Times in tokens 1 and 2 count for Ain1Tab3 when
                                            // token 1 is not mainly an integer; a tab in token 2
                                            // skips the line.
                                            if (saLine1.Length >= 3 && isSaiAspruFileB == "")
                                            {
                                                var saLine1_2 = saLine1[2];
                                                if (saLine1_2.Contains("\t"))
                                                    continue;
                                                if (SegImportSimpleFileVoidA(saLine0_1, saLine1_2).Count >= 2)
                                                    iiSegAin1Tab3++;
                                            }
                                            // Times in tokens 2 and 3 count for TabAin1 when token
                                            // 1 is mainly an integer.
                                            if (saLine1.Length >= 4 && isSaiAspruFileB == "yy")
                                            {
                                                var saLine2 = saLine1[2];
                                                var saLine3 = saLine1[3];
                                                if (saLine2.Contains("\t") == false && saLine3.Contains("\t") == false && SegImportSimpleFileVoidA(saLine2, saLine3).Count >= 2)
                                                    iiSegTabAin1++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The winning layout is the largest count. In the double-space case every
                    // count is still 0. Ties go to whichever layout the checks below test first.
                    iiSegTabMax = Enumerable.Max(new int[] { iiSegTab1, iiSegTab3, iiSegTab4, iiSegAin1Tab3, iiSegTabAin1, iiSegTabB });
                    for (int m = 0, n = lines.Length; m < n; m++)
                    {
                        line = lines[m];
                        if (string.IsNullOrWhiteSpace(line) == true)
                            continue;

                        // Double-space layout: times come from fields 1 and 2, and the title is
                        // the rest of the line after the first three fields. "1  00:00:05
                        // 00:00:10  Intro" gives the title "Intro".
                        if (iConvert == 77)
                        {
                            string[] sorCha = line.Split("  ");
                            if (sorCha.Length <= 2)
                                continue;

                            dConvertA1 = TimeSpan.Zero;
                            dConvertB1 = TimeSpan.Zero;
                            bConvert = TimeSpan.TryParse(sorCha[1], out dConvertA1);
                            eConvert = TimeSpan.TryParse(sorCha[2], out dConvertB1);
                            if (bConvert == false || eConvert == false)
                                continue;

                            string title = "";
                            if (sorCha.Length >= 4)
                                title = line.Replace($"{sorCha[0]}  {sorCha[1]}  {sorCha[2]}  ", "");
                            SegmentAddVoid(dConvertA1, dConvertB1, title, true);
                            importedCount++;
                            continue;
                        }

                        // Sniffed layouts are used only when they won with at least two lines and
                        // the winner is not TabB. Otherwise parsing falls to the native tab format
                        // below.
                        if (iiSegTabMax != iiSegTabB && iiSegTabMax >= 2)
                        {
                            string title = "";
                            dConvertA1 = TimeSpan.Zero;
                            dConvertB1 = TimeSpan.Zero;
                            // Tab1 takes the title from field 2 and Tab3 takes it from field 3.
                            if (iiSegTabMax == iiSegTab1)
                            {
                                string[] saLine0 = line.Split('\t');
                                if (saLine0.Length < 2)
                                    continue;
                                var timeFrom = SegImportSimpleFileVoidA(saLine0[0].Trim(), saLine0[1].Trim());
                                if (timeFrom.Count < 2)
                                    continue;
                                dConvertA1 = timeFrom[0];
                                dConvertB1 = timeFrom[1];
                                if (saLine0.Length >= 3)
                                    title = saLine0[2];
                            }
                            else if (iiSegTabMax == iiSegTab3)
                            {
                                string[] saLine0 = line.Split('\t');
                                if (saLine0.Length < 3)
                                    continue;
                                var timeFrom = SegImportSimpleFileVoidA(saLine0[1].Trim(), saLine0[2].Trim());
                                if (timeFrom.Count < 2)
                                    continue;
                                dConvertA1 = timeFrom[0];
                                dConvertB1 = timeFrom[1];
                                if (saLine0.Length >= 4)
                                    title = saLine0[3];
                            }
                            else if (iiSegTabMax == iiSegTab4)
                            {
                                // Tab4 builds the title by deleting the two time tokens from the
                                // line. Replace removes every occurrence of each token, so "0:05
                                // 0:10 Intro" gives "Intro".
                                string[] saLine0 = line.Split(" ");
                                if (saLine0.Length < 2)
                                    continue;
                                var timeFrom = SegImportSimpleFileVoidA(saLine0[0], saLine0[1]);
                                if (timeFrom.Count < 2)
                                    continue;
                                dConvertA1 = timeFrom[0];
                                dConvertB1 = timeFrom[1];
                                if (saLine0.Length >= 3)
                                {
                                    title = line;
                                    if (string.IsNullOrWhiteSpace(saLine0[0]) == false)
                                        title = title.Replace(saLine0[0], "");
                                    if (string.IsNullOrWhiteSpace(saLine0[1]) == false)
                                        title = title.Replace(saLine0[1], "");
                                    title = title.TrimStart();
                                }
                            }
                            else if (iiSegTabMax == iiSegAin1Tab3)
                            {
                                // Ain1Tab3 deletes the index token and both time tokens from the
                                // line to leave the title.
                                string[] saLine0 = line.Split(" ");
                                if (saLine0.Length < 3)
                                    continue;
                                var timeFrom = SegImportSimpleFileVoidA(saLine0[1], saLine0[2]);
                                if (timeFrom.Count < 2)
                                    continue;
                                dConvertA1 = timeFrom[0];
                                dConvertB1 = timeFrom[1];
                                if (saLine0.Length >= 4)
                                {
                                    title = line;
                                    if (string.IsNullOrWhiteSpace(saLine0[1]) == false)
                                        title = title.Replace(saLine0[1], "");
                                    if (string.IsNullOrWhiteSpace(saLine0[2]) == false)
                                        title = title.Replace(saLine0[2], "");
                                    if (string.IsNullOrWhiteSpace(saLine0[0]) == false)
                                        title = title.Replace(saLine0[0], "");
                                    title = title.TrimStart();
                                }
                            }
                            else if (iiSegTabMax == iiSegTabAin1)
                            {
                                // TabAin1 keeps the text from the first occurrence of the end-time
                                // token, then deletes that token and trims, leaving the words
                                // after it as the title.
                                string[] saLine0 = line.Split(" ");
                                if (saLine0.Length < 4)
                                    continue;
                                var timeFrom = SegImportSimpleFileVoidA(saLine0[2], saLine0[3]);
                                if (timeFrom.Count < 2)
                                    continue;
                                dConvertA1 = timeFrom[0];
                                dConvertB1 = timeFrom[1];
                                if (saLine0.Length >= 5)
                                {
                                    int xi = line.IndexOf(saLine0[3]);
                                    if (xi >= 0)
                                        title = line.Substring(xi);
                                    if (string.IsNullOrWhiteSpace(saLine0[3]) == false)
                                        title = title.Replace(saLine0[3], "");
                                    title = title.TrimStart();
                                }
                            }
                            else if (iiSegTabMax != iiSegTabB)
                                continue;

                            SegmentAddVoid(dConvertA1, dConvertB1, title, true);
                            importedCount++;
                            continue;
                        }

                        // Native list format: lines starting with "  .." are skipped, and "
                        // Bookmark" ends segment parsing because the rest of the file belongs to
                        // bookmarks.
                        if (line.StartsWith("  .."))
                            continue;
                        if (line.StartsWith("  Bookmark"))
                            break;

                        string[] saLine = line.Split('\t');
                        // Lines with too few fields, lines starting with "#" or "  #", and lines
                        // with blank cut times are skipped without being reported.
                        if (saLine.Length <= iiSegCutFrom + 1
                            || line.StartsWith("#")
                            || line.StartsWith("  #")
                            || string.IsNullOrWhiteSpace(saLine[iiSegCutFrom])
                            || string.IsNullOrWhiteSpace(saLine[iiSegCutFrom + 1]))
                            continue;

                        bConvert = TimeSpan.TryParse(saLine[iiSegCutFrom], out dBeginning);
                        eConvert = TimeSpan.TryParse(saLine[iiSegCutFrom + 1], out dEnding);
                        // Unparseable or negative times are collected in sbaa and counted. That
                        // text is cleared later without being shown.
                        if (bConvert == false || eConvert == false || dBeginning < TimeSpan.Zero || dEnding < TimeSpan.Zero)
                        {
                            sbaa.Append($"{Environment.NewLine}{saLine[0]}\t{saLine[iiSegCutFrom]}\t{saLine[iiSegCutFrom + 1]}");
                            inform11++;
                            continue;
                        }

                        bool addCheck = true;
                        // The check flag is applied only when column 4 is literally "true" or
                        // "false" in any letter case; anything else keeps the default true.
                        if (saLine.Length >= iiSegCheck + 1 && string.IsNullOrWhiteSpace(saLine[iiSegCheck]) == false
                            && (string.Equals(saLine[iiSegCheck], "true", StringComparison.OrdinalIgnoreCase)
                            || (string.Equals(saLine[iiSegCheck], "false", StringComparison.OrdinalIgnoreCase))))
                        {
                            if (bool.TryParse(saLine[iiSegCheck], out bool iiadCh))
                                addCheck = iiadCh;
                        }

                        // Every optional field is reset for each line, so values from a previous
                        // line never carry over.
                        comment = ""; duration = "00:00:00"; kind = ""; color = ""; path = ""; dYouTube = TimeSpan.Zero;
                        width = 0; bitDep = 0; quality = 0;

                        if (saLine.Length >= 6)
                            comment = saLine[5];
                        if (saLine.Length >= 7)
                            duration = saLine[6];
                        // Extended fields are read only when the line reaches the path column.
                        if (saLine.Length >= iiSegPath + 1)
                        {
                            //check validity with the path
                            path = saLine[iiSegPath];
                            path = path.Trim();
                            // A path without "/" or one containing a space must name an existing
                            // file, otherwise the line is reported in sbb and skipped. A path with
                            // "/" and no space skips the existence check.
                            if (path.Contains("/") == false || path.Contains(" ") == true)
                            {
                                if (string.IsNullOrWhiteSpace(path) || File.Exists(path) == false)
                                {
                                    sbb.Append($"{Environment.NewLine}{saLine[0]}\t{path}");
                                    inform22++;
                                    continue;
                                }
                            }
                            kind = saLine[iiSegKind];
                            color = saLine[iiSegKind + 1];
                            // Failed parses leave zero, and the clamps below turn negative values
                            // into zero.
                            TimeSpan.TryParse(saLine[10], out dYouTube);
                            int.TryParse(saLine[iiSegWidth], out width);
                            int.TryParse(saLine[iiSegWidth + 1], out bitDep);
                            int.TryParse(saLine[iiSegWidth + 2], out quality);
                            if (dYouTube < TimeSpan.Zero)
                                dYouTube = TimeSpan.Zero;
                            if (width < 0)
                                width = 0;
                            if (bitDep < 0)
                                bitDep = 0;
                            if (quality < 0)
                                quality = 0;
                        }
                        TimeSpan dConvert3 = TimeSpan.Zero;
                        // Column 19 holds a further TimeSpan. It is used only when present and
                        // parseable, otherwise zero.
                        if (saLine.Length >= iiSegPath + 3 && TimeSpan.TryParse(saLine[iiSegPath + 2], out var dConvert333))
                            dConvert3 = dConvert333;

                        SegmentAddVoidVar3(dBeginning, dEnding, addCheck, comment, duration, dYouTube, kind, color, dConvert3, width, bitDep, quality, path);
                        importedCount++;
                    }
                }

                if (sbaa.ToString() != "")
                    sbaa.Clear();
                // Missing-file lines are reported with their count. If nothing at all was imported
                // the method stops after that message, without a second failure message.
                if (sbb.ToString() != "")
                {
                    MessageBoxMaOKAndClip($"Unable to import {inform22} segments because Windows cannot find the following files ::{Environment.NewLine}{sbb.ToString()}", "Import Segment Main Content , File not exist");
                    sbb.Clear();
                    if (importedCount == 0)
                        return;
                }
                if (importedCount == 0)
                {
                    if (fromWhere != "Quick")
                        MessageBoxMaOKOnly("Failed to import . Something is wrong .", "Import Segment Main Content , No segment imported");
                    return;
                }

                // Thumbnails are made only for the last importedCount items, which assumes the
                // import appended the new segments at the end of the list.
                host.SegCountAddedTemp = 0;
                if (IfWasSetToMakeSegThumb(importedCount) == true)
                {
                    int iRunFinished = 0;
                    // A progress dialog is opened at this point only for 20 or more imports, and
                    // only when neither this call nor anything else already has one open.
                    if (importedCount >= 20 && ifProgressDialogOpened == "" && progressDialogController == null)
                    {
                        ifProgressDialogOpened = "yy";
                        await MeDialogFFmpegShow(dialogSettingTextFont20);
                    }
                    for (int ii = ProjectSegmentList.Count - importedCount; ii < ProjectSegmentList.Count; ii++)
                    {
                        // A cancel request stops thumbnail work and clears the flag, so the next
                        // run starts uncancelled.
                        if (ProgressIfCanceledProbe == "yy")
                        {
                            ProgressIfCanceledProbe = "";
                            break;
                        }
                        if (ProjectSegmentList[ii].Thumbnail == null)
                        {
                            await ProjectSegmentList[ii].UpdateThumbnailBB();
                            if (ifProgressDialogOpened == "yy")
                            {
                                // Progress text is updated after every fifth thumbnail: 10 of 40
                                // shows "25 %". The empty idle-priority dispatch is waited on so
                                // the new message can render before the loop continues.
                                Math.DivRem(++iRunFinished, 5, out var iRemain);
                                if (iRemain == 0)
                                {
                                    progressDialogController.SetMessage($"{Math.Round((decimal)iRunFinished / importedCount * 100)} %");
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {}), System.Windows.Threading.DispatcherPriority.ApplicationIdle).Wait();
                                }
                            }
                        }
                    }
                }
                // Auto-selection happens only when the list now holds exactly one segment. The
                // flag is set first for the selection handler.
                this.SelectedSegReturnImmediately = "yy";
                if (ProjectSegmentList.Count == 1)
                    this.SelectedSegment = ProjectSegmentList[0];

                SegBulkCommonVoid();

            }
            catch (Exception ex)
            {
                host.CatchVoidEx("\n\n" + ex.ToString(), "Catch, Import Segment Main Content");
            }
            finally
            {
                host.UndoNotToAdd = "";
                host.SegCountAddedTemp = 0;
                if (ifProgressDialogOpened == "yy")
                    await MeDialogFFmpegHide(host);
            }
        } // Main - Import Segment Content
    }
}
