/*
 * Lets WPF code find the monitor that holds a window or a point, or list every monitor, by
 * wrapping WinForms screens and exposing their bounds as WPF Rect values.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

namespace Selvinex.WPF
{
    internal class ScreenInfo
    {
        private System.Windows.Forms.Screen screen;

        private ScreenInfo(System.Windows.Forms.Screen screen)
        {
            this.screen = screen;
        }

        /// <summary>
        /// Builds a new Rect from the screen's integer pixel bounds on each read, with no
        /// conversion to WPF device-independent units.
        /// </summary>
        public Rect Bounds => new Rect(screen.Bounds.X, screen.Bounds.Y, screen.Bounds.Width, screen.Bounds.Height);

        public static ScreenInfo FromWindow(Window window)
        {
            return new ScreenInfo(System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle));
        }

        public static ScreenInfo FromPoint(double x, double y)
        {
            // Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
            return new ScreenInfo(System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)Math.Round(x), (int)Math.Round(y))));
        }

        public static ScreenInfo FromPoint(Point point)
        {
            return FromPoint(point.X, point.Y);
        }

        public static IEnumerable<ScreenInfo> GetAll()
        {
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                yield return new ScreenInfo(screen);
            }
        }

        public static Rect GetDesktopArea()
        {
            // Covers all monitors together, in WPF units, unlike the per-screen pixel Bounds.
            return new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
        }
    }
}
