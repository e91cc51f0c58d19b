using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Selvinex.Common;
using Selvinex.GUI;
using SolvoBex;
using Xunit;
using static Selvinex.Tests.SolvoBexUser;

namespace Selvinex.Tests
{
    /// <summary>
    /// The jobs of SolvoBex's main window, run through its own buttons and dialogs.
    /// </summary>
    public class SolvoBexJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own window and folder.
        /// </summary>
        readonly SolvoBexUser user = new SolvoBexUser();

        public void Dispose()
        {
            user.Dispose();
        }

        [Fact]
        public void MainFormOpensWithItsCaptions()
        {
            Assert.Equal("Load...", user.Button("Load").Text);
            Assert.Equal("Select all", user.Button("Select").Text);
            Assert.Equal("Profi...", user.Button("Profi").Text);
            Assert.Equal("Module configuration files", user.Form.Controls.OfType<SelvinexTop>().Single().Text);
            Assert.Equal("User", user.Form.Controls.OfType<SelvinexLabel>().Single().Text);
        }

        [Fact]
        public void LoadListsTheParametersByGroupWithTheReasonOfInvalidOnes()
        {
            user.Click("Load", FileName(user.Module()));

            Assert.Equal(new[] { "Device", "Motor", "Gear", "Communication", "Ethernet" }, user.Groups);
            // Ratio1 is loaded as DISABLED, and that text is shown as its information.
            Assert.Equal("DISABLED", user.Item("Ratio1").Information);
            Assert.Equal("module-1", user.Item("HostName").Parameter.TextValue);
            // SerialDevice is in the file but not listed at the user level.
            Assert.DoesNotContain(user.Listed, i => i.Parameter.Descriptor.Nickname == "SerialDevice");
            // Profi is enabled only when the file has the flash block with the passwords.
            Assert.True(user.Button("Profi").Enabled);
            Assert.Empty(user.Messages);
        }

        [Fact]
        public void LoadAsksOnAWrongChecksumAndReportsAnUnreadableFile()
        {
            // An error of 1 makes the checksum one too high. Cancelling the question lists
            // nothing.
            string damaged = user.Write("damaged.cfg", true, 1, "0x7D88=12");
            user.Click("Load", FileName(damaged), Cancel);
            Assert.Equal("The checksum of the file " + damaged + " is wrong, the file may be damaged." + Environment.NewLine + "Load it anyway?", user.Messages.Last());
            Assert.Empty(user.Listed);

            // Answering Ok loads the file despite the wrong checksum.
            user.Click("Load", FileName(damaged), Ok);
            Assert.Equal("12", user.Item("Id").Parameter.TextValue);

            // A file whose only line is "0" cannot be loaded, even with a correct checksum.
            string unreadable = user.Write("unreadable.cfg", false, 0, "0");
            user.Click("Load", FileName(unreadable), Ok);
            Assert.Equal("The file " + unreadable + " could not be loaded.", user.Messages.Last());

            // Without the flash block there are no passwords to change the user level with.
            user.Click("Load", FileName(user.Write("plain.cfg", false, 0, "0x7D88=13 ; Id")));
            Assert.Equal("13", user.Item("Id").Parameter.TextValue);
            Assert.False(user.Button("Profi").Enabled);
        }

        [Fact]
        public void FilterShowsTheCheckedGroupsAndAccess()
        {
            user.Click("Load", FileName(user.Module()));

            user.Check("Motor", false);
            Assert.Equal(new[] { "Device", "Gear", "Communication", "Ethernet" }, user.Groups);
            // With every group unchecked nothing is listed, and checking all groups again brings
            // all five back.
            user.Check("FilterOptionAllGroups", false);
            Assert.Empty(user.Listed);
            user.Check("FilterOptionAllGroups", true);
            Assert.Equal(5, user.Groups.Length);

            user.Check("FilterOptionEditable", false);
            // With Editable unchecked, exactly these seven remain, in this order.
            Assert.Equal(new[] { "UnitSystem", "MaxCur", "Ratio0", "Ratio1", "InvertMotor", "MACAddr", "HostName" }, user.Listed.Select(i => i.Parameter.Descriptor.Nickname));
            user.Check("FilterOptionEditable", true);
            user.Check("FilterOptionNonEditable", false);
            // With NonEditable unchecked instead, only these two remain.
            Assert.Equal(new[] { "Communication", "Id" }, user.Listed.Select(i => i.Parameter.Descriptor.Nickname));
        }

        [Fact]
        public void SelectAllAndDeselectAllMarkEveryListedParameterForSaving()
        {
            user.Click("Load", FileName(user.Module()));

            user.Click("Select");
            Assert.All(user.Listed, i => Assert.True(i.Selected));
            // Save is enabled only while something is selected.
            Assert.True(user.Button("Save").Enabled);

            user.Click("Deselect");
            Assert.All(user.Listed, i => Assert.False(i.Selected));
            Assert.False(user.Button("Save").Enabled);
        }

        [Fact]
        public void EditChangesAValueAndRestoreBringsBackTheLoadedOne()
        {
            user.Click("Load", FileName(user.Module()));

            user.Focus("Id");
            user.Click("Edit");
            Assert.True(user.Editor.Visible);
            user.Editor.Text = "34";
            // Return commits the edit to the parameter.
            user.Press(user.Editor, Keys.Return);
            Assert.Equal("34", user.Item("Id").Parameter.TextValue);

            user.Click("Restore");
            Assert.Equal("12", user.Item("Id").Parameter.TextValue);
            // Once every value equals the loaded one, Restore disables itself.
            Assert.False(user.Button("Restore").Enabled);

            user.DoubleClickValue("Id");
            Assert.True(user.Editor.Visible);
            // Double clicking the value opens the editor holding the current value.
            Assert.Equal("12", user.Editor.Text);
        }

        [Fact]
        public void UserLevelNeedsThePasswordOfTheFlashBlock()
        {
            user.Click("Load", FileName(user.Module()));

            // "adv" is the advanced password of the flash block, so it is wrong for the profi
            // level.
            user.Click("Profi", Password("adv"), Ok);
            Assert.Equal("The password is wrong.", user.Messages.Last());
            Assert.Equal(ParameterItemType.Selectable, user.Item("HostName").Type);

            user.Click("Profi", Password("profi"));
            Assert.Equal(ParameterItemType.Editable, user.Item("HostName").Type);
            // At the profi level HostName becomes editable but MaxCur does not.
            Assert.Equal(ParameterItemType.Selectable, user.Item("MaxCur").Type);
            // Profi is disabled once that level is reached.
            Assert.False(user.Button("Profi").Enabled);

            user.Click("Root", Password("root"));
            Assert.Equal(ParameterItemType.Editable, user.Item("SerialDevice").Type);
        }

        [Fact]
        public void SaveWritesTheSelectedValidParametersInWritingOrderAndLoadsBackTheSame()
        {
            user.Click("Load", FileName(user.Module()));
            user.Click("Profi", Password("profi"));
            user.Click("Select");
            // Only valid parameters are saved, so the DISABLED Ratio1 is left out.
            var values = user.Listed.Where(i => i.Parameter.IsValid).ToDictionary(i => i.Parameter.Descriptor.Nickname, i => i.Parameter.TextValue);

            string saved = Path.Combine(user.Folder, "saved.cfg");
            user.Click("Save", FileName(saved), Ok);
            Assert.Equal("The file " + saved + " has been saved.", user.Messages.Last());

            // The password block of the profi user first, then the parameters in writing order.
            var codes = Bytes.Split(System.IO.File.ReadAllBytes(saved), new byte[] { 13, 10 }, false).Select(i => Encoding.ASCII.GetString(i)).Where(i => i.StartsWith("0x")).Select(i => i.Substring(2, 4));
            // Neither SerialDevice (7D73) nor the invalid Ratio1 (7D39) is written.
            Assert.Equal(new[] { "7DDA", "7D75", "7D38", "7D22", "7D76", "7DE1", "7DE2", "7D87", "7D88" }, codes);

            user.Click("Load", FileName(saved));
            // Loading the file back lists exactly the valid values that were saved.
            Assert.Equal(values, user.Listed.ToDictionary(i => i.Parameter.Descriptor.Nickname, i => i.Parameter.TextValue));
        }
    }
}
