/*
 * Imports a saved file list into vooo.FileListOfClass, either from tab-separated text (a file, or
 * newline-separated entries passed in directly) or from an HTML table. Both importers first sample
 * the opening rows to count which column or cell position most often holds something that looks
 * like a path, then make a second pass that reads every row with the winning layout. Each row is
 * staged in the shared Fii fields, which are cleared per row and then copied into a new
 * ListViewClass item. Rows that cannot be used are collected in the shared string builders and
 * reported in one message box at the end. UndoNotToAdd is set to "yy" for the whole import and
 * cleared in finally, and mmkk playback is paused before anything is read.
 */
using GalaSoft.MvvmLight.Command;
using LibVLCSharp.Shared;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static System.Net.Mime.MediaTypeNames;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        #region FileList By Text File

        /// <summary>
        /// Reads the list lines, picks a layout from the first eleven lines, then adds one item per
        /// usable line. When fromWhere is "URL", PathCombine is itself the list text; any other
        /// value makes it a path to a file that is read. The progress dialog is opened only for
        /// "URL" input of 20 or more lines, so only then are progress updates shown and the dialog
        /// hidden in finally.
        /// </summary>
        private async Task FileImportFromTextFile(string PathCombine, string fromWhere)
        {
            // Playback is paused rather than stopped, and only if it is currently playing.
            if (mmkk.IsPlaying == true)
            {
                mmkk.SetPause(true);
            }

            // Collects each imported path; its Count drives the progress text and the
            // zero-imported message at the end.
            List<string> importedList = new List<string>(16);

            // Marks that an import is running; the finally block clears it on every exit path,
            // including exceptions.
            UndoNotToAdd = "yy";

            // Set to "yy" only when the progress dialog was opened, so finally knows whether to
            // hide it.
            string ifProgressOpened = "";

            try
            {
                // Used only in the full tab-column layout: the first non-blank line is taken as a
                // header and skipped, after which this becomes 2 and no further line is skipped.
                int iindexB = 1;

                string ssSpaceTwo = "  ";

                int iiDEconvertLoopCount = 0;

                // Both builders are shared fields; sbaa gathers lines with too few columns and sbb
                // gathers paths that are missing or too long. Clearing them here keeps entries
                // from a previous import out of this import's report.
                sbaa.Clear();
                sbb.Clear();

                // informIndex11 counts sbaa entries and informIndex22 counts sbb entries, for the
                // final messages.
                int informIndex11 = 0;
                int informIndex22 = 0;
                // Zero-based tab columns of the full layout: width at 6 with height and frame rate
                // at 7 and 8, created and modified at 9 and 10, codec at 11, path at 14, end words
                // at 16 and start time at 17. A line therefore needs at least 15 columns to be
                // read.
                int iiFileWidth = 6;
                int iiFileDate = 9;
                int iiFileCodec = 11;
                int iiFilePath = 14;
                int iiFileIndexWord = 16;

                string[] lines = new string[0];
                // Total line count for "URL" input, blank lines included; it is the denominator of
                // the progress text and stays 0 for file input.
                int iiUrlCount = 0;

                if (fromWhere == "URL")
                {
                    // Splits on Environment.NewLine only, so text that uses a different line break
                    // stays a single line.
                    lines = PathCombine.Split(System.Environment.NewLine);

                    iiUrlCount = lines.Length;

                    // Opens the dialog only for 20 or more entries; 19 or fewer are imported
                    // without progress text.
                    if (iiUrlCount >= 20)
                    {
                        ifProgressOpened = "yy";

                        await ProgressDialogForOpenFilesVoidOpen("Analyzing " + iiUrlCount + " files");
                    }
                }
                else
                {
                    // ReadAllLines throws if the file is missing or unreadable; the catch below
                    // reports the exception.
                    lines = File.ReadAllLines(PathCombine);
                }

                // Empty input leaves this blank, which does not match the marker below, so it
                // falls through to an import with nothing usable and ends in the zero-imported
                // message.
                string ifQuickUse = "";
                if (lines.Length > 0)
                {
                    ifQuickUse = lines[0];
                }

                // A first line starting with this marker makes the whole import a no-op: nothing
                // is added and no message is shown.
                if (ifQuickUse.StartsWith("Quick_Use 0 file .......") == true)
                {
                }
                else
                {
                    // Layout detection state: fileFixed holds the candidate path under test, and
                    // each counter tallies sampled lines whose path was found one way — first
                    // column, second column, FileImportTokenSpaceA on the whole line, or column 14
                    // of the full layout.
                    string fileFixed = "";
                    int iiPlusForFirstCol = 0;
                    int iiPlusForSecondCol = 0;
                    int iiPlusForOnlySpace = 0;
                    int iiPlusForOriginal = 0;

                    // Tests fileFixed as a path and bumps the counter named by decided: "" for the
                    // first column, "SecondCol" for the second, anything else for the space-token
                    // method. A value counts when File.Exists finds it or when it contains "/" and
                    // no space. The first two methods remove double quotes first; the space-token
                    // method tests the text as given. Returns whether it counted.
                    bool FileImportMaybeChecker(string decided)
                    {
                        if (decided == "")
                        {
                            fileFixed = fileFixed.Replace("\"", "");

                            if (File.Exists(fileFixed) == true || (fileFixed.Contains("/") == true && fileFixed.Contains(" ") == false))
                            {
                                iiPlusForFirstCol++;
                                return true;
                            }
                        }
                        else if (decided == "SecondCol")
                        {
                            fileFixed = fileFixed.Replace("\"", "");

                            if (File.Exists(fileFixed) == true || (fileFixed.Contains("/") == true && fileFixed.Contains(" ") == false))
                            {
                                iiPlusForSecondCol++;
                                return true;
                            }
                        }
                        else
                        {
                            if (File.Exists(fileFixed) == true || (fileFixed.Contains("/") == true && fileFixed.Contains(" ") == false))
                            {
                                iiPlusForOnlySpace++;
                                return true;
                            }
                        }

                        return false;
                    }

                    // Samples indexes 0 through 10, so at most eleven lines; blank lines use up
                    // that limit although they are not scored.
                    for (int ii = 0; ii < lines.Length; ii++)
                    {
                        if (ii > 10)
                        {
                            break;
                        }

                        string Lines89 = lines[ii];

                        if (string.IsNullOrWhiteSpace(Lines89) == false)
                        {
                            string[] resultBB = Lines89.Split('\t');
                            // A line of at least 15 columns whose column 14 holds a slash or
                            // backslash and no space scores only for the full layout, and the
                            // other tests are skipped for it. This test needs no existing file and
                            // also accepts backslash paths.
                            if (resultBB.Length >= iiFilePath + 1)
                            {
                                fileFixed = resultBB[iiFilePath].Trim();

                                if (fileFixed.Contains("\\") == true || fileFixed.Contains("/") == true)
                                {
                                    if (fileFixed.Contains(" ") == false)
                                    {
                                        iiPlusForOriginal++;
                                        continue;
                                    }
                                }
                            }

                            // A second-column hit also ends testing of this line. A first-column
                            // hit does not, so the same line can score for both the first column
                            // and the space-token method below.
                            if (resultBB.Length >= 2)
                            {
                                fileFixed = resultBB[1].Trim();

                                if (FileImportMaybeChecker("SecondCol") == true)
                                {
                                    continue;
                                }
                            }

                            if (resultBB.Length >= 1)
                            {
                                fileFixed = resultBB[0].Trim();

                                FileImportMaybeChecker("");
                            }

                            // Runs for every sampled line not claimed above, whatever the
                            // first-column result was.
                            fileFixed = FileImportTokenSpaceA(Lines89);

                            FileImportMaybeChecker("OnlySpace");
                        }
                    }

                    // The counter with the most hits wins. Example: with 8 first-column hits, 8
                    // space-token hits and 0 elsewhere, maxV is 8. The full layout is not chosen
                    // because 0 differs from 8, and the first-column check runs before the
                    // space-token one, so the first column is used. When nothing scored, all four
                    // counters are 0 and the full layout is chosen.
                    int maxV = (new[] { iiPlusForFirstCol, iiPlusForSecondCol, iiPlusForOnlySpace, iiPlusForOriginal }).Max();

                    string referPath = "";
                    string realPath = "";
                    for (int ii = 0; ii < lines.Length; ii++)
                    {
                        // Checked before each line, so a cancel flag set on vooo stops the import
                        // at the next line and is cleared for later use; items already added stay
                        // in the list.
                        if (vooo.ProgressIfCanceledProbe == "yy")
                        {
                            vooo.ProgressIfCanceledProbe = "";
                            break;
                        }

                        string Lines = lines[ii];

                        if (string.IsNullOrWhiteSpace(Lines) == false)
                        {
                            // The Fii fields are shared with FiiCommonVoidA and the item builder,
                            // so they are cleared for every line to keep one row's values out of
                            // the next.
                            FiiPath = "";
                            FiiIsChecked = "";
                            FiiDurDouble = 0;
                            FiiKind = "";
                            FiiCodecSh = "";
                            FiiCodecLo = "";
                            FiiVideoWidth = 0;
                            FiiVideoHeight = 0;
                            FiiFrameRate = 0;
                            FiiTimeCreated = "";
                            FiiTimeModified = "";
                            FiiLastWords = "";
                            FiiLastForSort = "";
                            FiiStartTime = TimeSpan.FromSeconds(0);
                            referPath = "";
                            realPath = "";

                            // Ties are decided by the full layout first (this test), then first
                            // column, then second column, then the space-token method.
                            if (maxV != iiPlusForOriginal)
                            {
                                string[] result = Lines.Split('\t');

                                // If the chosen column is missing from this line, as with a
                                // one-column line under the second-column layout, the space-token
                                // method below is used instead.
                                if (maxV == iiPlusForFirstCol && result.Length >= 1)
                                {
                                    referPath = result[0].Trim();
                                    referPath = referPath.Replace("\"", "");
                                }
                                else if (maxV == iiPlusForSecondCol && result.Length >= 2)
                                {
                                    referPath = result[1].Trim();
                                    referPath = referPath.Replace("\"", "");
                                }
                                else
                                {
                                    referPath = FileImportTokenSpaceA(Lines);
                                }

                                // Same path test as during detection; lines that fail it are
                                // skipped silently and do not appear in any report.
                                if (File.Exists(referPath) == false && (referPath.Contains("/") == false || referPath.Contains(" ") == true))
                                {
                                    continue;
                                }

                                realPath = referPath;

                                FiiPath = realPath;

                                // Paths longer than 258 characters are reported with their
                                // one-based line number (ii + 1) instead of being imported.
                                if (FiiPath.Length > 258)
                                {
                                    sbb.Append("\n\n" + (ii + 1) + "\t" + FiiPath);
                                    informIndex22++;
                                    continue;
                                }

                                // Fills the Fii fields for FiiPath; the kind filter below reads
                                // FiiKind as this call leaves it, since it was cleared to ""
                                // before.
                                FiiCommonVoidA();

                                // Unless the include-any toggle is on, rows of kind "-" are
                                // dropped, and audio or image rows are dropped when their own
                                // toggle is off.
                                if (ToggleFileImportIncludeAnyFile.IsOn == false)
                                {
                                    if (FiiKind == "-" || (FiiKind == "Audio" && ToggleFileImportIncludeAudio.IsOn == false) || (FiiKind == "Image" && ToggleFileImportIncludeImage.IsOn == false))
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                if (iindexB == 1)
                                {
                                    iindexB++;
                                    continue;
                                }

                                // A line starting with "Bookmark", or with two spaces and then
                                // "Bookmark", ends the import; no later line is read.
                                if (Lines.StartsWith("Bookmark") == true || Lines.StartsWith(ssSpaceTwo + "Bookmark") == true)
                                {
                                    break;
                                }

                                string[] result = Lines.Split('\t');

                                // Short lines are sorted by width: fewer than 3 columns are
                                // skipped quietly, and 3 to 14 columns are reported in sbaa with
                                // columns 0 and 2, plus column 13 when the line has exactly 14
                                // columns.
                                if (result.Length < iiFilePath + 1)
                                {
                                    if (result.Length < 3)
                                    {
                                        continue;
                                    }

                                    informIndex11++;
                                    sbaa.Append(System.Environment.NewLine + result[0] + "\t" + result[2]);
                                    if (result.Length >= iiFilePath)
                                    {
                                        sbaa.Append("\t\t" + result[iiFilePath - 1]);
                                    }

                                    continue;
                                }

                                // Rows whose first column contains "#" are skipped without a
                                // report.
                                if (result[0].Contains("#") == true)
                                {
                                    continue;
                                }

                                // Column 14 is trimmed and stripped of double quotes before use.
                                FiiPath = result[iiFilePath];
                                FiiPath = FiiPath.Trim();
                                FiiPath = FiiPath.Replace("\"", "");

                                // Unlike the path-only layouts, a path containing "/" is accepted
                                // here even with spaces in it. Any other missing file is reported
                                // as "#_" plus the row's first column.
                                if (File.Exists(FiiPath) == false && FiiPath.Contains("/") == false)
                                {
                                    sbb.Append(System.Environment.NewLine + "#_" + result[0].Trim() + "\t" + FiiPath);
                                    informIndex22++;
                                    continue;
                                }

                                // Kind comes from column 5 and the checked state from column 1 as
                                // text; the file dates are kept as written, not parsed.
                                FiiKind = result[5];
                                FiiIsChecked = result[1];
                                FiiTimeCreated = result[iiFileDate];
                                FiiTimeModified = result[iiFileDate + 1];

                                if (string.IsNullOrWhiteSpace(result[iiFileCodec]) == false)
                                {
                                    // The codec column holds the short and long names joined by
                                    // "___"; anything that does not split into exactly two parts
                                    // leaves both codec fields empty.
                                    string[] arrr = result[iiFileCodec].Split("___");
                                    if (arrr.Length == 2)
                                    {
                                        FiiCodecSh = arrr[0];
                                        FiiCodecLo = arrr[1];
                                    }
                                }

                                // With the codec-fill toggle on, a missing short or long name
                                // starts a lookup: vooo.GetCodecLongNameOnly returns the long
                                // name, and the short name is read from vooo.ffprobeCodecShort
                                // right after that call.
                                if (ToggleCodecColumnFill.IsOn == true)
                                {
                                    if (string.IsNullOrWhiteSpace(FiiCodecSh) == true || string.IsNullOrWhiteSpace(FiiCodecLo) == true)
                                    {
                                        FiiCodecLo = vooo.GetCodecLongNameOnly(FiiPath, FiiKind);
                                        FiiCodecSh = vooo.ffprobeCodecShort;
                                    }
                                }

                                // End words and start time are optional trailing columns 16 and
                                // 17; lines without them keep the cleared values.
                                if (result.Length >= iiFileIndexWord + 1)
                                {
                                    FiiLastWords = result[iiFileIndexWord];
                                    if (string.IsNullOrWhiteSpace(FiiLastWords) == false)
                                    {
                                        string ddd = Path.GetFileNameWithoutExtension(FiiPath);
                                        // The sort key is the file name up to its last ".__"
                                        // followed by the end words, in the same folder. Example:
                                        // for D:\v\clip.__a1.mp4 with end words "b2", ddd is
                                        // "clip.__a1", asindex is 4, and the key becomes
                                        // D:\v\clipb2. Names without ".__" leave the key empty.
                                        int asindex = ddd.LastIndexOf(".__");
                                        if (asindex >= 0)
                                        {
                                            FiiLastForSort = Path.Combine(Path.GetDirectoryName(FiiPath), ddd.Substring(0, asindex) + FiiLastWords);
                                        }
                                    }
                                }

                                if (result.Length >= iiFileIndexWord + 2)
                                {
                                    // The start time is used only when it parses as a TimeSpan;
                                    // otherwise it stays zero.
                                    if (TimeSpan.TryParse(result[iiFileIndexWord + 1], out TimeSpan outTs) == true)
                                    {
                                        FiiStartTime = outTs;
                                    }
                                }

                                // Duration, width, height and frame rate are read only for kinds
                                // other than "-" and "??"; int.TryParse leaves 0 in any field
                                // whose text does not parse.
                                if (FiiKind != "-" && FiiKind != "??")
                                {
                                    if (TimeSpan.TryParse(result[2], out TimeSpan ts) == true)
                                    {
                                        FiiDurDouble = ts.TotalMilliseconds;
                                    }

                                    int.TryParse(result[iiFileWidth], out FiiVideoWidth);

                                    int.TryParse(result[iiFileWidth + 1], out FiiVideoHeight);

                                    int.TryParse(result[iiFileWidth + 2], out FiiFrameRate);
                                }

                                // A row still without a duration is probed when its path contains
                                // "/" and no space. The probe results from vooo then replace the
                                // kind, sizes, codec names and start time taken from the columns.
                                if (FiiDurDouble <= 0)
                                {
                                    //In case of linux
                                    if (FiiPath.Contains("/") == true && FiiPath.Contains(" ") == false)
                                    {
                                        vooo.FindOutInfoByProbeOnly(FiiPath, "yy", "");
                                        FiiKind = vooo.KindCurrentKind;
                                        FiiDurDouble = vooo.ffprobeDurationDouble;
                                        FiiVideoWidth = vooo.ffprobeVideoWidthInt;
                                        FiiVideoHeight = vooo.ffprobeVideoHeightInt;
                                        FiiFrameRate = vooo.ffprobeFrameRateInt;
                                        FiiCodecLo = vooo.ffprobeCodecLong;
                                        FiiCodecSh = vooo.ffprobeCodecShort;
                                        FiiStartTime = vooo.ffprobeStartTime;
                                    }
                                }

                                // Kind "-" and kind "??" rows get fixed values that overwrite
                                // anything parsed or probed; the two kinds use different values,
                                // so they remain distinct in these numeric fields.
                                if (FiiKind == "-")
                                {
                                    FiiDurDouble = 85536001000;
                                    FiiVideoWidth = 99991;
                                    FiiVideoHeight = 99991;
                                    FiiFrameRate = 99991;
                                }
                                else if (FiiKind == "??")
                                {
                                    FiiDurDouble = 85536009000;
                                    FiiVideoWidth = 99999;
                                    FiiVideoHeight = 99999;
                                    FiiFrameRate = 99999;
                                }
                            }

                            // Both text layouts end here: one ListViewClass item is built from the
                            // Fii fields and appended to vooo.FileListOfClass.
                            ListViewClass aA = new ListViewClass(this)
                            {
                                ListViewClassForSortWord = "",
                                ListViewClassForBlankSpace = ""
                            };
                            // Post-increment gives the item the counter's current value and
                            // advances the shared counter for the next item.
                            aA.ListViewIndexIncP = FileClassIndexIncrV++;
                            aA.IsChecked = FormatStringToBoolForCheckBox(FiiIsChecked);

                            aA.ListViewClassFileName = Path.GetFileNameWithoutExtension(FiiPath);
                            aA.ListViewClassFilePath = FiiPath;
                            aA.ListViewClassFolderPath = Path.GetDirectoryName(FiiPath);
                            aA.ListViewClassEndString = FiiLastWords;
                            aA.ListViewClassEndStrForSort = FiiLastForSort;

                            // The duration is kept twice: as a display string formatted with the
                            // path and kind, and as raw milliseconds.
                            aA.ListViewClassDuration = FormatTimeSpanToStringForFileList(TimeSpan.FromMilliseconds(FiiDurDouble), FiiPath, FiiKind);
                            aA.ListViewClassDurationOriginalDouble = FiiDurDouble;

                            aA.ListViewClassFileExt = Path.GetExtension(FiiPath);
                            aA.ListViewClassCodecLo = FiiCodecLo;
                            aA.ListViewClassCodecSh = FiiCodecSh;
                            aA.ListViewClassStartTime = FiiStartTime;
                            aA.ListViewClassKindInt = KindStringToInt(FiiKind);
                            aA.ListViewClassKindString = FiiKind;
                            // GetFileSize is called once for the raw size and once more for the
                            // display text.
                            aA.ListViewClassFileSize = GetFileSize(FiiPath);
                            aA.ListViewClassFileSizeForDisplay = FormatByteForDisplay(GetFileSize(FiiPath));

                            // Length of the file name including its extension, not of the full
                            // path.
                            aA.ListViewClassLengthInt = Path.GetFileName(FiiPath).Length;

                            aA.ListViewClassVideoWidthInt = FiiVideoWidth;
                            aA.ListViewClassVideoWidthString = FormatIntToStringForListView(FiiVideoWidth, FiiKind, "Width");
                            aA.ListViewClassVideoHeightInt = FiiVideoHeight;
                            aA.ListViewClassVideoHeightString = FormatIntToStringForListView(FiiVideoHeight, FiiKind, "Height");
                            aA.ListViewClassFrameRateInt = FiiFrameRate;
                            aA.ListViewClassFrameRateString = FormatIntToStringForListView(FiiFrameRate, FiiKind, "FrameRate");

                            aA.ListViewClassCreationTime = FiiTimeCreated;
                            aA.ListViewClassModifiedTime = FiiTimeModified;

                            // The item is appended at once, so rows handled before a cancel or an
                            // exception stay imported.
                            vooo.FileListOfClass.Add(aA);
                            importedList.Add(FiiPath);

                            // Progress text is updated on every fifth added item, and the 20 ms
                            // delay gives the dialog time to redraw. Example: with 120 entries it
                            // shows 5 / 120, 10 / 120 and so on; skipped lines do not advance the
                            // count.
                            if (ifProgressOpened == "yy")
                            {
                                iiDEconvertLoopCount = Math.DivRem(importedList.Count, 5, out int remainder);

                                if (remainder == 0)
                                {
                                    vooo.progressDialogController.SetMessage(importedList.Count + " / " + iiUrlCount);
                                    await Task.Delay(20);
                                }
                            }
                        }
                    }

                    // Awaited once after all items are added, before any result message.
                    await listViewCountIsAbove1000Void();

                    // Only one message is shown, in this order: bad-format lines, then missing or
                    // too-long paths, then the empty-result notice. When sbaa has entries, the sbb
                    // entries are not shown.
                    if (sbaa.ToString() != "")
                    {
                        vooo.MessageBoxMaOKAndClip("Unable to import the following " + informIndex11 + " files because the information inside the text file are not valid or were written in the wrong format .\n" +
                            "1.  There should be at least " + (iiFilePath + 1) + " columns .\n2.  Each column should be separated by one tab .\n3.  Column " + (iiFilePath + 1) + " should have file paths exactly .\n\n" +
                            "File list from such a file can also be imported that contains only file paths , or contains index numbers and file paths separated by one space , tab , or column . Each file path should be written at each line .\n\n" +
                            sbaa.ToString(),
                            "File List Open Void 2 , Not valid");

                        sbaa.Clear();
                    }
                    else if (sbb.ToString() != "")
                    {
                        vooo.MessageBoxMaOKAndClip("Unable to import the following " + informIndex22 + " rows .\n" + sbb.ToString(), "File List Open Void 2 , Not exist");
                        sbb.Clear();
                    }
                    else if (importedList.Count <= 0)
                    {
                        // Shown only when nothing was added and no line was reported.
                        MainWindowVM.MessageBoxMaOKOnly(SsFailedToImportFile, "File List Open Void 2 , FileCount is 0");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed file read, ends the import here; items added
                // before it remain in the list.
                MainWindowVM.MessageBoxMaOKAndCliStatic(SsFailedToImportFile + "\n\n" + ex.ToString(), "Catch , File List Open Void 2");

            }
            finally
            {
                // Runs on every exit, so the import flag is cleared and an opened progress dialog
                // is hidden.
                UndoNotToAdd = "";

                if (ifProgressOpened == "yy")
                {
                    await vooo.MetroDialogHideForProbe(this, "");
                }
            }
        }

        #endregion

        #region FileList By Html

        /// <summary>
        /// Imports a list saved as an HTML table written with one "&lt;td" line per cell, after
        /// checking that the first line starts with "&lt;html&gt;&lt;body&gt;". As in the text
        /// import, a sampling pass picks the layout and a second pass builds the items. Here,
        /// though, the one-based position of a cell in its row is tracked in iiCountIn and advanced
        /// line by line.
        /// </summary>
        private async Task FileListOpenVoid_Html(string PathCombine)
        {
            try
            {
                if (mmkk.IsPlaying == true)
                {
                    mmkk.SetPause(true);
                }

                // Set before the first-line check; finally clears it also when that check returns
                // early.
                UndoNotToAdd = "yy";

                // Only the first line is read here; the whole file is read again below.
                using (StreamReader firstlineReader = new StreamReader(PathCombine))
                {
                    string firstLineOnly = firstlineReader.ReadLine() ?? "";
                    firstlineReader.Close();

                    if (firstLineOnly.StartsWith("<html><body>") == false)
                    {
                        MainWindowVM.MessageBoxMaOKOnly(SsFailedToImportFile, "File List Open Void , Html , firstLine");
                        return;
                    }
                }

                sbb.Clear();

                // Counts rows reported in sbb for the final message.
                int informIndex22 = 0;

                string nowSearch = "";
                // iiHeadSkip counts skipped head lines of the full layout, iiCountIn is the cell
                // position in the current row, iindex7 counts "<tr>" lines for report row numbers,
                // and iiAddedOne counts added items.
                int iiHeadSkip = 1;
                int iiCountIn = 1;
                int iindex7 = 0;
                int iiAddedOne = 0;
                TimeSpan ts = TimeSpan.Zero;
                string codelong = "";

                string[] linesHtml = System.IO.File.ReadAllLines(PathCombine);

                // Detection counters: asIndexPath, asIndexValue and ilIndexFile count path hits in
                // cells 1, 2 and 3, and ilIndexPath counts hits in cell 17 of the full layout.
                string wordWat = "";
                int kind8 = 0;
                int asIndexPath = 0;
                int asIndexValue = 0;
                int ilIndexPath = 0;
                int ilIndexFile = 0;

                // Sampling pass: stops at the line containing "/html>", or once more than ten
                // "<tr>" lines have been counted in kind8.
                for (int i = 0; i < linesHtml.Length; i++)
                {
                    string linesHtml2 = linesHtml[i];

                    if (kind8 > 10 || linesHtml2.Contains("/html>") == true)
                    {
                        break;
                    }

                    if (string.IsNullOrWhiteSpace(linesHtml2) == false)
                    {
                        if (linesHtml2.Contains("<tr>") == true)
                        {
                            // Each "<tr>" starts a new row at cell position 1.
                            kind8++;
                            iiCountIn = 1;
                        }
                        else if (linesHtml2.StartsWith("<td") == true)
                        {
                            // A cell line such as "<td>C:\a.mp4</td>" splits on '>' into "<td",
                            // "C:\a.mp4</td" and "", so element 1 holds the content with "</td"
                            // still to remove. Blank content or fewer than three parts only
                            // advances the position.
                            string[] arrr = linesHtml2.Split('>');
                            if (string.IsNullOrWhiteSpace(arrr[1]) == true)
                            {
                                iiCountIn++;
                            }
                            else
                            {
                                if (arrr.Length <= 2)
                                {
                                    iiCountIn++;
                                }
                                else
                                {
                                    wordWat = arrr[1].Replace("</td", "");
                                    wordWat = wordWat.Trim();
                                    wordWat = wordWat.Replace("\"", "");

                                    // Content with no slash or backslash is not a path and only
                                    // advances the position.
                                    if (wordWat.Contains("\\") == false && wordWat.Contains("/") == false)
                                    {
                                        iiCountIn++;
                                    }
                                    else
                                    {
                                        // A space-free path in cell 17 scores for the full layout,
                                        // and the position restarts at 1.
                                        if (iiCountIn == 17)
                                        {
                                            if (wordWat.Contains("/") == true || wordWat.Contains("\\") == true)
                                            {
                                                if (wordWat.Contains(" ") == false)
                                                {
                                                    ilIndexPath++;
                                                    iiCountIn = 1;
                                                    continue;
                                                }
                                            }
                                        }

                                        // Other path cells score by position when they exist or
                                        // contain "/" and no space, and the position restarts at
                                        // 1; a path at positions 4 to 16 scores nothing.
                                        if (System.IO.File.Exists(wordWat) == true || (wordWat.Contains("/") == true && wordWat.Contains(" ") == false))
                                        {
                                            if (iiCountIn == 1)
                                            {
                                                asIndexPath++;
                                            }

                                            if (iiCountIn == 2)
                                            {
                                                asIndexValue++;
                                            }

                                            if (iiCountIn == 3)
                                            {
                                                ilIndexFile++;
                                            }

                                            iiCountIn = 1;
                                        }
                                        else
                                        {
                                            iiCountIn++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                iiCountIn = 1;

                // The largest counter wins. ilIndexPath wins any tie it is part of, including the
                // all-zero case, which selects the full layout.
                int HowFewRowsLoopped = (new[] { asIndexPath, asIndexValue, ilIndexFile, ilIndexPath }).Max();

                // Adds the current Fii fields as one list item. The HTML list holds no start time,
                // so it is set to 98 seconds, which the file list reads as not set.
                void HtmlAddToFileList()
                {
                    // Resetting the position makes the main loop clear the Fii fields on its next
                    // line, since it clears them whenever iiCountIn is at most 1.
                    iiCountIn = 1;

                    // Counts added items; zero at the end gives the failure message.
                    iiAddedOne++;

                    ListViewClass gPll = new ListViewClass(this)
                    {
                        ListViewClassForSortWord = "",
                        ListViewClassForBlankSpace = ""
                    };
                    gPll.ListViewIndexIncP = FileClassIndexIncrV++;
                    gPll.IsChecked = FormatStringToBoolForCheckBox(FiiIsChecked);
                    gPll.ListViewClassFileName = Path.GetFileNameWithoutExtension(FiiPath);
                    gPll.ListViewClassFilePath = FiiPath;
                    gPll.ListViewClassFolderPath = Path.GetDirectoryName(FiiPath);
                    gPll.ListViewClassDuration = FormatTimeSpanToStringForFileList(TimeSpan.FromMilliseconds(FiiDurDouble), FiiPath, FiiKind);
                    gPll.ListViewClassDurationOriginalDouble = FiiDurDouble;
                    gPll.ListViewClassFileExt = Path.GetExtension(FiiPath);
                    gPll.ListViewClassCodecLo = FiiCodecLo;
                    gPll.ListViewClassCodecSh = FiiCodecSh;
                    gPll.ListViewClassKindInt = KindStringToInt(FiiKind);
                    gPll.ListViewClassKindString = FiiKind;
                    gPll.ListViewClassFileSize = GetFileSize(FiiPath);
                    gPll.ListViewClassFileSizeForDisplay = FormatByteForDisplay(GetFileSize(FiiPath));
                    gPll.ListViewClassLengthInt = Path.GetFileName(FiiPath).Length;

                    gPll.ListViewClassVideoWidthInt = FiiVideoWidth;
                    gPll.ListViewClassVideoWidthString = FormatIntToStringForListView(FiiVideoWidth, FiiKind, "Width");
                    gPll.ListViewClassVideoHeightInt = FiiVideoHeight;
                    gPll.ListViewClassVideoHeightString = FormatIntToStringForListView(FiiVideoHeight, FiiKind, "Height");
                    gPll.ListViewClassFrameRateInt = FiiFrameRate;
                    gPll.ListViewClassFrameRateString = FormatIntToStringForListView(FiiFrameRate, FiiKind, "FrameRate");

                    gPll.ListViewClassCreationTime = FiiTimeCreated;
                    gPll.ListViewClassModifiedTime = FiiTimeModified;
                    gPll.ListViewClassEndString = FiiLastWords;
                    gPll.ListViewClassEndStrForSort = FiiLastForSort;

                    gPll.ListViewClassStartTime = TimeSpan.FromSeconds(98);

                    vooo.FileListOfClass.Add(gPll);
                }

                // Main pass over the same lines, reading every row with the chosen layout.
                for (int i = 0; i < linesHtml.Length; i++)
                {
                    string linesHtmlii = linesHtml[i];

                    // Fields are cleared only while the position is at most 1, at the start of a
                    // row or right after an item was added, so values gathered from earlier cells
                    // of the current row survive across lines.
                    if (iiCountIn <= 1)
                    {
                        FiiPath = "";
                        FiiIsChecked = "";
                        ts = TimeSpan.Zero;
                        FiiDurDouble = 0;
                        FiiKind = "";
                        codelong = "";
                        FiiCodecSh = "";
                        FiiCodecLo = "";
                        FiiVideoWidth = 0;
                        FiiVideoHeight = 0;
                        FiiFrameRate = 0;
                        FiiTimeCreated = "";
                        FiiTimeModified = "";
                        FiiLastWords = "";
                        FiiLastForSort = "";
                    }

                    if (linesHtmlii.Contains("/html>") == true)
                    {
                        break;
                    }

                    if (string.IsNullOrWhiteSpace(linesHtmlii) == false)
                    {
                        // Path-only layout: every line is handled in this block and the loop then
                        // continues, so the head skip and cell table below run only for the full
                        // layout.
                        if (HowFewRowsLoopped != ilIndexPath)
                        {
                            if (linesHtmlii.Contains("<tr>") == true)
                            {
                                iindex7++;
                                iiCountIn = 1;
                            }
                            else if (linesHtmlii.StartsWith("<td") == true)
                            {
                                string[] htmlReaderLine = linesHtmlii.Split('>');
                                // Empty cells, unclosed cells and non-path content only advance
                                // the position.
                                if (string.IsNullOrWhiteSpace(htmlReaderLine[1]) == true)
                                {
                                    iiCountIn++;
                                    continue;
                                }

                                if (htmlReaderLine.Length <= 2)
                                {
                                    iiCountIn++;
                                    continue;
                                }

                                wordWat = htmlReaderLine[1].Replace("</td", "");
                                wordWat = wordWat.Trim();
                                wordWat = wordWat.Replace("\"", "");

                                if (wordWat.Contains("\\") == false && wordWat.Contains("/") == false)
                                {
                                    iiCountIn++;
                                    continue;
                                }

                                string HtmlEntered = "";

                                // Only the cell at the chosen position is taken as a path; when
                                // counters tie, cell 1 is preferred, then cell 2, then cell 3.
                                if (HowFewRowsLoopped == asIndexPath && iiCountIn == 1)
                                {
                                    HtmlEntered = "yy";
                                }

                                else if (HowFewRowsLoopped == asIndexValue && iiCountIn == 2)
                                {
                                    HtmlEntered = "yy";
                                }

                                else if (HowFewRowsLoopped == ilIndexFile && iiCountIn == 3)
                                {
                                    HtmlEntered = "yy";
                                }

                                if (HtmlEntered == "yy")
                                {
                                    if (System.IO.File.Exists(wordWat) == true || (wordWat.Contains("/") == true && wordWat.Contains(" ") == false))
                                    {
                                        FiiPath = wordWat;

                                        // Too-long paths are reported with the row number as the
                                        // count of "<tr>" lines seen minus one; for example, a
                                        // path under the third "<tr>" gives Row_2.
                                        if (FiiPath.Length > 258)
                                        {
                                            sbb.Append("\nRow_" + (iindex7 - 1) + "\t" + FiiPath);
                                            informIndex22++;
                                            continue;
                                        }

                                        FiiCommonVoidA();
                                    }
                                    else
                                    {
                                        // A path that fails the check is reported and the position
                                        // advances, so no item is added for it.
                                        sbb.Append("\nRow_" + (iindex7 - 1) + "\t" + wordWat);
                                        informIndex22++;
                                        iiCountIn++;
                                        continue;
                                    }

                                    // Same kind filter as the text import; a filtered row is
                                    // dropped without touching the position.
                                    if (ToggleFileImportIncludeAnyFile.IsOn == false)
                                    {
                                        if (FiiKind == "-")
                                        {
                                            continue;
                                        }
                                        else if (FiiKind == "Audio" && !ToggleFileImportIncludeAudio.IsOn)
                                        {
                                            continue;
                                        }
                                        else if (FiiKind == "Image" && !ToggleFileImportIncludeImage.IsOn)
                                        {
                                            continue;
                                        }
                                    }

                                    HtmlAddToFileList();
                                }
                                else
                                {
                                    iiCountIn++;
                                    continue;
                                }
                            }

                            continue;
                        }

                        // The full layout skips the first 22 non-blank lines, the "<html><body>"
                        // line included, as the table head before reading rows.
                        if (iiHeadSkip <= 22)
                        {
                            iiHeadSkip++;
                            continue;
                        }

                        else if (linesHtmlii.Contains("<tr>") == true)
                        {
                            iindex7++;
                            iiCountIn = 1;
                        }

                        else if (linesHtmlii.StartsWith("<td") == true)
                        {
                            string[] htmlReaderLine = linesHtmlii.Split('>');

                            // Here a cell line without closing content is ignored without
                            // advancing the position, unlike in the sampling pass.
                            if (htmlReaderLine.Length <= 2)
                            {
                                continue;
                            }

                            string htmlReaderLine1 = htmlReaderLine[1];
                            htmlReaderLine1 = htmlReaderLine1.Replace("</td", "");

                            // Cells are read by position: 2 checked state, 4 duration, 8 kind, 9
                            // codec text, 11 to 13 width, height and frame rate, 14 and 15 created
                            // and modified times, 17 path, 18 end words; the rest are only
                            // counted. Values other than the path are used untrimmed.
                            if (iiCountIn == 1)
                            {
                                iiCountIn++;
                            }

                            else if (iiCountIn == 2)
                            {
                                FiiIsChecked = htmlReaderLine1;
                                iiCountIn++;
                            }

                            else if (iiCountIn == 3)
                            {
                                iiCountIn++;
                            }

                            else if (iiCountIn == 4)
                            {
                                // A duration cell that does not parse leaves the duration at 0,
                                // which later makes a "/" path eligible for probing.
                                if (TimeSpan.TryParse(htmlReaderLine1, out ts) == true)
                                {
                                    FiiDurDouble = ts.TotalMilliseconds;
                                }

                                iiCountIn++;
                            }

                            else if (iiCountIn == 5)
                            {
                                iiCountIn++;
                            }

                            else if (iiCountIn == 6)
                            {
                                iiCountIn++;
                            }

                            else if (iiCountIn == 7)
                            {
                                iiCountIn++;
                            }

                            else if (iiCountIn == 8)
                            {
                                FiiKind = htmlReaderLine1;
                                iiCountIn++;
                            }

                            else if (iiCountIn == 9)
                            {
                                codelong = htmlReaderLine1;
                                iiCountIn++;
                            }

                            else if (iiCountIn == 10)
                            {
                                iiCountIn++;
                            }

                            else if (iiCountIn == 11)
                            {
                                int.TryParse(htmlReaderLine1, out FiiVideoWidth);
                                iiCountIn++;
                            }

                            else if (iiCountIn == 12)
                            {
                                int.TryParse(htmlReaderLine1, out FiiVideoHeight);
                                iiCountIn++;
                            }

                            else if (iiCountIn == 13)
                            {
                                int.TryParse(htmlReaderLine1, out FiiFrameRate);
                                iiCountIn++;
                            }

                            else if (iiCountIn == 14)
                            {
                                FiiTimeCreated = htmlReaderLine1;
                                iiCountIn++;
                            }

                            else if (iiCountIn == 15)
                            {
                                FiiTimeModified = htmlReaderLine1;
                                iiCountIn++;
                            }

                            else if (iiCountIn == 16)
                            {
                                iiCountIn++;
                            }

                            else if (iiCountIn == 17)
                            {
                                // Cell 17 is trimmed and stripped of double quotes.
                                FiiPath = htmlReaderLine1;
                                FiiPath = FiiPath.Trim();
                                FiiPath = FiiPath.Replace("\"", "");

                                // A missing path without "/" is reported with Row_ and the "<tr>"
                                // count, and nowSearch marks the row so that it is dropped instead
                                // of added.
                                if (System.IO.File.Exists(FiiPath) == false && FiiPath.Contains("/") == false)
                                {
                                    nowSearch = "yy";
                                    sbb.Append("\nRow_" + iindex7 + "\t" + FiiPath);
                                    informIndex22++;
                                }

                                // The codec split and the optional lookup work as in the text
                                // import; they run here, after the path is known.
                                if (string.IsNullOrWhiteSpace(codelong) == false)
                                {
                                    string[] arrr = codelong.Split("___");
                                    if (arrr.Length == 2)
                                    {
                                        FiiCodecSh = arrr[0];
                                        FiiCodecLo = arrr[1];
                                    }
                                }

                                if (ToggleCodecColumnFill.IsOn == true)
                                {
                                    if (string.IsNullOrWhiteSpace(FiiCodecSh) == true || string.IsNullOrWhiteSpace(FiiCodecLo) == true)
                                    {
                                        FiiCodecLo = vooo.GetCodecLongNameOnly(FiiPath, FiiKind);
                                        FiiCodecSh = vooo.ffprobeCodecShort;
                                    }
                                }

                                iiCountIn++;
                            }

                            else if (iiCountIn == 18)
                            {
                                // The sort key is built as in the text import, from the name part
                                // before the last ".__" followed by the end words.
                                FiiLastWords = htmlReaderLine1;
                                if (string.IsNullOrWhiteSpace(FiiLastWords) == false)
                                {
                                    string ddd = Path.GetFileNameWithoutExtension(FiiPath);
                                    int asindex = ddd.LastIndexOf(".__");
                                    if (asindex >= 0)
                                    {
                                        FiiLastForSort = Path.Combine(Path.GetDirectoryName(FiiPath), ddd.Substring(0, asindex) + FiiLastWords);
                                    }
                                }

                                iiCountIn++;
                            }

                            else if (nowSearch == "yy")
                            {
                                // The first cell after the 18th finishes the row: a row marked
                                // missing is dropped here and the position restarts at 1. Rows are
                                // added only when some cell follows the 18th, because a following
                                // "<tr>" resets the position before this branch is reached.
                                nowSearch = "";
                                iiCountIn = 1;
                                continue;
                            }

                            else
                            {
                                // Otherwise the row is completed as in the text import: probed if
                                // it has no duration and a "/" path without spaces, given fixed
                                // values for kinds "-" and "??", then added, which also resets the
                                // position.
                                if (FiiDurDouble <= 0)
                                {
                                    //In case of linux
                                    if (FiiPath.Contains("/") == true && FiiPath.Contains(" ") == false)
                                    {
                                        vooo.FindOutInfoByProbeOnly(FiiPath, "yy", "");
                                        FiiKind = vooo.KindCurrentKind;
                                        FiiDurDouble = vooo.ffprobeDurationDouble;
                                        FiiVideoWidth = vooo.ffprobeVideoWidthInt;
                                        FiiVideoHeight = vooo.ffprobeVideoHeightInt;
                                        FiiFrameRate = vooo.ffprobeFrameRateInt;
                                        FiiCodecLo = vooo.ffprobeCodecLong;
                                        FiiCodecSh = vooo.ffprobeCodecShort;
                                    }
                                }

                                if (FiiKind == "-")
                                {
                                    FiiDurDouble = 85536001000;
                                    FiiVideoWidth = 99991;
                                    FiiVideoHeight = 99991;
                                    FiiFrameRate = 99991;
                                }
                                else if (FiiKind == "??")
                                {
                                    FiiDurDouble = 85536009000;
                                    FiiVideoWidth = 99999;
                                    FiiVideoHeight = 99999;
                                    FiiFrameRate = 99999;
                                }

                                HtmlAddToFileList();
                            }
                        }
                    }
                }

                // Awaited once after all rows, before the result messages.
                await listViewCountIsAbove1000Void();

                // Reported rows take precedence; the zero-added message is shown only when nothing
                // was reported.
                if (sbb.ToString() != "")
                {
                    vooo.MessageBoxMaOKAndClip("Unable to import the following " + informIndex22 + " rows .\n" + sbb.ToString(), "File List Open Void , Html , Not exist");
                    return;
                }

                if (iiAddedOne <= 0)
                {
                    MainWindowVM.MessageBoxMaOKOnly(SsFailedToImportFile, "File List Open Void , Html , FileCount is 0");
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception from any step, including reading the file, ends the import here;
                // items already added stay in the list.
                MainWindowVM.MessageBoxMaOKAndCliStatic(SsFailedToImportFile + "\n\n" + ex.ToString(), "Catch , File List Open Void , Html");
            }
            finally
            {
                // Clears the import flag on every exit, including the early return after the
                // first-line check.
                UndoNotToAdd = "";

            }
        }

        #endregion
    }
}
