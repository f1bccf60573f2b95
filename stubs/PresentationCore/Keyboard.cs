/*
 * STAND-IN for WPF's keyboard state under Mono, which has no WPF: a WinForms control of the
 * plug-in asks whether the Ctrl or Alt keys are down. It asks the X server that DISPLAY names
 * (libX11) which keys are down now; a key it doesn't know, or no display, reads as up.
 */
using System;
using System.Runtime.InteropServices;

namespace System.Windows.Input
{
    public static class Keyboard
    {
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11")]
        private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        [DllImport("libX11")]
        private static extern int XQueryKeymap(IntPtr display, byte[] keys);

        private static IntPtr s_display;

        public static bool IsKeyDown(Key key)
        {
            int keysym;
            switch (key)
            {
                case Key.LeftCtrl: keysym = 0xffe3; break;
                case Key.RightCtrl: keysym = 0xffe4; break;
                case Key.LeftAlt: keysym = 0xffe9; break;
                case Key.RightAlt: keysym = 0xffea; break;
                default: return false;
            }
            if (s_display == IntPtr.Zero)
            {
                s_display = XOpenDisplay(null);
                if (s_display == IntPtr.Zero) { return false; }
            }
            byte[] keys = new byte[32];
            XQueryKeymap(s_display, keys);
            int keycode = XKeysymToKeycode(s_display, (IntPtr)keysym);
            return (keys[keycode / 8] & (1 << (keycode % 8))) != 0;
        }
    }
}
