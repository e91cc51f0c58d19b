using System;

namespace Selvinex.GUI
{
	internal partial struct SelvinexColor
	{
		#region Konstruktoren

		public SelvinexColor (SelvinexColorBrandDye dye)
			: this (dye, 0f, 255)
		{
		}

		/// <summary>
		/// A disabled state changes only the opacity (DISABLED_OPACITY), never the dye.
		/// </summary>
		public SelvinexColor (SelvinexColorBrandDye dye, bool enabled)
			: this (dye, 0f, enabled ? (byte) 255 : DISABLED_OPACITY)
		{
		}

		#endregion

		#region Funktionen

		public static SelvinexColor TextColor (bool enabled)
		{
			return TextColor (enabled, false);
		}

		#endregion
	}
}
