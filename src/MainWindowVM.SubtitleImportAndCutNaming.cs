/*
 * Turns SRT, SMI and ASS subtitle lines into timed text entries and sends each one to a sink
 * chosen by the fromWhere string: SegmentAddVoid for segments, host.BookmarkSliderVoid for
 * bookmarks, or the paired MergeSegListDur and MergeSegListComm lists for "SrtBulk". Each importer
 * returns how many entries it counted, and a "break" reply from the bookmark sink ends its line
 * loop. The cut helpers open the progress dialog, check the ticked segments and record the usable
 * ones in ListForCutSegIndex and ListForCutFilePath, and signal the caller through
 * CheckIfReturnAtVoid. Further helpers fill file-naming fields from a segment or a source file and
 * assemble output file names from the audio-only, video-only, crop, speed, merge, separator and
 * save-folder settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelvaTro
{
    internal sealed partial class MainWindowVM : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Reads SRT as a small state machine: ssWritingMode is "yy" while text is gathered after a
        /// timing line that parsed, and "" otherwise. An entry is emitted when the next "--&gt;"
        /// line arrives or, for the last one, after the loop. Text lines are joined with "  //  ".
        /// A line that parses as an integer is held back and appended only if another text line
        /// follows, so the cue number before the next timing line is left out. Example: "Hello",
        /// "World", "", "2", then a timing line give "Hello  //  World".
        /// </summary>
        public int SrtImportVoid(string fromWhere, string[] lines)
        {
            int RT = 0; string ssLine = ""; string ssOutLine = ""; string ssWritingMode = ""; bool ifStartTime = false, ifEndTime = false;
            System.TimeSpan StartTime = System.TimeSpan.Zero, EndTime = System.TimeSpan.Zero;
            // ssBookmarkColor holds the last integer-only text line and ssTitleAdded is true while
            // that number waits to be appended; ssBookmarkTitle only marks whether this entry has
            // taken its first text line yet.
            string ssBookmarkTitle = ""; int ssBookmarkColor = -1; bool ssTitleAdded = false;
            for (int i = 0; i < lines.Length; i++)
            {
                ssLine = lines[i];
                if (string.IsNullOrWhiteSpace(ssLine) == false || ssWritingMode != "") //if string.IsNullOrWhiteSpace(ssLine) == true, it can be "End of segment"
                {
                    // A timing line first flushes the entry being gathered, then starts a new one;
                    // if either time fails to parse, ssWritingMode stays "", so the text lines
                    // after it are ignored until the next valid timing line.
                    if (ssLine.Contains("-->"))
                    {
                        if (ssWritingMode == "yy")//if ssLine contains "-->", it's the start of entire script, or it's the boundary between lines .
                        {
                            if (fromWhere.StartsWith("Seg"))
                            {
                                SegmentAddVoid(StartTime, EndTime, ssOutLine, true);
                            }
                            else if (fromWhere.StartsWith("Book"))
                            {
                                if (host.BookmarkSliderVoid(StartTime.TotalSeconds, "", ssOutLine, "nn", -1, "") == "break")
                                {
                                    break;
                                }
                            }
                            else if (fromWhere == "SrtBulk")
                            {
                                MergeSegListDur.Add(StartTime);
                                MergeSegListComm.Add(ssOutLine);
                            }
                            RT++;
                            // Resetting ssBookmarkTitle to "" makes the next text line start a
                            // fresh ssOutLine instead of being appended to the old one.
                            ssWritingMode = ""; ssBookmarkTitle = ""; ssTitleAdded = false; ssOutLine = "";
                        }
                        string[] BeginAndEnd = ssLine.Split("-->");
                        // Commas become dots so "00:00:03,500" reads as "00:00:03.500", which
                        // TimeSpan.TryParse accepts; anything after a space, such as position
                        // settings following the end time, is cut off.
                        string TempEndTime = BeginAndEnd[1].Trim().Replace(",", ".");
                        if (TempEndTime.Contains(" "))
                        {
                            TempEndTime = TempEndTime.Split(" ")[0];
                        }
                        ifStartTime = System.TimeSpan.TryParse(BeginAndEnd[0].Trim().Replace(",", "."), out StartTime);
                        ifEndTime = System.TimeSpan.TryParse(TempEndTime, out EndTime);
                        if (ifStartTime)
                        {
                            if (ifEndTime)
                            {
                                ssWritingMode = "yy";
                            }
                        }
                    }
                    else if (ssWritingMode == "yy")
                    {
                        // A "Bookmark_List_Start()" line ends the gathering without emitting; the
                        // text gathered so far is lost when the next cue's first line overwrites
                        // ssOutLine.
                        if (ssLine.Contains("Bookmark_List_Start()"))
                        {
                            ssWritingMode = ""; ssBookmarkTitle = ""; ssTitleAdded = false;
                        }
                        else
                        {
                            ssLine = ssLine.Trim();
                            // Bold, italic, underline and closing font tags are removed wherever
                            // they appear; opening font tags are handled below only when they
                            // start the line.
                            ssLine = ssLine.Replace("</font>", "").Replace("<b>", "").Replace("</b>", "").Replace("<i>", "").Replace("</i>", "").Replace("<u>", "").Replace("</u>", "");
                            // Each opening font tag at the start is cut from its start to the
                            // first ">", so "<font color=x><font face=y>Hi" becomes "Hi".
                            while (ssLine.StartsWith("<font") && ssLine.Contains(">"))
                            {
                                string[] aa = ssLine.Split(">");
                                if (aa.Length >= 2)
                                {
                                    ssLine = ssLine.Replace(aa[0] + ">", "");
                                }
                            }
                            // Removes six characters from the first "{\an", the length of an
                            // alignment tag such as "{\an8}".
                            if (ssLine.Contains("{\\an"))
                            {
                                int ii = ssLine.IndexOf("{\\an");
                                if (ii >= 0)
                                {
                                    ssLine = ssLine.Remove(ii, 6);
                                }
                            }
                            // While ssBookmarkTitle is "", no text line has been taken for this
                            // entry, so the first line, even a blank one, becomes ssOutLine.
                            if (ssBookmarkTitle == "")
                            {
                                ssBookmarkTitle = "nn";
                                ssOutLine = ssLine.Trim();
                            }
                            else if (string.IsNullOrWhiteSpace(ssLine) == false)
                            {
                                if (ssTitleAdded)
                                {
                                    ssOutLine = ssOutLine + "  //  " + ssBookmarkColor;//if this is the second line
                                    ssTitleAdded = false;
                                }
                                // Example: after "Hello", a line "3" sets ssBookmarkColor to 3 and
                                // ssTitleAdded; a further line "Note" first appends "  //  3"
                                // above and then "  //  Note", giving "Hello  //  3  //  Note".
                                ssTitleAdded = int.TryParse(ssLine.Trim(), out ssBookmarkColor);
                                if (ssTitleAdded == false)
                                {
                                    ssOutLine = ssOutLine + "  //  " + ssLine.Trim();
                                }
                            }
                        }
                    }
                }
            }
            // The last entry has no following timing line, so it is flushed here; RT is counted
            // even when fromWhere matches no sink.
            if (ssWritingMode == "yy")
            {
                RT++;
                if (fromWhere.StartsWith("Seg"))
                {
                    SegmentAddVoid(StartTime, EndTime, ssOutLine, true);
                }
                else if (fromWhere.StartsWith("Book"))
                {
                    host.BookmarkSliderVoid(StartTime.TotalSeconds, "", ssOutLine, "nn", -1, "");
                }
                else if (fromWhere == "SrtBulk")
                {
                    MergeSegListDur.Add(StartTime);
                    MergeSegListComm.Add(ssOutLine);
                }
            }
            return RT;
        }
        /// <summary>
        /// Cleans one SMI line: removes closing font and bold tags in any case, turns "&lt;br&gt;"
        /// into "  //  ", then keeps only the text between each "&gt;" and the next "&lt;".
        /// Example: "&lt;P Class=KRCC&gt;Hi&lt;br&gt;there" gives "Hi  //  there". A line without
        /// "&gt;" is kept whole.
        /// </summary>
        string ImportSmiCommentVoidA(string ssLine)
        {
            string ssGetComment = ssLine.Replace("</font>", "", System.StringComparison.OrdinalIgnoreCase);
            ssGetComment = ssGetComment.Replace("<b>", "", System.StringComparison.OrdinalIgnoreCase);
            ssGetComment = ssGetComment.Replace("</b>", "", System.StringComparison.OrdinalIgnoreCase);
            ssGetComment = ssGetComment.Replace("<br>", "  //  ", System.StringComparison.OrdinalIgnoreCase);
            string[] LineTest = ssGetComment.Split(">");
            if (LineTest.Length >= 2)
            {
                ssGetComment = "";
                for (int i = 1; i < LineTest.Length; i++)
                {
                    string[] temp = LineTest[i].Split("<");
                    ssGetComment = ssGetComment + temp[0];
                }
            }
            // A trailing "  //  " is not trimmed, so SmiImportVoid can see that the next line
            // continues after a break without adding a second separator.
            if (ssGetComment.EndsWith("  //  ") == false)
            {
                ssGetComment = ssGetComment.Trim();
            }
            return ssGetComment;
        }
        /// <summary>
        /// Reads SAMI: lines before the first "SYNC Start" are skipped, each timed sync closes the
        /// previous caption and opens a new one at its start, and plain lines extend the current
        /// caption. Only the exact fromWhere values "Seg", "Book" and "SrtBulk" reach a sink,
        /// unlike the prefix tests of the SRT and ASS importers.
        /// </summary>
        public int SmiImportVoid(string fromWhere, string[] lines)
        {
            int RT = 0; bool IfItContainEndTime = false; string ssLine = ""; 
            // ExpectedStartTime and ActualEndTime hold sync times in milliseconds;
            // IfItContainEndTime records that an "&nbsp;" sync has set an explicit end.
            double StartTime = -1; int ExpectedStartTime = 0, ActualEndTime = 0; string ssOutLine = "", WMode = "", ssLine2 = "";
            for (int i = 0; i < lines.Length; i++)
            {
                // Tests the line read in the previous pass, so the line holding "</BODY>" is still
                // processed before the loop stops.
                if (ssLine.Contains("</BODY>", System.StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                ssLine = lines[i];
                if (string.IsNullOrWhiteSpace(ssLine))
                {
                    continue;
                }
                if (WMode == "")
                {
                    if (ssLine.Contains("SYNC Start", System.StringComparison.OrdinalIgnoreCase) == false)
                    {
                        continue;
                    }
                    WMode = "yy";
                }
                if (ssLine.Contains("<SYNC Start", System.StringComparison.OrdinalIgnoreCase))
                {
                    // aaa[0] is the text before the first ">", e.g. "<SYNC Start=1000" from "<SYNC
                    // Start=1000><P Class=KRCC>Hi", which leaves "1000" once the prefix is
                    // removed.
                    string[] aaa = ssLine.Split(">");
                    // A sync whose text is "&nbsp;" marks where the previous caption ends. Its
                    // time is stored as the explicit end time and it starts no new entry.
                    if (ssLine.Contains("&nbsp;", System.StringComparison.OrdinalIgnoreCase))
                    {
                        IfItContainEndTime = int.TryParse(aaa[0].Trim().Replace("<SYNC Start=", "", System.StringComparison.OrdinalIgnoreCase), out ActualEndTime);
                    }
                    else
                    {
                        // Only a sync whose start parses closes the previous caption; when the
                        // parse fails the current caption stays open and only the text after
                        // "KRCC>" is read.
                        if (int.TryParse(aaa[0].Trim().Replace("<SYNC Start=", "", System.StringComparison.OrdinalIgnoreCase), out ExpectedStartTime))
                        {
                            // StartTime is -1 until the first timed sync, so nothing is emitted
                            // before the first caption. Captions whose text begins with "&nbsp;"
                            // are skipped.
                            if (StartTime >= 0 && ssOutLine.StartsWith("&nbsp;", System.StringComparison.OrdinalIgnoreCase) == false)
                            {
                                if (fromWhere == "Seg")
                                {
                                    // Without an explicit "&nbsp;" end, the segment runs until the
                                    // next caption starts. For example, syncs at 1000 and 4000
                                    // give a 1000–4000 ms segment.
                                    if (IfItContainEndTime == false)
                                    {
                                        ActualEndTime = ExpectedStartTime;
                                    }
                                    SegmentAddVoid(System.TimeSpan.FromMilliseconds(StartTime), System.TimeSpan.FromMilliseconds(ActualEndTime), ssOutLine, true);
                                }
                                else if (fromWhere == "Book")
                                {
                                    // Bookmark positions are in seconds, so the millisecond start
                                    // is divided by 1000.
                                    if (host.BookmarkSliderVoid(StartTime / 1000, "", ssOutLine, "nn", -1, "") == "break")
                                    {
                                        break;
                                    }
                                }
                                else if (fromWhere == "SrtBulk")
                                {
                                    MergeSegListDur.Add(System.TimeSpan.FromMilliseconds(StartTime));
                                    MergeSegListComm.Add(ssOutLine);
                                }
                                RT++;
                                // The explicit end is cleared only after an emit, so an "&nbsp;"
                                // time applies to the caption just before it.
                                IfItContainEndTime = false;
                            }
                            StartTime = ExpectedStartTime;
                            ssOutLine = "";
                        }
                        // Only text after a "KRCC>" class tag on the sync line is taken here;
                        // caption text on the lines below is gathered in the else branch.
                        string[] bbb = ssLine.Split("KRCC>");
                        if (bbb.Length >= 2)
                        {
                            if (string.IsNullOrWhiteSpace(bbb[1]) == false)
                            {
                                ssOutLine = ImportSmiCommentVoidA(bbb[1]);
                            }
                        }
                    }
                }
                else
                {
                    // Continuation lines are joined with "  //  " unless a "<br>" already put that
                    // separator at the end of the caption or the start of the new line. Example:
                    // "Hi<br>" then "there" gives "Hi  //  there" with one separator.
                    if (ssOutLine == "")
                    {
                        ssOutLine = ImportSmiCommentVoidA(ssLine);
                    }
                    else
                    {
                        ssLine2 = ImportSmiCommentVoidA(ssLine);
                        if (ssOutLine.EndsWith("  //  ") || ssLine2.StartsWith("  //  "))
                        {
                            ssOutLine += ssLine2;
                        }
                        else
                        {
                            ssOutLine = ssOutLine + "  //  " + ssLine2;
                        }
                    }
                }
            }
            // Flushes the last caption. It runs only when a timed sync was found and the text
            // does not begin with "&nbsp;".
            if (StartTime >= 0 && ssOutLine.StartsWith("&nbsp;", System.StringComparison.OrdinalIgnoreCase) == false)
            {
                RT++;
                if (fromWhere == "Seg")
                {
                    if (IfItContainEndTime == false)
                    {
                        // With no "&nbsp;" end after the last caption, it runs to
                        // host.mmkk.Length, which FromMilliseconds below reads as milliseconds.
                        ActualEndTime = (int)host.mmkk.Length;
                    }
                    SegmentAddVoid(System.TimeSpan.FromMilliseconds(StartTime), System.TimeSpan.FromMilliseconds(ActualEndTime), ssOutLine, true);
                }
                else if (fromWhere == "Book")
                {
                    host.BookmarkSliderVoid(StartTime / 1000, "", ssOutLine, "nn", -1, "");
                }
                else if (fromWhere == "SrtBulk")
                {
                    MergeSegListDur.Add(System.TimeSpan.FromMilliseconds(StartTime));
                    MergeSegListComm.Add(ssOutLine);
                }
            }
            return RT;
        }
        /// <summary>
        /// Reads ASS/SSA: the first pass finds "[Events]" and the first "Format:" line after it,
        /// and takes the comma count of that line as the field count. The second pass reads each
        /// line with at least that many comma pieces, with Start in piece 1, End in piece 2 and the
        /// text as the last field, and sends each one at once.
        /// </summary>
        public int AssImportVoid(string fromWhere, string[] lines)
        {
            int RT = 0; string ssLine = "";
            bool IfStartTest = false, IfEndTest = false; System.TimeSpan StartTime = System.TimeSpan.Zero, EndTime = System.TimeSpan.Zero;
            string[] ArrayTemp; int BlankLinesToPass = 0; int DialogueElementCount = 10;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] == "[Events]" || BlankLinesToPass != 0)
                {
                    if (lines[i] == "[Events]")
                    {
                        // BlankLinesToPass becomes the index two lines after "[Events]", where the
                        // second pass begins; it stays 0 without "[Events]", so every line is then
                        // scanned. A non-zero value also lets later lines enter this block so
                        // "Format:" can be found.
                        BlankLinesToPass = i + 2;
                    }
                    else if(lines[i].Contains("Format:"))
                    {
                        string[] QA = lines[i].Split(",");
                        for (int j = 0; j < QA.Length; j++)
                        {
                            if (QA[j].Contains("Start"))
                            {
                                break;
                            }
                        }
                        // The number of comma pieces in the Format line is the field count; 10 is
                        // kept when no Format line is found.
                        DialogueElementCount = QA.Length;
                        break;
                    }
                }
            }
            for (int i = BlankLinesToPass; i < lines.Length; i++)
            {
                ArrayTemp = lines[i].Split(",");
                if (ArrayTemp.Length >= DialogueElementCount)
                {
                    // Lines whose second and third pieces are not times, such as the Format line
                    // itself or style lines, fail here and are skipped.
                    IfStartTest = System.TimeSpan.TryParse(ArrayTemp[1].Trim(), out StartTime);
                    IfEndTest = System.TimeSpan.TryParse(ArrayTemp[2].Trim(), out EndTime);
                    if (IfStartTest)
                    {
                        if (IfEndTest)
                        {
                            string ssOutLine;
                            // More pieces than fields means the text holds commas; the lazy regex
                            // deletes the first DialogueElementCount - 1 pieces with their commas
                            // and keeps the rest whole. Example with 10 fields: a line ending
                            // "…,Effect,Hi, there" keeps "Hi, there".
                            if (ArrayTemp.Length > DialogueElementCount)
                            {
                                System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"(.*?)(,)");
                                ssOutLine = rgx.Replace(lines[i], "", DialogueElementCount - 1);
                            }
                            else
                            {
                                ssOutLine = ArrayTemp[DialogueElementCount - 1];
                            }
                            if (ssOutLine.Contains("{\\") && ssOutLine.Contains("}"))
                            {
                                // Override blocks such as "{\i1}" are deleted, and each "\N" hard
                                // break becomes a separator of two backslashes between double
                                // spaces.
                                ssOutLine = System.Text.RegularExpressions.Regex.Replace(ssOutLine, @"({\\)(.*?)(})", "");
                            }
                            ssOutLine = ssOutLine.Replace(@"\N", "  \\\\  ");
                            if (fromWhere.StartsWith("Seg"))
                            {
                                SegmentAddVoid(StartTime, EndTime, ssOutLine, true);
                            }
                            else if (fromWhere.StartsWith("Book"))
                            {
                                // A "break" reply ends the second pass at once; there is no flush
                                // after the loop in this importer.
                                if (host.BookmarkSliderVoid(StartTime.TotalSeconds, "", ssOutLine, "nn", -1, "") == "break")
                                {
                                    break;
                                }
                            }
                            else if (fromWhere == "SrtBulk")
                            {
                                MergeSegListDur.Add(StartTime);
                                MergeSegListComm.Add(ssOutLine);
                            }
                            RT++;
                            ssOutLine = "";
                        }
                    }
                }
            }
            return RT;
        }
        /// <summary>
        /// Each getter builds a new RelayCommand on every read; the lambda awaits
        /// ImportSegmentVoid1 with a fixed key, "1" to "7" here.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTempOne => new(async () => { await ImportSegmentVoid1("1"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTempTwo => new(async () => { await ImportSegmentVoid1("2"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTempThree => new(async () => { await ImportSegmentVoid1("3"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTempFour => new(async () => { await ImportSegmentVoid1("4"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTempFive => new(async () => { await ImportSegmentVoid1("5"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTempSix => new(async () => { await ImportSegmentVoid1("6"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTempSeven => new(async () => { await ImportSegmentVoid1("7"); });
        /// <summary>
        /// Same pattern with keys "m1" to "m14".
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m1 => new(async () => { await ImportSegmentVoid1("m1"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m2 => new(async () => { await ImportSegmentVoid1("m2"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m3 => new(async () => { await ImportSegmentVoid1("m3"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m4 => new(async () => { await ImportSegmentVoid1("m4"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m5 => new(async () => { await ImportSegmentVoid1("m5"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m6 => new(async () => { await ImportSegmentVoid1("m6"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m7 => new(async () => { await ImportSegmentVoid1("m7"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m8 => new(async () => { await ImportSegmentVoid1("m8"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m9 => new(async () => { await ImportSegmentVoid1("m9"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m10 => new(async () => { await ImportSegmentVoid1("m10"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m11 => new(async () => { await ImportSegmentVoid1("m11"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m12 => new(async () => { await ImportSegmentVoid1("m12"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m13 => new(async () => { await ImportSegmentVoid1("m13"); });
        public GalaSoft.MvvmLight.Command.RelayCommand ImportSegmentTemp_m14 => new(async () => { await ImportSegmentVoid1("m14"); });

        /// <summary>
        /// Opens the cancellable progress dialog for an FFmpeg run. It returns at once when
        /// progressDialogController is already set, so a second call opens no second dialog;
        /// otherwise it pauses playback, calls VlcVisibleNo, clears ProgressIfCanceledProbe, sets
        /// the taskbar progress to Normal, shows the dialog and wires Canceled to
        /// ProgressCanceledFfmpegA.
        /// </summary>
        public async Task MeDialogFFmpegShow(MahApps.Metro.Controls.Dialogs.MetroDialogSettings dialogSettings)
        {
            if (progressDialogController != null) // when progressDialogController is not null, progress is running . 
            {
                return;
            }
            if (host.mmkk.IsPlaying) // during progress, I want mediaplayer pause 
            {
                host.mmkk.SetPause(true);
            }
            VlcVisibleNo();
            ProgressIfCanceledProbe = "";
            host.TaskbarInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
            progressDialogController = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowProgressAsync(host, "Please wait", "", true, dialogSettings);
            progressDialogController.Canceled += ProgressCanceledFfmpegA;
            await Task.Delay(20);
        }
        /// <summary>
        /// Sets host.CutStartedCommon and host.UndoNotToAdd to "yy" and clears
        /// CutProgressIfCanceled before a cut. Any non-empty IfCutResultClearNo keeps the previous
        /// result lists. Pausing and calling VlcVisibleNo each happen only when their argument is
        /// "yy". An existing dialog is reused as it is, so its Canceled handler is whichever one
        /// was attached when it was opened.
        /// </summary>
        async Task CutVoidCommonAtBegin(string IfVlcHidden, string IfToMediaPause, string IfCutResultClearNo = "")
        {
            host.CutStartedCommon = "yy";
            CutProgressIfCanceled = "";
            host.UndoNotToAdd = "yy";
            if (IfCutResultClearNo == "")
            {
                CutResultListForPlayOO.Clear();
                CutResultFileListOO.Clear();
            }
            if (IfToMediaPause == "yy" && host.mmkk.IsPlaying)
            {
                host.mmkk.SetPause(true);
            }
            if (IfVlcHidden == "yy")
            {
                VlcVisibleNo();
            }
            if (progressDialogController == null)
            {
                host.TaskbarInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
                // The dialog is created non-cancellable and made cancellable right after, with
                // CutProgressDialogCanceled attached.
                progressDialogController = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowProgressAsync(host, System.Environment.NewLine, "Please wait", false, dialogSettingForCut);
                progressDialogController.SetCancelable(true);
                progressDialogController.Canceled += CutProgressDialogCanceled;
            }
        }
        /// <summary>
        /// Checks the ticked segments before a cut and leaves the outcome in CheckIfReturnAtVoid:
        /// "" to go on, "MessageShowed" when some segments failed but the user chose OK so the
        /// valid ones go on, and "yy" to stop. The work is synchronous and the returned Task is
        /// already complete.
        /// </summary>
        Task VoidCheckAllBeforeCut(string fromWhere)
        {
            CheckIfReturnAtVoid = ""; SelectedSegmentIfNullMakeNewSeg("nn"); string ssTempEx = "";
            sbaa.Clear(); //it's sbaa of VoidCheckAllBeforeCut
            int Countt = 0; string ErrorMsg = ""; ListForCutSegIndex.Clear(); ListForCutFilePath.Clear();
            List<string> CommentListWithoutSpace = new(4);
            for (int j = 0; j < ProjectSegmentList.Count; j++)
            {
                if (ProjectSegmentList[j].SegmentCheckBoxBool == false)
                {
                    continue;
                }
                // For "Cut1", ticked segments whose source file is missing are skipped silently:
                // they are neither listed nor counted as failures.
                if (fromWhere == "Cut1" && System.IO.File.Exists(ProjectSegmentList[j].SourceFile) == false)
                {
                    continue;
                }
                // Later checks overwrite ErrorMsg, so a segment reports only the last rule it
                // breaks. Example: CutFrom 5 s and CutTo 0.1 s first set the "larger" message,
                // which the "too small" check then replaces.
                if (ProjectSegmentList[j].CutFrom == ProjectSegmentList[j].CutTo)
                {
                    ErrorMsg = "The time was set wrongly . CutFrom should not be the same as CutTo .";
                }
                else if (ProjectSegmentList[j].CutFrom > ProjectSegmentList[j].CutTo)
                {
                    ErrorMsg = "The time was set wrongly . CutFrom should not be larger than CutTo .";
                }
                // Accepted range: CutFrom at least zero, CutTo at least 200 ms and at most 365
                // days. The video-only check for "Cut1" runs only when these range checks pass.
                if (ProjectSegmentList[j].CutFrom < System.TimeSpan.Zero || ProjectSegmentList[j].CutTo < System.TimeSpan.FromMilliseconds(200))
                {
                    ErrorMsg = "The value of CutFrom or CutTo is too small .";
                }
                else if (ProjectSegmentList[j].CutTo > System.TimeSpan.FromDays(365))
                {
                    ErrorMsg = "The value of CutTo is too large .";
                }
                else if (fromWhere == "Cut1")
                {
                    if (CutVideoOnlyString == "yy" || host.CropButtonCheckIfRunning == "yy")
                    {
                        // A segment is refused if its path contains "_Audio_only" or its
                        // SourceFileKind is not "Video".
                        if (ProjectSegmentList[j].SourceFile.Contains("_Audio_only") || ProjectSegmentList[j].SourceFileKind != "Video" )
                        {
                            ErrorMsg = "Only 'video' files are possible to crop or cut 'video only' .";
                        }
                    }
                }
                if (ErrorMsg != "")
                {
                    // Segment numbers in the message are one-based, and Countt counts the failed
                    // segments shown.
                    Countt++; sbaa.Append($"Segment {j + 1}\t{ErrorMsg}\n\n"); ErrorMsg = "";
                }
                else
                {
                    ListForCutSegIndex.Add(j);
                    ListForCutFilePath.Add(ProjectSegmentList[j].SourceFile);
                    CommentListWithoutSpace.Add(ProjectSegmentList[j].SegmentCommentString);
                }
            }
            ssTempEx = sbaa.ToString();
            if (ssTempEx != "")
            {
                ssTempEx = ssTempEx.TrimEnd() + System.Environment.NewLine;
                if (MessageBoxMaYesCancelO($"Failed to process the following {Countt} segments .\n\n{ssTempEx}", "Void Check All Before Cut", "OK", "Cancel") == System.Windows.MessageBoxResult.Cancel)
                {
                    CheckIfReturnAtVoid = "yy";
                }
                else
                {
                    CheckIfReturnAtVoid = "MessageShowed";
                }
                sbaa.Clear();
            }
            else if (host.ToggleMerge.IsOn && ListForCutSegIndex.Count >= 2)
            {
                if (host.MergeSegmentTypeString == "MergeByComment" && (from sl in CommentListWithoutSpace select sl).Distinct().Count() == ListForCutSegIndex.Count)
                {
                    MessageBoxMaOKOnly("Unable to merge . All comments are different from each other .", "");
                    CheckIfReturnAtVoid = "yy";
                }
                if (host.MergeSegmentTypeString == "MergeBySource" && (from sl in ListForCutFilePath select sl).Distinct().Count() == ListForCutSegIndex.Count)
                {
                    MessageBoxMaOKOnly("Unable to merge . All segments are different in source files .", "");
                    CheckIfReturnAtVoid = "yy";
                }
            }
            // With no valid segment the result is "yy", even after "MessageShowed"; the generic
            // message appears only if no earlier message set CheckIfReturnAtVoid.
            if (ListForCutSegIndex.Count <= 0)
            {
                if (CheckIfReturnAtVoid == "")
                {
                    MessageBoxMaOKOnly("Unable to proceed . Something is wrong with the segments .", "");
                }
                CheckIfReturnAtVoid = "yy";
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Copies the segment's MaxDuration, formatted by host.TimeSS_ForCut_F0, and its codec,
        /// frame width, frame height and frame rate text into the naming fields for the segment at
        /// iiSegmentIndex.
        /// </summary>
        void CutFileNameCustomizeBySegIndex(int iiSegmentIndex)
        {
            DU = host.TimeSS_ForCut_F0(ProjectSegmentList[iiSegmentIndex].MaxDuration); CN = ProjectSegmentList[iiSegmentIndex].SegmentCodecSh;
            FW = ProjectSegmentList[iiSegmentIndex].SegmentFrameWidth; FH = ProjectSegmentList[iiSegmentIndex].SegmentFrameHeight;
            FR = $"{ProjectSegmentList[iiSegmentIndex].SegmentFrameRate}";
        }
        /// <summary>
        /// The padded text "   Comment   " and blank comments both give an empty value, so they add
        /// nothing to a name.
        /// </summary>
        void CutFileNameCustomizeSegmentComment(int iiSegmentIndex)
        {
            SC = ProjectSegmentList[iiSegmentIndex].SegmentCommentString;
            if (SC == "   Comment   " || string.IsNullOrWhiteSpace(SC))
            {
                SC = "";
            }
        }
        /// <summary>
        /// Fills the file-based naming fields from sourceFilePath: the total bitrate from the
        /// Windows Shell video property, the formatted size, the creation and last-write times, and
        /// the current time. A missing file returns early and leaves the fields with their earlier
        /// values. Each date-time uses "yyyy-MM-dd__tt-hh-mm-ss", so the AM/PM designator comes
        /// before the 12-hour time.
        /// </summary>
        void CutFileNameCustomizeVariable(string sourceFilePath, int iii, string FromWhere = "ClassA")
        {
            if (System.IO.File.Exists(sourceFilePath) == false)
            {
                return;
            }
            TB = ((Microsoft.WindowsAPICodePack.Shell.ShellObject)Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(sourceFilePath)).Properties.System.Video.TotalBitrate.Value;
            FS = host.FormatByteNoZero(Convert.ToInt64(GetFileSize(sourceFilePath).ToString()));
            DateTime DeliverDT = System.IO.File.GetCreationTime(sourceFilePath);
            CDT = $"{DeliverDT:yyyy-MM-dd__tt-hh-mm-ss}"; CD = $"{DeliverDT:yyyy-MM-dd}";
            DeliverDT = System.IO.File.GetLastWriteTime(sourceFilePath);
            MDT = $"{DeliverDT:yyyy-MM-dd__tt-hh-mm-ss}"; MD = $"{DeliverDT:yyyy-MM-dd}";
            TD = $"{DateTime.Now:yyyy-MM-dd}"; TDT = $"{DateTime.Now:yyyy-MM-dd__tt-hh-mm-ss}";
        }
        /// <summary>
        /// Maps the crop box from the preview size to the probed video size. Example: preview width
        /// 640, box width 320 and X 160, with video width 1920, give w 960 and x 480. A preview
        /// size of 0 leaves the values at 0 and avoids a division by zero; results are truncated to
        /// int. "CropValue" stores width, height, x, y in CropIntArray and returns ""; "ReName"
        /// returns "x-y_width-height" only while CropPresetDefaultSizeStringForFileName is "--".
        /// </summary>
        string CropArrayAndFileRenameForDiverseFileAndNotPresetDefault(string ReNameOrCropValue)
        {
            float x2 = 0, y1 = 0, w = 0, h = 0;
            if (host.CropForBulkCutVideoWidthTemp > 0)
            {
                w = ((float)host.CropInputBoxLengthWidth.Value / (float)host.CropForBulkCutVideoWidthTemp) * host.ProbeVideoWidth;
                x2 = ((float)host.CropInputBoxStartPointX.Value / (float)host.CropForBulkCutVideoWidthTemp) * host.ProbeVideoWidth;
            }
            if (host.CropForBulkCutVideoHeightTemp > 0)
            {
                h = ((float)host.CropInputBoxLengthHeight.Value / (float)host.CropForBulkCutVideoHeightTemp) * host.ProbeVideoHeight;
                y1 = ((float)host.CropInputBoxStartPointY.Value / (float)host.CropForBulkCutVideoHeightTemp) * host.ProbeVideoHeight;
            }
            int cw = (int)w, ch = (int)h, cx = (int)x2, cy = (int)y1;
            if (ReNameOrCropValue == "CropValue")
            {
                CropIntArray = new int[] { cw, ch, cx, cy };
                return "";
            }
            else if (ReNameOrCropValue == "ReName" && CropPresetDefaultSizeStringForFileName == "--")
            {
                return $"{cx}-{cy}_{cw}-{ch}";
            }
            return "";
        }

        /// <summary>
        /// Builds the output path in the source's folder as name, ".", custom text, merge text,
        /// mode tag, speed tag, ssCutFromTo, "_" and the source extension. Example: "clip.mp4" cut
        /// audio-only with ssCutFromTo "1-5" and nothing else gives "clip.__Audio_only1-5_.mp4".
        /// With no tag, speed, custom text, merge text or range, the dot and underscore are both
        /// dropped and the name comes out as the source name.
        /// </summary>
        string CutAudioOrVideoOnlyMergeRename(string filePath, string FromWhere, string IfMerge, string ssMerge, string ssCutFromTo, string ssFileNamingCustom, string IfToAddSpeedRate, string ssKind)
        {
            string ssAudioOnlyOrVideoOnlyOrCropped = "";
            string ssSpeedString = "";
            // The speed tag needs a SpeedDivideByOneForCutButtons result other than -1, a kind
            // other than "Audio", no audio-only cut and IfToAddSpeedRate "yya" or "yyb"; it
            // records host.mmkk.Rate.
            if (SpeedDivideByOneForCutButtons("yy") != -1 && ssKind != "Audio" && CutAudioOnlyString == "")
            {
                if (IfToAddSpeedRate == "yya" || IfToAddSpeedRate == "yyb") //if use yyb, you need to add capability for AddToPlayList yyb, while in here
                {
                    ssSpeedString = $"__Speed_x{host.mmkk.Rate}";
                }
            }
            string ssFileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // The mode tags exclude each other and are checked in order: audio-only, then
            // video-only, then crop.
            if (CutAudioOnlyString == "yy")
            {
                ssAudioOnlyOrVideoOnlyOrCropped = "__Audio_only";
            }
            else if (CutVideoOnlyString == "yy")
            {
                ssAudioOnlyOrVideoOnlyOrCropped = "__Video_only";
            }
            else if (host.CropButtonCheckIfRunning == "yy")
            {
                string ssCropValueString;
                string ssCropTemp = $"{host.CropInputBoxStartPointX.Value}-{host.CropInputBoxStartPointY.Value}-{host.CropInputBoxLengthWidth.Value}-{host.CropInputBoxLengthHeight.Value}";
                // The first matching case wins: a bulk cut with no preset uses the scaled values;
                // a preset whose data equals the current box uses the preset name; a cut of
                // diverse sources or of a file other than the opened one uses the scaled values;
                // otherwise the box values as entered.
                if (host.CropFromWhichButton == "BulkCut" && CropPresetDefaultSizeStringForFileName == "--")
                {
                    ssCropValueString = CropArrayAndFileRenameForDiverseFileAndNotPresetDefault("ReName");
                }
                else if (CropPresetDefaultSizeStringForFileName != "--" && CropPresetDefaultSizeStringData == ssCropTemp)
                {
                    ssCropValueString = CropPresetDefaultSizeStringForFileName;
                }
                else if (host.CropFromWhichButton == "Cut" && (IfSegDiverseForCut == "yy" || ListForCutFilePath[0] != host.pathOfOpenedFile))
                {
                    ssCropValueString = CropArrayAndFileRenameForDiverseFileAndNotPresetDefault("ReName");
                }
                else
                {
                    ssCropValueString = $"{host.CropInputBoxStartPointX.Value}-{host.CropInputBoxStartPointY.Value}_{host.CropInputBoxLengthWidth.Value}-{host.CropInputBoxLengthHeight.Value}";
                }
                if (host.CropTypeString == "Normal")
                {
                    ssAudioOnlyOrVideoOnlyOrCropped = $"__Cropped_{ssCropValueString}";
                }
                else
                {
                    ssAudioOnlyOrVideoOnlyOrCropped = $"__Cropped_Video_only_{ssCropValueString}";
                }
            }
            string DotAfterFileName = ".";
            string UnderlineAfterCutFromTo = "_"; //if there is no Merge or Speed or AudioOnlyOrVideoOnly and CutFromTo is "", you dont need UnderlineAfterCutFromTo, causes problem for search by FileNameWithout
            // With custom text but no mode or speed tag, the trailing underscore is dropped; with
            // a tag, a trailing "_" on the custom text is removed, and each tag already starts
            // with "__".
            if (ssFileNamingCustom != "")
            {
                if (ssAudioOnlyOrVideoOnlyOrCropped == "" && ssSpeedString == "")
                {
                    UnderlineAfterCutFromTo = "";
                }
                else
                {
                    if (ssFileNamingCustom.EndsWith("_"))
                    {
                        ssFileNamingCustom = ssFileNamingCustom.Remove(ssFileNamingCustom.Length - 1);
                    }
                }
            }
            // A "ManyFile" prefix drops the file name and dot and is stripped from ssMerge, so any
            // merge text after it stays in the name.
            if (ssMerge.StartsWith("ManyFile")) //if FromWhich is ManyFileExtractVideoOnly or ManyFileExtractAudioOnly, this condition is true . When ManyFile, ssFileName = "" and DotAfterFileName = "" so it can be like "__Video_only.avi"
            {
                ssFileName = ""; DotAfterFileName = ""; ssMerge = ssMerge.Replace("ManyFile", ""); //even if ManyFile, bulk merge has to be working
            }
            else if (ssAudioOnlyOrVideoOnlyOrCropped == "" && ssSpeedString == "" && ssFileNamingCustom == "" && ssMerge == "")
            {
                DotAfterFileName = ""; //even if ManyFile, bulk cut has to be working
                if (ssCutFromTo == "")
                {
                    UnderlineAfterCutFromTo = "";
                }
            }
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), $"{ssFileName}{DotAfterFileName}{ssFileNamingCustom}{ssMerge}{ssAudioOnlyOrVideoOnlyOrCropped}{ssSpeedString}{ssCutFromTo}{UnderlineAfterCutFromTo}{System.IO.Path.GetExtension(filePath)}");
        }
        /// <summary>
        /// A blank input gives "" whatever the toggle; with the save-folder toggle on, only the
        /// file name is kept and joined to host.SaveFolderFolderToUse.
        /// </summary>
        string RenameForSaveFolder(string ss)
        {
            if (string.IsNullOrWhiteSpace(ss))
            {
                return "";
            }
            else if (host.SaveFolderToggleButton.IsOn)
            {
                return System.IO.Path.Combine(host.SaveFolderFolderToUse, System.IO.Path.GetFileName(ss));
            }
            else
            {
                return ss;
            }
        }
        /// <summary>
        /// Builds the separator and bookmark tag. Example: separator cut, speed applying at 1.5,
        /// bookmark toggle on and underscore requested give "__+Sep_Speed_x1.5__+Bookmark_".
        /// Without the separator cut the result can still be "__+Bookmark", and an empty result
        /// never gets the underscore.
        /// </summary>
        string OutputNameSepBook(string ifCutIsSeparator, string ifUnderlineAtEnd, string ssKind)
        {
            string RT = "";
            double SepSpeedRate = host.SeparatorButtonSpeedRateInputBox.Value.Value;
            if (ifCutIsSeparator == "yy")
            {
                if (SpeedDivideByOneForSeparator() == -1 || ssKind == "Audio" || CutAudioOnlyString == "yy")
                {
                    RT = "__+Sep";
                }
                else
                {
                    RT = $"__+Sep_Speed_x{SepSpeedRate}";
                }
            }
            if (host.MergeInfoSaveSegmentToggleButton.IsOn)
            {
                RT = RT + "__+Bookmark";//Underline at the end . It's mergeinfo file separator, therefore, even if file name is empty, it has underline at the end . D-1_+Sep_+Bookmark.mergeinfo
            }
            if (RT != "" && ifUnderlineAtEnd == "yy")
            {
                RT += "_";
            }
            return RT;
        }
        /// <summary>
        /// Returns "_" when the name already ends with "_", else "__", so appending it yields two
        /// underscores either way, e.g. "clip_" gives "clip__".
        /// </summary>
        string UnderlineForMergeA(string filePath)
        {
            string RT = "__";
            if (System.IO.Path.GetFileNameWithoutExtension(filePath).EndsWith("_"))
            {
                RT = "_";
            }
            return RT;
        }
    }
}
