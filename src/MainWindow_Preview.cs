/*
 * Runs the hover preview shown above the time slider. A second player, mmbb, plays the opened file
 * in a small frame while the main player, mmkk, is paused. The frame size comes from a stored
 * width and optional height, fitted to the video aspect ratio and to the media area. The preview
 * checkbox turns the feature on or off. Entering the upper slider opens the preview and leaving it
 * hides the preview and resumes main playback if it had been running. The many PreviewMouseUp
 * handlers only stamp PreviewNoOtherJobs, a time of day in milliseconds, so that a click on a menu
 * or button does not trigger a preview on the next slider entry.
 */
using GalaSoft.MvvmLight;
using LibVLCSharp.Shared;
using LibVLCSharp.WPF;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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

        //******************************** preview control ********************************

        private void PreviewCheckBoxOO_Checked(object sender, RoutedEventArgs e) {

            // A stored width of 0 or less means no size has been chosen, so the default is 200
            // wide, and the 16:9 rule gives a height of 112. Otherwise the stored size is applied
            // again.
            if (vooo.PreviewSizeCurrentWidth <= 0) { PreviewSizeSettingVoid(200); } else { PreviewSizeCurrentToApply(); }
            PreviewVisibilityVisible();
        }

        private void PreviewCheckBoxOO_Unchecked(object sender, RoutedEventArgs e) {

            PreviewNoPreview();
        }

        private void PreviewSliderO_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {

            if (SourceNullReturnVoid()) { return; }

            // Mouse entries within 500 ms of the last PreviewNoJobs stamp are ignored. Near
            // midnight the time-of-day value wraps around, so the difference becomes large and the
            // entry is not suppressed.
            if (Math.Abs(PreviewNoOtherJobs - (DateTime.Now.TimeOfDay).TotalMilliseconds) < 500) { return; }


            // While the slider is being dragged, the main player is seeking and no preview should
            // open.
            if (IsDraggingSlider == "yy") { return; }


            if (MainScreenManualTextBlock.Visibility == Visibility.Visible) { return; }


            // Sources of one second or less never get a preview.
            if (vooo.SourceDuration <= TimeSpan.FromMilliseconds(1000)) { return; }


            // Remembers that main playback was running so that MouseLeave can resume it. "UpYes"
            // marks an entry through this upper slider, as opposed to the timeline grid's "Yes".
            if (mmkk.IsPlaying) { IfPlayingWhenEnteringTimeSlider = "UpYes"; }


            PreviewWindowVoidVisible();

        }

        private void PreviewSliderO_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {

        }

        private void PreviewSliderO_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {

            // The flags are cleared before the source check, so later MouseMove and MouseUp
            // handlers never treat the pointer as previewing after it has left.
            PreviewMoveStarted = ""; MouseDownOccurredAtUpperSlider = "";

            if (SourceNullReturnVoid()) { return; }

            // Resumes main playback only if it was playing on entry and the preview paused it.
            if (IfPlayingWhenEnteringTimeSlider == "UpYes" && !mmkk.IsPlaying) { mmkk.SetPause(false); }

            PreviewWindowVoidHiddenRoot();
        }

        public void NoOtherJobsAaVoid() {
            NoOtherJobsAaValue = (DateTime.Now.TimeOfDay).TotalMilliseconds;
        }

        /// <summary>
        /// Every PreviewMouseUp handler below calls this. The stamp it writes is what
        /// PreviewSliderO_MouseEnter compares against its 500 ms window.
        /// </summary>
        public void PreviewNoJobs() {

            PreviewNoOtherJobs = (DateTime.Now.TimeOfDay).TotalMilliseconds;
        }

        /// <summary>
        /// Assigning PreviewNoOtherJobs from a static method shows that the field is static, so
        /// every window shares the same suppression time.
        /// </summary>
        public static void PreviewNoJobStatic() {

            PreviewNoOtherJobs = (DateTime.Now.TimeOfDay).TotalMilliseconds;
        }

        private void SegButtonCommAndSourceRoot_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SegDupliButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SegMoveButtonAtTabEnd_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void MediaScreenCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void PreviewCustomWidthMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void PreviewCustomBothMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SaveFolderMenuRoot_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SettingButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void OpenFileButt_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void AddSegButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SaveSrtSegMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void MergeToggleMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SegCommentWinButtClearCommMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SegCommButtonCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SegmentSortButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SegCommFreqWordMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void RemoveAllSegButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SegExportButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void Split_HowManyCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void Split_TimeCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void Split_FileSizeCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void FileMergeSepToggleMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void ConcateFileButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void FileListBoxCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void FileListSaveOpenButton_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void FileImportFolderCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void FileCheckAllButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void FileClearAllButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void FilterButtMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void BulkCutButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void CutResultCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SpeedButtonSeparator_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void SpeedNumbersSliderMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void BookmarkButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void CutExactButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        private void CutButtCoMenuGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            PreviewNoJobs();
        }

        /// <summary>
        /// Only the upper hover slider and its separator are shown here; the preview frame stays
        /// hidden until PreviewWindowVoidVisible runs.
        /// </summary>
        private void PreviewVisibilityVisible() {
            PreviewSliderO.Visibility = Visibility.Visible;
            UpSliderDownSliderSeparatorLine.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hidden keeps the frame and border in the layout, while Collapsed removes the slider and
        /// separator from it.
        /// </summary>
        public void PreviewVisibilityHidden() {
            SliderPreviewGridRoot.Visibility = Visibility.Hidden;
            PreviewBorderO.Visibility = Visibility.Hidden;
            PreviewSliderO.Visibility = Visibility.Collapsed;

            UpSliderDownSliderSeparatorLine.Visibility = Visibility.Collapsed;
        }

        private void PreviewWindowVoidVisible() {

            // The preview is refused when it is switched off, when the opened file was flagged as
            // too short, or when any center or bottom overlay or the segment-comment window is
            // open.
            if (vooo.PreviewSizeSettingString == "NoPreview") { return; }
            if (IfOpenedDurTooSmall == "yy") { return; }

            if (VisibilityCenterRootGrid.Visibility == Visibility.Visible) { return; }
            if (VisibilityVideoCenterBottomRoot.Visibility == Visibility.Visible) { return; }
            if (SegmentCommentWindowRoot.Visibility == Visibility.Visible) { return; }


            // The lengths of the two players differ by more than a second, which means the preview
            // player does not hold the current media. It is reopened if the main player reports
            // more than a second of length; otherwise the preview is abandoned.
            if (Math.Abs(mmkk.Length - mmbb.Length) > 1000) {
                if (mmkk.Length > 1000) { mmbbOpenVoid(pathOfOpenedFile); }
                else { return; }
            }


            // This flag lets PositionSlider2_PreviewMouseMove seek the preview player as the
            // pointer moves.
            PreviewMoveStarted = "yy";
            PreviewTimeFloatingTipPopup.IsOpen = true;


            // Audio sources have no picture, so only the floating time tip opens for them.
            if (vooo.KindCurrentVideo != "Audio") {
                vlcViewB.Visibility = Visibility.Visible;
                SliderPreviewGridRoot.Visibility = Visibility.Visible;
                PreviewBorderO.Visibility = Visibility.Visible;
            }


            // During a preview the main player follows the second mute toggle and VolValueTwo.
            // PreviewWinHiddenVoid switches it back to the first toggle and VolValueOne.
            if (Volume2MuteToggleImage.Visibility == Visibility.Visible) { mmkk.Mute = true; }
            else { mmkk.Mute = false; mmkk.Volume = VolValueTwo; }


            if (mmkk.IsPlaying) { mmkk.SetPause(true); }


            // A player in the Ended state is stopped before Play so that it starts again. A
            // Stopped player only needs Play. Any other state is treated as paused and is resumed.
            if (mmbb.State == VLCState.Ended) { mmbb.Stop(); mmbb.Play(); }
            else if (mmbb.State == VLCState.Stopped) { mmbb.Play(); }
            else { mmbb.SetPause(false); }

        }

        private void PreviewWinHiddenVoid() {

            // Hides the frame, its grid, its border and the time tip, then applies the normal mute
            // and volume again.
            vlcViewB.Visibility = Visibility.Hidden;
            SliderPreviewGridRoot.Visibility = Visibility.Hidden;
            PreviewBorderO.Visibility = Visibility.Hidden;
            PreviewTimeFloatingTipPopup.IsOpen = false;


            if (VolumeMuteToggle.Visibility == Visibility.Visible) { mmkk.Mute = true; }
            else { mmkk.Mute = false; mmkk.Volume = VolValueOne; }

        }

        private void PreviewWindowVoidHiddenRoot() {

            // Failures are passed to CatchVoidEx. The finally block moves keyboard focus to
            // FocusableTextBlockA in every case, taking it away from the slider.
            try {
                mmbb.SetPause(true);
                PreviewWinHiddenVoid();
            }
            catch (System.Exception ex) { CatchVoidEx("\n\n" + ex.ToString(), "Catch, "); }
            finally { FocusableTextBlockA.Focus(); }
        }

        private void PreviewSizeCurrentToApply() {

            int aa = vooo.PreviewSizeCurrentWidth;
            int bb = vooo.PreviewSizeCurrentHeight;

            // A width of 0 or less turns the preview off. A height of 0 or less (the -1 marker)
            // means width only, with 16:9. Otherwise both stored values are used.
            if (aa <= 0) { PreviewNoPreview(); }
            else if (bb <= 0) { PreviewSizeSettingVoid(aa); }
            else { PreviewSizeSettingBothVoid(aa, bb); }
        }

        private void PreviewSetWidthHeightVoid(double aa, double bb) {

            // The frame may not exceed the media area less 10 px. A negative area is treated as 0.
            double frameWidth = MediaElementGrid.ActualWidth - 10;
            double frameHeight = MediaElementGrid.ActualHeight - 10;


            if (frameWidth < 0) { frameWidth = 0; }
            if (frameHeight < 0) { frameHeight = 0; }
            if (aa > frameWidth) { aa = frameWidth; }
            if (bb > frameHeight) { bb = frameHeight; }
            if (aa < 0) { aa = 0; }
            // A negative height is replaced by 16:9 of the width.
            if (bb < 0) { bb = aa * 1080 / 1920; }


            // Fits the requested box to the video's display ratio if known, otherwise to its pixel
            // size. For a 1920×1080 video and a 400×400 request, the height for width 400 is 225,
            // which is below 400, so the frame becomes 400×225. A 400×200 request keeps a height
            // of 200 and narrows the width to about 355.6. When the source size is unknown the
            // frame becomes 0×0.
            if (vooo.SourceVideoWidth > 0 && vooo.SourceVideoHeight > 0) {

                double videoAspectRatioWidth = vooo.SourceVideoWidth;
                double videoAspectRatioHeight = vooo.SourceVideoHeight;


                if (vooo.SourceDisplayRatioW > 0 && vooo.SourceDisplayRatioH > 0) {
                    videoAspectRatioWidth = vooo.SourceDisplayRatioW;
                    videoAspectRatioHeight = vooo.SourceDisplayRatioH;
                }


                var 按照指定宽度相适应的高度 = aa * videoAspectRatioHeight / videoAspectRatioWidth;
                if (按照指定宽度相适应的高度 < bb) { bb = 按照指定宽度相适应的高度; }
                aa = bb * videoAspectRatioWidth / videoAspectRatioHeight;
            }
            else {
                aa = 0; bb = 0;
            }


            SliderPreviewGridB.Width = aa;
            SliderPreviewGridB.Height = bb;

            // The border is 3 px wider on each side than the frame.
            PreviewBorderO.Width = aa + 6;
            PreviewBorderO.Height = bb + 6;

        }

        private void SizeSetVoidCommon(double aa, double bb, string ssHeaderText) {

            PreviewSetWidthHeightVoid(aa, bb);
            PreviewSizeSettingHeader.Text = ssHeaderText;


            // If the box was unchecked, this raises PreviewCheckBoxOO_Checked. The new size is
            // already stored in vooo, so that handler applies the same size once more and shows
            // the slider.
            PreviewCheckBoxOO.IsChecked = true;


            // A preview player that cannot seek is reopened on the current file so that hover
            // seeking works.
            if (!mmbb.IsSeekable) { mmbbOpenVoid(pathOfOpenedFile); }
        }

        private void PreviewSizeSettingVoid(int aa) {

            // Clearing the setting string removes any "NoPreview" value, so
            // PreviewWindowVoidVisible no longer refuses to open.
            vooo.PreviewSizeSettingString = "";

            vooo.PreviewSizeCurrentWidth = aa;
            // -1 marks the size as width only, which PreviewSizeCurrentToApply routes back here.
            vooo.PreviewSizeCurrentHeight = -1;

            if (aa <= 0) { PreviewNoPreview(); return; }


            // Integer 16:9 height: a width of 300 gives 300 * 1080 / 1920 = 168.
            var bb = aa * 1080 / 1920;
            SizeSetVoidCommon(aa, bb, $"Preview" + System.Environment.NewLine + $"{aa}");

        }

        private void PreviewSizeSettingBothVoid(int aa, int bb) {

            vooo.PreviewSizeSettingString = "";

            vooo.PreviewSizeCurrentWidth = aa;
            vooo.PreviewSizeCurrentHeight = bb;

            if (aa <= 0 || bb <= 0) { PreviewNoPreview(); return; }


            // The header shows the width above the height, while the width-only header shows
            // "Preview" above the width.
            SizeSetVoidCommon(aa, bb, $"{aa}" + System.Environment.NewLine + $"{bb}");

        }


    }
}
