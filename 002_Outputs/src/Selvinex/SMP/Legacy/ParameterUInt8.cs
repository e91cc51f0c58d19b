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
				return Data[0];
			}
			set
			{
				Byte[] unkown = new[] { value };
				this.Data = unkown; 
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
				String str = value;
				this.Value = Byte.Parse(str);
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
				return (Decimal) this.Value;
			}
			set
			{
				Decimal val = value;
				this.Value = Convert.ToByte(val);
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
