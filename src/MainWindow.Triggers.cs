using MahApps.Metro.Controls;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        #region Cut modes and crop

        /// <summary>
        /// The menu item's Tag names the mode: Exact, ExactVideoOnly, AudioOnly, VideoOnly, Crop or
        /// CropVideoOnly. The cut runs at once; the flags are cleared when it ends.
        /// </summary>
        private void CutModeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CutModeSetVoid((string)((FrameworkElement)sender).Tag, "Cut");
            vooo.CutVideo.Execute(null);
        }

        /// <summary>
        /// Sets the mode for the next bulk split of the file list, which clears it when it ends.
        /// </summary>
        private void BulkCutModeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CutModeSetVoid((string)((FrameworkElement)sender).Tag, "BulkCut");
        }

        private void CutModeSetVoid(string ssMode, string ssFromWhichButton)
        {
            vooo.CutExactString = ssMode.StartsWith("Exact") ? "yy" : "";
            vooo.CutAudioOnlyString = ssMode == "AudioOnly" ? "yy" : "";
            // Crop keeps its own video-only type, so the file name gets the crop tag.
            vooo.CutVideoOnlyString = ssMode == "VideoOnly" || ssMode == "ExactVideoOnly" ? "yy" : "";
            CropButtonCheckIfRunning = ssMode.StartsWith("Crop") ? "yy" : "";
            CropTypeString = ssMode == "CropVideoOnly" ? "VideoOnly" : "Normal";
            CropFromWhichButton = ssFromWhichButton;
            // The boxes hold pixels of the opened video; other sources are scaled from this size.
            CropForBulkCutVideoWidthTemp = ProbeVideoWidth;
            CropForBulkCutVideoHeightTemp = ProbeVideoHeight;
        }

        /// <summary>
        /// Shows or hides cropCanvas, on which a rectangle is drawn over the video.
        /// </summary>
        private void CropCanvasButton_Click(object sender, RoutedEventArgs e)
        {
            if (cropCanvas.Visibility == Visibility.Visible)
            {
                cropCanvas.Visibility = Visibility.Collapsed;
                return;
            }
            // The same checks as a crop preset: only an opened local video or image.
            if (string.IsNullOrWhiteSpace(pathOfOpenedFile)) { return; }
            if (vooo.URLOpened == "yy") { return; }
            if (pathOfOpenedFile.Contains("_Audio_only")) { return; }
            if (CurrFileIsVideoOrImage() == "nn") { return; }
            cropCanvas.Visibility = Visibility.Visible;
        }

        Point CropDrawStartPoint;

        private void cropCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CropDrawStartPoint = e.GetPosition(cropCanvas);
            cropCanvas.CaptureMouse();
        }

        private void cropCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (cropCanvas.IsMouseCaptured) { CropBoxFromCanvasVoid(e.GetPosition(cropCanvas)); }
        }

        private void cropCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!cropCanvas.IsMouseCaptured) { return; }
            cropCanvas.ReleaseMouseCapture();
            CropBoxFromCanvasVoid(e.GetPosition(cropCanvas));
        }

        /// <summary>
        /// Turns the rectangle from the start point to pp into video pixels in the CropInputBox*
        /// boxes. The frame is fitted into the canvas with its aspect ratio kept, centred.
        /// </summary>
        private void CropBoxFromCanvasVoid(Point pp)
        {
            if (ProbeVideoWidth <= 0 || ProbeVideoHeight <= 0 || cropCanvas.ActualWidth <= 0 || cropCanvas.ActualHeight <= 0) { return; }
            double scale = Math.Min(cropCanvas.ActualWidth / ProbeVideoWidth, cropCanvas.ActualHeight / ProbeVideoHeight);
            double offX = (cropCanvas.ActualWidth - ProbeVideoWidth * scale) / 2;
            double offY = (cropCanvas.ActualHeight - ProbeVideoHeight * scale) / 2;
            int x1 = (int)Math.Clamp((Math.Min(CropDrawStartPoint.X, pp.X) - offX) / scale, 0, ProbeVideoWidth);
            int x2 = (int)Math.Clamp((Math.Max(CropDrawStartPoint.X, pp.X) - offX) / scale, 0, ProbeVideoWidth);
            int y1 = (int)Math.Clamp((Math.Min(CropDrawStartPoint.Y, pp.Y) - offY) / scale, 0, ProbeVideoHeight);
            int y2 = (int)Math.Clamp((Math.Max(CropDrawStartPoint.Y, pp.Y) - offY) / scale, 0, ProbeVideoHeight);
            CropInputBoxStartPointX.Value = x1;
            CropInputBoxStartPointY.Value = y1;
            CropInputBoxLengthWidth.Value = x2 - x1;
            CropInputBoxLengthHeight.Value = y2 - y1;
            RectNewDrawCustom("");
        }
        #endregion

        #region Merge type, image slideshow, concat by file name, separator preview

        private void MergeToOneFileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MergeSegmentMenuClickedVoid("", "ToOneFile", 1);
        }

        private void MergeByCommentMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MergeSegmentMenuClickedVoid("Mer-Comm", "MergeByComment", 2);
        }

        private void MergeBySourceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MergeSegmentMenuClickedVoid("Mer-Sour", "MergeBySource", 3);
        }

        private void MergeImageWinButtonOK_Click(object sender, RoutedEventArgs e)
        {
            MergeImageWinButtonCancel_Click(sender, e);
            vooo.MergeImageVoid();
        }

        private void ConcatInBulkByFileNameToggle_Toggled(object sender, RoutedEventArgs e)
        {
            vooo.ConcatInBulkIsByFileName = ((ToggleSwitch)sender).IsOn ? "yy" : "";
        }

        /// <summary>
        /// Plays the separator clip as set; its length in seconds goes into the temp file name.
        /// </summary>
        private async void SeparatorPlayToCheckButton_Click(object sender, RoutedEventArgs e)
        {
            await vooo.SeparatorPlayToCheckTask((vooo.SeparatorSegmentSetSecondTo - vooo.SeparatorSegmentSetSecondFrom) / 1000, vooo.SeparatorSegmentSetSecondFrom, vooo.SeparatorSegmentSetSecondTo);
        }

        /// <summary>
        /// The separator length presets; the item's Tag holds the preset number and the end in ms,
        /// set as the constructor restores them from the session.
        /// </summary>
        private void SeparatorSegmentDefault_Click(object sender, RoutedEventArgs e)
        {
            string[] tag = ((string)((FrameworkElement)sender).Tag).Split(' ');
            SeparatorSegmentDefaultClickedVoid(int.Parse(tag[0]), 0, double.Parse(tag[1]), "", "");
        }
        #endregion

        #region Quick-save slots

        /// <summary>
        /// The slot buttons carry their index in Tag: "1" to "7" and "m1" to "m14" for segments,
        /// "1" to "5" and "m1" to "m14" for the file list. Left-click of a segment slot runs its
        /// ImportSegmentTemp* command.
        /// </summary>
        private void SegmentQuickSave_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SourceNullReturnVoid()) { return; }
            string ssIndex = (string)((FrameworkElement)sender).Tag;
            vooo.VoidSaveSegmentListForCut(pathOfOpenedFile, Path.Combine(FolderMyDocumentsKLVC, "Lists\\Time_Stamp_for_Quick_Use_" + ssIndex + "_.txt"), "yy", "");
            TimeStampButtonTextVoid(ssIndex, vooo.ProjectSegmentList.Count);
        }

        private async void FileListQuick_Click(object sender, RoutedEventArgs e)
        {
            await FileListOpenVoid1((string)((FrameworkElement)sender).Tag);
        }

        private void FileListQuick_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            string ssIndex = (string)((FrameworkElement)sender).Tag;
            try
            {
                vooo.FileListSaveVoid2(Path.Combine(FolderMyDocumentsKLVC, @"Lists\File_List_for_Quick_Use_" + ssIndex + "_.txt"), "", "", listViewFile.Items.Count == 0 ? "File_List_Quick_Nothing" : "Quick");
                FileListButtonTextVoid(ssIndex, listViewFile.Items.Count);
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, File List Quick Save");
            }
        }
        #endregion

        #region Full screen

        /// <summary>
        /// The mode buttons carry their mode in Tag. The mode in use goes back to the normal
        /// layout; another is entered, and double-click and Esc use it from then on.
        /// </summary>
        private void FullScreenModeButton_Click(object sender, RoutedEventArgs e)
        {
            string ssMode = (string)((FrameworkElement)sender).Tag;
            string ssPrev = FullScreenType;
            if (ssPrev != "") { FullScreenResetVoid("ModeButton"); }
            if (ssPrev == ssMode) { return; }
            FullScreenPrevA = ssMode;
            FullScreenResetVoid("ModeButton");
        }
        #endregion

        #region Undo, redo, tray

        private void UndoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            UndoRedoVoid("Undo");
        }

        private void RedoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            UndoRedoVoid("Redo");
        }

        /// <summary>
        /// Takes back (or does again) the last log line and moves it to the other list. A line
        /// tagged "Bulk_N" takes the N lines of its bulk action with it. Bookmark lines are
        /// replayed from the BooUndo*/BooRedo lists, the others by the UndoManager.
        /// </summary>
        private void UndoRedoVoid(string ssWhich)
        {
            List<string> llFrom = ssWhich == "Undo" ? UndoListO : RedoListO;
            List<string> llTo = ssWhich == "Undo" ? RedoListO : UndoListO;
            if (llFrom.Count == 0) { return; }
            try
            {
                if (ssWhich == "Undo") { UndoIsRunning = "yy"; } else { RedoIsRunning = "yy"; }
                Match mm = Regex.Match(llFrom[^1], @"Bulk_(\d+)");
                int iiCount = mm.Success ? Math.Min(int.Parse(mm.Groups[1].Value), llFrom.Count) : 1;
                for (int ii = 0; ii < iiCount; ii++)
                {
                    string ssLine = llFrom[^1];
                    if (ssLine.StartsWith("Bookmark")) { BookmarkUndoRedoVoid(ssWhich); }
                    else if (ssWhich == "Undo") { YaUnd.UndoManager.Undo(); }
                    else { YaUnd.UndoManager.Redo(); }
                    llFrom.RemoveAt(llFrom.Count - 1);
                    llTo.Add(ssLine);
                }
                // Rows put back or taken out leave the row numbers and segment totals behind.
                vooo.FileListNumberingVoid();
                vooo.SegmentNumberingLeftVoid();
                vooo.SegBulkCommonVoid();
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Undo Redo Void");
            }
            finally
            {
                UndoIsRunning = "";
                RedoIsRunning = "";
            }
        }

        /// <summary>
        /// Undo re-adds the last removed bookmark and keeps its time for redo; redo removes it
        /// again, which stores it for undo once more.
        /// </summary>
        private void BookmarkUndoRedoVoid(string ssWhich)
        {
            if (ssWhich == "Undo")
            {
                int ii = BooUndoCurTime.Count - 1;
                if (ii < 0) { return; }
                BookmarkSliderVoid(BooUndoCurTime[ii], BooUndoCreaTime[ii], BooUndoComm[ii], "", -1, "");
                BooRedoCurTime.Add(BooUndoCurTime[ii]);
                BooUndoCurTime.RemoveAt(ii); BooUndoCreaTime.RemoveAt(ii); BooUndoComm.RemoveAt(ii);
                BookmarkButtonJuTextVoid(0, "yy");
            }
            else
            {
                int ii = BooRedoCurTime.Count - 1;
                if (ii < 0) { return; }
                BookmarkRemoveAt(BookmarkListTime.IndexOf(BooRedoCurTime[ii]), "");
                BooRedoCurTime.RemoveAt(ii);
            }
        }

        /// <summary>
        /// With the tray icon the window is hidden (the icon brings it back); without it, it is
        /// minimized.
        /// </summary>
        private void MinimizeButtonForTray_Click(object sender, RoutedEventArgs e)
        {
            if (CheckIfTrayIconCreated == "yy") { Hide(); }
            else { WindowState = WindowState.Minimized; }
        }
        #endregion
    }
}
