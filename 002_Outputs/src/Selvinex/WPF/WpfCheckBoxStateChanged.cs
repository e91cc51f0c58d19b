/*
 * Carries a check box's new checked state as a TimeEvent tied to its sender, and describes itself
 * by adding that state to the base event's text.
 */
using System;
using Selvinex.Common;

namespace Selvinex.WPF
{
    internal class WpfCheckBoxStateChanged : TimeEvent
    {
        #region private supporting definitions
        private Boolean check = false;
        #endregion

        #region public properties
        public Boolean Check
        {
          get { return this.check; }
          private set { this.check = value; }
        }
        #endregion

        #region public functions

        /// <summary>
        /// The state can only be set here, because the Check setter is private.
        /// </summary>
        public WpfCheckBoxStateChanged(Object sender, Boolean check) : base(sender)
        {
          this.Check = check;
        }

        public override String ToString()
        {
          // Passes the base description and the Boolean state to Strings.WordSequence to build the
          // text.
          return Strings.WordSequence(base.ToString(), this.Check);
        }
        #endregion
    }
}
