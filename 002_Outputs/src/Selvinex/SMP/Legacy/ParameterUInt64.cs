/*
 * Holds an eight-byte unsigned integer parameter in the Data array. Value converts it with
 * BitConverter in the machine's byte order, Text and Number go through Value, and Validity accepts
 * Data only when it is present and exactly eight bytes long.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter vom Datentyp UINT64. Der Wertebereich liegt zwischen 0...18446744073709551615.
	/// </summary>
	internal partial class ParameterUInt64 : ConfigurationParameter, INumericValue
	{
		#region Properties

		/// <summary>
		/// Uint64-Rohdaten.
		/// </summary>
		public UInt64 Value
		{
			get
			{
				// Reads eight bytes from index 0, so extra bytes in a longer array are ignored and
				// a shorter array makes BitConverter throw.
				return BitConverter.ToUInt64(this.Data, 0);
			}
			set
			{
				this.Data = BitConverter.GetBytes(value);
			}
		}

		#endregion

		#region Core.ConfigurationParameter

		public override String Text
		{
			get
			{
				return this.Value.ToString();
			}
			set
			{
				this.Value = UInt64.Parse(value);
			}
		}

		public override ConfigurationParameterDataValidity Validity
	    {
		    get
		    {
				if (this.Data == null)
					{ return ConfigurationParameterDataValidity.NoData; }
				if (this.Data.Length != 8)
					{ return ConfigurationParameterDataValidity.WrongLength; }

				return ConfigurationParameterDataValidity.Ok;
			}
		}

		#endregion

		#region INumericValue

		public decimal Number
		{
			get
			{
				return this.Value;
			}
			set
			{
				// Decimals round to the nearest integer with ties going to even, and negative
				// values throw OverflowException.
				this.Value = Convert.ToUInt64(value);
			}
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie des Configuration Parameters.
		/// </summary>
		/// <returns>Kopie des Parameters.</returns>
		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt64(this.Code,
			                           this.Read,
			                           this.Write,
			                           this.Group);
		}
	}
}
