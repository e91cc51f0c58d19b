/*
 * Holds raw bytes. Text shows them as hyphen-separated hex pairs, so {0x1A, 0x2B} becomes "1A-2B".
 * The setter parses text back through Bytes.Parse, and Validity only requires Data to be set.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Any binary data.
	/// </summary>
	internal partial class ParameterBinary : ConfigurationParameter
	{
		public override string Text
		{
			get { return (BitConverter.ToString(Data)); }
			set { Data = Bytes.Parse(value); }
		}

		override public ConfigurationParameterDataValidity Validity
		{
			get { return ((Data != null) ? ConfigurationParameterDataValidity.Ok : ConfigurationParameterDataValidity.NoData); }
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterBinary(Code, Read, Write, Group);
		}
	}
}
