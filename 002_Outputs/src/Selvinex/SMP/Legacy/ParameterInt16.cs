/*
 * Stores a signed 16-bit integer as the 2 bytes produced by BitConverter. Text is plain decimal
 * text, and Number exposes the value as a decimal.
 */
using System;
using System.Text;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// A signed integer.
	/// </summary>
	internal partial class ParameterInt16 : ConfigurationParameter, INumericValue
	{
		public short Value
		{
			get { return (BitConverter.ToInt16(Data, 0)); }
			set { Data = BitConverter.GetBytes(value); }
		}

		public override string Text
		{
			get { return (Value.ToString()); }
			set { Value = short.Parse(value); }
		}

		override public ConfigurationParameterDataValidity Validity
		{
			get
			{
				if (Data == null)
					return ConfigurationParameterDataValidity.NoData;
				// The length is checked first because ToInt16 needs 2 bytes at offset 0.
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
			// Convert.ToInt16 rounds halves to even, so 2.5 becomes 2. It throws OverflowException
			// outside -32768..32767.
			set { Value = Convert.ToInt16(value); }
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterInt16(Code, Read, Write, Group);
		}
	}
}
