/*
 * Represents one cut segment of a source media file as a bindable view model: its path, a cut
 * range inside the file's duration, marker positions for display, a thumbnail and per-segment
 * button state. CutFrom and CutTo clamp incoming values, recompute CutDuration and the markers,
 * and report the old and new values to the host window unless the host signals undo, redo or
 * duplication. Thumbnails come from running ffmpeg and decoding the single JPEG frame it writes to
 * standard output. Instances compare by natural string order of either the comment or the path, as
 * the host chooses. Setters that consult host need the window constructor; the parameterless one
 * leaves host null.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Visibility = System.Windows.Visibility;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Xceed.Wpf.Toolkit;
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Forms;


namespace SelvaTro
{
    internal sealed class ProjectSettings : ViewModelBase, IComparable
    {
        private readonly MainWindow host;

        public ProjectSettings()
        {

        }

        public ProjectSettings(MainWindow window)
        {
            host = window;
        }
        /// <summary>
        /// Each read builds a new RelayCommand that casts the host's DataContext to MainWindowVM,
        /// so that must be the DataContext when the command runs.
        /// </summary>
        public RelayCommand DeleteThisSegment => new (() => ((MainWindowVM)host.DataContext).DeleteSegment(this));

        /// <summary>
        /// Passes this instance and SegmentIndexLeft minus one, e.g. 2 when SegmentIndexLeft is 3.
        /// </summary>
        public RelayCommand DuplicateThisSegment => new(() => ((MainWindowVM)host.DataContext).DuplicateSegmentCommand(this, (SegmentIndexLeft - 1)));

        /// <summary>
        /// Forwards a change to the host tagged "Segment" with SegmentIndexLeft minus one and
        /// SegIndexIncP; while the host's undo or redo flag is "yy" nothing is forwarded, so values
        /// applied during those operations are not reported again.
        /// </summary>
        private void OnPropertyChanged(object sender, string propertyName, object before, object after)
        {
            if(host.UndoIsRunning == "yy" || host.RedoIsRunning == "yy") { return; }

            host.PropertyChangedVoid(sender, propertyName, before, after, "Segment", SegmentIndexLeft - 1, SegIndexIncP);
        }

        private int _segIndexIncP;
        public int SegIndexIncP
        {
            get => _segIndexIncP;
            set { Set(() => SegIndexIncP, ref _segIndexIncP, value); }
        }

        private string _segTimeCreated = "";
        public string SegTimeCreated
        {
            get => _segTimeCreated;
            set { Set(() => SegTimeCreated, ref _segTimeCreated, value); }
        }


        private string _SourceFile;
        public string SourceFile
        {
            get => _SourceFile;
            // The file name is recomputed only when the path really changes, e.g. C:\v\a.mp4 gives
            // a.mp4.
            set { if (!Set(() => SourceFile, ref _SourceFile, value)) { return; } SourceNameOnly = Path.GetFileName(value); }
        }


        private string _OutputFile = "";
        public string OutputFile
        {
            get => _OutputFile;
            set => Set(() => OutputFile, ref _OutputFile, value);
        }

        private TimeSpan _CutFrom = TimeSpan.Zero;
        public TimeSpan CutFrom
        {
            get => _CutFrom;
            set
            {
                if (host.UndoIsRunningSegIndexIncCheck() == "yy") { return; }

                // Clamps to one second before MaxDuration, then to zero: with MaxDuration 60 s, 75
                // s becomes 59 s and -3 s becomes 0. With MaxDuration still zero, any non-negative
                // value becomes -1 s and then 0, so MaxDuration must be set first.
                if (value >= MaxDuration) { value = MaxDuration - TimeSpan.FromSeconds(1); }
                if (value < TimeSpan.Zero) { value = TimeSpan.Zero; }

                // The old value is kept for the change report; Set returns false for an unchanged
                // value, which skips everything below.
                var tempBefore = _CutFrom;
                if (!Set(() => CutFrom, ref _CutFrom, value)) { return; }
                // CutDuration is updated before the duplication check, so it stays current during
                // duplication too; it is negative when CutFrom is past CutTo.
                CutDuration = CutTo - CutFrom;
                if (host.IfSegmentDuplicateStarted == "yy") { return; }
                OnPropertyChanged(this, "CutFrom", tempBefore, value);
                // A start past the end collapses both markers onto the start, e.g. CutFrom 40 s
                // and CutTo 30 s give both markers 40000.
                if (_CutFrom > _CutTo)
                {
                    SegmentMarkerLeft = _CutFrom.TotalMilliseconds;
                    SegmentMarkerRight = _CutFrom.TotalMilliseconds;
                }
                else
                {
                    SegmentMarkerLeft = _CutFrom.TotalMilliseconds;
                    SegmentMarkerRight = _CutTo.TotalMilliseconds;
                }
                // Raising both names explicitly makes bound views re-read the markers even when
                // Set found no change.
                this.RaisePropertyChanged("SegmentMarkerLeft");
                this.RaisePropertyChanged("SegmentMarkerRight");

                // A thumbnail refresh runs only when the host's toggle is on, the host's
                // added-segment count is below its limit, and frame width, height and rate are
                // each below the host's thresholds; any failed check returns.
                if (host.ToggleSegmentThumbnailSet.IsOn == false) { return; }
                if (host.SegCountAddedTemp >= host.SettingThumbnailDisplaySegMax.Value) { return; }
                if (SegmentFrameWidth >= host.SettingThumbnailDisplayVideoWidth.Value) { return; }
                if (SegmentFrameHeight >= host.SettingThumbnailDisplayVideoHeight.Value) { return; }
                if (SegmentFrameRate >= host.SettingThumbnailDisplayFrameRate.Value) { return; }

                UpdateThumbnailBB();
            }
        }

        private TimeSpan _CutTo = TimeSpan.Zero;
        public TimeSpan CutTo
        {
            get => _CutTo;
            set
            {
                if (host.UndoIsRunningSegIndexIncCheck() == "yy") { return; }

                // Clamped to zero through MaxDuration inclusive, unlike CutFrom's one-second gap:
                // with MaxDuration 60 s, 90 s becomes 60 s.
                if (value < TimeSpan.Zero) { value = TimeSpan.Zero; }
                if (value > MaxDuration) { value = MaxDuration; }

                var tempBefore = _CutTo;
                if (!Set(() => CutTo, ref _CutTo, value)) { return; }
                CutDuration = CutTo - CutFrom;
                if (host.IfSegmentDuplicateStarted == "yy") { return; }
                OnPropertyChanged(this, "CutTo", tempBefore, value);
                
                // An end before the start collapses both markers onto the end, e.g. CutFrom 40 s
                // and CutTo 30 s give both 30000; this setter never refreshes the thumbnail.
                if (_CutFrom > _CutTo)
                {
                    SegmentMarkerLeft = _CutTo.TotalMilliseconds;
                    SegmentMarkerRight = _CutTo.TotalMilliseconds;
                }
                else
                {
                    SegmentMarkerLeft = _CutFrom.TotalMilliseconds;
                    SegmentMarkerRight = _CutTo.TotalMilliseconds;
                }
                this.RaisePropertyChanged("SegmentMarkerLeft");
                this.RaisePropertyChanged("SegmentMarkerRight");
            }
        }


        private TimeSpan _MaxDuration = TimeSpan.Zero;
        public TimeSpan MaxDuration
        {
            get => _MaxDuration;
            set
            {
                // Negative durations become zero. After a change it notifies CutTo and RightMarker
                // without re-clamping the stored cut points, and copies the duration in
                // milliseconds into DurationTotalSeconds, e.g. 90 s gives 90000.
                if (value < TimeSpan.Zero) { value = TimeSpan.Zero; }
                if (!Set(() => MaxDuration, ref _MaxDuration, value)) { return; }
                this.RaisePropertyChanged("CutTo");
                this.RaisePropertyChanged("RightMarker");
                DurationTotalSeconds = MaxDuration.TotalMilliseconds;
            }
        }


        private double _durationTotalSeconds;
        public double DurationTotalSeconds
        {
            get => _durationTotalSeconds;
            set => Set(() => DurationTotalSeconds, ref _durationTotalSeconds, value);
        }


        private TimeSpan _cutDuration = TimeSpan.Zero;
        public TimeSpan CutDuration
        {
            get => _cutDuration;
            set => Set(() => CutDuration, ref _cutDuration, value);
        }


        /// <summary>
        /// Computed on each read from the cut points in milliseconds with fixed Y values; within
        /// this class only RightMarker is notified, from MaxDuration's setter.
        /// </summary>
        public Point LeftMarker => new(_CutFrom.TotalMilliseconds, 4.0);
        public Point RightMarker => new(_CutTo.TotalMilliseconds, 4.01);


        /// <summary>
        /// Marker positions in milliseconds, written by the CutFrom and CutTo setters.
        /// </summary>
        private double _SegmentMarkerLeft;
        public double SegmentMarkerLeft
        {
            get => _SegmentMarkerLeft;
            set => Set(() => SegmentMarkerLeft, ref _SegmentMarkerLeft, value);
        }

        private double _SegmentMarkerRight;
        public double SegmentMarkerRight
        {
            get => _SegmentMarkerRight;
            set => Set(() => SegmentMarkerRight, ref _SegmentMarkerRight, value);
        }


        /// <summary>
        /// Windows shell comparison in natural order, so runs of digits compare by numeric value
        /// and "seg2" sorts before "seg10".
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int StrCmpLogicalW(string x, string y);
        /// <summary>
        /// The sort key is chosen on every call: comment text when the host's setting is "Comment",
        /// otherwise the source path. The argument is cast unchecked, so a different type throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var t1 = this;
            var t2 = (ProjectSettings)obj;

            if (host.WhereToSortForExplorerLike == "Comment")
            {
                return StrCmpLogicalW(t1.SegmentCommentString, t2.SegmentCommentString);
            }else
            {//Path
                return StrCmpLogicalW(t1.SourceFile, t2.SourceFile);
            }
        }


        private System.Windows.Media.ImageSource _thumbnail;
        public System.Windows.Media.ImageSource Thumbnail
        {
            get => _thumbnail;
            set => Set(() => Thumbnail, ref _thumbnail, value);
        }


        /// <summary>
        /// The setter is only a trigger: assigning "yy" starts a thumbnail refresh, nothing is
        /// stored, and the getter returns the initial empty string.
        /// </summary>
        private string _ThumbnailRefreshString = "";
        public string ThumbnailRefreshString
        {
            get => _ThumbnailRefreshString;
            set
            {
                if (value == "yy") { UpdateThumbnailBB(); return; }
            }
        }


        private async Task UpdateThumbnail_O()
        {
            Thumbnail = await FfmpegUtil.GetThumbnail(SourceFile, CutFrom);
        }

        /// <summary>
        /// Returns without work while the host reports a cut in progress, when the source is
        /// shorter than 5 s, or when the frame width or height is not positive.
        /// </summary>
        public async Task UpdateThumbnailBB()
        {
            if(host.CutStartedCommon == "yy") { return; }
            if(MaxDuration < TimeSpan.FromSeconds(5)) { return; }
            if(SegmentFrameWidth <= 0) { return; }
            if(SegmentFrameHeight <= 0) { return; }

            // Seeks to CutFrom in seconds, formatted with the invariant culture so the decimal
            // separator is a dot, reads one frame, scales it to 120 pixels wide keeping the aspect
            // ratio, and writes it as MJPEG to standard output, the "-" target.
            using var ffmpegProcess = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    Arguments = $" -hide_banner -loglevel panic -y -ss {CutFrom.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture)} -i \"{SourceFile}\" -t 1 -f mjpeg -vframes 1 -vf scale=120:-1 \"-\"",
                    FileName = FfmpegStatics.FfmpegPath,
                    CreateNoWindow = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                },
            };

            try
            {
				ffmpegProcess.EnableRaisingEvents = true;
				ffmpegProcess.Start();
                {
                    await using var memoryStream = new System.IO.MemoryStream();

                    // Reads standard output synchronously until ffmpeg closes it, then decodes the
                    // bytes; any failure in starting, copying or decoding is swallowed and leaves
                    // Thumbnail unchanged.
                    ffmpegProcess.StandardOutput.BaseStream.CopyTo(memoryStream);

                    Thumbnail = (System.Windows.Media.Imaging.BitmapSource)new ImageSourceConverter().ConvertFrom(memoryStream.ToArray());
                }
            }
            catch (Exception)
            {

            }

            // Waits at most one second for exit and kills the process if it is still running.
            if (!ffmpegProcess.WaitForExit(1000))
            {
                ffmpegProcess.Kill();
                ffmpegProcess.Dispose();
            }
        }


	    private string _sourceNameOnly;
        public string SourceNameOnly
        {
            get => _sourceNameOnly;
            set => Set(() => SourceNameOnly, ref _sourceNameOnly, value);
        }

		private string _SourceFileKind = "";
        public string SourceFileKind
        {
            get => _SourceFileKind;
            set => Set(() => SourceFileKind, ref _SourceFileKind, value);
        }

		private string _SourceCodecSh = "";
		public string SegmentCodecSh
        {
            get => _SourceCodecSh;
            set => Set(() => SegmentCodecSh, ref _SourceCodecSh, value);
        }


        private TimeSpan _SourceStartTimeP = TimeSpan.Zero;
        public TimeSpan SourceStartTimeP
        {
            get => _SourceStartTimeP;
            set => Set(() => SourceStartTimeP, ref _SourceStartTimeP, value);
        }


        /// <summary>
        /// This value minus one is the position passed to the host for change reports and
        /// duplication.
        /// </summary>
        private int _SegmentIndexLeft;
        public int SegmentIndexLeft
        {
            get => _SegmentIndexLeft;
            set => Set(() => SegmentIndexLeft, ref _SegmentIndexLeft, value);
        }

        private int _SegmentIndexRight;
        public int SegmentIndexRight
        {
            get => _SegmentIndexRight;
            set => Set(() => SegmentIndexRight, ref _SegmentIndexRight, value);
        }

        private int _SegmentIndexFree;
        public int SegmentIndexFree
        {
            get => _SegmentIndexFree;
            set => Set(() => SegmentIndexFree, ref _SegmentIndexFree, value);
        }


        private bool _SegmentCheckBoxBool = true;
        public bool SegmentCheckBoxBool
        {
            get => _SegmentCheckBoxBool;
            set
            {
				if(host.UndoIsRunningSegIndexIncCheck() == "yy") { return; }

				var tempBefore = _SegmentCheckBoxBool;
				if (!Set(() => SegmentCheckBoxBool, ref _SegmentCheckBoxBool, value)) { return; }

				// The background brush changes only on a real change: a hex-parsed brush when
				// checked, white when unchecked; the field's initial brush uses a different hex
				// value from the checked one.
				if (value)
				{
					SegmentCheckBoxBackgroundBrush = new BrushConverter().ConvertFromString("#FFFFE958") as SolidColorBrush;
				}
				else
				{
					SegmentCheckBoxBackgroundBrush = Brushes.White;
				}

				OnPropertyChanged(this, "SegmentCheckBoxBool", tempBefore, value);
			}
        }

        private Brush _SegmentCheckBoxBackgroundBrush = new BrushConverter().ConvertFromString("#FFFFDE58") as SolidColorBrush;
        public Brush SegmentCheckBoxBackgroundBrush
        {
            get => _SegmentCheckBoxBackgroundBrush;
            set => Set(() => SegmentCheckBoxBackgroundBrush, ref _SegmentCheckBoxBackgroundBrush, value);
        }


        private string _SegmentCommentString = "   Comment   ";
        public string SegmentCommentString
        {
            get => _SegmentCommentString;
            set
            {
				// The old value is captured before normalization. Null or empty becomes the "
				// Comment   " placeholder, so the field is never empty. During undo or redo the
				// text is stored but neither reported nor reflected in the button brush.
				var tempBefore = _SegmentCommentString;
				if (String.IsNullOrEmpty(value)) { value = "   Comment   "; }
                if (!Set(() => SegmentCommentString, ref _SegmentCommentString, value)) { return; }
                if (host.UndoIsRunning == "yy" || host.RedoIsRunning == "yy") { return; }

                OnPropertyChanged(this, "SegmentCommentString", tempBefore, value);

                // The placeholder and real text get different button brushes, so the button shows
                // whether a comment exists.
                if (value == "   Comment   ")
				{
                    SegmentCommentButtonBackgroundBrush = new BrushConverter().ConvertFromString("#FF4DBC1A") as SolidColorBrush;
                }
				else
				{
                    SegmentCommentButtonBackgroundBrush = new BrushConverter().ConvertFromString("#FF00a2e8") as SolidColorBrush;
				}
            }
		}

		private Brush _SegmentCommentButtonBackgroundBrush = new BrushConverter().ConvertFromString("#FF4DBC1A") as SolidColorBrush;
        public Brush SegmentCommentButtonBackgroundBrush
        {
            get => _SegmentCommentButtonBackgroundBrush;
            set => Set(() => SegmentCommentButtonBackgroundBrush, ref _SegmentCommentButtonBackgroundBrush, value);
        }




        /// <summary>
        /// Frame size and rate gate thumbnails: a non-positive width or height stops
        /// UpdateThumbnailBB, and values at or above the host's thresholds stop CutFrom's refresh.
        /// </summary>
        private int _SegmentFrameWidth;
        public int SegmentFrameWidth
        {
            get => _SegmentFrameWidth;
            set => Set(() => SegmentFrameWidth, ref _SegmentFrameWidth, value);
        }

        private int _SegmentFrameHeight;
        public int SegmentFrameHeight
        {
            get => _SegmentFrameHeight;
            set => Set(() => SegmentFrameHeight, ref _SegmentFrameHeight, value);
        }

        private int _SegmentFrameRate;
        public int SegmentFrameRate
        {
            get => _SegmentFrameRate;
            set => Set(() => SegmentFrameRate, ref _SegmentFrameRate, value);
        }



        private Visibility _VisibilityTextBlockSegmentSource = Visibility.Collapsed;
        public Visibility VisibilityTextBlockSegmentSource
        {
            get => _VisibilityTextBlockSegmentSource;
            set => Set(() => VisibilityTextBlockSegmentSource, ref _VisibilityTextBlockSegmentSource, value);
        }

    }
}
