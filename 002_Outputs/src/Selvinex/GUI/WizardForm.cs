/*
 * Paints the wizard background: two 56-pixel lavender bands, one starting 100 pixels from the top
 * and one along the bottom edge. Each band gets a dark-gray line on the edge facing the page
 * content, at y = 156 for the top band. Both colors come from SelvinexColor with the form's
 * Enabled state.
 */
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
      int bandHeight = 56;
      SelvinexColor lavenderColor = new SelvinexColor(SelvinexColorBrandDye.LayoutLavender, Enabled);
      using (SolidBrush lavenderBrush = new SolidBrush(lavenderColor.Color))
      {
        e.Graphics.FillRectangle(lavenderBrush, 0, offset, ClientRectangle.Width - 1, bandHeight);
        e.Graphics.FillRectangle(lavenderBrush, 0,
          ClientRectangle.Height - 1 - bandHeight, ClientRectangle.Width - 1, bandHeight);
      }
      SelvinexColor darkGrayColor = new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkGray, Enabled);
      using (Pen pen = new Pen(darkGrayColor.Color))
      {
        e.Graphics.DrawLine(pen, 0, offset + bandHeight, ClientRectangle.Width - 1, offset + bandHeight);
        e.Graphics.DrawLine(pen, 0,
          ClientRectangle.Height - 1 - bandHeight, ClientRectangle.Width - 1, ClientRectangle.Height - 1 - bandHeight);
      }
    }
  }
}
