using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Selvinex.GUI;
using Selvinex.Common;

namespace Selvinex.GUI
{
  internal class WizardForm : SelvinexForm
  {
    protected override void OnPaint(PaintEventArgs e)
    {
      int offset = 100;
      int width = 56;
      SelvinexColor laavenderColor = new SelvinexColor(SelvinexColorBrandDye.LayoutLavender, Enabled);
      using (SolidBrush laavenderBrush = new SolidBrush(laavenderColor.Color))
      {
        e.Graphics.FillRectangle(laavenderBrush, 0, offset, ClientRectangle.Width - 1, width);
        e.Graphics.FillRectangle(laavenderBrush, 0,
          ClientRectangle.Height - 1 - width, ClientRectangle.Width - 1, width);
      }
      SelvinexColor darkGrayColorColor = new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkGray, Enabled);
      using (Pen pen = new Pen(darkGrayColorColor.Color))
      {
        e.Graphics.DrawLine(pen, 0, offset + width, ClientRectangle.Width - 1, offset + width);
        e.Graphics.DrawLine(pen, 0,
          ClientRectangle.Height - 1 - width, ClientRectangle.Width - 1, ClientRectangle.Height - 1 - width);
      }
    }
  }
}
