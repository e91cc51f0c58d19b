/*
 * Holds an unsigned four-byte parameter decoded from Data with BitConverter and exposes it as
 * decimal Text and as a decimal Number. The Date and Time variants derive from it and build their
 * checks on its Validity.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 4 Byte grossen Parameter dar
    /// </summary>
    internal partial class ParameterUInt32 : ConfigurationParameter, INumericValue
    {
        /// <summary>
        /// Gibt den Wert des Parameters
        /// </summary>
        public UInt32 Value { get { return BitConverter.ToUInt32(this.Data, 0); } set { this.Data = BitConverter.GetBytes(value); } }

        public override string Text
        {
            get { return this.Value.ToString(); }
            set { this.Value = UInt32.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                if (Data == null)
                    return ConfigurationParameterDataValidity.NoData;

                // The Date and Time subclasses call this check first in their Validity, so their
                // reads of Data[0] to Data[3] there stay in range.
                if (Data.Length != 4)
                    return ConfigurationParameterDataValidity.WrongLength;

                return ConfigurationParameterDataValidity.Ok;
            }
        }

        /// <summary>
        /// Every uint fits in a decimal exactly; on write Convert.ToUInt32 rounds and throws
        /// OverflowException below 0 or above 4294967295.
        /// </summary>
        public decimal Number { get { return this.Value; } set { this.Value = Convert.ToUInt32(value); } }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            return new ParameterUInt32(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
