using System;
using System.Globalization;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter wie ein ParameterUInt8. Anzeige erfolgt als Hex-Wert.
	/// </summary>
	internal partial class ParameterUInt8Hex : ParameterUInt8
	{
		#region Core.ConfigurationParameter

		public override String Text
		{
			get
			{
				// Always two uppercase digits: 10 shows as 0A.
				return String.Format("{0:X02}", this.Value);
			}
			set
			{
				// Hex only, up to FF; "100" overflows and throws. Only a lowercase "0x" prefix is
				// removed.
				this.Value = Byte.Parse(value.Replace("0x", String.Empty), NumberStyles.HexNumber);
			}
		}

		public override String Storage
		{
			get
			{
				// Stored as decimal text through the base class, so 0A is stored as "10".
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
			return new ParameterUInt8Hex(this.Code,
			                             this.Read,
			                             this.Write,
			                             this.Group);
		}
	}
}
