using System;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Konkreter Konfigurationsparameter der einer Zeit entspricht. Diese wird als UINT32 gespeichert.
	/// </summary>
	internal partial class ParameterUInt32Time : ParameterUInt32
	{
		#region Properties

		/// <summary>
		/// Stunde aus einer Zeit.
		/// </summary>
		public Int32 Hours
		{
			get
			{
				// Byte 0 is never used; hours, minutes and seconds sit in bytes 1 to 3, which
				// matches the shifts in the Time setter.
				return Data[1];
			}
		}

		/// <summary>
		/// Minuten aus einer Zeit.
		/// </summary>
		public Int32 Minutes
		{
			get
			{
				return Data[2];
			}
		}

		/// <summary>
		/// Sekunden aus einer Zeit.
		/// </summary>
		public Int32 Seconds
		{
			get
			{
				return Data[3];
			}
		}

		/// <summary>
		/// System Zeitinterval.
		/// </summary>
		public TimeSpan Time
		{
			get
			{
				// TimeSpan carries over minutes and seconds above 59, so 0 hours and 75 minutes
				// reads as 1:15.
				return new TimeSpan(this.Hours, this.Minutes, this.Seconds);
			}
			set
			{
				// Only the Hours component is kept, so the days of a span are dropped; 1.02:00:00
				// is stored as 2 hours.
				Value = ((UInt32)(value.Hours << 8 | value.Minutes << 16 | value.Seconds << 24));
			}
		}

		#endregion

		#region Core.ConfigurationParameter

		public override String Text
		{
			get
			{
				// The "hh" format shows only the hours component, so spans of a day or more lose
				// their days in the text.
				return this.Time.ToString("hh\\:mm\\:ss");
			}
			set
			{
				this.Time = TimeSpan.Parse(value);
			}
		}

		public override ConfigurationParameterDataValidity Validity
	    {
		    get
		    {
				if (base.Validity != ConfigurationParameterDataValidity.Ok)
					{ return base.Validity; }

				if (!Selvinex.Common.Utils.IsValidTime(this.Hours, this.Minutes, this.Seconds))
					{ return ConfigurationParameterDataValidity.InvalidValue; }

				return base.Validity;
			}
		}

		public override String Storage
		{
			get
			{
				// Files store the raw UInt32 number rather than the formatted time.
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
			return new ParameterUInt32Time(this.Code,
			                               this.Read,
			                               this.Write,
			                               this.Group);
		}
	}
}
