using Selvinex.Common;
using SmpDataType = Selvinex.SMP.Module.SmpDataType;

namespace Selvinex.SMP.Configuration
{
  /// <summary>
  /// Defines and validates parameter configuration specifications.
  /// </summary>
  class ConfigurationSpecificationCondition : NumericalCondition
  {
    /// <summary>
    /// Code 0 marks a condition that applies to every parameter, not to one parameter.
    /// </summary>
    public const SmpAdiParamCode SUBJECT_ALL = (SmpAdiParamCode)0;

    /// <summary>
    /// Gets the affected parameter, <see cref="SUBJECT_ALL"/> for all parameters.
    /// </summary>
    public SmpAdiParamCode Subject
    {
      get { return subject; }
      private set { subject = value; }
    }
    private SmpAdiParamCode subject;

    public override string ToString()
    {
      // Puts the subject first, then the base numerical condition text.
      return (Strings.WordSequence(this.Subject, base.ToString()));
    }
  }
}
