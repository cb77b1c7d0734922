/*
 * Keeps up to ten user crop rectangles and offers fixed centred presets as well. Each rectangle is
 * stored across four parallel lists, CropPresetListX, Y, W and H, which must always change
 * together, index by index. Every add, delete or sort ends in CropPresetListVoid. That method
 * writes the lists to Crop_Preset_List_.txt unless a one-shot flag skips it, then shows the first
 * Count of the ten custom menu items with "X - Y - W - H" headers. Clicking an item parses its
 * header back into the crop input boxes. Right-clicking an item deletes that entry. The sort
 * handlers order the entries by one field, and a second click on the same field reverses the
 * order.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using LibVLCSharp.Shared;

using Microsoft.WindowsAPICodePack.Dialogs;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using NPOI.HPSF;
using NPOI.HSSF.Record;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Formula.Functions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

using System.IO.Compression;
using System.Security.Cryptography;
using Path = System.IO.Path;
using System.Windows.Markup;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Factorization;
using GalaSoft.MvvmLight.CommandWpf;
using System.Runtime.Intrinsics.X86;
using System.Windows.Interop;
using System.Windows.Media.TextFormatting;
using BespokeFusion;
using Microsoft.VisualBasic;
using System.Speech.Synthesis;
using System.DirectoryServices.ActiveDirectory;
using NPOI.HSSF.Record.PivotTable;
using NPOI.Util;
using static SelvaTro.ComparerWinExplorerLike;
using GongSolutions.Wpf.DragDrop;
using System.Windows.Media.Animation;
using NPOI.SS.Formula;
using static System.Net.Mime.MediaTypeNames;
using static SelvaTro.MainWindow;
using System.Windows.Media.Media3D;
using TagLib.Ape;
using System.Windows.Threading;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SelvaTro
{
    public partial class MainWindow : MetroWindow
    {

        /// <summary>
        /// Centred rectangle with half the width and height. For 1920x1080 this passes 480, 270,
        /// 960, 540. The margins plus the size add back to the frame, since 480 + 960 + 480 = 1920.
        /// </summary>
        private void CropPresetDefault5_Click(object sender, RoutedEventArgs e)
        {
            CropPresetDefaultVoid("Center_5_of_10", ProbeVideoWidth / 4, ProbeVideoHeight / 4, ProbeVideoWidth / 2, ProbeVideoHeight / 2);
        }

        private void CropPresetDefault6_Click(object sender, RoutedEventArgs e)
        {
            // Centred at three fifths of the frame. For 1920x1080 this passes 384, 216, 1152, 648.
            CropPresetDefaultVoid("Center_6_of_10", ProbeVideoWidth / 5, ProbeVideoHeight / 5, ProbeVideoWidth * 3 / 5, ProbeVideoHeight * 3 / 5);
        }

        private void CropPresetDefault7_Click(object sender, RoutedEventArgs e)
        {
            // Multiplies before dividing, so the offset is three twentieths of the frame. For 1920
            // this gives 288, and 288 + 1344 + 288 = 1920.
            CropPresetDefaultVoid("Center_7_of_10", ProbeVideoWidth *3 / 20, ProbeVideoHeight * 3 / 20, ProbeVideoWidth * 7 / 10, ProbeVideoHeight * 7 / 10);
        }

        private void CropPresetDefault8_Click(object sender, RoutedEventArgs e)
        {
            // Centred at four fifths of the frame. For 1920x1080 this passes 192, 108, 1536, 864.
            CropPresetDefaultVoid("Center_8_of_10", ProbeVideoWidth / 10, ProbeVideoHeight / 10, ProbeVideoWidth * 4 / 5, ProbeVideoHeight * 4 / 5);
        }

        private void CropPresetDefault9_Click(object sender, RoutedEventArgs e)
        {
            // Centred at nine tenths of the frame. For 1920x1080 this passes 96, 54, 1728, 972.
            CropPresetDefaultVoid("Center_9_of_10", ProbeVideoWidth / 20, ProbeVideoHeight / 20, ProbeVideoWidth * 9 / 10, ProbeVideoHeight * 9 / 10);
        }

        /// <summary>
        /// Whole frame: zero offsets and the probed width and height.
        /// </summary>
        private void CropPresetDefault10_Click(object sender, RoutedEventArgs e)
        {
            CropPresetDefaultVoid("Original_size", 0, 0, ProbeVideoWidth, ProbeVideoHeight);
        }







        /// <summary>
        /// Adds the current input-box values as the newest entry at index 0. When all ten slots are
        /// full, the entry at index 9 is dropped first, so the list never goes past ten.
        /// </summary>
        private void CropPresetCustomSet_Click(object sender, RoutedEventArgs e)
        {
            if (CropPresetListX.Count >= 10)
            {
                CropPresetListX.RemoveAt(9);
                CropPresetListY.RemoveAt(9);
                CropPresetListW.RemoveAt(9);
                CropPresetListH.RemoveAt(9);
            }

            // Written as ">= 0 != true" so that a null value and a negative value both become 0.
            // This makes the following .Value reads valid.
            if (CropInputBoxStartPointX.Value >= 0 != true) { CropInputBoxStartPointX.Value = 0; }
            if (CropInputBoxStartPointY.Value >= 0 != true) { CropInputBoxStartPointY.Value = 0; }
            if (CropInputBoxLengthWidth.Value >= 0 != true) { CropInputBoxLengthWidth.Value = 0; }
            if (CropInputBoxLengthHeight.Value >= 0 != true) { CropInputBoxLengthHeight.Value = 0; }

            CropPresetListX.Insert(0, CropInputBoxStartPointX.Value.Value);
            CropPresetListY.Insert(0, CropInputBoxStartPointY.Value.Value);
            CropPresetListW.Insert(0, CropInputBoxLengthWidth.Value.Value);
            CropPresetListH.Insert(0, CropInputBoxLengthHeight.Value.Value);

            CropPresetListVoid();

            // Clears the last-sort marker, so the next sort click after an add sorts afresh
            // instead of reversing.
            CheckIfSortedCropPresetList = "";
        }

        /// <summary>
        /// Writes the preset file unless CropPresetListVoidFileNoSaveAndNoLatterPart is "yy", then
        /// refreshes the Set header and the ten menu items.
        /// </summary>
        private void CropPresetListVoid()
        {
            if (CropPresetListVoidFileNoSaveAndNoLatterPart != "yy")
            {
                int ii = 0;
                // Clear かつ、クロッププリセット数の記録
                using (var writer = new StreamWriter(Path.Combine(FolderMyDocumentsKLVC, "Crop_Preset_List_.txt")))
                {
                    foreach (int intCropPresetListX in CropPresetListX)
                    {
                        // Each line holds a 1-based number, two tabs, then "X - Y - W - H". For
                        // example, the first entry with X 10, Y 20, W 300, H 200 is written as
                        // "1\t\t10 - 20 - 300 - 200".
                        writer.WriteLine($"{(ii + 1)}\t\t{intCropPresetListX} - {CropPresetListY[ii]} - {CropPresetListW[ii]} - {CropPresetListH[ii]}");
                        ii++;
                    }
                    writer.Close();
                }
            }

            // The header shows the current count against the ten-slot limit.
            CropPresetCustomSet.Header = "Set :: add current data" + $"  :  {CropPresetListX.Count} / 10" + " 個";

            List<MenuItem> ymList = new List<MenuItem>(10);
            MenuItem[] ymArray = [CropPresetCustom1, CropPresetCustom2, CropPresetCustom3, CropPresetCustom4, CropPresetCustom5, CropPresetCustom6, CropPresetCustom7, CropPresetCustom8, CropPresetCustom9, CropPresetCustom10];
            ymList.AddRange(ymArray);

            // Items 0 to Count-1 get the "X - Y - W - H" header that
            // CropPresetCustomMenuClickedVoid later parses. This format must stay in step with
            // that parser.
            for (int yX = 0; yX < CropPresetListX.Count; yX++)
            {
                ymList[yX].Header = $"{CropPresetListX[yX]} - {CropPresetListY[yX]} - {CropPresetListW[yX]} - {CropPresetListH[yX]}";
                ymList[yX].Visibility = Visibility.Visible;
            }

            // Unused slots are collapsed and given "-". That header fails the first parse in
            // CropPresetCustomMenuClickedVoid, so it loads nothing.
            for (int yX = CropPresetListX.Count; yX < 10; yX++)
            {
                ymList[yX].Header = "-";
                ymList[yX].Visibility = Visibility.Collapsed;
            }

            // The skip flag lasts for one call only, so the next call writes the file again.
            CropPresetListVoidFileNoSaveAndNoLatterPart = "";

        }

        /// <summary>
        /// Loads a preset header into the crop boxes and redraws the rectangle. It does nothing
        /// when no file is open, a URL is open, the file is audio only, or the current file is
        /// neither video nor image.
        /// </summary>
        private void CropPresetCustomMenuClickedVoid(string ss)
        {
            if (string.IsNullOrWhiteSpace(pathOfOpenedFile)) { return; }
            if (vooo.URLOpened == "yy") { return; }
            if (pathOfOpenedFile.Contains("_Audio_only")) { return; }
            if (CurrFileIsVideoOrImage() == "nn") { return; }

            string[] sa = ss.Split(" - ");

            // All four parts must parse as non-negative integers, or nothing changes. The && chain
            // stops at the first failure, so for a "-" header, which splits into one part, sa[1]
            // to sa[3] are never read.
            if (int.TryParse(sa[0], out int intA) && intA >= 0 &&
                int.TryParse(sa[1], out int intB) && intB >= 0 &&
                int.TryParse(sa[2], out int intC) && intC >= 0 &&
                int.TryParse(sa[3], out int intD) && intD >= 0)
            {
                CropInputBoxStartPointX.Value = intA;
                CropInputBoxStartPointY.Value = intB;
                CropInputBoxLengthWidth.Value = intC;
                CropInputBoxLengthHeight.Value = intD;
                RectNewDrawCustom("");
            }
        }

        private void CropPresetCustom1_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom1.Header);
        }

        /// <summary>
        /// Right-clicking item N deletes entry N-1 from all four lists, then rebuilds the file and
        /// menu. The same pattern repeats for items 2 to 10, with indexes 1 to 9.
        /// </summary>
        private void CropPresetCustom1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(0);
            CropPresetListY.RemoveAt(0);
            CropPresetListW.RemoveAt(0);
            CropPresetListH.RemoveAt(0);
            CropPresetListVoid();
        }

        private void CropPresetCustom2_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom2.Header);
        }

        private void CropPresetCustom2_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(1);
            CropPresetListY.RemoveAt(1);
            CropPresetListW.RemoveAt(1);
            CropPresetListH.RemoveAt(1);
            CropPresetListVoid();
        }

        private void CropPresetCustom3_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom3.Header);
        }

        private void CropPresetCustom3_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(2);
            CropPresetListY.RemoveAt(2);
            CropPresetListW.RemoveAt(2);
            CropPresetListH.RemoveAt(2);
            CropPresetListVoid();
        }

        private void CropPresetCustom4_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom4.Header);
        }

        private void CropPresetCustom4_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(3);
            CropPresetListY.RemoveAt(3);
            CropPresetListW.RemoveAt(3);
            CropPresetListH.RemoveAt(3);
            CropPresetListVoid();
        }

        private void CropPresetCustom5_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom5.Header);
        }

        private void CropPresetCustom5_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(4);
            CropPresetListY.RemoveAt(4);
            CropPresetListW.RemoveAt(4);
            CropPresetListH.RemoveAt(4);
            CropPresetListVoid();
        }

        private void CropPresetCustom6_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom6.Header);
        }

        private void CropPresetCustom6_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(5);
            CropPresetListY.RemoveAt(5);
            CropPresetListW.RemoveAt(5);
            CropPresetListH.RemoveAt(5);
            CropPresetListVoid();
        }

        private void CropPresetCustom7_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom7.Header);
        }

        private void CropPresetCustom7_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(6);
            CropPresetListY.RemoveAt(6);
            CropPresetListW.RemoveAt(6);
            CropPresetListH.RemoveAt(6);
            CropPresetListVoid();
        }

        private void CropPresetCustom8_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom8.Header);
        }

        private void CropPresetCustom8_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(7);
            CropPresetListY.RemoveAt(7);
            CropPresetListW.RemoveAt(7);
            CropPresetListH.RemoveAt(7);
            CropPresetListVoid();
        }

        private void CropPresetCustom9_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom9.Header);
        }

        private void CropPresetCustom9_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(8);
            CropPresetListY.RemoveAt(8);
            CropPresetListW.RemoveAt(8);
            CropPresetListH.RemoveAt(8);
            CropPresetListVoid();
        }

        private void CropPresetCustom10_Click(object sender, RoutedEventArgs e)
        {
            CropPresetCustomMenuClickedVoid((string)CropPresetCustom10.Header);
        }

        private void CropPresetCustom10_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            CropPresetListX.RemoveAt(9);
            CropPresetListY.RemoveAt(9);
            CropPresetListW.RemoveAt(9);
            CropPresetListH.RemoveAt(9);
            CropPresetListVoid();
        }

        /// <summary>
        /// Sorts the entries by one field. Each entry becomes a tab-separated row with that field
        /// swapped into column 0, the rows are sorted with ComparerWinExplorerLike, and then the
        /// columns are swapped back.
        /// </summary>
        private void CropPresetSortVoid(string SortBy)
        {
            // With zero or one entry there is nothing to reorder.
            if (CropPresetListX.Count <= 1) { return; }

            int ii = 0;
            List<string> tsvCropPresetList = new List<string>(10);
            foreach (var i in CropPresetListX)
            {
                if (SortBy == "SortByX")
                {
                    tsvCropPresetList.Add($"{i}\t{CropPresetListY[ii]}\t{CropPresetListW[ii]}\t{CropPresetListH[ii]}");
                }
                else
                if (SortBy == "SortByY")
                {
                    tsvCropPresetList.Add($"{CropPresetListY[ii]}\t{i}\t{CropPresetListW[ii]}\t{CropPresetListH[ii]}");
                }
                else
                if (SortBy == "SortByWidth")
                {
                    // X and W trade columns. For example, X 10, Y 20, W 300, H 200 becomes
                    // "300\t20\t10\t200".
                    tsvCropPresetList.Add($"{CropPresetListW[ii]}\t{CropPresetListY[ii]}\t{i}\t{CropPresetListH[ii]}");
                }
                else
                if (SortBy == "SortByHeight")
                {
                    tsvCropPresetList.Add($"{CropPresetListH[ii]}\t{CropPresetListY[ii]}\t{CropPresetListW[ii]}\t{i}");
                }

                ii++;
            }

            // A repeat click on the field that was just sorted reverses the current order and
            // clears the marker, so a third click sorts ascending again.
            if (CheckIfSortedCropPresetList == SortBy)
            {
                tsvCropPresetList.Reverse();
                CheckIfSortedCropPresetList = "";
            }
            else
            {
                string[] items = tsvCropPresetList.ConvertAll(x => x.ToString()).ToArray();
                System.Array.Sort(items, new ComparerWinExplorerLike());
                tsvCropPresetList.Clear();
                tsvCropPresetList = items.ToList();
                if (SortBy == "SortByX") { CheckIfSortedCropPresetList = "SortByX"; }
                else
                if (SortBy == "SortByY") { CheckIfSortedCropPresetList = "SortByY"; }
                else
                if (SortBy == "SortByWidth") { CheckIfSortedCropPresetList = "SortByWidth"; }
                else if (SortBy == "SortByHeight") { CheckIfSortedCropPresetList = "SortByHeight"; }
            }

            ii = 0;
            foreach (string? itO in tsvCropPresetList)
            {
                // The columns are parsed back as x, y, w, h, but for any sort other than SortByX,
                // "x" holds the sort field. The branches below undo the swap made when the rows
                // were built.
                string[] iL = itO.Split("\t");

                if (iL.Length > 3)
                {
                    if (int.TryParse(iL[0], out int x) && x >= 0 &&
                    int.TryParse(iL[1], out int y) && y >= 0 &&
                    int.TryParse(iL[2], out int w) && w >= 0 &&
                    int.TryParse(iL[3], out int h) && h >= 0)
                    {
                        if (SortBy == "SortByX")
                        {
                            CropPresetListX[ii] = x;
                            CropPresetListY[ii] = y;
                            CropPresetListW[ii] = w;
                            CropPresetListH[ii] = h;
                        }
                        else if (SortBy == "SortByY")
                        {
                            CropPresetListX[ii] = y;
                            CropPresetListY[ii] = x;
                            CropPresetListW[ii] = w;
                            CropPresetListH[ii] = h;
                        }
                        else if (SortBy == "SortByWidth")
                        {
                            // Undoes the width swap: for the row "300\t20\t10\t200", x is 300 and
                            // goes back to W, and w is 10 and goes back to X.
                            CropPresetListX[ii] = w;
                            CropPresetListY[ii] = y;
                            CropPresetListW[ii] = x;
                            CropPresetListH[ii] = h;
                        }
                        else if (SortBy == "SortByHeight")
                        {
                            CropPresetListX[ii] = h;
                            CropPresetListY[ii] = y;
                            CropPresetListW[ii] = w;
                            CropPresetListH[ii] = x;
                        }
                    }
                    ii++;
                }
            }
            // Saves the new order and refreshes the menu headers.
            CropPresetListVoid();
        }

        /// <summary>
        /// Each sort handler passes one of the four keys that CropPresetSortVoid and the last-sort
        /// marker compare against. The keys must match exactly.
        /// </summary>
        private void CropPresetCustomSortByX_Click(object sender, RoutedEventArgs e)
        {
            CropPresetSortVoid("SortByX");
        }

        private void CropPresetCustomSortByY_Click(object sender, RoutedEventArgs e)
        {
            CropPresetSortVoid("SortByY");
        }

        private void CropPresetCustomSortByW_Click(object sender, RoutedEventArgs e)
        {
            CropPresetSortVoid("SortByWidth");
        }

        private void CropPresetCustomSortByH_Click(object sender, RoutedEventArgs e)
        {
            CropPresetSortVoid("SortByHeight");
        }
    }
}
