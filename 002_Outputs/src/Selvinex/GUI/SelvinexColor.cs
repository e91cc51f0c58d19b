/*
 * Turns a brand dye, an opacity and a brightness offset into a System.Drawing Color. The dye's
 * integer value supplies the RGB bits and the opacity is shifted into the alpha byte. A nonzero
 * brightness sends the color through HSL, shifts its luminance, clamps it to 0..1 and converts
 * back. Static helpers choose a text dye by enabled and inverted state and build an opaque ARGB
 * int from a dye.
 */
using System;
using System.Drawing;

using Selvinex.Common;

namespace Selvinex.GUI
{
	internal partial struct SelvinexColor
	{
		#region Konstanten

		public const SelvinexColorBrandDye BACKGROUND_DYE = SelvinexColorBrandDye.LayoutAzure;
		public const SelvinexColorBrandDye BORDER_DYE = SelvinexColorBrandDye.SecondaryDarkGray;
		public const SelvinexColorBrandDye TEXT_DYE = SelvinexColorBrandDye.LayoutText;
		public const byte DISABLED_OPACITY = 48;

		#endregion

		#region Variablen

		SelvinexColorBrandDye dye;
		
		/// <summary>
		/// Added to the HSL luminance (range 0..1), so only values between -1 and 1 change the
		/// result; 0 skips the HSL round trip entirely.
		/// </summary>
		float brightness;
		byte opacity;

		#endregion

		#region Konstruktoren

		public SelvinexColor (SelvinexColorBrandDye dye, float brightness, byte opacity)
			: this ()
		{
			Dye = dye;
			Brightness = brightness;
			Opacity = opacity;
		}

		#endregion

		#region Propertys

		public SelvinexColorBrandDye Dye
		{
			get { return dye; }
			set { dye = value; }
		}
		public float Brightness
		{
			get { return brightness; }
			set { brightness = value; }
		}
		public byte Opacity
		{
			get { return opacity; }
			set { opacity = value; }
		}
		public Color Color
		{
			get
			{
				// Farben beruecksichtigen Opazitaet
				// Opaque farben werden mit 0xFF00 bis 0xFFFFFF angegeben,
				// im HIGHBYTE steht die Opazitaet

				Color color = Color.FromArgb ((Opacity << 24) | ((int) Dye));

				// Helligkeit ist nicht 0?
				if (Brightness != 0)
				{
					// aufspalten in Farbanteile
					float hue;
					float saturation;
					float luminance;

					// nach Helligkeit kucken
					RgbToHsl (color.R, color.G, color.B, out hue, out saturation, out luminance);

					// zusammenrechnen
					float redAdjusted;
					float greenAdjusted;
					float blueAdjusted;

					// Example: pure red gives hue 0, saturation 1, luminance 0.5; brightness 0.25
					// yields luminance 0.75 and RGB 255, 127.5, 127.5, which the byte casts below
					// truncate to 255, 127, 127.
					HslToRgb (hue, saturation, Utils.AdjustToRange (luminance + Brightness, 0f, 1f), out redAdjusted, out greenAdjusted, out blueAdjusted);

					// transformieren
					color = Color.FromArgb (color.A, (byte) redAdjusted, (byte) greenAdjusted, (byte) blueAdjusted);
				}

				return color;
			}
		}

		#endregion

		#region Funktionen

		public static SelvinexColor TextColor (bool enabled, bool inverted)
		{
			if (inverted)
				return new SelvinexColor (enabled ? SelvinexColorBrandDye.LayoutBackground : SelvinexColorBrandDye.DarkGray10Percent);
			else
				return new SelvinexColor (enabled ? SelvinexColorBrandDye.LayoutText : SelvinexColorBrandDye.BrightGray30Percent);
		}

		public static int DyeToArgb (SelvinexColorBrandDye dye)
		{
			// The OR is done in a wider integer type, so unchecked lets the cast back to int wrap
			// to a negative value without throwing; the alpha byte is always 0xFF here.
			return unchecked((int) (0xFF000000 | ((int) dye)));
		}

		/// <summary>
		/// Konvertiert Roten, Gruenen und Blauen Farbanteil nach HSL
		/// </summary>
		private static void RgbToHsl (float red, float green, float blue, out float hue, out float saturation, out float luminance)
		{
			luminance = 0f;
			hue = 0f;

			// Farben umrechnen
			red /= 255;
			green /= 255;
			blue /= 255;

			// min max Werte ermittlen
			float max = Math.Max (red, Math.Max (green, blue));
			float min = Math.Min (red, Math.Min (green, blue));

			// Lum ist der Mittelwert aus max und min
			luminance = 0.5f * (max + min);

			// gleiche Werte - grau pur
			if (max == min)
				hue = 0f;
			// Blau-Rot-Mischung?
			else if (max == red && green >= blue)
			{
				hue = (60f * (green - blue)) / (max - min);
			}
			else if (max == red && green < blue)
			{
				// With red as maximum and blue above green the formula goes negative; adding 360
				// keeps hue within 0..360.
				hue = (60f * (green - blue)) / (max - min) + 360f;
			}
			else if (max == green)
			{
				hue = (60f * (blue - red)) / (max - min) + 120f;
			}
			else if (max == blue)
			{
				hue = (60f * (red - green)) / (max - min) + 240f;
			}

			// Berechnen
			saturation = 0.0f;

			// Luminance 0 means max and min are both 0, so this check also keeps the low-luminance
			// formula from dividing by zero.
			if (luminance == 0f ||
				max == min)
				saturation = 0.0f;
			// Berechnung fuer low luminance
			else if (luminance > 0 && luminance <= 0.5f)
			{
				saturation = (max - min) / (max + min);
			}
			// Berechnung fuer high luminance
			else if (luminance > 0.5f)
			{
				saturation = (max - min) / (2f - max - min);
			}
		}

		/// <summary>
		/// Konvertiert HSL nach RGB
		/// </summary>
		private static void HslToRgb (float hue, float saturation, float luminance, out float red, out float green, out float blue)
		{
			// Absolut farblose Farbe?
			if (saturation == 0)
			{
				// Without saturation all three channels equal the luminance scaled to 0..255.
				blue = green = red = luminance * 255;

				return;
			}

			float temp1;

			// low luminance?
			if (luminance < 0.5f)
				temp1 = luminance * (saturation + 1f);
			else
				temp1 = (luminance + saturation) - (luminance * saturation);

			float temp2 = luminance * 2f - temp1;
			float tempHue = hue / 360;

			// Red and blue sample the hue one third of the circle before and after green.
			float[] rgb = new float [3] { tempHue + 0.33333333f, tempHue, tempHue - 0.33333333f };

			for (int n = 0; n < 3; n++)
			{
				// Wraps each shifted hue back into 0..1 before the piecewise curve is applied.
				if (rgb [n] < 0)
					rgb [n] += 1;
				else if (rgb [n] > 1)
					rgb [n] -= 1;

				// Within a sixth of the circle the channel ramps from temp2 up to temp1, stays at
				// temp1 until one half, ramps back down until two thirds, and is temp2 after that.
				if ((rgb [n] * 6) < 1)
					rgb [n] = temp2 + ((temp1 - temp2) * 6 * rgb [n]);
				else if ((rgb [n] * 2) < 1)
					rgb [n] = temp1;
				else if ((rgb [n] * 3) < 2)
					rgb [n] = temp2 + ((temp1 - temp2) * (0.66666667f - rgb [n]) * 6);
				else
					rgb [n] = temp2;
			}

			red = rgb[0] * 255;
			green = rgb [1] * 255;
			blue = rgb [2] * 255;
		}

		#endregion
	}
}
