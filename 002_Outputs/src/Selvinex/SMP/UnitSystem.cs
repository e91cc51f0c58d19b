/*
 * Wraps the module's unit-system parameter: it exposes the parameter's numeric value as an
 * SmpUnitType and maps that type to localized unit strings for range, velocity, acceleration and
 * jerk. Unit types ordered after UNIT_INTERN count as integer-based, and those up to and including
 * it count as floating. When a valid, defined type is replaced by a different defined one, the
 * SetNumericValue override first rescales the valid DT_VAR32 parameters found in the same
 * ModuleConfiguration and rewrites their raw bytes, and only then stores the new type. The static
 * ratios table, indexed by the unit type's integer value, drives the rescaling of motion
 * quantities.
 */
namespace Selvinex.SMP
{
    #region System

    using System;
    using System.Collections.Generic;
    using System.Text;

    #endregion

    using Selvinex.Common;

    #region  Class: UnitSystem

    /// <summary>
    /// Represents the UnitSystem parameter (0x7D75), in terms of conversion between physical
    /// units and integer units.
    /// </summary>
    public class UnitSystem : ModuleParameter
    {
        #region Constants
        /// <summary>
        /// Parameter code this class is bound to, exposed as a constant so it can be compared
        /// without an instance.
        /// </summary>
        public const SmpAdiParamCode PARAMETER_CODE = SmpAdiParamCode.UnitSystem;
        #endregion

        #region Constructor
        /// <summary>
        /// Passes the descriptor and owning configuration to the base; AdjustParameters later
        /// searches that same Configuration for the parameters it converts.
        /// </summary>
        public UnitSystem(ParameterDescriptor descriptor, ModuleConfiguration configuration)
            : base(descriptor, configuration)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a type of the unit specified by current system.
        /// </summary>
        public SmpUnitType Type
        {
            get
            {
                // The stored value is a double, so it is truncated to int before the enum cast;
                // 3.7 reads as the type with value 3. The cast does not check that the result is a
                // defined member, so an out-of-range value passes through here and fails later in
                // the unit-string getters.
                return (SmpUnitType)(int)this.NumericValue;
            }
            set
            {
                // Routes through NumericValue, so setting Type triggers the SetNumericValue
                // override and with it the conversion of dependent parameters.
                this.NumericValue = (int)value;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether current system uses integer based units.
        /// </summary>
        public bool IsInteger
        {
            get
            {
                // Relies on the enum's ordering: every type whose value is above UNIT_INTERN is an
                // integer unit. An invalid parameter reports false whatever its stored number is.
                return this.IsValid && this.Type > SmpUnitType.UNIT_INTERN;
            }
        }

        /// <summary>
        /// Gets the range unit(s) specified by current system.
        /// </summary>
        public string RangeUnit
        {
            get
            {
                // Any Type outside the ten listed cases, for example an undefined integer left in
                // NumericValue, lands in the default branch and throws NotSupportedException.
                // Callers should check the value before asking for a unit string.
                switch (this.Type)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetre);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.Metre);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.Inch);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.Rad);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.Degree);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.Rotation);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetre);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegree);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInch);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegree);
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Gets the velocity unit(s) specified by current system.
        /// </summary>
        public string VelocityUnit
        {
            get
            {
                // Same ten cases as RangeUnit, each mapped to its per-second unit. Adding a new
                // unit type means extending all four switches, or the new type throws here.
                switch (this.Type)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.MetrePerSecond);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.InchPerSecond);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.RadPerSecond);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.DegreePerSecond);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.RotationPerSecond);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInchPerSecond);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond);
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Gets the acceleration unit(s) specified by current system.
        /// </summary>
        public string AccelerationUnit
        {
            get
            {
                // Mirrors VelocityUnit with the per-second-squared codes; an unsupported Type
                // throws in the same way.
                switch (this.Type)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond2);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.MetrePerSecond2);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.InchPerSecond2);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.RadPerSecond2);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.DegreePerSecond2);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.RotationPerSecond2);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond2);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond2);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInchPerSecond2);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond2);
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Gets the jerk unit(s) specified by current system.
        /// </summary>
        public string JerkUnit
        {
            get
            {
                // Mirrors the other unit getters with the per-second-cubed codes; an unsupported
                // Type throws in the same way.
                switch (this.Type)
                {
                    case SmpUnitType.UNIT_MM:
                        return Localizer.GetString(SmpUnitCode.MilliMetrePerSecond3);
                    case SmpUnitType.UNIT_M:
                        return Localizer.GetString(SmpUnitCode.MetrePerSecond3);
                    case SmpUnitType.UNIT_INCH:
                        return Localizer.GetString(SmpUnitCode.InchPerSecond3);
                    case SmpUnitType.UNIT_RAD:
                        return Localizer.GetString(SmpUnitCode.RadPerSecond3);
                    case SmpUnitType.UNIT_GRAD:
                        return Localizer.GetString(SmpUnitCode.DegreePerSecond3);
                    case SmpUnitType.UNIT_INTERN:
                        return Localizer.GetString(SmpUnitCode.RotationPerSecond3);
                    case SmpUnitType.UNIT_MICRO_M_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroMetrePerSecond3);
                    case SmpUnitType.UNIT_MICRO_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroDegreePerSecond3);
                    case SmpUnitType.UNIT_MICRO_INCH_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MicroInchPerSecond3);
                    case SmpUnitType.UNIT_MILLI_GRAD_INTEGER:
                        return Localizer.GetString(SmpUnitCode.MilliDegreePerSecond3);
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        #region Overridden Methods

        /// <summary>
        /// Conversion runs only if the parameter already held a valid value, both the old and the
        /// new number name defined SmpUnitType members, and the number actually changes. A first
        /// load onto an invalid parameter, or an undefined type, therefore stores the value without
        /// touching other parameters.
        /// </summary>
        protected override void SetNumericValue(double value)
        {
            if (this.IsValid
                && Enum.IsDefined(typeof(SmpUnitType), (SmpUnitType)(int)this.NumericValue)
                && Enum.IsDefined(typeof(SmpUnitType), (SmpUnitType)(int)value)
                && this.NumericValue != value)
            {
                // Runs before base.SetNumericValue, while NumericValue still holds the old type,
                // which is why the old type can be read straight from it here.
                this.AdjustParameters((SmpUnitType)(int)this.NumericValue, (SmpUnitType)(int)value);
            }

            // Stored in every case, including when AdjustParameters was skipped.
            base.SetNumericValue(value);
        }

        #endregion

        /// <summary>
        /// Converts the other parameters from the before unit system to the after one in two
        /// passes. The first pass computes every new raw value into pending; the second writes
        /// them. Because of this, each result comes from values read before any write in this call.
        /// </summary>
        private void AdjustParameters(SmpUnitType before, SmpUnitType after)
        {
            List<KeyValuePair<ModuleParameter, byte[]>> pending = new List<KeyValuePair<ModuleParameter, byte[]>>();
            // Only 32-bit variable parameters that currently hold a valid value take part; invalid
            // ones keep their data unchanged.
            foreach (ModuleParameter parameter in this.Configuration.FindParameters((i) => { return (i.Descriptor.Type == SmpDataType.DT_VAR32 && i.IsValid); }))
            {
                double newValue = parameter.NumericValue;

                // A descriptor carries two unit formats, one used under floating unit systems and
                // one under integer systems. The boundary matches IsInteger: UNIT_INTERN itself
                // still counts as floating.
                SmpParamUnitFormat formatBefore = (before <= SmpUnitType.UNIT_INTERN) ? parameter.Descriptor.Floating : parameter.Descriptor.Integer;
                SmpParamUnitFormat formatAfter = (after <= SmpUnitType.UNIT_INTERN) ? parameter.Descriptor.Floating : parameter.Descriptor.Integer;

                // Motion quantities keep their kind across systems and are rescaled by the ratio
                // table. Electrical, time, frequency and similar quantities instead change prefix
                // between their floating and integer formats, and the value is scaled by the
                // matching power of ten. Any other pair, including an identical non-motion format
                // on both sides, leaves the number unchanged but still re-encodes it below.
                if ((formatBefore == SmpParamUnitFormat.Range && formatAfter == SmpParamUnitFormat.Range) ||
                    (formatBefore == SmpParamUnitFormat.Velocity && formatAfter == SmpParamUnitFormat.Velocity) ||
                    (formatBefore == SmpParamUnitFormat.Acceleration && formatAfter == SmpParamUnitFormat.Acceleration) ||
                    (formatBefore == SmpParamUnitFormat.Jerk && formatAfter == SmpParamUnitFormat.Jerk))
                {
                    // Both lookups use the unit type's integer value as the index. For types with
                    // values 0 and 6, whose table entries are 1 and 1000, converting from 0 to 6
                    // turns 2.5 into 2.5 × 1000 / 1 = 2500. Converting back divides by 1000 again.
                    newValue *= ratios[(int)after] / ratios[(int)before];
                }
                else if ((formatBefore == SmpParamUnitFormat.Ampere && formatAfter == SmpParamUnitFormat.MilliAmpere) ||
                    (formatBefore == SmpParamUnitFormat.MilliAmpere && formatAfter == SmpParamUnitFormat.MicroAmpere) ||
                    (formatBefore == SmpParamUnitFormat.Second && formatAfter == SmpParamUnitFormat.MilliSecond) ||
                    (formatBefore == SmpParamUnitFormat.MilliSecond && formatAfter == SmpParamUnitFormat.MicroSecond) ||
                    (formatBefore == SmpParamUnitFormat.Volt && formatAfter == SmpParamUnitFormat.MilliVolt) ||
                    (formatBefore == SmpParamUnitFormat.MilliVolt && formatAfter == SmpParamUnitFormat.MicroVolt) ||
                    (formatBefore == SmpParamUnitFormat.Ohm && formatAfter == SmpParamUnitFormat.MilliOhm) ||
                    (formatBefore == SmpParamUnitFormat.MilliOhm && formatAfter == SmpParamUnitFormat.MicroOhm) ||
                    (formatBefore == SmpParamUnitFormat.Henry && formatAfter == SmpParamUnitFormat.MilliHenry) ||
                    (formatBefore == SmpParamUnitFormat.MilliHenry && formatAfter == SmpParamUnitFormat.MicroHenry) ||
                    (formatBefore == SmpParamUnitFormat.NewtonMetrePerAmpere && formatAfter == SmpParamUnitFormat.MilliNewtonMetrePerAmpere) ||
                    (formatBefore == SmpParamUnitFormat.MilliNewtonMetrePerAmpere && formatAfter == SmpParamUnitFormat.MicroNewtonMetrePerAmpere) ||
                    (formatBefore == SmpParamUnitFormat.KiloHertz && formatAfter == SmpParamUnitFormat.Hertz) ||
                    (formatBefore == SmpParamUnitFormat.MegaHertz && formatAfter == SmpParamUnitFormat.KiloHertz) ||
                    (formatBefore == SmpParamUnitFormat.KiloBaud && formatAfter == SmpParamUnitFormat.Baud) ||
                    (formatBefore == SmpParamUnitFormat.MegaBaud && formatAfter == SmpParamUnitFormat.KiloBaud) ||
                    (formatBefore == SmpParamUnitFormat.KiloBit && formatAfter == SmpParamUnitFormat.Bit) ||
                    (formatBefore == SmpParamUnitFormat.MegaBit && formatAfter == SmpParamUnitFormat.KiloBit) ||
                    (formatBefore == SmpParamUnitFormat.VoltPerAmpere && formatAfter == SmpParamUnitFormat.MilliVoltPerAmpere) ||
                    (formatBefore == SmpParamUnitFormat.MilliVoltPerAmpere && formatAfter == SmpParamUnitFormat.MicroVoltPerAmpere) ||
                    (formatBefore == SmpParamUnitFormat.NewtonMetreSecondPerRad && formatAfter == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad) ||
                    (formatBefore == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad && formatAfter == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
                {
                    // Note: exceptions under following exceptions are all special cases as the 'Definition' had been
                    // specified that way.
                    newValue *= 1E+3;
                }
                else if ((formatBefore == SmpParamUnitFormat.Ampere && formatAfter == SmpParamUnitFormat.MicroAmpere) ||
                    (formatBefore == SmpParamUnitFormat.Second && formatAfter == SmpParamUnitFormat.MicroSecond) ||
                    (formatBefore == SmpParamUnitFormat.Volt && formatAfter == SmpParamUnitFormat.MicroVolt) ||
                    (formatBefore == SmpParamUnitFormat.Ohm && formatAfter == SmpParamUnitFormat.MicroOhm) ||
                    (formatBefore == SmpParamUnitFormat.Henry && formatAfter == SmpParamUnitFormat.MicroHenry) ||
                    (formatBefore == SmpParamUnitFormat.NewtonMetrePerAmpere && formatAfter == SmpParamUnitFormat.MicroNewtonMetrePerAmpere) ||
                    (formatBefore == SmpParamUnitFormat.MegaHertz && formatAfter == SmpParamUnitFormat.Hertz) ||
                    (formatBefore == SmpParamUnitFormat.MegaBaud && formatAfter == SmpParamUnitFormat.Baud) ||
                    (formatBefore == SmpParamUnitFormat.MegaBit && formatAfter == SmpParamUnitFormat.Bit) ||
                    (formatBefore == SmpParamUnitFormat.VoltPerAmpere && formatAfter == SmpParamUnitFormat.MicroVoltPerAmpere) ||
                    (formatBefore == SmpParamUnitFormat.NewtonMetreSecondPerRad && formatAfter == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
                {
                    // Note: see remark above.
                    newValue *= 1E+6;
                }
                else if ((formatAfter == SmpParamUnitFormat.Ampere && formatBefore == SmpParamUnitFormat.MilliAmpere) ||
                    (formatAfter == SmpParamUnitFormat.MilliAmpere && formatBefore == SmpParamUnitFormat.MicroAmpere) ||
                    (formatAfter == SmpParamUnitFormat.Second && formatBefore == SmpParamUnitFormat.MilliSecond) ||
                    (formatAfter == SmpParamUnitFormat.MilliSecond && formatBefore == SmpParamUnitFormat.MicroSecond) ||
                    (formatAfter == SmpParamUnitFormat.Volt && formatBefore == SmpParamUnitFormat.MilliVolt) ||
                    (formatAfter == SmpParamUnitFormat.MilliVolt && formatBefore == SmpParamUnitFormat.MicroVolt) ||
                    (formatAfter == SmpParamUnitFormat.Ohm && formatBefore == SmpParamUnitFormat.MilliOhm) ||
                    (formatAfter == SmpParamUnitFormat.MilliOhm && formatBefore == SmpParamUnitFormat.MicroOhm) ||
                    (formatAfter == SmpParamUnitFormat.Henry && formatBefore == SmpParamUnitFormat.MilliHenry) ||
                    (formatAfter == SmpParamUnitFormat.MilliHenry && formatBefore == SmpParamUnitFormat.MicroHenry) ||
                    (formatAfter == SmpParamUnitFormat.NewtonMetrePerAmpere && formatBefore == SmpParamUnitFormat.MilliNewtonMetrePerAmpere) ||
                    (formatAfter == SmpParamUnitFormat.MilliNewtonMetrePerAmpere && formatBefore == SmpParamUnitFormat.MicroNewtonMetrePerAmpere) ||
                    (formatAfter == SmpParamUnitFormat.KiloHertz && formatBefore == SmpParamUnitFormat.Hertz) ||
                    (formatAfter == SmpParamUnitFormat.MegaHertz && formatBefore == SmpParamUnitFormat.KiloHertz) ||
                    (formatAfter == SmpParamUnitFormat.KiloBaud && formatBefore == SmpParamUnitFormat.Baud) ||
                    (formatAfter == SmpParamUnitFormat.MegaBaud && formatBefore == SmpParamUnitFormat.KiloBaud) ||
                    (formatAfter == SmpParamUnitFormat.KiloBit && formatBefore == SmpParamUnitFormat.Bit) ||
                    (formatAfter == SmpParamUnitFormat.MegaBit && formatBefore == SmpParamUnitFormat.KiloBit) ||
                    (formatAfter == SmpParamUnitFormat.VoltPerAmpere && formatBefore == SmpParamUnitFormat.MilliVoltPerAmpere) ||
                    (formatAfter == SmpParamUnitFormat.MilliVoltPerAmpere && formatBefore == SmpParamUnitFormat.MicroVoltPerAmpere) ||
                    (formatAfter == SmpParamUnitFormat.NewtonMetreSecondPerRad && formatBefore == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad) ||
                    (formatAfter == SmpParamUnitFormat.MilliNewtonMetreSecondPerRad && formatBefore == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
                {
                    // Reverse of the 1E+3 branch: going from the finer prefix back to the coarser
                    // one, for example MilliAmpere to Ampere, turns 1500 into 1.5.
                    newValue /= 1000;
                }
                else if ((formatAfter == SmpParamUnitFormat.Ampere && formatBefore == SmpParamUnitFormat.MicroAmpere) ||
                    (formatAfter == SmpParamUnitFormat.Second && formatBefore == SmpParamUnitFormat.MicroSecond) ||
                    (formatAfter == SmpParamUnitFormat.Volt && formatBefore == SmpParamUnitFormat.MicroVolt) ||
                    (formatAfter == SmpParamUnitFormat.Ohm && formatBefore == SmpParamUnitFormat.MicroOhm) ||
                    (formatAfter == SmpParamUnitFormat.Henry && formatBefore == SmpParamUnitFormat.MicroHenry) ||
                    (formatAfter == SmpParamUnitFormat.NewtonMetrePerAmpere && formatBefore == SmpParamUnitFormat.MicroNewtonMetrePerAmpere) ||
                    (formatAfter == SmpParamUnitFormat.MegaHertz && formatBefore == SmpParamUnitFormat.Hertz) ||
                    (formatAfter == SmpParamUnitFormat.MegaBaud && formatBefore == SmpParamUnitFormat.Baud) ||
                    (formatAfter == SmpParamUnitFormat.MegaBit && formatBefore == SmpParamUnitFormat.Bit) ||
                    (formatAfter == SmpParamUnitFormat.VoltPerAmpere && formatBefore == SmpParamUnitFormat.MicroVoltPerAmpere) ||
                    (formatAfter == SmpParamUnitFormat.NewtonMetreSecondPerRad && formatBefore == SmpParamUnitFormat.MicroNewtonMetreSecondPerRad))
                {
                    // Reverse of the 1E+6 branch: for example a MicroSecond value of 2500000
                    // becomes 2.5 Second.
                    newValue /= 1E+6;
                }

                // The encoding follows the target system. For integer systems the value is rounded
                // by Convert.ToInt32, which uses banker's rounding (2.5 becomes 2) and throws
                // OverflowException outside the Int32 range; otherwise it is narrowed to a 4-byte
                // float. BitConverter writes the bytes in the machine's byte order.
                pending.Add(new KeyValuePair<ModuleParameter, byte[]>(parameter, (after > SmpUnitType.UNIT_INTERN) ? BitConverter.GetBytes(Convert.ToInt32(newValue)) : BitConverter.GetBytes(Convert.ToSingle(newValue))));
            }

            // Writes happen only after every parameter has been converted, so a failure such as an
            // overflow above leaves all parameters untouched.
            foreach (KeyValuePair<ModuleParameter, byte[]> item in pending)
            {
                // Replaces the parameter's raw data directly with the encoded bytes built for the
                // target system.
                item.Key.Data = item.Value;
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// One entry per unit type, indexed by the type's integer value, so the order must follow
        /// the SmpUnitType values exactly. Only the quotient of two entries is used, so each entry
        /// matters only relative to the others.
        /// </summary>
        private static readonly double[] ratios = {
            1,  0.001, 0.03937,    6.283185307179586,   360,     1,             1000,        3.6E+8,   39370,    360000 };

        #endregion
    }

    #endregion
}
