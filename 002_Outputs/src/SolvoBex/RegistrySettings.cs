/*
 * Persists the main window's maximized state and bounds, plus load and save paths, as strings
 * under a current-user registry key. Load must run once the main window is open, since it reads
 * and positions Application.OpenForms[0]; Save captures that window's state before writing the
 * key.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using Selvinex.Common;
using Selvinex.GUI;
using Selvinex.SMP;
using System.Windows.Forms;

namespace SolvoBex
{
    class RegistrySettings : AppSettings
    {
        const string MAIN_FORM_MAXIMIZED = "MainFormMaximized";
        const string MAIN_FORM_BOUNDS = "MainFormBounds";
        const string LOAD_PATH = "LoadPath";
        const string SAVE_PATH = "SavePath";

        public bool MainFormMaximized
        {
            get
            {
                bool maximized;
                // A missing or unparsable value reads as false.
                if (this[MAIN_FORM_MAXIMIZED] == null || !bool.TryParse(this[MAIN_FORM_MAXIMIZED], out maximized))
                    maximized = false;
                return maximized;
            }
            set { this[MAIN_FORM_MAXIMIZED] = value.ToString(); }
        }

        private Rectangle MainFormBounds
        {
            get
            {
                Rectangle bounds;
                // If the stored text can't be converted, the first open form's current bounds are
                // used, so Load leaves the window where it is.
                try { bounds = (Rectangle)new RectangleConverter().ConvertFromString(this[MAIN_FORM_BOUNDS]); }
                catch { bounds = Application.OpenForms[0].Bounds; }
                return bounds;
            }
            set { this[MAIN_FORM_BOUNDS] = new RectangleConverter().ConvertToString(value); }
        }

        public string LoadPath
        {
            get
            {
                // Missing or whitespace-only paths read as empty strings.
                if (!string.IsNullOrWhiteSpace(this[LOAD_PATH]))
                    return this[LOAD_PATH];
                return string.Empty;
            }
            set { this[LOAD_PATH] = value; }
        }

        public string SavePath
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this[SAVE_PATH]))
                    return this[SAVE_PATH];
                return string.Empty;
            }
            set { this[SAVE_PATH] = value; }
        }

        public void Load()
        {
            LoadFromRegistry(Registry.CurrentUser.OpenSubKey(Utils.GetSelvinexRegistry()));

            Rectangle bounds = MainFormBounds;
            // Fixed-size windows keep their current size; only the stored position is applied.
            if (Application.OpenForms[0].FormBorderStyle != FormBorderStyle.Sizable && Application.OpenForms[0].FormBorderStyle != FormBorderStyle.SizableToolWindow)
                bounds.Size = Application.OpenForms[0].Size;
            // The rectangle must lie entirely within the virtual screen, so bounds saved on a
            // monitor no longer attached are ignored.
            if (SystemInformation.VirtualScreen.Contains(bounds))
                Application.OpenForms[0].Bounds = bounds;

            // Maximizing after setting Bounds keeps the stored rectangle as the size to restore
            // to.
            if (MainFormMaximized)
                Application.OpenForms[0].WindowState = FormWindowState.Maximized;
        }

        public void Save()
        {
            MainFormMaximized = Application.OpenForms[0].WindowState == FormWindowState.Maximized;
            // When the window is maximized or minimized, RestoreBounds is saved, so the next Load
            // gets the normal-state rectangle.
            if (Application.OpenForms[0].WindowState != FormWindowState.Normal)
                MainFormBounds = Application.OpenForms[0].RestoreBounds;
            else
                MainFormBounds = Application.OpenForms[0].Bounds;

            SaveToRegistry(Registry.CurrentUser.CreateSubKey(Utils.GetSelvinexRegistry()));
        }
   }
}
