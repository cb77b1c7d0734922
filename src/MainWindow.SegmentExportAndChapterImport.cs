/*
 * Exports the project's segment list to a plain-text, HTML or Excel file, turns the placed
 * bookmarks into chapters for the opened media file, and wires up the buttons of the chapter
 * import input box. Each export first asks SegExportPathVoid for a target path. That path is built
 * from the opened file or the first segment's source, and it is renamed, moved or shortened when
 * needed. An empty result stops the export. The HTML and Excel writers share one column layout:
 * seven fixed columns, widened to seventeen with per-source details when the segments come from
 * diverse sources. TimeStampButtonTextVoid keeps two groups of numbered counter labels up to date.
 */
using BespokeFusion;
using MahApps.Metro.Controls;
using Microsoft.VisualBasic;
using NPOI.SS.Formula;
using NPOI.SS.Formula.Functions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using LibVLCSharp.Shared;
using HorizontalAlignment = NPOI.SS.UserModel.HorizontalAlignment;

namespace SelvaTro
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Writes iCount into the one label picked by ssIndex. The values "1" to "7" select
        /// TimeStampTempSave1_Text to TimeStampTempSave7_Text, and "m1" to "m14" select
        /// SegmentSaveOpen_m1 to SegmentSaveOpen_m14. Any other index sets no label, though the
        /// resets below can still run for it.
        /// </summary>
        public void TimeStampButtonTextVoid(string ssIndex, int iCount)
        {
            // When opened other than media file , the button is " 1 " by setting , so it should be cleared at this time
            if (!ssIndex.StartsWith("m") && TimeStampTempSave1_Text.Content.ToString() == " 1 ") // Not Segment
            {
                TimeStampTempSave1_Text.Content = "0";
                TimeStampTempSave2_Text.Content = "0";
                TimeStampTempSave3_Text.Content = "0";
                TimeStampTempSave4_Text.Content = "0";
                TimeStampTempSave5_Text.Content = "0";
                TimeStampTempSave6_Text.Content = "0";
                TimeStampTempSave7_Text.Content = "0";
            }

            // The segment group has its own marker: while SegmentSaveOpen_m1 shows exactly " 8 ",
            // any "m" index first clears all fourteen labels. Because the reset runs before the
            // assignments below, the targeted label ends with the new count and not "0".
            if (ssIndex.StartsWith("m") && SegmentSaveOpen_m1.Content.ToString() == " 8 ") // Segment
            {
                SegmentSaveOpen_m1.Content = "0";
                SegmentSaveOpen_m2.Content = "0";
                SegmentSaveOpen_m3.Content = "0";
                SegmentSaveOpen_m4.Content = "0";
                SegmentSaveOpen_m5.Content = "0";
                SegmentSaveOpen_m6.Content = "0";
                SegmentSaveOpen_m7.Content = "0";
                SegmentSaveOpen_m8.Content = "0";
                SegmentSaveOpen_m9.Content = "0";
                SegmentSaveOpen_m10.Content = "0";
                SegmentSaveOpen_m11.Content = "0";
                SegmentSaveOpen_m12.Content = "0";
                SegmentSaveOpen_m13.Content = "0";
                SegmentSaveOpen_m14.Content = "0";
            }

            // Negative counts are shown as "0". For example, ("m3", -2) leaves SegmentSaveOpen_m3
            // reading "0", while ("2", 5) sets TimeStampTempSave2_Text to "5".
            string ss = iCount.ToString();
            if (iCount < 0) ss = "0";

            if (ssIndex == "1") TimeStampTempSave1_Text.Content = ss;
            if (ssIndex == "2") TimeStampTempSave2_Text.Content = ss;
            if (ssIndex == "3") TimeStampTempSave3_Text.Content = ss;
            if (ssIndex == "4") TimeStampTempSave4_Text.Content = ss;
            if (ssIndex == "5") TimeStampTempSave5_Text.Content = ss;
            if (ssIndex == "6") TimeStampTempSave6_Text.Content = ss;
            if (ssIndex == "7") TimeStampTempSave7_Text.Content = ss;

            if (ssIndex == "m1") SegmentSaveOpen_m1.Content = ss;
            if (ssIndex == "m2") SegmentSaveOpen_m2.Content = ss;
            if (ssIndex == "m3") SegmentSaveOpen_m3.Content = ss;
            if (ssIndex == "m4") SegmentSaveOpen_m4.Content = ss;
            if (ssIndex == "m5") SegmentSaveOpen_m5.Content = ss;
            if (ssIndex == "m6") SegmentSaveOpen_m6.Content = ss;
            if (ssIndex == "m7") SegmentSaveOpen_m7.Content = ss;
            if (ssIndex == "m8") SegmentSaveOpen_m8.Content = ss;
            if (ssIndex == "m9") SegmentSaveOpen_m9.Content = ss;
            if (ssIndex == "m10") SegmentSaveOpen_m10.Content = ss;
            if (ssIndex == "m11") SegmentSaveOpen_m11.Content = ss;
            if (ssIndex == "m12") SegmentSaveOpen_m12.Content = ss;
            if (ssIndex == "m13") SegmentSaveOpen_m13.Content = ss;
            if (ssIndex == "m14") SegmentSaveOpen_m14.Content = ss;
        }

        /// <summary>
        /// Only shows the notice, because the caller has already chosen the fallback path. Both the
        /// intended folder and FolderMyDocumentsKLVC are listed so the user can find where the file
        /// went.
        /// </summary>
        private void MessageVoidListSaveAtKlvcFol(string ssFolder) // When Segment list has no prepared filename , the list is saved at my document
        {
            vooo.MessageBoxMaOKAndClip(
                "The output file cannot be saved at the prearranged directory , because the file path is too long ." + "\n\n" + "Prearranged directory  ::  " + Environment.NewLine + ssFolder
                + "\n\n" + "Output file will be saved at  ::  " + Environment.NewLine + FolderMyDocumentsKLVC,
                "");
        }

        /// <summary>
        /// Builds the full output path for an export with extension ssExt, or returns "" when the
        /// user cancels the save dialog; callers treat "" as a signal to stop. It reads
        /// vooo.ProjectSegmentList[0], so it must only be called when the list holds at least one
        /// segment, which all three export handlers check first.
        /// </summary>
        private string SegExportPathVoid(string ssExt)
        {
            string ssName = pathOfOpenedFile;
            string ssURLyy = "";

            // When the opened path is not an existing file, the first segment's source file
            // becomes the name base. If that file does not exist either, ssURLyy sends the flow to
            // the save dialog below.
            if (!File.Exists(ssName))
            {
                ssName = vooo.ProjectSegmentList[ 0 ].SourceFile;
                if (File.Exists(ssName) == false) ssURLyy = "yy"; // The variable to have the video file name and the segment file name different from each other when the source file is open at URL
            }

            // Counts the distinct SourceFile values across all segments. Two or more switch to the
            // "diverse" file name.
            int iDistinct = vooo.ProjectSegmentList.Select(i => i.SourceFile).Distinct().Count();
            string ssPath = "";
            // Suffix added after the full source file name, extension included. With 3 segments
            // and ".txt" it reads "__3_Segments__", then the first segment's CutFrom as formatted
            // by TimeSS_ForCut_HourTwoDigit_F0, then "_.txt".
            string ssAddH = $"__{vooo.ProjectSegmentList.Count}_Segments__{TimeSS_ForCut_HourTwoDigit_F0(vooo.ProjectSegmentList[ 0 ].CutFrom)}_{ssExt}";
            if (vooo.URLOpened == "yy" || ssURLyy == "yy")
            {
                // With no local file to take a folder from, the user picks the location. The
                // suffix is added to whatever name they confirm, and cancelling returns "" at
                // once.
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.FileName = Path.GetFileName(pathOfOpenedFile);
                if (saveFileDialog.ShowDialog() == true)
                {
                    ssPath = saveFileDialog.FileName + ssAddH;
                }
                else
                    return "";
            }
            else
            {
                if (iDistinct >= 2) // When there are multiple source files
                {
                    string ssFileNameDi = Path.GetFileNameWithoutExtension(ssName);
                    // Source names without extension that are longer than 33 characters are cut to
                    // their first 33 and marked with " ~~". A 40-character name therefore keeps 33
                    // characters plus the marker, and then the source extension and ssExt follow.
                    if (ssFileNameDi.Length > 33)
                    {
                        ssFileNameDi = ssFileNameDi.Substring(0, 33) + " ~~";
                    }
                    string ssSegTxtPathDi = $"Segment_List__Source_files_are_diverse__{iDistinct}_Files__{vooo.ProjectSegmentList.Count}_Segments__{ssFileNameDi}{Path.GetExtension(ssName)}{ssExt}";
                    ssPath = Path.Combine(Path.GetDirectoryName(ssName), ssSegTxtPathDi);
                }
                else
                    ssPath = Path.Combine(Path.GetDirectoryName(ssName), Path.GetFileName(ssName) + ssAddH);
            }

            string ssTempFileName = Path.GetFileName(ssPath);
            string ssTempFolder = Path.GetDirectoryName(ssPath);
            if (ssExt == ".xlsx") // Because the brackets cannot be used when using NPOI , it is necessary to replace the brackets with other characters
            {
                if (ssTempFileName.Contains(@"[") || ssTempFileName.Contains(@"]"))
                {
                    // Only the file name changes; the folder part is joined back unchanged, so
                    // "clip[1]" in the name becomes "clip(1)".
                    ssTempFileName = ssTempFileName.Replace("[", "(").Replace("]", ")");
                    ssPath = Path.Combine(ssTempFolder, ssTempFileName);
                }
            }

            // Paths longer than 218 characters are moved into FolderMyDocumentsKLVC under the same
            // file name. If that is still too long and the source name without extension exceeds
            // 120 characters, the name is rebuilt from its first 100 characters, "~~", the source
            // extension and the suffix. The notice is shown whenever this branch is entered,
            // naming the original folder.
            if (ssPath.Length > 218)
            {
                ssPath = Path.Combine(FolderMyDocumentsKLVC, ssTempFileName);
                if (ssPath.Length > 218)
                {
                    if ((Path.GetFileNameWithoutExtension(ssName)).Length > 120)
                    {
                        ssTempFileName = Path.GetFileNameWithoutExtension(ssName).Substring(0, 100) + "~~" + Path.GetExtension(ssName) + ssAddH;
                    }
                    ssPath = Path.Combine(FolderMyDocumentsKLVC, ssTempFileName);
                }
                MessageVoidListSaveAtKlvcFol(ssTempFolder); // The message is shown to tell user that the text list cannot be saved at the intended place because the file name is too long
            }

            // The candidate path goes through vooo.IfFileExistAutoRename with 1, and its result is
            // the path the caller writes to.
            ssPath = vooo.IfFileExistAutoRename(ssPath, 1); // Change the file name because same file name exists
            return ssPath;
        }

        /// <summary>
        /// Writes the segment list as text through vooo.VoidSaveSegmentListForCut and then reports
        /// completion in one of two ways, depending on whether a media path is set.
        /// </summary>
        private void SegmentExportToText_Click(object sender, RoutedEventArgs e)
        {
            if (vooo.ProjectSegmentList.Count <= 0) return; // no segment to save

            string ssPath = SegExportPathVoid(".txt");
            if (ssPath == "") return;

            vooo.VoidSaveSegmentListForCut(pathOfOpenedFile, ssPath, "", "");
            if (vooo.CheckIfReturnAtVoid == "yy") // Used when checking whether a file has been deleted or not at "SaveSegmentListForCut" and converted into "Close" when it was left undeleted
            {
                // The flag is cleared before returning, so the next save does not stop on a stale
                // value.
                vooo.CheckIfReturnAtVoid = "";
                return;
            }

            if (string.IsNullOrWhiteSpace(pathOfOpenedFile)) // When media file list is saved after opened empty
            {
                vooo.messageVoidDoneAA(ssPath);
                return;
            }

            // Normal completion is a "Done" notice through ProgTimerA_MessageDoneA with 700,
            // followed by a system beep.
            ProgTimerA_MessageDoneA(700, "Done");
            System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>
        /// Writes the segments as one HTML table: a header row, one row per segment, and a closing
        /// "Created on ::" row. Any exception, including a failure to open the file, is passed to
        /// CatchVoidEx instead of being thrown on.
        /// </summary>
        private void SegmentExportToHtml_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) return; // no segment to save

                // Evaluated once before the path is chosen. A true result widens the header and
                // every data row from 8 to 17 cells.
                var BoolSeg = vooo.IfSegmentSourceDiverse();
                string ssPath = SegExportPathVoid(".html");
                if (ssPath == "") return;

                // The writer overwrites any existing file (append is false) and uses
                // Encoding.Default with a 16384-character buffer. The using block disposes it even
                // if a row throws.
                using (StreamWriter writer = new StreamWriter(ssPath, false, Encoding.Default, 16384))
                {
                    writer.WriteLine("<html><body><center><table border='1' cellpadding='0' cellspacing='0'>");
                    writer.WriteLine("<tr>"); // Start of first row

                    //HTML header creation
                    int iLoopCount = 8;
                    if (BoolSeg == true) iLoopCount = 17;
                    string ssHtmlFirstRow = "";

                    // Header labels are counted from 1, while the data loop counts from 0, so
                    // header cell i lines up with data column x = i - 1. Cell 1 shows the segment
                    // count wrapped in underscores, e.g. "_12_" for twelve segments, and the last
                    // of the 8 or 17 cells is always blank.
                    for (int i = 1; i <= iLoopCount; i++)
                    {
                        if (i == 1) ssHtmlFirstRow = "_" + vooo.ProjectSegmentList.Count + "_";
                        else if (i == 2) ssHtmlFirstRow = "Cut from";
                        else if (i == 3) ssHtmlFirstRow = "Cut to";
                        else if (i == 4) ssHtmlFirstRow = "Duration-Seg";
                        else if (i == 5) ssHtmlFirstRow = "Check";
                        else if (i == 6) ssHtmlFirstRow = "Comment";
                        else if (i == 7) ssHtmlFirstRow = "Time created";
                        else if (BoolSeg == true) // From here , when BoolSeg is true
                        {
                            if (i == 8) ssHtmlFirstRow = "File name";
                            else if (i == 9) ssHtmlFirstRow = "Duration-Source";
                            else if (i == 10) ssHtmlFirstRow = "_Kind_";
                            else if (i == 11) ssHtmlFirstRow = "Codec";
                            else if (i == 12) ssHtmlFirstRow = "Width";
                            else if (i == 13) ssHtmlFirstRow = "Height";
                            else if (i == 14) ssHtmlFirstRow = "Frame rate";
                            else if (i == 15) ssHtmlFirstRow = "File path";
                            else if (i == 16) ssHtmlFirstRow = "Start time";
                            else ssHtmlFirstRow = "";
                        }
                        else
                            ssHtmlFirstRow = "";
                        
                        writer.WriteLine("<td align='center' valign='middle'>" + ssHtmlFirstRow + "</td>");
                    }
                    writer.WriteLine("</tr>"); // End of first row

                    string ssComm = "";
                    string ssStrTemp = "";

                    for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                    {
                        ProjectSettings model = vooo.ProjectSegmentList[ i ];
                        writer.WriteLine("<tr>"); // Start of second row

                        ssComm = model.SegmentCommentString;
                        // The exact text "   Comment   ", spaces included, counts as no comment
                        // and is exported as an empty cell.
                        if (ssComm == "   Comment   ")
                        {
                            ssComm = "";
                        }

                        // Columns 0 to 6 are always filled: the row number from 1, the cut start,
                        // the cut end, CutTo minus CutFrom as the segment length, the check state
                        // as "True" or "False", the comment and the creation time. Columns 7 to 15
                        // carry source details only when BoolSeg is true, and column 16 stays
                        // empty.
                        for (int x = 0; x < iLoopCount; x++)
                        {
                            if (x == 0) ssStrTemp = (i + 1).ToString();
                            else if (x == 1) ssStrTemp = TimeSS_DayY_F0or3(model.CutFrom);
                            else if (x == 2) ssStrTemp = TimeSS_DayY_F0or3(model.CutTo);
                            else if (x == 3) ssStrTemp = TimeSS_DayY_F0or3(model.CutTo - model.CutFrom);
                            else if (x == 4) ssStrTemp = model.SegmentCheckBoxBool.ToString();
                            else if (x == 5) ssStrTemp = ssComm;
                            else if (x == 6) ssStrTemp = model.SegTimeCreated;
                            else if (BoolSeg == true)
                            {
                                if (x == 7) ssStrTemp = Path.GetFileName(model.SourceFile);
                                else if (x == 8) ssStrTemp = model.MaxDuration.ToString(); 
                                else if (x == 9) ssStrTemp = model.SourceFileKind;
                                else if (x == 10) ssStrTemp = model.SegmentCodecSh;
                                else if (x == 11) ssStrTemp = model.SegmentFrameWidth.ToString(); 
                                else if (x == 12) ssStrTemp = model.SegmentFrameHeight.ToString();
                                else if (x == 13) ssStrTemp = model.SegmentFrameRate.ToString();
                                else if (x == 14) ssStrTemp = model.SourceFile;
                                else if (x == 15) ssStrTemp = model.SourceStartTimeP.ToString();
                                else ssStrTemp = "";
                            }
                            else
                                ssStrTemp = "";

                            
                            // Alignment defaults to left. Only the row number and, for diverse
                            // sources, Kind are centered, and Width, Height and Frame rate are
                            // right-aligned.
                            string ssAlign = "left";
                            if (x == 0) ssAlign = "center";
                            else if (x == 1 || x == 2 || x == 3 || x == 4 || x == 5) ssAlign = "left";
                            else if (x == 6) ssAlign = "left"; // TimeCreated
                            else if (x == 7 || x == 8) ssAlign = "left"; // Name Duration
                            else if (BoolSeg == true)
                            {
                                if (x == 9) ssAlign = "center"; // Kind
                                else if (x == 10) ssAlign = "left"; // Codec
                                else if (x == 11) ssAlign = "right"; // Width
                                else if (x == 12) ssAlign = "right"; // Height
                                else if (x == 13) ssAlign = "right"; // Frame rate
                                else if (x == 14) ssAlign = "left"; // Path
                            }

                            writer.WriteLine($"<td align='{ssAlign}' valign='middle'>{ssStrTemp}</td>");
                        }
                        writer.WriteLine("</tr>"); // End of second row
                    }

                    // Bottom-most row
                    writer.WriteLine("<tr>");
                    // The footer row has three cells: an empty one, the label, and the local time
                    // from DateTime.Now in the current culture's default format.
                    writer.WriteLine("<td align='center' valign='middle'>" + "" + "</td>");
                    writer.WriteLine("<td align='center' valign='middle'>" + "Created on ::" + "</td>");
                    writer.WriteLine("<td align='center' valign='middle'>" + DateTime.Now.ToString() + "</td>");
                    writer.WriteLine("</tr>");

                    writer.WriteLine("</table></center></body></html>");
                    writer.Close();

                    // The completion notice runs inside the using block, after the stream has been
                    // closed.
                    ProgTimerA_MessageDoneA(700, "Done");
                    System.Media.SystemSounds.Beep.Play();
                }
            }
            catch (Exception ev)
            {
                CatchVoidEx("\n\n" + ev.ToString(), "Catch, Segment Save Html");
            }
        }

        /// <summary>
        /// Builds an .xlsx workbook with NPOI in the same column layout as the HTML export, with a
        /// frozen header, fixed column widths and numeric cells where values are numbers. It
        /// returns early when BoolFileNotExistNPOI("save", "yy") returns true or when there are no
        /// segments. Failures after that go to CatchVoidEx.
        /// </summary>
        private void SegmentExportToExcel_Click(object sender, RoutedEventArgs e)
        {
            if (BoolFileNotExistNPOI("save", "yy") == true) return;

            int iSegCol = vooo.ProjectSegmentList.Count;
            if (iSegCol <= 0) return; // no segment to save
            string ssName = vooo.ProjectSegmentList[0].SourceFile;
            try
            {
                var BoolSeg = vooo.IfSegmentSourceDiverse();
                string ssPath = SegExportPathVoid(".xlsx");
                if (ssPath == "") return;

                ISheet sheet = null;
                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // access until the stream is disposed. The workbook is built in memory and written
                // in one call at the end.
                using (FileStream fileWriter = new FileStream(ssPath, FileMode.Create, FileAccess.Write, FileShare.None, 16384))
                {
                    //----------- Create a new excel workbook -----------
                    IWorkbook workbook = new XSSFWorkbook(); //Open work book
                    // The sheet name carries the count, e.g. "Segment_List_5s" for five segments.
                    // The pane freeze that follows splits at row 1, so the header row stays in
                    // view while scrolling.
                    if (workbook != null) sheet = workbook.CreateSheet("Segment_List_" + iSegCol + "s"); //Create new worksheet
                    else return; // This is for preventing the warning message due to no check "null"

                    //----------- Create a first sheet ----------
                    sheet.CreateFreezePane(0, 1); // Fix column
                    
                    // Change colummn-width
                    int iOneWidth = 256; //Width

                    //Single-byte characters are counted in 256 , whereas double-byte characters are counted in 512 . Thus , the unit for counting aimed at column width setting is only half the size (256) . 
                    sheet.SetColumnWidth(0, 6 * iOneWidth); 
                    // NPOI widths are in 1/256 of a character, so 17 * 256 gives about 17
                    // characters for each of the three time columns. The comment column gets 42
                    // characters and the creation time gets 29.
                    sheet.SetColumnWidth(1, 17 * iOneWidth);
                    sheet.SetColumnWidth(2, 17 * iOneWidth);
                    sheet.SetColumnWidth(3, 17 * iOneWidth);
                    sheet.SetColumnWidth(4, 8 * iOneWidth);
                    sheet.SetColumnWidth(5, 42 * iOneWidth);

                    sheet.SetColumnWidth(6, 29 * iOneWidth);

                    if (BoolSeg == true)
                    {
                        // The extra widths for columns 7 to 16 are set only for diverse sources,
                        // matching the 17 cells written in each row.
                        sheet.SetColumnWidth(7, 42 * iOneWidth);
                        sheet.SetColumnWidth(8, 17 * iOneWidth);
                        sheet.SetColumnWidth(9, 7 * iOneWidth);
                        sheet.SetColumnWidth(10, 25 * iOneWidth);
                        sheet.SetColumnWidth(11, 7 * iOneWidth);
                        sheet.SetColumnWidth(12, 7 * iOneWidth);
                        sheet.SetColumnWidth(13, 10 * iOneWidth);
                        sheet.SetColumnWidth(14, 88 * iOneWidth);
                        sheet.SetColumnWidth(15, 17 * iOneWidth);
                        sheet.SetColumnWidth(16, 5 * iOneWidth);
                    }

                    int iLoopCount = 8;
                    if (BoolSeg == true)
                    {
                        iLoopCount = 17;
                    }

                    // One bold, 12-point, centered style is created once and shared by every
                    // header cell.
                    IFont windowFont = workbook.CreateFont();
                    windowFont.IsBold = true;
                    windowFont.FontHeightInPoints = 12;
                    ICellStyle windowFontColor = workbook.CreateCellStyle();
                    windowFontColor.SetFont(windowFont);
                    windowFontColor.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center; //Alignment
                    // "windowFontColor" is common cell-style .

                    string strKind = "";
                    IRow hssfRow = sheet.CreateRow(0); //Create first row
                    for (int i = 0; i < iLoopCount; i++)
                    {
                        ICell cell = hssfRow.CreateCell(i); //Add cell

                        cell.CellStyle = (windowFontColor);

                        // Cell 0 holds the plain segment count, e.g. "5", without the underscores
                        // of the HTML header. Kind is also written without underscores.
                        if (i == 0) strKind = iSegCol.ToString();
                        else if (i == 1) strKind = "Cut from";
                        else if (i == 2) strKind = "Cut to";
                        else if (i == 3) strKind = "Duration-Seg";
                        else if (i == 4) strKind = "Check";
                        else if (i == 5) strKind = "Comment";
                        else if (i == 6) strKind = "Time created";

                        else if (BoolSeg == true)
                        {
                            if (i == 7) strKind = "File name";
                            else if (i == 8) strKind = "Duration-Source";
                            else if (i == 9) strKind = "Kind";
                            else if (i == 10) strKind = "Codec";
                            else if (i == 11) strKind = "Width";
                            else if (i == 12) strKind = "Height";
                            else if (i == 13) strKind = "Frame rate";
                            else if (i == 14) strKind = "File path";
                            else if (i == 15) strKind = "Start time";
                            else strKind = "";
                        }
                        else
                            strKind = "";

                        cell.SetCellValue(strKind);
                    }
                    // strKind is used as the collecting box for different values at processing 

                    //---------- Value loop -----------
                    ICellStyle noRightStyle = workbook.CreateCellStyle();
                    // Despite its name, noRightStyle centers its cells. It is applied to Check,
                    // Time created, Kind and the footer label.
                    noRightStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;

                    ICellStyle RightStyle = workbook.CreateCellStyle();
                    // RightStyle is used only for the "-" placeholder written when a width, height
                    // or frame rate is negative.
                    RightStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Right;

                    string ssComm = "";
                    string ssStrTemp = "";
                    // iStrTemp carries numeric values and ssStrTemp carries text. Each cell reads
                    // the variable its column uses, so the other variable keeps whatever an
                    // earlier column left in it.
                    int iStrTemp = 0;
                    for (int i = 0; i < vooo.ProjectSegmentList.Count; i++)
                    {
                        ProjectSettings model = vooo.ProjectSegmentList[ i ];
                        IRow row = sheet.CreateRow(i + 1); //Create Row

                        // As in the HTML export, the exact placeholder "   Comment   " becomes an
                        // empty cell.
                        ssComm = model.SegmentCommentString;
                        if (ssComm == "   Comment   ")
                        {
                            ssComm = "";
                        }

                        for (int j = 0; j < iLoopCount; j++)
                        {
                            // The cut times, the duration, the check state, the source duration
                            // and the start time are stored as strings with a leading apostrophe;
                            // a checked segment, for example, gives "'True".
                            if (j == 0) iStrTemp = i + 1;
                            else if (j == 1) ssStrTemp = "'" + TimeSS_DayY_F0or3(model.CutFrom);
                            else if (j == 2) ssStrTemp = "'" + TimeSS_DayY_F0or3(model.CutTo);
                            else if (j == 3) ssStrTemp = "'" + TimeSS_DayY_F0or3(model.CutTo - model.CutFrom);
                            else if (j == 4) ssStrTemp = $"'{model.SegmentCheckBoxBool}";
                            else if (j == 5) ssStrTemp = ssComm;
                            else if (j == 6) ssStrTemp = model.SegTimeCreated;

                            else if (BoolSeg == true)
                            {
                                if (j == 7) ssStrTemp = Path.GetFileName(model.SourceFile);
                                else if (j == 8) ssStrTemp = $"'{model.MaxDuration}";
                                else if (j == 9) ssStrTemp = model.SourceFileKind;
                                else if (j == 10) ssStrTemp = model.SegmentCodecSh;
                                else if (j == 11) iStrTemp = model.SegmentFrameWidth;
                                else if (j == 12) iStrTemp = model.SegmentFrameHeight;
                                else if (j == 13) iStrTemp = model.SegmentFrameRate;
                                else if (j == 14) ssStrTemp = model.SourceFile;
                                else if (j == 15) ssStrTemp = $"'{model.SourceStartTimeP}";
                                else ssStrTemp = "";
                            }
                            else
                                ssStrTemp = "";
                            

                            ICell cell = row.CreateCell(j); //Add Cell
                            // Column 0 is the 1-based row number as a numeric cell. Width, height
                            // and frame rate become numeric cells when zero or above, and a
                            // right-aligned "-" text cell when negative, so -1 shows as "-".
                            if (j == 0)
                            {
                                cell.SetCellValue(iStrTemp);
                            }
                            else if (BoolSeg == true &&
                                    (j == 11 || j == 12 || j == 13)) //Change to "Right alignment"
                            {
                                if (iStrTemp >= 0)
                                    cell.SetCellValue(iStrTemp);
                                else
                                {
                                    cell.SetCellValue("-");
                                    cell.CellStyle = (RightStyle);
                                }
                            }
                            else cell.SetCellValue(ssStrTemp);

                            // Center the filed of whether "Check" is true or false or "TimeCreated"
                            if (j == 4 || j == 6) cell.CellStyle = noRightStyle;

                            // Cetering of "Kind"
                            if (BoolSeg == true)
                            {
                                // Kind is centered only when the diverse layout writes that column
                                // at all.
                                if (j == 9) cell.CellStyle = noRightStyle;
                            }
                        }
                        // Value loop end
                    }

                    // Add creation of "Created on ::" row
                    IRow hssfRowX = sheet.CreateRow(iSegCol + 1);
                    // The footer row comes right after the last segment at index iSegCol + 1, e.g.
                    // row 6 for five segments. The label goes in column 1 and the time in column
                    // 2.
                    ICell cellX = hssfRowX.CreateCell(1);
                    cellX.SetCellValue("Created on ::");
                    cellX.CellStyle = (noRightStyle);
                    hssfRowX.CreateCell(2).SetCellValue(" " + DateTime.Now.ToString());

                    // Nothing reaches the file until this call writes the whole workbook into the
                    // open stream.
                    workbook.Write(fileWriter, false); //Write
                    fileWriter.Close();

                    ProgTimerA_MessageDoneA(700, "Done");
                    System.Media.SystemSounds.Beep.Play();
                }
            }
            catch (Exception ee)
            {
                CatchVoidEx("\n\n" + ee.ToString(), "Catch, Segment Save Task , Excel");
            }
        }

        /// <summary>
        /// Turns the bookmarks in vooo.BooClaList into chapters for the opened file. It stops
        /// silently when no existing file is open and shows a notice when there are no bookmarks.
        /// Otherwise it fills the two merge lists in time order and awaits vooo.ChapterAddForMerge
        /// with "Bookmark", the file path and "yy". Any exception, including one from the awaited
        /// call, goes to CatchVoidEx.
        /// </summary>
        private async void ChapterAddToCurrentFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(pathOfOpenedFile) || File.Exists(pathOfOpenedFile) == false) return; // Cannot add chapter because the file is not available or not supported
                if (vooo.BooClaList.Count <= 0)
                {
                    MainWindowVM.MessageBoxMaOKOnly("Unable to proceed because there is no bookmark placed .", "");
                    return;
                }
                if (mmkk.IsPlaying) mmkk.SetPause(true);

                // The variable common to creating chapter with FFmpeg
                vooo.MergeSegListDur.Clear();
                // The two lists are index-aligned: entry k of MergeSegListDur pairs with entry k
                // of MergeSegListComm. The leading zero time pairs with the leading placeholder
                // text.
                vooo.MergeSegListDur.Add(TimeSpan.Zero);
                vooo.MergeSegListComm.Clear();
                vooo.MergeSegListComm.Add("asdERT567Comment"); // It is necessary to make a dummy because the mechanism of the main program is designed in this way

                int ii1 = 0; int i3 = 0;
                // ll1 and ll2 are filled in parallel, so a bookmark's time and its comment sit at
                // the same index. A bookmark whose IfCommented is not 1 contributes an empty
                // comment.
                List<double> ll1 = new List<double>(8);
                List<string> ll2 = new List<string>(8);
                for (int i = 0; i < vooo.BooClaList.Count; i++)
                {
                    ll1.Add(vooo.BooClaList[ i ].CurTimeDouble);
                    if (vooo.BooClaList[ i ].IfCommented == 1)
                    {
                        ll2.Add(vooo.BooClaList[ i ].BooComment);
                    }
                    else
                        ll2.Add("");
                }

                double dLow = 0.0; string ssCom1 = "";
                var verySort = ll1.ToList(); verySort.Sort(); // This list is for sorting "ll1" , the source for Bookmark info , because Bookmarks are placed erratically on the bar and "ll1" and "ll2" must be sorted in order

                // For each sorted time, IndexOf finds the first remaining match in ll1 and takes
                // the paired comment. Both entries are then removed, so a repeated time picks the
                // next bookmark. Example: times 30, 10 and 20 with comments "A", "" and "C" give
                // 10 "Chapter 1", 20 "C" and 30 "A". Because ii1 counts every sorted time, a blank
                // comment is named after its rank in time order.
                for (int i = 0; i < verySort.Count; i++)
                {
                    ii1++;
                    dLow = verySort[ i ];
                    i3 = ll1.IndexOf(dLow);
                    if (i3 >= 0)
                    {
                        ssCom1 = ll2[ i3 ];
                        if (ssCom1 == "") ssCom1 = $"Chapter {ii1}";
                        vooo.MergeSegListDur.Add(TimeSpan.FromSeconds(dLow));
                        vooo.MergeSegListComm.Add(ssCom1);

                        ll1.RemoveAt(i3); ll2.RemoveAt(i3);
                    }
                }

                await vooo.ChapterAddForMerge("Bookmark", pathOfOpenedFile, "yy");
            }
            catch (Exception eeee)
            {
                CatchVoidEx("\n\n" + eeee.ToString(), "Catch, Chapter Add To Current File_Click");
            }
        }

        private void YouTubeChapterImportByInputbox_Segment_Click(object sender, RoutedEventArgs e)
        {
            // Shows the chapter import panel, passing both the panel and its text box to
            // VideoScreenCenterBottomVoidVisible.
            VideoScreenCenterBottomVoidVisible(YouTubeChapterImportInputboxRoot, YouTubeChapterImportTextBox);
        }
        private void YouTubeChapterImportWindowClearText_Click(object sender, RoutedEventArgs e)
        {
            YouTubeChapterImportTextBox.Text = "";
        }

        private void YouTubeChapterImportWindowImportAsBookmark_Click(object sender, RoutedEventArgs e)
        {
            // Both import buttons send the text box content to YouTubeChapterImportVoid with an
            // empty first argument. Only the final mode string differs: "Bookmark" here and
            // "Segment" below. Neither handler clears the box itself.
            YouTubeChapterImportVoid("", YouTubeChapterImportTextBox.Text, "Bookmark");
        }

        private void YouTubeChapterImportWindowImportAsSegment_Click(object sender, RoutedEventArgs e)
        {
            YouTubeChapterImportVoid("", YouTubeChapterImportTextBox.Text, "Segment");
        }

        private void YouTubeChapterImportWindowCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only collapses the panel through VideoScreenCenterBottomVoidCollapse and
            // leaves the text box untouched here.
            VideoScreenCenterBottomVoidCollapse(YouTubeChapterImportInputboxRoot);
        }
    }
}
