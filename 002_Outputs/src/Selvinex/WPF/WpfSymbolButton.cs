using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selvinex.WPF
{
    /// <summary>
    /// Small button showing a symbol (refresh) instead of a text
    /// </summary>
    [DefaultEvent("Click")]
    internal class WpfSymbolButton : Control
    {
        /// <summary>
        /// Creates new instance
        /// </summary>
        public WpfSymbolButton()
        {
            // Setup control style and template
            this.Style = Helpers.LoadStyle(typeof(WpfSymbolButton));
            // Applying the template right away runs OnApplyTemplate, so the inner Button's Click
            // is wired before the first click.
            this.ApplyTemplate();
        }

        /// <summary>
        /// Called when the visual elements are "wired up" and ready
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Single throws unless the template holds exactly one Button.
            Helpers.FindVisualChildren<Button>(this).Single().Click += this.OnClick;
        }

        /// <summary>
        /// Raises when the button is clicked
        /// </summary>
        public event Action<WpfSymbolButtonClick> Click = args => { };

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Click starts with an empty handler, so it is never null here.
            this.Click(new WpfSymbolButtonClick(this));
            // Marks the routed click as handled so it stops bubbling past this control.
            e.Handled = true;
        }
    }
}
