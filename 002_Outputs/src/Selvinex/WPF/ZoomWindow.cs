using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Selvinex.WPF
{
    /// <summary>
    /// Window that shows its content zoomed and sizes itself to the zoomed content
    /// </summary>
    public class ZoomWindow : Window
    {
        /// <summary>
        /// Zoom of the content at start (the smallest zoom offered)
        /// </summary>
        public const double DEFAULT_ZOOM = 1.0;

        /// <summary>
        /// ContentZoom DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ContentZoomProperty = DependencyProperty.Register(
            "ContentZoom", typeof(double), typeof(ZoomWindow), new PropertyMetadata(DEFAULT_ZOOM, (d, e) => (d as ZoomWindow).ApplyZoom()));

        /// <summary>
        /// Creates new instance
        /// </summary>
        public ZoomWindow()
        {
            // The window takes its size from the content, so a change of zoom also resizes the
            // window.
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// Gets or sets the zoom factor of the content
        /// </summary>
        [Description("Zoom factor of the window content")]
        public double ContentZoom
        {
            get { return (double)GetValue(ContentZoomProperty); }
            set { SetValue(ContentZoomProperty, value); }
        }

        private void ApplyZoom()
        {
            FrameworkElement content = this.Content as FrameworkElement;
            // If Content is not a FrameworkElement, no transform is applied and the value is only
            // stored.
            if (content != null)
                content.LayoutTransform = new ScaleTransform(this.ContentZoom, this.ContentZoom);
        }

        /// <summary>
        /// Returns the size of the content without zoom
        /// </summary>
        public Size GetClientAreaSize()
        {
            FrameworkElement content = this.Content as FrameworkElement;
            // ActualWidth and ActualHeight are taken before the LayoutTransform, so they do not
            // include the zoom.
            return content != null ? new Size(content.ActualWidth, content.ActualHeight) : new Size();
        }

        /// <summary>
        /// Returns the gap between the outer bounds of the shown window and its zoomed content (frame and title bar)
        /// </summary>
        public Thickness GetClientAreaGap()
        {
            FrameworkElement content = this.Content as FrameworkElement;
            PresentationSource source = PresentationSource.FromVisual(this);
            // A window that is not shown yet has no presentation source, which PointToScreen
            // needs, so it gets a zero gap.
            if (content == null || source == null)
                return new Thickness();
            // PointToScreen gives device pixels; converting them to device-independent units
            // matches RestoreBounds.
            Point origin = source.CompositionTarget.TransformFromDevice.Transform(content.PointToScreen(new Point()));
            Rect bounds = this.RestoreBounds;
            double left = origin.X - bounds.Left, top = origin.Y - bounds.Top;
            // With the window at 100 and 416 wide, content at 108, 200 wide and zoom 2: left 8,
            // right 416 - 8 - 400 = 8.
            return new Thickness(left, top, bounds.Width - left - content.ActualWidth * this.ContentZoom, bounds.Height - top - content.ActualHeight * this.ContentZoom);
        }
    }
}
