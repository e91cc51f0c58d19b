using System;

namespace Selvinex.SMP
{
    /// <summary>
    /// Represents the transmission ratio of a gear wheel pair according to the SMP.
    /// </summary>
    internal class GearRatio : ModuleParameter
    {
        public const SmpAdiParamCode PARAMETER_CODE_RATIO_1 = SmpAdiParamCode.Ratio0;

        public const SmpAdiParamCode PARAMETER_CODE_RATIO_2 = SmpAdiParamCode.Ratio1;

        public GearRatio(ParameterDescriptor descriptor, ModuleConfiguration configuration)
            : base(descriptor, configuration)
        {
        }

        /// <summary>
        /// Dependent parameters are rescaled before the base stores the new ratio, because
        /// AdjustParameters still needs the old ratio read from NumericValue.
        /// </summary>
        protected override void SetNumericValue(double value)
        {
            // There is no rescale when either ratio is not positive (it would divide by zero or
            // flip signs), when the ratio is unchanged, or when the parameter is invalid or
            // irrelevant.
            if (IsValid && NumericValue > 0f && value > 0f && NumericValue != value && !IsIrrelevant)
                // Skip the adjustment when the module uses its internal unit system.
                if (Configuration != null && (!Configuration.UnitSystem.IsValid || Configuration.UnitSystem.Type != SmpUnitType.UNIT_INTERN))
                    AdjustParameters(NumericValue, value);

            base.SetNumericValue(value);
        }

        /// <summary>
        /// Corrects the values of parameters that depend on the transmission.
        /// </summary>
        /// <param name="before">The pre-change value of the gear ratio.</param>
        /// <param name="after">The new value of the gear ratio.</param>
        private void AdjustParameters(double before, double after)
        {
            // Every valid numeric gear-dependent parameter scales by old over new ratio; for
            // example, a change from 2 to 4 turns 100 into 50.
            foreach (ModuleParameter parameter in Configuration.FindParameters(i => (i.Descriptor.Gear && i.IsNumeric && i.IsValid)))
                parameter.NumericValue *= before / after;
        }
    }
}
