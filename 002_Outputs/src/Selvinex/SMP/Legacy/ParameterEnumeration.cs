using System;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// A configuration option with several mutually exclusive values.
	/// </summary>
	internal partial class ParameterEnumeration : KeyParameter
	{
		protected override int Length
		{
			get { return (2); }
		}

		public override string Storage
		{
			// Stored as the number, not the caption. Loading goes through Text, which accepts
			// either form.
			get { return (Number.ToString()); }
		}

		/// <summary>
		/// Gets and sets the numeric value.
		/// </summary>
		public override decimal Number
		{
			get { return (BitConverter.ToUInt16(Data, 0)); }
			// Convert.ToUInt16 rounds fractions and throws outside 0 to 65535.
			set { Data = BitConverter.GetBytes(Convert.ToUInt16(value)); }
		}

		protected override KeyParameter CloneKeyParameter()
		{
			// The clone starts with no keys; KeyParameter.CloneConfigurationParameter copies them
			// afterwards.
			return new ParameterEnumeration(Code, Read, Write, Group, new Enum[] { });
		}
	}
}
