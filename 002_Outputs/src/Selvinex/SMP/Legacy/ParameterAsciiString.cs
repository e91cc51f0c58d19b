/*
 * Holds text as ASCII bytes in Data. Text encodes and decodes those bytes, and Validity only
 * checks that Data is set.
 */
using System.Text;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// A string using the U.S. ASCII character encoding.
	/// </summary>
	internal partial class ParameterAsciiString : ConfigurationParameter
	{
		public override string Text
		{
			get { return (Encoding.ASCII.GetString(Data)); }
			// Characters outside ASCII are encoded as '?', so they do not come back unchanged.
			set { Data = Encoding.ASCII.GetBytes(value); }
		}

		override public ConfigurationParameterDataValidity Validity
		{
			get { return ((Data != null) ? ConfigurationParameterDataValidity.Ok : ConfigurationParameterDataValidity.NoData); }
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterAsciiString(Code, Read, Write, Group);
		}
	}
}
