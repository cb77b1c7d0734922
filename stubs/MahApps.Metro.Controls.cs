// Replaces MahApps.Metro.Controls (MetroWindow, ToggleSwitch): a small stand-in with only the
// members SelvaTro uses.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A Window whose title bar can be hidden and whose maximized size can take the whole monitor
    /// (covering the taskbar) or only its work area.
    /// </summary>
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty ShowTitleBarProperty = DependencyProperty.Register(
            nameof(ShowTitleBar), typeof(bool), typeof(MetroWindow), new PropertyMetadata(true, OnShowTitleBarChanged));

        public static readonly DependencyProperty IgnoreTaskbarOnMaximizeProperty = DependencyProperty.Register(
            nameof(IgnoreTaskbarOnMaximize), typeof(bool), typeof(MetroWindow), new PropertyMetadata(false));

        // The style to go back to when the title bar is shown again.
        WindowStyle styleWithTitleBar = WindowStyle.SingleBorderWindow;

        public bool ShowTitleBar
        {
            get => (bool)GetValue(ShowTitleBarProperty);
            set => SetValue(ShowTitleBarProperty, value);
        }

        public bool IgnoreTaskbarOnMaximize
        {
            get => (bool)GetValue(IgnoreTaskbarOnMaximizeProperty);
            set => SetValue(IgnoreTaskbarOnMaximizeProperty, value);
        }

        static void OnShowTitleBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var w = (MetroWindow)d;
            if ((bool)e.NewValue)
            {
                if (w.WindowStyle == WindowStyle.None) w.WindowStyle = w.styleWithTitleBar;
            }
            else if (w.WindowStyle != WindowStyle.None)
            {
                w.styleWithTitleBar = w.WindowStyle;
                w.WindowStyle = WindowStyle.None;
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            ((HwndSource)PresentationSource.FromVisual(this)).AddHook(WndProc);
        }

        const int WM_GETMINMAXINFO = 0x0024;

        // Sets the maximized position and size to the monitor (IgnoreTaskbarOnMaximize) or to its
        // work area; a window with a title bar already gets the work area from Windows.
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != WM_GETMINMAXINFO || (!IgnoreTaskbarOnMaximize && WindowStyle != WindowStyle.None))
            {
                return IntPtr.Zero;
            }
            var monitor = new MONITORINFO { cbSize = Marshal.SizeOf<MONITORINFO>() };
            if (!GetMonitorInfo(MonitorFromWindow(hwnd, 2), ref monitor))
            {
                return IntPtr.Zero;
            }
            RECT area = IgnoreTaskbarOnMaximize ? monitor.rcMonitor : monitor.rcWork;
            var mmi = Marshal.PtrToStructure<MINMAXINFO>(lParam);
            mmi.ptMaxPosition.X = area.Left - monitor.rcMonitor.Left;
            mmi.ptMaxPosition.Y = area.Top - monitor.rcMonitor.Top;
            mmi.ptMaxSize.X = area.Right - area.Left;
            mmi.ptMaxSize.Y = area.Bottom - area.Top;
            mmi.ptMaxTrackSize.X = Math.Max(mmi.ptMaxTrackSize.X, mmi.ptMaxSize.X);
            mmi.ptMaxTrackSize.Y = Math.Max(mmi.ptMaxTrackSize.Y, mmi.ptMaxSize.Y);
            Marshal.StructureToPtr(mmi, lParam, false);
            handled = true;
            return IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)] struct POINT { public int X, Y; }
        [StructLayout(LayoutKind.Sequential)] struct RECT { public int Left, Top, Right, Bottom; }
        [StructLayout(LayoutKind.Sequential)] struct MINMAXINFO { public POINT ptReserved, ptMaxSize, ptMaxPosition, ptMinTrackSize, ptMaxTrackSize; }
        [StructLayout(LayoutKind.Sequential)] struct MONITORINFO { public int cbSize; public RECT rcMonitor, rcWork; public int dwFlags; }

        [DllImport("user32.dll")] static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);
        [DllImport("user32.dll")] static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info);
    }

    /// <summary>
    /// An on/off switch: IsOn follows the check state (and the other way round), the content shows
    /// OnContent or OffContent unless a label was set as Content, and Toggled is raised whenever IsOn changes.
    /// </summary>
    public class ToggleSwitch : CheckBox
    {
        public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register(
            nameof(IsOn), typeof(bool), typeof(ToggleSwitch),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOnChanged));

        public static readonly DependencyProperty OnContentProperty = DependencyProperty.Register(
            nameof(OnContent), typeof(object), typeof(ToggleSwitch), new PropertyMetadata("On", OnStateContentChanged));

        public static readonly DependencyProperty OffContentProperty = DependencyProperty.Register(
            nameof(OffContent), typeof(object), typeof(ToggleSwitch), new PropertyMetadata("Off", OnStateContentChanged));

        public static readonly RoutedEvent ToggledEvent = EventManager.RegisterRoutedEvent(
            nameof(Toggled), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

        public ToggleSwitch()
        {
            Content = OffContent;
        }

        public bool IsOn
        {
            get => (bool)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }

        public object OnContent
        {
            get => GetValue(OnContentProperty);
            set => SetValue(OnContentProperty, value);
        }

        public object OffContent
        {
            get => GetValue(OffContentProperty);
            set => SetValue(OffContentProperty, value);
        }

        public event RoutedEventHandler Toggled
        {
            add => AddHandler(ToggledEvent, value);
            remove => RemoveHandler(ToggledEvent, value);
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsOn = true;
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            IsOn = false;
        }

        static void OnIsOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = (ToggleSwitch)d;
            t.IsChecked = (bool)e.NewValue;
            // A label set as Content stays; only the state texts are swapped.
            if (Equals(t.Content, t.OnContent) || Equals(t.Content, t.OffContent)) t.Content = t.IsOn ? t.OnContent : t.OffContent;
            t.RaiseEvent(new RoutedEventArgs(ToggledEvent, t));
        }

        static void OnStateContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = (ToggleSwitch)d;
            if (Equals(t.Content, e.OldValue) || Equals(t.Content, t.OnContent) || Equals(t.Content, t.OffContent)) t.Content = t.IsOn ? t.OnContent : t.OffContent;
        }
    }
}
