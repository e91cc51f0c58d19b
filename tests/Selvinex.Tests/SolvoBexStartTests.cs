using System.Linq;
using System.Windows.Forms;
using Selvinex.GUI;
using SolvoBex;
using Xunit;

namespace Selvinex.Tests
{
    public class SolvoBexStartTests
    {
        [Fact]
        public void MainFormOpensWithItsCaptions()
        {
            using (var form = new MainForm())
            {
                form.Show();
                Application.DoEvents();

                var buttons = form.Controls.OfType<SelvinexButton>().ToDictionary(i => i.Name, i => i.Text);
                Assert.Equal("Load...", buttons["selvinexButtonLoad"]);
                Assert.Equal("Save...", buttons["selvinexButtonSave"]);
                Assert.Equal("Select all", buttons["selvinexButtonSelect"]);
                Assert.Equal("Profi...", buttons["selvinexButtonProfi"]);
                Assert.Equal("Module configuration files", form.Controls.OfType<SelvinexTop>().Single().Text);
                Assert.Equal("User", form.Controls.OfType<SelvinexLabel>().Single().Text);
                form.Close();
            }
        }
    }
}
