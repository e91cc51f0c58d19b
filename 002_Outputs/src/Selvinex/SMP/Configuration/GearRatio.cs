using System;

namespace Selvinex.SMP.Configuration
{
  /// <summary>
  /// Defines settings for gear ratio parameters that implement automatic unit adjustment.
  /// </summary>
  class GearRatio : ModuleParameter
  {
    // The parameter codes of the gear ratio parameters.
    public const SmpAdiParamCode PARAMETER_CODE_RATIO_1 = SmpAdiParamCode.Ratio0;
    public const SmpAdiParamCode PARAMETER_CODE_RATIO_2 = SmpAdiParamCode.Ratio1;

    /// <summary>
    /// A ratio change rescales every valid numeric gear parameter, but only when old and new values
    /// are positive and differ, this parameter is relevant, it has a configuration, and that unit
    /// system is invalid or not UNIT_INTERN.
    /// </summary>
    protected override void SetNumericValue(double value)
    {
      // We need the old values to calculate the adjustment factor.
      if (this.IsValid && this.NumericValue > 0.0 && value > 0.0 && this.NumericValue != value && !this.IsIrrelevant &&
          this.Configuration != null && (!this.Configuration.UnitSystem.IsValid || this.Configuration.UnitSystem.Type != SmpUnitType.UNIT_INTERN))
      {
        AdjustParameters(this.NumericValue, value);
      }

      base.SetNumericValue(value);
    }

    private void AdjustParameters(double before, double after)
    {
      foreach (ModuleParameter p in this.Configuration.FindParameters(
        delegate(ModuleParameter i) { return (i.Descriptor.Gear && i.IsNumeric && i.IsValid); }))
      {
        // Scaled by old over new: a ratio going from 2 to 4 halves each value, e.g. 100 becomes
        // 50.
        p.NumericValue *= before / after;
      }
    }
  }
}
