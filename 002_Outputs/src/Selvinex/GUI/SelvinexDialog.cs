using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Selvinex.Common;

namespace Selvinex.GUI
{
	internal class SelvinexDialog : SelvinexForm
	{
		private const int INDENT = 12;

		private const int PICTURE = 48;

		private string text;

		private SelvinexDialogPicture picture;

		private SelvinexButton[] buttons;

		private SelvinexDialog(string text, string caption, Control control, byte button,
			SelvinexDialogPicture picture, SelvinexButton[] buttons)
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Text = caption;
			this.text = text;
			this.picture = picture;
			Screen screen = ((control == null) ? Screen.FromPoint(Cursor.Position) : Screen.FromControl(control));
			Rectangle bounds = screen.Bounds;
			Size size = TextRenderer.MeasureText(text, SelvinexGraphics.STANDARD_FONT, new Size((int)((double)bounds.Width * 0.6), int.MaxValue), TextFormatFlags.WordBreak);
			while (size.Height > 0 && size.Width / size.Height > 20)
			{
				Size previous = size;
				size = TextRenderer.MeasureText(text, SelvinexGraphics.STANDARD_FONT, new Size((int)((double)size.Width * 0.8), int.MaxValue), TextFormatFlags.WordBreak);
				if (size.Width >= previous.Width)
				{
					break;
				}
			}
			size.Width += ((picture != 0) ? 60 : 0) + 12 * 2;
			size.Height = Math.Max(48, size.Height + SelvinexGraphics.FONT_HEIGHT) + buttons[0].Height + 12 * 3;
			base.ClientSize = new Size(Math.Max((buttons.Length + 1) * buttons[0].Width, size.Width), size.Height);
			for (int i = 0; i < (this.buttons = buttons).Length; i++)
			{
				buttons[i].Location = new Point((base.ClientSize.Width - buttons[0].Width * buttons.Length - (buttons.Length - 1) * 6) / 2 + (buttons[i].Width + 6) * i, base.ClientSize.Height - buttons[i].Height - 12);
				buttons[button++ % buttons.Length].TabIndex = i;
				Controls.Add(buttons[i]);
				if (CancelButton == null || (buttons[i].DialogResult == DialogResult.No && CancelButton.DialogResult != DialogResult.Cancel) || buttons[i].DialogResult == DialogResult.Cancel)
				{
					base.CancelButton = buttons[i];
				}
			}
			base.StartPosition = FormStartPosition.Manual;
			Rectangle rectangle = ((control == null) ? bounds : new Rectangle(control.PointToScreen(default(Point)), control.Size));
			base.Left = rectangle.Left + (rectangle.Width - base.Width) / 2;
			base.Top = rectangle.Top + (rectangle.Height - base.Height) / 2;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SelvinexGraphics selvinexGraphics = new SelvinexGraphics(e.Graphics);
			selvinexGraphics.Clear();
			Point point = ((picture == SelvinexDialogPicture.None) ? new Point(12, 12) : new Point(72, 12));
			Point location = point;
			Size clientSize = base.ClientSize;
			Size clientSize2 = base.ClientSize;
			Rectangle bounds = new Rectangle(location, new Size(clientSize.Width - point.X - 12, clientSize2.Height - point.Y - buttons[0].Height - 24));
			selvinexGraphics.DrawText(text, SelvinexColor.TextColor(true, false), ContentAlignment.MiddleLeft, bounds, wrap: true);
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle rect = new Rectangle(12, 12 + (bounds.Height - 48) / 2, 48, 48);
			if (picture == SelvinexDialogPicture.Info)
			{
				SelvinexColor selvinexColor = new SelvinexColor(SelvinexColorBrandDye.PrimaryDarkBlue);
				Brush brush = new SolidBrush(selvinexColor.Color);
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
				SelvinexColor selvinexColor2 = SelvinexColor.TextColor(true, true);
				Pen pen = new Pen(selvinexColor2.Color, 8f);
				try
				{
					e.Graphics.DrawLine(pen, rect.X + rect.Width / 2, rect.Y + 6, rect.X + rect.Width / 2, rect.Y + 14);
					Graphics graphics = e.Graphics;
					Pen pen2 = pen;
					Point[] points = new Point[5]
					{
						new Point(rect.X + rect.Width / 2, rect.Y + 18),
						new Point(rect.X + rect.Width / 2, rect.Y + 20),
						new Point(rect.X + rect.Width / 2 - 4, rect.Y + rect.Height - 13),
						new Point(rect.X + rect.Width / 2 + 4, rect.Y + rect.Height - 13),
						new Point(rect.X + rect.Width / 2, rect.Y + 20)
					};
					graphics.DrawLines(pen2, points);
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
				SelvinexColor selvinexColor3 = new SelvinexColor(SelvinexColorBrandDye.SecondaryDeepGreen);
				Brush brush2 = new SolidBrush(selvinexColor3.Color);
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
				SelvinexColor selvinexColor4 = SelvinexColor.TextColor(true, true);
				Pen pen3 = new Pen(selvinexColor4.Color, 8f);
				try
				{
					Graphics graphics2 = e.Graphics;
					Pen pen4 = pen3;
					Point[] points2 = new Point[5]
					{
						new Point(rect.X + rect.Width / 2 - 6, rect.Y + 22),
						new Point(rect.X + rect.Width / 2 - 9, rect.Y + 14),
						new Point(rect.X + rect.Width / 2 + 8, rect.Y + 14),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 22),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 18)
					};
					graphics2.DrawLines(pen4, points2);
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
				SelvinexColor selvinexColor5 = new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkOrange);
				Brush brush3 = new SolidBrush(selvinexColor5.Color);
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
				SelvinexColor selvinexColor6 = SelvinexColor.TextColor(true, true);
				Pen pen5 = new Pen(selvinexColor6.Color, 8f);
				try
				{
					Graphics graphics3 = e.Graphics;
					Pen pen6 = pen5;
					Point[] points3 = new Point[5]
					{
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 20),
						new Point(rect.X + rect.Width / 2 - 4, rect.Y + 13),
						new Point(rect.X + rect.Width / 2 + 4, rect.Y + 13),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 20),
						new Point(rect.X + rect.Width / 2, rect.Y + rect.Height - 18)
					};
					graphics3.DrawLines(pen6, points3);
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
				SelvinexColor selvinexColor7 = new SelvinexColor(SelvinexColorBrandDye.SecondaryMaroon);
				Brush brush4 = new SolidBrush(selvinexColor7.Color);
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
				SelvinexColor selvinexColor8 = SelvinexColor.TextColor(true, true);
				Pen pen7 = new Pen(selvinexColor8.Color, 8f);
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
			if (picture != 0)
			{
				SelvinexColor selvinexColor9 = new SelvinexColor(SelvinexColorBrandDye.SecondaryDarkGray);
				Pen pen8 = new Pen(selvinexColor9.Color);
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

		private static SelvinexDialog CreateOkCancel(string text, string caption, Control control, byte button, SelvinexDialogPicture picture)
		{
			SelvinexButton[] buttons = new SelvinexButton[2]
			{
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonOk), DialogResult.OK, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonCancel), DialogResult.Cancel, SelvinexButtonColorScheme.Azure)
			};
			return new SelvinexDialog(text, caption, control, button, picture, buttons);
		}

		public static SelvinexDialog CreateOkCancelWarning(string text, string caption, Control control, byte button)
		{
			return CreateOkCancel(text, caption, control, button, SelvinexDialogPicture.Warning);
		}

		private static DialogResult ShowOkCancel(string text, string caption, Control control, byte button, SelvinexDialogPicture picture)
		{
			using (SelvinexDialog selvinexDialog = CreateOkCancel(text, caption, control, button, picture))
			{
				return selvinexDialog.ShowDialog();
			}
		}

		public static DialogResult ShowOkCancelWarning(string text, string caption, Control control, byte button)
		{
			return ShowOkCancel(text, caption, control, button, SelvinexDialogPicture.Warning);
		}

		public static DialogResult ShowOkCancelWarning(string text, string caption, Control control)
		{
			return ShowOkCancelWarning(text, caption, control, 0);
		}

		private static SelvinexDialog CreateYesNo(string text, string caption, Control control, byte button, SelvinexDialogPicture picture)
		{
			SelvinexButton[] buttons = new SelvinexButton[2]
			{
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonYes), DialogResult.Yes, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonNo), DialogResult.No, SelvinexButtonColorScheme.Azure)
			};
			return new SelvinexDialog(text, caption, control, button, picture, buttons);
		}

		public static SelvinexDialog CreateYesNoQuestion(string text, string caption, Control control, byte button)
		{
			return CreateYesNo(text, caption, control, button, SelvinexDialogPicture.Question);
		}

		public static SelvinexDialog CreateYesNoWarning(string text, string caption, Control control, byte button)
		{
			return CreateYesNo(text, caption, control, button, SelvinexDialogPicture.Warning);
		}

		private static DialogResult ShowYesNo(string text, string caption, Control control, byte button, SelvinexDialogPicture picture)
		{
			using (SelvinexDialog selvinexDialog = CreateYesNo(text, caption, control, button, picture))
			{
				return selvinexDialog.ShowDialog();
			}
		}

		public static DialogResult ShowYesNoQuestion(string text, string caption, Control control, byte button)
		{
			return ShowYesNo(text, caption, control, button, SelvinexDialogPicture.Question);
		}

		public static DialogResult ShowYesNoWarning(string text, string caption, Control control, byte button)
		{
			return ShowYesNo(text, caption, control, button, SelvinexDialogPicture.Warning);
		}

		private static SelvinexDialog CreateYesNoCancel(string text, string caption, Control control, byte button, SelvinexDialogPicture picture)
		{
			SelvinexButton[] buttons = new SelvinexButton[3]
			{
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonYes), DialogResult.Yes, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonNo), DialogResult.No, SelvinexButtonColorScheme.Azure),
				new SelvinexButton(Localizer.GetString(LocalizerCaption.ButtonCancel), DialogResult.Cancel, SelvinexButtonColorScheme.Azure)
			};
			return new SelvinexDialog(text, caption, control, button, picture, buttons);
		}

		private static DialogResult ShowYesNoCancel(string text, string caption, Control control, byte button, SelvinexDialogPicture picture)
		{
			using (SelvinexDialog selvinexDialog = CreateYesNoCancel(text, caption, control, button, picture))
			{
				return selvinexDialog.ShowDialog();
			}
		}
	}
}
