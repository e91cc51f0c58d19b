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
				UInt32 val = value;
				this.Data = BitConverter.GetBytes(val);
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
				this.Value = UInt32.Parse(str);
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
				return (Decimal) this.Value;
			}
			set
			{
				Decimal val = value;
				this.Value = Convert.ToUInt32(val);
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
