/*
 * Holds a header string in the Text dependency property and wraps other content the way a group
 * box does, applying a style loaded for its own type when constructed. A long run of inherited
 * properties and events is redeclared with new and marked Browsable(false) and
 * EditorBrowsable(Never), so designers and completion lists offer little beyond Text while runtime
 * behaviour stays the same. Each hidden property passes get and set straight to base, and each
 * hidden event passes add and remove to the inherited event through a cast. As a result, values
 * and handlers reach the same store whichever reference type the caller uses. The only state the
 * class adds is the Text value kept by the dependency property system.
 */
namespace Selvinex.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Input;
    using System.ComponentModel;

    /// <summary>
    /// WPF GroupBox that allows header to be a string
    /// </summary>
    class WpfGroupBox : ContentControl
    {
        #region fields

        /// <summary>
        /// Dependency property for <see cref="WpfGroupBox.Text"/> used for binding.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(g.S.A.cc(-1577289909), typeof(string), typeof(WpfGroupBox), new PropertyMetadata(typeof(WpfGroupBox).Name));

        #endregion

        #region constructors

        /// <summary>
        /// Applies the style as a local value during construction, so it takes the place of any
        /// implicit style keyed by this type; a Style assigned later from XAML or code replaces it
        /// entirely rather than merging with it.
        /// </summary>
        public WpfGroupBox()
        {
            // This assignment resolves to the redeclared Style property further down, which
            // forwards to base.Style, so the loaded style ends up in the same slot a caller's
            // Style would use. Whatever Helpers.LoadStyle returns is used as is, with no fallback
            // here.
            Style = Helpers.LoadStyle(typeof(WpfGroupBox));
        }

        #endregion

        #region properties

        /// <summary>
        /// Displayed header of the group box
        /// </summary>
        [Description("Displayed header of the group box")]
        public string Text
        {
            // Reads from the dependency property store, so the result reflects whichever source
            // currently wins: a local value, a binding, a style setter, or the metadata default.
            // With nothing set, the default is typeof(WpfGroupBox).Name, so a new instance reads
            // back the text WpfGroupBox.
            get
            {
                // The cast to string cannot fail for stored values, because the property is
                // registered with type string and SetValue rejects a value of any other type with
                // an exception. A null stored by the setter comes back as null.
                return (string)GetValue(TextProperty);
            }
            // Has no change callback or event of its own; bindings and triggers see updates
            // through the dependency property system, which raises change notifications for
            // TextProperty on every effective value change.
            set
            {
                // SetValue stores a local value, which outranks style setters. Passing null keeps
                // null rather than restoring the default, so ClearValue(TextProperty) is the way
                // to get the type-name default back. Writing to Text from code also replaces a
                // one-way binding on it.
                SetValue(TextProperty, value);
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Each redeclared member below uses new, so it hides the base member rather than
        /// overriding it: code holding a ContentControl, Control or UIElement reference reaches the
        /// base member directly. Both paths still meet, because the accessors only forward to base.
        /// The two attributes only keep the member out of property grids and code-completion lists;
        /// it stays public and assignable from code and XAML.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AllowDrop
        {
            // Returns whatever the base element stores, so a value set through a base-typed
            // reference shows up here too.
            get
            {
                return base.AllowDrop;
            }
            // AllowDrop must be true for this element to be a drop target; the DragEnter,
            // DragOver, DragLeave and Drop events further down are not raised for drops onto it
            // while it is false.
            set
            {
                base.AllowDrop = value;
            }
        }

        /// <summary>
        /// Control does not paint Background itself; only a control template that binds to it does,
        /// so the visible effect depends on the template supplied by the style set in the
        /// constructor.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Media.Brush Background
        {
            get
            {
                return base.Background;
            }
            set
            {
                base.Background = value;
            }
        }

        /// <summary>
        /// BindingGroup is inherited down the element tree, so a group set here also collects the
        /// bindings of elements inside Content, and validating the group checks all of them
        /// together.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Data.BindingGroup BindingGroup
        {
            get
            {
                return base.BindingGroup;
            }
            set
            {
                base.BindingGroup = value;
            }
        }

        /// <summary>
        /// Like Background, BorderBrush is only drawn if the applied template uses it; setting it
        /// on a template that ignores it changes nothing on screen.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Brush BorderBrush
        {
            get
            {
                return base.BorderBrush;
            }
            set
            {
                base.BorderBrush = value;
            }
        }

        /// <summary>
        /// Thickness is a struct, so the getter returns a copy; changing one side means assigning a
        /// whole new Thickness, such as new Thickness(0, 1, 0, 1) for top and bottom only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Thickness BorderThickness
        {
            get
            {
                return base.BorderThickness;
            }
            set
            {
                base.BorderThickness = value;
            }
        }

        /// <summary>
        /// Clip geometry is given in this element's own coordinates and applies at render time
        /// only, so clipped-away parts still take up the size assigned by layout and can still be
        /// hit-tested within the layout slot.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Geometry Clip
        {
            get
            {
                return base.Clip;
            }
            set
            {
                base.Clip = value;
            }
        }

        /// <summary>
        /// When true, drawing that extends past this element's layout bounds is cut off; it works
        /// alongside Clip, and both restrictions apply together if both are set.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ClipToBounds
        {
            get
            {
                return base.ClipToBounds;
            }
            set
            {
                base.ClipToBounds = value;
            }
        }        

        /// <summary>
        /// Only a getter is redeclared, because the base exposes the collection itself; callers add
        /// or remove CommandBinding entries on the returned collection so this element can handle
        /// routed commands raised inside it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new CommandBindingCollection CommandBindings
        {
            // Returns the same collection instance on each call, so additions made through a
            // base-typed reference are visible here.
            get
            {
                return base.CommandBindings;
            }
        }

        /// <summary>
        /// Content holds the body of the box and is stored separately from Text, so changing one
        /// never affects the other. Child elements written inside the tag in XAML still go to
        /// Content, because ContentControl's content-property attribute is inherited and hiding the
        /// member does not change that.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object Content
        {
            get
            {
                return base.Content;
            }
            set
            {
                base.Content = value;
            }
        }

        /// <summary>
        /// A composite format string used when Content is presented as text, for example {0:N2}
        /// turns a content value of 3.14159 into 3.14; it has no effect on content that is itself a
        /// visual element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new string ContentStringFormat
        {
            get
            {
                return base.ContentStringFormat;
            }
            set
            {
                base.ContentStringFormat = value;
            }
        }

        /// <summary>
        /// Used when Content is a data object rather than a visual; a visual placed in Content is
        /// shown directly and this template is not applied to it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new DataTemplate ContentTemplate
        {
            get
            {
                return base.ContentTemplate;
            }
            set
            {
                base.ContentTemplate = value;
            }
        }

        /// <summary>
        /// The menu opens on right click or the context-menu key; the ContextMenuOpening event
        /// further down is raised first, and marking it handled stops the menu from opening.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
                base.ContextMenu = value;
            }
        }

        /// <summary>
        /// Applies while the pointer is over this element unless a descendant sets its own cursor;
        /// ForceCursor further down reverses that priority.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
            }
        }

        /// <summary>
        /// DataContext is inherited by every element inside Content that does not set its own, so
        /// changing it here moves the source of their relative bindings; DataContextChanged further
        /// down fires for both local and inherited changes.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        /// <summary>
        /// An effect renders over this element and everything inside it after layout, so it changes
        /// appearance without changing size or position.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Effect Effect
        {
            get
            {
                return base.Effect;
            }
            set
            {
                base.Effect = value;
            }
        }

        /// <summary>
        /// FlowDirection inherits to the content, so RightToLeft here mirrors the layout of the
        /// header and body together unless a descendant sets its own value.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FlowDirection FlowDirection
        {
            get
            {
                return base.FlowDirection;
            }
            set
            {
                base.FlowDirection = value;
            }
        }

        /// <summary>
        /// Controls whether the element can receive keyboard focus at all; IsTabStop further down
        /// only decides whether Tab navigation stops here, so a non-focusable element is skipped
        /// even with IsTabStop true.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool Focusable
        {
            get
            {
                return base.Focusable;
            }
            set
            {
                base.Focusable = value;
            }
        }

        /// <summary>
        /// The focus visual is drawn only when focus arrives by keyboard, not by mouse click, and a
        /// null value suppresses it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Style FocusVisualStyle
        {
            get
            {
                return base.FocusVisualStyle;
            }
            set
            {
                base.FocusVisualStyle = value;
            }
        }

        /// <summary>
        /// The font properties inherit to descendant text, so text in the header and in Content
        /// follows them unless an element sets its own.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontFamily FontFamily
        {
            get
            {
                return base.FontFamily;
            }
            set
            {
                base.FontFamily = value;
            }
        }

        /// <summary>
        /// The value is in device-independent units of 1/96 inch, so 12 corresponds to 9 points.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double FontSize
        {
            get
            {
                return base.FontSize;
            }
            // The base property validates the value: zero, negative or NaN sizes are rejected with
            // an ArgumentException, so the value must be positive.
            set
            {
                base.FontSize = value;
            }
        }

        /// <summary>
        /// Takes values from the FontStretches class; a family without a matching face falls back
        /// to a synthesized or nearest face.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontStretch FontStretch
        {
            get
            {
                return base.FontStretch;
            }
            set
            {
                base.FontStretch = value;
            }
        }

        /// <summary>
        /// Takes values from the FontStyles class; like the other font properties it inherits to
        /// the content.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontStyle FontStyle
        {
            get
            {
                return base.FontStyle;
            }
            set
            {
                base.FontStyle = value;
            }
        }

        /// <summary>
        /// Takes values from the FontWeights class, for example FontWeights.Bold; a family without
        /// that weight is rendered with the nearest available one.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontWeight FontWeight
        {
            get
            {
                return base.FontWeight;
            }
            set
            {
                base.FontWeight = value;
            }
        }

        /// <summary>
        /// When true, this element's Cursor wins over any cursor set by descendants while the
        /// pointer is anywhere inside it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ForceCursor
        {
            get
            {
                return base.ForceCursor;
            }
            set
            {
                base.ForceCursor = value;
            }
        }

        /// <summary>
        /// Foreground inherits, so it colours text in the header and in Content that does not set
        /// its own brush.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Brush Foreground
        {
            get
            {
                return base.Foreground;
            }
            set
            {
                base.Foreground = value;
            }
        }

        /// <summary>
        /// Aligns the content inside the box, not the box inside its parent; it only takes effect
        /// if the template's presenter binds to it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new HorizontalAlignment HorizontalContentAlignment
        {
            get
            {
                return base.HorizontalContentAlignment;
            }
            set
            {
                base.HorizontalContentAlignment = value;
            }
        }

        /// <summary>
        /// When false, neither this element nor anything inside it receives mouse, stylus or touch
        /// input, and input falls through to whatever lies underneath.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IsHitTestVisible
        {
            get
            {
                return base.IsHitTestVisible;
            }
            set
            {
                base.IsHitTestVisible = value;
            }
        }

        /// <summary>
        /// Must be true for the Manipulation events further down to be raised from touch input on
        /// this element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IsManipulationEnabled
        {
            get
            {
                return base.IsManipulationEnabled;
            }
            set
            {
                base.IsManipulationEnabled = value;
            }
        }


        /// <summary>
        /// When false, Tab navigation passes over this element itself while still reaching
        /// focusable elements inside it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IsTabStop
        {
            get
            {
                return base.IsTabStop;
            }
            set
            {
                base.IsTabStop = value;
            }
        }

        /// <summary>
        /// Applied before layout, so the transformed bounds are what the parent measures and
        /// arranges; RenderTransform further down is applied after layout and does not move
        /// neighbours.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Transform LayoutTransform
        {
            get
            {
                return base.LayoutTransform;
            }
            set
            {
                base.LayoutTransform = value;
            }
        }

        /// <summary>
        /// Defaults to positive infinity; a negative or NaN value is rejected by the base
        /// validation.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MaxHeight
        {
            get
            {
                return base.MaxHeight;
            }
            set
            {
                base.MaxHeight = value;
            }
        }

        /// <summary>
        /// Same rules as MaxHeight; when MinWidth is larger, MinWidth wins, for example Min 200 and
        /// Max 150 gives a width of 200.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MaxWidth
        {
            get
            {
                return base.MaxWidth;
            }
            set
            {
                base.MaxWidth = value;
            }
        }

        /// <summary>
        /// Must be zero or more and finite; it takes priority over MaxHeight when the two conflict.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MinHeight
        {
            get
            {
                return base.MinHeight;
            }
            set
            {
                base.MinHeight = value;
            }
        }

        /// <summary>
        /// Defaults to zero; layout never gives the element less width than this, even when the
        /// parent offers less, so content may then be clipped by the parent.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MinWidth
        {
            get
            {
                return base.MinWidth;
            }
            set
            {
                base.MinWidth = value;
            }
        }

        /// <summary>
        /// Ranges from 0.0 to 1.0 and multiplies with ancestor opacity, so 0.5 inside a parent at
        /// 0.5 renders at 0.25. An element at 0 is invisible but still receives input unless
        /// IsHitTestVisible is false.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
            }
        }

        /// <summary>
        /// Only the alpha channel of the brush is used, so a gradient from opaque to transparent
        /// fades the element across that gradient regardless of colour.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Media.Brush OpacityMask
        {
            get
            {
                return base.OpacityMask;
            }
            set
            {
                base.OpacityMask = value;
            }
        }

        /// <summary>
        /// When true, the theme style for this type is not applied, so the look must come entirely
        /// from the Style set in the constructor or from a caller's own Style.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool OverridesDefaultStyle
        {
            get
            {
                return base.OverridesDefaultStyle;
            }
            set
            {
                base.OverridesDefaultStyle = value;
            }
        }

        /// <summary>
        /// Sets the space between the border and the content; like the border properties, it only
        /// matters if the applied template uses it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Thickness Padding
        {
            get
            {
                return base.Padding;
            }
            set
            {
                base.Padding = value;
            }
        }

        /// <summary>
        /// Applied after layout, so the element can be scaled or rotated without the parent
        /// re-arranging anything; hit-testing follows the transformed shape.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Transform RenderTransform
        {
            get
            {
                return base.RenderTransform;
            }
            set
            {
                base.RenderTransform = value;
            }
        }

        /// <summary>
        /// Given relative to the element's size, so (0.5, 0.5) makes RenderTransform rotate or
        /// scale around the centre, while (0, 0) uses the top-left corner.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Point RenderTransformOrigin
        {
            get
            {
                return base.RenderTransformOrigin;
            }
            set
            {
                base.RenderTransformOrigin = value;
            }
        }

        /// <summary>
        /// When true, edges are snapped to device pixels at render time, which sharpens thin
        /// borders at the cost of small position shifts.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool SnapsToDevicePixels
        {
            get
            {
                return base.SnapsToDevicePixels;
            }
            set
            {
                base.SnapsToDevicePixels = value;
            }
        }

        /// <summary>
        /// The constructor assigns through this property, so a Style set later discards the loaded
        /// style completely; a replacement should be based on that style if its look is to be kept.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            // Changing Style at runtime re-applies setters and template, and values set locally
            // still win over the new style's setters.
            set
            {
                base.Style = value;
            }
        }

        /// <summary>
        /// Lower values are reached first by Tab navigation within the same container; the default
        /// is int.MaxValue, so elements left at the default follow the explicitly numbered ones in
        /// tree order.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new int TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        /// <summary>
        /// Free storage for the caller; the framework never reads it, so it can hold any object
        /// without affecting display.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Object Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }

        /// <summary>
        /// A locally set template outranks one supplied by a Style setter, so assigning this
        /// overrides the template that the style from the constructor provides.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ControlTemplate Template
        {
            get
            {
                return base.Template;
            }
            set
            {
                base.Template = value;
            }
        }

        /// <summary>
        /// An identifier used by localization tools to match this element with translated
        /// resources, written as x:Uid in XAML.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new string Uid
        {
            get
            {
                return base.Uid;
            }
            set
            {
                base.Uid = value;
            }
        }

        /// <summary>
        /// UseLayoutRounding inherits to descendants and rounds sizes and positions during layout,
        /// whereas SnapsToDevicePixels acts only at render time.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool UseLayoutRounding
        {
            get
            {
                return base.UseLayoutRounding;
            }
            set
            {
                base.UseLayoutRounding = value;
            }
        }

        /// <summary>
        /// Like HorizontalContentAlignment, this positions the content within the box and depends
        /// on the template binding to it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new VerticalAlignment VerticalContentAlignment
        {
            get
            {
                return base.VerticalContentAlignment;
            }
            set
            {
                base.VerticalContentAlignment = value;
            }
        }

        /// <summary>
        /// Inside this class the event name alone would resolve to the new event being declared, so
        /// writing ContextMenuClosing += value here would call this same add accessor again and
        /// recurse until the stack overflows. Casting this to FrameworkElement selects the
        /// inherited event instead, and each event below uses the same cast to the class that
        /// declares the event.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ContextMenuEventHandler ContextMenuClosing
        {
            // The handler is registered on the inherited routed event, so it is called exactly as
            // if it had been added through a base-typed reference.
            add
            {
                ((System.Windows.FrameworkElement)this).ContextMenuClosing += value;
            }
            // Removing a handler that was never added does nothing, and a handler added through a
            // base reference can be removed here, because both paths reach one store.
            remove
            {
                ((System.Windows.FrameworkElement)this).ContextMenuClosing -= value;
            }
        }

        /// <summary>
        /// Raised before the context menu opens; marking it handled cancels the opening, which is a
        /// common way to decide per click whether to show the menu.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ContextMenuEventHandler ContextMenuOpening
        {
            add
            {
                ((System.Windows.FrameworkElement)this).ContextMenuOpening += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).ContextMenuOpening -= value;
            }
        }

        /// <summary>
        /// A plain CLR event, not a routed one, carrying the old and new values; it fires whether
        /// the change was set here or inherited from an ancestor.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler DataContextChanged
        {
            add
            {
                ((System.Windows.FrameworkElement)this).DataContextChanged += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).DataContextChanged -= value;
            }
        }

        /// <summary>
        /// Raised only while AllowDrop is true; a handler typically inspects the dragged data and
        /// sets the allowed effects on the event arguments.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler DragEnter
        {
            add
            {
                ((System.Windows.UIElement)this).DragEnter += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).DragEnter -= value;
            }
        }

        /// <summary>
        /// Raised when a drag moves out of this element or is cancelled over it, which makes it the
        /// place to undo highlighting started in DragEnter.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler DragLeave
        {
            add
            {
                ((System.Windows.UIElement)this).DragLeave += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).DragLeave -= value;
            }
        }

        /// <summary>
        /// Raised repeatedly while a drag moves over this element; the effects set here decide
        /// which cursor the drag source shows and whether Drop can occur.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler DragOver
        {
            add
            {
                ((System.Windows.UIElement)this).DragOver += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).DragOver -= value;
            }
        }

        /// <summary>
        /// Raised when data is released over this element while AllowDrop is true; the dropped data
        /// is read from the event arguments.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler Drop
        {
            add
            {
                ((System.Windows.UIElement)this).Drop += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).Drop -= value;
            }
        }

        /// <summary>
        /// Not routed; fires only for changes to this element's own Focusable value.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler FocusableChanged
        {
            add
            {
                ((System.Windows.UIElement)this).FocusableChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).FocusableChanged -= value;
            }
        }

        /// <summary>
        /// Raised on the drag source, not the target, during a drag it started; setting
        /// UseDefaultCursors to false and handling it lets the source show its own cursor.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event GiveFeedbackEventHandler GiveFeedback
        {
            add
            {
                ((System.Windows.UIElement)this).GiveFeedback += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).GiveFeedback -= value;
            }
        }

        /// <summary>
        /// Reports logical focus and bubbles, so it also fires when an element inside Content gains
        /// focus; the event source tells the two apart.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler GotFocus
        {
            add
            {
                ((System.Windows.UIElement)this).GotFocus += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).GotFocus -= value;
            }
        }

        /// <summary>
        /// Reports keyboard focus, which differs from logical focus when focus moves between focus
        /// scopes such as menus and toolbars.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler GotKeyboardFocus
        {
            add
            {
                ((System.Windows.UIElement)this).GotKeyboardFocus += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).GotKeyboardFocus -= value;
            }
        }

        /// <summary>
        /// Raised when this element takes mouse capture, after which it receives mouse events even
        /// when the pointer is outside it until capture is released.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler GotMouseCapture
        {
            add
            {
                ((System.Windows.UIElement)this).GotMouseCapture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).GotMouseCapture -= value;
            }
        }

        /// <summary>
        /// The stylus counterpart of GotMouseCapture; stylus input is also promoted to mouse
        /// events, so one gesture can reach both kinds of handler.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler GotStylusCapture
        {
            add
            {
                ((System.Windows.UIElement)this).GotStylusCapture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).GotStylusCapture -= value;
            }
        }

        /// <summary>
        /// Touch capture is tracked per touch device, so with several fingers down this can fire
        /// once for each captured device.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> GotTouchCapture
        {
            add
            {
                ((System.Windows.UIElement)this).GotTouchCapture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).GotTouchCapture -= value;
            }
        }

        /// <summary>
        /// Raised once, after the element's properties from markup have been set; a handler added
        /// after that point never runs, so callers should check IsInitialized first.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler Initialized
        {
            add
            {
                ((System.Windows.FrameworkElement)this).Initialized += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).Initialized -= value;
            }
        }

        /// <summary>
        /// Not routed; it also fires when a parent is disabled, because a disabled parent forces
        /// IsEnabled to false on everything inside it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsEnabledChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsEnabledChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsEnabledChanged -= value;
            }
        }

        /// <summary>
        /// Reports changes to this element's own IsHitTestVisible value only.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsHitTestVisibleChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsHitTestVisibleChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsHitTestVisibleChanged -= value;
            }
        }

        /// <summary>
        /// True only while this element itself holds keyboard focus; IsKeyboardFocusWithinChanged
        /// below also covers focus inside the content.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsKeyboardFocusedChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsKeyboardFocusedChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsKeyboardFocusedChanged -= value;
            }
        }

        /// <summary>
        /// Fires when keyboard focus enters or leaves the subtree rooted here, which suits
        /// highlighting the whole box while any field inside it is being edited.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsKeyboardFocusWithinChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsKeyboardFocusWithinChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsKeyboardFocusWithinChanged -= value;
            }
        }

        /// <summary>
        /// Fires when this element itself gains or loses mouse capture.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsMouseCapturedChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsMouseCapturedChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsMouseCapturedChanged -= value;
            }
        }

        /// <summary>
        /// Fires when capture is taken or released by this element or any element inside it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsMouseCaptureWithinChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsMouseCaptureWithinChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsMouseCaptureWithinChanged -= value;
            }
        }

        /// <summary>
        /// True only while the pointer is over this element and not over any child, so moving onto
        /// content inside the box sets it to false.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsMouseDirectlyOverChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsMouseDirectlyOverChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsMouseDirectlyOverChanged -= value;
            }
        }

        /// <summary>
        /// Fires when this element itself gains or loses stylus capture.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsStylusCapturedChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsStylusCapturedChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsStylusCapturedChanged -= value;
            }
        }

        /// <summary>
        /// Covers stylus capture by this element or any descendant.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsStylusCaptureWithinChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsStylusCaptureWithinChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsStylusCaptureWithinChanged -= value;
            }
        }

        /// <summary>
        /// True only while the stylus hovers over this element itself rather than a child.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsStylusDirectlyOverChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsStylusDirectlyOverChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsStylusDirectlyOverChanged -= value;
            }
        }

        /// <summary>
        /// IsVisible is false whenever this element or any ancestor is hidden or collapsed, or the
        /// element is not displayed at all, so this can fire without any change made here.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsVisibleChanged
        {
            add
            {
                ((System.Windows.UIElement)this).IsVisibleChanged += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).IsVisibleChanged -= value;
            }
        }

        /// <summary>
        /// Raised only while keyboard focus is on this element or inside it; controls inside the
        /// content may handle some keys first, in which case PreviewKeyDown is the place to see
        /// them.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler KeyDown
        {
            add
            {
                ((System.Windows.UIElement)this).KeyDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).KeyDown -= value;
            }
        }

        /// <summary>
        /// Pairs with KeyDown; a key held down repeats KeyDown but raises KeyUp once on release.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler KeyUp
        {
            add
            {
                ((System.Windows.UIElement)this).KeyUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).KeyUp -= value;
            }
        }

        /// <summary>
        /// A plain CLR event raised after every layout pass in the dispatcher, whichever element
        /// changed, and its sender is null, so handlers cannot tell from the arguments what moved.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler LayoutUpdated
        {
            add
            {
                ((System.Windows.UIElement)this).LayoutUpdated += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).LayoutUpdated -= value;
            }
        }

        /// <summary>
        /// Can fire more than once if the element is removed from the tree and added again, so work
        /// done here should be paired with Unloaded.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler Loaded
        {
            add
            {
                ((System.Windows.FrameworkElement)this).Loaded += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).Loaded -= value;
            }
        }

        /// <summary>
        /// Bubbles like GotFocus, so focus leaving a child inside the content also reaches handlers
        /// here.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler LostFocus
        {
            add
            {
                ((System.Windows.UIElement)this).LostFocus += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).LostFocus -= value;
            }
        }

        /// <summary>
        /// Keyboard focus can leave without logical focus changing, for example when a menu in
        /// another focus scope takes the keyboard.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler LostKeyboardFocus
        {
            add
            {
                ((System.Windows.UIElement)this).LostKeyboardFocus += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).LostKeyboardFocus -= value;
            }
        }

        /// <summary>
        /// Raised when capture ends for any reason, including another element taking capture or the
        /// window losing activation, not only an explicit release.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler LostMouseCapture
        {
            add
            {
                ((System.Windows.UIElement)this).LostMouseCapture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).LostMouseCapture -= value;
            }
        }

        /// <summary>
        /// The stylus counterpart of LostMouseCapture.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler LostStylusCapture
        {
            add
            {
                ((System.Windows.UIElement)this).LostStylusCapture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).LostStylusCapture -= value;
            }
        }

        /// <summary>
        /// Raised per touch device, once for each captured touch that is released.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> LostTouchCapture
        {
            add
            {
                ((System.Windows.UIElement)this).LostTouchCapture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).LostTouchCapture -= value;
            }
        }

        /// <summary>
        /// Raised when a manipulation runs past a boundary that a handler reported during
        /// ManipulationDelta, so the user can see that the edge was reached.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationBoundaryFeedbackEventArgs> ManipulationBoundaryFeedback
        {
            add
            {
                ((System.Windows.UIElement)this).ManipulationBoundaryFeedback += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).ManipulationBoundaryFeedback -= value;
            }
        }

        /// <summary>
        /// Last in the sequence Starting, Started, Delta, InertiaStarting and Completed; it carries
        /// the totals for the whole manipulation.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted
        {
            add
            {
                ((System.Windows.UIElement)this).ManipulationCompleted += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).ManipulationCompleted -= value;
            }
        }

        /// <summary>
        /// Raised repeatedly during the manipulation with incremental translation, scale and
        /// rotation, so handlers usually apply each delta to a transform.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta
        {
            add
            {
                ((System.Windows.UIElement)this).ManipulationDelta += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).ManipulationDelta -= value;
            }
        }

        /// <summary>
        /// Raised when the fingers lift while still moving; setting deceleration here controls how
        /// long inertia keeps producing Delta events.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationInertiaStartingEventArgs> ManipulationInertiaStarting
        {
            add
            {
                ((System.Windows.UIElement)this).ManipulationInertiaStarting += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).ManipulationInertiaStarting -= value;
            }
        }

        /// <summary>
        /// Raised after Starting once the manipulation has actually begun, with the origin point of
        /// the gesture.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationStartedEventArgs> ManipulationStarted
        {
            add
            {
                ((System.Windows.UIElement)this).ManipulationStarted += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).ManipulationStarted -= value;
            }
        }

        /// <summary>
        /// Raised first; a handler can set the manipulation container and restrict which kinds of
        /// movement are reported.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationStartingEventArgs> ManipulationStarting
        {
            add
            {
                ((System.Windows.UIElement)this).ManipulationStarting += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).ManipulationStarting -= value;
            }
        }

        /// <summary>
        /// Declared on Control rather than UIElement, which is why this cast differs. Control
        /// raises it separately on each control under the pointer when the click count reaches 2,
        /// so marking it handled here does not stop a parent control from receiving it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseDoubleClick
        {
            add
            {
                ((System.Windows.Controls.Control)this).MouseDoubleClick += value;
            }
            remove
            {
                ((System.Windows.Controls.Control)this).MouseDoubleClick -= value;
            }
        }

        /// <summary>
        /// Bubbles from the element under the pointer through this box; the arguments report which
        /// button changed and the click count.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseDown
        {
            add
            {
                ((System.Windows.UIElement)this).MouseDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseDown -= value;
            }
        }

        /// <summary>
        /// A direct event raised on every element the pointer enters, ancestors included, so it
        /// does not bubble from children.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler MouseEnter
        {
            add
            {
                ((System.Windows.UIElement)this).MouseEnter += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseEnter -= value;
            }
        }

        /// <summary>
        /// Raised when the pointer leaves this element's area entirely; moving onto a child does
        /// not count as leaving.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler MouseLeave
        {
            add
            {
                ((System.Windows.UIElement)this).MouseLeave += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseLeave -= value;
            }
        }

        /// <summary>
        /// Derived from MouseDown for the left button only, so handling MouseDown lower in the tree
        /// can keep it from being raised here.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseLeftButtonDown
        {
            add
            {
                ((System.Windows.UIElement)this).MouseLeftButtonDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseLeftButtonDown -= value;
            }
        }

        /// <summary>
        /// Derived from MouseUp for the left button; a click is a down followed by an up.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseLeftButtonUp
        {
            add
            {
                ((System.Windows.UIElement)this).MouseLeftButtonUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseLeftButtonUp -= value;
            }
        }

        /// <summary>
        /// Raised for every pointer movement over this element, or anywhere while it holds mouse
        /// capture, so handlers should stay short.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler MouseMove
        {
            add
            {
                ((System.Windows.UIElement)this).MouseMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseMove -= value;
            }
        }

        /// <summary>
        /// Derived from MouseDown for the right button; it arrives before ContextMenuOpening for
        /// the same click.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseRightButtonDown
        {
            add
            {
                ((System.Windows.UIElement)this).MouseRightButtonDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseRightButtonDown -= value;
            }
        }

        /// <summary>
        /// Derived from MouseUp for the right button.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseRightButtonUp
        {
            add
            {
                ((System.Windows.UIElement)this).MouseRightButtonUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseRightButtonUp -= value;
            }
        }

        /// <summary>
        /// Bubbles like MouseDown and also reaches this element when it holds capture and the
        /// button is released outside it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseUp
        {
            add
            {
                ((System.Windows.UIElement)this).MouseUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseUp -= value;
            }
        }

        /// <summary>
        /// The wheel delta is reported in steps of 120 per notch, positive when rolled away from
        /// the user, so 240 means two notches forward.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseWheelEventHandler MouseWheel
        {
            add
            {
                ((System.Windows.UIElement)this).MouseWheel += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).MouseWheel -= value;
            }
        }

        /// <summary>
        /// Preview events tunnel from the root down to the target before the matching bubbling
        /// event, and marking one handled stops its bubbling counterpart; this holds for each
        /// Preview event below.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDragEnter
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewDragEnter += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewDragEnter -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of DragLeave.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDragLeave
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewDragLeave += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewDragLeave -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of DragOver, seen by this element before elements inside the content.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDragOver
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewDragOver += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewDragOver -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of Drop; handling it here keeps elements inside the content from
        /// receiving the drop.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDrop
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewDrop += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewDrop -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of GiveFeedback, raised on the drag source.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event GiveFeedbackEventHandler PreviewGiveFeedback
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewGiveFeedback += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewGiveFeedback -= value;
            }
        }

        /// <summary>
        /// Raised before keyboard focus moves; handling it cancels the focus change.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler PreviewGotKeyboardFocus
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewGotKeyboardFocus += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewGotKeyboardFocus -= value;
            }
        }

        /// <summary>
        /// Sees keys before controls inside the content get a chance to handle them.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler PreviewKeyDown
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewKeyDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewKeyDown -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of KeyUp.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler PreviewKeyUp
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewKeyUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewKeyUp -= value;
            }
        }

        /// <summary>
        /// Handling it keeps keyboard focus where it is, for example to hold focus in a field whose
        /// input is invalid.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler PreviewLostKeyboardFocus
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewLostKeyboardFocus += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewLostKeyboardFocus -= value;
            }
        }

        /// <summary>
        /// Declared on Control like MouseDoubleClick, and raised the same way, on each control
        /// under the pointer.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseDoubleClick
        {
            add
            {
                ((System.Windows.Controls.Control)this).PreviewMouseDoubleClick += value;
            }
            remove
            {
                ((System.Windows.Controls.Control)this).PreviewMouseDoubleClick -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseDown, reaching this box before any element inside it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseDown
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseDown -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseLeftButtonDown.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseLeftButtonDown
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseLeftButtonDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseLeftButtonDown -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseLeftButtonUp.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseLeftButtonUp
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseLeftButtonUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseLeftButtonUp -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseMove, raised just as often.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler PreviewMouseMove
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseMove -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseRightButtonDown.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseRightButtonDown
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseRightButtonDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseRightButtonDown -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseRightButtonUp.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseRightButtonUp
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseRightButtonUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseRightButtonUp -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseUp.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseUp
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseUp -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of MouseWheel; handling it here keeps a scrolling element inside the
        /// content from scrolling.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseWheelEventHandler PreviewMouseWheel
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewMouseWheel += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewMouseWheel -= value;
            }
        }

        /// <summary>
        /// Raised on the drag source; a handler can set the action to cancel the drag, for example
        /// when the Escape key is reported as pressed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event QueryContinueDragEventHandler PreviewQueryContinueDrag
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewQueryContinueDrag += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewQueryContinueDrag -= value;
            }
        }

        /// <summary>
        /// Stylus events are also promoted to mouse events, so handlers here and on the mouse
        /// events can both see one gesture.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusButtonEventHandler PreviewStylusButtonDown
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusButtonDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusButtonDown -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of StylusButtonUp.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusButtonEventHandler PreviewStylusButtonUp
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusButtonUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusButtonUp -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of StylusDown.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusDownEventHandler PreviewStylusDown
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusDown -= value;
            }
        }

        /// <summary>
        /// Raised while the stylus moves above the surface without touching it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusInAirMove
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusInAirMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusInAirMove -= value;
            }
        }

        /// <summary>
        /// Raised when the stylus comes close enough to be detected.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusInRange
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusInRange += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusInRange -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of StylusMove.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusMove
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusMove -= value;
            }
        }

        /// <summary>
        /// Raised when the stylus moves out of detection range.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusOutOfRange
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusOutOfRange += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusOutOfRange -= value;
            }
        }

        /// <summary>
        /// Reports gestures recognized by the system, such as tap or drag.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusSystemGestureEventHandler PreviewStylusSystemGesture
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusSystemGesture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusSystemGesture -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of StylusUp.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusUp
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewStylusUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewStylusUp -= value;
            }
        }

        /// <summary>
        /// Carries the composed text after key translation, so it is the usual place to filter
        /// characters before a text field inside the content accepts them.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event TextCompositionEventHandler PreviewTextInput
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewTextInput += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewTextInput -= value;
            }
        }

        /// <summary>
        /// Touch is promoted to mouse events unless the touch events are handled, so handling them
        /// here changes what the mouse handlers see.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> PreviewTouchDown
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewTouchDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewTouchDown -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of TouchMove.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> PreviewTouchMove
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewTouchMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewTouchMove -= value;
            }
        }

        /// <summary>
        /// Tunnelling form of TouchUp.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> PreviewTouchUp
        {
            add
            {
                ((System.Windows.UIElement)this).PreviewTouchUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).PreviewTouchUp -= value;
            }
        }

        /// <summary>
        /// Bubbling form of PreviewQueryContinueDrag, also raised on the drag source.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event QueryContinueDragEventHandler QueryContinueDrag
        {
            add
            {
                ((System.Windows.UIElement)this).QueryContinueDrag += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).QueryContinueDrag -= value;
            }
        }

        /// <summary>
        /// Raised to decide the cursor; a handler sets the cursor on the arguments and marks the
        /// event handled to override Cursor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event QueryCursorEventHandler QueryCursor
        {
            add
            {
                ((System.Windows.UIElement)this).QueryCursor += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).QueryCursor -= value;
            }
        }

        /// <summary>
        /// Raised when this element or a descendant asks to be scrolled into view; it bubbles
        /// toward an enclosing scroller, and handling it prevents the scroll.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RequestBringIntoViewEventHandler RequestBringIntoView
        {
            add
            {
                ((System.Windows.FrameworkElement)this).RequestBringIntoView += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).RequestBringIntoView -= value;
            }
        }

        /// <summary>
        /// Reports the old and new size; going from 200 by 100 to 250 by 100 sets WidthChanged true
        /// and HeightChanged false.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event SizeChangedEventHandler SizeChanged
        {
            add
            {
                ((System.Windows.FrameworkElement)this).SizeChanged += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).SizeChanged -= value;
            }
        }

        /// <summary>
        /// Raised only for bindings with NotifyOnSourceUpdated set to true, after a value has been
        /// written back to the source.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler<DataTransferEventArgs> SourceUpdated
        {
            add
            {
                ((System.Windows.FrameworkElement)this).SourceUpdated += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).SourceUpdated -= value;
            }
        }

        /// <summary>
        /// Raised when a stylus button is pressed over this element.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event StylusButtonEventHandler StylusButtonDown
        {
            add
            {
                ((System.Windows.UIElement)this).StylusButtonDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusButtonDown -= value;
            }
        }

        /// <summary>
        /// Raised when a stylus button is released.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusButtonEventHandler StylusButtonUp
        {
            add
            {
                ((System.Windows.UIElement)this).StylusButtonUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusButtonUp -= value;
            }
        }

        /// <summary>
        /// Raised when the stylus touches the surface over this element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusDownEventHandler StylusDown
        {
            add
            {
                ((System.Windows.UIElement)this).StylusDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusDown -= value;
            }
        }

        /// <summary>
        /// A direct event like MouseEnter, raised on each element the stylus enters.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event StylusEventHandler StylusEnter
        {
            add
            {
                ((System.Windows.UIElement)this).StylusEnter += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusEnter -= value;
            }
        }

        /// <summary>
        /// Bubbling form of PreviewStylusInAirMove.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusInAirMove
        {
            add
            {
                ((System.Windows.UIElement)this).StylusInAirMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusInAirMove -= value;
            }
        }

        /// <summary>
        /// Bubbling form of PreviewStylusInRange.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusInRange
        {
            add
            {
                ((System.Windows.UIElement)this).StylusInRange += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusInRange -= value;
            }
        }

        /// <summary>
        /// Raised when the stylus leaves this element's area.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusLeave
        {
            add
            {
                ((System.Windows.UIElement)this).StylusLeave += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusLeave -= value;
            }
        }

        /// <summary>
        /// Raised as the stylus moves while touching the surface.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event StylusEventHandler StylusMove
        {
            add
            {
                ((System.Windows.UIElement)this).StylusMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusMove -= value;
            }
        }

        /// <summary>
        /// Bubbling form of PreviewStylusOutOfRange.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusOutOfRange
        {
            add
            {
                ((System.Windows.UIElement)this).StylusOutOfRange += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusOutOfRange -= value;
            }
        }

        /// <summary>
        /// Bubbling form of PreviewStylusSystemGesture.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusSystemGestureEventHandler StylusSystemGesture
        {
            add
            {
                ((System.Windows.UIElement)this).StylusSystemGesture += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusSystemGesture -= value;
            }
        }

        /// <summary>
        /// Raised when the stylus lifts from the surface.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusUp
        {
            add
            {
                ((System.Windows.UIElement)this).StylusUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).StylusUp -= value;
            }
        }

        /// <summary>
        /// Raised only for bindings with NotifyOnTargetUpdated set to true, after a value has been
        /// pushed from the source into an element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<DataTransferEventArgs> TargetUpdated
        {
            add
            {
                ((System.Windows.FrameworkElement)this).TargetUpdated += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).TargetUpdated -= value;
            }
        }

        /// <summary>
        /// Text fields inside the content usually handle this themselves, so handlers here often
        /// never run; PreviewTextInput is the dependable place.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event TextCompositionEventHandler TextInput
        {
            add
            {
                ((System.Windows.UIElement)this).TextInput += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).TextInput -= value;
            }
        }

        /// <summary>
        /// Raised before the tooltip closes.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ToolTipEventHandler ToolTipClosing
        {
            add
            {
                ((System.Windows.FrameworkElement)this).ToolTipClosing += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).ToolTipClosing -= value;
            }
        }

        /// <summary>
        /// Raised only when a ToolTip is set; marking it handled stops the tooltip from showing.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ToolTipEventHandler ToolTipOpening
        {
            add
            {
                ((System.Windows.FrameworkElement)this).ToolTipOpening += value;
            }
            remove
            {
                ((System.Windows.FrameworkElement)this).ToolTipOpening -= value;
            }
        }

        /// <summary>
        /// Raised per touch device, so a two-finger touch raises it twice with different devices.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchDown
        {
            add
            {
                ((System.Windows.UIElement)this).TouchDown += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).TouchDown -= value;
            }
        }

        /// <summary>
        /// A direct event raised when a touch moves into this element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchEnter
        {
            add
            {
                ((System.Windows.UIElement)this).TouchEnter += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).TouchEnter -= value;
            }
        }

        /// <summary>
        /// Raised when a touch moves out of this element or lifts off.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchLeave
        {
            add
            {
                ((System.Windows.UIElement)this).TouchLeave += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).TouchLeave -= value;
            }
        }

        /// <summary>
        /// Raised repeatedly as a touch moves over this element.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler<TouchEventArgs> TouchMove
        {
            add
            {
                ((System.Windows.UIElement)this).TouchMove += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).TouchMove -= value;
            }
        }

        /// <summary>
        /// Raised when a touch lifts off over this element.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler<TouchEventArgs> TouchUp
        {
            add
            {
                ((System.Windows.UIElement)this).TouchUp += value;
            }
            remove
            {
                ((System.Windows.UIElement)this).TouchUp -= value;
            }
        }

        /// <summary>
        /// Can fire each time the element leaves the tree, or not at all when the application shuts
        /// down, so cleanup placed here is not guaranteed to run.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler Unloaded
        {
            // Uses the same FrameworkElement cast as Loaded, so the two handlers can be added and
            // removed as a pair.
            add
            {
                ((System.Windows.FrameworkElement)this).Unloaded += value;
            }
            // Removing through this accessor also works for a handler that was added through a
            // FrameworkElement reference.
            remove
            {
                ((System.Windows.FrameworkElement)this).Unloaded -= value;
            }
        }

        #endregion
    }
}
