/*
 * Holds a four-byte unsigned integer parameter whose only state is the Data array. Value decodes
 * and encodes that array with BitConverter in the machine's byte order, and Text and Number both
 * convert through Value, so each write replaces Data with a new four-byte array.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter vom Datentyp UINT32. Der Wertebereich liegt zwischen 0...4294967295.
	/// </summary>
	internal partial class ParameterUInt32 : ConfigurationParameter, INumericValue
	{
		#region Properties

		/// <summary>
		/// UInt32-Rohdaten.
		/// </summary>
		public UInt32 Value
		{
			get
			{
				return BitConverter.ToUInt32(this.Data, 0);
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
				this.Value = UInt32.Parse(value);
			}
		}

		public override ConfigurationParameterDataValidity Validity
		{
			get
			{
				if (this.Data == null)
					{ return ConfigurationParameterDataValidity.NoData; }
				if (this.Data.Length != 4)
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
				// Convert.ToUInt32 rounds a decimal to the nearest integer with halves going to
				// the even value (2.5 gives 2, 3.5 gives 4), and throws OverflowException below 0
				// or above 4294967295.
				this.Value = Convert.ToUInt32(value);
			}
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie des Configuration Parameters.
		/// </summary>
		/// <returns>Kopie des Parameters.</returns>
		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt32(this.Code,
			                           this.Read,
			                           this.Write,
			                           this.Group);
		}
	}
}
