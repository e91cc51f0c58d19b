using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Selvinex.WPF
{
    /// <summary>
    /// Round lamp that is switched on or flashes in a colour
    /// </summary>
    internal class WpfIndicator : Control
    {
        /// <summary>
        /// Creates new instance
        /// </summary>
        public WpfIndicator()
        {
            // Setup control style and template
            this.Style = Helpers.LoadStyle(typeof(WpfIndicator));
            this.ApplyTemplate();
        }

        /// <summary>
        /// Switches the lamp on in the given colour
        /// </summary>
        public void SwitchOn(WpfIndicatorColor color)
        {
            this.Show(color, null);
        }

        /// <summary>
        /// Lets the lamp flash slowly in the given colour
        /// </summary>
        public void StartSlowFlashing(WpfIndicatorColor color)
        {
            // Fades from 1.0 to 0.2 and back, so one flash takes 1.6 seconds.
            this.Show(color, new DoubleAnimation(1.0, 0.2, TimeSpan.FromSeconds(0.8)) { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever });
        }

        private void Show(WpfIndicatorColor color, DoubleAnimation flashing)
        {
            // Each enum member name must be a colour name that BrushConverter accepts.
            this.Foreground = (Brush)new BrushConverter().ConvertFromString(color.ToString());
            // Passing null removes any running opacity animation, so switching on stops a previous
            // flashing.
            this.BeginAnimation(UIElement.OpacityProperty, flashing);
        }
    }
}
