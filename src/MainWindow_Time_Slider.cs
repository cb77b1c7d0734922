/*
 * Handles the main time slider. Pressing the mouse seeks the main player to the time under the
 * cursor. Moving shows a time and percentage tip, and it seeks the main player while dragging or
 * the preview player while previewing. Releasing the mouse restores the play or pause state
 * recorded when the pointer entered. String flags shared with the preview code (IsDraggingSlider,
 * IfPlayingWhenEnteringTimeSlider, MouseDownOccurredAtUpperSlider, PreviewMoveStarted) carry that
 * state between the handlers. The file also lays out time labels along the slider and toggles the
 * remaining-time display, and a right click sets the cut-from point.
 */
using GalaSoft.MvvmLight;
using LibVLCSharp.Shared;
using LibVLCSharp.WPF;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.Generic;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Color = System.Windows.Media.Color;
using ComboBox = System.Windows.Controls.ComboBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;
using DataFormats = System.Windows.DataFormats;
using FontFamily = System.Windows.Media.FontFamily;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Keyboard = System.Windows.Input.Keyboard;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using ToolTip = System.Windows.Controls.ToolTip;

namespace SelvaTro {
    public partial class MainWindow : MetroWindow {

        private void TimeSliderA_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            if (SourceNullReturnVoid()) { return; }

            // A pending IfBooRemoved flag is consumed by this right click, and the cut-from point
            // is not set.
            if (IfBooRemoved == "yy") { IfBooRemoved = ""; return; }

            vooo.SetCutFromCutToVoid("CutFrom");
        }

        private void TimelineGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            if (SourceNullReturnVoid()) { return; }

            if (MainScreenManualTextBlock.Visibility == Visibility.Visible) { return; }

            if (vooo.SourceDuration <= TimeSpan.FromMilliseconds(1000)) { return; }

            if (VisibilityCenterRootGrid.Visibility == Visibility.Visible) { return; }
            if (VisibilityVideoCenterBottomRoot.Visibility == Visibility.Visible) { return; }

            // "Yes" records playback through the timeline grid; the upper slider uses "UpYes"
            // instead.
            if (mmkk.IsPlaying) { IfPlayingWhenEnteringTimeSlider = "Yes"; }
        }

        private void TimelineGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            if (SourceNullReturnVoid()) { return; }

            floatingTipForTimeSliderRoot.IsOpen = false;

            if (MainScreenManualTextBlock.Visibility == Visibility.Visible) { return; }

            if (vooo.SourceDuration <= TimeSpan.FromMilliseconds(1000)) { return; }

            // Playback resumes if it was running on entry. Otherwise it is paused, which undoes
            // the playback that MouseMove starts while dragging.
            if (IfPlayingWhenEnteringTimeSlider == "UpYes" || IfPlayingWhenEnteringTimeSlider == "Yes") {

                if (!mmkk.IsPlaying) { mmkk.SetPause(false); }
            }
            else if (mmkk.IsPlaying) { mmkk.SetPause(true); }

            IsDraggingSlider = "";
            IfPlayingWhenEnteringTimeSlider = "";

            // Hides the preview frame if it is still showing after the pointer leaves.
            if (vlcViewB.Visibility == Visibility.Visible) { PreviewWindowVoidHiddenRoot(); }
        }

        private void PositionSlider2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (SourceNullReturnVoid()) { return; }

            if (vooo.SourceDuration <= TimeSpan.FromMilliseconds(1000)) { return; }

            // No seeking happens while BooTextBoxEntered is "yy".
            if (BooTextBoxEntered == "yy") { return; }

            IsDraggingSlider = "yy";


            // A press made while previewing hides or pauses the preview and records the fact, so
            // that MouseUp keeps the main player paused and reopens the preview.
            if (vlcViewB.Visibility == Visibility.Visible) { MouseDownOccurredAtUpperSlider = "yy"; PreviewWindowVoidHiddenRoot(); }
            else if (PreviewMoveStarted == "yy") { MouseDownOccurredAtUpperSlider = "yy"; mmbb.SetPause(true); }

            PreviewMoveStarted = "";


            //return to play after ended.
            if (mmkk.State == VLCState.Ended) { MediaPlayAfterEndedVoid(""); }


            // The cursor position relative to TimelineGrid is turned into seconds of the source.
            Point currentPos = e.MouseDevice.GetPosition(TimelineGrid);
            double dd = SliderPointToDouble(currentPos);


            // Ctrl+click also adds a new bookmark at the clicked time before seeking.
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Control) { BookmarkSliderVoid(dd, "New", "", "", -1, "AddButton"); BookmarkButtonJuTextVoid(0, "yy"); }


            mmkk.SeekTo(TimeSpan.FromSeconds(dd));
            CurrentPositionVoid();
        }

        private void PositionSlider2_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            try {

                if (SourceNullReturnVoid()) { return; }

                if (vooo.SourceDuration <= TimeSpan.FromMilliseconds(1000)) { return; }

                IsDraggingSlider = "";


                // Playback resumes only if it was running on entry and the press did not come from
                // the preview. Otherwise the main player is paused.
                if ((IfPlayingWhenEnteringTimeSlider == "UpYes" || IfPlayingWhenEnteringTimeSlider == "Yes") && MouseDownOccurredAtUpperSlider != "yy") {
                    if (!mmkk.IsPlaying) { mmkk.SetPause(false); }
                }
                else { if (mmkk.IsPlaying) { mmkk.SetPause(true); } }





                // Brings the preview back after a press that had hidden it.
                if (MouseDownOccurredAtUpperSlider == "yy") { MouseDownOccurredAtUpperSlider = ""; PreviewWindowVoidVisible(); }


            }
            catch { return; }//just in case
            finally {
                //very very important, if time out, sometime will cut the wrong part!
                if (PositionSlider2.Value != mmkk.Time && !mmkk.IsPlaying) { PositionSlider2.Value = mmkk.Time; }
            }

        }

        private void PositionSlider2_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            try {

                // Length is in milliseconds. Media of 5 s or less gets no tip. A slider maximum
                // more than 10 s away from the media length means the slider has not yet been set
                // for this media.
                if (mmkk.Length <= 5000) { return; }
                if (Math.Abs(mmkk.Length - PositionSlider2.Maximum) > 10000) { return; }


                Point currentPos = e.MouseDevice.GetPosition(TimelineGrid);
                double dd = SliderPointToDouble(currentPos);


                floatingTipForTimeSliderRoot.IsOpen = true;
                // The tip is centred on the cursor. It is hidden once its offset goes left of
                // minus half its width, which means the cursor is left of the grid.
                floatingTipForTimeSliderRoot.HorizontalOffset = currentPos.X - floatingTipForTimeSliderTextBlock.ActualWidth / 2;
                floatingTipForTimeSliderRoot.VerticalOffset = -3;


                if (floatingTipForTimeSliderRoot.HorizontalOffset < -(floatingTipForTimeSliderTextBlock.ActualWidth / 2)) { floatingTipForTimeSliderRoot.IsOpen = false; }


                // Percentage of the length: 30 s over 120,000 ms gives 30000 / 120000 = 0.250
                // after rounding in decimal to 3 places, shown as 25.0 %. Using decimal keeps
                // binary float digits out of the text.
                floatingTipForTimeSliderTextBlock.Text = $"{TimeSS_DayN_F3(TimeSpan.FromSeconds(dd))}  {(double)(100 * Math.Round((decimal)(1000 * dd) / mmkk.Length, 3, MidpointRounding.AwayFromZero))} %";


                // Dragging seeks the main player and starts it if paused so the picture follows
                // the cursor. Previewing seeks only the preview player.
                if (IsDraggingSlider == "yy" || PreviewMoveStarted == "yy") {
                    if (IsDraggingSlider == "yy") {
                        if (!mmkk.IsPlaying) { mmkk.SetPause(false); }
                        mmkk.SeekTo(TimeSpan.FromSeconds(dd));
                    }
                    else if (PreviewMoveStarted == "yy") {
                        mmbb.SeekTo(TimeSpan.FromSeconds(dd));
                    }
                }
            }
            catch (Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, Position Slider _Preview MouseMove"); }
        }

        private void TotalTimeGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            RemainingTimeShowVoid();
        }

        /// <summary>
        /// Toggles the remaining-time line. The margins depend on whether a minimum layout is in
        /// use, and the total time moves to the bottom when both lines are shown.
        /// </summary>
        private void RemainingTimeShowVoid() {
            if (RemainingTimeShowOrNot != "yy") {
                RemainingTimeShowOrNot = "yy";
                RemainingTimeTextBlock.Visibility = Visibility.Visible;

                if (FullScreenType == "NormalMinimum" || FullScreenType == "FullMinimum") {
                    RemainingTimeTextBlock.Margin = new Thickness(0, -5, 0, 17);
                }
                else { RemainingTimeTextBlock.Margin = new Thickness(0, 2, 0, 0); }


                TotalTimeTextBlock.Margin = new Thickness(0, 0, 0, 1);
                TotalTimeTextBlock.VerticalAlignment = VerticalAlignment.Bottom;
            }
            else {
                RemainingTimeShowOrNot = "nn";
                RemainingTimeTextBlock.Visibility = Visibility.Collapsed;
                TotalTimeTextBlock.VerticalAlignment = VerticalAlignment.Center;


                if (FullScreenType == "NormalMinimum" || FullScreenType == "FullMinimum") {
                    TotalTimeTextBlock.Margin = new Thickness(0, 0, 0, 3);
                }
                else { TotalTimeTextBlock.Margin = new Thickness(0, 1, 0, 0); }
            }

        }

        /// <summary>
        /// Keeps only the integer part of X by cutting the point's text at the first "." and then
        /// at the first ",": "123.45,67.8" becomes "123". X is then scaled by DDDurationAB over the
        /// grid width, so with 600 s, a width of 1200 and X 300 the result is 150 s. Only the upper
        /// bound is capped, and on any failure the method returns 0.
        /// </summary>
        public double SliderPointToDouble(Point currentPos) {
            double dblRet = 0;
            try {

                string ss = $"{currentPos}";
                int Pos = ss.IndexOf(".");
                if (Pos >= 0) { ss = ss.Remove(Pos); }
                int Pos2 = ss.IndexOf(",");
                if (Pos2 >= 0) { ss = ss.Remove(Pos2); }

                double dblCurrentPos;

                //sometime PositionSlider2Grid.ActualWidth == 0
                if (double.TryParse(ss, out dblCurrentPos) && PositionSlider2Grid.ActualWidth > 0) {
                    dblRet = DDDurationAB.TotalSeconds / PositionSlider2Grid.ActualWidth * dblCurrentPos;
                    if (dblRet > DDDurationAB.TotalSeconds) { dblRet = DDDurationAB.TotalSeconds; }
                }
            }
            catch { MessageCatchVoid_A("Catch, Slider Point To Double"); }

            return dblRet;
        }

        private void SliderTickBarVoid() {
            if (string.IsNullOrWhiteSpace(pathOfOpenedFile)) { return; }

            // Labels are only placed for sources of 15 s or longer; shorter ones clear all 30
            // labels.
            double DDSourceDurationSeconds = vooo.SourceDuration.TotalSeconds;

            if (DDSourceDurationSeconds < 15) {
                SliderTickBarTextBlockReset1();
                SliderTickBarTextBlockReset2();
                return;
            }


            //1 ~ 15, 16 ~ 30
            int iiKKTickNumber = 1;
            double DDGridActualWidth = SliderTickBarCanvas.ActualWidth;
            // Below 100 px the labels are left as they are. Below 2200 px there are 15 labels,
            // otherwise 30.
            if (DDGridActualWidth < 100) { return; }
            if (DDGridActualWidth < 2200) { iiKKTickNumber = 15; } else { iiKKTickNumber = 30; }

            // With a width of 1500 px, 15 labels and a duration of 900 s, the gap is 100 px and
            // the step is 60 s, so label k sits at 100k px and shows 60k s. The last label falls
            // at the full width and the full duration.
            double iiGap = DDGridActualWidth / iiKKTickNumber;
            double DDTidMargTime = DDSourceDurationSeconds / iiKKTickNumber;

            if (DDSourceDurationSeconds < 15) { return; }


            List<TextBlock> LisSliderFreqBar = new(30);
            TextBlock[] aa = { SliderTickBar1, SliderTickBar2, SliderTickBar3, SliderTickBar4, SliderTickBar5, SliderTickBar6, SliderTickBar7, SliderTickBar8, SliderTickBar9, SliderTickBar10, SliderTickBar11, SliderTickBar12, SliderTickBar13, SliderTickBar14, SliderTickBar15, SliderTickBar16, SliderTickBar17, SliderTickBar18, SliderTickBar19, SliderTickBar20, SliderTickBar21, SliderTickBar22, SliderTickBar23, SliderTickBar24, SliderTickBar25, SliderTickBar26, SliderTickBar27, SliderTickBar28, SliderTickBar29, SliderTickBar30 };
            LisSliderFreqBar.AddRange(aa);


            //must be before the following FOR
            if (iiKKTickNumber == 15 && SliderTickCountAbove30 == "YY") { SliderTickCountAbove30 = "NN"; SliderTickBarTextBlockReset2(); }
            // SliderTickCountAbove30 records that labels 16–30 are in use, so they are cleared
            // once when the layout returns to 15 labels.
            int AAForTickFreq = 15;
            if (iiKKTickNumber == 30) { AAForTickFreq = 30; SliderTickCountAbove30 = "YY"; }


            for (int hh = 0; hh < AAForTickFreq; hh++) {
                LisSliderFreqBar[hh].Margin = new Thickness(iiGap * (hh + 1), 0, 0, 0);
                LisSliderFreqBar[hh].Text = TimeSS_DayN_HourCanOmit_F0(TimeSpan.FromSeconds(DDTidMargTime * (hh + 1)));
            }

        }

        /// <summary>
        /// Clears labels 1–15. SliderTickBarTextBlockReset2 clears labels 16–30, and short sources
        /// call both.
        /// </summary>
        public void SliderTickBarTextBlockReset1() {
            SliderTickBar1.Text = ""; SliderTickBar2.Text = ""; SliderTickBar3.Text = ""; SliderTickBar4.Text = ""; SliderTickBar5.Text = "";
            SliderTickBar6.Text = ""; SliderTickBar7.Text = ""; SliderTickBar8.Text = ""; SliderTickBar9.Text = ""; SliderTickBar10.Text = "";
            SliderTickBar11.Text = ""; SliderTickBar12.Text = ""; SliderTickBar13.Text = ""; SliderTickBar14.Text = ""; SliderTickBar15.Text = "";
        }

        public void SliderTickBarTextBlockReset2() {
            SliderTickBar16.Text = ""; SliderTickBar17.Text = ""; SliderTickBar18.Text = ""; SliderTickBar19.Text = ""; SliderTickBar20.Text = "";
            SliderTickBar21.Text = ""; SliderTickBar22.Text = ""; SliderTickBar23.Text = ""; SliderTickBar24.Text = ""; SliderTickBar25.Text = "";
            SliderTickBar26.Text = ""; SliderTickBar27.Text = ""; SliderTickBar28.Text = ""; SliderTickBar29.Text = ""; SliderTickBar30.Text = "";
        }

    }
}
