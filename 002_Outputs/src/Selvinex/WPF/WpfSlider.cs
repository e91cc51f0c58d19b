/*
 * Wraps a templated WPF Slider in a Control that exposes its own range properties, a simplified
 * ValueChanged event and a keyboard-only focus indicator. The constructor assigns the style
 * returned by Helpers.LoadStyle and applies the template at once, so OnApplyTemplate runs, locates
 * the single inner Slider and hooks its value and keyboard-focus events. Minimum, Maximum and
 * Value are dependency properties whose change and coerce callbacks keep the effective values
 * ordered as Minimum ≤ Value ≤ Maximum. Value changes of the inner Slider reach subscribers as
 * WpfSliderValueChanged objects, while keyboard focus entering and leaving the Slider toggles
 * IsFocusVisible. Most inherited Control properties and events are redeclared with new, forwarding
 * to the base member and hidden from designers and code completion.
 */
namespace Selvinex.WPF
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  /// <summary>
  /// DefaultEventAttribute names ValueChanged as the event a designer picks by default, which here
  /// is the custom Action-based event declared near the end of the class, not an event inherited
  /// from Control.
  /// </summary>
  [DefaultEvent("ValueChanged")]
  internal class WpfSlider : Control
  {
    /// <summary>
    /// Backing store for Value, default 0, inside the default range 0..100. Its coerce callback
    /// clamps the effective value into [Minimum, Maximum], while the property system keeps the base
    /// value the caller set, so when Minimum or Maximum later widens, re-coercion can bring that
    /// base value back.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register(
        "Value",
        typeof(double),
        typeof(WpfSlider),
        new PropertyMetadata(0.0, ValueChangedCallback, ValueCoerceCallback));

    /// <summary>
    /// Backing store for Minimum, default 0. Its coerce callback caps it at Maximum, and its
    /// changed callback re-coerces Maximum and then Value, so a raised lower bound pulls Value up
    /// at once.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty =
      DependencyProperty.Register(
        "Minimum",
        typeof(double),
        typeof(WpfSlider),
        new PropertyMetadata(0.0, MinimumChangedCallback, MinimumCoerceCallback));

    /// <summary>
    /// Backing store for Maximum, default 100. It mirrors Minimum: it is coerced to be no lower
    /// than Minimum, and a change re-coerces Minimum and then Value.
    /// </summary>
    public static readonly DependencyProperty MaximumProperty =
      DependencyProperty.Register(
        "Maximum",
        typeof(double),
        typeof(WpfSlider),
        new PropertyMetadata(
          100.0, 
          MaximumChangedCallback, 
          MaximumCoerceCallback));

    /// <summary>
    /// SmallChange has plain metadata with default 1 and no coerce or validate callback, so any
    /// double, including zero or a negative one, is stored as given.
    /// </summary>
    public static readonly DependencyProperty SmallChangeProperty =
      DependencyProperty.Register(
        "SmallChange",
        typeof(double),
        typeof(WpfSlider),
        new PropertyMetadata(1.0));

    /// <summary>
    /// Default 10; like SmallChange it has no coercion, so it is not compared with the
    /// Minimum..Maximum span.
    /// </summary>
    public static readonly DependencyProperty LargeChangeProperty =
      DependencyProperty.Register(
        "LargeChange",
        typeof(double),
        typeof(WpfSlider),
        new PropertyMetadata(10.0));

    /// <summary>
    /// Orientation defaults to Horizontal and has no change callback, so nothing in this class
    /// reacts when it changes.
    /// </summary>
    public static readonly DependencyProperty OrientationProperty =
      DependencyProperty.Register(
        "Orientation",
        typeof(Orientation),
        typeof(WpfSlider),
        new PropertyMetadata(Orientation.Horizontal));

    /// <summary>
    /// Backing store for IsFocusVisible, default false; within this class it is written only
    /// through the private setter of the CLR wrapper, from the two keyboard-focus handlers.
    /// </summary>
    public static readonly DependencyProperty IsFocusVisibleProperty =
      DependencyProperty.Register(
        "IsFocusVisible",
        typeof(bool),
        typeof(WpfSlider),
        new PropertyMetadata(false));

    /// <summary>
    /// Setting the style and applying the template here means that, when the loaded style supplies
    /// a template, the inner Slider is found and its events are hooked before the constructor
    /// returns, instead of waiting for the first layout pass.
    /// </summary>
    public WpfSlider()
    {
      // The style has to be set before ApplyTemplate, because ApplyTemplate builds visuals from
      // the Template in effect at that moment; with no template it creates nothing and
      // OnApplyTemplate is not called. The assignment goes through the hiding Style property
      // below, which forwards to base.Style.
      Style = Helpers.LoadStyle(typeof(WpfSlider));
      // Triggers OnApplyTemplate immediately, so if the template does not yield exactly one Slider
      // from Helpers.FindVisualChildren, the Single call there throws and the constructor fails
      // with it.
      ApplyTemplate();
    }

    /// <summary>
    /// From here to the end of the event list, inherited members are redeclared with new. Each
    /// accessor forwards to the base member, so behaviour is the same as Control's;
    /// Browsable(false) keeps them out of the designer property grid and EditorBrowsable(Never)
    /// hides them from code completion. Hiding is not overriding: code that holds the control as
    /// Control or FrameworkElement binds to the base member directly, which reaches the same
    /// storage.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new bool AllowDrop
    {
      get
      {
        return base.AllowDrop;
      }

      set
      {
        base.AllowDrop = value;
      }
    }

    /// <summary>
    /// Both this wrapper and the base accessor read and write the same Control.Background
    /// dependency property, so a value set through either path is visible through the other, and
    /// styles or bindings that target the dependency property are unaffected by the hiding.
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
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Data.BindingGroup BindingGroup
    {
      get
      {
        return base.BindingGroup;
      }

      set
      {
        base.BindingGroup = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Media.Brush BorderBrush
    {
      get
      {
        return base.BorderBrush;
      }

      set
      {
        base.BorderBrush = value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new Thickness BorderThickness
    {
      get
      {
        return base.BorderThickness;
      }

      set
      {
        base.BorderThickness = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Media.Geometry Clip
    {
      get
      {
        return base.Clip;
      }

      set
      {
        base.Clip = value;
        return;
      }
    }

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
        return;
      }
    }

    /// <summary>
    /// Only a getter is redeclared because the base property is read-only; the returned collection
    /// is the base instance, so command bindings added through it apply to this control itself.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new System.Windows.Input.CommandBindingCollection CommandBindings
    {
      get
      {
        return base.CommandBindings;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new System.Windows.Controls.ContextMenu ContextMenu
    {
      get
      {
        return base.ContextMenu;
      }

      set
      {
        base.ContextMenu = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Input.Cursor Cursor
    {
      get
      {
        return base.Cursor;
      }

      set
      {
        base.Cursor = value;
        return;
      }
    }

    /// <summary>
    /// Hiding the CLR property does not change the DataContext dependency property, so the value is
    /// still inherited from parents and flows on into the elements created from the template.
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
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new System.Windows.Media.Effects.Effect Effect
    {
      get
      {
        return base.Effect;
      }

      set
      {
        base.Effect = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new FlowDirection FlowDirection
    {
      get
      {
        return base.FlowDirection;
      }

      set
      {
        base.FlowDirection = value;
        return;
      }
    }

    /// <summary>
    /// Focusable here concerns the outer control only; the IsFocusVisible logic listens to the
    /// inner Slider's keyboard-focus events and does not consult this property.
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
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Style FocusVisualStyle
    {
      get
      {
        return base.FocusVisualStyle;
      }

      set
      {
        base.FocusVisualStyle = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Media.FontFamily FontFamily
    {
      get
      {
        return base.FontFamily;
      }

      set
      {
        base.FontFamily = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new double FontSize
    {
      get
      {
        return base.FontSize;
      }

      set
      {
        base.FontSize = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new FontStretch FontStretch
    {
      get
      {
        return base.FontStretch;
      }

      set
      {
        base.FontStretch = value;
        return;
      }
    }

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
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new FontWeight FontWeight
    {
      get
      {
        return base.FontWeight;
      }

      set
      {
        base.FontWeight = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new bool ForceCursor
    {
      get
      {
        return base.ForceCursor;
      }

      set
      {
        base.ForceCursor = value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new System.Windows.Media.Brush Foreground
    {
      get
      {
        return base.Foreground;
      }

      set
      {
        base.Foreground = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new HorizontalAlignment HorizontalContentAlignment
    {
      get
      {
        return base.HorizontalContentAlignment;
      }

      set
      {
        base.HorizontalContentAlignment = value;
        return;
      }
    }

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
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new bool IsManipulationEnabled
    {
      get
      {
        return base.IsManipulationEnabled;
      }

      set
      {
        base.IsManipulationEnabled = value;
        return;
      }
    }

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
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Media.Transform LayoutTransform
    {
      get
      {
        return base.LayoutTransform;
      }

      set
      {
        base.LayoutTransform = value;
        return;
      }
    }

    /// <summary>
    /// Like MinWidth, MinHeight and MaxWidth, this still takes part in layout through the base
    /// property: the layout system clamps the constraint handed to MeasureOverride by these limits
    /// before the 16-pixel cap there is applied.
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
        return;
      }
    }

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
        return;
      }
    }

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
        return;
      }
    }

    /// <summary>
    /// After MeasureOverride returns, the layout system raises the desired size to at least
    /// MinWidth and MinHeight, so for example MinWidth 100 turns the 16-pixel desired width into
    /// 100.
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
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new double Opacity
    {
      get
      {
        return base.Opacity;
      }

      set
      {
        base.Opacity = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Media.Brush OpacityMask
    {
      get
      {
        return base.OpacityMask;
      }

      set
      {
        base.OpacityMask = value;
        return;
      }
    }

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
        return;
      }
    }

    /// <summary>
    /// Padding, like BorderThickness, is stored on the control but MeasureOverride does not read
    /// it, so it has no effect on the desired size computed in this class.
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
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Media.Transform RenderTransform
    {
      get
      {
        return base.RenderTransform;
      }

      set
      {
        base.RenderTransform = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new Point RenderTransformOrigin
    {
      get
      {
        return base.RenderTransformOrigin;
      }

      set
      {
        base.RenderTransformOrigin = value;
        return;
      }
    }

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
        return;
      }
    }

    /// <summary>
    /// The constructor's style assignment runs through this wrapper. Replacing Style later goes
    /// straight to base.Style; the Slider lookup only runs again when WPF applies a template, which
    /// calls OnApplyTemplate again.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Style Style
    {
      get
      {
        return base.Style;
      }

      set
      {
        base.Style = value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new int TabIndex
    {
      get
      {
        return base.TabIndex;
      }

      set
      {
        base.TabIndex = value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new object Tag
    {
      get
      {
        return base.Tag;
      }

      set
      {
        base.Tag = value;
        return;
      }
    }

    /// <summary>
    /// A replacement template is held to the same rule as the loaded style's template:
    /// OnApplyTemplate expects exactly one Slider in it, or Single throws.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new System.Windows.Controls.ControlTemplate Template
    {
      get
      {
        return base.Template;
      }

      set
      {
        base.Template = value;
        return;
      }
    }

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
        return;
      }
    }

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
        return;
      }
    }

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
        return;
      }
    }

    /// <summary>
    /// Events are hidden the same way as the properties: add and remove forward to the base event,
    /// so handlers attached here are stored on the base routed or CLR event and are raised exactly
    /// as they would be on Control.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event ContextMenuEventHandler ContextMenuClosing
    {
      add
      {
        base.ContextMenuClosing += value;
        return;
      }

      remove
      {
        base.ContextMenuClosing -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event ContextMenuEventHandler ContextMenuOpening
    {
      add
      {
        base.ContextMenuOpening += value;
        return;
      }

      remove
      {
        base.ContextMenuOpening -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler DataContextChanged
    {
      add
      {
        base.DataContextChanged += value;
        return;
      }

      remove
      {
        base.DataContextChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DragEventHandler DragEnter
    {
      add
      {
        base.DragEnter += value;
        return;
      }

      remove
      {
        base.DragEnter -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DragEventHandler DragLeave
    {
      add
      {
        base.DragLeave += value;
        return;
      }

      remove
      {
        base.DragLeave -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DragEventHandler DragOver
    {
      add
      {
        base.DragOver += value;
        return;
      }

      remove
      {
        base.DragOver -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DragEventHandler Drop
    {
      add
      {
        base.Drop += value;
        return;
      }

      remove
      {
        base.Drop -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler FocusableChanged
    {
      add
      {
        base.FocusableChanged += value;
        return;
      }

      remove
      {
        base.FocusableChanged -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event GiveFeedbackEventHandler GiveFeedback
    {
      add
      {
        base.GiveFeedback += value;
        return;
      }

      remove
      {
        base.GiveFeedback -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event RoutedEventHandler GotFocus
    {
      add
      {
        base.GotFocus += value;
        return;
      }

      remove
      {
        base.GotFocus -= value;
        return;
      }
    }

    /// <summary>
    /// This outer event is distinct from the OnGotKeyboardFocus handler, which OnApplyTemplate
    /// attaches to the inner Slider's event. That handler leaves the event unhandled, so the
    /// bubbling GotKeyboardFocus still reaches listeners attached here.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event KeyboardFocusChangedEventHandler GotKeyboardFocus
    {
      add
      {
        base.GotKeyboardFocus += value;
        return;
      }

      remove
      {
        base.GotKeyboardFocus -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseEventHandler GotMouseCapture
    {
      add
      {
        base.GotMouseCapture += value;
        return;
      }

      remove
      {
        base.GotMouseCapture -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler GotStylusCapture
    {
      add
      {
        base.GotStylusCapture += value;
        return;
      }

      remove
      {
        base.GotStylusCapture -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<TouchEventArgs> GotTouchCapture
    {
      add
      {
        base.GotTouchCapture += value;
        return;
      }

      remove
      {
        base.GotTouchCapture -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler Initialized
    {
      add
      {
        base.Initialized += value;
        return;
      }

      remove
      {
        base.Initialized -= value;
        return;
      }
    }

    /// <summary>
    /// IsEnabled itself is not hidden; this event reports changes of the outer control's IsEnabled
    /// value.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler IsEnabledChanged
    {
      add
      {
        base.IsEnabledChanged += value;
        return;
      }

      remove
      {
        base.IsEnabledChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler IsHitTestVisibleChanged
    {
      add
      {
        base.IsHitTestVisibleChanged += value;
        return;
      }

      remove
      {
        base.IsHitTestVisibleChanged -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DependencyPropertyChangedEventHandler IsKeyboardFocusedChanged
    {
      add
      {
        base.IsKeyboardFocusedChanged += value;
        return;
      }

      remove
      {
        base.IsKeyboardFocusedChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler IsKeyboardFocusWithinChanged
    {
      add
      {
        base.IsKeyboardFocusWithinChanged += value;
        return;
      }

      remove
      {
        base.IsKeyboardFocusWithinChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler IsMouseCapturedChanged
    {
      add
      {
        base.IsMouseCapturedChanged += value;
        return;
      }

      remove
      {
        base.IsMouseCapturedChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler IsMouseCaptureWithinChanged
    {
      add
      {
        base.IsMouseCaptureWithinChanged += value;
        return;
      }

      remove
      {
        base.IsMouseCaptureWithinChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler IsMouseDirectlyOverChanged
    {
      add
      {
        base.IsMouseDirectlyOverChanged += value;
        return;
      }

      remove
      {
        base.IsMouseDirectlyOverChanged -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DependencyPropertyChangedEventHandler IsStylusCapturedChanged
    {
      add
      {
        base.IsStylusCapturedChanged += value;
        return;
      }

      remove
      {
        base.IsStylusCapturedChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DependencyPropertyChangedEventHandler IsStylusCaptureWithinChanged
    {
      add
      {
        base.IsStylusCaptureWithinChanged += value;
        return;
      }

      remove
      {
        base.IsStylusCaptureWithinChanged -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DependencyPropertyChangedEventHandler IsStylusDirectlyOverChanged
    {
      add
      {
        base.IsStylusDirectlyOverChanged += value;
        return;
      }

      remove
      {
        base.IsStylusDirectlyOverChanged -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DependencyPropertyChangedEventHandler IsVisibleChanged
    {
      add
      {
        base.IsVisibleChanged += value;
        return;
      }

      remove
      {
        base.IsVisibleChanged -= value;
        return;
      }
    }

    /// <summary>
    /// The focus-visibility check reads live key state with Keyboard.IsKeyDown instead of
    /// subscribing to KeyDown or PreviewKeyDown, so handlers attached here play no part in it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event KeyEventHandler KeyDown
    {
      add
      {
        base.KeyDown += value;
        return;
      }

      remove
      {
        base.KeyDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event KeyEventHandler KeyUp
    {
      add
      {
        base.KeyUp += value;
        return;
      }

      remove
      {
        base.KeyUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler LayoutUpdated
    {
      add
      {
        base.LayoutUpdated += value;
        return;
      }

      remove
      {
        base.LayoutUpdated -= value;
        return;
      }
    }

    /// <summary>
    /// Because the constructor already applies the template, the inner Slider's handlers are
    /// attached before Loaded is raised, provided the loaded style carries a template.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event RoutedEventHandler Loaded
    {
      add
      {
        base.Loaded += value;
        return;
      }

      remove
      {
        base.Loaded -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event RoutedEventHandler LostFocus
    {
      add
      {
        base.LostFocus += value;
        return;
      }

      remove
      {
        base.LostFocus -= value;
        return;
      }
    }

    /// <summary>
    /// Like GotKeyboardFocus, this outer event is separate from OnLostKeyboardFocus, which is
    /// attached to the inner Slider and does not mark the event handled.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event KeyboardFocusChangedEventHandler LostKeyboardFocus
    {
      add
      {
        base.LostKeyboardFocus += value;
        return;
      }

      remove
      {
        base.LostKeyboardFocus -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseEventHandler LostMouseCapture
    {
      add
      {
        base.LostMouseCapture += value;
        return;
      }

      remove
      {
        base.LostMouseCapture -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler LostStylusCapture
    {
      add
      {
        base.LostStylusCapture += value;
        return;
      }

      remove
      {
        base.LostStylusCapture -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<TouchEventArgs> LostTouchCapture
    {
      add
      {
        base.LostTouchCapture += value;
        return;
      }

      remove
      {
        base.LostTouchCapture -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler<ManipulationBoundaryFeedbackEventArgs> ManipulationBoundaryFeedback
    {
      add
      {
        base.ManipulationBoundaryFeedback += value;
        return;
      }

      remove
      {
        base.ManipulationBoundaryFeedback -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted
    {
      add
      {
        base.ManipulationCompleted += value;
        return;
      }

      remove
      {
        base.ManipulationCompleted -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta
    {
      add
      {
        base.ManipulationDelta += value;
        return;
      }

      remove
      {
        base.ManipulationDelta -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<ManipulationInertiaStartingEventArgs> ManipulationInertiaStarting
    {
      add
      {
        base.ManipulationInertiaStarting += value;
        return;
      }

      remove
      {
        base.ManipulationInertiaStarting -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<ManipulationStartedEventArgs> ManipulationStarted
    {
      add
      {
        base.ManipulationStarted += value;
        return;
      }

      remove
      {
        base.ManipulationStarted -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler<ManipulationStartingEventArgs> ManipulationStarting
    {
      add
      {
        base.ManipulationStarting += value;
        return;
      }

      remove
      {
        base.ManipulationStarting -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event MouseButtonEventHandler MouseDoubleClick
    {
      add
      {
        base.MouseDoubleClick += value;
        return;
      }

      remove
      {
        base.MouseDoubleClick -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event MouseButtonEventHandler MouseDown
    {
      add
      {
        base.MouseDown += value;
        return;
      }

      remove
      {
        base.MouseDown -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event MouseEventHandler MouseEnter
    {
      add
      {
        base.MouseEnter += value;
        return;
      }

      remove
      {
        base.MouseEnter -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseEventHandler MouseLeave
    {
      add
      {
        base.MouseLeave += value;
        return;
      }

      remove
      {
        base.MouseLeave -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler MouseLeftButtonDown
    {
      add
      {
        base.MouseLeftButtonDown += value;
        return;
      }

      remove
      {
        base.MouseLeftButtonDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler MouseLeftButtonUp
    {
      add
      {
        base.MouseLeftButtonUp += value;
        return;
      }

      remove
      {
        base.MouseLeftButtonUp -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event MouseEventHandler MouseMove
    {
      add
      {
        base.MouseMove += value;
        return;
      }

      remove
      {
        base.MouseMove -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler MouseRightButtonDown
    {
      add
      {
        base.MouseRightButtonDown += value;
        return;
      }

      remove
      {
        base.MouseRightButtonDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler MouseRightButtonUp
    {
      add
      {
        base.MouseRightButtonUp += value;
        return;
      }

      remove
      {
        base.MouseRightButtonUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler MouseUp
    {
      add
      {
        base.MouseUp += value;
        return;
      }

      remove
      {
        base.MouseUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseWheelEventHandler MouseWheel
    {
      add
      {
        base.MouseWheel += value;
        return;
      }

      remove
      {
        base.MouseWheel -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DragEventHandler PreviewDragEnter
    {
      add
      {
        base.PreviewDragEnter += value;
        return;
      }

      remove
      {
        base.PreviewDragEnter -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event DragEventHandler PreviewDragLeave
    {
      add
      {
        base.PreviewDragLeave += value;
        return;
      }

      remove
      {
        base.PreviewDragLeave -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DragEventHandler PreviewDragOver
    {
      add
      {
        base.PreviewDragOver += value;
        return;
      }

      remove
      {
        base.PreviewDragOver -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event DragEventHandler PreviewDrop
    {
      add
      {
        base.PreviewDrop += value;
        return;
      }

      remove
      {
        base.PreviewDrop -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event GiveFeedbackEventHandler PreviewGiveFeedback
    {
      add
      {
        base.PreviewGiveFeedback += value;
        return;
      }

      remove
      {
        base.PreviewGiveFeedback -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event KeyboardFocusChangedEventHandler PreviewGotKeyboardFocus
    {
      add
      {
        base.PreviewGotKeyboardFocus += value;
        return;
      }

      remove
      {
        base.PreviewGotKeyboardFocus -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event KeyEventHandler PreviewKeyDown
    {
      add
      {
        base.PreviewKeyDown += value;
        return;
      }

      remove
      {
        base.PreviewKeyDown -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event KeyEventHandler PreviewKeyUp
    {
      add
      {
        base.PreviewKeyUp += value;
        return;
      }

      remove
      {
        base.PreviewKeyUp -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event KeyboardFocusChangedEventHandler PreviewLostKeyboardFocus
    {
      add
      {
        base.PreviewLostKeyboardFocus += value;
        return;
      }

      remove
      {
        base.PreviewLostKeyboardFocus -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler PreviewMouseDoubleClick
    {
      add
      {
        base.PreviewMouseDoubleClick += value;
        return;
      }

      remove
      {
        base.PreviewMouseDoubleClick -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event MouseButtonEventHandler PreviewMouseDown
    {
      add
      {
        base.PreviewMouseDown += value;
        return;
      }

      remove
      {
        base.PreviewMouseDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler PreviewMouseLeftButtonDown
    {
      add
      {
        base.PreviewMouseLeftButtonDown += value;
        return;
      }

      remove
      {
        base.PreviewMouseLeftButtonDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler PreviewMouseLeftButtonUp
    {
      add
      {
        base.PreviewMouseLeftButtonUp += value;
        return;
      }

      remove
      {
        base.PreviewMouseLeftButtonUp -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event MouseEventHandler PreviewMouseMove
    {
      add
      {
        base.PreviewMouseMove += value;
        return;
      }

      remove
      {
        base.PreviewMouseMove -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler PreviewMouseRightButtonDown
    {
      add
      {
        base.PreviewMouseRightButtonDown += value;
        return;
      }

      remove
      {
        base.PreviewMouseRightButtonDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler PreviewMouseRightButtonUp
    {
      add
      {
        base.PreviewMouseRightButtonUp += value;
        return;
      }

      remove
      {
        base.PreviewMouseRightButtonUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseButtonEventHandler PreviewMouseUp
    {
      add
      {
        base.PreviewMouseUp += value;
        return;
      }

      remove
      {
        base.PreviewMouseUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event MouseWheelEventHandler PreviewMouseWheel
    {
      add
      {
        base.PreviewMouseWheel += value;
        return;
      }

      remove
      {
        base.PreviewMouseWheel -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event QueryContinueDragEventHandler PreviewQueryContinueDrag
    {
      add
      {
        base.PreviewQueryContinueDrag += value;
        return;
      }

      remove
      {
        base.PreviewQueryContinueDrag -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusButtonEventHandler PreviewStylusButtonDown
    {
      add
      {
        base.PreviewStylusButtonDown += value;
        return;
      }

      remove
      {
        base.PreviewStylusButtonDown -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusButtonEventHandler PreviewStylusButtonUp
    {
      add
      {
        base.PreviewStylusButtonUp += value;
        return;
      }

      remove
      {
        base.PreviewStylusButtonUp -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusDownEventHandler PreviewStylusDown
    {
      add
      {
        base.PreviewStylusDown += value;
        return;
      }

      remove
      {
        base.PreviewStylusDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusEventHandler PreviewStylusInAirMove
    {
      add
      {
        base.PreviewStylusInAirMove += value;
        return;
      }

      remove
      {
        base.PreviewStylusInAirMove -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler PreviewStylusInRange
    {
      add
      {
        base.PreviewStylusInRange += value;
        return;
      }

      remove
      {
        base.PreviewStylusInRange -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler PreviewStylusMove
    {
      add
      {
        base.PreviewStylusMove += value;
        return;
      }

      remove
      {
        base.PreviewStylusMove -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler PreviewStylusOutOfRange
    {
      add
      {
        base.PreviewStylusOutOfRange += value;
        return;
      }

      remove
      {
        base.PreviewStylusOutOfRange -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusSystemGestureEventHandler PreviewStylusSystemGesture
    {
      add
      {
        base.PreviewStylusSystemGesture += value;
        return;
      }

      remove
      {
        base.PreviewStylusSystemGesture -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler PreviewStylusUp
    {
      add
      {
        base.PreviewStylusUp += value;
        return;
      }

      remove
      {
        base.PreviewStylusUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event TextCompositionEventHandler PreviewTextInput
    {
      add
      {
        base.PreviewTextInput += value;
        return;
      }

      remove
      {
        base.PreviewTextInput -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler<TouchEventArgs> PreviewTouchDown
    {
      add
      {
        base.PreviewTouchDown += value;
        return;
      }

      remove
      {
        base.PreviewTouchDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler<TouchEventArgs> PreviewTouchMove
    {
      add
      {
        base.PreviewTouchMove += value;
        return;
      }

      remove
      {
        base.PreviewTouchMove -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<TouchEventArgs> PreviewTouchUp
    {
      add
      {
        base.PreviewTouchUp += value;
        return;
      }

      remove
      {
        base.PreviewTouchUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event QueryContinueDragEventHandler QueryContinueDrag
    {
      add
      {
        base.QueryContinueDrag += value;
        return;
      }

      remove
      {
        base.QueryContinueDrag -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event QueryCursorEventHandler QueryCursor
    {
      add
      {
        base.QueryCursor += value;
        return;
      }

      remove
      {
        base.QueryCursor -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event RequestBringIntoViewEventHandler RequestBringIntoView
    {
      add
      {
        base.RequestBringIntoView += value;
        return;
      }

      remove
      {
        base.RequestBringIntoView -= value;
        return;
      }
    }

    /// <summary>
    /// The size reported here comes from arrangement, which can exceed the at most 16 by 16 desired
    /// size from MeasureOverride when the parent stretches the control or gives it explicit
    /// dimensions.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event SizeChangedEventHandler SizeChanged
    {
      add
      {
        base.SizeChanged += value;
        return;
      }

      remove
      {
        base.SizeChanged -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<System.Windows.Data.DataTransferEventArgs> SourceUpdated
    {
      add
      {
        base.SourceUpdated += value;
        return;
      }

      remove
      {
        base.SourceUpdated -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusButtonEventHandler StylusButtonDown
    {
      add
      {
        base.StylusButtonDown += value;
        return;
      }

      remove
      {
        base.StylusButtonDown -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusButtonEventHandler StylusButtonUp
    {
      add
      {
        base.StylusButtonUp += value;
        return;
      }

      remove
      {
        base.StylusButtonUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusDownEventHandler StylusDown
    {
      add
      {
        base.StylusDown += value;
        return;
      }

      remove
      {
        base.StylusDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusEventHandler StylusEnter
    {
      add
      {
        base.StylusEnter += value;
        return;
      }

      remove
      {
        base.StylusEnter -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusEventHandler StylusInAirMove
    {
      add
      {
        base.StylusInAirMove += value;
        return;
      }

      remove
      {
        base.StylusInAirMove -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler StylusInRange
    {
      add
      {
        base.StylusInRange += value;
        return;
      }

      remove
      {
        base.StylusInRange -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusEventHandler StylusLeave
    {
      add
      {
        base.StylusLeave += value;
        return;
      }

      remove
      {
        base.StylusLeave -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler StylusMove
    {
      add
      {
        base.StylusMove += value;
        return;
      }

      remove
      {
        base.StylusMove -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler StylusOutOfRange
    {
      add
      {
        base.StylusOutOfRange += value;
        return;
      }

      remove
      {
        base.StylusOutOfRange -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event StylusSystemGestureEventHandler StylusSystemGesture
    {
      add
      {
        base.StylusSystemGesture += value;
        return;
      }

      remove
      {
        base.StylusSystemGesture -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event StylusEventHandler StylusUp
    {
      add
      {
        base.StylusUp += value;
        return;
      }

      remove
      {
        base.StylusUp -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler<System.Windows.Data.DataTransferEventArgs> TargetUpdated
    {
      add
      {
        base.TargetUpdated += value;
        return;
      }

      remove
      {
        base.TargetUpdated -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event TextCompositionEventHandler TextInput
    {
      add
      {
        base.TextInput += value;
        return;
      }

      remove
      {
        base.TextInput -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event ToolTipEventHandler ToolTipClosing
    {
      add
      {
        base.ToolTipClosing += value;
        return;
      }

      remove
      {
        base.ToolTipClosing -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event ToolTipEventHandler ToolTipOpening
    {
      add
      {
        base.ToolTipOpening += value;
        return;
      }

      remove
      {
        base.ToolTipOpening -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<TouchEventArgs> TouchDown
    {
      add
      {
        base.TouchDown += value;
        return;
      }

      remove
      {
        base.TouchDown -= value;
        return;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new event EventHandler<TouchEventArgs> TouchEnter
    {
      add
      {
        base.TouchEnter += value;
        return;
      }

      remove
      {
        base.TouchEnter -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<TouchEventArgs> TouchLeave
    {
      add
      {
        base.TouchLeave += value;
        return;
      }

      remove
      {
        base.TouchLeave -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<TouchEventArgs> TouchMove
    {
      add
      {
        base.TouchMove += value;
        return;
      }

      remove
      {
        base.TouchMove -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event EventHandler<TouchEventArgs> TouchUp
    {
      add
      {
        base.TouchUp += value;
        return;
      }

      remove
      {
        base.TouchUp -= value;
        return;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new event RoutedEventHandler Unloaded
    {
      add
      {
        base.Unloaded += value;
        return;
      }

      remove
      {
        base.Unloaded -= value;
        return;
      }
    }

    /// <summary>
    /// Locates the Slider inside the applied template and wires its events to this control. Single
    /// demands exactly one Slider among the elements Helpers.FindVisualChildren returns: none, or
    /// two or more, throws InvalidOperationException. The handlers are attached to whichever Slider
    /// instance is found on that run.
    /// </summary>
    public override void OnApplyTemplate()
    {
      var slider = Helpers.FindVisualChildren<Slider>(this).Single();

      // RangeBase.ValueChanged fires for every change of the Slider's value, whether from
      // dragging, keys or a binding, and OnValueChanged re-raises each one as this control's
      // ValueChanged.
      slider.ValueChanged += this.OnValueChanged;
      // GotKeyboardFocus and LostKeyboardFocus bubble, so focus landing on or leaving an element
      // inside the Slider also reaches these handlers, not only focus on the Slider itself.
      slider.GotKeyboardFocus += this.OnGotKeyboardFocus;
      slider.LostKeyboardFocus += this.OnLostKeyboardFocus;
    }

    /// <summary>
    /// Reports a desired size of at most 16 by 16, clipped to the constraint, and does not measure
    /// the template content. Example: a constraint of Infinity by Infinity gives 16 by 16; a
    /// constraint of 10 by 40 gives 10 by 16.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      return new Size(Math.Min(constraint.Width, 16), Math.Min(constraint.Height, 16));
    }

    /// <summary>
    /// Reading returns the coerced, effective value, kept within [Minimum, Maximum] by the coerce
    /// callback and by the re-coercion the bound callbacks trigger; writing stores a base value
    /// that may lie outside that range. Example: with range 0..100, setting 150 reads back as 100.
    /// </summary>
    [Description("Actual slider value")]
    public double Value
    {
      get
      {
        return (double)GetValue(ValueProperty);
      }

      set
      {
        SetValue(ValueProperty, value);
      }
    }

    private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Clamps a proposed Value to the current effective Minimum and Maximum, testing the lower
    /// bound first; the coercion of the two bounds keeps Minimum from exceeding Maximum. Example:
    /// Minimum 10, Maximum 20: 5 becomes 10, 25 becomes 20 and 15 is returned as the same boxed
    /// object. A NaN fails both comparisons and is returned as is.
    /// </summary>
    private static object ValueCoerceCallback(DependencyObject d, object value)
    {
      // Both bounds are read through the Minimum and Maximum wrappers, so the comparison uses
      // their effective, already coerced values rather than whatever a caller last assigned.
      if ((double)value < (d as WpfSlider).Minimum)
      {
        return (d as WpfSlider).Minimum;
      }

      if ((double)value > (d as WpfSlider).Maximum)
      {
        return (d as WpfSlider).Maximum;
      }

      return value;
    }

    /// <summary>
    /// Effective lower bound; a value set above Maximum reads back as Maximum, while the assigned
    /// value is kept as the base value for later re-coercion.
    /// </summary>
    [Description("Minimum possible slider value")]
    public double Minimum
    {
      get
      {
        return (double)GetValue(MinimumProperty);
      }

      set
      {
        SetValue(MinimumProperty, value);
      }
    }

    /// <summary>
    /// Runs after the effective Minimum changes. Re-coercing Maximum first lets a Maximum that had
    /// been pulled up to an earlier, higher Minimum drop back toward its own base value; Value is
    /// clamped last so it sees both settled bounds. Example: range 0..100 with Value 50; setting
    /// Minimum to 60 keeps Maximum at 100 and lifts Value to 60, and setting Minimum back to 10
    /// re-coerces Value from its kept base 50, so it reads 50 again.
    /// </summary>
    private static void MinimumChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      d.CoerceValue(MaximumProperty);

      d.CoerceValue(ValueProperty);
    }

    /// <summary>
    /// Caps Minimum at the current effective Maximum. Example: with Maximum 100, setting Minimum to
    /// 150 yields 100; the base value 150 is kept, so raising Maximum to 200 later runs
    /// MaximumChangedCallback, which re-coerces Minimum to 150 and then Value to at least 150.
    /// </summary>
    private static object MinimumCoerceCallback(DependencyObject d, object value)
    {
      if ((double)value > (d as WpfSlider).Maximum)
      {
        return (d as WpfSlider).Maximum;
      }

      return value;
    }

    [Description("Maximum possible slider value")]
    public double Maximum
    {
      get
      {
        return (double)GetValue(MaximumProperty);
      }

      set
      {
        SetValue(MaximumProperty, value);
      }
    }

    /// <summary>
    /// Mirror of MinimumChangedCallback: Minimum is re-coerced against the new Maximum first and
    /// Value last. If re-coercing Minimum changes its effective value, MinimumChangedCallback runs
    /// in turn and coerces Maximum and Value once more before this method continues.
    /// </summary>
    private static void MaximumChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      d.CoerceValue(MinimumProperty);

      d.CoerceValue(ValueProperty);
    }

    /// <summary>
    /// Holds Maximum at or above the effective Minimum. Example: with Minimum 20, setting Maximum
    /// to 5 yields 20, a zero-width range in which Value can only be 20 until one bound moves.
    /// </summary>
    private static object MaximumCoerceCallback(DependencyObject d, object value)
    {
      if ((double)value < (d as WpfSlider).Minimum)
      {
        return (d as WpfSlider).Minimum;
      }

      return value;
    }

    [Description("Amount of small change at the slider value")]
    public double SmallChange
    {
      get
      {
        return (double)GetValue(SmallChangeProperty);
      }

      set
      {
        SetValue(SmallChangeProperty, value);
      }
    }

    [Description("Amount of large change at the slider value")]
    public double LargeChange
    {
      get
      {
        return (double)GetValue(LargeChangeProperty);
      }

      set
      {
        SetValue(LargeChangeProperty, value);
      }
    }

    [Description("Orientation of the slider")]
    public System.Windows.Controls.Orientation Orientation
    {
      get
      {
        return (Orientation)GetValue(OrientationProperty);
      }

      set
      {
        SetValue(OrientationProperty, value);
      }
    }

    /// <summary>
    /// True while keyboard focus, reached with Tab or an arrow key, is in the inner Slider; it
    /// stays false when focus arrives by mouse or by a Focus call with none of those keys down, and
    /// it returns to false on any focus loss.
    /// </summary>
    [Description("Indicates whether the focus circle is visible")]
    public bool IsFocusVisible
    {
      get
      {
        return (bool)GetValue(IsFocusVisibleProperty);
      }

      private set
      {
        SetValue(IsFocusVisibleProperty, value);
      }
    }

    /// <summary>
    /// A plain Action event rather than a routed one. The empty delegate initialiser lets
    /// OnValueChanged invoke it without a null check even with no subscribers. It is raised only
    /// from OnValueChanged, when the inner Slider reports a change; ValueChangedCallback does not
    /// raise it.
    /// </summary>
    public event Action<WpfSliderValueChanged> ValueChanged = delegate { };

    /// <summary>
    /// Re-raises the inner Slider's change as a WpfSliderValueChanged carrying this control and
    /// e.NewValue; e.OldValue is not passed on, and this control's Value is not written here.
    /// </summary>
    private void OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      ValueChanged(new WpfSliderValueChanged(this, e.NewValue));
      // Subscribers run synchronously before this line. Marking the routed event handled stops the
      // Slider's bubbling ValueChanged from reaching handlers further up the tree, except those
      // registered to receive handled events.
      e.Handled = true;
    }

    /// <summary>
    /// Shows the focus indicator only when focus arrives while Tab or an arrow key is physically
    /// down, which tells keyboard navigation apart from a mouse click. Example: clicking the slider
    /// leaves IsFocusVisible false; pressing Tab to move into it sets it true. Shift+Tab also
    /// qualifies, since Tab is down.
    /// </summary>
    private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      // Keyboard.IsKeyDown reads the current key state rather than the key that caused the focus
      // change. When none of the five keys is down the flag is left as it was; this handler only
      // ever sets it to true.
      if (Keyboard.IsKeyDown(Key.Tab) ||
          Keyboard.IsKeyDown(Key.Left) ||
          Keyboard.IsKeyDown(Key.Right) ||
          Keyboard.IsKeyDown(Key.Up) ||
          Keyboard.IsKeyDown(Key.Down))
      {
        IsFocusVisible = true;
      }
    }

    /// <summary>
    /// Clears the indicator on every keyboard-focus loss, whatever the cause. Because the event
    /// bubbles, focus moving between elements inside the Slider clears it too, and the
    /// GotKeyboardFocus that WPF raises afterwards sets it again only if a navigation key is still
    /// down.
    /// </summary>
    private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      IsFocusVisible = false;
    }
  }
}
