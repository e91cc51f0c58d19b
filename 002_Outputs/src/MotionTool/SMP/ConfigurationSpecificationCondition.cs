using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// Represents a numerical condition that applies to a configuration parameter.
    /// </summary>
    internal class ConfigurationSpecificationCondition : NumericalCondition
    {
        public const SmpAdiParamCode SUBJECT_ALL = 0;

        /// <summary>
        /// Gets the parameter to which the condition applies.
        /// </summary>
        public SmpAdiParamCode Subject { get; private set; }

        public override string ToString()
        {
            return Strings.WordSequence(Subject, base.ToString());
        }
    }
}
