/*
 * Runs the Windows Forms message loop on MainForm; an exception escaping startup or the loop is
 * shown through ShowOkError with the product name instead of ending unhandled.
 */
using System;
using System.Windows.Forms;
using Selvinex.Common;

namespace SolvoBex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
            }
            catch (Exception e)
            {
                Selvinex.GUI.SelvinexDialog.ShowOkError(e.Message, Application.ProductName);
            }
        }
    }
}
