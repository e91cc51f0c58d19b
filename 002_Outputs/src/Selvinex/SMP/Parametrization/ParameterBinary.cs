/*
 * Shows a parameter's raw bytes as hyphen-separated hex pairs, as BitConverter.ToString gives
 * them, so bytes 0x1A and 0x2B read as "1A-2B"; the inherited Storage reads and writes through
 * Text.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Defines a binary parameter presentation parameter.
    /// </summary>
    internal partial class ParameterBinary : ConfigurationParameter
    {
        #region Methods

        public override string Text
        {
            get { return BitConverter.ToString(this.Data); }
            set { this.Data = Bytes.Parse(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                // Only a missing array is flagged; any length counts as valid.
                if (this.Data == null) return ConfigurationParameterDataValidity.NoData;
                return ConfigurationParameterDataValidity.Ok;
            }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            // The base Clone copies Data into this fresh instance.
            return new ParameterBinary(this.Code, this.Read, this.Write, this.Group);
        }

        #endregion Methods
    }
}
