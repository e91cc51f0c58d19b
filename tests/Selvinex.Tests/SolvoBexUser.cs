using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.GUI;
using Selvinex.SMP;
using SolvoBex;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// Works SolvoBex's main window as a user does: clicks its buttons, answers the dialogs it opens in turn
    /// and reads what it lists. Also writes the module configuration files the tests load.
    /// </summary>
    sealed class SolvoBexUser : IDisposable
    {
        public readonly MainForm Form = new MainForm();
        public readonly List<string> Messages = new List<string>();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "SolvoBexTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Answers are used in the order the dialogs appear.
        /// </summary>
        readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        /// <summary>
        /// The timer keeps ticking while a dialog stays open, so each dialog is answered only once.
        /// </summary>
        readonly HashSet<Form> answered = new HashSet<Form>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread inside any message loop, including a modal
        /// dialog's, so it can answer dialogs while the click that opened them is still running.
        /// </summary>
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };

        public SolvoBexUser()
        {
            Directory.CreateDirectory(Folder);
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(i => i != Form && i.Visible && !answered.Contains(i));
                if (dialog == null) return;
                answered.Add(dialog);
                // The text of a SelvinexDialog is recorded before it is answered, so tests can
                // check messages.
                if (dialog is SelvinexDialog) Messages.Add(Get<string>(dialog, "text"));
                if (answers.Count > 0) answers.Dequeue()(dialog);
                else { Messages.Add("unexpected dialog"); dialog.DialogResult = DialogResult.Cancel; }
            };
            timer.Start();
            Form.Show();
            // Lets the window handle its first messages before a test touches it.
            Application.DoEvents();
        }

        public void Dispose()
        {
            timer.Dispose();
            Form.Close();
            Form.Dispose();
            Directory.Delete(Folder, true);
        }

        public static T Get<T>(object owner, string field)
        {
            // Reads private fields by name, so renaming a field in SolvoBex breaks these tests.
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public SelvinexButton Button(string name)
        {
            return Form.Controls.OfType<SelvinexButton>().Single(i => i.Name == "selvinexButton" + name);
        }

        public ListView List { get { return Get<ListView>(Get<Control>(Form, "configurationView"), "list"); } }

        public TextBox Editor { get { return Get<TextBox>(Get<Control>(Form, "configurationView"), "text"); } }

        public ParameterItem[] Listed { get { return List.Items.Cast<ListViewItem>().Select(i => (ParameterItem)i.Tag).ToArray(); } }

        /// <summary>
        /// Groups with no listed items are left out.
        /// </summary>
        public string[] Groups { get { return List.Groups.Cast<ListViewGroup>().Where(i => i.Items.Count > 0).Select(i => i.Header).ToArray(); } }

        public ParameterItem Item(string nickname)
        {
            return Listed.Single(i => i.Parameter.Descriptor.Nickname == nickname);
        }

        /// <summary>Clicks a button and answers the dialogs it opens in turn.</summary>
        public void Click(string button, params Action<Form>[] dialogs)
        {
            // Answers are queued before the click, because a modal dialog blocks PerformClick
            // until it is answered.
            Array.ForEach(dialogs, answers.Enqueue);
            Button(button).PerformClick();
            Pump();
            // A leftover answer means the click opened fewer dialogs than expected.
            Assert.Empty(answers);
        }

        /// <summary>Checks or unchecks an option of the filter.</summary>
        public void Check(string option, bool state)
        {
            Get<ListView>(Get<Control>(Form, "filterView"), "list").Items.Cast<ListViewItem>().Single(i => ((OptionItem)i.Tag).Name.ToString() == option).Checked = state;
            Pump();
        }

        /// <summary>Focuses a listed parameter.</summary>
        public void Focus(string nickname)
        {
            ListViewItem item = List.Items.Cast<ListViewItem>().Single(i => ((ParameterItem)i.Tag).Parameter.Descriptor.Nickname == nickname);
            item.Focused = true;
            item.Selected = true;
            Pump();
        }

        /// <summary>Double clicks the value of a listed parameter.</summary>
        public void DoubleClickValue(string nickname)
        {
            Focus(nickname);
            ListViewItem item = List.FocusedItem;
            // Puts the cursor 5 pixels into the third column of the item before the message is
            // sent.
            Cursor.Position = List.PointToScreen(new System.Drawing.Point(List.Columns[0].Width + List.Columns[1].Width + 5, item.Bounds.Top + 5));
            Pump();
            Message message = Message.Create(List.Handle, 515, IntPtr.Zero, IntPtr.Zero);
            // The protected WndProc is called by reflection, as if the message came from the
            // system.
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(List, new object[] { message });
            Pump();
        }

        /// <summary>Presses a key in a control.</summary>
        public void Press(Control control, Keys key)
        {
            // OnKeyDown is protected, so it is called by reflection.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
            Pump();
        }

        public void Pump()
        {
            // About 100 ms of pumping gives the 20 ms timer several ticks to answer dialogs.
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void Ok(Form dialog)
        {
            dialog.DialogResult = DialogResult.OK;
        }

        public static void Cancel(Form dialog)
        {
            dialog.DialogResult = DialogResult.Cancel;
        }

        /// <summary>Answers a file dialog (Mono's) with a file path.</summary>
        public static Action<Form> FileName(string path)
        {
            return dialog =>
            {
                var controls = new List<Control> { dialog };
                // The list grows while it is walked, so it ends up holding every nested control.
                for (int i = 0; i < controls.Count; i++) controls.AddRange(controls[i].Controls.Cast<Control>());
                // The path goes into the first editable combo box, and the accept button then
                // confirms it.
                controls.OfType<ComboBox>().First(i => i.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            };
        }

        public static Action<Form> Password(string password)
        {
            return dialog =>
            {
                Get<TextBox>(dialog, "text").Text = password;
                dialog.DialogResult = DialogResult.OK;
            };
        }

        /// <summary>
        /// Writes a module configuration file as a module gives it: the header, optionally the flash block with the
        /// passwords "profi", "adv" and "root", and the parameter lines; the checksum is off by <paramref name="error"/>.
        /// </summary>
        public string Write(string name, bool flash, uint error, params string[] lines)
        {
            // After the header, the body always begins with CRLF.
            var data = new List<byte> { 13, 10 };
            if (flash)
            {
                var settings = new SixSettings(new byte[214], 0) { PasswordProfi = "profi", PasswordAdvanced = "adv", PasswordRoot = "root" };
                // 0xD6 equals 214, the size of the settings data written next.
                data.Add(0xD6);
                data.AddRange(Get<byte[]>(settings, "data"));
                data.AddRange(new byte[] { 13, 10 });
            }
            data.AddRange(Encoding.ASCII.GetBytes(string.Concat(lines.Select(i => i + "\r\n"))));
            var header = new ModuleConfigurationFileHeader { FileType = ModuleConfigurationFileType.GetConfig, FormatVersion = 100, SoftwareVersion = 310, HardwareVersion = 120 };
            // The checksum is the byte sum of everything after the header, plus error. An error of
            // 1 makes it one too high.
            header.Checksum = (uint)data.Sum(i => i) + error;
            string path = Path.Combine(Folder, name);
            // The header structure's bytes come first, followed by the body.
            System.IO.File.WriteAllBytes(path, Bytes.Combine(Bytes.FromStructure(header), data.ToArray()));
            return path;
        }

        /// <summary>Writes the file of a small module (with the flash block).</summary>
        public string Module()
        {
            return Write("module.cfg", true, 0,
                "0x7D73=12345678 ; SerialDevice",
                "0x7D75=0 ; UnitSystem",
                "0x7D22=2.5 ; MaxCur",
                "0x7D76=true ; InvertMotor",
                "0x7D38=100 ; Ratio0",
                "0x7D39=DISABLED ; Ratio1",
                "0x7D87=2 ; Communication",
                "0x7D88=12 ; Id",
                "0x7DE1=0x1122334455660000 ; MACAddr",
                "0x7DE2=module-1 ; HostName");
        }
    }
}
