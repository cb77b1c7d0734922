// Replaces LibVLCSharp.WPF (VideoView): a small stand-in with only the members SelvaTro uses.
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace LibVLCSharp.WPF
{
    /// <summary>
    /// Hosts a native child window and hands its handle to the MediaPlayer, so libvlc draws the
    /// video into it.
    /// </summary>
    public class VideoView : HwndHost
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
