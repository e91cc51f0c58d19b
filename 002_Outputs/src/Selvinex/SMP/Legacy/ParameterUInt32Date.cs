using System;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter der einem Datum entspricht. Diese werden als UINT32 gespeichert.
	/// </summary>
	internal partial class ParameterUInt32Date : ParameterUInt32
	{
		#region Properties

		/// <summary>
		/// Jahr aus Datum.
		/// </summary>
		public Int32 Year
		{
			get
			{
				// Byte 0 holds the century and byte 1 the year within it; for example, 12 and 34
				// give 1234.
				return ((Data[0] * 100) + Data[1]);
			}
		}

		/// <summary>
		/// Monat aus Datum.
		/// </summary>
		public Int32 Month
		{
			get
			{
				return Data[2];
			}
		}

		/// <summary>
		/// Tag aus Datum.
		/// </summary>
		public Int32 Day
		{
			get
			{
				return Data[3];
			}
		}

		/// <summary>
		/// System DateTime Datum.
		/// </summary>
		public DateTime Date
		{
			get
			{
				// This throws when the bytes do not form a real date, so check Validity before
				// reading Date.
				return new DateTime(this.Year, this.Month, this.Day);
			}
			set
			{
				DateTime val = value.Date;
				// Packs the date in the same layout the getters read: the century goes in the
				// lowest byte, then the year within the century, then the month, with the day in
				// the highest byte.
				Value = ((UInt32)(((val.Year / 100) | ((val.Year % 100) << 8)) | (val.Month << 16)) | (UInt32)(value.Date.Day << 24));
			}
		}

		#endregion

		#region Core.ConfigurationParameter

		public override String Text
		{
			get
			{
				return this.Date.ToString("yyyy/MM/dd");
			}
			set
			{
				// DateTime.Parse uses the current culture, so the same text can yield different
				// dates on different machines.
				this.Date = DateTime.Parse(value);
			}
		}

		public override ConfigurationParameterDataValidity Validity
	    {
		    get
		    {
				if (base.Validity != ConfigurationParameterDataValidity.Ok)
					{ return base.Validity; }

				if (!Utils.IsValidDate(this.Year, this.Month, this.Day))
					{ return ConfigurationParameterDataValidity.InvalidValue; }

				return base.Validity;
			}
		}

		public override String Storage
		{
			get
			{
				// Files store the raw UInt32 number rather than the formatted date, so stored
				// values do not depend on date formats.
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie des Configuration Parameters.
		/// </summary>
		/// <returns>Kopie des Parameters.</returns>
		protected override ConfigurationParameter CloneConfigurationParameter()
		{
			return new ParameterUInt32Date(this.Code,
			                               this.Read,
			                               this.Write,
			                               this.Group);
		}
	}
}
