/*
 * Shows failure and timed "done" messages, works out the cut-length label, and opens or closes the
 * overlay panels that sit over the video area. ProgTimerA is one DispatcherTimer shared by two
 * message kinds: each show method subscribes its own Tick handler, and that handler unsubscribes
 * itself, so each message hides once and the timer is free for the next. Flag strings set to "yy"
 * (IfVlcVisibleDoneMe, PlayCheckForOpenCenterWindows, IfAudioPlayingWhenCenterWindowOpened) record
 * what was visible or playing when an overlay opened, so the matching close step restores just
 * that. CenterRootGridVoidVisible and CenterRootGridVoidCollapsed form such a pair, as do
 * ProgTimerA_MessageDoneA and ProgTimerA_Tick_1.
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
using System.Threading.Tasks;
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
        /// Shows only the shared failure prefix, with no detail, in an OK-only box titled ssTitle.
        /// </summary>
        public void MessageCatchVoid_A(string ssTitle)
        {
            MainWindowVM.MessageBoxMaOKOnly(vooo.SsFailedToProcessA , ssTitle);
        }

        /// <summary>
        /// Appends ssContent to the failure prefix so the box shows what failed.
        /// </summary>
        public void CatchVoidEx(string ssContent , string ssTitle)
        {
            vooo.MessageBoxMaOKAndClip(vooo.SsFailedToProcessA + ssContent , ssTitle);
        }

        /// <summary>
        /// Same text as CatchVoidEx, but sent through the static box method on MainWindowVM.
        /// </summary>
        public void CatchVoidStaticEx(string ssContent , string ssTitle)
        {
            MainWindowVM.MessageBoxMaOKAndCliStatic(vooo.SsFailedToProcessA + ssContent , ssTitle);
        }

        /// <summary>
        /// Shows ssText in the centre panel for tDur milliseconds. The video view and bottom panel
        /// are hidden first so the message is not drawn under the video surface. Hidden, not
        /// Collapsed, is used so that ProgTimerA_Tick_1 can tell which elements this method hid.
        /// </summary>
        public void ProgTimerA_MessageDoneA(int tDur , string ssText)
        {
            if (vlcVieww.Visibility == Visibility.Visible)
            {
                // Remembers that the video was showing, so the tick handler shows it again only in
                // that case.
                IfVlcVisibleDoneMe = "yy";
                vlcVieww.Visibility = Visibility.Hidden;
            }
            if (VideoScreen_BottomButtons_UpperPanel_Root.Visibility == Visibility.Visible)
            {
                VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Hidden;
            }

            VisiCenterWinDoneTextBlock.Text = ssText;
            VisibilityCenterWindowDoneRoot.Visibility = Visibility.Visible;
            ProgTimerA.Interval = TimeSpan.FromMilliseconds(tDur);
            // The handler removes itself on its first tick, so the message closes once even if
            // this method runs again later.
            ProgTimerA.Tick += ProgTimerA_Tick_1;
            ProgTimerA.Start();

        }

        /// <summary>
        /// Runs once per MessageDoneA call: it unsubscribes and stops the shared timer first, then
        /// closes the message and restores what was hidden.
        /// </summary>
        public void ProgTimerA_Tick_1(object? sender , EventArgs e)
        {
            ProgTimerA.Tick -= ProgTimerA_Tick_1;
            ProgTimerA.Stop();
            VisibilityCenterWindowDoneRoot.Visibility = Visibility.Collapsed;

            if (IfVlcVisibleDoneMe == "yy")
            {
                IfVlcVisibleDoneMe = "";
                vlcVieww.Visibility = Visibility.Visible;
            }
            // Only a Hidden panel is made visible again. A panel that other code has Collapsed,
            // such as CenterRootGridVoidVisible, stays closed.
            if (VideoScreen_BottomButtons_UpperPanel_Root.Visibility == Visibility.Hidden)
            {
                VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same timed message as MessageDoneA, but in the panel over the video, so the video view
        /// is left as it is.
        /// </summary>
        public void ProgTimerA_MessageDoneVlc(int tDur , string ssText)
        {
            MessageAutoVlcText.Text = ssText;

            MessageAutoVlcRoot.Visibility = Visibility.Visible;
            ProgTimerA.Interval = TimeSpan.FromMilliseconds(tDur);
            ProgTimerA.Tick += ProgTimerA_Tick_Vlc;
            ProgTimerA.Start();

        }

        /// <summary>
        /// Unsubscribes before stopping, so the next ProgTimerA message can attach its own handler
        /// without this one also firing.
        /// </summary>
        public void ProgTimerA_Tick_Vlc(object? sender , EventArgs e)
        {
            ProgTimerA.Tick -= ProgTimerA_Tick_Vlc;
            ProgTimerA.Stop();
            MessageAutoVlcRoot.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Returns true when there is nothing usable to work on: no source path, no opened path, a
        /// zero or negative duration, or a player that cannot seek. Any single failing check is
        /// enough.
        /// </summary>
        public bool SourceNullReturnVoid()
        {
            if (string.IsNullOrWhiteSpace(vooo.SourceFile))
            { return true; }
            if (string.IsNullOrWhiteSpace(pathOfOpenedFile))
            { return true; }
            if (vooo.SourceDuration <= TimeSpan.FromSeconds(0))
            { return true; }
            if (!mmkk.IsSeekable)
            { return true; }

            return false;
        }


        /// <summary>
        /// Shows the selected segment's length on the Cut button. Nothing changes when no segment
        /// is selected or a URL is open.
        /// </summary>
        public void CutButtonCutDurationTextVoid()
        {
            if (vooo.SelectedSegment == null || vooo.URLOpened == "yy")
            {
                return;
            }
            double syuuryou = vooo.SelectedSegment.CutTo.TotalMilliseconds;
            double kaishi = vooo.SelectedSegment.CutFrom.TotalMilliseconds;


            // Example: CutFrom 1000 ms and CutTo 3723450 ms give 3722450 ms, which shows as
            // "1:02:02.4".
            TimeSpan t = TimeSpan.FromMilliseconds(Math.Floor(syuuryou - kaishi));

            // Days are folded into hours, so 25 hours shows as "25:00:00.0" rather than wrapping.
            // The "\\.f" format adds only tenths of a second, truncated.
            string answer = $"{(t.Days * 24) + t.Hours:0}:{t.Minutes:00}:{t.Seconds:00}" + t.ToString("\\.f");
            TextBlockButtonCut.Text = answer + "\nCut";
        }

        /// <summary>
        /// Opens bbBorder in the bottom-centre host. If the host is already open, its other child
        /// windows are collapsed first, so only one shows at a time. Keyboard focus then goes to
        /// focusBox.
        /// </summary>
        private void VideoScreenCenterBottomVoidVisible(Border bbBorder, IInputElement focusBox)
        {
            if (VisibilityVideoCenterBottomRoot.Visibility == Visibility.Visible)
            {

                AddRandomSegmentWindowRoot.Visibility = Visibility.Collapsed;
                BookmarkCommentWindowRoot.Visibility = Visibility.Collapsed;
                SegCommShowAllWinRoot.Visibility = Visibility.Collapsed;
                YouTubeChapterImportInputboxRoot.Visibility = Visibility.Collapsed;
                YouTubeChapterExportWinRoot.Visibility = Visibility.Collapsed;
            }
            else
            {
                VisibilityVideoCenterBottomRoot.Visibility = Visibility.Visible;    
            }

            bbBorder.Visibility = Visibility.Visible;
            Keyboard.Focus(focusBox);
        }

        private void VideoScreenCenterBottomVoidCollapse(Border bbBorder)
        {
            VisibilityVideoCenterBottomRoot.Visibility = Visibility.Collapsed;
            bbBorder.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Same one-at-a-time rule as VideoScreenCenterBottomVoidVisible, applied to the
        /// right-centre host and its child windows.
        /// </summary>
        private void VideoScreenRightCenterVoid(Border bbBorder, IInputElement focusBox)
        {
            if (VisibilityVideoRightCenterRoot.Visibility == Visibility.Visible)
            {
                SegmentCommentWindowRoot.Visibility = Visibility.Collapsed;
                SegmentThumbnailSetWindow.Visibility = Visibility.Collapsed;
                SegmentModifyInBulkWindowRoot.Visibility = Visibility.Collapsed;
                SegmentToYourChoiceRoot.Visibility = Visibility.Collapsed;
                SegCheckByCommentWinRoot.Visibility = Visibility.Collapsed;
                SegmentListCheckAllByRangeWindowRoot.Visibility = Visibility.Collapsed;
                SegmentByRangeWithTextWinRoot.Visibility = Visibility.Collapsed;
                SegCommRandomWinRoot.Visibility = Visibility.Collapsed;
                FileListCheckByExtWinRoot.Visibility = Visibility.Collapsed;
            }else
            {
                VisibilityVideoRightCenterRoot.Visibility = Visibility.Visible;
            }

            bbBorder.Visibility = Visibility.Visible;
            Keyboard.Focus(focusBox);
        }

        /// <summary>
        /// Opens bbBorder in the centre host over the video. Video, controls, the invalid-file text
        /// and the music image are hidden first. The flags set here let CenterRootGridVoidCollapsed
        /// restore them.
        /// </summary>
        private void CenterRootGridVoidVisible(Border bbBorder)
        {
            if (!string.IsNullOrWhiteSpace(pathOfOpenedFile))
            {
                // The video is hidden only when a file is open and playable, or flagged as too
                // short to seek. A pause made here is recorded in PlayCheckForOpenCenterWindows.
                if (mmkk.IsSeekable || IfOpenedDurTooSmall == "yy")
                {
                    vlcVieww.Visibility = Visibility.Hidden;

                    if (mmkk.IsPlaying)
                    {
                        PlayCheckForOpenCenterWindows = "yy";
                        mmkk.Pause();
                    }
                }
            }

            ButtonMediaScreenClick.Visibility = Visibility.Collapsed;
            VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Collapsed;
            if (OpenedFileIsInvalidTextGrid.Visibility == Visibility.Visible)
            {
                OpenedFileIsInvalidTextGrid.Visibility = Visibility.Collapsed;
                MainScreenManualTextBlock.Visibility = Visibility.Collapsed;
            }
            // The music image is Hidden and flagged, so that closing the centre host shows it
            // again only when it was visible before.
            if (ImageMusicGrid.Visibility == Visibility.Visible)
            {
                IfAudioPlayingWhenCenterWindowOpened = "yy";
                ImageMusicGrid.Visibility = Visibility.Hidden;
            }

            // When the host is already open, the other centre windows are collapsed so the new
            // bbBorder replaces them.
            if (VisibilityCenterRootGrid.Visibility == Visibility.Visible)
            {
                VisiCenterWindowsCollapse();
            }
            else
            {
                VisibilityCenterRootGrid.Visibility = Visibility.Visible;
            }
            bbBorder.Visibility = Visibility.Visible;
        }

        private void VisiCenterWindowsCollapse()
        {
            OpenURLWindowRoot.Visibility = Visibility.Collapsed;
            KeyFrameCutWindowRoot.Visibility = Visibility.Collapsed;
            SRTSubtitleWindowA.Visibility = Visibility.Collapsed;
            CutByFileSizeWindowRoot.Visibility = Visibility.Collapsed;
            ConcatRepeatedlyFileWindowRoot.Visibility = Visibility.Collapsed;
            MergeImageWindowRoot.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Closes the centre host and restores the main area. It shows the video if a playable file
        /// is open, otherwise the invalid-file text if opening failed, otherwise the manual.
        /// </summary>
        private void CenterRootGridVoidCollapsed()
        {
            VisibilityCenterRootGrid.Visibility = Visibility.Collapsed;
            if (!string.IsNullOrWhiteSpace(pathOfOpenedFile) && (mmkk.IsSeekable || IfOpenedDurTooSmall == "yy"))
            {
                vlcVieww.Visibility = Visibility.Visible;
            }
            else if (!string.IsNullOrWhiteSpace(IfFileOpeningWasFailed))
            {
                OpenedFileIsInvalidTextGrid.Visibility = Visibility.Visible;
                MainScreenManualTextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                vooo.MainManualVoidVisible();
            }

            // Clears the pause marker; nothing in this method resumes playback.
            PlayCheckForOpenCenterWindows = "";
            ButtonMediaScreenClick.Visibility = Visibility.Visible;

            VideoScreen_BottomButtons_UpperPanel_Root.Visibility = Visibility.Visible;
            if (IfAudioPlayingWhenCenterWindowOpened == "yy")
            {
                IfAudioPlayingWhenCenterWindowOpened = "";
                ImageMusicGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Creates the progress dialog only when none exists, so repeated calls reuse the open one.
        /// ProgressIfCanceledProbe is cleared each call, so an earlier cancel does not carry over.
        /// </summary>
        public async Task ProgressDialogForOpenFilesVoidOpen(string ssText)
        {
            vooo.VlcVisibleNo();
            vooo.ProgressIfCanceledProbe = "";

            if (vooo.progressDialogController == null)
            {
                // The dialog is shown as not cancelable. Cancel is then enabled and the Canceled
                // handler attached after the controller exists.
                vooo.progressDialogController = await DialogManager.ShowProgressAsync(this , "" , ssText , isCancelable: false ,
                        settings: vooo.dialogSettingTextFont20);
                vooo.progressDialogController.SetCancelable(true);
                vooo.progressDialogController.Canceled += vooo.ProgressDialogCanceled_Probe;
                // Waits briefly after the dialog first appears, before the caller continues.
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Returns the list position of incIndex, or -1 if IndexOf does not find it. The temporary
        /// list is cleared afterwards, so each call refills it from scratch.
        /// </summary>
        public int FileIncrIndexGetBox(int incIndex) // FileBoxIncrIndex から取得
        {
            vooo.FileBoxIncrIndexToList();
            int index = vooo.FileBoxIncrIndexL.IndexOf(incIndex);
            vooo.FileBoxIncrIndexL.Clear();

            return index;
        }
    }

}
