// Replaces LibVLCSharp.WPF (VideoView): a small stand-in with only the members SelvaTro uses.
// The video is drawn into a native child window, over which WPF can't draw (airspace), so the
// view's Content is shown in a transparent window owned by the view's window and kept over it.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace LibVLCSharp.WPF
{
    /// <summary>
    /// Shows the MediaPlayer's video and, above it, its Content.
    /// </summary>
    public class VideoView : ContentControl
    {
        readonly VideoHost host = new VideoHost();
        Window? owner, overlay;
        bool ownerClosing;

        static VideoView()
        {
            // No theme template: the host is the only visual child, the Content lives in the overlay.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VideoView), new FrameworkPropertyMetadata(typeof(VideoView)));
        }

        public VideoView()
        {
            AddVisualChild(host);
            Loaded += (s, e) => OverlayOpenVoid();
            LayoutUpdated += (s, e) => OverlayPlaceVoid();
            IsVisibleChanged += (s, e) => OverlayPlaceVoid();
        }

        public LibVLCSharp.Shared.MediaPlayer? MediaPlayer
        {
            get => host.MediaPlayer;
            set => host.MediaPlayer = value;
        }

        protected override int VisualChildrenCount => 1;
        protected override Visual GetVisualChild(int index) => host;

        // The Content becomes the overlay's child, not this view's logical child.
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (overlay != null) overlay.Content = newContent;
        }

        protected override IEnumerator LogicalChildren => Array.Empty<object>().GetEnumerator();

        void OverlayOpenVoid()
        {
            Window? own = Window.GetWindow(this);
            if (overlay != null || Content == null || own == null) return;
            owner = own;
            overlay = new Window
            {
                Owner = own, Content = Content, AllowsTransparency = true, WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize, ShowInTaskbar = false, ShowActivated = false, Background = Brushes.Transparent
            };
            overlay.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
            // Keys pressed while the overlay has focus do what they do in the owner.
            foreach (InputBinding ib in own.InputBindings)
                if (ib.Command != null) overlay.InputBindings.Add(new InputBinding(ib.Command, ib.Gesture));
            overlay.CommandBindings.AddRange(own.CommandBindings);
            own.LocationChanged += (s, e) => OverlayPlaceVoid();
            own.SizeChanged += (s, e) => OverlayPlaceVoid();
            own.StateChanged += (s, e) => OverlayPlaceVoid();
            // The overlay closes with the owner; closing it alone (Alt+F4 over the video) closes the owner.
            own.Closing += (s, e) => ownerClosing = !e.Cancel;
            own.Closed += (s, e) => overlay?.Close();
            overlay.Closing += (s, e) =>
            {
                if (ownerClosing) return;
                e.Cancel = true;
                Dispatcher.BeginInvoke(new Action(own.Close));
            };
            overlay.Closed += (s, e) => overlay = null;
            OverlayPlaceVoid();
        }

        void OverlayPlaceVoid()
        {
            if (overlay == null || owner == null || ownerClosing) return;
            PresentationSource? source = PresentationSource.FromVisual(this);
            if (!IsVisible || source == null || owner.WindowState == WindowState.Minimized || ActualWidth <= 0 || ActualHeight <= 0)
            {
                overlay.Hide();
                return;
            }
            Point p = source.CompositionTarget.TransformFromDevice.Transform(PointToScreen(new Point()));
            overlay.Left = p.X; overlay.Top = p.Y;
            overlay.Width = ActualWidth; overlay.Height = ActualHeight;
            if (!overlay.IsVisible) overlay.Show();
        }

        /// <summary>
        /// Hosts a native child window and hands its handle to the MediaPlayer, so libvlc draws the
        /// video into it.
        /// </summary>
        class VideoHost : HwndHost
        {
            LibVLCSharp.Shared.MediaPlayer? mediaPlayer;
            IntPtr childHwnd;

            public LibVLCSharp.Shared.MediaPlayer? MediaPlayer
            {
                get => mediaPlayer;
                set
                {
                    if (ReferenceEquals(mediaPlayer, value)) return;
                    if (mediaPlayer != null) mediaPlayer.Hwnd = IntPtr.Zero;
                    mediaPlayer = value;
                    if (mediaPlayer != null && childHwnd != IntPtr.Zero) mediaPlayer.Hwnd = childHwnd;
                }
            }

            const int WS_CHILD = 0x40000000, WS_VISIBLE = 0x10000000, WS_CLIPSIBLINGS = 0x04000000, WS_CLIPCHILDREN = 0x02000000, SS_BLACKRECT = 0x4;

            protected override HandleRef BuildWindowCore(HandleRef hwndParent)
            {
                childHwnd = CreateWindowEx(0, "static", "", WS_CHILD | WS_VISIBLE | WS_CLIPSIBLINGS | WS_CLIPCHILDREN | SS_BLACKRECT,
                    0, 0, 0, 0, hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                if (mediaPlayer != null) mediaPlayer.Hwnd = childHwnd;
                return new HandleRef(this, childHwnd);
            }

            protected override void DestroyWindowCore(HandleRef hwnd)
            {
                if (mediaPlayer != null) mediaPlayer.Hwnd = IntPtr.Zero;
                DestroyWindow(hwnd.Handle);
                childHwnd = IntPtr.Zero;
            }

            [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
                int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

            [DllImport("user32.dll")]
            static extern bool DestroyWindow(IntPtr hwnd);
        }
    }
}
