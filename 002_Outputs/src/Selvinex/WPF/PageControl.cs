using System.Windows;
using System.Windows.Controls;

namespace Selvinex.WPF
{
    /// <summary>
    /// Tab control without tab headers: shows one page (TabItem) at a time, the program selects the page
    /// </summary>
    public class PageControl : TabControl
    {
        /// <summary>
        /// Creates new instance
        /// </summary>
        public PageControl()
        {
            // Collapsing every TabItem container hides the headers only. The selected page's
            // content is still shown in the control's content area.
            Style hidden = new Style(typeof(TabItem));
            hidden.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            this.ItemContainerStyle = hidden;
        }
    }
}
