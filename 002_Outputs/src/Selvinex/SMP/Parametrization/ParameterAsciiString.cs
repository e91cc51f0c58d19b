/*
 * Presents a parameter's raw bytes as ASCII text, so the inherited Storage property, and with it
 * the configuration file's data lines, read and write through Text.
 */
namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Defines an ASCII string parameter presentation parameter.
    /// </summary>
    internal partial class ParameterAsciiString : ConfigurationParameter
    {
        #region Methods

        public override string Text
        {
            get { return System.Text.Encoding.ASCII.GetString(this.Data); }
            set { this.Data = System.Text.Encoding.ASCII.GetBytes(value); }
        }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                // Only a missing array is flagged; any length, even empty, counts as valid.
                if (this.Data == null) return ConfigurationParameterDataValidity.NoData;
                return ConfigurationParameterDataValidity.Ok;
            }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            // Copies identity fields only; the base Clone then copies Data into this new instance.
            return new ParameterAsciiString(this.Code, this.Read, this.Write, this.Group);
        }

        #endregion Methods
    }
}
