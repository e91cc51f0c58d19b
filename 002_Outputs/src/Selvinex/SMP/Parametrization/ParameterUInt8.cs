/*
 * Holds a parameter as exactly one byte. Value, Text and Number all read Data[0] and write a new
 * one-byte Data array. Validity checks that length.
 */
using System;

namespace Selvinex.SMP.Parametrization
{
	internal class ParameterUInt8 : ConfigurationParameter, INumericValue
	{
		public byte Value
		{
			get
			{
				return Data[0];
			}
			set
			{
				// A new array replaces Data, so any earlier contents or length are dropped.
				var data = new byte[1];
				data[0] = value;
				Data = data;
			}
		}

		public override string Text
		{
			get
			{
				return Value.ToString();
			}
			set
			{
				// Parses decimal text. Text outside 0–255 throws.
				Value = byte.Parse(value);
			}
		}

		public override ConfigurationParameterDataValidity Validity
		{
			get
			{
				if (Data == null) return ConfigurationParameterDataValidity.NoData;
				if (Data.Length != 1) return ConfigurationParameterDataValidity.WrongLength;
				return ConfigurationParameterDataValidity.Ok;
			}
		}

		public decimal Number
		{
			get
			{
				return Value;
			}
			set
			{
				// Convert.ToByte rounds to the nearest byte, with ties to even, so 2.5 gives 2.
				// Values outside 0–255 throw.
				Value = Convert.ToByte(value);
			}
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt8(Code, Read, Write, Group);
		}
	}
}
