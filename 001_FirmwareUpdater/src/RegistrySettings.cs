/*
 * Stores the main window's position and zoom, the chosen communication port and two folders as
 * strings through the AppSettings indexer, under a key in the current user's registry. Each getter
 * falls back to a default when its entry is missing or unusable. Load needs the main window to
 * exist as a ZoomWindow: it reads the registry, fits the saved zoom to what the screens can show
 * and then places the window. Save copies the window's current state into the properties before
 * writing.
 */
using Microsoft.Win32;
using Selvinex.Common;
using Selvinex.WPF;
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace FirmwareUpdater
{
    class RegistrySettings : AppSettings
    {
        const string MAIN_WINDOW_LEFT          = "MainWindowLeft";
        const string MAIN_WINDOW_TOP           = "MainWindowTop";
        const string USER_INTERFACE_ZOOM       = "UserInterfaceZoom";        
        const string COMMUNICATION_PORT        = "CommunicationPort";
        const string FIRMWARE_FOLDER           = "FirmwareFolder";
        const string CONFIGURATION_FOLDER      = "ConfigurationFolder";

        public double MainWindowLeft 
        {
            get 
            {
                double value;
                // A missing or unparsable entry yields the window's current normal left edge, so
                // this getter needs Application.Current.MainWindow. TryParse and ToString both use
                // the current culture, so a value reads back only under the same culture.
                if (this[MAIN_WINDOW_LEFT] == null || !Double.TryParse(this[MAIN_WINDOW_LEFT], out value))
                    value = Application.Current.MainWindow.RestoreBounds.Left;
                return value;
            }
            set { this[MAIN_WINDOW_LEFT] = value.ToString(); }
        }

        public double MainWindowTop 
        {
            get 
            {
                double value;
                if (this[MAIN_WINDOW_TOP] == null || !Double.TryParse(this[MAIN_WINDOW_TOP], out value))
                    value = Application.Current.MainWindow.RestoreBounds.Top;
                return value;
            }
            set { this[MAIN_WINDOW_TOP] = value.ToString(); }
        }

        public double UserInterfaceZoom 
        {
            get
            {
                double value;
                if (this[USER_INTERFACE_ZOOM] == null || !Double.TryParse(this[USER_INTERFACE_ZOOM], out value))
                    value = ZoomWindow.DEFAULT_ZOOM;
                return value;
            }
            set { this[USER_INTERFACE_ZOOM] = value.ToString(); }
        }

        public string CommunicationPort
        {
            get 
            {
                // A blank entry comes back as an empty string rather than null, so callers can use
                // string methods such as StartsWith on the result.
                if (!string.IsNullOrWhiteSpace(this[COMMUNICATION_PORT]))
                    return this[COMMUNICATION_PORT];
                else
                    return string.Empty;
            }
            set { this[COMMUNICATION_PORT] = value; }
        }

        public string FirmwareFolder 
        {
            get
            {
                // A stored folder is used only while it still exists; otherwise the folder of the
                // executing assembly is returned.
                if (!string.IsNullOrWhiteSpace(this[FIRMWARE_FOLDER]) && Directory.Exists(this[FIRMWARE_FOLDER]))
                    return this[FIRMWARE_FOLDER];
                else
                    return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            set { this[FIRMWARE_FOLDER] = value; }
        }

        public string ConfigurationFolder 
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this[CONFIGURATION_FOLDER]) && Directory.Exists(this[CONFIGURATION_FOLDER]))
                    return this[CONFIGURATION_FOLDER];
                else
                    return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            set { this[CONFIGURATION_FOLDER] = value; }
        }

        public RegistrySettings() : base() { }

        public void Load()
        {
            LoadFromRegistry(Registry.CurrentUser.OpenSubKey(Utils.GetSelvinexRegistry()));

            ZoomWindow window = Application.Current.MainWindow as ZoomWindow;

            var contentSize = window.GetClientAreaSize();
            var contentGap = window.GetClientAreaGap();

            // Without a measurable client area the upper limit stays at the default, so the zoom
            // is held to the default.
            double zoomMax = ZoomWindow.DEFAULT_ZOOM;
            if (contentSize.Width > 0 && contentSize.Height > 0)
            {
                // This finds the largest zoom that fits. Width uses the whole virtual screen;
                // height swaps the primary screen's height for its work area. Example: a width of
                // 1920 with 16 of gaps over content 800 gives 2.38. With hZoom 2.1, the smaller
                // value, 2.1, is kept.
                var wZoom = (SystemParameters.VirtualScreenWidth - contentGap.Left - contentGap.Right) / contentSize.Width;
                var hZoom = (SystemParameters.VirtualScreenHeight - SystemParameters.PrimaryScreenHeight +
                    SystemParameters.WorkArea.Height - contentGap.Top - contentGap.Bottom) / contentSize.Height;
                // The zoom is floored to one decimal and never set below the default.
                zoomMax = Math.Max(Math.Floor(Math.Min(wZoom, hZoom) * 10) / 10, ZoomWindow.DEFAULT_ZOOM);
            }
            var zoom = Utils.AdjustToRange(UserInterfaceZoom, ZoomWindow.DEFAULT_ZOOM, zoomMax);

            // The outer size at that zoom is the scaled content plus the unscaled frame gaps,
            // placed at the saved corner.
            var bounds = new Rect(new Point(MainWindowLeft, MainWindowTop), new Size(contentSize.Width * zoom + contentGap.Left + contentGap.Right, contentSize.Height * zoom + contentGap.Top + contentGap.Bottom));
            var desktopArea = ScreenInfo.GetDesktopArea();            

            // The saved position is kept only when the whole rectangle lies on the desktop.
            // Otherwise the window moves to the top-left corner of the screen found at the saved
            // point.
            window.Left = desktopArea.Contains(bounds) ? bounds.Left : ScreenInfo.FromPoint(MainWindowLeft, MainWindowTop).Bounds.Left;
            window.Top = desktopArea.Contains(bounds) ? bounds.Top : ScreenInfo.FromPoint(MainWindowLeft, MainWindowTop).Bounds.Top;
            window.ContentZoom = zoom;
        }

        public void Save()
        {
            ZoomWindow window = Application.Current.MainWindow as ZoomWindow;

            // RestoreBounds keeps the normal position even while the window is maximized or
            // minimized.
            MainWindowLeft = window.RestoreBounds.Left;
            MainWindowTop = window.RestoreBounds.Top;
            UserInterfaceZoom = window.ContentZoom;

            SaveToRegistry(Registry.CurrentUser.CreateSubKey(Utils.GetSelvinexRegistry()));
        }
    }
}
