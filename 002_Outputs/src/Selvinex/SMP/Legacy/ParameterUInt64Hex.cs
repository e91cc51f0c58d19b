using System;
using System.Globalization;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter wie ein ParameterUInt64. Anzeige erfolgt als Hex-Wert.
	/// </summary>
	internal partial class ParameterUInt64Hex : ParameterUInt64
	{
		#region Core.ConfigurationParameter

		public override String Text
		{
			get
			{
				// Always 16 uppercase digits, zero padded: 255 shows as 00000000000000FF.
				return String.Format("{0:X16}", this.Value);
			}
			set
			{
				// Only a lowercase "0x" is removed. With "0X" or any other prefix, Parse throws.
				this.Value = UInt64.Parse(value.Replace("0x", String.Empty), NumberStyles.HexNumber);
			}
		}

		public override String Storage
		{
			get
			{
				// Stored as decimal text through the base class, so a value shown as FF is stored
				// as "255".
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie des Configuration Parameters.
		/// </summary>
		/// <returns>Kopie des Parameters.</returns>
		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt64Hex(this.Code,
			                              this.Read,
			                              this.Write,
			                              this.Group);
		}
	}
}
