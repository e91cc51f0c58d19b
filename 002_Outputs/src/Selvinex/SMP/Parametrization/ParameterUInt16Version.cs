/*
 * Displays the unsigned two-byte value through Smp.FormatVersion, while Storage keeps the plain
 * decimal form from the base Text.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 2 Bytes grossen Parameter vom Typ unsigned Short dar
    /// </summary>
    internal partial class ParameterUInt16Version : ParameterUInt16
    {
        public override string Text
        {
            get { return Smp.FormatVersion(this.Value); }
            set
            {
                Version version = Version.Parse(value);
                // Packs the major number times 100 plus the minor number, so "1.5" becomes 105 and
                // "2.12" becomes 212; build and revision are dropped.
                this.Value = Convert.ToUInt16(version.Major * 100 + version.Minor);
            }
        }

        public override string Storage
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            return new ParameterUInt16Version(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
