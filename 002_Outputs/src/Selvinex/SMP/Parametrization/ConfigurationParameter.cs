using System;
using System.Windows.Controls;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Defines a configuration parameter.
    /// </summary>
    public abstract partial class ConfigurationParameter
    {
        #region Fields

        private SmpDataType type;
        private SmpAdiParamCode code;
        private SmpUserType read;
        private SmpUserType write;
        private Enum group;
        private byte[] data;
        private object tag;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the parameter's type.
        /// </summary>
        public SmpDataType Type
        {
            get { return this.type; }
            private set { this.type = value; }
        }

        /// <summary>
        /// Gets the parameter's ADI code.
        /// </summary>
        public SmpAdiParamCode Code
        {
            get { return this.code; }
            private set { this.code = value; }
        }

        /// <summary>
        /// Gets the required read level.
        /// </summary>
        public SmpUserType Read
        {
            get { return this.read; }
            private set { this.read = value; }
        }

        /// <summary>
        /// Gets the required write level.
        /// </summary>
        public SmpUserType Write
        {
            get { return this.write; }
            private set { this.write = value; }
        }

        /// <summary>
        /// Gets the parameter's group.
        /// </summary>
        public Enum Group
        {
            get { return this.group; }
            private set { this.group = value; }
        }

        /// <summary>
        /// Gets or sets the parameter's data as binary.
        /// </summary>
        public byte[] Data
        {
            // The getter hands out the stored array itself, so changing its bytes changes this
            // parameter.
            get { return this.data; }
            set { this.data = value; }
        }

        /// <summary>
        /// Gets or sets an arbitrary tag.
        /// </summary>
        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the current value in text format.
        /// </summary>
        public abstract string Text { get; set; }

        /// <summary>
        /// Gets the data validity.
        /// </summary>
        public abstract ConfigurationParameterDataValidity Validity { get; }

        /// <summary>
        /// Gets the configuration string. Saving and loading is the overriders' job.
        /// </summary>
        public virtual string Storage
        {
            // By default the stored form is the display text; overriders may persist something
            // else.
            get { return this.Text; }
            set { this.Text = value; }
        }

        public override string ToString()
        {
            // Text is only read when Validity is Ok, so a parameter without data shows its
            // localized validity instead of making the Text getter fail on null Data.
            return this.Validity == ConfigurationParameterDataValidity.Ok ? this.Text : Localizer.GetString(this.Validity);
        }

        public ConfigurationParameter Clone()
        {
            ConfigurationParameter copy = this.CloneConfigurationParameter();
            // The subclass copy carries only code, levels and group; the bytes are copied here so
            // the clone never shares its array with the original. Null Data stays null, and Tag is
            // not copied.
            if (this.Data != null)
                copy.Data = (byte[])this.Data.Clone();
            return copy;
        }

        /// <summary>
        /// Overriders return a fresh instance with the same descriptors; Clone fills in Data
        /// afterwards, so they need not copy it.
        /// </summary>
        protected abstract ConfigurationParameter CloneConfigurationParameter();

        #endregion Methods
    }
}
