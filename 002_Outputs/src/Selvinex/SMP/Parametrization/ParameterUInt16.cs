/*
 * Holds an unsigned two-byte parameter read from and written to Data with BitConverter. Text and
 * Number both go through Value, and the Hex and Version variants derive from it and use its Text
 * as their Storage.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 2 Bytes grossen Parameter vom Typ unsigned Short dar
    /// </summary>
    internal partial class ParameterUInt16 : ConfigurationParameter, INumericValue
    {
        /// <summary>
        /// Gibt den Wert des Parameters
        /// </summary>
        public UInt16 Value { get { return BitConverter.ToUInt16(this.Data, 0); } set { this.Data = BitConverter.GetBytes(value); } }

        public override string Text
        {
            get { return this.Value.ToString(); }
            // UInt16.Parse uses the current culture and throws on text that is not a whole number
            // from 0 to 65535.
            set { this.Value = UInt16.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                if (Data == null)
                    return ConfigurationParameterDataValidity.NoData;

                if (Data.Length != 2)
                    return ConfigurationParameterDataValidity.WrongLength;

                return ConfigurationParameterDataValidity.Ok;
            }
        }

        public decimal Number
        {
            get { return this.Value; }
            // Fractions are rounded to the nearest even integer first; a result below 0 or above
            // 65535 throws OverflowException.
            set { this.Value = Convert.ToUInt16(value); }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            return new ParameterUInt16(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
