/*
 * Stores a float as the 4 bytes produced by BitConverter. Text is rounded and formatted to
 * Decimals places for display, while Storage uses round-trip invariant text so a saved value
 * reloads exactly. Validity rejects a wrong length, NaN and infinities, and a clone keeps
 * Decimals.
 */
using System;
using System.Globalization;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// A floating-point number.
	/// </summary>
	internal partial class ParameterFloat32 : ConfigurationParameter, INumericValue
	{
		/// <summary>
		/// Gets number of displayed decimals.
		/// </summary>
		public int Decimals { get; private set; }

		/// <summary>
		/// Gets and sets the actual value.
		/// </summary>
		public float Value
		{
			get { return (BitConverter.ToSingle(Data, 0)); }
			set { Data = BitConverter.GetBytes(value); }
		}

		public override string Text
		{
			get
			{
				// With Decimals 2, the value 1.23456789 is first rounded to 1.234568 and then
				// shown as "1.23". A negative Decimals falls through to the default ToString.
				float value = (float)Utils.RoundDouble(Value, 6);
				if (Decimals > 0)
					return (value.ToString("#0." + new string('0', Decimals)));
				else if (Decimals == 0)
					return (value.ToString("#0"));
				else
					return (value.ToString());
			}
			// Parsing uses the current culture, unlike the Storage setter.
			set { Value = float.Parse(value); }
		}

		override public ConfigurationParameterDataValidity Validity
		{
			get
			{
				if (Data == null)
					return ConfigurationParameterDataValidity.NoData;
				// The length is checked first because ToSingle needs 4 bytes at offset 0.
				if (Data.Length != 4)
					return ConfigurationParameterDataValidity.WrongLength;
				if ((float.IsNaN(Value)) || (float.IsInfinity(Value)) || (float.IsPositiveInfinity(Value)) || (float.IsNegativeInfinity(Value)))
					return ConfigurationParameterDataValidity.InvalidValue;
				return ConfigurationParameterDataValidity.Ok;
			}
		}

		public override string Storage
		{
			get { return (Value.ToString("R", CultureInfo.InvariantCulture)); }
			set { Value = float.Parse(value, CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// Gets and sets the numeric value.
		/// </summary>
		public decimal Number
		{
			// Convert.ToDecimal throws OverflowException for NaN, infinity or a float beyond the
			// decimal range.
			get { return (Convert.ToDecimal(Value)); }
			set { Value = Convert.ToSingle(value); }
		}

		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			var clone = new ParameterFloat32(Code, Read, Write, Group);
			clone.Decimals = this.Decimals;
			return clone;
		}
	}
}
