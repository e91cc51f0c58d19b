/*
 * Starts the WPF application through App.Main and first hooks assembly resolution, so that
 * dependent DLLs that cannot be found on disk are loaded from resources embedded in this
 * executable. Any exception that escapes App.Main is shown in a message box. The box is titled
 * with the entry assembly's product name.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using System.IO;
using System.Reflection;

namespace FirmwareUpdater
{
    /// <summary>
    /// Application entry point.
    /// </summary>
    class Program
    {
        [STAThread]
        public static void Main()
        {
            // The resolver is registered before App.Main runs, so assembly loads triggered during
            // startup and later can already be served from the embedded resources.
            try
            {
                // NOTE:
                // Make sure dlls are loaded from main assembly resource.
                AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
                App.Main();
            }
            catch (Exception e) { MessageBox.Show(e.Message, GetProductName(), MessageBoxButton.OK, MessageBoxImage.Hand); }
        }

        static Assembly OnResolveAssembly(Object sender, ResolveEventArgs e)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(new AssemblyName(e.Name).Name + ".dll"))
            {
                if (stream != null)
                {
                    Byte[] data = new Byte[stream.Length];
                    stream.Read(data, 0, data.Length);
                    return Assembly.Load(data);
                }
                return null;
            }
        }

        static String GetExceptionSummary(Exception e)
        {
            List<String> summary = new List<String>();

            do
            {
                if (e.StackTrace != null) { summary.Insert(0, e.StackTrace); }
                summary.Insert(0, String.Format("{0}: {1}", e.GetType().FullName, e.Message));

                e = e.InnerException;
            }
            while (e != null);

            return String.Join("\n\n", summary);
        }

        static String GetProductName()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            Type type = typeof(AssemblyProductAttribute);
            // Without an AssemblyProductAttribute on the entry assembly, the message box title is
            // empty.
            return assembly.IsDefined(type, false) ? ((AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, type)).Product : String.Empty;
        }
    }
}
