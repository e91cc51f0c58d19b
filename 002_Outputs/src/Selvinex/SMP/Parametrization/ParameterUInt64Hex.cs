/*
 * Shows and accepts a 64-bit parameter as hexadecimal text, while its stored form stays the
 * inherited ParameterUInt64 text rather than this hex form.
 */
using System;

namespace Selvinex.SMP.Parametrization
{
	internal class ParameterUInt64Hex : ParameterUInt64
	{
		public override string Text
		{
			get
			{
				// Zero-pads to all 16 digits, so 255 reads "0x00000000000000FF".
				return string.Format("0x{0:X16}", base.Value);
			}
			set
			{
				// Every "0x" is removed before parsing as hex, so "0xFF" and "FF" both give 255.
				base.Value = ulong.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
			}
		}

		public override string Storage
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt64Hex(base.Code, base.Read, base.Write, base.Group);
		}
	}
}
