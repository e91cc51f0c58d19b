/*
 * Wraps a one-byte key parameter as a bool. Value decodes and encodes the shared Data array, and
 * Storage and Number convert through Value to text and to decimal.
 */
using System;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Stellt einen 1 Byte grossen Parameter vom Typ BOOLEAN dar
    /// </summary>
    internal partial class ParameterBoolean : KeyParameter
    {
        /// <summary>
        /// Gibt true oder false zurueck
        /// </summary>
        public bool Value
        {
            // BitConverter.ToBoolean reads only Data[0] and treats any nonzero byte as true.
            get { return BitConverter.ToBoolean(this.Data, 0); }
            set { this.Data = BitConverter.GetBytes(value); }
        }

        protected override int Length
        {
            get { return 1; }
        }


        public override string Storage
        {
            // Gives "true" or "false" in lower case; Boolean.Parse on write accepts either case
            // and throws on other text.
            get { return this.Value.ToString().ToLower(); }
            set { this.Value = Boolean.Parse(value); }
        }

        public override decimal Number
        {
            // true maps to 1 and false to 0; on write any nonzero decimal becomes true.
            get { return Convert.ToDecimal(this.Value); }
            set { this.Value = Convert.ToBoolean(value); }
        }


        protected override KeyParameter CloneKeyParameter()
        {
            return new ParameterBoolean(this.Code, this.Read, this.Write, this.Group);
        }
    }
}
