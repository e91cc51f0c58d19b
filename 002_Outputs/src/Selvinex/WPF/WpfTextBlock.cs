using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selvinex.WPF
{
    /// <summary>
    /// Wrapping text block whose font colour is chosen by name
    /// </summary>
    internal class WpfTextBlock : TextBlock
    {
        /// <summary>
        /// TextFontColor DependencyProperty
        /// </summary>
        public static readonly DependencyProperty TextFontColorProperty
        = DependencyProperty.Register("TextFontColor", typeof(WpfTextBlockFontColor), typeof(WpfTextBlock), new PropertyMetadata(WpfTextBlockFontColor.Black,
            (d, e) => (d as WpfTextBlock).Foreground = (Brush)new BrushConverter().ConvertFromString(e.NewValue.ToString())));

        /// <summary>
        /// Creates new instance
        /// </summary>
        public WpfTextBlock()
        {
            // Wrap lets long text continue on new lines instead of being cut off at the block's
            // width.
            this.TextWrapping = TextWrapping.Wrap;
        }

        /// <summary>
        /// Gets or sets the font colour of the text
        /// </summary>
        [Description("Font colour of the text")]
        public WpfTextBlockFontColor TextFontColor
        {
            get { return (WpfTextBlockFontColor)GetValue(WpfTextBlock.TextFontColorProperty); }
            // Setting a new value runs the registered callback, which passes the enum name to
            // BrushConverter, so each WpfTextBlockFontColor name must be a colour name it knows.
            // An equal value, or the untouched default Black, does not run it.
            set { SetValue(WpfTextBlock.TextFontColorProperty, value); }
        }
    }
}
