/*
 * Reads bytes one to three of the unsigned value as hours, minutes and seconds and leaves byte
 * zero at 0. It shows them as constant-format TimeSpan text, while Storage keeps the packed
 * integer in decimal through the base Text.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    internal partial class ParameterUInt32Time : ParameterUInt32
    {
        public int Hours { get { return this.Data[1]; } }
        public int Minutes { get { return this.Data[2]; } }
        public int Seconds { get { return this.Data[3]; } }
        /// <summary>
        /// Only the Hours, Minutes and Seconds components are packed, so whole days are not stored;
        /// on a little-endian machine 13:45:30 gives Data [0, 13, 45, 30], and Text shows
        /// "13:45:30".
        /// </summary>
        public TimeSpan Time { get { return new TimeSpan(this.Hours, this.Minutes, this.Seconds); } set { this.Value = (UInt32)(value.Hours << 8 | value.Minutes << 16 | value.Seconds << 24); } }

        public override string Text
        {
            get { return this.Time.ToString("c"); }
            set { this.Time = TimeSpan.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                if (base.Validity != ConfigurationParameterDataValidity.Ok)
                    return base.Validity;

                if (!Utils.IsValidTime(this.Hours, this.Minutes, this.Seconds))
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
            return new ParameterUInt32Time(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
