/*
 * Reads the four data bytes as century, year within the century, month and day, and shows them as
 * yyyy-MM-dd text. Storage keeps the packed integer in decimal through the base Text. Validity
 * applies the base length checks first and then the calendar check.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 4 Byte grossen Parameter vom Typ unsigned Int dar
    /// </summary>
    internal partial class ParameterUInt32Date : ParameterUInt32
    {
        /// <summary>
        /// Jahr
        /// </summary>
        public int Year { get { return this.Data[0] * 100 + this.Data[1]; } }
        /// <summary>
        /// Monat
        /// </summary>
        public int Month { get { return this.Data[2]; } }
        /// <summary>
        /// Tag
        /// </summary>
        public int Day { get { return this.Data[3]; } }
        /// <summary>
        /// Datum zurueck
        /// </summary>
        public DateTime Date { get { return new DateTime(this.Year, this.Month, this.Day); } set { this.Value = (UInt32)(value.Date.Year/100 | value.Date.Year%100 << 8 | value.Date.Month << 16 | value.Date.Date.Day <<24); } }

        /// <summary>
        /// The Date setter puts the century in the low byte, so on a little-endian machine
        /// 2024-03-15 gives Data [20, 24, 3, 15], and Year reads back 20*100+24 = 2024.
        /// </summary>
        public override string Text
        {
            get { return this.Date.ToString("yyyy-MM-dd"); }
            set { this.Date = DateTime.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                if (base.Validity != ConfigurationParameterDataValidity.Ok)
                    return base.Validity;

                // Year, Month and Day come straight from raw bytes, so their combination is
                // checked here before the Date getter builds a DateTime from them.
                if (!Utils.IsValidDate(Year, Month, Day))
                    return ConfigurationParameterDataValidity.InvalidValue;

                return base.Validity;
            }
        }

        public override string Storage
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            return new ParameterUInt32Date(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
