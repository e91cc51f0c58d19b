/*
 * Stores an unsigned 16-bit integer as the 2 bytes produced by BitConverter. Text is plain decimal
 * text, and Number exposes the value as a decimal.
 */
using System;
using System.Text;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// An unsigned integer.
	/// </summary>
	internal partial class ParameterUInt16 : ConfigurationParameter, INumericValue
	{
		public ushort Value
		{
			get { return (BitConverter.ToUInt16(Data, 0)); }
			set { Data = BitConverter.GetBytes(value); }
		}

		public override string Text
		{
			get { return (Value.ToString()); }
			// ushort.Parse throws OverflowException for negative text or text above 65535.
			set { Value = ushort.Parse(value); }
		}

		override public ConfigurationParameterDataValidity Validity
		{
			get
			{
				if (Data == null)
					return ConfigurationParameterDataValidity.NoData;
				// The length is checked first because ToUInt16 needs 2 bytes at offset 0.
				if (Data.Length != 2)
					return ConfigurationParameterDataValidity.WrongLength;
				return ConfigurationParameterDataValidity.Ok;
			}
		}

		/// <summary>
		/// Gets and sets the numeric value.
		/// </summary>
		public decimal Number
		{
			get { return (Value); }
			// Halves round to even, so 3.5 becomes 4. A value of -1 or 65536 throws
			// OverflowException.
			set { Value = Convert.ToUInt16(value); }
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt16(Code, Read, Write, Group);
		}
	}
}
