/*
 * Holds an unsigned eight-byte parameter read from and written to Data with BitConverter. It is
 * shown as decimal text and exposed as a decimal Number.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 8 Byte grossen Parameter vom Typ unsigned Long dar
    /// </summary>
    internal partial class ParameterUInt64 : ConfigurationParameter, INumericValue
    {
        /// <summary>
        /// Gibt den Wert des Parameters zurueck
        /// </summary>
        public UInt64 Value { get { return BitConverter.ToUInt64(this.Data, 0); } set { this.Data = BitConverter.GetBytes(value); } }

        public override string Text
        {
            get { return this.Value.ToString(); }
            set { this.Value = UInt64.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                if (Data == null)
                    return ConfigurationParameterDataValidity.NoData;

                // A length other than eight is reported before Value is read, since ToUInt64 needs
                // eight bytes from index 0.
                if (Data.Length != 8)
                    return ConfigurationParameterDataValidity.WrongLength;

                return ConfigurationParameterDataValidity.Ok;
            }
        }

        /// <summary>
        /// Every ulong fits in a decimal exactly; Convert.ToUInt64 rounds fractions to the nearest
        /// even integer and throws OverflowException for results below zero.
        /// </summary>
        public decimal Number { get { return this.Value; } set { this.Value = Convert.ToUInt64(value); } }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            return new ParameterUInt64(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
