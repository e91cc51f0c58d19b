using System.Windows.Controls;

namespace Selvinex.SMP.Parametrization
{
    /// <summary>
    /// Defines a key assigned to a certain value.
    /// </summary>
    internal struct KeyParameterValueKey
    {
        #region Constructors

        /// <summary>
        /// Creates a new KeyParameterValueKey instance.
        /// </summary>
        /// <param name="number">Number to keep.</param>
        /// <param name="text">Text to display.</param>
        internal KeyParameterValueKey(decimal number, string text) : this()
        {
            // The this() call zeroes the struct first, which older C# compilers require before
            // auto-property setters can be used in a struct constructor.
            this.Number = number;
            this.Text = text;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the decimal representation.
        /// </summary>
        public decimal Number { get; private set; }

        /// <summary>
        /// Gets the text representation.
        /// </summary>
        public string Text { get; private set; }

        #endregion Properties
    }
}
