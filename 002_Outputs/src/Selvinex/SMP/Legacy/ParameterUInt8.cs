/*
 * Holds a one-byte unsigned parameter whose value is Data[0]. Setting Value, Text or Number
 * replaces Data with a new one-element array, and Validity reports NoData for a null array and
 * WrongLength for any length other than one.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter vom Datentyp UINT8. Der Wertebereich liegt zwischen 0...255.
	/// </summary>
	internal partial class ParameterUInt8 : ConfigurationParameter, INumericValue
	{
		#region Properties

		/// <summary>
		/// UInt8-Rohdaten.
		/// </summary>
		public Byte Value
		{
			get
			{
				// Reads only the first byte, so it is Validity that flags an array of the wrong
				// length.
				return Data[0];
			}
			set
			{
				this.Data = new[] { value };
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
				this.Value = Byte.Parse(value);
			}
		}

		public override ConfigurationParameterDataValidity Validity
		{
			get
			{
				if (this.Data == null)
					{ return ConfigurationParameterDataValidity.NoData; }
				if (this.Data.Length != 1)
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
				// Convert.ToByte rounds ties to even and throws OverflowException outside 0 to
				// 255, so 255.6 rounds to 256 and throws.
				this.Value = Convert.ToByte(value);
			}
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie des Configuration Parameters.
		/// </summary>
		/// <returns>Kopie des Parameters.</returns>
		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt8(this.Code,
			                          this.Read,
			                          this.Write,
			                          this.Group);
		}
	}
}
