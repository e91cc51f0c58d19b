using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 2 Byte grossen Parameter vom Typ ENUM dar
    /// </summary>
    internal partial class ParameterEnumeration : KeyParameter
    {
        /// <summary>
        /// Gibt die Speicherlaenge of 2 Bytes zurueck
        /// </summary>
        protected override int Length { get { return 2; } }

        /// <summary>
        /// Gibt den Zahlenwert als Zeichenkette zurueck
        /// </summary>
        public override string Storage
        {
            get { return this.Number.ToString(); }
        }

        /// <summary>
        /// Gibt den Wert des Parameters
        /// </summary>
        public override decimal Number
        {
            // Reads the two bytes in host order; Data must hold at least 2 bytes.
            get { return BitConverter.ToUInt16(this.Data, 0); }
            // Convert.ToUInt16 rounds and throws OverflowException outside 0 to 65535, e.g. for
            // 70000.
            set { this.Data = BitConverter.GetBytes(Convert.ToUInt16(value)); }
        }

        /// <summary>
        /// Gibt eine tiefe Kopie des Parameters zurueck
        /// </summary>
        /// <returns></returns>
        protected override KeyParameter CloneKeyParameter()
        {
            // No items are passed because CloneConfigurationParameter copies the keys afterwards.
            return new ParameterEnumeration(this.Code, this.Read, this.Write, this.Group, new Enum[0]);
        }
    }
}
