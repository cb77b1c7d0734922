/*
 * Keeps a history of up to ten opened paths and shows it as a context menu. It also steps to the
 * next or previous media file, either in the current file's folder or in the list box.
 * OpenFileHistoryListVoid saves OpenFileHistoryListZ to a text file and redraws the ten menu
 * slots; the remove and sort handlers change the list and then call it. Folder stepping builds
 * vooo.FileListOfSFolder with GetFileListOfSFolder, checks it in VoidOpenNextFileHeader, and
 * passes the chosen path to OpenNextPrevFileVoid. These steps signal an early stop through the
 * shared flag vooo.CheckIfReturnAtVoid set to "yy", which each caller checks after awaiting and
 * then clears.
 */
using LibVLCSharp.Shared;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Path = System.IO.Path;
namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Saves and redraws the history. Unless the skip flag is "yy", the file is written with
        /// one line per entry, numbered from 1 and separated by a tab, such as "1\tC:\a.mp4". Slot
        /// i then shows entry i, and the unused slots up to ten show "-" and are hidden. The list
        /// must hold at most ten entries, because both slot lists have exactly ten items.
        /// </summary>
        private void OpenFileHistoryListVoid()
        {
            // The skip flag works for one call only: it is cleared at the end of this method, so
            // setting it to "yy" skips just the next write.
            if (OpenFileHistoryListFileNoSaveAndNoLatterPart != "yy")
            {
                int i = 0;
                // The StreamWriter overwrites the file, so each save holds only the current list,
                // in the folder held by FolderMyDocumentsKLVC.
                using (StreamWriter writer = new StreamWriter(System.IO.Path.Combine(FolderMyDocumentsKLVC, "Open_File_History_List_.txt")))
                {
                    foreach (string cc in OpenFileHistoryListZ)
                    {
                        i++;
                        writer.WriteLine($"{i}" + '\t' + cc);
                    }
                    writer.Close();
                }
            }
            var listOGrid = new List<Grid>(10);
            Grid[] gri1 = { OpenFileContextMenu1, OpenFileContextMenu2, OpenFileContextMenu3, OpenFileContextMenu4, OpenFileContextMenu5
                , OpenFileContextMenu6, OpenFileContextMenu7, OpenFileContextMenu8, OpenFileContextMenu9, OpenFileContextMenu10 };
            listOGrid.AddRange(gri1);
            var listMenuItem = new List<MenuItem>(10);
            MenuItem[] parr = { OpenFileContextMenu1m, OpenFileContextMenu2m, OpenFileContextMenu3m, OpenFileContextMenu4m, OpenFileContextMenu5m
                , OpenFileContextMenu6m, OpenFileContextMenu7m, OpenFileContextMenu8m, OpenFileContextMenu9m, OpenFileContextMenu10m };
            listMenuItem.AddRange(parr);
            // Filled slots come first. For example, with 3 entries, slots 0 to 2 are visible and
            // slots 3 to 9 are hidden by the next loop.
            for (int i = 0; i < OpenFileHistoryListZ.Count; i++)
            {
                listMenuItem[i].Header = OpenFileHistoryListZ[i];
                listOGrid[i].Visibility = Visibility.Visible;
            }
            // Blanks every slot past the end of the list, so a removed entry leaves no old header
            // behind.
            for (int i = OpenFileHistoryListZ.Count; i < 10; i++)
            {
                listMenuItem[i].Header = "-";
                listOGrid[i].Visibility = Visibility.Hidden;
            }
            OpenFileHistoryListFileNoSaveAndNoLatterPart = "";
        }

        /// <summary>
        /// Opens the file window at the drive root.
        /// </summary>
        private void OpenFileContextMenuDefault1_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(@"C:\", e);
        }

        private void OpenFileContextMenuDefault2_Click(object sender, RoutedEventArgs e)
        {
            // Opens the file window in the user's Videos folder.
            OpenFileWindowVoid(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), e);
        }

        /// <summary>
        /// Each numbered handler passes the history entry at its 0-based slot index to
        /// OpenFileWindowVoid; slot n reads index n-1.
        /// </summary>
        private void OpenFileContextMenu1_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[0], e);
        }

        private void OpenFileContextMenu2_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[1], e);
        }

        private void OpenFileContextMenu3_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[2], e);
        }

        private void OpenFileContextMenu4_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[3], e);
        }

        private void OpenFileContextMenu5_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[4], e);
        }

        private void OpenFileContextMenu6_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[5], e);
        }

        private void OpenFileContextMenu7_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[6], e);
        }

        private void OpenFileContextMenu8_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[7], e);
        }

        private void OpenFileContextMenu9_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[8], e);
        }

        private void OpenFileContextMenu10_Click(object sender, RoutedEventArgs e)
        {
            OpenFileWindowVoid(OpenFileHistoryListZ[9], e);
        }

        /// <summary>
        /// Each remove handler deletes the entry at its slot index. Later entries move up one
        /// place, and the list is then saved and redrawn so the headers match the new order.
        /// </summary>
        private void OpenFileContextMenu1_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(0);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu2_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(1);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu3_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(2);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu4_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(3);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu5_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(4);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu6_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(5);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu7_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(6);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu8_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(7);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu9_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(8);
            OpenFileHistoryListVoid();
        }

        private void OpenFileContextMenu10_Remove_Click(object sender, RoutedEventArgs e)
        {
            OpenFileHistoryListZ.RemoveAt(9);
            OpenFileHistoryListVoid();
        }

        /// <summary>
        /// Toggles between sorting and reversing. The first click sorts with
        /// ComparerWinExplorerLike and sets the flag to "yy". The next click reverses the list and
        /// clears the flag, so the click after that sorts ascending again. For example, [b, a, c]
        /// becomes [a, b, c], then [c, b, a]. A list of zero or one entries is left as it is.
        /// </summary>
        private void OpenFileContextMenuSort_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFileHistoryListZ.Count <= 1) { return; }
            if (CheckIfSortedOpenFileHistoryList == "yy")
            {
                CheckIfSortedOpenFileHistoryList = "";
                OpenFileHistoryListZ.Reverse();
            }
            else
            {
                string[] arra = OpenFileHistoryListZ.ToArray();
                Array.Sort(arra, new ComparerWinExplorerLike());
                OpenFileHistoryListZ.Clear();
                // The history field is given a new list built from the sorted array.
                OpenFileHistoryListZ = arra.ToList();
                CheckIfSortedOpenFileHistoryList = "yy";
            }
            OpenFileHistoryListVoid();
        }

        /// <summary>
        /// Rebuilds the folder list from the directory of currentFilePath, in
        /// ComparerWinExplorerLike order. A file is kept if it ends with a listed media extension
        /// and skipped if it ends with an excluded one. Any other file is parsed by LibVLC and kept
        /// only if it has at least one track. On any exception the error is reported and
        /// CheckIfReturnAtVoid is set to "yy" so the callers stop.
        /// </summary>
        private async Task GetFileListOfSFolder(string currentFilePath)
        {
            try
            {
                vooo.CheckIfReturnAtVoid = "";
                string DirName = Path.GetDirectoryName(currentFilePath);
                string[] aaArrayA = Directory.EnumerateFiles(DirName, "*", SearchOption.TopDirectoryOnly).ToArray();
                Array.Sort(aaArrayA, new ComparerWinExplorerLike());
                // The list is cleared only after enumeration and sorting succeed, so an exception
                // in either keeps the previous list.
                vooo.FileListOfSFolder.Clear();
                for (int ii = 0; ii < aaArrayA.Length; ii++)
                {
                    string ssPath = aaArrayA[ii];
                    if (MainWindowVM.ListDefinedExtensionMediaYesUsedA.Any(new Func<string, bool>((c) => ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase))))
                    {
                        vooo.FileListOfSFolder.Add(ssPath);
                    }
                    else if (!MainWindowVM.ListDefinedExtensionMediaNoUsedA.Any(new Func<string, bool>((c) => ssPath.EndsWith(c, StringComparison.OrdinalIgnoreCase))))
                    {
                        // Each unknown file is parsed one at a time and awaited in turn, so the
                        // time taken grows with the number of such files.
                        using (var media = new Media(libVLC, ssPath, FromType.FromPath))
                        {
                            await media.Parse(MediaParseOptions.ParseLocal);
                            if (media.Tracks.Length >= 1) { vooo.FileListOfSFolder.Add(ssPath); }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, 20220515--1--Get File List Of SFolder");
                vooo.CheckIfReturnAtVoid = "yy";
            }
        }

        /// <summary>
        /// Stores "yy" in PlayCheckForOpenNextPrevFile if mmkk is playing and "nn" otherwise.
        /// </summary>
        private void SavePlayPauseStatusForTheButtonOpenNextPrevFile()
        {
            if (mmkk.IsPlaying) { PlayCheckForOpenNextPrevFile = "yy"; }
            else { PlayCheckForOpenNextPrevFile = "nn"; }
        }

        /// <summary>
        /// Checks the folder list before a step, and sets "yy" to stop when a URL is open, when the
        /// list can't be built, when it is empty, or when the current file is its only entry. The
        /// list is rebuilt if it is empty, if its directory differs from ssPath's, or if it holds
        /// one file other than ssPath.
        /// </summary>
        private async Task VoidOpenNextFileHeader(string ssPath)
        {
            vooo.CheckIfReturnAtVoid = "";
            if (vooo.URLOpened == "yy") { vooo.CheckIfReturnAtVoid = "yy"; return; }
            if (vooo.FileListOfSFolder.Count < 1)
            {
                await GetFileListOfSFolder(ssPath);
                if (vooo.CheckIfReturnAtVoid == "yy") { return; }
            }
            if (vooo.FileListOfSFolder.Count < 1) { MainWindowVM.MessageBoxMaOKOnly("It seems there is no media file ."
            , "Open Next File Header , no media file"); vooo.CheckIfReturnAtVoid = "yy"; return; }
            // The first entry stands for the whole list, since every entry comes from one
            // directory.
            if (Path.GetDirectoryName(ssPath) != Path.GetDirectoryName(vooo.FileListOfSFolder[0]))
            {
                await GetFileListOfSFolder(ssPath);
                if (vooo.CheckIfReturnAtVoid == "yy") { return; }
            }
            // A single entry other than ssPath causes a rebuild followed by a return without "yy",
            // so the caller goes on with the fresh list and checks its count itself.
            if (vooo.FileListOfSFolder.Count == 1 && vooo.FileListOfSFolder[0] != ssPath)
            {
                await GetFileListOfSFolder(ssPath);
                return;
            }
            // At this point the only entry is ssPath itself, so there is no other file to move to.
            if (vooo.FileListOfSFolder.Count == 1) { MainWindowVM.MessageBoxMaOKAndCliStatic("It seems there are no more media files in this folder ::" + "\n\n"
            + Path.GetDirectoryName(vooo.FileListOfSFolder[0]), "Open Next File Header , no more file"); vooo.CheckIfReturnAtVoid = "yy"; }
        }

        /// <summary>
        /// Resets the list-box play position; index -1 means no current item.
        /// MediaEndedIfPlayNextFile is cleared only in the list-box modes or when "yy" is passed,
        /// so "FolNext" and "FolPrev" otherwise stay.
        /// </summary>
        private void FileListAutoPlayReset(string ssMediaEndedStringIfReset)
        {
            FileListPlayCurrentIndex = -1; FileListPlayCurrIndexIncP = 0; FileListPlayPrevCount = 0;
            if (MediaEndedIfPlayNextFile == "BoxNext" || MediaEndedIfPlayNextFile == "BoxPrev" || ssMediaEndedStringIfReset == "yy") { MediaEndedIfPlayNextFile = ""; }
        }

        /// <summary>
        /// After a list-box open, codec names are copied into the item only when it has none,
        /// followed by a list refresh. The start time is updated on every open. Nothing is written
        /// if a failed open or a loading error is recorded.
        /// </summary>
        private void CodecNameSaveAfterOpen(ListViewClass itemL)
        {
            if (string.IsNullOrWhiteSpace(IfFileOpeningWasFailed) && vooo.OpeningErrorOccuredDoNotLoad != "yy")
            {
                if (string.IsNullOrWhiteSpace(itemL.ListViewClassCodecLo))
                {
                    itemL.ListViewClassCodecLo = vooo.SourceCodecLong;
                    itemL.ListViewClassCodecSh = vooo.SourceCodecShort; listViewFile.Items.Refresh();
                }
                itemL.ListViewClassStartTime = vooo.SourceStartTimeV;
            }
        }

        /// <summary>
        /// Opens newFile for a step. FromWhere is "Folder" or "Box", and index is the position in
        /// the folder list or the list box. ssIfReturned marks a stop or a failure so that finally
        /// skips saving codec info. The list-box position is still recorded in finally whatever the
        /// outcome.
        /// </summary>
        private async Task OpenNextPrevFileVoid(string ssPath, string newFile, string FromWhere, int index)
        {
            string ssIfReturned = ""; ListViewClass itemL = null;
            if (FromWhere == "Box") { itemL = listViewFile.Items[index] as ListViewClass; }
            try
            {
                vooo.CheckIfReturnAtVoid = "";
                // A folder file that has disappeared is reported, and the list is rebuilt so the
                // next step sees the folder's current contents; "yy" tells the caller to stop.
                if (FromWhere == "Folder" && !File.Exists(newFile))
                {
                    vooo.MessageVoidNotExistFile(newFile, "Open Next Prev File", ""); await GetFileListOfSFolder(ssPath);
                    vooo.CheckIfReturnAtVoid = "yy"; ssIfReturned = "yy"; return;
                }
                // With no source open, the play flag is cleared; otherwise it records the current
                // play state.
                if (SourceNullReturnVoid()) { PlayCheckForOpenNextPrevFile = ""; } else { SavePlayPauseStatusForTheButtonOpenNextPrevFile(); }
                // When the toggle is on, play is forced if the media has ended or 10 000 ms or
                // less remain. For example, Length 600 000 and Time 595 000 leave 5 000, which
                // counts as near the end.
                if (TogglePlayAfterDrag.IsOn) { if (mmkk.State == VLCState.Ended || (mmkk.Length - mmkk.Time) <= 10000) { PlayCheckForOpenNextPrevFile = "yy"; } }
                // Reopening the already open path while there are no project segments sets
                // CheckIfSourceFileIsNew.
                if (newFile == pathOfOpenedFile && vooo.ProjectSegmentList.Count == 0)
                { vooo.CheckIfSourceFileIsNew = "yy"; }
                vooo.TitleToBeModifiedLater = "yy";
                // A list-box entry with "/" and no space is opened as a URL; anything else is
                // loaded as a local path. Each SetString call stores the arguments in fields
                // before the open method that reads them runs.
                if (FromWhere == "Box" && newFile.Contains("/") && !newFile.Contains(" "))
                {
                    await OpenURLSetString(newFile, "yy", "Box", index);
                    await ThreadNewAwait(OpenURLVoid());
                }
                else
                {
                    await vooo.LoadAndOpenSetString(newFile);
                    await ThreadNewAwait(vooo.LoadSourceAndOpen());
                }
                // The title gets an "F" or "B" marker, the index and the total count.
                if (FromWhere == "Folder") { vooo.TitleVoidForFileList("F", newFile, index, vooo.FileListOfSFolder.Count); }
                if (FromWhere == "Box") { vooo.TitleVoidForFileList("B", newFile, index, listViewFile.Items.Count); }

                // In the two minimum full-screen modes, the title bar is shown and ProgTimerA
                // hides it again after 5000 ms.
                if (FullScreenType == "NormalMinimum" || FullScreenType == "FullMinimum")
                {
                    FullScreenBottomTitleGrid.Visibility = Visibility.Visible;
                    ProgTimerA.Interval = TimeSpan.FromMilliseconds(5000);
                    ProgTimerA.Tick += ProgTimerA_Tick_FullScrTitle;
                    ProgTimerA.Start();
                }
            }
            catch (Exception ex)
            {
                vooo.CheckIfReturnAtVoid = "yy"; ssIfReturned = "yy";
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Open NextPrev File Void");
            }
            finally
            {
                // Codec info is saved only for list-box opens that did not stop early and are not
                // URLs.
                if (FromWhere == "Box" && ssIfReturned == "" && !newFile.Contains("/")) { CodecNameSaveAfterOpen(itemL); }
                if (FromWhere == "Box")
                {
                    // itemL is set only for "Box", so this block reads it only in that case and
                    // stores the index, its ListViewIndexIncP and the item count.
                    FileListPlayCurrentIndex = index; FileListPlayCurrIndexIncP = itemL.ListViewIndexIncP; FileListPlayPrevCount = listViewFile.Items.Count;
                }
            }
        }

        /// <summary>
        /// Runs once: it detaches itself and stops the timer, so other uses of ProgTimerA don't
        /// hide the title again.
        /// </summary>
        public void ProgTimerA_Tick_FullScrTitle(object sender, EventArgs e)
        {
            ProgTimerA.Tick -= ProgTimerA_Tick_FullScrTitle;
            ProgTimerA.Stop();
            FullScreenBottomTitleGrid.Visibility = Visibility.Collapsed;
        }

        public Task ThreadNewAwait(Task ttTask)
        {
            // The task was already started by the caller; it is returned so the caller waits for it
            // and its errors reach the caller.
            return ttTask;
        }

        private async void OpenNextFileInFolder_Click(object sender, RoutedEventArgs e)
        {
            await OpenNextFile_InFolder_Task();
        }

        /// <summary>
        /// Holding left Shift passes "yy", which makes a successful step set
        /// MediaEndedIfPlayNextFile to "FolPrev".
        /// </summary>
        private async void OpenPrevFileInFolder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            string ifKeyShift = ""; if (Keyboard.IsKeyDown(Key.LeftShift)) { ifKeyShift = "yy"; }
            await OpenPrevFile_InFolder_Task(ifKeyShift);
        }

        private async void OpenNextFileInBox_Click(object sender, RoutedEventArgs e)
        {
            await OpenNextFile_InBox_Task();
        }

        /// <summary>
        /// Passes "yy" to the list-box step when left Shift is held.
        /// </summary>
        private async void OpenPrevFileInBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            string ifKeyShift = ""; if (Keyboard.IsKeyDown(Key.LeftShift)) { ifKeyShift = "yy"; }
            await OpenPrevFile_InBox_Task(ifKeyShift);
        }

        /// <summary>
        /// Steps forward in the folder list and wraps at the end. For example, with 5 files at
        /// index 4, the index becomes 5, which is not below 5, so it resets to 0. When nothing is
        /// open, the path of a failed open is used, so stepping can go past an unplayable file.
        /// </summary>
        public async Task OpenNextFile_InFolder_Task()
        {
            try
            {
                string ssPath = pathOfOpenedFile;
                if (string.IsNullOrWhiteSpace(ssPath))
                {
                    if (!string.IsNullOrWhiteSpace(IfFileOpeningWasFailed)) { ssPath = IfFileOpeningWasFailed; } else { return; }
                }
                await VoidOpenNextFileHeader(ssPath);
                // The flag is cleared here so it doesn't stop the next caller.
                if (vooo.CheckIfReturnAtVoid == "yy") { vooo.CheckIfReturnAtVoid = ""; return; }

                // IndexOf needs an exact match, so a path missing from the list ends the step.
                string newFile = ""; int ffIndex = vooo.FileListOfSFolder.IndexOf(ssPath); if (ffIndex < 0) { return; }
                if (vooo.FileListOfSFolder.Count >= 2)
                {
                    ffIndex++;
                    if (ffIndex < vooo.FileListOfSFolder.Count) { newFile = vooo.FileListOfSFolder[ffIndex]; }
                    else { newFile = vooo.FileListOfSFolder[0]; ffIndex = 0; }
                }
                else { return; }
                // The case-insensitive compare keeps the current file from being reopened as its
                // own neighbour.
                if (!string.IsNullOrWhiteSpace(newFile) && string.Compare(newFile, ssPath, true) != 0)
                {
                    await OpenNextPrevFileVoid(ssPath, newFile, "Folder", ffIndex);
                    if (vooo.CheckIfReturnAtVoid == "yy") { vooo.CheckIfReturnAtVoid = ""; return; }
                    // A successful forward step always sets "FolNext"; the backward step needs
                    // Shift to set its mode.
                    MediaEndedIfPlayNextFile = "FolNext";
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, OpenNextFile InFolder Click");
            }
        }

        /// <summary>
        /// Mirrors the forward step but moves back and wraps at the start. For example, index 0
        /// becomes -1, so the last entry at Count-1 is chosen.
        /// </summary>
        public async Task OpenPrevFile_InFolder_Task(string ifKeyShift)
        {
            try
            {
                string ssPath = pathOfOpenedFile;
                if (string.IsNullOrWhiteSpace(ssPath))
                {
                    if (!string.IsNullOrWhiteSpace(IfFileOpeningWasFailed)) { ssPath = IfFileOpeningWasFailed; } else { return; }
                }
                await VoidOpenNextFileHeader(ssPath);
                if (vooo.CheckIfReturnAtVoid == "yy") { vooo.CheckIfReturnAtVoid = ""; return; }

                string newFile = ""; int ffIndex = vooo.FileListOfSFolder.IndexOf(ssPath); if (ffIndex < 0) { return; }
                if (vooo.FileListOfSFolder.Count >= 2)
                {
                    ffIndex--;
                    if (ffIndex >= 0) { newFile = vooo.FileListOfSFolder[ffIndex]; }
                    else { newFile = vooo.FileListOfSFolder[^1]; ffIndex = vooo.FileListOfSFolder.Count - 1; }
                }
                else { return; }
                if (!string.IsNullOrWhiteSpace(newFile) && string.Compare(newFile, ssPath, true) != 0)
                {
                    await OpenNextPrevFileVoid(ssPath, newFile, "Folder", ffIndex);
                    if (vooo.CheckIfReturnAtVoid == "yy") { vooo.CheckIfReturnAtVoid = ""; return; }
                    if (ifKeyShift == "yy") { MediaEndedIfPlayNextFile = "FolPrev"; }
                }
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Open PrevFile InFolder Right");
            }
        }

        /// <summary>
        /// Removes a missing file's entry while UndoNotToAdd holds "yy"; finally resets the flag
        /// even if Remove throws, and the message is shown afterwards.
        /// </summary>
        private void FileListPlayNotExist(string ssFilePath, string ssTitle, ListViewClass listItem)
        {
            UndoNotToAdd = "yy";
            try { vooo.FileListOfClass.Remove(listItem); } finally { UndoNotToAdd = ""; }
            vooo.MessageVoidNotExistFile(ssFilePath, ssTitle, "yy");
        }
    }
}
