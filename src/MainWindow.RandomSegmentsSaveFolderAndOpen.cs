/*
 * Handles three parts of the main window: adding randomly placed segments over the source
 * timeline, keeping a list of up to ten custom save folders shown in ten fixed menu items, and
 * opening files or URLs. The random-segment handler reads count, time range and comment mode from
 * its panel, passes each computed tick range to vooo.SegmentAddVoid, and calls
 * vooo.SegBulkCommonVoid once after the loop. The save-folder list SaveFolderCustomListA is the
 * data behind the menus: each change to it is followed by SaveFolderCustomListVoid, which writes
 * it to a text file and rebuilds the ten items, while the selected folder SaveFolderFolderToUse is
 * marked by a red foreground. Opening files pauses playback, records the parent folder in a
 * ten-entry history and hands the paths to FileImportFromDrag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using LibVLCSharp.Shared;
using LibVLCSharp.WPF;
using MahApps.Metro.Controls;

namespace SelvaTro;

public partial class MainWindow : MetroWindow
{
    /// <summary>
    /// Refuses sources of 10 seconds or less, then adds the requested number of segments (5 when
    /// the count box holds zero or less), each with an optional sequential or random comment; a
    /// progress dialog is shown only when vooo.IfWasSetToMakeSegThumb reports thumbnails for this
    /// count and no dialog is already open.
    /// </summary>
    private async void AddRandomSegmentWinButtonAdd_Click(object sender, RoutedEventArgs e)
    {
        int ii;
        // Set to "yy" only when this call opened the progress dialog, so only then does it update
        // the dialog, hide it and show the panel again in finally.
        string ifProgressDialogOpened = "";

        try
        {
            if (SourceNullReturnVoid())
            {
                return;
            }

            TimeSpan ttSourceDur = vooo.SourceDuration;
            if (ttSourceDur <= TimeSpan.FromSeconds(10))
            {
                MainWindowVM.MessageBoxMaOKOnly("Unable to proceed because the duration of the source file is too small .", "");
                return;
            }

            int iiA = (int)AddRandomSegmentIntegerBox.Value;
            int iiCountModi = iiA;
            if (iiA <= 0)
            {
                iiCountModi = 5;
            }

            // Holds the count while segments are added and is reset to 0 in finally, on success,
            // cancel or exception alike.
            SegCountAddedTemp = iiCountModi;

            TimeSpan ttFrom = TimeSpan.Zero;
            // TryParse leaves the value at TimeSpan.Zero when the text does not parse, and both
            // bounds at zero selects the whole-source strategies below.
            TimeSpan.TryParse(AddRandomSegmentTimeBoxA.Value.ToString(), out ttFrom);
            TimeSpan ttTo = TimeSpan.Zero;
            TimeSpan.TryParse(AddRandomSegmentTimeBoxB.Value.ToString(), out ttTo);
            // Swapped so that ttFrom never exceeds ttTo, which the random range bounds below rely
            // on.
            if (ttFrom > ttTo)
            {
                TimeSpan ttTemp = ttFrom;
                ttFrom = ttTo;
                ttTo = ttTemp;
            }

            // ttTo must stay below the source duration so that ttSourceDur - ttTo is positive as
            // an upper bound for NextInt64.
            if (ttTo >= ttSourceDur)
            {
                MainWindowVM.MessageBoxMaOKOnly("Unable to proceed because the largest time in the range is larger than the duration of the source file .", "");
                return;
            }

            if (vooo.IfWasSetToMakeSegThumb(iiCountModi) && vooo.progressDialogController == null)
            {
                AddRandomSegmentWindowRoot.Visibility = Visibility.Hidden;
                ifProgressDialogOpened = "yy";
                await vooo.MeDialogFFmpegShow(vooo.dialogSettingTitle20);
            }

            Random rand = new();
            ii = 1;

            // Comment length bounds default to 5 when empty; after ordering, iiTo is raised by one
            // because Random.Next excludes its upper bound, so inputs 3 and 6 give lengths 3 to 6.
            int iiFrom = AddRandomSegWinCommInputFrom.Value ?? 5;
            int iiTo = AddRandomSegWinCommInputTo.Value ?? 5;
            if (iiFrom > iiTo)
            {
                int iiTemp = iiFrom;
                iiFrom = iiTo;
                iiTo = iiTemp;
            }

            iiTo += 1;

            // Held at "yy" for the whole loop and cleared in finally.
            UndoNotToAdd = "yy";

            long iiCutFrom = 0;
            long iiCutTo = 0;
            
                   // 1,000,000 ticks of 100 ns each is 0.1 s, used as the shortest segment length.
                   int pointOneSec = 1000000;

            //iiRanDurOfDur  ::  Random duration from "from" ~ "to"
            long iiRanDurOfDur = (ttTo - ttFrom).Ticks;
            // Equal share of the source per segment; a 60 s source with 5 segments gives 12 s
            // slots.
            long iiSourceDurDivided = (ttSourceDur / iiCountModi).Ticks;

            string randomString = "";

            string randomStrType = "";
            // The header text set by the AddRandomSegWinAutoComm_* handlers picks the comment
            // mode; "Numbering Sequentially" and "Do not comment" leave randomStrType empty.
            string ssText = AddRandomSegWinAutoCommHeader.Text;
            if (ssText == "Randomly with Alphabet")
            {
                randomStrType = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            }
            else if (ssText == "Randomly with number")
            {
                randomStrType = "0123456789";
            }
            else if (ssText == "Randomly with both")
            {
                randomStrType = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            }

            // Checked before each segment; a cancel stops the loop but the segments already added
            // are still finalised by SegBulkCommonVoid.
            for (int ii2 = 1; ii2 <= iiCountModi; ii2++)
            {
                // The progress dialog was cancelled
                if (vooo.ProgressIfCanceledProbe == "yy")
                {
                    vooo.ProgressIfCanceledProbe = "";
                    break;
                }

                if (ssText == "Numbering Sequentially")
                {
                    randomString = ii2.ToString();
                }
                else if (randomStrType != "")
                {
                    ii = rand.Next(iiFrom, iiTo);
                    // Draws ii characters from the chosen set, so the comment length falls in the
                    // iiFrom to iiTo range.
                    randomString = RandomNumberGenerator.GetString(randomStrType, ii);
                }

                // More than 5 segments are each placed independently anywhere in the source; 5 or
                // fewer use sequential slots when the range allows it.
                if (iiCountModi > 5)
                {
                    if (ttFrom == TimeSpan.Zero && ttTo == TimeSpan.Zero)
                    {
                        // With no range set, the start lies anywhere up to 1 s before the end, and
                        // the end lies at least 0.1 s after the start and before the source end.
                        iiCutFrom = rand.NextInt64(0, (ttSourceDur - TimeSpan.FromSeconds(1)).Ticks);
                        iiCutTo = rand.NextInt64(iiCutFrom + (pointOneSec), ttSourceDur.Ticks);
                    }
                    else
                    {
                        // The start leaves room for ttTo before the end; the end is start plus a
                        // random offset below (to - from) plus from, so with 5 s and 8 s the
                        // length falls between 5 s and just under 8 s.
                        iiCutFrom = rand.NextInt64(0, (ttSourceDur - (ttTo)).Ticks);
                        iiCutTo = (rand.NextInt64(iiCutFrom, iiCutFrom + (iiRanDurOfDur))) + (ttFrom.Ticks);
                    }
                }
                else
                {
                    // Slot n starts at (n - 1) times the share and ends at a random point inside
                    // it; 60 s with 5 segments starts them at 0, 12, 24, 36 and 48 s.
                    if (ttFrom == TimeSpan.Zero && ttTo == TimeSpan.Zero)
                    {
                        if (ii2 != 1)
                        {
                            iiCutFrom += iiSourceDurDivided;
                        }

                        iiCutTo = rand.NextInt64(iiCutFrom, iiCutFrom + (iiSourceDurDivided));
                    }
                    else if (ttFrom == ttTo && ttTo * iiCountModi >= ttSourceDur)
                    {
                        iiCutFrom = rand.NextInt64(0, (ttSourceDur - ttTo).Ticks);
                        iiCutTo = iiCutFrom + (ttTo.Ticks);
                    }
                    else if (ttTo * iiCountModi < ttSourceDur)
                    {
                        if (ii2 != 1)
                        {
                            iiCutFrom += iiSourceDurDivided;
                        }

                        iiCutTo = (rand.NextInt64(iiCutFrom, iiCutFrom + (iiRanDurOfDur))) + (ttFrom.Ticks);
                    }
                    else
                    {
                        iiCutFrom = rand.NextInt64(0, (ttSourceDur - (ttTo)).Ticks);
                        iiCutTo = (rand.NextInt64(iiCutFrom, iiCutFrom + (iiRanDurOfDur))) + (ttFrom.Ticks);
                    }
                }

                // to prevent no change , (iiCutTo - iiCutFrom) == 0 which will generate an error too  Preventing OutOfIndex error
                if ((iiCutTo - iiCutFrom) < pointOneSec)
                {
                            // Stretches a too-short segment to 0.1 s by moving the start back when
                            // it has room, otherwise by pushing the end forward; start 0.05 s and
                            // end 0.08 s becomes end 0.18 s.
                            if (iiCutFrom > pointOneSec)
                            {
                                iiCutFrom -= pointOneSec;
                            }
                            else
                            {
                                iiCutTo += pointOneSec;
                            }
                }

                // ifThumb is false when the end time's millisecond part exceeds 500, so an end at
                // 12.750 s gets no thumbnail and 12.300 s does.
                TimeSpan ticCo = TimeSpan.FromTicks(iiCutTo);
                bool ifThumb = true;
                if (ticCo.Milliseconds > 500)
                {
                    ifThumb = false;
                }


                vooo.SegmentAddVoid(TimeSpan.FromTicks(iiCutFrom), ticCo, randomString, ifThumb);

                if (ifProgressDialogOpened == "yy")
                {
                    // Progress is refreshed on every fifth segment; at 25 of 40 the title becomes
                    // "62 %" since decimal rounding turns 62.5 to the even 62, and the short delay
                    // lets the dialog repaint.
                    Math.DivRem(ii2, 5, out int remi);
                    if (remi == 0)
                    {
                        vooo.progressDialogController.SetTitle((Math.Round(((decimal)ii2 / (decimal)iiCountModi) * 100)) + " %");
                        vooo.progressDialogController.SetMessage("Not making the thumbnail images will increase the speed during segment import or addition .  To set not to make them , right-click on the button ''☑ All''");
                        await Task.Delay(20);
                    }
                }
            }

            // Runs once after the loop, whether it completed or was cancelled.
            vooo.SegBulkCommonVoid();
        }
        catch (Exception ex)
        {
            CatchVoidEx("\n\n" + ex.ToString(), "Catch, Add Random Segment");
        }
        finally
        {
            // Flags are cleared here so a failed or cancelled run does not leave them set for
            // later segment additions.
            UndoNotToAdd = "";
            SegCountAddedTemp = 0;
            if (ifProgressDialogOpened == "yy")
            {
                await vooo.MeDialogFFmpegHide(this);
                AddRandomSegmentWindowRoot.Visibility = Visibility.Visible;
            }
        }
    }

    private void AddRandomSegmentWinButtonReset_Click(object sender, RoutedEventArgs e)
    {
        // Zeroing both bounds makes the next add use the whole-source placement strategies.
        AddRandomSegmentTimeBoxA.Value = TimeSpan.Zero;
        AddRandomSegmentTimeBoxB.Value = TimeSpan.Zero;
    }

    private void AddRandomSegmentWinButtonCancel_Click(object sender, RoutedEventArgs e)
    {
        // Collapses the random-segment panel without adding anything.
        VideoScreenCenterBottomVoidCollapse(AddRandomSegmentWindowRoot);
    }

    private void AddRandomSegWinAutoComm_1_Click(object sender, RoutedEventArgs e)
    {
        // These mode strings are compared verbatim in the add handler, so both places must stay
        // identical.
        AddRandomSegWinAutoCommHeader.Text = "Numbering Sequentially";
    }

    private void AddRandomSegWinAutoComm_2_Click(object sender, RoutedEventArgs e)
    {
        AddRandomSegWinAutoCommHeader.Text = "Randomly with number";
    }

    private void AddRandomSegWinAutoComm_3_Click(object sender, RoutedEventArgs e)
    {
        AddRandomSegWinAutoCommHeader.Text = "Randomly with Alphabet";
    }

    private void AddRandomSegWinAutoComm_4_Click(object sender, RoutedEventArgs e)
    {
        AddRandomSegWinAutoCommHeader.Text = "Randomly with both";
    }

    private void AddRandomSegWinAutoComm_5_Click(object sender, RoutedEventArgs e)
    {
        AddRandomSegWinAutoCommHeader.Text = "Do not comment";
    }

    #region Save folder

    /// <summary>
    /// Lets the user pick several folders; reversing and then inserting each at the front leaves
    /// them at the top in picker order, and each insert drops entry 10 first so the list never
    /// exceeds ten.
    /// </summary>
    private void SaveFolderCustomSet_Click(object sender, RoutedEventArgs e)
    {
        Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dialog = new();

        dialog.IsFolderPicker = true;
        dialog.Multiselect = true;
        if (dialog.ShowDialog() != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
        {
            return;
        }

        List<string> ffT = dialog.FileNames.ToList();
        if (ffT.Count < 1)
        {
            return;
        }

        ffT.Reverse();
        foreach (string ss in ffT)
        {
            if (Directory.Exists(ss) == false)
            {
                // A path that is not an existing folder ends the handler at once, without saving
                // the list or refreshing the menus.
                return;
            }

            if (SaveFolderCustomListA.Count >= 10)
            {
                SaveFolderCustomListA.RemoveAt(9);
            }

            SaveFolderCustomListA.Insert(0, ss);
        }


        SaveFolderCustomListVoid();


        // Cleared so the next Sort click sorts rather than reverses.
        CheckIfSortedSaveFolderList = "";

        if (SaveFolderCustomListA.Count < 1)
        {
            return;
        }

        // The newest first entry becomes the selected folder and item 1 is marked red.
        SaveFolderCustomMenuClickedVoid(SaveFolderCustomListA[0], 1);
    }

    // Listing latter part
    private void SaveFolderCustomListVoid()
    {
        if (SaveFolderListFileNoSaveAndNoLatterPart != "yy")
        {
            int ii = 0;
            using (StreamWriter writer = new StreamWriter(Path.Combine(FolderMyDocumentsKLVC, "Save_Folder_Custom_List_.txt")))
            {
                foreach (string ss in SaveFolderCustomListA)
                {
                    // Skipped entries are not numbered, so [C:\A, a missing folder, C:\B] is
                    // written as "1\tC:\A" and "2\tC:\B".
                    if (ss == "--" || string.IsNullOrWhiteSpace(ss) || Directory.Exists(ss) == false)
                    {
                        continue;
                    }

                    ii += 1;
                    writer.WriteLine(ii + "\t" + ss);
                }

                writer.Close();
            }
        }

        int iiCount = SaveFolderCustomListA.Count;
        // An empty list also clears the selected folder and turns the save toggle off.
        if (iiCount <= 0)
        {
            SaveFolderToNullVoid();
            SaveFolderCustomSet.Header = "Set  ::  select multiple folders to set in bulk";
        }
        else
        {
            // Check - Set - Header
            SaveFolderCustomSet.Header = "Set" + "  :  " + iiCount + " / 10" + " 個";
        }

        List<MenuItem> MenuItemList = new(10)
        {
        };

        // Only ten menu items exist, so the list must hold ten or fewer entries or the loop below
        // indexes past them.
        MenuItemList.AddRange(new[]
            { SaveFolderCustom1, SaveFolderCustom2, SaveFolderCustom3, SaveFolderCustom4, SaveFolderCustom5, SaveFolderCustom6, SaveFolderCustom7, SaveFolderCustom8, SaveFolderCustom9, SaveFolderCustom10 });
        for (int ii = 0; ii < iiCount; ii++)
        {
            MenuItemList[ii].Header = SaveFolderCustomListA[ii];
            MenuItemList[ii].Visibility = Visibility.Visible;
        }

        // Unused items are hidden so the menu shows only real folders.
        for (int iiEx = iiCount; iiEx < 10; iiEx++)
        {
            MenuItemList[iiEx].Header = "-";
            MenuItemList[iiEx].Visibility = Visibility.Collapsed;
        }

        SaveFolderListFileNoSaveAndNoLatterPart = "";
    }

    /// <summary>
    /// Selects ss as the save folder and shows its last path part; ii is the 1-based menu position
    /// to mark red, and a value outside the item list leaves every item white.
    /// </summary>
    private void SaveFolderCustomMenuClickedVoid(string ss, int ii)
    {
        SaveFolderFolderToUse = ss;
        SaveFolderButtonHeaderVoid(SaveFolderFolderToUse);
        // ConvertAll is used only to paint each item white; its returned list is discarded.
        SaveFolderMenuItemList.ConvertAll(x =>
        {
            MenuItem mm = x;
            SolidColorBrush br = Brushes.White;
            mm.Foreground = br;
            return br;
        });
        if (ii <= 0 || ii > SaveFolderMenuItemList.Count)
        {
            return;
        }

        SaveFolderMenuItemList[ii - 1].Foreground = Brushes.Red;
    }

    /// <summary>
    /// Called before RemoveAt with the 1-based position about to be removed; when it lies above the
    /// selected folder the red mark moves up one, so selected 4 and removed 2 turns item 3 red,
    /// where the selected folder lands after removal.
    /// </summary>
    private void SaveFolderToggleForegroundColorToSet(int IndexOfMenuItemDeleted)
    {
        int iiCheckN = (SaveFolderCustomListA.IndexOf(SaveFolderFolderToUse) + 1);
        if (IndexOfMenuItemDeleted > iiCheckN) // If the folder being deleted is > iiCheckN
        {
            return;
        }

        if (IndexOfMenuItemDeleted < iiCheckN)
        {
            if (iiCheckN >= 2 && iiCheckN <= 10)
            {
                SaveFolderMenuItemList[iiCheckN - 2].Foreground = Brushes.Red;
                SaveFolderMenuItemList[iiCheckN - 1].Foreground = Brushes.White;
                return;
            }
        }
    }

    private void SaveFolderCustom1_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
    }

    /// <summary>
    /// Removing the selected first item hands the selection to item 2, or clears it when only one
    /// folder is left; the colour helper then moves the red mark onto item 1, where that folder
    /// lands.
    /// </summary>
    private void SaveFolderCustom1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom1.Header)
        {
            if (SaveFolderCustomListA.Count >= 2)
            {
                SaveFolderFolderToUse = (string)SaveFolderCustom2.Header;
                SaveFolderButtonHeaderVoid(SaveFolderFolderToUse);
            }
            else
            {
                SaveFolderToNullVoid();
            }
        }

        SaveFolderToggleForegroundColorToSet(1);
        SaveFolderCustomListA.RemoveAt(0);
        SaveFolderCustomListVoid();
    }

    /// <summary>
    /// Items 2 to 10 follow the same pattern, passing their own header and 1-based position.
    /// </summary>
    private void SaveFolderCustom2_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom2.Header, 2);
    }

    /// <summary>
    /// Removing the selected item from positions 2 to 10 moves the selection to item 1 before the
    /// entry is removed.
    /// </summary>
    private void SaveFolderCustom2_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom2.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(2);
        SaveFolderCustomListA.RemoveAt(1);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom3_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom3.Header, 3);
    }

    private void SaveFolderCustom3_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom3.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(3);
        SaveFolderCustomListA.RemoveAt(2);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom4_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom4.Header, 4);
    }

    private void SaveFolderCustom4_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom4.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(4);
        SaveFolderCustomListA.RemoveAt(3);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom5_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom5.Header, 5);
    }

    private void SaveFolderCustom5_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom5.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(5);
        SaveFolderCustomListA.RemoveAt(4);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom6_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom6.Header, 6);
    }

    private void SaveFolderCustom6_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom6.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(6);
        SaveFolderCustomListA.RemoveAt(5);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom7_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom7.Header, 7);
    }

    private void SaveFolderCustom7_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom7.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(7);
        SaveFolderCustomListA.RemoveAt(6);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom8_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom8.Header, 8);
    }

    private void SaveFolderCustom8_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom8.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(8);
        SaveFolderCustomListA.RemoveAt(7);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom9_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom9.Header, 9);
    }

    private void SaveFolderCustom9_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom9.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(9);
        SaveFolderCustomListA.RemoveAt(8);
        SaveFolderCustomListVoid();
    }

    private void SaveFolderCustom10_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
        SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom10.Header, 10);
    }

    private void SaveFolderCustom10_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (SaveFolderFolderToUse == (string)SaveFolderCustom10.Header)
        {
            SaveFolderCustomMenuClickedVoid((string)SaveFolderCustom1.Header, 1);
        }

        SaveFolderToggleForegroundColorToSet(10);
        SaveFolderCustomListA.RemoveAt(9);
        SaveFolderCustomListVoid();
    }

    /// <summary>
    /// Clears the selection, shows the placeholder text and switches saving to the chosen folder
    /// off.
    /// </summary>
    private void SaveFolderToNullVoid()
    {
        SaveFolderFolderToUse = "";
        SaveFolderButtonHeaderText.Text = "Save where ?";
        SaveFolderToggleButton.IsOn = false;
    }
        
    /// <summary>
    /// Shows only the last folder name; "D:\Media\Clips" has parent "D:\Media", removing it leaves
    /// "\Clips", and the leading backslash is then dropped to give "Clips".
    /// </summary>
    private void SaveFolderButtonHeaderVoid(string dirPath)
    {
        string? tempDir = System.IO.Path.GetDirectoryName(dirPath);
        // An empty parent means the path has no directory part, so the selection is cleared.
        if (tempDir == string.Empty)
        {
            SaveFolderToNullVoid();
            return;
        }

        // If the path is ; c:\\
        if (tempDir == null)
        {
            SaveFolderButtonHeaderText.Text = dirPath;
            return;
        }

        tempDir = dirPath.Replace(tempDir, "");
        if (tempDir.StartsWith(@"\") && tempDir.Length >= 2)
        {
            tempDir = tempDir.Substring(1);
        }

        SaveFolderButtonHeaderText.Text = tempDir;
    }

    /// <summary>
    /// Clicks alternate: the first sorts with ComparerWinExplorerLike and sets the flag, the next
    /// reverses that order and clears it, so the order goes ascending, descending, ascending.
    /// </summary>
    private void SaveFolderCustomSort_Click(object sender, RoutedEventArgs e)
    {
        if (SaveFolderCustomListA.Count <= 1)
        {
            return;
        }

        if (CheckIfSortedSaveFolderList == "yy")
        {
            CheckIfSortedSaveFolderList = "";
            SaveFolderCustomListA.Reverse();
        }
        else
        {
            string[] ssClo = SaveFolderCustomListA.ToArray();
            Array.Sort(ssClo, new ComparerWinExplorerLike());
            SaveFolderCustomListA.Clear();
            // The field now refers to a new list built from the sorted array.
            SaveFolderCustomListA = ssClo.ToList();
            CheckIfSortedSaveFolderList = "yy";
        }

        SaveFolderCustomListVoid();
        SaveFolderMenuItemList.ConvertAll(x =>
        {
            MenuItem mm = x;
            SolidColorBrush br = Brushes.White;
            mm.Foreground = br;
            return br;
        });

        // Positions changed, so the red mark is found again by looking up the selected folder in
        // the new order.
        int iiCheckN = (SaveFolderCustomListA.IndexOf(SaveFolderFolderToUse));
        if (iiCheckN >= 0)
        {
            SaveFolderMenuItemList[iiCheckN].Foreground = Brushes.Red;
        }
    }

    private void SaveFolderCustomOpenExplorer_Click(object sender, RoutedEventArgs e)
    {
        // Opens the currently selected save folder in the file explorer.
        vooo.openExplorerVoidFolder(SaveFolderFolderToUse);
    }

    private void SaveFolderCustomUsageTip_Click(object sender, RoutedEventArgs e)
    {
        MainWindowVM.MessageBoxMaOKOnly("♣  If the toggle button below is set to gray , all cut outputs will be saved into the same folder as source files , and\n    if set to yellow , all cut outputs will be saved into the folder you set .\n\n♣  To remove a folder you have set , right-click on it .\n\n♣  You can set more than one folder at a time by selecting multiple folders .", "");
    }

    /// <summary>
    /// Ignored until the window has loaded; turning the switch on with no folder set flips it back
    /// off, and that second Toggled event shows no message because IsOn is then false.
    /// </summary>
    private void SaveFolderToggleButton_Toggled(object sender, RoutedEventArgs e)
    {
        if (WindowLoadCompleted == "")
        {
            return;
        }

        var button = sender as ToggleSwitch;

        if (button != null)
        {
            if (string.IsNullOrWhiteSpace(SaveFolderFolderToUse) && button.IsOn)
            {
                SaveFolderToggleButton.IsOn = false;
                MainWindowVM.MessageBoxMaOKOnly("You have not yet set up the folder . Click the ''Save where'' button to set it .", "");
            }
        }
    }

    #endregion Save folder

    #region Open file

    /// <summary>
    /// Sets the dialog defaults, lets the caller change any of them through para, and returns the
    /// selected paths, or an empty array when the dialog is not confirmed.
    /// </summary>
    public string[] openFileDialogss(string ssInitialDirectory, Action<Microsoft.Win32.OpenFileDialog>? para = null)
    {
        Microsoft.Win32.OpenFileDialog openFileDial = new();
        openFileDial.Title = "  Open";
        openFileDial.FileName = string.Empty;
        openFileDial.FilterIndex = 1;
        openFileDial.RestoreDirectory = true;

        if (!string.IsNullOrWhiteSpace(ssInitialDirectory))
        {
            openFileDial.InitialDirectory = ssInitialDirectory;
        }

        if (para != null)
        {
            para(openFileDial);
        }

        if (openFileDial.ShowDialog() != true)
        {
            return [];
        }

        return openFileDial.FileNames;
    }

    private void OpenFileButton_Click(object sender, RoutedEventArgs e)
    {
        OpenFileWindowVoid("", e);
    }

    /// <summary>
    /// Pauses playback before the dialog; only the first file's parent folder goes into the
    /// history, new folders go to the front, and the oldest of ten is dropped.
    /// </summary>
    private async void OpenFileWindowVoid(string ssInitialDirectory, RoutedEventArgs e)
    {
        if (mmkk.IsPlaying)
        {
            mmkk.SetPause(true);
        }
        string[] filesOpenDialog = openFileDialogss(ssInitialDirectory, r =>
        {
            r.Multiselect = true;
        });
        if (filesOpenDialog.Length < 1)
        {
            return;
        }

        try
        {
            // For button - Open File History
            var dirParent = Path.GetDirectoryName(filesOpenDialog[0]);
            if (string.IsNullOrWhiteSpace(dirParent) == false)
            {
                if (OpenFileHistoryListZ.Contains(dirParent) == false)
                {
                    if (OpenFileHistoryListZ.Count >= 10)
                    {
                        OpenFileHistoryListZ.RemoveAt(9);
                    }

                    OpenFileHistoryListZ.Insert(0, dirParent);
                    OpenFileHistoryListVoid();
                    // Cleared so the next history Sort click sorts rather than reverses.
                    CheckIfSortedOpenFileHistoryList = "";
                }
            }

            // Tags the import as coming from the open window.
            await FileImportFromDrag(filesOpenDialog.ToList(), "OpenWindow");
        }
        catch (Exception ex)
        {
            // A single failed file gets a short message, several files get the shared failure
            // text.
            string ssRM = SsFailedToImportFile;
            if (filesOpenDialog.Length == 1)
            {
                ssRM = "Failed to open . Something is wrong .";
            }

            MainWindowVM.MessageBoxMaOKAndCliStatic(ssRM + "\n\n" + ex.ToString(), "Catch , Open File Window Void");
        }
    }

    private void OpenURLWindowShow_Click(object sender, RoutedEventArgs e)
    {
        CenterRootGridVoidVisible(OpenURLWindowRoot);
        Keyboard.Focus(OpenURLWindowTextBox);
    }

    /// <summary>
    /// Trims the clipboard text and removes double quotes; it is accepted if it is an existing file
    /// or contains "/", and text with "/" and no space is opened as a URL while anything else goes
    /// to the local file loader.
    /// </summary>
    private async void OpenURLFromClipboardMenu_Click(object sender, RoutedEventArgs e)
    {
        string ss = "";
        if (Clipboard.ContainsText() == true)
        {
            ss = Clipboard.GetText();
        }

        if (string.IsNullOrWhiteSpace(ss) == true)
        {
            return;
        }
            
        ss = ss.Trim();
        ss = ss.Replace("\"", "");
        if (System.IO.File.Exists(ss) == false && ss.Contains("/") == false)
        {
            MainWindowVM.MessageBoxMaOKAndCliStatic("The URL is not valid , or Windows cannot find the file .\n\n" + ss, "Open URL From Clipboard");
            return;
        }

        if (ss.Contains("/") && !ss.Contains(" "))
        {
            await OpenURLSetString(ss, "yy", "", -1);
            await ThreadNewAwait(OpenURLVoid());
        }
        else
        {
            await vooo.LoadAndOpenSetString(ss);
            await ThreadNewAwait(vooo.LoadSourceAndOpen());
        }
    }
    /// <summary>
    /// Passes the whole text box content to FileImportFromTextFile tagged as "URL"; blank text does
    /// nothing.
    /// </summary>
    private async void OpenURLWindowButtonToFileList_Click(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(OpenURLWindowTextBox.Text))
        {
            return;
        }

        await FileImportFromTextFile(OpenURLWindowTextBox.Text, "URL");
    }

    private void OpenURLWindowButtonClearText_Click(object sender, RoutedEventArgs e)
    {
        OpenURLWindowTextBox.Text = "";
    }

    #endregion Open file
}
