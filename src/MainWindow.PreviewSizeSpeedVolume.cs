/*
 * Handles the window's preview-size menus, playback-speed slider and volume sliders. Fixed widths
 * and user-entered sizes all end in PreviewSizeSettingVoid or PreviewSizeSettingBothVoid. Two
 * most-recent-first lists back the custom menus: up to 5 widths, and up to 10 width/height pairs
 * kept in parallel lists A and B. PreviewCustomWidthListVoid and PreviewCustomBothListVoid save
 * these lists to text files and mirror them into fixed menu items. Speed buttons, the wheel and
 * the labels only set SpeedRatioSlider.Value, and its ValueChanged handler snaps that value and
 * passes it to mmkk.SetRate, while volume changes keep both sliders, labels and mute icons in step
 * before setting mmkk.Volume.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SelvaTro
{
 /// <summary>
 /// MainWindow.xaml에 대한 상호 작용 논리
 /// </summary>
 public partial class MainWindow : MahApps.Metro.Controls.MetroWindow

 {
  /// <summary>
  /// Switches the preview off: records "NoPreview" in vooo, hides the preview, shows "Preview / No"
  /// in the menu header and unchecks the preview check box. Also used whenever a custom size dialog
  /// returns a width or height that is not positive.
  /// </summary>
  private void PreviewNoPreview()

  {
   vooo.PreviewSizeSettingString = "NoPreview";

   PreviewVisibilityHidden();

   PreviewSizeSettingHeader.Text = "Preview" + Environment.NewLine + "No";

   PreviewCheckBoxOO.IsChecked = false;

   if (!string.IsNullOrWhiteSpace(pathOfOpenedFile))
   {
    bool temp234 = mmbb.IsSeekable;

   }

  }

  private void PreviewSizeSetting1_Click(object sender, RoutedEventArgs e)

  {

   PreviewNoPreview();

  }

  /// <summary>
  /// Each fixed-size item passes a preset preview width in steps of 200, from 200 up to 1200.
  /// </summary>
  private void PreviewSizeSetting3_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid(200);

  }

  private void PreviewSizeSetting4_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid(400);

  }

  private void PreviewSizeSetting5_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid(600);

  }

  private void PreviewSizeSetting6_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid(800);

  }

  private void PreviewSizeSetting7_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid(1000);

  }

  private void PreviewSizeSetting8_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid(1200);

  }



  /// <summary>
  /// Rebuilds the width menu from PreviewCustomWidthList. Unless
  /// PreviewCustomVoidFileNoSaveAndNoLatterPart is "yy", it first overwrites
  /// Preview_Custom_Width_List_.txt in FolderMyDocumentsKLVC with one width per line in list order;
  /// this method leaves that flag unchanged.
  /// </summary>
  private void PreviewCustomWidthListVoid()

  {

   if (PreviewCustomVoidFileNoSaveAndNoLatterPart != "yy")
   {
    string aaaa = Path.Combine(FolderMyDocumentsKLVC, "Preview_Custom_Width_List_.txt");

    using (StreamWriter writer = new StreamWriter(aaaa))
    {
     foreach (int bf in PreviewCustomWidthList)
     {
      writer.WriteLine(bf);

     }
     writer.Close();

    }

   }

   // Example: three saved widths give the header "Set  :  3 / 5 個".
   PreviewCustomWidth0.Header = "Set" + "  :  " + PreviewCustomWidthList.Count + " / 5" + " 個";



   // The five menu slots map to list indexes 0 to 4, so the list must hold at most five entries or
   // AllMenus[k] goes out of range; the add path keeps it at five by dropping index 4 first.
   List<MenuItem> AllMenus = new List<MenuItem>(5)

   {

    PreviewCustomWidth1,

    PreviewCustomWidth2,

    PreviewCustomWidth3,

    PreviewCustomWidth4,

    PreviewCustomWidth5,



   };



   for (int k = 0; k < PreviewCustomWidthList.Count; k++)

   {

    // The header stores the int itself, not text, because the click handlers cast Header straight
    // back to int.
    AllMenus[k].Header = PreviewCustomWidthList[k];

    AllMenus[k].Visibility = Visibility.Visible;

   }



   // Slots past the end of the list get a "-" header and are collapsed, so only slots that hold a
   // width can be clicked or right-clicked.
   for (int h = PreviewCustomWidthList.Count; h < 5; h++)

   {

    AllMenus[h].Header = "-";

    AllMenus[h].Visibility = Visibility.Collapsed;

   }



  }



  /// <summary>
  /// Asks for one custom width, applies it and records it at the front of the recent-width list.
  /// The dialog is prefilled with the current width when it is positive, otherwise with "0", and
  /// its height box is hidden.
  /// </summary>
  private void PreviewCustomWidth0_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeUserInput ikki = new PreviewSizeUserInput();

   if (vooo.PreviewSizeCurrentWidth > 0)

   {

    ikki.PreviewSizeUserInputWidth.Value = vooo.PreviewSizeCurrentWidth;

   }

   else

   {

    ikki.PreviewSizeUserInputWidth.Text = "0";

   }

   ikki.PreviewSizeUserInputWindowTitle.Text = "Input preview width";

   ikki.PreviewSizeUserInputHeight.Visibility = Visibility.Collapsed;

   Keyboard.Focus(ikki.PreviewSizeUserInputWidth);

   ikki.ShowDialog();



   // The dialog reports its outcome in PreviewSizeSettingCustomSizeCanceled; "yy" means cancelled,
   // and any value other than "nn" is also treated as no answer.
   if (ikki.PreviewSizeSettingCustomSizeCanceled == "yy")

   {

    return;

   }



   if (ikki.PreviewSizeSettingCustomSizeCanceled != "nn")

   {

    return;

   }



   // An empty width box gives a null Value, which is mapped to -1 so that nothing changes.
   int wwww = ikki.PreviewSizeUserInputWidth.Value ?? -1;



   if (wwww == -1)

   {

    return;

   }



   // A new entry breaks any sort order, so the sort toggle is reset and the next sort press sorts
   // ascending again.
   CheckIfSortedPreviewCustomMenusWidth = "";



   if (wwww > 0)

   {

    PreviewSizeSettingVoid(wwww);



    // Example: with [800, 600, 400, 200, 1000] and input 300, index 4 (1000) is dropped and the
    // list becomes [300, 800, 600, 400, 200].
    if (PreviewCustomWidthList.Count >= 5)

    {

     PreviewCustomWidthList.RemoveAt(4);

    }

    PreviewCustomWidthList.Insert(0, wwww);

    PreviewCustomWidthListVoid();
   }

   else

   {
    // A width of 0 or below turns the preview off instead of storing an entry.
    PreviewNoPreview();

   }

  }



  /// <summary>
  /// Clicking a slot reapplies its stored width; right-clicking removes that slot's list entry and
  /// then refreshes the menu and the file.
  /// </summary>
  private void PreviewCustomWidth1_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid((int)PreviewCustomWidth1.Header);

  }



  private void PreviewCustomWidth1_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   // Slot 1 removes index 0, and each later slot removes its own index, which exists only while
   // that slot is visible.
   PreviewCustomWidthList.RemoveAt(0);

   PreviewCustomWidthListVoid();

  }



  private void PreviewCustomWidth2_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid((int)PreviewCustomWidth2.Header);

  }



  private void PreviewCustomWidth2_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomWidthList.RemoveAt(1);

   PreviewCustomWidthListVoid();

  }



  private void PreviewCustomWidth3_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid((int)PreviewCustomWidth3.Header);

  }



  private void PreviewCustomWidth3_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomWidthList.RemoveAt(2);

   PreviewCustomWidthListVoid();

  }



  private void PreviewCustomWidth4_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid((int)PreviewCustomWidth4.Header);

  }



  private void PreviewCustomWidth4_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomWidthList.RemoveAt(3);

   PreviewCustomWidthListVoid();

  }



  private void PreviewCustomWidth5_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeSettingVoid((int)PreviewCustomWidth5.Header);

  }



  private void PreviewCustomWidth5_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomWidthList.RemoveAt(4);

   PreviewCustomWidthListVoid();

  }



  /// <summary>
  /// Toggles the width order: the first press sorts ascending and sets the flag to "yy", and the
  /// next press reverses to descending and clears it. Example: [800, 200, 400] becomes [200, 400,
  /// 800], then [800, 400, 200]. Lists with zero or one entry are left alone.
  /// </summary>
  private void PreviewCustomMenusWidthSort_Click(object sender, RoutedEventArgs e)

  {

   if (PreviewCustomWidthList.Count <= 1)

   {

    return;

   }



   if (CheckIfSortedPreviewCustomMenusWidth == "yy")

   {

    PreviewCustomWidthList.Reverse();

    CheckIfSortedPreviewCustomMenusWidth = "";

   }

   else

   {

    PreviewCustomWidthList.Sort();

    CheckIfSortedPreviewCustomMenusWidth = "yy";

   }



   PreviewCustomWidthListVoid();

  }



  /// <summary>
  /// Works like the width refresh but for pairs: PreviewCustomBothListA holds widths and
  /// PreviewCustomBothListB holds the heights at the same indexes, so both lists must stay the same
  /// length (at most 10). The file gets one "width&lt;TAB&gt;height" line per pair, and each
  /// visible slot shows "width - height".
  /// </summary>
  private void PreviewCustomBothListVoid()

  {



   if (PreviewCustomVoidFileNoSaveAndNoLatterPart != "yy")
   {
    int i = 0;

    string aaaa = Path.Combine(FolderMyDocumentsKLVC, "Preview_Custom_Both_List_.txt");

    using (StreamWriter writer = new StreamWriter(aaaa))
    {
     foreach (int bf in PreviewCustomBothListA)
     {
      // B is read through a counter kept in step with the foreach over A.
      writer.WriteLine(bf + "\t" + PreviewCustomBothListB[i]);

      i++;

     }
     writer.Close();

    }

   }



   // Example: two saved pairs give "Set  :  2 / 10 個".
   PreviewCustomBoth0.Header = "Set" + "  :  " + PreviewCustomBothListA.Count + " / 10" + " 個";



   List<MenuItem> AllMenus = new List<MenuItem>(10)

   {

    PreviewCustomBoth1,

    PreviewCustomBoth2,

    PreviewCustomBoth3,

    PreviewCustomBoth4,

    PreviewCustomBoth5,

    PreviewCustomBoth6,

    PreviewCustomBoth7,

    PreviewCustomBoth8,

    PreviewCustomBoth9,

    PreviewCustomBoth10,



   };



   for (int k = 0; k < PreviewCustomBothListA.Count; k++)

   {

    AllMenus[k].Header = PreviewCustomBothListA[k] + " - " + PreviewCustomBothListB[k];

    AllMenus[k].Visibility = Visibility.Visible;

   }



   for (int h = PreviewCustomBothListA.Count; h < 10; h++)

   {

    AllMenus[h].Header = "-";

    AllMenus[h].Visibility = Visibility.Collapsed;

   }



   // The no-save flag is cleared here (or at start when there is no "both" file), so it applies
   // to one refresh of both lists and the width list must be refreshed first if it is to be
   // skipped too.
   PreviewCustomVoidFileNoSaveAndNoLatterPart = "";

  }



  /// <summary>
  /// Reapplies a pair from a slot header such as "640 - 360", splitting on " - " into width and
  /// height. PreviewSizeSettingBothVoid is called only when both parts parse as positive integers;
  /// otherwise nothing changes.
  /// </summary>
  private void PreviewCustomBothHeaderVoid(string ss)

  {

   string[] w = ss.Split(" - ");



   bool j = int.TryParse(w[0], out int aaa2);



   bool jj = int.TryParse(w[1], out int bbb2);



   if (j && aaa2 > 0 && jj && bbb2 > 0)

   {

    PreviewSizeSettingBothVoid(aaa2, bbb2);

   }

  }



  /// <summary>
  /// Asks for a width and a height, applies them and records the pair at the front of the
  /// recent-pair lists. Each box is prefilled with the current value, or with "0" when that value
  /// is negative.
  /// </summary>
  private void PreviewCustomBoth0_Click(object sender, RoutedEventArgs e)

  {

   PreviewSizeUserInput ikki = new PreviewSizeUserInput();

   if (vooo.PreviewSizeCurrentWidth < 0)

   {

    ikki.PreviewSizeUserInputWidth.Text = "0";

   }

   else

   {

    ikki.PreviewSizeUserInputWidth.Text = $"{vooo.PreviewSizeCurrentWidth}";

   }



   if (vooo.PreviewSizeCurrentHeight < 0)

   {

    ikki.PreviewSizeUserInputHeight.Text = "0";

   }

   else

   {

    ikki.PreviewSizeUserInputHeight.Text = $"{vooo.PreviewSizeCurrentHeight}";

   }



   Keyboard.Focus(ikki.PreviewSizeUserInputWidth);

   ikki.ShowDialog();



   // Uses the same outcome check as the width dialog: "yy", or anything other than "nn", means no
   // change.
   if (ikki.PreviewSizeSettingCustomSizeCanceled == "yy")

   {

    return;

   }



   if (ikki.PreviewSizeSettingCustomSizeCanceled != "nn")

   {

    return;

   }



   // If either box is empty it gives -1, and the method returns without changing anything.
   int wwww = ikki.PreviewSizeUserInputWidth.Value ?? -1;

   int wwww2 = ikki.PreviewSizeUserInputHeight.Value ?? -1;



   if (wwww == -1)

   {

    return;

   }



   if (wwww2 == -1)

   {

    return;

   }



   // A new pair breaks any sort order, so the pair sort toggle restarts at the comparer sort.
   CheckIfSortedPreviewCustomMenusBoth = "";



   if (wwww > 0 && wwww2 > 0)

   {

    PreviewSizeSettingBothVoid(wwww, wwww2);



    // Index 9 is removed from both lists together so widths and heights stay paired, then the new
    // pair goes to index 0 of both.
    if (PreviewCustomBothListA.Count >= 10)

    {

     PreviewCustomBothListA.RemoveAt(9);

     PreviewCustomBothListB.RemoveAt(9);

    }

    PreviewCustomBothListA.Insert(0, wwww);

    PreviewCustomBothListB.Insert(0, wwww2);



    PreviewCustomBothListVoid();

   }

   else
   {
    // If either value is 0, the current width and height in vooo are reset to 0 before the preview
    // is turned off. Other non-positive input turns the preview off and leaves those stored values
    // as they are.
    if (wwww == 0 || wwww2 == 0)

    {

     vooo.PreviewSizeCurrentWidth = 0;

     vooo.PreviewSizeCurrentHeight = 0;

     PreviewNoPreview();

     return;

    }

    PreviewNoPreview();

   }

  }



  private void PreviewCustomBoth1_Click(object sender, RoutedEventArgs e)

  {

   // The header is a "width - height" string here, so it is parsed instead of cast; right-click
   // removes the same index from both lists.
   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth1.Header);

  }



  private void PreviewCustomBoth1_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(0);

   PreviewCustomBothListB.RemoveAt(0);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth2_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth2.Header);

  }



  private void PreviewCustomBoth2_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(1);

   PreviewCustomBothListB.RemoveAt(1);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth3_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth3.Header);

  }



  private void PreviewCustomBoth3_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(2);

   PreviewCustomBothListB.RemoveAt(2);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth4_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth4.Header);

  }



  private void PreviewCustomBoth4_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(3);

   PreviewCustomBothListB.RemoveAt(3);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth5_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth5.Header);

  }



  private void PreviewCustomBoth5_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(4);

   PreviewCustomBothListB.RemoveAt(4);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth6_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth6.Header);

  }



  private void PreviewCustomBoth6_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(5);

   PreviewCustomBothListB.RemoveAt(5);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth7_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth7.Header);

  }



  private void PreviewCustomBoth7_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(6);

   PreviewCustomBothListB.RemoveAt(6);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth8_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth8.Header);

  }



  private void PreviewCustomBoth8_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(7);

   PreviewCustomBothListB.RemoveAt(7);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth9_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth9.Header);

  }



  private void PreviewCustomBoth9_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(8);

   PreviewCustomBothListB.RemoveAt(8);

   PreviewCustomBothListVoid();

  }



  private void PreviewCustomBoth10_Click(object sender, RoutedEventArgs e)

  {

   PreviewCustomBothHeaderVoid((string)PreviewCustomBoth10.Header);

  }



  private void PreviewCustomBoth10_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   PreviewCustomBothListA.RemoveAt(9);

   PreviewCustomBothListB.RemoveAt(9);

   PreviewCustomBothListVoid();

  }



  /// <summary>
  /// Toggles the pair order. Each pair is joined into one "width&lt;TAB&gt;height" string so it
  /// moves as a unit. The first press sorts these strings with ComparerWinExplorerLike and sets the
  /// flag; the next press reverses the current order and clears it.
  /// </summary>
  private void PreviewCustomMenusBothSort_Click(object sender, RoutedEventArgs e)

  {

   if (PreviewCustomBothListA.Count <= 1)

   {

    return;

   }

   int i = 0;

   List<string> ww = new List<string>()

   {

   };



   foreach (int x in PreviewCustomBothListA)

   {

    ww.Add($"{x}\t{PreviewCustomBothListB[i]}");

    i++;

   }



   if (CheckIfSortedPreviewCustomMenusBoth == "yy")

   {

    ww.Reverse();

    CheckIfSortedPreviewCustomMenusBoth = "";

   }

   else

   {

    // The strings are copied to an array because Array.Sort takes an array and a comparer; the
    // sorted array then replaces ww.
    string[] kk = ww.ConvertAll(x => x.ToString()).ToArray();

    Array.Sort(kk, new ComparerWinExplorerLike());

    ww.Clear();



    ww = kk.ToList();



    CheckIfSortedPreviewCustomMenusBoth = "yy";

   }



   // The sorted strings are split back on the tab and written over both lists in place from index
   // 0, so no entry is added or removed. A pair that does not parse as two positive numbers leaves
   // the old values at that index.
   i = 0;



   foreach (string c in ww)

   {

    string[] xxx = c.Split("\t");

    if (xxx.Length > 1)

    {

     bool j = int.TryParse(xxx[0], out int aaa);



     bool jj = int.TryParse(xxx[1], out int bbb);



     if (j && aaa > 0 && jj && bbb > 0)

     {

      PreviewCustomBothListA[i] = aaa;

      PreviewCustomBothListB[i] = bbb;

     }

     i++;

    }

   }



   PreviewCustomBothListVoid();

  }



  /// <summary>
  /// Right-click resets the speed to 1x; ValueChanged then applies it.
  /// </summary>
  private void SpeedRatioSlider_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioSlider.Value = 1;

  }



  /// <summary>
  /// Shows a floating label above the speed slider with the speed under the cursor. The cursor
  /// position relative to SpeedRatioSliderGrid is turned into the value at that point by the
  /// template's PART_Track.
  /// </summary>
  private void Slider_OnMouseMove2(object sender, System.Windows.Input.MouseEventArgs e) // 슬라이더 위에 텍스트 레이블 위치 설정

  {

   if (!PopSpeedRoot.IsOpen)

   {

    PopSpeedRoot.IsOpen = true;

   }



   Point cursorPosition = e.MouseDevice.GetPosition(SpeedRatioSliderGrid);

   double sliderValue = (SpeedRatioSlider.Template.FindName("PART_Track", this.SpeedRatioSlider) as Track).ValueFromPoint(cursorPosition);



   // Above 4 the label shows a whole number and otherwise one decimal, the same split ValueChanged
   // uses when it rounds the rate.
   if (sliderValue > 4)

   {

    PopSpeedText.Text = Math.Round(sliderValue, MidpointRounding.AwayFromZero).ToString("0");

   }

   else

   {

    PopSpeedText.Text = sliderValue.ToString("0.0");

   }

   // The popup is centred on the cursor and placed 32 units above it.
   PopSpeedRoot.HorizontalOffset = cursorPosition.X - (PopSpeedText.ActualWidth / 2);

   PopSpeedRoot.VerticalOffset = -32;



   // The offset drops below minus half the label width only when cursor X is negative, that is,
   // left of the grid, and then the label is closed.
   if (PopSpeedRoot.HorizontalOffset < ((PopSpeedText.ActualWidth / 2) * (-1)))

   {

    PopSpeedRoot.IsOpen = false;

   }

  }



  private void slider_MouseLeave2(object sender, System.Windows.Input.MouseEventArgs e) // 슬라이더 밑에 텍스트 레이블 비활성화

  {

   PopSpeedRoot.IsOpen = false;

   PopSpeedRoot.Visibility = Visibility.Collapsed;

  }



  /// <summary>
  /// Turns the raw slider value into the playback rate. With no media source, the slider is put
  /// back to SpeedSlider11, the last rate applied, so it cannot drift while nothing plays.
  /// </summary>
  private void SpeedRatioSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)

  {

   if (SourceNullReturnVoid())

   {



    this.SpeedRatioSlider.Value = SpeedSlider11;



    return;

   }



   double gain = SpeedRatioSlider.Value;



   // Snapping rules: a value at or below 0.03 gives 0.03, and that check comes first. Exactly
   // 0.06, or anything that rounds to 0 at one decimal, gives 0.06. Above 4 the rate becomes a
   // whole number, and otherwise it keeps one decimal. Examples: 0.02 gives 0.03, 0.04 gives 0.06,
   // 2.34 gives 2.3 and 5.6 gives 6.
   double aa = Math.Round(gain, 1);

   if (gain <= 0.03)

   {

    aa = 0.03;

   }

   else if (gain == 0.06 || aa == 0)

   {

    aa = 0.06;

   }

   else if (gain > 4)

   {

    aa = Math.Round(gain, MidpointRounding.AwayFromZero);

   }



   // The snapped value, not the slider value, goes to mmkk, the labels and SpeedSlider11, so the
   // slider itself may still hold an unsnapped number.
   mmkk.SetRate((float)aa);



   this.TextSpeedRatio11.Text = $"Speed {aa}x";

   FullScrSpeedMenu.Header = $"Spe\n{aa}x";



   SpeedSlider11 = aa;

  }



  /// <summary>
  /// The left button steps the speed up and the right button steps it down.
  /// </summary>
  private void SpeedSliderButtonUpDown_MouseLeftButtonUp(object sender, RoutedEventArgs e)

  {

   SpeedSliderValueVoidUp();

  }



  private void SpeedSliderButtonUpDown_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedSliderValueVoidDown();

  }



  /// <summary>
  /// Wheel up (positive Delta) steps faster and wheel down steps slower; a zero Delta does nothing.
  /// </summary>
  private void SpeedRatioSliderGrid_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)

  {

   if (e.Delta < 0)

   {

    SpeedSliderValueVoidDown();

   }

   else if (e.Delta > 0)

   {

    SpeedSliderValueVoidUp();

   }

  }



  /// <summary>
  /// Steps the speed one notch up by setting the slider, which triggers ValueChanged. Rounding to
  /// three decimals first removes floating-point noise left by earlier steps. Below 0.06 goes to
  /// 0.06 and below 0.1 goes to 0.1. Up to 3.9 the step adds 0.1; above that it adds 1 and rounds
  /// to a whole number. Example sequence: 0.03, 0.06, 0.1, 0.2 … 3.9, 4.0, then 5, 6 and so on.
  /// </summary>
  private void SpeedSliderValueVoidUp()

  {

   if (SourceNullReturnVoid())

   {

    return;

   }



   double gain = SpeedRatioSlider.Value;





   gain = Math.Round(gain, 3);



   if (gain < 0.06)

   {



    gain = 0.06;

   }

   else if (gain < 0.1)

   {

    gain = 0.1;

   }

   else if (gain <= 3.9)



   {

    gain = Math.Round(gain + 0.1, 1, MidpointRounding.AwayFromZero);

   }

   else

   {



    gain = Math.Round(gain + 1, MidpointRounding.AwayFromZero);



   }



   // Caps the speed at 30; for example, 29.5 + 1 rounds to 31 and is cut to 30.
   if (gain > 30)

   {

    gain = 30;

   }



   SpeedRatioSlider.Value = gain;

  }



  /// <summary>
  /// Mirror of the up step: below 0.065 goes to 0.03 and up to 0.15 goes to 0.06. Up to 4.1 the
  /// step subtracts 0.1; above that it subtracts 1 and rounds. Examples: 5 gives 4, 4.5 gives 4, 4
  /// gives 3.9, 0.1 gives 0.06, and 0.06 gives 0.03. The 4.1 limit keeps 4.1 on the 0.1 step,
  /// giving 4.0.
  /// </summary>
  private void SpeedSliderValueVoidDown()

  {

   if (SourceNullReturnVoid())

   {

    return;

   }



   double gain = SpeedRatioSlider.Value;

   gain = Math.Round(gain, 3);



   if (gain < 0.065)

   {

    gain = 0.03;

   }

   else if (gain <= 0.15)

   {

    gain = 0.06;

   }

   else if (gain <= 4.1)



   {

    gain = Math.Round(gain - 0.1, 1, MidpointRounding.AwayFromZero);

   }

   else

   {



    gain = Math.Round(gain - 1, MidpointRounding.AwayFromZero);



   }



   // Any value over 30 is capped the same way as in the up step.
   if (gain > 30)

   {

    gain = 30;

   }



   SpeedRatioSlider.Value = gain;

  }



  /// <summary>
  /// Label shortcuts set an exact speed, but only while a media source exists; setting Value runs
  /// ValueChanged, which snaps the value and applies it.
  /// </summary>
  private void SpeedRatioTextBlockVoid(double iii)

  {

   if (SourceNullReturnVoid())

   {

    return;

   }



   SpeedRatioSlider.Value = iii;

  }



  /// <summary>
  /// Each speed label has two presets, one for the left button and one for the right, here 0.03 and
  /// 0.06.
  /// </summary>
  private void SpeedRatioTextBlockSpeed1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(0.03);

  }



  private void SpeedRatioTextBlockSpeed1_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(0.06);

  }



  private void SpeedRatioTextBlockSpeed2_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(0.1);

  }



  private void SpeedRatioTextBlockSpeed2_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(0.5);

  }



  private void SpeedRatioTextBlockSpeed4_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(2);

  }



  private void SpeedRatioTextBlockSpeed4_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(3);

  }



  private void SpeedRatioTextBlockSpeed5_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(4);

  }



  private void SpeedRatioTextBlockSpeed5_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(6);

  }



  private void SpeedRatioTextBlockSpeed6_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(8);

  }



  private void SpeedRatioTextBlockSpeed6_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(12);

  }



  private void SpeedRatioTextBlockSpeed7_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(16);

  }



  private void SpeedRatioTextBlockSpeed7_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   SpeedRatioTextBlockVoid(24);

  }



  /// <summary>
  /// Keeps the normal and full-screen volume sliders equal and applies the value to the player.
  /// Nothing happens until WindowLoadCompleted is non-empty. In "NormalMinimum" and "FullMinimum"
  /// modes the full-screen slider is the source; otherwise the normal slider is, and the other
  /// slider is set to match.
  /// </summary>
  private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)

  {

   if (WindowLoadCompleted == "")

   {

    return;

   }



   if (FullScreenType == "NormalMinimum" || FullScreenType == "FullMinimum")
   {
    // The int cast truncates, so 42.7 becomes 42.
    VolValueOne = (int)FullScrVolumeSlider.Value;
    VolumeSlider.Value = VolValueOne;

   }
   else
   {
    VolValueOne = (int)VolumeSlider.Value;
    FullScrVolumeSlider.Value = VolValueOne;

   }

   int ivol = VolValueOne;



   TextVolume11.Text = $"Volume {ivol}\nR :: Mute toggle";

   FullScrVolumeMenu.Header = $"Vol{Environment.NewLine}{ivol}";



   // Any volume change hides both mute icons.
   if (VolumeMuteToggle.Visibility == Visibility.Visible)
   {
    VolumeMuteToggle.Visibility = Visibility.Collapsed;

   }



   if (FullScrVolumeMuteImage.Visibility == Visibility.Visible)

   {

    FullScrVolumeMuteImage.Visibility = Visibility.Collapsed;

   }



   // Labels and sliders update even when mmkk is null; only the player call is skipped.
   if (mmkk == null)

   {

    return;

   }



   mmkk.Volume = ivol;



  }



  /// <summary>
  /// Right-click on either slider toggles mute, and the icon passed in tells the current state.
  /// </summary>
  private void VolumeSlider_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   VolumeSliderMuteVoid(VolumeMuteToggle);

  }

  private void FullScrVolumeSlider_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)

  {

   VolumeSliderMuteVoid(FullScrVolumeMuteImage);

  }



  /// <summary>
  /// Sets the player's mute state only when mmkk exists.
  /// </summary>
  private void VolumeMuteSubVoid(string fromWhere, bool bbBool)

  {

   if (mmkk != null)

   {

    mmkk.Mute = bbBool;
   }

  }



  /// <summary>
  /// Collapsed means unmuted: in that case both icons are shown and the player is muted; otherwise
  /// both are hidden and the player is unmuted. Both icons are always set together so the normal
  /// and full-screen views agree.
  /// </summary>
  private void VolumeSliderMuteVoid(System.Windows.Controls.Image muteImage)

  {

   if (muteImage.Visibility == Visibility.Collapsed)

   {

    VolumeMuteToggle.Visibility = Visibility.Visible;

    FullScrVolumeMuteImage.Visibility = Visibility.Visible;



    VolumeMuteSubVoid("mmkk", true);

   }

   else

   {

    VolumeMuteToggle.Visibility = Visibility.Collapsed;

    FullScrVolumeMuteImage.Visibility = Visibility.Collapsed;



    VolumeMuteSubVoid("mmkk", false);

   }

  }



  /// <summary>
  /// Steps the volume by 1; the slider keeps the value within its own Minimum and Maximum, and
  /// ValueChanged applies it.
  /// </summary>
  private void VolumeSliderUpDownButtonUp_Click(object sender, RoutedEventArgs e)

  {

   double xx = VolumeSlider.Value + 1;

   VolumeSlider.Value = xx;

  }



  private void VolumeSliderUpDownButtonDown_Click(object sender, RoutedEventArgs e)

  {

   double xx = VolumeSlider.Value - 1;

   VolumeSlider.Value = xx;

  }



  /// <summary>
  /// Hover turns the up button's text white, converting the colour name with BrushConverter.
  /// </summary>
  private void VolumeSliderUpDownButtonUp_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)

  {

   VolumeSliderUpDownButtonUp.Foreground = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString("White");

  }

 }

}
