using System;
using System.Collections.Generic;
using Selvinex.Common;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Defines a enumaration key parameter presentation parameter.
    /// </summary>
    internal abstract class KeyParameter : ConfigurationParameter, INumericValue
    {
        #region Constructors

        /// <summary>
        /// Creates a new KeyParameter instance.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="code">Parameter code.</param>
        /// <param name="read">Level to read.</param>
        /// <param name="write">Level to write.</param>
        /// <param name="group">Group.</param>
        /// <param name="items">Items.</param>
        protected KeyParameter(SmpDataType type, SmpAdiParamCode code, SmpUserType read, SmpUserType write, Enum group, Enum[] items)
            : base(type, code, read, write, group)
        {
            // Each enum item becomes a key holding its numeric value and localized text; order is
            // kept and duplicates are not removed.
            List<KeyParameterValueKey> valueKeys = new List<KeyParameterValueKey>();
            foreach (Enum i in items)
                valueKeys.Add(new KeyParameterValueKey(Convert.ToDecimal(i), Localizer.GetString(i)));
            this.Keys = valueKeys.ToArray();
        }

        #endregion Constructors

        #region Properties

        private KeyParameterValueKey[] keys;

        /// <summary>
        /// Gets the recognized value keys.
        /// </summary>
        public KeyParameterValueKey[] Keys
        {
            get { return this.keys; }
            protected set { this.keys = value; }
        }

        #endregion Properties

        #region Methods

        public override string Text
        {
            // Requires Number to match a key; Validity reports InvalidValue when it does not.
            get
            {
                // select key value whose key we are expected to hold
                return Array.Find(this.Keys, i => i.Number == this.Number).Text;
            }
            set
            {
                // Key texts match case-insensitively and the first match wins; any other text is
                // parsed as a number in the current culture, so "3" sets 3 and unparsable text
                // throws.
                if (Array.Exists(this.Keys, i => i.Text.Equals(value, StringComparison.InvariantCultureIgnoreCase)))
                {
                    this.Number = Array.Find(this.Keys, i => i.Text.Equals(value, StringComparison.InvariantCultureIgnoreCase)).Number;
                    return;
                }
                this.Number = decimal.Parse(value);
            }
        }

        /// <summary>
        /// Gets the length in byte.
        /// </summary>
        protected abstract int Length { get; }

        /// <summary>
        /// Gets or sets the current number value.
        /// </summary>
        public abstract decimal Number { get; set; }

        public override ConfigurationParameterDataValidity Validity
        {
            get
            {
                // Order matters: Number is only read after data of the expected length is known to
                // exist.
                if (this.Data == null) return ConfigurationParameterDataValidity.NoData;
                if (this.Data.Length != this.Length) return ConfigurationParameterDataValidity.WrongLength;
                if (!Array.Exists(this.Keys, i => i.Number == this.Number)) return ConfigurationParameterDataValidity.InvalidValue;
                return ConfigurationParameterDataValidity.Ok;
            }
        }

        protected override ConfigurationParameter CloneConfigurationParameter()
        {
            // The subclass makes the copy; its keys are then replaced by new instances, so
            // original and copy share no key objects.
            KeyParameter copy = this.CloneKeyParameter();
            List<KeyParameterValueKey> list = new List<KeyParameterValueKey>();
            foreach (KeyParameterValueKey i in this.Keys)
                list.Add(new KeyParameterValueKey(i.Number, i.Text));
            copy.Keys = list.ToArray();
            return copy;
        }

        protected abstract KeyParameter CloneKeyParameter();

        #endregion Methods
    }
}
