using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selvinex.WPF
{
    /// <summary>
    /// Replacement for System.Windows.Controls.Button
    /// </summary>
    [DefaultEvent("Click")]
    internal class WpfButton : Control
    {
        /// <summary>
        /// Text DependencyProperty
        /// </summary>
        public static readonly DependencyProperty TextProperty
        = DependencyProperty.Register("Text", typeof(string), typeof(WpfButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// IsDefault DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsDefaultProperty
        = DependencyProperty.Register("IsDefault", typeof(bool), typeof(WpfButton), new PropertyMetadata(false));

        /// <summary>
        /// IsCancel DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IsCancelProperty
        = DependencyProperty.Register("IsCancel", typeof(bool), typeof(WpfButton), new PropertyMetadata(false));

        /// <summary>
        /// Creates new instance
        /// </summary>
        public WpfButton()
        {
            // Setup control style and template
            this.Style = Helpers.LoadStyle(typeof(WpfButton));
            // Applying the template here runs OnApplyTemplate at once, so the inner Button's Click
            // is hooked before the control is first used.
            this.ApplyTemplate();
        }

        /// <summary>
        /// Called when the visual elements are "wired up" and ready
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The template must contain exactly one Button, because Single throws if it finds none
            // or more than one.
            Helpers.FindVisualChildren<Button>(this).Single().Click += this.OnClick;
        }

        /// <summary>
        /// Gets or sets the caption text of the button
        /// </summary>
        [Description("Caption text of the button")]
        public string Text
        {
            get { return (string)GetValue(WpfButton.TextProperty); }
            set { SetValue(WpfButton.TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the button is clicked by the enter-key
        /// </summary>
        [Description("Specifies whether the button is clicked by the enter-key")]
        public bool IsDefault
        {
            get { return (bool)GetValue(WpfButton.IsDefaultProperty); }
            set { SetValue(WpfButton.IsDefaultProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the button is clicked by the escape-key
        /// </summary>
        [Description("Specifies whether the button is clicked by the escape-key")]
        public bool IsCancel
        {
            get { return (bool)GetValue(WpfButton.IsCancelProperty); }
            set { SetValue(WpfButton.IsCancelProperty, value); }
        }

        /// <summary>
        /// Raises when the button is clicked
        /// </summary>
        public event Action<WpfButtonClick> Click = args => { };

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Click starts with an empty handler that cannot be removed from outside, so it is
            // never null and needs no null check.
            this.Click(new WpfButtonClick(this));
            // Marking the inner routed Click as handled stops it bubbling past this control.
            // Listeners get only the WpfButtonClick event.
            e.Handled = true;
        }
    }
}
