/*
 * Shows the unsigned two-byte value as four-digit hex, while Storage calls the base Text and so
 * keeps the decimal form, for example "255".
 */
using System;
using System.Globalization;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 2 Bytes grossen Parameter vom Typ unsigned Short dar
    /// </summary>
    internal partial class ParameterUInt16Hex : ParameterUInt16
    {
        public override string Text
        {
            // 255 shows as "0x00FF"; on write only a lowercase "0x" prefix is removed before hex
            // parsing.
            get { return string.Format("0x{0:X4}", this.Value); }
            set { this.Value = UInt16.Parse(value.Replace("0x", string.Empty), NumberStyles.HexNumber); }
        }

        public override string Storage
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            return new ParameterUInt16Hex(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
