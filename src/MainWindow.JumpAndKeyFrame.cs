/*
 * Handles the player window's seek controls: fixed and custom time jumps, frame steps and keyframe
 * jumps, along with hover value tips for two volume sliders and a width fit for the bottom bar.
 * Click handlers move forward and right-button handlers move backward. Every time jump ends in
 * JumpButtonVoidForMediaPosition or JumpButtonRightVoidInsideVoid, which change the time of mmkk
 * and then call CurrentPositionVoid to refresh the position slider from a worker thread. Keyframe
 * jumps run ffprobe through KeyFrameProbeVoid, pick a time with keyFrameNextVoid, and widen the
 * search window in JumpToKeyFrameVoid until a keyframe is found. Custom jump lengths are kept in
 * milliseconds in MainWindowVM.JumpButtonCustomToDouble1 and 2, where -1 means not set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LibVLCSharp.Shared;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using MouseWheelEventArgs = System.Windows.Input.MouseWheelEventArgs;
using System.Windows.Controls.Primitives;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using MahApps.Metro.Controls;
using Panel = System.Windows.Controls.Panel;
using System.Windows.Interop;

namespace SelvaTro
{
    public partial class MainWindow
    {
        private void VolumeSliderUpDownButtonUp_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the black glyph once the pointer leaves; the matching enter handler sets it
            // to white.
            VolumeSliderUpDownButtonUp.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("Black");
        }

        private void VolumeSliderUpDownButtonDown_MouseEnter(object sender, MouseEventArgs e)
        {
            VolumeSliderUpDownButtonDown.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("White");
        }

        private void VolumeSliderUpDownButtonDown_MouseLeave(object sender, MouseEventArgs e)
        {
            VolumeSliderUpDownButtonDown.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("Black");
        }

        /// <summary>
        /// Shows the slider value under the cursor in a popup that follows the mouse, so the user
        /// can read the target volume before clicking.
        /// </summary>
        private void Slider_OnMouseMove3(object sender, MouseEventArgs e)
        {
            if (PopVolumeRoot.IsOpen == false)
            {
                PopVolumeRoot.IsOpen = true;
            }

            var mousePos = e.MouseDevice.GetPosition(VolumeSliderGrid);

            // The track part of the slider template is what maps a point to a slider value, so the
            // template must contain a PART_Track.
            var track = VolumeSlider.Template.FindName("PART_Track", VolumeSlider) as Track;

            // The "0" format rounds to a whole number, so a value of 42.6 under the cursor shows
            // as 43.
            PopVolumeText.Text = track.ValueFromPoint(mousePos).ToString("0");

            // Centres the popup on the cursor and places it 32 pixels above the slider.
            PopVolumeRoot.HorizontalOffset = mousePos.X - PopVolumeText.ActualWidth / 2;
            PopVolumeRoot.VerticalOffset = -32;

            // The offset falls below minus half the text width only when mousePos.X is negative,
            // that is, when the cursor is left of VolumeSliderGrid; the popup is then hidden.
            if (PopVolumeRoot.HorizontalOffset < -(PopVolumeText.ActualWidth / 2))
            {
                PopVolumeRoot.IsOpen = false;
            }
        }

        private void slider_MouseLeave3(object sender, MouseEventArgs e)
        {
            PopVolumeRoot.IsOpen = false;
        }


        /// <summary>
        /// Changes are ignored until WindowLoadCompleted holds a non-empty value, so VolValueTwo
        /// and its label are not written before loading has finished.
        /// </summary>
        private void VolumeTwoSliderS_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (WindowLoadCompleted == "")
            {
                return;
            }

            // The int cast truncates, so a slider value of 37.9 is stored and shown as 37.
            VolValueTwo = (int)VolumeTwoSliderS.Value;

            Volume2Text11.Text = $"Volume {VolValueTwo}";

            // Moving the slider always hides the mute image, which undoes a mute set by the
            // right-click toggle below.
            if (Volume2MuteToggleImage.Visibility == Visibility.Visible)
            {
                Volume2MuteToggleImage.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A right-click flips the mute image between visible and collapsed; the slider value is
        /// left unchanged.
        /// </summary>
        private void VolumeTwoSliderS_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Volume2MuteToggleImage.Visibility == Visibility.Collapsed)
            {
                Volume2MuteToggleImage.Visibility = Visibility.Visible;
            }
            else
            {
                Volume2MuteToggleImage.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Mirrors Slider_OnMouseMove3 for the second volume slider, except the cursor position is
        /// taken relative to the slider itself rather than a surrounding grid.
        /// </summary>
        private void VolumeTwoSliderS_MouseMove(object sender, MouseEventArgs e)
        {
            if (Volume2floatingTip.IsOpen == false)
            {
                Volume2floatingTip.IsOpen = true;
            }

            var mousePos = e.MouseDevice.GetPosition(VolumeTwoSliderS);

            var track = VolumeTwoSliderS.Template.FindName("PART_Track", VolumeTwoSliderS) as Track;

            Volume2FloatingTipTextBlock.Text = track.ValueFromPoint(mousePos).ToString("0");

            Volume2floatingTip.HorizontalOffset = mousePos.X - Volume2FloatingTipTextBlock.ActualWidth / 2;
            Volume2floatingTip.VerticalOffset = -32;

            // As in the first volume tip, this closes the popup once the cursor's X position
            // relative to the slider becomes negative.
            if (Volume2floatingTip.HorizontalOffset < -(Volume2FloatingTipTextBlock.ActualWidth / 2))
            {
                Volume2floatingTip.IsOpen = false;
            }
        }

        private void VolumeTwoSliderS_MouseLeave(object sender, MouseEventArgs e)
        {
            Volume2floatingTip.IsOpen = false;
        }

        /// <summary>
        /// Keeps the centre block of the lower bar centred under BelowMedia by sizing the spacer on
        /// its left, with 135 pixels of the width reserved.
        /// </summary>
        private void r333Row2TwoRowsRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: a BelowMedia width of 1000 and a centre width of 400 give (1000 - 135) / 2
            // - 200 = 232.5 for the spacer.
            var LN = (BelowMedia.ActualWidth - 135) / 2 - r333Row2TwoRowsCenter.ActualWidth / 2;

            // A window narrower than the centre block would give a negative width, which a Width
            // property does not accept, so the value is clamped to zero.
            if (LN < 0)
            {
                LN = 0;
            }

            ForBlankSpaceOfBottomLeftSide.Width = LN;
            // ButtonCut spans the left spacer plus the space on the right of the centre block.
            ButtonCut.Width = LN + WidthOfRightSideSpaceOfBottomCenter.ActualWidth;
        }

        private void JumpButtonCustom1_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonCustomVoidLeft(MainWindowVM.JumpButtonCustomToDouble1);
        }

        private void JumpButtonCustom1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonCustomVoidRight(MainWindowVM.JumpButtonCustomToDouble1);
        }

        /// <summary>
        /// The wheel adds or removes time from the first custom jump length, which is stored in
        /// milliseconds and never drops below zero.
        /// </summary>
        private void JumpButtonCustom1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var variable = JumpButtonCustomWheelVoid(e.Delta);

            // An unset length of -1 becomes 999 after one step up of 1000, so the first wheel step
            // also turns an unset custom jump into a real one.
            variable += MainWindowVM.JumpButtonCustomToDouble1;

            // Turning the length down to 0 leaves the button inert, because
            // JumpButtonCustomVoidLeft and JumpButtonCustomVoidRight ignore lengths of 0 or less.
            if (variable < 0)
            {
                variable = 0;
            }

            MainWindowVM.JumpButtonCustomToDouble1 = variable;

            // The same formatted text goes to the normal and the full-screen label, so both show
            // the new length.
            var ssTime = TimeSS_DayN_JumpCustom(TimeSpan.FromMilliseconds(variable));

            JumpButtonCustom1Text.Text = ssTime;
            JumpCustomForFullScreenText1.Text = ssTime;

            JumpCustomWheelToolTipVoid();
        }

        /// <summary>
        /// Returns the step size for one wheel notch in milliseconds: 5 s with Ctrl alone, 60 s
        /// while F5 is held, otherwise 1 s, with the sign taken from the wheel direction.
        /// </summary>
        private double JumpButtonCustomWheelVoid(int eDelta)
        {
            double variable = 0;

            // The equality test means Ctrl together with another modifier does not count as Ctrl,
            // so Ctrl+Shift gives the 1 s step unless F5 is held.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (eDelta < 0)
                {
                    variable = -5000;
                }
                else
                {
                    variable = 5000;
                }
            }
            else if (Keyboard.IsKeyDown(Key.F5))
            {
                if (eDelta < 0)
                {
                    variable = -60000;
                }
                else
                {
                    variable = 60000;
                }
            }
            else
            {
                if (eDelta < 0)
                {
                    variable = -1000;
                }
                else
                {
                    variable = 1000;
                }
            }

            // Records that a custom jump length has been changed by the wheel.
            JumpCustomModifiedByWheel = "yy";

            return variable;
        }

        /// <summary>
        /// On the first wheel change, empties the first custom button's tooltip and turns off
        /// tooltips for that button and the full-screen custom button; later calls find an empty
        /// tooltip and do nothing.
        /// </summary>
        private void JumpCustomWheelToolTipVoid()
        {
            if (JumpButtonCustom1.ToolTip.ToString() != "")
            {
                JumpButtonCustom1.ToolTip = "";
                ToolTipService.SetIsEnabled(JumpButtonCustom1, false);
                ToolTipService.SetIsEnabled(JumpButtonCustomFullScr, false);
            }
        }

        /// <summary>
        /// Same as the first custom button's wheel handler, but edits the second stored length and
        /// its two labels.
        /// </summary>
        private void JumpButtonCustom2_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var variable = JumpButtonCustomWheelVoid(e.Delta);

            variable += MainWindowVM.JumpButtonCustomToDouble2;

            if (variable < 0)
            {
                variable = 0;
            }

            MainWindowVM.JumpButtonCustomToDouble2 = variable;

            var ssTime = TimeSS_DayN_JumpCustom(TimeSpan.FromMilliseconds(variable));

            JumpButtonCustom2Text.Text = ssTime;
            JumpCustomForFullScreenText2.Text = ssTime;

            JumpCustomWheelToolTipVoid();
        }

        private void JumpButton5S_Click(object sender, RoutedEventArgs e)
        {
            // JumpButtonVoid repeats this check, so this 5 s handler returns early through either
            // test.
            if (SourceNullReturnVoid())
            {
                return;
            }

            JumpButtonVoid(5000);
        }

        private void JumpButton5S_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(5000);
        }

        private void JumpButton2S_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonVoid(2000);
        }

        private void JumpButton2S_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(2000);
        }

        private void JumpButton1S_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonVoid(1000);
        }

        private void JumpButton1S_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(1000);
        }

        /// <summary>
        /// Steps a paused player by whole frames; IfForward "yy" moves forward and any other value
        /// moves backward.
        /// </summary>
        private void JumpFrameVoid(int HowManyMultiply, string IfForward)
        {
            if (SourceNullReturnVoid())
            {
                return;
            }

            // A frame rate of zero or less would give an infinite or negative frame time, so the
            // step is skipped.
            if (vooo.SourceFrameRate <= 0)
            {
                return;
            }

            // Playback is paused first so the new position shows the exact frame instead of
            // playing on from it.
            if (mmkk.IsPlaying)
            {
                mmkk.SetPause(true);
            }

            // Frame time in milliseconds, rounded half away from zero through decimal: 25 fps and
            // 5 frames give 200; 23.976 fps and 1 frame give 41.708, which rounds to 42.
            var dd = (double)Math.Round((decimal)(1000 / vooo.SourceFrameRate * HowManyMultiply), MidpointRounding.AwayFromZero);

            if (IfForward == "yy")
            {
                JumpButtonVoidForMediaPosition(dd);
            }
            else
            {
                JumpButtonRightVoidInsideVoid(dd);
            }
        }

        private void JumpButton1F_Click(object sender, RoutedEventArgs e)
        {
            JumpFrameVoid(1, "yy");
        }

        private void JumpButton1F_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpFrameVoid(1, "");
        }

        private void JumpButton5F_Click(object sender, RoutedEventArgs e)
        {
            JumpFrameVoid(5, "yy");
        }

        private void JumpButton5F_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpFrameVoid(5, "");
        }

        private void JumpButtonCustom2_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonCustomVoidLeft(MainWindowVM.JumpButtonCustomToDouble2);
        }

        private void JumpButtonCustom2_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonCustomVoidRight(MainWindowVM.JumpButtonCustomToDouble2);
        }

        private void JumpButton10S_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonVoid(10000);
        }

        private void JumpButton10S_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(10000);
        }

        private void JumpButton30S_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonVoid(30000);
        }

        private void JumpButton30S_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(30000);
        }

        private void JumpButton1M_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonVoid(60000);
        }

        private void JumpButton1M_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(60000);
        }

        private void JumpButton2M_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonVoid(120000);
        }

        private void JumpButton2M_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(120000);
        }

        private void JumpButton5M_Click(object sender, RoutedEventArgs e)
        {
            JumpButtonVoid(300000);
        }

        private void JumpButton5M_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpButtonVoidRight(300000);
        }

        private void JumpButton10M_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SourceNullReturnVoid())
                {
                    return;
                }

                // Form.ModifierKeys reports the keys held at the moment of the click; the exact
                // match means only a single modifier picks a longer jump: Alt 20 min, Ctrl 30 min,
                // Shift 60 min, and none or a combination gives 10 min.
                if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Alt /*262144*/)
                {
                    // These jumps are over 600000 ms, so near the end
                    // JumpButtonVoidForMediaPosition skips the auto-play branch and wraps to the
                    // start.
                    JumpButtonVoidForMediaPosition(1200000);
                    return;
                }

                if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Control /*131072*/)
                {
                    JumpButtonVoidForMediaPosition(1800000);
                    return;
                }

                if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Shift /*65536*/)
                {
                    JumpButtonVoidForMediaPosition(3600000);
                    return;
                }

                JumpButtonVoidForMediaPosition(600000);
            }
            catch
            {
                // Any exception from the seek chain is reported through MessageCatchVoid_A and
                // does not escape the click handler.
                MessageCatchVoid_A("Catch, Jump Button 10M Click");
            }
        }

        private void JumpButton10M_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SourceNullReturnVoid())
            {
                return;
            }

            // Uses the same modifier mapping as the click handler but jumps backward; this handler
            // has no try block.
            if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Alt /*262144*/)
            {
                JumpButtonVoidRight(1200000);
                return;
            }

            if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Control /*131072*/)
            {
                JumpButtonVoidRight(1800000);
                return;
            }

            if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Shift /*65536*/)
            {
                JumpButtonVoidRight(3600000);
                return;
            }

            JumpButtonVoidRight(600000);
        }


        // JumpButtonCustom
        public void JumpButtonCustomVoidLeft(double dd)
        {
            // -1 is the stored value for a custom length that has not been set, so the user is
            // pointed to the preferences instead.
            if (dd == -1)
            {
                MainWindowVM.MessageBoxMaOKOnly(
                    "You have not yet set your custom jump time . Click the Preference button to set it .");
                return;
            }

            if (dd <= 0)
            {
                return;
            }

            if (SourceNullReturnVoid())
            {
                return;
            }

            // For jumps under one second, playback is paused so the short step is visible rather
            // than lost in playback.
            if (TimeSpan.FromMilliseconds(dd) < TimeSpan.FromMilliseconds(1000) && mmkk.IsPlaying)
            {
                mmkk.SetPause(true);
            }

            JumpButtonVoidForMediaPosition(dd);
        }

        /// <summary>
        /// Backward counterpart of JumpButtonCustomVoidLeft; an unset -1 length is ignored silently
        /// here, with no message.
        /// </summary>
        public void JumpButtonCustomVoidRight(double dd)
        {
            if (dd <= 0)
            {
                return;
            }

            if (SourceNullReturnVoid())
            {
                return;
            }

            if (TimeSpan.FromMilliseconds(dd) < TimeSpan.FromMilliseconds(1000) && mmkk.IsPlaying)
            {
                mmkk.SetPause(true);
            }

            JumpButtonRightVoidInsideVoid(dd);
        }

        private void JumpButtonVoid(double dd)
        {
            if (SourceNullReturnVoid())
            {
                return;
            }

            JumpButtonVoidForMediaPosition(dd);
        }

        private void JumpButtonVoidRight(double dd)
        {
            if (SourceNullReturnVoid())
            {
                return;
            }

            JumpButtonRightVoidInsideVoid(dd);
        }

        // CurrentPosition
        public void CurrentPositionVoid()
        {
            // Runs on a thread-pool thread and reads the player's time and length there; only the
            // slider write is sent back to the UI thread.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Each early return leaves the slider as it is when the media cannot seek or when
                // the time or length is negative, zero for the length, or above
                // TimeSpanMaxModified.
                if (mmkk.IsSeekable == false)
                {
                    return;
                }

                if (mmkk.Time < 0)
                {
                    return;
                }

                if (mmkk.Time > TimeSpanMaxModified)
                {
                    return;
                }

                if (mmkk.Length <= 0)
                {
                    return;
                }

                if (mmkk.Length > TimeSpanMaxModified)
                {
                    return;
                }

                var yy = mmkk.Time;

                // A reported time of at least twice the length is treated as out of range: the
                // player is moved back to 10 ms before the end when paused, or 1000 ms before the
                // end when playing, and the slider shows that value. For example, a length of
                // 60000 and a time of 130000 give a new time of 59990 when paused.
                if (yy >= mmkk.Length * 2)
                {
                    var ByValue = 10;

                    if (mmkk.IsPlaying)
                    {
                        ByValue = 1000;
                    }

                    yy = mmkk.Length - ByValue;
                    mmkk.Time = mmkk.Length - ByValue;
                }

                // Invoke blocks this worker thread until the UI thread has set the slider.
                Dispatcher.Invoke(() =>
                {
                    PositionSlider2.Value = yy;
                });

                MediaPositionTextVoid();
            });
        }

        /// <summary>
        /// Forward jump by dd milliseconds; a jump that would reach the end either starts the next
        /// item when auto-play is on or wraps to the start.
        /// </summary>
        private void JumpButtonVoidForMediaPosition(double dd)
        {
            // Media of two seconds or less is not jumped at all.
            if (DDDurationAB <= TimeSpan.FromMilliseconds(2000))
            {
                return;
            }

            // An ended player is restarted through MediaPlayAfterEndedVoid first, unless
            // MediaEndedIfPlayNextFile names a next-item mode.
            if (mmkk.State == VLCState.Ended)
            {
                if (MediaEndedIfPlayNextFile == "")
                {
                    MediaPlayAfterEndedVoid("");
                }
            }

            MmkkTimeMaxVoid();

            // Example: with a duration of 60 s, a time of 57 s and a 5 s jump, 57 s is at least 60
            // - 5 = 55 s, so the end branch is taken instead of adding 5 s.
            if (TimeSpan.FromMilliseconds(mmkk.Time) >= DDDurationAB - TimeSpan.FromMilliseconds(dd))
            {
                // Auto-play applies only to jumps of 10 minutes or less; longer jumps always wrap
                // to the start.
                if (ToggleAutoPlayNext.IsOn && dd <= 600000)
                {
                    // With one file or fewer in the current folder, box list or cut-result list,
                    // the jump does nothing: no next file is opened and there is no wrap.
                    if (MediaEndedIfPlayNextFile.StartsWith("Fol") &&
                        vooo.FileListOfSFolder.Count <= 1)
                    {
                        return;
                    }

                    if (MediaEndedIfPlayNextFile.StartsWith("Box") && listViewFile.Items.Count <= 1)
                    {
                        return;
                    }

                    if (MediaEndedIfPlayNextFile.StartsWith("CutResult") &&
                        vooo.CutResultListForPlayOO.Count <= 1)
                    {
                        return;
                    }

                    // The mode string picks the source list and direction; a mode that matches
                    // none of these falls through to the wrap below.
                    if (MediaEndedIfPlayNextFile == "FolNext")
                    {
                        OpenNextFile_InFolder_Task();
                        return;
                    }

                    if (MediaEndedIfPlayNextFile == "FolPrev")
                    {
                        OpenPrevFile_InFolder_Task("");
                        return;
                    }

                    if (MediaEndedIfPlayNextFile == "BoxNext")
                    {
                        OpenNextFile_InBox_Task();
                        return;
                    }

                    if (MediaEndedIfPlayNextFile == "BoxPrev")
                    {
                        OpenPrevFile_InBox_Task("");
                        return;
                    }

                    if (MediaEndedIfPlayNextFile == "CutResultNext")
                    {
                        PlayCutResult_Next_Task();
                        return;
                    }

                    if (MediaEndedIfPlayNextFile == "CutResultPrev")
                    {
                        PlayCutResult_Prev_Task();
                        return;
                    }
                }

                // Reached when auto-play is off, the jump is longer than 10 minutes, or no mode
                // matched, so the position wraps to the start.
                mmkk.SeekTo(TimeSpan.Zero);
            }
            else
            {
                // Time is in milliseconds, so the jump length is added directly; the cast drops
                // any fraction.
                mmkk.Time += (long)dd;
            }

            CurrentPositionVoid();
        }

        /// <summary>
        /// Backward jump by dd milliseconds, clamped between zero and one second before the end.
        /// </summary>
        private void JumpButtonRightVoidInsideVoid(double dd)
        {
            if (DDDurationAB <= TimeSpan.FromMilliseconds(2000))
            {
                return;
            }

            // Unlike the forward path, an ended player is always restarted here, whatever
            // MediaEndedIfPlayNextFile holds.
            if (mmkk.State == VLCState.Ended)
            {
                MediaPlayAfterEndedVoid("");
            }

            MmkkTimeMaxVoid();

            // Target time: the current time minus the jump length.
            var G713 = TimeSpan.FromMilliseconds(mmkk.Time) - TimeSpan.FromMilliseconds(dd);

            // A target that is still within the last second, which can happen when the current
            // time lies past the end, is moved to one second before the end.
            if (G713 >= DDDurationAB - TimeSpan.FromSeconds(1) && DDDurationAB >= TimeSpan.FromSeconds(1))
            {
                mmkk.SeekTo(DDDurationAB - TimeSpan.FromSeconds(1));
            }
            else if (G713 < TimeSpan.Zero)
            {
                mmkk.Time = 0;
            }
            else
            {
                mmkk.SeekTo(G713);
            }

            CurrentPositionVoid();
        }

        /// <summary>
        /// Runs ffprobe on the video streams of a file and returns the time text of every keyframe
        /// packet it finds in the window; the window starts at ddFrom seconds and is ddTo seconds
        /// long.
        /// </summary>
        public List<string> KeyFrameProbeVoid(double ddFrom, double ddTo,
            string ssPath)
        {
            // Only this local copy is clamped; callers keep their own negative ddFrom for their
            // own checks.
            if (ddFrom < 0)
            {
                ddFrom = 0;
            }

            // Double quotes in the path are escaped so the quoted file argument is not cut short.
            var ssPathEscaped = (ssPath ?? "").Replace("\"", "\\\"");

            // In ffprobe's read_intervals, the "%+" form makes ddTo a duration counted from ddFrom
            // rather than an end time; invariant culture keeps the decimal point a dot on every
            // locale.
            using var oProc = MainWindowVM.NewProcess(ffprobePathClass.ffprobePath,
                $"-v error -select_streams v -read_intervals {ddFrom.ToString(CultureInfo.InvariantCulture)}%+{ddTo.ToString(CultureInfo.InvariantCulture)} -show_entries packet=flags,pts_time -of csv=p=0 \"{ssPathEscaped}\"");

            oProc.Start();

            string output = String.Empty;

            try
            {
                // Output is read to the end before WaitForExit; waiting first could block once the
                // output pipe fills. A failed read leaves the output empty, which gives an empty
                // list.
                output = oProc.StandardOutput.ReadToEnd();
            }
            catch
            {
            }

            oProc.WaitForExit();

            var outputLines =
                output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

            List<string> outputList = new List<string>(256);

            for (var i = 0; i < outputLines.Length; i++)
            {
                // Each csv line is read with the first field as the time and the second as the
                // packet flags; lines with fewer than two fields are skipped.
                var csvFields = outputLines[i].Split(",");

                if (csvFields.Length >= 2 == false)
                {
                    continue;
                }

                var ss = csvFields[1];

                // A flags value containing "K_" marks a keyframe packet; only its time text is
                // kept, which can be "N/A".
                if (ss.Contains("K_"))
                {
                    outputList.Add(csvFields[0]);
                }
            }

            return outputList;
        }

        /// <summary>
        /// Probes a window and picks the first keyframe after the current time (IfNext "yy") or the
        /// last one before it. Results: a time in seconds; -0.001 when two "N/A" times appear in a
        /// row; -99 when the window is at the edge of the media; -11 when nothing usable was found.
        /// </summary>
        private double keyFrameNextVoid(double ddFrom, double ddTo, string IfNext)
        {
            int goo = 0, goo2 = 0;

            MmkkTimeMaxVoid();

            // Current position in seconds, compared against the probed times.
            var dd = mmkk.Time / 1000d;

            var yyyy = KeyFrameProbeVoid(ddFrom, ddTo, pathOfOpenedFile);

            if (IfNext == "yy")
            {
                for (var i = 0; i < yyyy.Count; i++)
                {
                    if (yyyy[i] == "N/A")
                    {
                        // goo2 counts "N/A" entries in a row and is reset after any other entry,
                        // so one stray "N/A" is tolerated but two in a row abort the search.
                        if (++goo2 >= 2)
                        {
                            return -0.001; // ForCatching .
                        }

                        continue;
                    }

                    if (double.TryParse(yyyy[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var yy))
                    {
                        // A keyframe must be at least 2 ms past the current time, so the frame
                        // already showing is not picked again.
                        if (++goo > 0 && yy >= dd + 0.002)
                        {
                            return yy;
                        }
                    }

                    goo2 = 0;
                }

                // When the window starts within the last second of the media, no later keyframe
                // can exist, so -99 ends the widening in JumpToKeyFrameVoid.
                if (vooo.SourceDuration.TotalSeconds - 1 < ddFrom)
                {
                    return -99;
                }
            }
            else
            {
                // The previous keyframe is searched from the end of the list backward, so the
                // first match is the latest one before the current time.
                for (int i = yyyy.Count - 1; i >= 0; i--)
                {
                    if (yyyy[i] == "N/A")
                    {
                        if (++goo2 >= 2)
                        {
                            return -0.001; // ForCatching .
                        }

                        continue;
                    }

                    if (double.TryParse(yyyy[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var yy))
                    {
                        // If the latest keyframe in the window already lies before the current
                        // time, the window is reported as unusable with -11, and the caller
                        // retries with a wider window.
                        if (goo == 0 && yy < dd)
                        {
                            return -11;
                        }
                        else
                        {
                            ++goo;
                        }

                        // A keyframe must be at least 2 ms before the current time, so repeated
                        // presses keep moving back.
                        if (yy >= 0 && yy < dd - 0.002)
                        {
                            return yy;
                        }
                    }

                    goo2 = 0;
                }

                // A window that already starts before zero cannot be widened further backward, so
                // -99 ends the search.
                if (ddFrom < 0)
                {
                    return -99;
                }
            }

            return -11;
        }

        /// <summary>
        /// IfNext "yy" seeks to the next keyframe and an empty string seeks to the previous one;
        /// the probe window grows over up to four attempts until keyFrameNextVoid finds one.
        /// </summary>
        private void JumpToKeyFrameVoid(string IfNext)
        {
            try
            {
                if (SourceNullReturnVoid())
                {
                    return;
                }

                // Media of five seconds or less, and audio or image sources, are not searched.
                if (DDDurationAB <= TimeSpan.FromMilliseconds(5000))
                {
                    return;
                }

                if (vooo.KindCurrentVideo == "Audio" || vooo.KindCurrentVideo == "Image")
                {
                    return;
                }

                MmkkTimeMaxVoid();

                long currentMediaTime = mmkk.Time;

                if (currentMediaTime < 0)
                {
                    currentMediaTime = 0;
                }

                // Example at 12.345 s: next searches 12.345 s onward for 5 s; previous searches
                // from 7.345 s for 10 s, which covers 5 s on each side.
                var Converted123 = currentMediaTime / 1000d;

                double ddFrom = Converted123;
                double ddTo = 5;

                if (IfNext == "") // if it is not the "next key frame" . it is "prev key frame" . 
                {
                    ddFrom = Converted123 - 5;
                    ddTo = 10;
                }

                var KeyTime = keyFrameNextVoid(ddFrom, ddTo, IfNext);

                if (KeyTime == -0.001)
                {
                    JumpToKeyFrameMessageFailedVoid();
                    return;
                }

                // Second attempt: next looks 15 s ahead; previous looks from 15 s back for 30 s.
                if (KeyTime == -11)
                {
                    ddTo = 15;

                    if (IfNext == "") // if it is not the "next key frame" . it is "prev key frame" . 
                    {
                        ddFrom = Converted123 - 15;
                        ddTo = 30;
                    }

                    KeyTime = keyFrameNextVoid(ddFrom, ddTo, IfNext);
                }

                if (KeyTime == -0.001)
                {
                    JumpToKeyFrameMessageFailedVoid();
                    return;
                }

                // Third attempt: next looks 30 s ahead; previous looks from 30 s back for 60 s.
                if (KeyTime == -11)
                {
                    ddTo = 30;

                    if (IfNext == "") // if it is not the "next key frame" . it is "prev key frame" . 
                    {
                        ddFrom = Converted123 - 30;
                        ddTo = 60;
                    }

                    KeyTime = keyFrameNextVoid(ddFrom, ddTo, IfNext);
                }

                // Last attempt: next looks 100 s ahead; previous looks from 100 s back for 150 s.
                if (KeyTime == -11)
                {
                    ddTo = 100;

                    if (IfNext == "") // if it is not the "next key frame" . it is "prev key frame" . 
                    {
                        ddFrom = Converted123 - 100;
                        ddTo = 150;
                    }

                    KeyTime = keyFrameNextVoid(ddFrom, ddTo, IfNext);
                }

                // When no keyframe was found, or the window reached the edge of the media, the
                // position is left unchanged.
                if (KeyTime == -11 || KeyTime == -99)
                {
                    return;
                }

                // A target within 60 s of the end clears MediaEndedIfPlayNextFile while auto-play
                // is on.
                if (ToggleAutoPlayNext.IsOn && MediaEndedIfPlayNextFile != "" &&
                    TimeSpan.FromSeconds(KeyTime + 60) >
                    DDDurationAB) // ForCatching
                {
                    MediaEndedIfPlayNextFile = "";
                }

                mmkk.SeekTo(TimeSpan.FromSeconds(KeyTime));

                CurrentPositionVoid();
            }
            catch (Exception e)
            {
                CatchVoidEx($"\n\n{e}", "Catch, Jump To KeyFrame Void");
            }
        }

        private void JumpToKeyFrameMessageVoid()
        {
            MainWindowVM.MessageBoxMaOKOnly(
                "It seems not possible for .avi files to jump by key frame .");
        }

        public void JumpToKeyFrameMessageFailedVoid()
        {
            MainWindowVM.MessageBoxMaOKOnly(
                "It seems it is not possible to get key frame time from this video .");
        }

        /// <summary>
        /// Ctrl opens the keyframe cut panel, Shift saves the keyframe times of the whole file to a
        /// list, and a plain click jumps to the next keyframe.
        /// </summary>
        private async void JumpToKeyFrameButton_Click(object sender, RoutedEventArgs e)
        {
            // ForCut
            var ssSourcePath =
                pathOfOpenedFile;

            var IfProgressDialogOpened = "";

            try
            {
                if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Control)
                {
                    CenterRootGridVoidVisible(KeyFrameCutWindowRoot);
                    return;
                }
                else if ((int)System.Windows.Forms.Form.ModifierKeys == (int)System.Windows.Forms.Keys.Shift)
                {
                    if (SourceNullReturnVoid())
                    {
                        return;
                    }

                    if (vooo.KindCurrentVideo == "Audio" || vooo.KindCurrentVideo == "Image")
                    {
                        return;
                    }

                    // Playback is paused before probing the whole file.
                    if (mmkk.IsPlaying)
                    {
                        mmkk.SetPause(true);
                    }

                    // Long sources, or URL sources over 7 minutes, get a progress dialog, and the
                    // video surface is hidden through VlcVisibleNo while the dialog is shown.
                    if (vooo.SourceDuration > TimeSpan.FromMinutes(20) ||
                        vooo.URLOpened == "yy" && vooo.SourceDuration > TimeSpan.FromMinutes(7))
                    {
                        IfProgressDialogOpened = "yy";

                        vooo.VlcVisibleNo();

                        vooo.progressDialogController =
                            await this.ShowProgressAsync("", "Please wait", false,
                                vooo.dialogSettingTextFont20);

                        // A 50 ms await comes before the probe, which then runs synchronously on
                        // the UI thread.
                        await Task.Delay(50);
                    }

                    // The probe starts at zero with a very large interval length.
                    var From0To9 = KeyFrameProbeVoid(0, 99977755.2, ssSourcePath);

                    var aaaaaa = new List<double>(256);

                    // Times that fail to parse, such as "N/A", are left out of the list.
                    for (var i = 0; i < From0To9.Count; i++)
                    {
                        if (double.TryParse(From0To9[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var dd))
                        {
                            aaaaaa.Add(dd);
                        }
                    }

                    // it is N/A, N/A, N/A, N/A . please catch it .
                    if (aaaaaa.Count <= 0 || From0To9.Count >= 3 && From0To9[1] == "N/A" &&
                        From0To9[2] == "N/A")
                    {
                        JumpToKeyFrameMessageFailedVoid();
                        return;
                    }

                    // KeyFrameListSaveVoid returns a path; an empty string means nothing is
                    // reported.
                    var ssResult = KeyFrameListSaveVoid(aaaaaa, ssSourcePath, "yy", TimeSpan.Zero,
                        TimeSpan.Zero);

                        if (ssResult != "")
                        {
                            // The message shows the saved path and offers to open it with
                            // notepad.exe.
                            MainWindowVM.MessageBoxMaOKAndProcess("Saved ::\n\n" + ssResult, "",
                                "notepad.exe", ssResult);
                        }
                    }
                    else // Normal
                    {
                        JumpToKeyFrameVoid("yy");
                    }
            }
            catch
            {
            }
            finally
            {
                // The dialog is hidden only when this click opened it; this also runs after the
                // early returns and after any exception, which the empty catch swallows.
                if (IfProgressDialogOpened == "yy")
                {
                    await vooo.MetroDialogHideNoCancel(this, "yy");
                }
            }
        }

        /// <summary>
        /// A right-click jumps to the previous keyframe.
        /// </summary>
        private void JumpToKeyFrameButton_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            JumpToKeyFrameVoid("");
        }

        public void KeyFrameCutWindowCloseVoid()
        {
            // Collapses the centre overlay and then hides the keyframe cut panel, reversing
            // CenterRootGridVoidVisible.
            CenterRootGridVoidCollapsed();

            KeyFrameCutWindowRoot.Visibility = Visibility.Collapsed;
        }


        private void KeyFrameCutInputBoxStart_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            // A negative start is reset to zero; setting Value raises this handler again, and that
            // second call returns here.
            if (KeyFrameCutInputBoxStart.Value >= TimeSpan.Zero)
            {
                return;
            }

            KeyFrameCutInputBoxStart.Value = TimeSpan.Zero;
            KeyFrameCutInputBoxStart.Text = TimeSpan.Zero.ToString();
        }

        private void KeyFrameCutInputBoxEnd_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            // The end box gets the same reset: a negative time becomes zero in both Value and
            // Text.
            if (KeyFrameCutInputBoxEnd.Value >= TimeSpan.Zero)
            {
                return;
            }
            
            KeyFrameCutInputBoxEnd.Value = TimeSpan.Zero;
            KeyFrameCutInputBoxEnd.Text = TimeSpan.Zero.ToString();
        }

        private void KeyFrameCutButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the cut panel through the shared close routine.
            KeyFrameCutWindowCloseVoid();
        }
    }
}
