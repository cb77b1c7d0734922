using MahApps.Metro.Controls;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Path = System.IO.Path;

namespace SelvaTro
{
    // Cut results, bookmark lists and history, chapter text, segment import
    public partial class MainWindow : MetroWindow
    {
        #region Cut results

        /// <summary>
        /// Lists a finished output file in the cut-result list and in the play list of results.
        /// FromWhere "AddChapter" means the file may have been rewritten in place, so a row already
        /// holding that path is refreshed instead of added again. ssManyCut "yy" means the result
        /// comes from diverse sources, which lie in several folders, so the row names its folder.
        /// </summary>
        public Task CutResultFileListAddVoid(string ssPath, string FromWhere = "", string ssManyCut = "")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ssPath) || !File.Exists(ssPath)) { return Task.CompletedTask; }
                CutResultClassOO? row = null;
                if (FromWhere == "AddChapter")
                {
                    row = vooo.CutResultFileListOO.FirstOrDefault(o => string.Equals(o.CutResultClassFilePath, ssPath, StringComparison.OrdinalIgnoreCase));
                }

                // "yy" forces a fresh probe, since an output may reuse the name of an earlier one.
                string ssKind = vooo.FindOutAudioOrVideo(ssPath, "yy");
                double diDura = vooo.ffprobeDurationDouble;
                int iiWidth = vooo.ffprobeVideoWidthInt, iiHeight = vooo.ffprobeVideoHeightInt, iiFps = vooo.ffprobeFrameRateInt;
                if (ssKind == "Image" && !ssPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase)) { iiFps = 0; }
                long llSize = GetFileSize(ssPath);

                bool bbNew = row == null;
                row ??= new CutResultClassOO { CutResultClassForSortWord = "", CutResultClassForBlankSpace = "" };
                row.CutResultClassFilePath = ssPath;
                row.CutResultClassFileName = ssManyCut == "yy"
                    ? Path.Combine(Path.GetDirectoryName(ssPath) ?? "", Path.GetFileNameWithoutExtension(ssPath))
                    : Path.GetFileNameWithoutExtension(ssPath);
                row.CutResultClassDuration = FormatTimeSpanToStringForFileList(TimeSpan.FromMilliseconds(diDura), ssPath, ssKind);
                row.CutResultClassDurationOriginalDouble = diDura;
                row.CutResultClassFileSize = llSize;
                row.CutResultClassFileSizeForDisplay = FormatByteForDisplay(llSize);
                row.CutResultClassFileExt = Path.GetExtension(ssPath);
                row.CutResultClassKindString = ssKind;
                row.CutResultClassVideoWidthInt = iiWidth;
                row.CutResultClassVideoWidthString = FormatIntToStringForListView(iiWidth, ssKind, "Width");
                row.CutResultClassVideoHeightInt = iiHeight;
                row.CutResultClassVideoHeightString = FormatIntToStringForListView(iiHeight, ssKind, "Heigh");
                row.CutResultClassFrameRateInt = iiFps;
                row.CutResultClassFrameRateString = FormatIntToStringForListView(iiFps, ssKind, "FrameRate");
                row.CutResultClassCreationTime = Microsoft.VisualBasic.Strings.Format(File.GetCreationTime(ssPath), "yyyy-MM-dd  tt hh:mm:ss");
                row.CutResultClassModifiedTime = Microsoft.VisualBasic.Strings.Format(File.GetLastWriteTime(ssPath), "yyyy-MM-dd  tt hh:mm:ss");

                if (bbNew)
                {
                    row.CutResultClassIndex = vooo.CutResultFileListOO.Count + 1;
                    vooo.CutResultFileListOO.Add(row);
                    vooo.CutResultListForPlayOO.Add(ssPath);
                }
                else
                {
                    // Replacing the row at its own place makes the list show the new values.
                    int ii = vooo.CutResultFileListOO.IndexOf(row);
                    vooo.CutResultFileListOO[ii] = row;
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Cut Result File List Add Void");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Numbers the result rows from 1 in list order and rebuilds the play list in that order.
        /// </summary>
        public void CutResultColumnIndexHeaderVoid()
        {
            vooo.CutResultListForPlayOO.Clear();
            for (int ii = 0; ii < vooo.CutResultFileListOO.Count; ii++)
            {
                vooo.CutResultFileListOO[ii].CutResultClassIndex = ii + 1;
                vooo.CutResultListForPlayOO.Add(vooo.CutResultFileListOO[ii].CutResultClassFilePath ?? "");
            }
        }

        public async Task PlayCutResult_Next_Task()
        {
            await PlayCutResultStepTask(1, "CutResultNext");
        }

        public async Task PlayCutResult_Prev_Task()
        {
            await PlayCutResultStepTask(-1, "CutResultPrev");
        }

        private async void CutResultPlayNext_Click(object sender, RoutedEventArgs e)
        {
            await PlayCutResult_Next_Task();
        }

        private async void CutResultPlayPrev_Click(object sender, RoutedEventArgs e)
        {
            await PlayCutResult_Prev_Task();
        }

        /// <summary>
        /// Opens the cut result after (1) or before (-1) the opened file, wrapping at the ends, and
        /// keeps auto-play on the result list. The mode that was set before is saved, so playing a
        /// segment of another source restores it.
        /// </summary>
        private async Task PlayCutResultStepTask(int step, string ssMode)
        {
            try
            {
                List<string> list = vooo.CutResultListForPlayOO;
                int count = list.Count;
                if (count < 1) { return; }
                int index = list.FindIndex(o => string.Equals(o, pathOfOpenedFile, StringComparison.OrdinalIgnoreCase));
                if (index >= 0 && count < 2) { return; }
                // With the opened file not in the list, Next starts at the first result and Prev at the last.
                index = index < 0 ? (step > 0 ? 0 : count - 1) : (index + step + count) % count;
                string newFile = list[index];
                if (!File.Exists(newFile)) { vooo.MessageVoidNotExistFile(newFile, "Play Cut Result", ""); return; }
                await OpenNextPrevFileVoid(pathOfOpenedFile, newFile, "CutResult", index);
                if (vooo.CheckIfReturnAtVoid == "yy") { vooo.CheckIfReturnAtVoid = ""; return; }
                if (!MediaEndedIfPlayNextFile.StartsWith("CutResult") && MediaEndedIfPlayNextFile != "Separator")
                {
                    MediaEndedIfPlayStringPrev = MediaEndedIfPlayNextFile;
                }
                MediaEndedIfPlayNextFile = ssMode;
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Play Cut Result");
            }
        }

        #endregion

        #region Bookmark index, history, auto-save

        /// <summary>
        /// Marks the bookmark at index as the current one (orange; the others keep the default
        /// yellow) and returns the index, or -1 when it is out of range.
        /// </summary>
        private int BooIndexVoid(int index)
        {
            if (index < 0 || index >= vooo.BooClaList.Count) { index = -1; }
            for (int ii = 0; ii < vooo.BooClaList.Count; ii++)
            {
                Color want = ii == index ? Color.FromRgb(0xFF, 0x7F, 0x27) : Color.FromRgb(0xFF, 0xC9, 0x0E);
                if (vooo.BooClaList[ii].BooBackground is SolidColorBrush sb && sb.Color == want) { continue; }
                vooo.BooClaList[ii].BooBackground = new SolidColorBrush(want);
            }
            return index;
        }

        /// <summary>
        /// Keeps the bookmarks of the file being closed, so reopening it in this run restores them.
        /// An empty bookmark list removes the file's entry. The auto-save runs here as well, since
        /// this is where a video is closed.
        /// </summary>
        public void BooHistorySave()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(pathOfOpenedFile)) { return; }
                BooAutoSaveVoid();
                int ii = BooHistoryPath.IndexOf(pathOfOpenedFile);
                if (ii >= 0)
                {
                    BooHistoryPath.RemoveAt(ii); BooHistoryComm.RemoveAt(ii); BooHistoryCreatedTime.RemoveAt(ii); BooHistoryTime.RemoveAt(ii);
                }
                if (vooo.BooClaList.Count <= 0) { return; }
                BooHistoryPath.Add(pathOfOpenedFile);
                // An uncommented bookmark keeps "", so it is numbered again on restore.
                BooHistoryComm.Add(vooo.BooClaList.Select(o => o.IfCommented == 1 ? o.BooComment : "").ToList());
                BooHistoryCreatedTime.Add(vooo.BooClaList.Select(o => o.CreatedTime).ToList());
                BooHistoryTime.Add(vooo.BooClaList.Select(o => o.CurTimeDouble).ToList());
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Bookmark History Save");
            }
        }

        private void BooHistoryOpen(int index)
        {
            try
            {
                if (index < 0 || index >= BooHistoryPath.Count) { return; }
                SliderBookmarkResetFull();
                for (int ii = 0; ii < BooHistoryTime[index].Count; ii++)
                {
                    if (BookmarkSliderVoid(BooHistoryTime[index][ii], BooHistoryCreatedTime[index][ii], BooHistoryComm[index][ii], "yy", -1, "") == "break") { break; }
                }
                BookmarkButtonJuTextVoid(0, "yy");
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Bookmark History Open");
            }
        }

        /// <summary>
        /// With auto-save on, writes the bookmarks of the opened local file as a list next to it.
        /// </summary>
        private void BooAutoSaveVoid()
        {
            if (!ToggleBookmarkAutoSave.IsOn || vooo.BooClaList.Count <= 0) { return; }
            if (vooo.URLOpened == "yy" || !File.Exists(pathOfOpenedFile)) { return; }
            BookmarkSaveVoid("AutoSave", "", "");
        }

        #endregion

        #region Bookmark list file

        /// <summary>
        /// The twin of SegExportPathVoid: "source name + ext__N_Bookmarks__first time_.ext" next to
        /// the opened file, a save dialog for a URL, the documents folder for paths over 218
        /// characters. An existing file gets a new name unless IfOverwrite is "yy". Returns "" when
        /// the dialog is cancelled.
        /// </summary>
        private string BooExportPathVoid(string ssKind, string ssExt, string IfOverwrite)
        {
            string ssName = pathOfOpenedFile;
            double ddFirst = vooo.BooClaList.Count > 0 ? vooo.BooClaList.Min(o => o.CurTimeDouble) : 0;
            string ssAddH = $"__{vooo.BooClaList.Count}_{ssKind}s__{TimeSS_ForCut_HourTwoDigit_F0(TimeSpan.FromSeconds(ddFirst))}_{ssExt}";
            string ssPath;
            if (vooo.URLOpened == "yy" || !File.Exists(ssName))
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.FileName = Path.GetFileName(ssName);
                if (saveFileDialog.ShowDialog() != true) { return ""; }
                ssPath = saveFileDialog.FileName + ssAddH;
            }
            else
            {
                ssPath = Path.Combine(Path.GetDirectoryName(ssName) ?? "", Path.GetFileName(ssName) + ssAddH);
            }

            string ssTempFileName = Path.GetFileName(ssPath);
            string ssTempFolder = Path.GetDirectoryName(ssPath) ?? "";
            // NPOI takes no square brackets in the file name.
            if (ssExt == ".xlsx" && (ssTempFileName.Contains('[') || ssTempFileName.Contains(']')))
            {
                ssTempFileName = ssTempFileName.Replace("[", "(").Replace("]", ")");
                ssPath = Path.Combine(ssTempFolder, ssTempFileName);
            }
            if (ssPath.Length > 218)
            {
                ssPath = Path.Combine(FolderMyDocumentsKLVC, ssTempFileName);
                MessageVoidListSaveAtKlvcFol(ssTempFolder);
            }
            return IfOverwrite == "yy" ? ssPath : vooo.IfFileExistAutoRename(ssPath, 1);
        }

        /// <summary>
        /// Writes the bookmarks in time order in the list layout of the segment text export:
        /// "  Bookmark_List_Start" (with the source path), then "  Bookmark\t_n\ttime\tcreated\tcomment"
        /// rows, then "  End". An empty PathCombine means the list goes next to the opened file; the
        /// auto-save there rewrites its own file rather than adding a renamed copy.
        /// </summary>
        private void BookmarkSaveVoid(string FromWhere, string sourceFilePath, string PathCombine)
        {
            try
            {
                if (PathCombine == "") { PathCombine = BooExportPathVoid("Bookmark", ".txt", FromWhere == "AutoSave" ? "yy" : ""); }
                if (PathCombine == "") { return; }
                string c = "  ";
                int ii = 0;
                using (StreamWriter writer = new StreamWriter(PathCombine, false, Encoding.Default, 16384))
                {
                    writer.WriteLine($"{c}Bookmark_List_Start\t\t{(sourceFilePath == "" ? pathOfOpenedFile : sourceFilePath)}");
                    foreach (BooClass boo in vooo.BooClaList.OrderBy(o => o.CurTimeDouble))
                    {
                        string ssComm = boo.IfCommented == 1 ? boo.BooComment : "";
                        writer.WriteLine($"{c}Bookmark\t_{++ii}\t{TimeSpan.FromSeconds(boo.CurTimeDouble)}\t{boo.CreatedTime}\t{ssComm}");
                    }
                    writer.WriteLine();
                    writer.WriteLine(c + "End");
                    writer.WriteLine(c + "Created on " + DateTime.Now.ToString());
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Bookmark Save Void");
            }
        }

        /// <summary>
        /// Adds the "Bookmark" rows of a bookmark list (or of the bookmark part of a segment list).
        /// A row without a created time gets ssCreatedTime, or a new one when that is empty; a row
        /// without a comment gets ssCommentIfEmpty, and IfCommentEmptyThenIndex and fromWhere go to
        /// BookmarkSliderVoid as they are.
        /// </summary>
        private void BookmarkImportVoid(string ssFilePath, string ssCreatedTime, string ssCommentIfEmpty, string IfCommentEmptyThenIndex, string fromWhere)
        {
            try
            {
                if (SourceNullReturnVoid() || !File.Exists(ssFilePath)) { return; }
                foreach (string line in File.ReadAllLines(ssFilePath, TextEncodingToFindOut(ssFilePath)))
                {
                    string[] cells = line.Trim().Split('\t');
                    if (cells.Length < 3 || cells[0] != "Bookmark" || !TimeSpan.TryParse(cells[2].Trim(), out TimeSpan tt)) { continue; }
                    string ssCreated = cells.Length > 3 && cells[3] != "" ? cells[3] : (ssCreatedTime != "" ? ssCreatedTime : "New");
                    string ssComm = cells.Length > 4 && cells[4] != "" ? cells[4] : ssCommentIfEmpty;
                    if (BookmarkSliderVoid(tt.TotalSeconds, ssCreated, ssComm, IfCommentEmptyThenIndex, -1, fromWhere) == "break") { break; }
                }
                BookmarkButtonJuTextVoid(0, "yy");
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Bookmark Import Void");
            }
        }

        #endregion

        #region YouTube chapter text

        /// <summary>
        /// Reads chapter lines such as "0:00 Intro" or "1:02:03 Title" and adds them as segments
        /// (each chapter runs to the next one, the last to the end of the source) or as bookmarks.
        /// fromWhere only names the caller in the error report.
        /// </summary>
        public void YouTubeChapterImportVoid(string fromWhere, string ssText, string ssKind)
        {
            try
            {
                if (SourceNullReturnVoid()) { return; }
                var chapters = new List<(TimeSpan Time, string Title)>(16);
                foreach (string line in ssText.Split('\n'))
                {
                    Match mm = Regex.Match(line.Trim(), @"^(?:(\d+):)?(\d+):(\d{1,2})(?:\s+|$)(.*)$");
                    if (!mm.Success) { continue; }
                    int hh = mm.Groups[1].Success ? int.Parse(mm.Groups[1].Value) : 0;
                    TimeSpan tt = new TimeSpan(hh, int.Parse(mm.Groups[2].Value), int.Parse(mm.Groups[3].Value));
                    chapters.Add((tt, mm.Groups[4].Value.Trim().TrimStart('-', '|', ':').Trim()));
                }
                if (chapters.Count == 0)
                {
                    MainWindowVM.MessageBoxMaOKOnly("No chapter line like  0:00 Title  was found .", "");
                    return;
                }
                chapters = chapters.OrderBy(o => o.Time).ToList();

                if (ssKind == "Segment")
                {
                    UndoNotToAdd = "yy";
                    try
                    {
                        for (int ii = 0; ii < chapters.Count; ii++)
                        {
                            TimeSpan ttTo = ii + 1 < chapters.Count && chapters[ii + 1].Time < vooo.SourceDuration ? chapters[ii + 1].Time : vooo.SourceDuration;
                            if (ttTo <= chapters[ii].Time) { continue; }
                            vooo.SegmentAddVoid(chapters[ii].Time, ttTo, chapters[ii].Title, true);
                        }
                        vooo.RemoveAllSegFinishVoid();
                        SegCommentWinTextBoxAVoid();
                        SegmentCountOfCommented_TextVoid();
                    }
                    finally { UndoNotToAdd = ""; }
                }
                else
                {
                    foreach (var (tt, title) in chapters)
                    {
                        if (BookmarkSliderVoid(tt.TotalSeconds, "New", title, "yy", -1, "") == "break") { break; }
                    }
                    BookmarkButtonJuTextVoid(0, "yy");
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, YouTube Chapter Import " + fromWhere);
            }
        }

        #endregion

        #region SRT favourites

        /// <summary>
        /// Saves the SRT style favourites unless the skip flag is set, then offers them on the SRT
        /// window's context menu, where a click puts that style into the window's boxes. A style is
        /// the opening-tag text of SRTSettingStringCombineBA, e.g. "&lt;b&gt;&lt;font face="Arial" size="20"&gt;".
        /// </summary>
        private void SRTWinFavoriteListVoid()
        {
            if (SRTWinFavoriteListFileNoSaveAndNoLatterPart != "yy")
            {
                File.WriteAllLines(Path.Combine(FolderMyDocumentsKLVC, "SRT_Setting_Favorite_List_.txt"),
                    SRTWinFavoriteListA.Select((ss, ii) => $"{ii + 1}\t{ss}"), Encoding.Default);
            }
            var menu = new ContextMenu();
            foreach (string ssStyle in SRTWinFavoriteListA)
            {
                var item = new MenuItem { Header = ssStyle };
                item.Click += (s, e) =>
                {
                    string Attr(string name) => Regex.Match(ssStyle, name + "=\"([^\"]*)\"").Groups[1].Value;
                    SRTWindowInputBoxFontName.Text = Attr("face");
                    SRTWindowFontColorTextBox.Text = Attr("color");
                    SRTWindowInputBoxFontSize.Value = int.TryParse(Attr("size"), out int iSize) ? iSize : 0;
                    SRTWindowInputBoxBold.IsOn = ssStyle.Contains("<b>");
                    SRTWindowInputBoxItalic.IsOn = ssStyle.Contains("<i>");
                    SRTWindowInputBoxUnderline.IsOn = ssStyle.Contains("<u>");
                };
                menu.Items.Add(item);
            }
            SRTSubtitleWindowA.ContextMenu = menu;
            SRTWinFavoriteListFileNoSaveAndNoLatterPart = "";
        }

        #endregion

        #region Segment import

        /// <summary>
        /// Imports a segment list by its extension. .xlsx and .html (the layouts of the segment
        /// Excel and HTML exports) are turned into the segment text layout first; every other list
        /// goes to ImportSegmentMainContent, which hands srt, vtt, smi, ass and ssa to
        /// SrtImportVoid, SmiImportVoid and AssImportVoid and reads text tables itself.
        /// </summary>
        public async Task Segment_ImportByExtension(string ssFilePath)
        {
            if (!MainWindowVM.ListExt_Segment_Drag.Any(c => ssFilePath.EndsWith(c, StringComparison.OrdinalIgnoreCase)))
            {
                MainWindowVM.MessageBoxMaOKOnly("\nOnly the following kinds of files can be imported  :: " + " \n"
                    + string.Join("  ", MainWindowVM.ListExt_Segment_Drag) + "\n\n\n" + ssFilePath + "\n", "");
                return;
            }
            try
            {
                var rows = new List<string[]>(64);
                if (ssFilePath.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                {
                    if (BoolFileNotExistNPOI("open", "yy")) { return; }
                    using (FileStream fs = new FileStream(ssFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        ISheet sheet = new XSSFWorkbook(fs).GetSheetAt(0);
                        for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                        {
                            IRow? row = sheet.GetRow(r);
                            if (row == null || row.LastCellNum <= 0) { continue; }
                            // Time cells were written with a leading apostrophe.
                            rows.Add(Enumerable.Range(0, row.LastCellNum).Select(c => (row.GetCell(c)?.ToString() ?? "").TrimStart('\'')).ToArray());
                        }
                    }
                }
                else if (ssFilePath.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
                {
                    // The export writes "<tr>", one "<td ...>value</td>" per line, then "</tr>".
                    List<string>? cells = null;
                    foreach (string ll in File.ReadAllLines(ssFilePath, TextEncodingToFindOut(ssFilePath)))
                    {
                        string line = ll.Trim();
                        if (line.Contains("<tr>")) { cells = new List<string>(20); }
                        else if (cells != null && line.StartsWith("<td"))
                        {
                            int aa = line.IndexOf('>') + 1, bb = line.LastIndexOf("</td>");
                            cells.Add(bb >= aa ? line.Substring(aa, bb - aa) : line.Substring(aa));
                        }
                        else if (cells != null && line.Contains("</tr>")) { rows.Add(cells.ToArray()); cells = null; }
                    }
                }
                else
                {
                    await vooo.ImportSegmentMainContent(ssFilePath, "");
                    return;
                }

                // Table column k goes to column textCol[k] of the text layout, which has empty
                // columns before the file name, the source duration, the path and the start time.
                int[] textCol = { 0, 1, 2, 3, 4, 5, 6, 8, 10, 11, 12, 13, 14, 15, 17, 19 };
                var lines = new List<string>(rows.Count + 2)
                {
                    "  #\tCut from\tCut to\tDuration-Seg\tCheck\tComment\tTime created", ""
                };
                // The first table row is the header; the "Created on" row has no number.
                foreach (string[] cellsRow in rows.Skip(1).Where(r => r.Length > 0 && r[0].Trim() != ""))
                {
                    string[] outCells = Enumerable.Repeat("", 20).ToArray();
                    for (int kk = 0; kk < Math.Min(cellsRow.Length, textCol.Length); kk++) { outCells[textCol[kk]] = cellsRow[kk]; }
                    lines.Add("  " + string.Join("\t", outCells).TrimEnd('\t'));
                }
                string ssTemp = Path.GetTempFileName();
                try
                {
                    File.WriteAllLines(ssTemp, lines);
                    await vooo.ImportSegmentMainContent(ssTemp, "");
                }
                finally { File.Delete(ssTemp); }
            }
            catch (Exception ex)
            {
                MainWindowVM.MessageBoxMaOKAndCliStatic(SsFailedToImportFile + "\n\n" + ex.ToString(), "Catch , Segment Import By Extension");
            }
        }

        /// <summary>
        /// The encoding to read a list file with: the one its byte order mark names, else UTF-8 if
        /// the bytes decode as strict UTF-8, else the system ANSI code page.
        /// </summary>
        public Encoding TextEncodingToFindOut(string ssFilePath)
        {
            byte[] bb = File.ReadAllBytes(ssFilePath);
            if (bb.Length >= 3 && bb[0] == 0xEF && bb[1] == 0xBB && bb[2] == 0xBF) { return Encoding.UTF8; }
            if (bb.Length >= 4 && bb[0] == 0xFF && bb[1] == 0xFE && bb[2] == 0 && bb[3] == 0) { return Encoding.UTF32; }
            if (bb.Length >= 2 && bb[0] == 0xFF && bb[1] == 0xFE) { return Encoding.Unicode; }
            if (bb.Length >= 2 && bb[0] == 0xFE && bb[1] == 0xFF) { return Encoding.BigEndianUnicode; }
            try
            {
                new UTF8Encoding(false, true).GetString(bb);
                return new UTF8Encoding(false);
            }
            catch (DecoderFallbackException) { }
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
        }

        #endregion
    }
}
