/*
 * Stores a four-byte float parameter in Data and presents it three ways: Text for display with a
 * set number of decimals, Storage as an invariant round-trip string, and Number as a decimal.
 * Validity checks the raw bytes before Value is relied on. Cloning copies Decimals separately
 * after the constructor call.
 */
using System;
using System.Globalization;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    internal partial class ParameterFloat32 : ConfigurationParameter, INumericValue
    {
        private int decimals;

        /// <summary>
        /// Gibt die Anzahl der anzuzeigenden Nachkommastellen (Liest den entsprechenden Wert aus der XML aus)
        /// </summary>
        public int Decimals
        {
            get { return this.decimals; }
            private set { this.decimals = value; }
        }

        public float Value
        {
            get { return BitConverter.ToSingle(this.Data, 0); }
            set { this.Data = BitConverter.GetBytes(value); }
        }

        public override string Text
        {
            get
            {
                // Rounds to six places first; with Decimals 2, 3.14159 becomes "3.14", with 0 it
                // becomes "3", and a negative Decimals falls back to the default float format.
                float f = (float)Utils.RoundDouble(this.Value, 6);

                if (this.Decimals > 0)
                    return f.ToString("0." + new string('0', this.Decimals));
                else
                    if (this.Decimals == 0)
                        return f.ToString("0");
                    else
                        return f.ToString();
            }
            // Parses with the current culture, unlike Storage, which uses the invariant culture.
            set { this.Value = float.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                if (Data == null)
                    return ConfigurationParameterDataValidity.NoData;

                if (Data.Length != 4)
                    return ConfigurationParameterDataValidity.WrongLength;

                float f = this.Value;

                // NaN and either infinity count as invalid even though all four bytes are present.
                if (float.IsNaN(f) || float.IsInfinity(f) || float.IsPositiveInfinity(f) || float.IsNegativeInfinity(f))
                    return ConfigurationParameterDataValidity.InvalidValue;

                return ConfigurationParameterDataValidity.Ok;
            }
        }

        public override string Storage
        {
            // The "R" format with the invariant culture writes text that parses back to the same
            // float in any culture.
            get { return this.Value.ToString("R", CultureInfo.InvariantCulture); }
            set { this.Value = float.Parse(value, CultureInfo.InvariantCulture); }
        }

        public decimal Number
        {
            get { return Convert.ToDecimal(this.Value); }
            set { this.Value = Convert.ToSingle(value); }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            ParameterFloat32 p = new ParameterFloat32(this.Code, this.Read, this.Write, this.Group);
            p.Decimals = this.Decimals;
            return p;
        }
    }
}
