using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// Represents a numerical condition that applies to a configuration parameter.
    /// </summary>
    internal class ConfigurationSpecificationCondition : NumericalCondition
    {
        /// <summary>
        /// A subject of zero is the SUBJECT_ALL value.
        /// </summary>
        public const SmpAdiParamCode SUBJECT_ALL = 0;

        /// <summary>
        /// Gets the parameter to which the condition applies.
        /// </summary>
        public SmpAdiParamCode Subject { get; private set; }

        /// <param name="reference">The parameter whose value is compared.</param>
        /// <param name="subject">The parameter to which the condition applies.</param>
        public ConfigurationSpecificationCondition(SmpAdiParamCode reference, SmpAdiParamCode subject, NumericalConditionComparisonType comparison, double[] values)
            : base(reference, comparison, values)
        {
            // The subject is kept apart from the reference given to the base, so the parameter
            // that is compared and the parameter that is constrained may differ.
            Subject = subject;
        }

        public override string ToString()
        {
            // The subject is written ahead of the base text.
            return Strings.WordSequence(Subject, base.ToString());
        }
    }
}
