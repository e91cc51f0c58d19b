/*
 * Holds a signed two-byte parameter whose Value is decoded from Data with BitConverter. It is
 * shown and parsed as plain decimal text and exposed as a decimal Number.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 2 Bytes grossen ganzzahligerParameter dar
    /// </summary>
    internal partial class ParameterInt16 : ConfigurationParameter, INumericValue
    {
        /// <summary>
        /// Gibt den Wert den Parameters
        /// </summary>
        public Int16 Value { get { return BitConverter.ToInt16(this.Data, 0); } set { this.Data = BitConverter.GetBytes(value); } }

        public override string Text
        {
            get { return this.Value.ToString(); }
            set { this.Value = Int16.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                if (Data == null)
                    return ConfigurationParameterDataValidity.NoData;

                // A length other than two is reported before Value is read, since ToInt16 needs
                // two bytes from index 0.
                if (Data.Length != 2)
                    return ConfigurationParameterDataValidity.WrongLength;

                return ConfigurationParameterDataValidity.Ok;
            }
        }

        public decimal Number
        {
            get { return this.Value; }
            // Convert.ToInt16 rounds to the nearest even integer, so 2.5 becomes 2, and throws
            // OverflowException outside -32768 to 32767.
            set { this.Value = Convert.ToInt16(value); }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            return new ParameterInt16(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
