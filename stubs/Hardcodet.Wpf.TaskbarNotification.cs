// Replaces Hardcodet.Wpf.TaskbarNotification (TaskbarIcon, PopupActivationMode): a small stand-in
// with only the members SelvaTro uses, handing on to System.Windows.Forms.NotifyIcon.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WinForms = System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>The mouse gesture on the tray icon that opens its context menu.</summary>
    public enum PopupActivationMode { DoubleClick }

    /// <summary>
    /// A notification-area icon with a tool tip, a WPF context menu opened by a left double-click, and
    /// TrayLeftMouseUp raised when the left button is released on it.
    /// </summary>
    public class TaskbarIcon : IDisposable
    {
        readonly WinForms.NotifyIcon notifyIcon = new WinForms.NotifyIcon();

        public event RoutedEventHandler? TrayLeftMouseUp;

        public PopupActivationMode MenuActivation { get; set; }

        public ContextMenu? ContextMenu { get; set; }

        public TaskbarIcon()
        {
            notifyIcon.MouseUp += (s, e) =>
            {
                if (e.Button == WinForms.MouseButtons.Left) TrayLeftMouseUp?.Invoke(this, new RoutedEventArgs());
            };
            notifyIcon.MouseDoubleClick += (s, e) =>
            {
                if (e.Button == WinForms.MouseButtons.Left) ShowMenu();
            };
        }

        /// <summary>Setting the icon shows it in the notification area.</summary>
        public System.Drawing.Icon? Icon
        {
            get => notifyIcon.Icon;
            set
            {
                notifyIcon.Icon = value;
                notifyIcon.Visible = value != null;
            }
        }

        public string ToolTipText
        {
            get => notifyIcon.Text;
            set => notifyIcon.Text = value;
        }

        // The menu opens at the mouse pointer.
        void ShowMenu()
        {
            if (ContextMenu == null) return;
            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
        }

        public void Dispose()
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }
    }
}
