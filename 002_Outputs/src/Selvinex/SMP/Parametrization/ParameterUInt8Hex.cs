/*
 * Shows and accepts a byte parameter as "0x" hex text, while storage keeps ParameterUInt8's
 * decimal text.
 */
using System;

namespace Selvinex.SMP.Parametrization
{
	internal class ParameterUInt8Hex : ParameterUInt8
	{
		public override string Text
		{
			get
			{
				// Always two hex digits, so 10 reads "0x0A".
				return string.Format("0x{0:X2}", base.Value);
			}
			set
			{
				base.Value = byte.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
			}
		}

		public override string Storage
		{
			get
			{
				// This uses ParameterUInt8's decimal Text, so 0x0A is stored as "10".
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt8Hex(Code, Read, Write, Group);
		}
	}
}
