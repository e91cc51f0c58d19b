/*
 * Shows an unsigned 16-bit value as "0x" and four uppercase hex digits, so 255 becomes "0x00FF".
 * Storage keeps the plain decimal text of the base class.
 */
using System;
using System.Globalization;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// A hexadecimal number.
	/// </summary>
	internal partial class ParameterUInt16Hex : ParameterUInt16
	{
		public override string Text
		{
			get { return (string.Format("0x{0:X4}", Value)); }
			// Only a lowercase "0x" prefix is removed before the text is parsed as hex.
			set { Value = ushort.Parse(value.Replace("0x", string.Empty), NumberStyles.HexNumber); }
		}

		public override string Storage
		{
			get { return (base.Text); }
			set { base.Text = value; }
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt16Hex(Code, Read, Write, Group);
		}
	}
}
