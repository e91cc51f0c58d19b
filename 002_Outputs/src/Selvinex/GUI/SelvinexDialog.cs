/*
 * Shows a modal message box drawn with the application's own graphics, made of wrapped text, an
 * optional round icon and a row of localized buttons. Each private Create helper builds a button
 * set and calls the private constructor, which measures the text, sizes the client area, lays out
 * the buttons, and centres the form on a control or on the screen under the cursor. OnPaint then
 * draws the text and the icon, and Dispose releases the buttons. The Show wrappers create, show
 * modally and dispose in one step, while the public Create methods hand an undisposed dialog to
 * the caller, who must show and dispose it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Selvinex.Common;

namespace Selvinex.GUI
{
	internal class SelvinexDialog : SelvinexForm
	{
		/// <summary>
		/// Margin in pixels, used at the left, right and top, between the text and the buttons, and
		/// below the buttons.
		/// </summary>
		private const int INDENT = 12;

		/// <summary>
		/// Side length of the square that holds the round icon.
		/// </summary>
		private const int PICTURE = 48;

		private string text;

		private SelvinexDialogPicture picture;

		/// <summary>
		/// Owned by the dialog and disposed in Dispose. Layout uses buttons[0] for every button's
		/// width and height, so the array must not be empty.
		/// </summary>
		private SelvinexButton[] buttons;

		private SelvinexDialog(string text, string caption, Control control, byte defaultButton,
			SelvinexDialogPicture picture, SelvinexButton[] buttons)
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Text = caption;
			this.text = text;
			this.picture = picture;
			// The screen comes from the control when one is given, otherwise from the screen under
			// the mouse cursor.
			Rectangle bounds = ((control == null) ? Screen.FromPoint(Cursor.Position) : Screen.FromControl(control)).Bounds;
			// The first measurement wraps the text at 60% of the screen width, for example 1152
			// pixels on a 1920-pixel screen.
			Size size = TextRenderer.MeasureText(text, SelvinexGraphics.STANDARD_FONT, new Size((int)(bounds.Width * 0.6), int.MaxValue), TextFormatFlags.WordBreak);
			// Narrows over-wide text: while width over height (integer division) exceeds 20, the
			// text is measured again at 80% of the last width. For example, 900x15 gives 60, so it
			// is remeasured at 720. The Height > 0 test avoids dividing by zero.
			while (size.Height > 0 && size.Width / size.Height > 20)
			{
				Size previous = size;
				size = TextRenderer.MeasureText(text, SelvinexGraphics.STANDARD_FONT, new Size((int)(size.Width * 0.8), int.MaxValue), TextFormatFlags.WordBreak);
				// Stops when the text can wrap no narrower, such as a single long word, which
				// would otherwise loop forever.
				if (size.Width >= previous.Width)
				{
					break;
				}
			}
			// The 60 pixels are the icon column: a 48-pixel icon plus a 12-pixel gap. This matches
			// the text starting at 72 in OnPaint.
			size.Width += ((picture != SelvinexDialogPicture.None) ? 60 : 0) + INDENT * 2;
			// The height is the taller of the icon and the text plus one spare font line, plus the
			// button row and three margins: top, above the buttons and below them.
			size.Height = Math.Max(PICTURE, size.Height + SelvinexGraphics.FONT_HEIGHT) + buttons[0].Height + INDENT * 3;
			// The width is at least one button wider than the whole button row, so short texts
			// still leave room around the buttons.
			base.ClientSize = new Size(Math.Max((buttons.Length + 1) * buttons[0].Width, size.Width), size.Height);
			// The buttons field is assigned in the loop header, before any button is placed.
			for (int i = 0; i < (this.buttons = buttons).Length; i++)
			{
				// Centres the row with 6-pixel gaps. For a client width of 400, 80-pixel buttons
				// and n=3, the start is (400-240-12)/2=74, so the x values are 74, 160 and 246.
				// Each button sits INDENT above the bottom edge.
				buttons[i].Location = new Point((base.ClientSize.Width - buttons[0].Width * buttons.Length - (buttons.Length - 1) * 6) / 2 + (buttons[i].Width + 6) * i, base.ClientSize.Height - buttons[i].Height - INDENT);
				// Rotates tab order so the button at index defaultButton gets TabIndex 0 and first
				// focus. With defaultButton 1 and three buttons, buttons 1, 2 and 0 get TabIndex
				// 0, 1 and 2.
				buttons[defaultButton++ % buttons.Length].TabIndex = i;
				Controls.Add(buttons[i]);
				// The first button is the Escape target to start with. A No button replaces it
				// unless the current one is Cancel, and a Cancel button always takes it. Escape
				// therefore means Cancel, else No, else the only OK button.
				if (CancelButton == null || (buttons[i].DialogResult == DialogResult.No && CancelButton.DialogResult != DialogResult.Cancel) || buttons[i].DialogResult == DialogResult.Cancel)
				{
					base.CancelButton = buttons[i];
				}
			}
			base.StartPosition = FormStartPosition.Manual;
			// The target is the control's on-screen rectangle, found from its client origin, or
			// the whole screen when there is no control.
			Rectangle rectangle = ((control == null) ? bounds : new Rectangle(control.PointToScreen(default(Point)), control.Size));
			// Width and Height are the outer size of the form, borders and caption included, so
			// the whole window is centred.
			base.Left = rectangle.Left + (rectangle.Width - base.Width) / 2;
			base.Top = rectangle.Top + (rectangle.Height - base.Height) / 2;
		}

		/// <summary>
		/// Paints the text first, then the icon matching the picture. Every brush and pen is
		/// disposed in a finally block.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			SelvinexGraphics selvinexGraphics = new SelvinexGraphics(e.Graphics);
			selvinexGraphics.Clear();
			// With an icon, the text starts at 72: the 12-pixel margin, the 48-pixel icon and a
			// 12-pixel gap.
			Point point = ((picture == SelvinexDialogPicture.None) ? new Point(INDENT, INDENT) : new Point(72, INDENT));
			// The text area ends above the button row and its two 12-pixel margins (the 24), and
			// is left-aligned and vertically centred there.
			Rectangle bounds = new Rectangle(point, new Size(base.ClientSize.Width - point.X - INDENT, base.ClientSize.Height - point.Y - buttons[0].Height - 24));
			selvinexGraphics.DrawText(text, SelvinexColor.TextColor(true, false), ContentAlignment.MiddleLeft, bounds, wrap: true);
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			// The icon is centred vertically on the text area, so it lines up with the middle of
			// the message rather than its first line.
			Rectangle rect = new Rectangle(INDENT, INDENT + (bounds.Height - PICTURE) / 2, PICTURE, PICTURE);
			if (picture == SelvinexDialogPicture.Info)
			{
				// The info icon is a filled circle with a short top stroke for the dot and a stem
				// that widens toward the bottom, drawn with an 8-pixel pen.
				Brush brush = new SolidBrush(new SelvinexColor(SelvinexColorBrandDye.PrimaryDarkBlue).Color);
				try
				{
					e.Graphics.FillEllipse(brush, rect);
				}
				finally
				{
					if (brush != null)
					{
						brush.Dispose();
					}
				}
				Pen pen = new Pen(SelvinexColor.TextColor(true, true).Color, 8f);
				try
				{
					e.Graphics.DrawLine(pen, rect.X + rect.Width / 2, rect.Y + 6, rect.X + rect.Width / 2, rect.Y + 14);
					Point[] points = new Point[5]
					{
						new Point(rect.X + rect.Width / 2, rect.Y + 18),
						new Point(rect.X + rect.Width / 2, rect.Y + 20),
						new Point(rect.X + rect.Width / 2 - 4, rect.Y + rect.Height - 13),
						new Point(rect.X + rect.Width / 2 + 4, rect.Y + rect.Height - 13),
						new Point(rect.X + rect.Width / 2, rect.Y + 20)
					};
					e.Graphics.DrawLines(pen, points);
				}
				finally
				{
					if (pen != null)
					{
						pen.Dispose();
					}
				}
			}
			else if (picture == SelvinexDialogPicture.Question)
			{
				// The question icon is a hook polyline ending near the centre, plus a short stroke
				// near the bottom for the dot.
				Brush brush2 = new SolidBrush(new SelvinexColor(SelvinexColorBrandDye.SecondaryDeepGreen).Color);
				try
				{
					e.Graphics.FillEllipse(brush2, rect);
				}
				finally
				{
					if (brush2 != null)
					{
						brush2.Dispose();
					}
				}
				Pen pen3 = new Pen(SelvinexColor.TextColor(true, true).Color, 8f);
				try
				{
					Point[] points2 = new Point[5]
					{
						new Point(rect.X + rect.Width / 2 - 6, rect.Y + 22),
						new Point(rect.X + rect.Width / 2 - 9, rect.Y + 14),
						new Point(rect.X + rect.Width / 2 + 8, rect.Y + 14),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 22),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 18)
					};
					e.Graphics.DrawLines(pen3, points2);
					e.Graphics.DrawLine(pen3, rect.X + rect.Width / 2, rect.Y + rect.Height - 14, rect.X + rect.Width / 2, rect.Y + rect.Height - 6);
				}
				finally
				{
					if (pen3 != null)
					{
						pen3.Dispose();
					}
				}
			}
			else if (picture == SelvinexDialogPicture.Warning)
			{
				// The warning icon is a narrow wedge from near the top down to a point, plus a
				// separate lower stroke for the dot.
				Brush brush3 = new SolidBrush(new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkOrange).Color);
				try
				{
					e.Graphics.FillEllipse(brush3, rect);
				}
				finally
				{
					if (brush3 != null)
					{
						brush3.Dispose();
					}
				}
				Pen pen5 = new Pen(SelvinexColor.TextColor(true, true).Color, 8f);
				try
				{
					Point[] points3 = new Point[5]
					{
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 20),
						new Point(rect.X + rect.Width / 2 - 4, rect.Y + 13),
						new Point(rect.X + rect.Width / 2 + 4, rect.Y + 13),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 20),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 18)
					};
					e.Graphics.DrawLines(pen5, points3);
					e.Graphics.DrawLine(pen5, rect.X + rect.Width / 2, rect.Y + rect.Height - 14, rect.X + rect.Width / 2, rect.Y + rect.Height - 6);
				}
				finally
				{
					if (pen5 != null)
					{
						pen5.Dispose();
					}
				}
			}
			else if (picture == SelvinexDialogPicture.Error)
			{
				// The error icon is two diagonals inset 12 pixels from the corners of the icon
				// square, forming a cross.
				Brush brush4 = new SolidBrush(new SelvinexColor(SelvinexColorBrandDye.SecondaryMaroon).Color);
				try
				{
					e.Graphics.FillEllipse(brush4, rect);
				}
				finally
				{
					if (brush4 != null)
					{
						brush4.Dispose();
					}
				}
				Pen pen7 = new Pen(SelvinexColor.TextColor(true, true).Color, 8f);
				try
				{
					e.Graphics.DrawLine(pen7, rect.X + 12, rect.Y + 12, rect.X + rect.Width - 12, rect.Y + rect.Height - 12);
					e.Graphics.DrawLine(pen7, rect.X + 12, rect.Y + rect.Height - 12, rect.X + rect.Width - 12, rect.Y + 12);
				}
				finally
				{
					if (pen7 != null)
					{
						pen7.Dispose();
					}
				}
			}
			// Any picture gets a thin dark gray outline over the filled circle.
			if (picture != SelvinexDialogPicture.None)
			{
				Pen pen8 = new Pen(new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkGray).Color);
				try
				{
					e.Graphics.DrawEllipse(pen8, rect);
				}
				finally
				{
					if (pen8 != null)
					{
						pen8.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Disposes every button in the array before the base form is disposed, and only on an
		/// explicit Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Array.ForEach(buttons, delegate(SelvinexButton i)
				{
					i.Dispose();
				});
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A single OK button, so the default index is 0 and Escape also returns OK.
		/// </summary>
		private static SelvinexDialog CreateOk(string text, string caption, Control control, SelvinexDialogPicture picture)
		{
			SelvinexButton[] buttons = new SelvinexButton[1]
			{
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonOk), DialogResult.OK, SelvinexButtonColorScheme.Azure)
			};
			return new SelvinexDialog(text, caption, control, 0, picture, buttons);
		}

		private static void ShowOk(string text, string caption, Control control, SelvinexDialogPicture picture)
		{
			// The using block disposes the dialog and its buttons once the modal loop returns.
			using (SelvinexDialog dialog = CreateOk(text, caption, control, picture))
			{
				dialog.ShowDialog();
			}
		}

		public static void ShowOk(string text, string caption, Control control)
		{
			ShowOk(text, caption, control, SelvinexDialogPicture.None);
		}

		public static void ShowOkInfo(string text, string caption, Control control)
		{
			ShowOk(text, caption, control, SelvinexDialogPicture.Info);
		}

		public static void ShowOkInfo(string text, string caption)
		{
			ShowOkInfo(text, caption, null);
		}

		public static void ShowOkWarning(string text, string caption, Control control)
		{
			ShowOk(text, caption, control, SelvinexDialogPicture.Warning);
		}

		public static void ShowOkWarning(string text, string caption)
		{
			ShowOkWarning(text, caption, null);
		}

		public static void ShowOkError(string text, string caption, Control control)
		{
			ShowOk(text, caption, control, SelvinexDialogPicture.Error);
		}

		public static void ShowOkError(string text, string caption)
		{
			ShowOkError(text, caption, null);
		}

		/// <summary>
		/// OK comes before Cancel, so defaultButton 0 focuses OK and 1 focuses Cancel. Escape maps
		/// to Cancel.
		/// </summary>
		private static SelvinexDialog CreateOkCancel(string text, string caption, Control control, byte defaultButton, SelvinexDialogPicture picture)
		{
			SelvinexButton[] buttons = new SelvinexButton[2]
			{
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonOk), DialogResult.OK, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonCancel), DialogResult.Cancel, SelvinexButtonColorScheme.Azure)
			};
			return new SelvinexDialog(text, caption, control, defaultButton, picture, buttons);
		}

		/// <summary>
		/// The caller owns the returned dialog and must show and dispose it.
		/// </summary>
		public static SelvinexDialog CreateOkCancelWarning(string text, string caption, Control control, byte defaultButton)
		{
			return CreateOkCancel(text, caption, control, defaultButton, SelvinexDialogPicture.Warning);
		}

		private static DialogResult ShowOkCancel(string text, string caption, Control control, byte defaultButton, SelvinexDialogPicture picture)
		{
			using (SelvinexDialog selvinexDialog = CreateOkCancel(text, caption, control, defaultButton, picture))
			{
				return selvinexDialog.ShowDialog();
			}
		}

		public static DialogResult ShowOkCancelWarning(string text, string caption, Control control, byte defaultButton)
		{
			return ShowOkCancel(text, caption, control, defaultButton, SelvinexDialogPicture.Warning);
		}

		/// <summary>
		/// Uses default index 0, so OK gets the first focus.
		/// </summary>
		public static DialogResult ShowOkCancelWarning(string text, string caption, Control control)
		{
			return ShowOkCancelWarning(text, caption, control, 0);
		}

		/// <summary>
		/// Yes comes before No. With no Cancel button, Escape maps to No.
		/// </summary>
		private static SelvinexDialog CreateYesNo(string text, string caption, Control control, byte defaultButton, SelvinexDialogPicture picture)
		{
			SelvinexButton[] buttons = new SelvinexButton[2]
			{
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonYes), DialogResult.Yes, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonNo), DialogResult.No, SelvinexButtonColorScheme.Azure)
			};
			return new SelvinexDialog(text, caption, control, defaultButton, picture, buttons);
		}

		/// <summary>
		/// Returns an undisposed dialog that the caller must show and dispose.
		/// </summary>
		public static SelvinexDialog CreateYesNoQuestion(string text, string caption, Control control, byte defaultButton)
		{
			return CreateYesNo(text, caption, control, defaultButton, SelvinexDialogPicture.Question);
		}

		public static SelvinexDialog CreateYesNoWarning(string text, string caption, Control control, byte defaultButton)
		{
			return CreateYesNo(text, caption, control, defaultButton, SelvinexDialogPicture.Warning);
		}

		private static DialogResult ShowYesNo(string text, string caption, Control control, byte defaultButton, SelvinexDialogPicture picture)
		{
			using (SelvinexDialog selvinexDialog = CreateYesNo(text, caption, control, defaultButton, picture))
			{
				return selvinexDialog.ShowDialog();
			}
		}

		public static DialogResult ShowYesNoQuestion(string text, string caption, Control control, byte defaultButton)
		{
			return ShowYesNo(text, caption, control, defaultButton, SelvinexDialogPicture.Question);
		}

		public static DialogResult ShowYesNoWarning(string text, string caption, Control control, byte defaultButton)
		{
			return ShowYesNo(text, caption, control, defaultButton, SelvinexDialogPicture.Warning);
		}

		/// <summary>
		/// Yes, No and Cancel in that order. Escape maps to Cancel, and defaultButton picks which
		/// one gets first focus.
		/// </summary>
		private static SelvinexDialog CreateYesNoCancel(string text, string caption, Control control, byte defaultButton, SelvinexDialogPicture picture)
		{
			SelvinexButton[] buttons = new SelvinexButton[3]
			{
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonYes), DialogResult.Yes, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonNo), DialogResult.No, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonCancel), DialogResult.Cancel, SelvinexButtonColorScheme.Azure)
			};
			return new SelvinexDialog(text, caption, control, defaultButton, picture, buttons);
		}

		/// <summary>
		/// Creates, shows modally and disposes the dialog, returning the result of the button the
		/// user pressed.
		/// </summary>
		private static DialogResult ShowYesNoCancel(string text, string caption, Control control, byte defaultButton, SelvinexDialogPicture picture)
		{
			using (SelvinexDialog selvinexDialog = CreateYesNoCancel(text, caption, control, defaultButton, picture))
			{
				return selvinexDialog.ShowDialog();
			}
		}
	}
}
