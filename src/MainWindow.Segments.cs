using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using MahApps.Metro.Controls;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Path = System.IO.Path;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        #region Segment

        // Segments added by one bulk add; above the thumbnail limit no thumbnails are made.
        public int SegCountAddedTemp = 0;
        int CommFindIndex = -1;
        System.Windows.Shapes.Rectangle? CropRectCustom;

        /// <summary>
        /// Drops the segment sort history, so the next sort starts from the current order.
        /// </summary>
        public void SegmentSortResetVoid()
        {
            SegSortWhere = "";
            SegSortIfDone = "";
            lldSortSegUndo.Clear();
            lldSortSegRedo.Clear();
        }

        /// <summary>
        /// The comment window's next/previous button shows "position newline total" after a step,
        /// and the arrow again once the list or the selection changed in another way.
        /// </summary>
        public void SegmentPrevNextButtonTextReset()
        {
            SegmentPrevNextCommentWindow.Content = "⮂";
            SegmentPrevNextCommentWindow.FontSize = 18;
        }

        private void SegmentPrevNextButtonTextVoid(int iiIndex)
        {
            SegmentPrevNextCommentWindow.Content = (iiIndex + 1) + Environment.NewLine + vooo.ProjectSegmentList.Count;
            SegmentPrevNextCommentWindow.FontSize = 16;
        }

        /// <summary>
        /// Highlights the chosen type in white; SegCommentRandomlyVoid reads the type from that.
        /// </summary>
        private void SegModifyWinTextBlockVoid(string ssKind, FrameworkElement feSelected)
        {
            if (ssKind != "CommentRandomly") { return; }
            foreach (FrameworkElement fe in new FrameworkElement[] { SegCommRandomWinTypeAlpha, SegCommRandomWinTypeNumber, SegCommRandomWinTypeAlpNum })
            {
                fe.SetValue(TextElement.ForegroundProperty, fe == feSelected ? Brushes.White : Brushes.Gray);
            }
        }

        /// <summary>
        /// Removes the commented segments whose comment matches ssTextBox and whose check state
        /// equals bbIfChecked, the way SegClearAllByCommContent clears them.
        /// </summary>
        private void SegRemoveByCommContent(bool bbIfChecked, string ssTextBox)
        {
            try
            {
                if (vooo.ProjectSegmentList.Count <= 0) { return; }
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = vooo.ProjectSegmentList.Count - 1; i >= 0; i--)
                {
                    ProjectSettings seg = vooo.ProjectSegmentList[i];
                    if (seg.SegmentCheckBoxBool != bbIfChecked || seg.SegmentCommentString == "   Comment   ") { continue; }
                    if (!TextCompareListItem(seg.SegmentCommentString, ssTextBox, ToggleCaseSegCheckAllByComm, ToggleWholeSegCheckAllByComm)) { continue; }
                    // The selection is cleared first, so removing the row does not seek to another segment.
                    if (seg == vooo.SelectedSegment) { vooo.SelectedSegment = null; }
                    vooo.ProjectSegmentList.RemoveAt(i);
                }
                NumberingForSegmentBulkRemoveVoid();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Seg Remove By CommContent"); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }

        /// <summary>
        /// After a bulk removal: positions from 1, and the creation numbers closed up in their old
        /// order (1, 3, 6 become 1, 2, 3).
        /// </summary>
        private void NumberingForSegmentBulkRemoveVoid()
        {
            vooo.SegmentNumberingLeftVoid();
            int iiRight = 1;
            foreach (ProjectSettings seg in vooo.ProjectSegmentList.OrderBy(s => s.SegmentIndexRight).ToList())
            {
                seg.SegmentIndexRight = iiRight++;
            }
            SegCommentWinTextBoxAVoid();
            vooo.SegBulkCommonVoid();
        }

        /// <summary>
        /// With the case toggle on, case must match; with the whole toggle on, the whole text must
        /// equal the pattern, otherwise containing it is enough.
        /// </summary>
        private bool TextCompareListItem(string? ssText, string ssPattern, ToggleSwitch tsCase, ToggleSwitch tsWhole)
        {
            if (ssText == null) { return false; }
            StringComparison sc = tsCase.IsOn ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            return tsWhole.IsOn ? string.Equals(ssText, ssPattern, sc) : ssText.Contains(ssPattern, sc);
        }

        /// <summary>
        /// Writes the key-frame times to "source__Key_Frame_List__...txt" and returns its path, or
        /// "" when it failed. nn "yy" is the whole file; otherwise the name carries the range.
        /// </summary>
        public string KeyFrameListSaveVoid(List<double> ddList, string ssPath, string nn, TimeSpan ttFrom, TimeSpan ttTo)
        {
            try
            {
                string ssRange = nn == "yy" ? $"{ddList.Count}" : $"{TimeSS_ForCut_F1_DurY(ttFrom, vooo.SourceDuration)}~{TimeSS_ForCut_F1_DurY(ttTo, vooo.SourceDuration)}";
                string ssOut = $"{ssPath}__Key_Frame_List__{ssRange}_.txt";
                using (StreamWriter writer = new StreamWriter(ssOut))
                {
                    writer.WriteLine("#\tTime\tSecond");
                    for (int i = 0; i < ddList.Count; i++)
                    {
                        writer.WriteLine($"{i + 1}\t{TimeSS_DayN_F3(TimeSpan.FromSeconds(ddList[i]))}\t{ddList[i]}");
                    }
                }
                return ssOut;
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Key Frame List Save");
                return "";
            }
        }

        /// <summary>
        /// Applies a centred preset; its name goes into the cut file name and, in a bulk cut, is
        /// recomputed from each file's own size.
        /// </summary>
        private void CropPresetDefaultVoid(string ssName, int iiX, int iiY, int iiW, int iiH)
        {
            if (string.IsNullOrWhiteSpace(pathOfOpenedFile)) { return; }
            if (vooo.URLOpened == "yy") { return; }
            if (pathOfOpenedFile.Contains("_Audio_only")) { return; }
            if (CurrFileIsVideoOrImage() == "nn" || ProbeVideoWidth <= 0 || ProbeVideoHeight <= 0) { return; }

            CropInputBoxStartPointX.Value = iiX;
            CropInputBoxStartPointY.Value = iiY;
            CropInputBoxLengthWidth.Value = iiW;
            CropInputBoxLengthHeight.Value = iiH;
            RectNewDrawCustom(ssName);
        }

        /// <summary>
        /// Draws the crop box values as a rectangle on cropCanvas, scaled from the video's pixels
        /// to the picture as shown. "" means custom values, which carry no preset name.
        /// </summary>
        private void RectNewDrawCustom(string ssPresetName)
        {
            vooo.CropPresetDefaultSizeStringForFileName = ssPresetName == "" ? "--" : ssPresetName;
            vooo.CropPresetDefaultSizeStringData = $"{CropInputBoxStartPointX.Value}-{CropInputBoxStartPointY.Value}-{CropInputBoxLengthWidth.Value}-{CropInputBoxLengthHeight.Value}";
            if (ProbeVideoWidth <= 0 || ProbeVideoHeight <= 0) { return; }

            // A collapsed canvas has no size yet, so it is shown and laid out before measuring.
            cropCanvas.Visibility = Visibility.Visible;
            cropCanvas.UpdateLayout();
            double cw = cropCanvas.ActualWidth, ch = cropCanvas.ActualHeight;
            double scale = Math.Min(cw / ProbeVideoWidth, ch / ProbeVideoHeight);
            double left = (cw - ProbeVideoWidth * scale) / 2, top = (ch - ProbeVideoHeight * scale) / 2;

            cropCanvas.Children.Remove(CropRectCustom);
            CropRectCustom = new System.Windows.Shapes.Rectangle
            {
                Width = (CropInputBoxLengthWidth.Value ?? 0) * scale,
                Height = (CropInputBoxLengthHeight.Value ?? 0) * scale,
                Stroke = Brushes.Red,
                StrokeThickness = 2
            };
            Canvas.SetLeft(CropRectCustom, left + (CropInputBoxStartPointX.Value ?? 0) * scale);
            Canvas.SetTop(CropRectCustom, top + (CropInputBoxStartPointY.Value ?? 0) * scale);
            cropCanvas.Children.Add(CropRectCustom);
        }

        private string CurrFileIsVideoOrImage()
        {
            return vooo.KindCurrentVideo is "Video" or "Image" ? "yy" : "nn";
        }

        /// <summary>
        /// Sets the separator range in milliseconds (preset 1 to 6: 0 to 500 ms ... 0 to 5000 ms).
        /// </summary>
        private void SeparatorSegmentDefaultClickedVoid(int iiPreset, double ddFrom, double ddTo, string ssA, string ssB)
        {
            vooo.SeparatorSegmentSetSecondFrom = ddFrom;
            vooo.SeparatorSegmentSetSecondTo = ddTo;
        }

        /// <summary>
        /// The separator clip the preview cut leaves in the documents folder for the current
        /// range, speed and mute settings; a cut reuses it when it exists.
        /// </summary>
        public Task<string> SeparatorTaskPathCustom(string ssFromWhere)
        {
            double ddSecond = (vooo.SeparatorSegmentSetSecondTo - vooo.SeparatorSegmentSetSecondFrom) / 1000;
            string a1 = vooo.SeparatorFileNameAppendA(vooo.SpeedDivideByOneForSeparator());
            return Task.FromResult(Path.Combine(FolderMyDocumentsKLVC, $"Separator_Temp_A__{ddSecond}_second_{a1}{Path.GetExtension(vooo.SourceFile)}"));
        }

        /// <summary>
        /// Sets how the cut segments are merged; the toggle shows the short tag while merging is
        /// on ("" for one file).
        /// </summary>
        private void MergeSegmentMenuClickedVoid(string ssTag, string ssType, int iiIndex)
        {
            MergeSegmentTypeString = ssType;
            ToggleMerge.OnContent = ssTag;
        }

        /// <summary>
        /// Writes the three split preset lists, one value a line, as the constructor reads them.
        /// </summary>
        private void SplitByCustomListSaveToFileVoid()
        {
            try
            {
                File.WriteAllLines(Path.Combine(FolderMyDocumentsKLVC, "Split_Preset_List_ByHowMany_.txt"), SplitByHowManyList.Select(x => x.ToString()));
                File.WriteAllLines(Path.Combine(FolderMyDocumentsKLVC, "Split_Preset_List_ByTime_.txt"), SplitByTimeList.Select(x => x.ToString()));
                File.WriteAllLines(Path.Combine(FolderMyDocumentsKLVC, "Split_Preset_List_ByFileSize_.txt"), SplitByFileSizeList.Select(x => x.ToString()));
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Split By Custom List Save"); }
        }

        private void SplitPresetRefreshAfterListChangedVoidByHowMany()
        {
            SplitPresetMenuVoid(textBoxSplitByHowMany, SplitByHowManyList, () => textBoxSplitByHowMany.Value, v => textBoxSplitByHowMany.Value = v,
                () => { CheckIfSplitByHowManyListValueChanged = "yy"; SplitPresetRefreshAfterListChangedVoidByHowMany(); });
        }

        private void SplitPresetRefreshAfterListChangedVoidByTime()
        {
            SplitPresetMenuVoid(textBoxSplitByTime, SplitByTimeList, () => textBoxSplitByTime.Value, v => textBoxSplitByTime.Value = v,
                () => { CheckIfSplitByTimeListValueChanged = "yy"; SplitPresetRefreshAfterListChangedVoidByTime(); });
        }

        private void SplitPresetRefreshAfterListChangedVoidByFileSize()
        {
            SplitPresetMenuVoid(textBoxSplitByFileSize, SplitByFileSizeList, () => textBoxSplitByFileSize.Value, v => textBoxSplitByFileSize.Value = v,
                () => { CheckIfSplitByFileSizeListValueChanged = "yy"; SplitPresetRefreshAfterListChangedVoidByFileSize(); });
        }

        /// <summary>
        /// The box's grid menu lists the presets after its bulk split item: a click puts one into
        /// the box, a right click removes it, and "Set" puts the box's value first (five at most).
        /// </summary>
        private void SplitPresetMenuVoid<T>(FrameworkElement box, List<T> list, Func<T?> getValue, Action<T> setValue, Action changed) where T : struct
        {
            ContextMenu menu = ((FrameworkElement)box.Parent).ContextMenu;
            while (menu.Items.Count > 1) { menu.Items.RemoveAt(1); }
            foreach (T value in list)
            {
                var item = new MenuItem { Header = value.ToString() };
                item.Click += (s, e) => setValue(value);
                // Inside a context menu the MenuItem turns a right-click into a Click, so the preview
                // event takes it first and keeps it from choosing the preset.
                item.PreviewMouseRightButtonUp += (s, e) => { e.Handled = true; list.Remove(value); changed(); };
                menu.Items.Add(item);
            }
            var set = new MenuItem { Header = "Set :: add current value" + $"  :  {list.Count} / 5" };
            set.Click += (s, e) =>
            {
                if (getValue() is not T v || list.Contains(v)) { return; }
                if (list.Count >= 5) { list.RemoveAt(4); }
                list.Insert(0, v);
                changed();
            };
            menu.Items.Add(set);
        }

        #endregion

        #region Undo

        // -11 marks a bulk run of unknown size; 2 or more is the size of the run.
        public int UndoIsBulk = 0;
        public int BulkCountAtLog = 0;

        /// <summary>
        /// Records one property change for undo and in the log, as UndoCollectionVoid does for
        /// collection changes.
        /// </summary>
        public void PropertyChangedVoid(object sender, string propertyName, object before, object after, string whichList, int iiIndex, int incP)
        {
            try
            {
                if (UndoNotToAdd == "yy") { return; }
                int limit = NotToAddMaxFileList + 10;
                if (UndoIsBulk > limit || BulkCountAtLog > limit)
                {
                    UndoNotToAdd = "yy";
                    return;
                }

                string[] result = YaUnd.UndoManager.PushFromEvent(sender, propertyName, before, after, whichList, incP).Split('\t');
                if (result.Length <= 1) { return; }
                bool.TryParse(result[0], out bool ifThisEvent);
                if (ifThisEvent || YaUnd.UndoManager.IsPerformingUndoOrRedo)
                {
                    vooo.LogPropertyChange(propertyName, before, after, whichList, iiIndex);
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Undo--Property Changed Void");
            }
        }

        /// <summary>
        /// Closes a -11 bulk run: its log lines get the run's size in place of the placeholder.
        /// A run that went past the limit turned recording off; it is turned on again here.
        /// </summary>
        public void UndoBulkCountModify(int iiCount)
        {
            for (int i = UndoListO.Count - 1; i >= 0 && i >= UndoListO.Count - iiCount; i--)
            {
                UndoListO[i] = UndoListO[i].Replace("Bulk_hhjj115599", $"Bulk_{iiCount}");
            }
            if (iiCount > NotToAddMaxFileList + 10) { UndoNotToAdd = ""; }
            UndoIsBulk = 0;
            BulkCountAtLog = 0;
        }

        /// <summary>
        /// "yy" while an undo or redo runs but the engine is not replaying a step itself (the
        /// segment-index check around it): segment edits and moves then are neither made nor
        /// recorded.
        /// </summary>
        public string UndoIsRunningSegIndexIncCheck()
        {
            if ((UndoIsRunning == "yy" || RedoIsRunning == "yy") && !YaUnd.UndoManager.IsPerformingUndoOrRedo) { return "yy"; }
            return "";
        }

        /// <summary>
        /// A bulk change larger than the limit is not recorded at all.
        /// </summary>
        private void UndoFileListSetNotToAdd(int iiBulk)
        {
            if (iiBulk > NotToAddMaxFileList) { UndoNotToAdd = "yy"; }
        }

        private void UndoFileBulkWordsReset()
        {
            UndoIsBulk = 0;
            UndoNotToAdd = "";
        }

        /// <summary>
        /// Over the limit a change of the file list cannot be undone; the user may stop first.
        /// </summary>
        private MessageBoxResult UndoListLimitMessageA()
        {
            if (listViewFile.Items.Count <= NotToAddMaxFileList) { return MessageBoxResult.OK; }
            return MainWindowVM.MessageBoxMaDefaultIsCancelA($"The file list has more than {NotToAddMaxFileList} rows , so this change cannot be undone .\n\nContinue ?", "");
        }

        #endregion

        #region FileList

        /// <summary>
        /// Returns the number of checked rows and shows it with the total on the list's tooltip.
        /// </summary>
        private int FileClassCheckedCount()
        {
            int iiChecked = vooo.FileListOfClass.Count(x => x.IsChecked);
            listViewFile.ToolTip = $"☑ {iiChecked} / {vooo.FileListOfClass.Count}";
            return iiChecked;
        }

        /// <summary>
        /// The twin of TimeStampButtonTextVoid for the file list slots "1" to "5" and "m1" to
        /// "m14"; the first count replaces the initial captions " 1 " and " 6 " with "0".
        /// </summary>
        private void FileListButtonTextVoid(string ssIndex, int iCount)
        {
            ContentControl[] aa = { FileListSaveOpenTextBlock_1, FileListSaveOpenTextBlock_2, FileListSaveOpenTextBlock_3, FileListSaveOpenTextBlock_4, FileListSaveOpenTextBlock_5 };
            ContentControl[] mm = { FileListSaveOpen_m1, FileListSaveOpen_m2, FileListSaveOpen_m3, FileListSaveOpen_m4, FileListSaveOpen_m5, FileListSaveOpen_m6, FileListSaveOpen_m7,
                FileListSaveOpen_m8, FileListSaveOpen_m9, FileListSaveOpen_m10, FileListSaveOpen_m11, FileListSaveOpen_m12, FileListSaveOpen_m13, FileListSaveOpen_m14 };
            ContentControl[] slots = ssIndex.StartsWith("m") ? mm : aa;
            if (slots[0].Content?.ToString() == (slots == mm ? " 6 " : " 1 "))
            {
                foreach (ContentControl cc in slots) { cc.Content = "0"; }
            }
            if (int.TryParse(ssIndex.TrimStart('m'), out int n) && n >= 1 && n <= slots.Length)
            {
                slots[n - 1].Content = iCount < 0 ? "0" : iCount.ToString();
            }
        }

        /// <summary>
        /// Checks ("Check") or unchecks the rows whose file name matches ssTextBox.
        /// </summary>
        private void FileListCheckByFileNameVoid(string CheckOrUnCheck, string ssTextBox)
        {
            try
            {
                if (vooo.FileListOfClass.Count <= 0) { return; }
                if (UndoListLimitMessageA() == MessageBoxResult.Cancel) { return; }
                UndoIsBulk = -11; BulkCountAtLog = 0;
                foreach (ListViewClass item in vooo.FileListOfClass)
                {
                    if (TextCompareListItem(item.ListViewClassFileName, ssTextBox, ToggleCaseSegCheckAllByComm, ToggleWholeSegCheckAllByComm))
                    {
                        item.IsChecked = CheckOrUnCheck == "Check";
                    }
                }
                FileClassCheckedCount();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, File List Check By File Name"); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }

        /// <summary>
        /// Removes the rows whose file name matches ssTextBox and whose check state equals
        /// bbIfChecked.
        /// </summary>
        private async Task FileListRemoveByFileNameVoid(bool bbIfChecked, string ssTextBox)
        {
            try
            {
                if (vooo.FileListOfClass.Count <= 0) { return; }
                if (UndoListLimitMessageA() == MessageBoxResult.Cancel) { return; }
                UndoIsBulk = -11; BulkCountAtLog = 0;
                for (int i = vooo.FileListOfClass.Count - 1; i >= 0; i--)
                {
                    ListViewClass item = vooo.FileListOfClass[i];
                    if (item.IsChecked == bbIfChecked && TextCompareListItem(item.ListViewClassFileName, ssTextBox, ToggleCaseSegCheckAllByComm, ToggleWholeSegCheckAllByComm))
                    {
                        vooo.FileListOfClass.RemoveAt(i);
                    }
                }
                await listViewCountIsAbove1000Void();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, File List Remove By File Name"); }
            finally { UndoBulkCountModify(BulkCountAtLog); }
        }

        /// <summary>
        /// Removes the checked rows (true) or the unchecked ones (false) as one bulk undo step.
        /// </summary>
        private async Task FileListRemoveAll_Checked_Void(bool bbIfChecked)
        {
            try
            {
                int iiCount = vooo.FileListOfClass.Count(x => x.IsChecked == bbIfChecked);
                if (iiCount <= 0) { return; }
                if (UndoListLimitMessageA() == MessageBoxResult.Cancel) { return; }
                UndoIsBulk = iiCount;
                UndoFileListSetNotToAdd(UndoIsBulk);
                for (int j = vooo.FileListOfClass.Count - 1; j >= 0; j--)
                {
                    if (vooo.FileListOfClass[j].IsChecked == bbIfChecked) { vooo.FileListOfClass.RemoveAt(j); }
                }
                await listViewCountIsAbove1000Void();
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, File List Remove Checked"); }
            finally { UndoFileBulkWordsReset(); }
        }

        /// <summary>
        /// Asks before the caller sends the selected files to the recycle bin.
        /// </summary>
        private MessageBoxResult FileToRecycleBinVoid(int iiCount)
        {
            return MainWindowVM.MessageBoxMaDefaultIsCancelA($"Move the selected {iiCount} file(s) to the Recycle Bin ?", "");
        }

        /// <summary>
        /// Copies the names or full paths ("Path") of the selected rows, or of the unselected ones
        /// with false, one per line.
        /// </summary>
        private void CopyAtListViewIfSelectedVoid(string ssKind, string ssWhat, bool ifSelected)
        {
            var sb = new StringBuilder();
            foreach (ListViewClass item in listViewFile.Items)
            {
                if (ssKind == "Select" && listViewFile.GetItemSelected(item) != ifSelected) { continue; }
                sb.AppendLine(ssWhat == "Path" ? item.ListViewClassFilePath : item.ListViewClassFileName);
            }
            vooo.ClipboardCopyVoidA(sb.ToString());
        }

        /// <summary>
        /// The twin of SaveFolderCustomListVoid for the import-by-folder list.
        /// </summary>
        private void FileImportByFolderListVoid()
        {
            if (FileImportByFolderFileNoSaveAndNoLatterPart != "yy")
            {
                int ii = 0;
                using (StreamWriter writer = new StreamWriter(Path.Combine(FolderMyDocumentsKLVC, "File_Import_By_Folder_List_.txt")))
                {
                    foreach (string ss in FileImportByFolderListL.Where(Directory.Exists))
                    {
                        writer.WriteLine(++ii + "\t" + ss);
                    }
                }
            }

            for (int i = 0; i < FileImportByFolderMenuItemList.Count; i++)
            {
                bool bbShown = i < FileImportByFolderListL.Count;
                FileImportByFolderMenuItemList[i].Header = bbShown ? FileImportByFolderListL[i] : "-";
                FileImportByFolderMenuItemList[i].Visibility = bbShown ? Visibility.Visible : Visibility.Collapsed;
            }
            FileImportByFolderFileNoSaveAndNoLatterPart = "";
        }

        /// <summary>
        /// The folder in use (0-based index) is shown red, the others black.
        /// </summary>
        private void FileImportByFolderTextColorVoid(int iiIndex)
        {
            for (int i = 0; i < FileImportByFolderMenuItemList.Count; i++)
            {
                FileImportByFolderMenuItemList[i].Foreground = i == iiIndex ? Brushes.Red : Brushes.Black;
            }
        }

        /// <summary>
        /// Renumbers the file list after rows were added or removed, yielding every 1000 rows so
        /// an open progress dialog keeps repainting.
        /// </summary>
        public async Task listViewCountIsAbove1000Void()
        {
            for (int i = 0; i < vooo.FileListOfClass.Count; i++)
            {
                vooo.FileListOfClass[i].ListViewClassIndex = i + 1;
                if (i % 1000 == 999) { await Task.Delay(1); }
            }
            FileClassCheckedCount();
        }

        /// <summary>
        /// Reads the first sheet's rows as tab-separated lines and imports them as the text list
        /// import does.
        /// </summary>
        private async Task FileListOpenVoid_Excel(string ssFilePath)
        {
            if (BoolFileNotExistNPOI("open", "yy") == true) { return; }
            var lines = new List<string>(64);
            try
            {
                using (FileStream fs = new FileStream(ssFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    ISheet sheet = new XSSFWorkbook(fs).GetSheetAt(0);
                    for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                    {
                        IRow? row = sheet.GetRow(r);
                        if (row == null || row.LastCellNum <= 0) { continue; }
                        lines.Add(string.Join("\t", Enumerable.Range(0, row.LastCellNum).Select(c => row.GetCell(c)?.ToString() ?? "")));
                    }
                }
            }
            catch (Exception ex)
            {
                MainWindowVM.MessageBoxMaOKAndCliStatic(SsFailedToImportFile + "\n\n" + ex.ToString(), "Catch , File List Open Void , Excel");
                return;
            }
            await FileImportFromTextFile(string.Join(Environment.NewLine, lines), "URL");
        }

        #endregion
    }

    static class SelectorExtensions
    {
        /// <summary>
        /// Whether item is among the selected items of a ListBox/ListView or a DataGrid.
        /// </summary>
        public static bool GetItemSelected(this Selector list, object item)
        {
            System.Collections.IList? selected = list is ListBox lb ? lb.SelectedItems : (list as MultiSelector)?.SelectedItems;
            return selected?.Contains(item) == true;
        }
    }
}
