/*
 * Handles the file list's menu, toolbar and grid-header actions: opening the selected entry,
 * sorting with its own undo/redo of orderings, removing or recycling entries, moving them up,
 * down, to the top or to the bottom, setting check marks, and copying names or paths. Each action
 * reads the selection from listViewFile and makes its changes through vooo.FileListOfClass,
 * looking items up there with IndexOf rather than trusting view positions. Most actions then
 * renumber with FileListNumberingVoid. Actions that change many items first set UndoNotToAdd or
 * UndoIsBulk/BulkCountAtLog, and restore them in a finally block, so the general undo log either
 * skips the change or groups it. Sort undo and redo are lists of ListViewIndexIncP sequences in
 * lldSortFileUndo and lldSortFileRedo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;

namespace SelvaTro
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Opens the first selected entry. Guard failures before the try return at once. Returns
        /// inside the try still reach the finally block, so the play-position fields are updated
        /// even when nothing was opened. Only a run that reaches the end of the try leaves
        /// ssIfReturned empty, and only then is the codec name saved. A PosX in (25, 55] makes the
        /// call do nothing; the menu passes 0, which passes this check.
        /// </summary>
        private async Task ListViewMenu_OpenFile_Task(double PosX)
        {
            // Stays empty only on a completed open; every early or failed exit sets it to "yy",
            // and the finally block reads it.
            string ssIfReturned = "";

            // Taken before the open so the finally block can store the count the list had when
            // playback of this entry began.
            int iiFileCount = listViewFile.Items.Count;
            if (iiFileCount <= 0)
            {
                ssIfReturned = "yy";
                return;
            }

            if (listViewFile.SelectedItem == null)
            {
                ssIfReturned = "yy";
                return;
            }


            if (listViewFile.SelectedItems.Count <= 0)
            {
                ssIfReturned = "yy";
                return;
            }

            int selectedIndex = listViewFile.SelectedIndex;
            if (selectedIndex < 0)
            {
                ssIfReturned = "yy";
                return;
            }


            // With several rows selected, only the first one in SelectedItems is opened, and the
            // SelectedIndex taken above is the index recorded for it.
            ListViewClass? itemL = listViewFile.SelectedItems[0] as ListViewClass;

            string ssFilePath = itemL.ListViewClassFilePath;

            try
            {

                // Example: PosX 30 returns without opening, while PosX 0 or 60 carries on; the
                // finally block still runs in every case.
                if (PosX > 25 && PosX <= 55)
                {
                    ssIfReturned = "yy";
                    return;
                }



                if (itemL == null)
                {
                    ssIfReturned = "yy";
                    return;
                }

                if (string.IsNullOrWhiteSpace(ssFilePath))
                {
                    ssIfReturned = "yy";
                    return;
                }

                // A path that is missing on disk and has no "/" is reported through
                // FileListPlayNotExist. A path containing "/" passes this check, because it is
                // opened later as a URL rather than from disk.
                if (!File.Exists(ssFilePath) && !ssFilePath.Contains("/"))
                {
                    FileListPlayNotExist(ssFilePath, "ListView Menu OpenFile", itemL);
                    ssIfReturned = "yy";
                    return;
                }


                // With no file open, the next/previous play check string is cleared. Otherwise the
                // current play/pause state is saved before it is replaced.
                string ssPathOfOpenedFile = this.pathOfOpenedFile;
                if (string.IsNullOrWhiteSpace(ssPathOfOpenedFile))
                {
                    PlayCheckForOpenNextPrevFile = "";
                }
                else
                {
                    SavePlayPauseStatusForTheButtonOpenNextPrevFile();
                }



                // Reopening the file that is already open sets CheckIfSourceFileIsNew in two
                // cases: the first segment's source differs and segment files are not flagged as
                // diverse, or there are no segments and the flag is not already set.
                if (ssFilePath == ssPathOfOpenedFile)
                {
                    if (vooo.ProjectSegmentList.Count >= 1 && ssPathOfOpenedFile != vooo.ProjectSegmentList[0].SourceFile && vooo.CheckIfSegmentFilesDiverse != "yy")
                    {
                        vooo.CheckIfSourceFileIsNew = "yy";
                    }
                    else if (vooo.CheckIfSourceFileIsNew != "yy" && vooo.ProjectSegmentList.Count == 0)
                    {
                        vooo.CheckIfSourceFileIsNew = "yy";
                    }
                }
                vooo.TitleToBeModifiedLater = "yy";


                



                // Example: "C:\a\b.mp4" has no "/" and is loaded from disk. A string with "/" and
                // no space goes to the URL path with the "Box" tag and its row index. A string
                // with both "/" and a space takes the disk branch.
                if (ssFilePath.Contains("/") && !ssFilePath.Contains(" "))
                {
                    // The path string is set before the open runs; each open is awaited through
                    // ThreadNewAwait, so the title and segment steps below run only after loading
                    // finishes.
                    await OpenURLSetString(ssFilePath, "yy", "Box", selectedIndex);
                    await ThreadNewAwait(OpenURLVoid());
                }
                else
                {
                    await vooo.LoadAndOpenSetString(ssFilePath);
                    await ThreadNewAwait(vooo.LoadSourceAndOpen());
                }

                // Runs after either branch, so it sees the newly loaded source.
                vooo.SelectedSegmentIfNullMakeNewSeg("");
                // The title gets the opened path, its row index and the total row count captured
                // at the start.
                vooo.TitleVoidForFileList("B", ssFilePath, selectedIndex, iiFileCount);




                return;

            }
            catch (Exception e)
            {
                ssIfReturned = "yy";
                CatchVoidEx("\n\n" + e.ToString(), "Catch, ListView_ Mouse Double Click");
                return;
            }
            finally
            {
                // The codec name is saved only for an entry opened from disk.
                if (ssIfReturned == "" && !ssFilePath.Contains("/"))
                {
                    CodecNameSaveAfterOpen(itemL);
                }

                // Records which row is playing, that row's ListViewIndexIncP and the list size,
                // and sets MediaEndedIfPlayNextFile to "BoxNext". The end-of-media step reads
                // these to move on through the list.
                this.FileListPlayCurrentIndex = selectedIndex;
                this.FileListPlayCurrIndexIncP = itemL.ListViewIndexIncP;
                this.FileListPlayPrevCount = iiFileCount;
                this.MediaEndedIfPlayNextFile = "BoxNext";
            }
        }



        /// <summary>
        /// Setting e.Handled stops the DataGrid's built-in sort, so the order is changed only by
        /// sorting vooo.FileListOfClass itself. The order before the sort goes onto the sort undo
        /// stack unless it equals the last saved one. The general undo records of the list are then
        /// cleared, and the list is renumbered unless the index column was sorted.
        /// </summary>
        private void FileListDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            try
            {
                e.Handled = true;

                int ddCount = vooo.FileListOfClass.Count;

                // With zero or one item there is nothing to reorder, so the sort history is reset
                // instead.
                if (ddCount <= 1)
                {
                    FileListSortResetVoid();
                    return;
                }


                // Suppresses general undo entries while the collection is reordered; the finally
                // block clears it on every exit.
                UndoNotToAdd = "yy";


                List<int> ssOriginalBeforeSort = new List<int>(16);
                Int64 iiNotAdd = 0;
                List<int>? ssFor = new List<int>(16);
                // iiNotAdd counts the positions where the last saved order matches the current
                // one. Example: saved [3,1,2] against current IDs 3,1,2 gives 3 matches, equal to
                // the count, so nothing is pushed. A saved entry shorter than the list never
                // matches, so the order is pushed.
                if (lldSortFileUndo.Count >= 1)
                {
                    ssFor = lldSortFileUndo[lldSortFileUndo.Count - 1];
                }

                for (int i = 0; i < vooo.FileListOfClass.Count; i++)
                {
                    if (ssFor.Count >= vooo.FileListOfClass.Count && ssFor[i] == vooo.FileListOfClass[i].ListViewIndexIncP)
                    {
                        iiNotAdd += 1;
                    }
                    ssOriginalBeforeSort.Add(vooo.FileListOfClass[i].ListViewIndexIncP);
                }

                // A new order invalidates the redo history, which is cleared before the push.
                if (iiNotAdd != vooo.FileListOfClass.Count)
                {

                    lldSortFileRedo.Clear();

                    lldSortFileUndo.Add(ssOriginalBeforeSort);
                    FileListSortButtonEnableVoid();
                    FileSortedCountUndo.Text = lldSortFileUndo.Count.ToString();
                    FileSortedCountRedo.Text = lldSortFileRedo.Count.ToString();

                }



                var column = e.Column;
                string ssPath = column.SortMemberPath;





                // kkUpDown is "" when the column's new direction is Ascending and "yy" when it is
                // Descending. The index column starts by going to Descending unless it is already
                // Descending. Every other column starts by going to Ascending unless it is already
                // Ascending. Each further click flips the direction.
                string kkUpDown = "yy";

                if (ssPath == "ListViewClassIndex")
                {

                    if (column.SortDirection == ListSortDirection.Descending)
                    {
                        kkUpDown = "";
                    }
                    else
                    {
                        kkUpDown = "yy";
                    }

                    column.SortDirection = (column.SortDirection == ListSortDirection.Descending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
                }
                else
                {
                    if (column.SortDirection != ListSortDirection.Ascending)
                    {
                        kkUpDown = "";
                    }


                    column.SortDirection = (column.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }





                // Text columns share one sort routine and pick a mode word. For the file-name
                // column, the words are left as they are when the first item's sort word is empty;
                // otherwise kkLd becomes "" and every item's word is cleared by the loop below.
                // For the other text columns, each item gets the mode name.
                string kkLd = "None";
                if (ssPath == "ListViewClassFileName")
                {
                    kkLd = "FileNameNoFor";
                    if (vooo.FileListOfClass[0].ListViewClassForSortWord != "")
                    {
                        kkLd = "";
                    }
                }
                else if (ssPath == "ListViewClassFileExt")
                {
                    kkLd = "FileExtension";
                }
                else if (ssPath == "ListViewClassFolderPath")
                {
                    kkLd = "FolderPath";
                }
                else if (ssPath == "ListViewClassEndStrForSort")
                {
                    kkLd = "EndString";
                }

                if (kkLd != "None")
                {
                    if (kkLd != "FileNameNoFor")
                    {
                        for (int i = 0; i < ddCount; i++)
                        {
                            vooo.FileListOfClass[i].ListViewClassForSortWord = kkLd;
                        }
                    }
                    

                    // All four text columns go through SortForCommentBB with the direction flag.
                    // The remaining columns use a key selector and the same flag; a SortMemberPath
                    // matching none of them leaves the order unchanged.
                    vooo.FileListOfClass.SortForCommentBB(kkUpDown);
                }
                else if (ssPath == "ListViewClassIndex")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassIndex, kkUpDown);
                }
                else if (ssPath == "IsChecked")
                {
                    vooo.FileListOfClass.Sort(o => o.IsChecked, kkUpDown);
                }
                else if (ssPath == "ListViewClassDurationOriginalDouble")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassDurationOriginalDouble, kkUpDown);
                }
                else if (ssPath == "ListViewClassFileSize")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassFileSize, kkUpDown);
                }
                else if (ssPath == "ListViewClassLengthInt")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassLengthInt, kkUpDown);
                }
                else if (ssPath == "ListViewClassCodecLo")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassCodecLo, kkUpDown);
                }
                else if (ssPath == "ListViewClassKindInt")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassKindInt, kkUpDown);
                }
                else if (ssPath == "ListViewClassVideoWidthInt")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassVideoWidthInt, kkUpDown);
                }
                else if (ssPath == "ListViewClassVideoHeightInt")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassVideoHeightInt, kkUpDown);
                }
                else if (ssPath == "ListViewClassFrameRateInt")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassFrameRateInt, kkUpDown);
                }
                else if (ssPath == "ListViewClassCreationTime")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassCreationTime, kkUpDown);
                }
                else if (ssPath == "ListViewClassModifiedTime")
                {
                    vooo.FileListOfClass.Sort(o => o.ListViewClassModifiedTime, kkUpDown);
                }
                // The general undo records of the file list hold indexes that the sort has
                // changed, so they are dropped.
                vooo.UndoClearThisList("File_list");








                // Sorting by the index column leaves the existing numbers in place; every other
                // sort renumbers the list in its new order.
                if (ssPath != "ListViewClassIndex")
                {
                    vooo.FileListNumberingVoid();
                }


                return;
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, ");
                return;
            }
            finally
            {
                UndoNotToAdd = "";
            }
        }

        /// <summary>
        /// Undo and redo share one routine with the two stacks swapped. Undo pops from the undo
        /// stack and pushes the current order onto the redo stack; redo does the reverse.
        /// </summary>
        private void FileListSortUndoButton_Click(object sender, RoutedEventArgs e)
        {
            FileListSortUndoVoid(lldSortFileUndo, lldSortFileRedo);
        }

        private void FileListSortRedoButton_Click(object sender, RoutedEventArgs e)
        {
            FileListSortUndoVoid(lldSortFileRedo, lldSortFileUndo);
        }

        /// <summary>
        /// Only the undo brush's opacity is changed here; the redo button is also enabled or
        /// disabled. The value is 100 while the matching stack has entries and 0.5 when it is
        /// empty.
        /// </summary>
        private void FileListSortButtonEnableVoid()
        {
            double ff = 0.5;

            if (lldSortFileUndo.Count >= 1)
            {
                FileListSortUndoBrush.Opacity = 100;
            }
            else
            {
                FileListSortUndoBrush.Opacity = ff;
            }


            if (lldSortFileRedo.Count >= 1)
            {
                FileListSortRedoButton.IsEnabled = true;
                FileListSortRedoBrush.Opacity = 100;
            }
            else
            {
                FileListSortRedoButton.IsEnabled = false;
                FileListSortRedoBrush.Opacity = ff;
            }
        }

        /// <summary>
        /// Returns early when both stacks are already empty, so the buttons and counters are only
        /// touched when there is history to drop.
        /// </summary>
        public void FileListSortResetVoid()
        {
            if (lldSortFileUndo.Count == 0 && lldSortFileRedo.Count == 0)
            {
                return;
            }

            double ff = 0.5;

            FileListSortUndoBrush.Opacity = ff;
            FileListSortRedoBrush.Opacity = ff;
            FileListSortRedoButton.IsEnabled = false;


            lldSortFileUndo.Clear();
            lldSortFileRedo.Clear();


            FileSortedCountUndo.Text = (0).ToString();
            FileSortedCountRedo.Text = (0).ToString();
        }

        /// <summary>
        /// Restores the top order of lldList by giving each item a rank in ListViewIndexFree and
        /// sorting on that rank. Example: current IDs [5,2,9] and a popped entry [2,9,5] give ID 2
        /// rank 1, ID 9 rank 2 and ID 5 rank 3, so the list becomes 2,9,5. IDs in the entry that
        /// are no longer in the list are skipped. Items missing from the entry keep their old
        /// ListViewIndexFree.
        /// </summary>
        private void FileListSortUndoVoid(List<List<int>> lldList, List<List<int>> lldOppoList)
        {
            try
            {
                int ifCount = lldList.Count;
                // An empty stack only refreshes the button states.
                if (ifCount <= 0)
                {
                    FileListSortButtonEnableVoid();
                    return;
                }


                int iiCount = vooo.FileListOfClass.Count;

                if (iiCount <= 1)
                {
                    FileListSortResetVoid();
                    return;
                }

                UndoNotToAdd = "yy";


                List<int> ssOriginalBeforeSort = new List<int>(16);
                for (int i = 0; i < vooo.FileListOfClass.Count; i++)
                {
                    ssOriginalBeforeSort.Add(vooo.FileListOfClass[i].ListViewIndexIncP);
                }
                // The current order is saved onto the opposite stack before it is replaced, so
                // this step can itself be reversed.
                lldOppoList.Add(ssOriginalBeforeSort);




                int iiSortUndo = 1;
                int iiFound = 0;

                // Positions in this snapshot match positions in FileListOfClass, because the
                // collection is not reordered until the Sort call below.
                List<int> ssFind = vooo.FileListOfClass.Select(i => i.ListViewIndexIncP).ToList();




                for (int i = 0; i < lldList[ifCount - 1].Count; i++)
                {
                    iiFound = ssFind.IndexOf(lldList[ifCount - 1][i]);
                    if (iiFound >= 0)
                    {
                        vooo.FileListOfClass[iiFound].ListViewIndexFree = iiSortUndo;
                        iiSortUndo++;
                    }
                }


                // The entry is removed before the button states are refreshed, so the buttons
                // reflect the stack after the pop.
                lldList.RemoveAt(ifCount - 1);

                FileListSortButtonEnableVoid();

                // An empty direction flag sorts ascending by rank, the same flag the header sort
                // uses for Ascending.
                vooo.FileListOfClass.Sort(o => o.ListViewIndexFree, "");
                vooo.UndoClearThisList("File_list");



                FileSortedCountUndo.Text = lldSortFileUndo.Count.ToString();
                FileSortedCountRedo.Text = lldSortFileRedo.Count.ToString();


                vooo.FileListNumberingVoid();
                return;
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, ");
                return;
            }
            finally
            {
                UndoNotToAdd = "";
            }
        }



        /// <summary>
        /// Passing 0 keeps the click clear of the PosX range that the open routine ignores.
        /// </summary>
        private async void ListViewMenu_OpenFile_Click(object sender, RoutedEventArgs e)
        {

            await ListViewMenu_OpenFile_Task(0);
        }




        /// <summary>
        /// Removes the selected rows; the expected removal count, the number selected, is passed as
        /// the bulk undo size.
        /// </summary>
        private async void FileListMenu_Remove_Selected_Yes_Click(object sender, RoutedEventArgs e)
        {
            await FileListMenu_RemoveVoid_Selection(listViewFile.SelectedItems.Count, true, listViewFile.SelectedItems.Count);
        }

        /// <summary>
        /// Removes the unselected rows. Example: 10 rows with 3 selected removes 7 and passes 7 as
        /// the bulk undo size.
        /// </summary>
        private async void FileListMenu_Remove_Selected_No_Click(object sender, RoutedEventArgs e)
        {
            await FileListMenu_RemoveVoid_Selection(listViewFile.Items.Count, false, listViewFile.Items.Count - listViewFile.SelectedItems.Count);
        }


        /// <summary>
        /// Cancelling the undo-limit prompt aborts before anything changes. UndoIsBulk is set to
        /// the number of removals so the undo log can group them, and the finally block resets the
        /// bulk words on every exit.
        /// </summary>
        private async Task FileListMenu_RemoveVoid_Selection(int listCount, bool ifSelected, int undoBulkCount)
        {
            try
            {
                if (listCount <= 0)
                {
                    return;
                }



                if (UndoListLimitMessageA() == MessageBoxResult.Cancel)
                {
                    return;
                }


                this.UndoIsBulk = undoBulkCount;
                UndoFileListSetNotToAdd(this.UndoIsBulk);




                // Walking from the last row down means a removal that shrinks listViewFile.Items
                // only shifts rows already visited.
                for (int j = listViewFile.Items.Count - 1; j >= 0; j--)
                {
                    if (listViewFile.GetItemSelected(listViewFile.Items[j]) == ifSelected)
                    {
                        ListViewClass itemL = listViewFile.Items[j] as ListViewClass;
                        vooo.FileListOfClass.Remove(itemL);
                    }
                }

                await listViewCountIsAbove1000Void();

                return;
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, ");
                return;
            }
            finally
            {
                UndoFileBulkWordsReset();
            }
        }





        private async void FileListMenu_Remove_Checked_Yes_Click(object sender, RoutedEventArgs e)
        {
            await FileListRemoveAll_Checked_Void(true);
        }

        private async void FileListMenu_Remove_Checked_No_Click(object sender, RoutedEventArgs e)
        {
            await FileListRemoveAll_Checked_Void(false);
        }




        /// <summary>
        /// Sends the selected files to the Recycle Bin and drops their rows after an OK
        /// confirmation. Each pass takes the current SelectedItem and removes it, so the next pass
        /// sees the next selected row; the loop runs once per row selected at the start.
        /// </summary>
        private async void DeleteToRecycleBinToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            int ddCount = listViewFile.SelectedItems.Count;

            if (ddCount < 1)
            {
                return;
            }

            MessageBoxResult result = FileToRecycleBinVoid(ddCount);
            if (result != MessageBoxResult.OK)
            {
                return;
            }


            try
            {
                UndoNotToAdd = "yy";

                for (int i = 0; i < ddCount; i++)
                {
                    ListViewClass? itemL = listViewFile.SelectedItem as ListViewClass;
                    string ssFilePath = itemL.ListViewClassFilePath;

                    // The open file is closed and stopped before it is deleted.
                    if (ssFilePath == pathOfOpenedFile)
                    {
                        MediaCloseVoidNoPlay("");
                        MediaStopVoid();
                    }

                    // VisualBasic's FileSystem.DeleteFile with SendToRecycleBin recycles the file
                    // and shows dialogs only on errors. A row whose file is already gone is just
                    // removed from the list.
                    if (File.Exists(ssFilePath))
                    {
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(ssFilePath, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                    }

                    vooo.FileListOfClass.Remove(itemL);
                }


                await listViewCountIsAbove1000Void();
                return;
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, Delete ToRecycleBin ToolStrip Click");
                return;
            }
            finally
            {
                UndoNotToAdd = "";
            }
        }


        /// <summary>
        /// Moves each selected row up one place. Rows already forming an unbroken block at the top
        /// are skipped. Example: selected [0,1,4] skips 0 and 1 and moves row 4 to 3. Processing in
        /// ascending order lets adjacent rows move as a block: [2,3] moves 2 to 1, then 3 to 2,
        /// with Items following the collection.
        /// </summary>
        private void ListView_up_click(object sender, RoutedEventArgs e)
        {
            if (listViewFile.Items.Count <= 1)
            {
                return;
            }

            if (listViewFile.SelectedItems.Count <= 0)
            {
                return;
            }

            try
            {
                // Marks the moves as one bulk change; UndoBulkCountModify in the finally block
                // passes on the count gathered in BulkCountAtLog.
                this.UndoIsBulk = -11;
                BulkCountAtLog = 0;


                List<int> ssList = new List<int>(4);

                for (int i = 0; i < listViewFile.SelectedItems.Count; i++)
                {
                    ssList.Add(listViewFile.Items.IndexOf(listViewFile.SelectedItems[i]));
                }

                ssList.Sort();

                int iiSelectCount = 0;
                int iiId = 0;
                int iiIc = 0;

                for (int j = 0; j < ssList.Count; j++)
                {
                    int ss = ssList[j];
                    if (iiSelectCount == ss)
                    {
                        iiSelectCount++;
                        continue;
                    }

                    ListViewClass itemCurr = listViewFile.Items[ss] as ListViewClass;
                    ListViewClass itemPrev = listViewFile.Items[ss - 1] as ListViewClass;

                    iiId = vooo.FileListOfClass.IndexOf(itemPrev);
                    iiIc = vooo.FileListOfClass.IndexOf(itemCurr);
                    if (iiId >= 0 && iiIc >= 0)
                    {
                        // Move works on collection positions, so each item is looked up in
                        // FileListOfClass rather than trusting its view index.
                        vooo.FileListOfClass.Move(iiIc, iiId);
                    }
                }


                vooo.FileListNumberingVoid();

                var selectedSegment = listViewFile.SelectedItem;
                if (selectedSegment != null)
                {
                    this.listViewFile.ScrollIntoView(selectedSegment);
                }
                return;
            }
            catch
            {
                MessageCatchVoid_A("Catch, ListView up click");
                return;
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }

        /// <summary>
        /// Mirrors the up move from the bottom. Indexes are processed in descending order, and rows
        /// already in a block at the end are skipped. Example: 5 rows with [4,3,1] selected keeps 4
        /// and 3 in place and moves 1 to 2.
        /// </summary>
        private void ListView_down_click(object sender, RoutedEventArgs e)
        {
            if (listViewFile.Items.Count <= 1)
            {
                return;
            }

            if (listViewFile.SelectedItems.Count <= 0)
            {
                return;
            }

            try
            {
                this.UndoIsBulk = -11;
                BulkCountAtLog = 0;


                List<int> ssList = new List<int>(4);

                for (int i = 0; i < listViewFile.SelectedItems.Count; i++)
                {
                    ssList.Add(listViewFile.Items.IndexOf(listViewFile.SelectedItems[i]));
                }

                ssList.Sort();
                ssList.Reverse();

                int iiSelectCount = listViewFile.Items.Count - 1;
                int iiId = 0;
                int iiIc = 0;

                for (int j = 0; j < ssList.Count; j++)
                {
                    int ss = ssList[j];
                    if (iiSelectCount == ss)
                    {
                        iiSelectCount--;
                        continue;
                    }

                    ListViewClass itemCurr = listViewFile.Items[ss] as ListViewClass;
                    ListViewClass itemPrev = listViewFile.Items[ss + 1] as ListViewClass;

                    iiId = vooo.FileListOfClass.IndexOf(itemPrev);
                    iiIc = vooo.FileListOfClass.IndexOf(itemCurr);
                    if (iiId >= 0 && iiIc >= 0)
                    {
                        vooo.FileListOfClass.Move(iiIc, iiId);
                    }
                }

                vooo.FileListNumberingVoid();

                var selectedSegment = listViewFile.SelectedItem;
                if (selectedSegment != null)
                {
                    this.listViewFile.ScrollIntoView(selectedSegment);
                }
                return;
            }
            catch
            {
                MessageCatchVoid_A("Catch, ListView down click");
                return;
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }

        /// <summary>
        /// Moves the selected rows to the top while keeping their relative order. iiZero is the
        /// next target position. Example: [0,3,7] skips 0, then moves 3 to 1 and 7 to 2. Ascending
        /// order works here because moving a row up shifts only rows below the target, and none of
        /// those are still to be moved from below the source.
        /// </summary>
        private void MoveToHomeToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (listViewFile.Items.Count <= 1)
                {
                    return;
                }


                int ddSelCount = listViewFile.SelectedItems.Count;

                if (ddSelCount <= 0)
                {
                    return;
                }


                int bbIfSelectedIndex = 0;
                int kkCase0 = 0;
                // A single row already at the top, or no valid selected index, leaves the list as
                // it is; kkCase0 marks the single-row case for the selection step.
                if (ddSelCount == 1)
                {
                    bbIfSelectedIndex = listViewFile.SelectedIndex;
                    if (bbIfSelectedIndex <= 0)
                    {
                        return;
                    }
                    kkCase0 = 77;
                }


                this.UndoIsBulk = -11;
                BulkCountAtLog = 0;


                List<int> ssList = new List<int>(4);

                for (int i = 0; i < listViewFile.SelectedItems.Count; i++)
                {
                    ssList.Add(listViewFile.Items.IndexOf(listViewFile.SelectedItems[i]));
                }

                ssList.Sort();


                int iiZero = 0;
                int setForSelection = 0;

                for (int i = 0; i < ssList.Count; i++)
                {
                    int iiList = ssList[i];

                    if (setForSelection == iiList)
                    {
                        iiZero++;
                        setForSelection++;
                        continue;
                    }


                    ListViewClass itemForMove = listViewFile.Items[iiList] as ListViewClass;


                    int iiId = vooo.FileListOfClass.IndexOf(itemForMove);

                    if (iiId >= 0)
                    {
                        vooo.FileListOfClass.Move(iiId, iiZero);
                    }

                    iiZero++;
                }

                // After the move, index ddSelCount - 1 is selected. For a single row, its index
                // from before the move is selected again; example: row 5 moves to 0, then index 5
                // is selected.
                int iiCaseLastSelected = ddSelCount - 1;
                if (kkCase0 == 77)
                {
                    iiCaseLastSelected = bbIfSelectedIndex;
                }
                this.listViewFile.SelectedIndex = iiCaseLastSelected;

                vooo.FileListNumberingVoid();
                return;
            }
            catch
            {
                MessageCatchVoid_A("Catch, ListView MoveTo Home Menu Click");
                return;
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }

        /// <summary>
        /// Moves the selected rows to the bottom while keeping their relative order. iiId starts at
        /// the collection position of the last view row and steps down once per processed row.
        /// Example: 6 rows with [5,2,1] selected keeps 5, moves 2 to 4 and 1 to 3.
        /// </summary>
        private void MoveToEndToolStripMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int ddeItemsCount = listViewFile.Items.Count;
                if (ddeItemsCount <= 1)
                {
                    return;
                }


                int ddSelCount = listViewFile.SelectedItems.Count;

                if (ddSelCount <= 0)
                {
                    return;
                }


                int bbIfSelectedIndex = 0;
                int kkCase0 = 0;
                if (ddSelCount == 1)
                {
                    bbIfSelectedIndex = listViewFile.SelectedIndex;
                    // A single row that is already last, or no valid selected index, leaves the
                    // list unchanged.
                    if (bbIfSelectedIndex < 0 || bbIfSelectedIndex == (ddeItemsCount - 1))
                    {
                        return;
                    }
                    kkCase0 = 77;
                }


                this.UndoIsBulk = -11;
                BulkCountAtLog = 0;


                List<int> ssList = new List<int>(4);

                for (int i = 0; i < listViewFile.SelectedItems.Count; i++)
                {
                    ssList.Add(listViewFile.Items.IndexOf(listViewFile.SelectedItems[i]));
                }

                ssList.Sort();
                ssList.Reverse();


                int iiZero = ddeItemsCount - 1;


                ListViewClass itemForMove = listViewFile.Items[ddeItemsCount - 1] as ListViewClass;

                int iiId = vooo.FileListOfClass.IndexOf(itemForMove);
                // If the last view row is not found in the collection, no target position exists
                // and nothing moves.
                if (iiId < 0)
                {
                    return;
                }



                for (int i = 0; i < ssList.Count; i++)
                {
                    int iiList = ssList[i];

                    if (iiZero == iiList)
                    {
                        iiId--;
                        iiZero--;
                        continue;
                    }

                    ListViewClass itemForMove2 = listViewFile.Items[iiList] as ListViewClass;


                    int iiId2 = vooo.FileListOfClass.IndexOf(itemForMove2);

                    if (iiId2 >= 0)
                    {
                        vooo.FileListOfClass.Move(iiId2, iiId);
                    }

                    iiId--;
                }


                // Selects the first row of the moved block at the end, or the single row's index
                // from before the move.
                int iiCaseLastSelected = ddeItemsCount - ddSelCount;
                if (kkCase0 == 77)
                {
                    iiCaseLastSelected = bbIfSelectedIndex;
                }
                this.listViewFile.SelectedIndex = iiCaseLastSelected;

                vooo.FileListNumberingVoid();
                return;
            }
            catch
            {
                MessageCatchVoid_A("Catch, ListView MoveTo End Menu Click");
                return;
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }



        /// <summary>
        /// The four check handlers differ only in which rows they touch (selected or unselected)
        /// and the value they set (checked or unchecked).
        /// </summary>
        private void ListViewSelectedItemsToCheck_Click(object sender, RoutedEventArgs e)
        {
            ListViewCheckVoid_Selection(listViewFile.SelectedItems.Count, true, true);
        }

        private void ListViewSelectedItemsToUnCheck_Click(object sender, RoutedEventArgs e)
        {
            ListViewCheckVoid_Selection(listViewFile.SelectedItems.Count, true, false);
        }

        private void ListViewSelectedNotItemsToCheck_Click(object sender, RoutedEventArgs e)
        {
            ListViewCheckVoid_Selection(listViewFile.Items.Count, false, true);
        }

        private void ListViewSelectedNotItemsToUnCheck_Click(object sender, RoutedEventArgs e)
        {
            ListViewCheckVoid_Selection(listViewFile.Items.Count, false, false);
        }

        /// <summary>
        /// Sets IsChecked on each row whose selection state equals ifSelected, after the undo-limit
        /// prompt. The changes are grouped as one bulk undo step, and the checked count is
        /// recounted afterwards.
        /// </summary>
        private void ListViewCheckVoid_Selection(int listCount, bool ifSelected, bool checkToWhat)
        {
            try
            {
                if (listCount <= 0)
                {
                    return;
                }

                if (UndoListLimitMessageA() == MessageBoxResult.Cancel)
                {
                    return;
                }


                this.UndoIsBulk = -11;
                this.BulkCountAtLog = 0;


                for (int j = 0; j < listViewFile.Items.Count; j++)
                {
                    if (listViewFile.GetItemSelected(listViewFile.Items[j]) == ifSelected)
                    {
                        (listViewFile.Items[j] as ListViewClass).IsChecked = checkToWhat;
                    }
                }
                
                FileClassCheckedCount();

                return;
            }
            catch (Exception ex)
            {
                CatchVoidEx("\n\n" + ex.ToString(), "Catch, ");
                return;
            }
            finally
            {
                UndoBulkCountModify(BulkCountAtLog);
            }
        }

        /// <summary>
        /// A left click on the selected-rows entry copies file names and a right-button release
        /// copies full paths. Both need at least one selected row.
        /// </summary>
        private void CopyFilePathAtListViewIfSelectedYes_Click(object sender, RoutedEventArgs e)
        {
            if (listViewFile.SelectedItems.Count < 1)
            {
                return;
            }

            CopyAtListViewIfSelectedVoid("Select", "Name", true);
        }

        private void CopyFilePathAtListViewIfSelectedYes_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (listViewFile.SelectedItems.Count < 1)
            {
                return;
            }

            CopyAtListViewIfSelectedVoid("Select", "Path", true);
        }

        /// <summary>
        /// The unselected-rows entry copies the rows that are not selected. It only needs the list
        /// to be non-empty, so with nothing selected every row is copied.
        /// </summary>
        private void CopyFilePathAtListViewIfSelectedNo_Click(object sender, RoutedEventArgs e)
        {
            if (listViewFile.Items.Count <= 0)
            {
                return;
            }

            CopyAtListViewIfSelectedVoid("Select", "Name", false); 
        }

        private void CopyFilePathAtListViewIfSelectedNo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (listViewFile.Items.Count <= 0)
            {
                return;
            }

            CopyAtListViewIfSelectedVoid("Select", "Path", false);
        }

    }
}
