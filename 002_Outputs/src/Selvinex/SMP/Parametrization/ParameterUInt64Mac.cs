/*
 * Keeps a six-byte MAC address inside the bytes of a 64-bit parameter. Mac and Text read and write
 * Data[7] down to Data[2], in that order. Storage writes the whole 64-bit value as hex.
 */
using System;
using System.Net.NetworkInformation;

namespace Selvinex.SMP.Parametrization
{
	internal class ParameterUInt64Mac : ParameterUInt64
	{
		public PhysicalAddress Mac
		{
			get
			{
				// Data[7] becomes the first address byte and Data[2] the last, so Data[0] and
				// Data[1] are not part of the address.
				return new PhysicalAddress(new byte[] { base.Data[7], base.Data[6], base.Data[5], base.Data[4], base.Data[3], base.Data[2] });
			}
			set
			{
				// Value is reset before the loop, so the write starts from a zero value.
				base.Value = 0UL;
				for (int i = 0; i < 6; i++)
				{
					// The address must give at least six bytes. For 00-11-22-33-44-55, Data[7]
					// gets 0x00 and Data[2] gets 0x55.
					base.Data[7 - i] = value.GetAddressBytes()[i];
				}
			}
		}

		public override string Text
		{
			get
			{
				return string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", new object[] { base.Data[7], base.Data[6], base.Data[5], base.Data[4], base.Data[3], base.Data[2] });
			}
			set
			{
				// Dashes are removed first, so "00-11-22-33-44-55" is parsed as "001122334455".
				Mac = PhysicalAddress.Parse(value.Replace("-", string.Empty));
			}
		}

		public override string Storage
		{
			get
			{
				return string.Format("0x{0:X16}", base.Value);
			}
			set
			{
				base.Value = ulong.Parse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
			}
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt64Mac(base.Code, base.Read, base.Write, base.Group);
		}
	}
}
