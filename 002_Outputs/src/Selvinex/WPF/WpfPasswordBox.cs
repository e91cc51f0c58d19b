/*
 * Wraps a single templated WPF PasswordBox in a Control, exposes its password, and turns its input
 * into three simpler events. The constructor installs no-op handlers, loads a style and applies
 * the template at once, so OnApplyTemplate finds the inner box and hooks its PasswordChanged,
 * KeyDown and keyboard-focus events before callers use it. Those hooks keep the read-only state
 * properties HasFocus, IsPasswordEmpty and IsFocusVisible in step with the inner box. They also
 * pass subscribers a masked copy of the text, or notice of an Enter or Escape press. A long run of
 * members inherited from Control is re-declared with new only to hide it from designers and
 * IntelliSense, and each one forwards straight to the base member.
 */
namespace Selvinex.WPF {
    using Selvinex.Common;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Effects;

    /// <summary>
    /// Designers treat PasswordChanged as the event to wire by default. The dependency properties
    /// registered below have these defaults: a bullet mask, an unlimited MaxLength, an empty and
    /// unfocused state with the border shown, and text aligned top-left. The HintEmpty default is
    /// fetched from Localizer once, when the static fields are initialized, so anything Localizer
    /// returns later does not change that default for controls created afterwards.
    /// </summary>
    [DefaultEvent("PasswordChanged")]
    internal class WpfPasswordBox : Control {
        /// <summary>Identifies the PasswordChar dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.PasswordChar" /> dependency property.</returns>
        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register("PasswordChar", typeof(char), typeof(WpfPasswordBox), new PropertyMetadata('•'));
        /// <summary>Identifies the MaxLength dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.MaxLength" /> dependency property.</returns>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(WpfPasswordBox), new PropertyMetadata(int.MaxValue));
        /// <summary>Identifies the HintEmpty dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.HintEmpty" /> dependency property.</returns>
        public static readonly DependencyProperty HintEmptyProperty = DependencyProperty.Register("HintEmpty", typeof(string), typeof(WpfPasswordBox), new PropertyMetadata(Localizer.GetString(LocalizerCaption.HintEmpty)));
        /// <summary>Identifies the HasFocus dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.HasFocus" /> dependency property.</returns>
        public static readonly DependencyProperty HasFocusProperty = DependencyProperty.Register("HasFocus", typeof(bool), typeof(WpfPasswordBox), new PropertyMetadata(false));
        /// <summary>Identifies the IsPasswordEmpty dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.IsPasswordEmpty" /> dependency property.</returns>
        public static readonly DependencyProperty IsPasswordEmptyProperty = DependencyProperty.Register("IsPasswordEmpty", typeof(bool), typeof(WpfPasswordBox), new PropertyMetadata(true));
        /// <summary>Identifies the IsFocusVisible dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.IsFocusVisible" /> dependency property.</returns>
        public static readonly DependencyProperty IsFocusVisibleProperty = DependencyProperty.Register("IsFocusVisible", typeof(bool), typeof(WpfPasswordBox), new PropertyMetadata(false));
        /// <summary>Identifies the IsBorderVisible dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.IsBorderVisible" /> dependency property.</returns>
        public static readonly DependencyProperty IsBorderVisibleProperty = DependencyProperty.Register("IsBorderVisible", typeof(bool), typeof(WpfPasswordBox), new PropertyMetadata(true));
        /// <summary>Identifies the HorizontalTextAlignment dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.HorizontalTextAlignment" /> dependency property.</returns>
        public static readonly DependencyProperty HorizontalTextAlignmentProperty = DependencyProperty.Register("HorizontalTextAlignment", typeof(HorizontalAlignment), typeof(WpfPasswordBox), new PropertyMetadata(HorizontalAlignment.Left));
        /// <summary>Identifies the VerticalTextAlignment dependency property.</summary>
        /// <returns>The identifier for the <see cref="P:Selvinex.WPF.WpfPasswordBox.VerticalTextAlignment" /> dependency property.</returns>
        public static readonly DependencyProperty VerticalTextAlignmentProperty = DependencyProperty.Register("VerticalTextAlignment", typeof(VerticalAlignment), typeof(WpfPasswordBox), new PropertyMetadata(VerticalAlignment.Top));
        /// <summary>
        /// The PasswordBox found in the applied template; every password read or write and all
        /// input hooks go through it. It stays null until OnApplyTemplate runs, and the constructor
        /// forces that run, so the Password accessors dereference it without a check.
        /// </summary>
        private PasswordBox core;
        /// <summary>
        /// Backing delegate for PasswordChanged. It starts as a private no-op lambda that outside
        /// subscribers never hold, so their removals cannot strip it. OnPasswordChanged can
        /// therefore invoke this field without a null check even after every subscriber has left.
        /// </summary>
        private Action<WpfPasswordBoxTextChanged> passwordChangedHandler;
        /// <summary>
        /// Backing delegate for EnterKeyDown, kept non-null the same way as passwordChangedHandler
        /// so OnKeyDown can call it directly.
        /// </summary>
        private Action<WpfPasswordBoxEnterKeyDown> enterKeyDownHandler;
        /// <summary>
        /// Backing delegate for EscapeKeyDown, kept non-null the same way so OnKeyDown can call it
        /// directly.
        /// </summary>
        private Action<WpfPasswordBoxEscapeKeyDown> escapeKeyDownHandler;

        /// <summary>Password</summary>
        [Browsable(false)]
        public string Password { get => this.core.Password; set => this.core.Password = value; }

        /// <summary>Default constructor</summary>
        public WpfPasswordBox() {
            // Installing no-op handlers first keeps each backing delegate non-null from
            // construction on. Delegate.Combine then appends subscribers after the no-op, and the
            // raise sites never need to test for null.
            this.passwordChangedHandler = args => { };
            this.enterKeyDownHandler = args => { };
            this.escapeKeyDownHandler = args => { };
            // Assigns through the re-declared Style property, which only forwards to base.Style.
            // Hiding that property from editors therefore does not stop this internal use.
            this.Style = Helpers.LoadStyle(typeof(WpfPasswordBox));
            // Applying the template here, rather than waiting for layout, makes OnApplyTemplate
            // run during construction when the style provides a template. That way core and its
            // event hooks exist before a caller reads Password or any input arrives. If the
            // template yields no PasswordBox, or more than one, the Single call there throws and
            // construction fails.
            this.ApplyTemplate();
        }

        /// <summary>
        /// Like every re-declared member below, this one is hidden from property grids and
        /// IntelliSense and only forwards to the base member, so reading or writing it behaves
        /// exactly as on Control. The hiding works by name only: code holding the control through a
        /// Control or FrameworkElement reference reaches the base member directly.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AllowDrop { get => base.AllowDrop; set => base.AllowDrop = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Brush Background { get => base.Background; set => base.Background = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new BindingGroup BindingGroup { get => base.BindingGroup; set => base.BindingGroup = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Brush BorderBrush { get => base.BorderBrush; set => base.BorderBrush = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Thickness BorderThickness { get => base.BorderThickness; set => base.BorderThickness = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Geometry Clip { get => base.Clip; set => base.Clip = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ClipToBounds { get => base.ClipToBounds; set => base.ClipToBounds = value; }

        /// <summary>
        /// Only a getter is offered because the base member has none to forward. It returns
        /// whatever base.CommandBindings returns, so bindings added through it land on this control
        /// itself.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new CommandBindingCollection CommandBindings => base.CommandBindings;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ContextMenu ContextMenu { get => base.ContextMenu; set => base.ContextMenu = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Cursor Cursor { get => base.Cursor; set => base.Cursor = value; }

        /// <summary>
        /// Hiding DataContext from editors does not change inheritance. The value still flows down
        /// from parents through the base dependency property, and the inner PasswordBox inherits it
        /// like any other template child.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object DataContext { get => base.DataContext; set => base.DataContext = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Effect Effect { get => base.Effect; set => base.Effect = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FlowDirection FlowDirection { get => base.FlowDirection; set => base.FlowDirection = value; }

        /// <summary>
        /// Focusable here concerns this outer control only. The focus hooks set up in
        /// OnApplyTemplate watch the inner PasswordBox, so HasFocus follows that box and not focus
        /// on this element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool Focusable { get => base.Focusable; set => base.Focusable = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Style FocusVisualStyle { get => base.FocusVisualStyle; set => base.FocusVisualStyle = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontFamily FontFamily { get => base.FontFamily; set => base.FontFamily = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double FontSize { get => base.FontSize; set => base.FontSize = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontStretch FontStretch { get => base.FontStretch; set => base.FontStretch = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontStyle FontStyle { get => base.FontStyle; set => base.FontStyle = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new FontWeight FontWeight { get => base.FontWeight; set => base.FontWeight = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ForceCursor { get => base.ForceCursor; set => base.ForceCursor = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Brush Foreground { get => base.Foreground; set => base.Foreground = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new HorizontalAlignment HorizontalContentAlignment { get => base.HorizontalContentAlignment; set => base.HorizontalContentAlignment = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IsHitTestVisible { get => base.IsHitTestVisible; set => base.IsHitTestVisible = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IsManipulationEnabled { get => base.IsManipulationEnabled; set => base.IsManipulationEnabled = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Transform LayoutTransform { get => base.LayoutTransform; set => base.LayoutTransform = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MaxHeight { get => base.MaxHeight; set => base.MaxHeight = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MaxWidth { get => base.MaxWidth; set => base.MaxWidth = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MinHeight { get => base.MinHeight; set => base.MinHeight = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double MinWidth { get => base.MinWidth; set => base.MinWidth = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new double Opacity { get => base.Opacity; set => base.Opacity = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Brush OpacityMask { get => base.OpacityMask; set => base.OpacityMask = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool OverridesDefaultStyle { get => base.OverridesDefaultStyle; set => base.OverridesDefaultStyle = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Thickness Padding { get => base.Padding; set => base.Padding = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Transform RenderTransform { get => base.RenderTransform; set => base.RenderTransform = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Point RenderTransformOrigin { get => base.RenderTransformOrigin; set => base.RenderTransformOrigin = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool SnapsToDevicePixels { get => base.SnapsToDevicePixels; set => base.SnapsToDevicePixels = value; }

        /// <summary>
        /// The constructor writes this hidden property to install the loaded style. Its forwarding
        /// to base.Style is what makes that setup take effect.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Style Style { get => base.Style; set => base.Style = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object Tag { get => base.Tag; set => base.Tag = value; }

        /// <summary>
        /// Any replacement template must still contain exactly one PasswordBox that
        /// Helpers.FindVisualChildren returns for this control, or OnApplyTemplate will throw.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ControlTemplate Template { get => base.Template; set => base.Template = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new string Uid { get => base.Uid; set => base.Uid = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool UseLayoutRounding { get => base.UseLayoutRounding; set => base.UseLayoutRounding = value; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new VerticalAlignment VerticalContentAlignment { get => base.VerticalContentAlignment; set => base.VerticalContentAlignment = value; }

        /// <summary>
        /// The hidden events follow the same pattern: add and remove pass the subscriber straight
        /// to the base event. Subscribers receive the same routed events, with the same sender and
        /// arguments, as on a plain Control.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ContextMenuEventHandler ContextMenuClosing {
            add => base.ContextMenuClosing += value;
            remove => base.ContextMenuClosing -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ContextMenuEventHandler ContextMenuOpening {
            add => base.ContextMenuOpening += value;
            remove => base.ContextMenuOpening -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler DataContextChanged {
            add => base.DataContextChanged += value;
            remove => base.DataContextChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler DragEnter {
            add => base.DragEnter += value;
            remove => base.DragEnter -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler DragLeave {
            add => base.DragLeave += value;
            remove => base.DragLeave -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler DragOver {
            add => base.DragOver += value;
            remove => base.DragOver -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler Drop {
            add => base.Drop += value;
            remove => base.Drop -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler FocusableChanged {
            add => base.FocusableChanged += value;
            remove => base.FocusableChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event GiveFeedbackEventHandler GiveFeedback {
            add => base.GiveFeedback += value;
            remove => base.GiveFeedback -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler GotFocus {
            add => base.GotFocus += value;
            remove => base.GotFocus -= value;
        }

        /// <summary>
        /// GotKeyboardFocus raised by the inner box bubbles up to this control. Subscribers here
        /// run after OnGotKeyboardFocus, which is attached directly on core, has already set
        /// HasFocus.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler GotKeyboardFocus {
            add => base.GotKeyboardFocus += value;
            remove => base.GotKeyboardFocus -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler GotMouseCapture {
            add => base.GotMouseCapture += value;
            remove => base.GotMouseCapture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler GotStylusCapture {
            add => base.GotStylusCapture += value;
            remove => base.GotStylusCapture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> GotTouchCapture {
            add => base.GotTouchCapture += value;
            remove => base.GotTouchCapture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler Initialized {
            add => base.Initialized += value;
            remove => base.Initialized -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsEnabledChanged {
            add => base.IsEnabledChanged += value;
            remove => base.IsEnabledChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsHitTestVisibleChanged {
            add => base.IsHitTestVisibleChanged += value;
            remove => base.IsHitTestVisibleChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsKeyboardFocusedChanged {
            add => base.IsKeyboardFocusedChanged += value;
            remove => base.IsKeyboardFocusedChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsKeyboardFocusWithinChanged {
            add => base.IsKeyboardFocusWithinChanged += value;
            remove => base.IsKeyboardFocusWithinChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsMouseCapturedChanged {
            add => base.IsMouseCapturedChanged += value;
            remove => base.IsMouseCapturedChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsMouseCaptureWithinChanged {
            add => base.IsMouseCaptureWithinChanged += value;
            remove => base.IsMouseCaptureWithinChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsMouseDirectlyOverChanged {
            add => base.IsMouseDirectlyOverChanged += value;
            remove => base.IsMouseDirectlyOverChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsStylusCapturedChanged {
            add => base.IsStylusCapturedChanged += value;
            remove => base.IsStylusCapturedChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsStylusCaptureWithinChanged {
            add => base.IsStylusCaptureWithinChanged += value;
            remove => base.IsStylusCaptureWithinChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsStylusDirectlyOverChanged {
            add => base.IsStylusDirectlyOverChanged += value;
            remove => base.IsStylusDirectlyOverChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DependencyPropertyChangedEventHandler IsVisibleChanged {
            add => base.IsVisibleChanged += value;
            remove => base.IsVisibleChanged -= value;
        }

        /// <summary>
        /// KeyDown from the inner box bubbles to subscribers here after OnKeyDown has run on core.
        /// OnKeyDown leaves Handled unset, so it does not stop the bubbling itself; Enter and
        /// Escape still travel on alongside the EnterKeyDown and EscapeKeyDown events.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler KeyDown {
            add => base.KeyDown += value;
            remove => base.KeyDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler KeyUp {
            add => base.KeyUp += value;
            remove => base.KeyUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler LayoutUpdated {
            add => base.LayoutUpdated += value;
            remove => base.LayoutUpdated -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler Loaded {
            add => base.Loaded += value;
            remove => base.Loaded -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler LostFocus {
            add => base.LostFocus += value;
            remove => base.LostFocus -= value;
        }

        /// <summary>
        /// Raised as the event bubbles from the inner box, after OnLostKeyboardFocus on core has
        /// already cleared HasFocus and IsFocusVisible.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler LostKeyboardFocus {
            add => base.LostKeyboardFocus += value;
            remove => base.LostKeyboardFocus -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler LostMouseCapture {
            add => base.LostMouseCapture += value;
            remove => base.LostMouseCapture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler LostStylusCapture {
            add => base.LostStylusCapture += value;
            remove => base.LostStylusCapture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> LostTouchCapture {
            add => base.LostTouchCapture += value;
            remove => base.LostTouchCapture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationBoundaryFeedbackEventArgs> ManipulationBoundaryFeedback {
            add => base.ManipulationBoundaryFeedback += value;
            remove => base.ManipulationBoundaryFeedback -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted {
            add => base.ManipulationCompleted += value;
            remove => base.ManipulationCompleted -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta {
            add => base.ManipulationDelta += value;
            remove => base.ManipulationDelta -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationInertiaStartingEventArgs> ManipulationInertiaStarting {
            add => base.ManipulationInertiaStarting += value;
            remove => base.ManipulationInertiaStarting -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationStartedEventArgs> ManipulationStarted {
            add => base.ManipulationStarted += value;
            remove => base.ManipulationStarted -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<ManipulationStartingEventArgs> ManipulationStarting {
            add => base.ManipulationStarting += value;
            remove => base.ManipulationStarting -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseDoubleClick {
            add => base.MouseDoubleClick += value;
            remove => base.MouseDoubleClick -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseDown {
            add => base.MouseDown += value;
            remove => base.MouseDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler MouseEnter {
            add => base.MouseEnter += value;
            remove => base.MouseEnter -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler MouseLeave {
            add => base.MouseLeave += value;
            remove => base.MouseLeave -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseLeftButtonDown {
            add => base.MouseLeftButtonDown += value;
            remove => base.MouseLeftButtonDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseLeftButtonUp {
            add => base.MouseLeftButtonUp += value;
            remove => base.MouseLeftButtonUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler MouseMove {
            add => base.MouseMove += value;
            remove => base.MouseMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseRightButtonDown {
            add => base.MouseRightButtonDown += value;
            remove => base.MouseRightButtonDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseRightButtonUp {
            add => base.MouseRightButtonUp += value;
            remove => base.MouseRightButtonUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler MouseUp {
            add => base.MouseUp += value;
            remove => base.MouseUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseWheelEventHandler MouseWheel {
            add => base.MouseWheel += value;
            remove => base.MouseWheel -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDragEnter {
            add => base.PreviewDragEnter += value;
            remove => base.PreviewDragEnter -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDragLeave {
            add => base.PreviewDragLeave += value;
            remove => base.PreviewDragLeave -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDragOver {
            add => base.PreviewDragOver += value;
            remove => base.PreviewDragOver -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DragEventHandler PreviewDrop {
            add => base.PreviewDrop += value;
            remove => base.PreviewDrop -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event GiveFeedbackEventHandler PreviewGiveFeedback {
            add => base.PreviewGiveFeedback += value;
            remove => base.PreviewGiveFeedback -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler PreviewGotKeyboardFocus {
            add => base.PreviewGotKeyboardFocus += value;
            remove => base.PreviewGotKeyboardFocus -= value;
        }

        /// <summary>
        /// PreviewKeyDown tunnels down before the inner box sees the key and shares its Handled
        /// flag with the KeyDown that follows. A subscriber that marks Enter or Escape handled here
        /// stops OnKeyDown, which is attached without handledEventsToo, from raising EnterKeyDown
        /// or EscapeKeyDown.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler PreviewKeyDown {
            add => base.PreviewKeyDown += value;
            remove => base.PreviewKeyDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyEventHandler PreviewKeyUp {
            add => base.PreviewKeyUp += value;
            remove => base.PreviewKeyUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event KeyboardFocusChangedEventHandler PreviewLostKeyboardFocus {
            add => base.PreviewLostKeyboardFocus += value;
            remove => base.PreviewLostKeyboardFocus -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseDoubleClick {
            add => base.PreviewMouseDoubleClick += value;
            remove => base.PreviewMouseDoubleClick -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseDown {
            add => base.PreviewMouseDown += value;
            remove => base.PreviewMouseDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseLeftButtonDown {
            add => base.PreviewMouseLeftButtonDown += value;
            remove => base.PreviewMouseLeftButtonDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseLeftButtonUp {
            add => base.PreviewMouseLeftButtonUp += value;
            remove => base.PreviewMouseLeftButtonUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseEventHandler PreviewMouseMove {
            add => base.PreviewMouseMove += value;
            remove => base.PreviewMouseMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseRightButtonDown {
            add => base.PreviewMouseRightButtonDown += value;
            remove => base.PreviewMouseRightButtonDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseRightButtonUp {
            add => base.PreviewMouseRightButtonUp += value;
            remove => base.PreviewMouseRightButtonUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseButtonEventHandler PreviewMouseUp {
            add => base.PreviewMouseUp += value;
            remove => base.PreviewMouseUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MouseWheelEventHandler PreviewMouseWheel {
            add => base.PreviewMouseWheel += value;
            remove => base.PreviewMouseWheel -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event QueryContinueDragEventHandler PreviewQueryContinueDrag {
            add => base.PreviewQueryContinueDrag += value;
            remove => base.PreviewQueryContinueDrag -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusButtonEventHandler PreviewStylusButtonDown {
            add => base.PreviewStylusButtonDown += value;
            remove => base.PreviewStylusButtonDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusButtonEventHandler PreviewStylusButtonUp {
            add => base.PreviewStylusButtonUp += value;
            remove => base.PreviewStylusButtonUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusDownEventHandler PreviewStylusDown {
            add => base.PreviewStylusDown += value;
            remove => base.PreviewStylusDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusInAirMove {
            add => base.PreviewStylusInAirMove += value;
            remove => base.PreviewStylusInAirMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusInRange {
            add => base.PreviewStylusInRange += value;
            remove => base.PreviewStylusInRange -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusMove {
            add => base.PreviewStylusMove += value;
            remove => base.PreviewStylusMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusOutOfRange {
            add => base.PreviewStylusOutOfRange += value;
            remove => base.PreviewStylusOutOfRange -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusSystemGestureEventHandler PreviewStylusSystemGesture {
            add => base.PreviewStylusSystemGesture += value;
            remove => base.PreviewStylusSystemGesture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler PreviewStylusUp {
            add => base.PreviewStylusUp += value;
            remove => base.PreviewStylusUp -= value;
        }

        /// <summary>
        /// PreviewTextInput tunnels through this control before the inner box receives typed
        /// characters. A handler that marks it handled here keeps those characters out of the
        /// password and out of PasswordChanged.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event TextCompositionEventHandler PreviewTextInput {
            add => base.PreviewTextInput += value;
            remove => base.PreviewTextInput -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> PreviewTouchDown {
            add => base.PreviewTouchDown += value;
            remove => base.PreviewTouchDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> PreviewTouchMove {
            add => base.PreviewTouchMove += value;
            remove => base.PreviewTouchMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> PreviewTouchUp {
            add => base.PreviewTouchUp += value;
            remove => base.PreviewTouchUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event QueryContinueDragEventHandler QueryContinueDrag {
            add => base.QueryContinueDrag += value;
            remove => base.QueryContinueDrag -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event QueryCursorEventHandler QueryCursor {
            add => base.QueryCursor += value;
            remove => base.QueryCursor -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RequestBringIntoViewEventHandler RequestBringIntoView {
            add => base.RequestBringIntoView += value;
            remove => base.RequestBringIntoView -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event SizeChangedEventHandler SizeChanged {
            add => base.SizeChanged += value;
            remove => base.SizeChanged -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<DataTransferEventArgs> SourceUpdated {
            add => base.SourceUpdated += value;
            remove => base.SourceUpdated -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusButtonEventHandler StylusButtonDown {
            add => base.StylusButtonDown += value;
            remove => base.StylusButtonDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusButtonEventHandler StylusButtonUp {
            add => base.StylusButtonUp += value;
            remove => base.StylusButtonUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusDownEventHandler StylusDown {
            add => base.StylusDown += value;
            remove => base.StylusDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusEnter {
            add => base.StylusEnter += value;
            remove => base.StylusEnter -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusInAirMove {
            add => base.StylusInAirMove += value;
            remove => base.StylusInAirMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusInRange {
            add => base.StylusInRange += value;
            remove => base.StylusInRange -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusLeave {
            add => base.StylusLeave += value;
            remove => base.StylusLeave -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusMove {
            add => base.StylusMove += value;
            remove => base.StylusMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusOutOfRange {
            add => base.StylusOutOfRange += value;
            remove => base.StylusOutOfRange -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusSystemGestureEventHandler StylusSystemGesture {
            add => base.StylusSystemGesture += value;
            remove => base.StylusSystemGesture -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event StylusEventHandler StylusUp {
            add => base.StylusUp += value;
            remove => base.StylusUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<DataTransferEventArgs> TargetUpdated {
            add => base.TargetUpdated += value;
            remove => base.TargetUpdated -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event TextCompositionEventHandler TextInput {
            add => base.TextInput += value;
            remove => base.TextInput -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ToolTipEventHandler ToolTipClosing {
            add => base.ToolTipClosing += value;
            remove => base.ToolTipClosing -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ToolTipEventHandler ToolTipOpening {
            add => base.ToolTipOpening += value;
            remove => base.ToolTipOpening -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchDown {
            add => base.TouchDown += value;
            remove => base.TouchDown -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchEnter {
            add => base.TouchEnter += value;
            remove => base.TouchEnter -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchLeave {
            add => base.TouchLeave += value;
            remove => base.TouchLeave -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchMove {
            add => base.TouchMove += value;
            remove => base.TouchMove -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<TouchEventArgs> TouchUp {
            add => base.TouchUp += value;
            remove => base.TouchUp -= value;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event RoutedEventHandler Unloaded {
            add => base.Unloaded += value;
            remove => base.Unloaded -= value;
        }

        /// <summary>
        /// Runs when the template is applied, which the constructor forces. It resolves the inner
        /// PasswordBox, stores it in core and subscribes the four private handlers. Single throws
        /// InvalidOperationException when the search finds zero or several boxes.
        /// </summary>
        public override void OnApplyTemplate() {
            this.core = Helpers.FindVisualChildren<PasswordBox>(this).Single();
            // The handlers attach directly to core, not to this control. On the bubbling route
            // they therefore run before any subscriber of the hidden events declared above.
            this.core.PasswordChanged += new RoutedEventHandler(this.OnPasswordChanged);
            this.core.KeyDown += new KeyEventHandler(this.OnKeyDown);
            // The two focus hooks are the only writers of HasFocus and IsFocusVisible, so those
            // properties reflect focus on the inner box alone.
            this.core.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(this.OnGotKeyboardFocus);
            this.core.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.OnLostKeyboardFocus);
        }

        /// <summary>PasswordChar of the control</summary>
        [Description("Password char of the control")]
        public char PasswordChar { get => (char)this.GetValue(WpfPasswordBox.PasswordCharProperty); set => this.SetValue(WpfPasswordBox.PasswordCharProperty, value); }

        /// <summary>MaxLength of the input password</summary>
        [Description("Maximum length of the input password")]
        public int MaxLength { get => (int)this.GetValue(WpfPasswordBox.MaxLengthProperty); set => this.SetValue(WpfPasswordBox.MaxLengthProperty, value); }

        /// <summary>HintEmpty for empty input password</summary>
        [Description("Watermark hint for the empty input password")]
        public string HintEmpty { get => (string)this.GetValue(WpfPasswordBox.HintEmptyProperty); set => this.SetValue(WpfPasswordBox.HintEmptyProperty, value); }

        /// <summary>HasFocus of the control</summary>
        [Description("Indicates whether the control is focused for input")]
        public bool HasFocus { get => (bool)this.GetValue(WpfPasswordBox.HasFocusProperty); private set => this.SetValue(WpfPasswordBox.HasFocusProperty, value); }

        /// <summary>IsPasswordEmpty</summary>
        [Description("Indicates whether the input password is empty")]
        public bool IsPasswordEmpty { get => (bool)this.GetValue(WpfPasswordBox.IsPasswordEmptyProperty); private set => this.SetValue(WpfPasswordBox.IsPasswordEmptyProperty, value); }

        /// <summary>IsFocusVisible of the control</summary>
        [Description("Indicates whether the focus rectangle is visible")]
        public bool IsFocusVisible { get => (bool)this.GetValue(WpfPasswordBox.IsFocusVisibleProperty); private set => this.SetValue(WpfPasswordBox.IsFocusVisibleProperty, value); }

        /// <summary>IsBorderVisible of the control</summary>
        [Description("Specifies whether the border of the control is visible")]
        public bool IsBorderVisible { get => (bool)this.GetValue(WpfPasswordBox.IsBorderVisibleProperty); set => this.SetValue(WpfPasswordBox.IsBorderVisibleProperty, value); }

        /// <summary>HorizontalTextAlignment of input password</summary>
        [Description("Specifies how the input password is horizontally aligned within the control")]
        public HorizontalAlignment HorizontalTextAlignment { get => (HorizontalAlignment)this.GetValue(WpfPasswordBox.HorizontalTextAlignmentProperty); set => this.SetValue(WpfPasswordBox.HorizontalTextAlignmentProperty, value); }

        /// <summary>VerticalTextAlignment of input password</summary>
        [Description("Specifies how the input password is vertically aligned within the control")]
        public VerticalAlignment VerticalTextAlignment { get => (VerticalAlignment)this.GetValue(WpfPasswordBox.VerticalTextAlignmentProperty); set => this.SetValue(WpfPasswordBox.VerticalTextAlignmentProperty, value); }

        /// <summary>PasswordChanged</summary>
        public event Action<WpfPasswordBoxTextChanged> PasswordChanged {
            // Adds a subscriber without a lock. It reads the current delegate, builds the combined
            // one, and publishes it only if the field still holds what was read; otherwise
            // CompareExchange returns the newer delegate and the loop retries with it. Example:
            // two threads both read handler A. The first swaps in A+X, the second's exchange fails
            // and returns A+X, so it retries and stores A+X+Y instead of losing X.
            add {
                Action<WpfPasswordBoxTextChanged> action = this.passwordChangedHandler;
                Action<WpfPasswordBoxTextChanged> comparand;
                do {
                    comparand = action;
                    // Delegate.Combine returns a new delegate and leaves comparand unchanged, so a
                    // failed exchange leaves nothing to undo. Combining with a null value returns
                    // the original, so adding null changes nothing.
                    Action<WpfPasswordBoxTextChanged> source = (Action<WpfPasswordBoxTextChanged>)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value the field held before the call. The
                    // reference comparison in the loop condition tells whether the swap happened
                    // or must be retried.
                    action = Interlocked.CompareExchange<Action<WpfPasswordBoxTextChanged>>(ref this.passwordChangedHandler, source, comparand);
                } while ((object)action != (object)comparand);
            }
            // Removal uses the same retry loop. Delegate.Remove drops the last occurrence of the
            // given handler from the invocation list and returns the list unchanged when the
            // handler is absent, so removing an unknown handler quietly does nothing. The initial
            // no-op lambda stays in place, which keeps the field non-null.
            remove {
                Action<WpfPasswordBoxTextChanged> action = this.passwordChangedHandler;
                Action<WpfPasswordBoxTextChanged> comparand;
                do {
                    comparand = action;
                    Action<WpfPasswordBoxTextChanged> source = (Action<WpfPasswordBoxTextChanged>)Delegate.Remove(comparand, value);
                    action = Interlocked.CompareExchange<Action<WpfPasswordBoxTextChanged>>(ref this.passwordChangedHandler, source, comparand);
                } while ((object)action != (object)comparand);
            }
        }

        /// <summary>EnterKeyDown</summary>
        public event Action<WpfPasswordBoxEnterKeyDown> EnterKeyDown {
            // Same lock-free combine loop as PasswordChanged, applied to enterKeyDownHandler.
            add {
                Action<WpfPasswordBoxEnterKeyDown> action = this.enterKeyDownHandler;
                Action<WpfPasswordBoxEnterKeyDown> comparand;
                do {
                    comparand = action;
                    Action<WpfPasswordBoxEnterKeyDown> source = (Action<WpfPasswordBoxEnterKeyDown>)Delegate.Combine(comparand, value);
                    action = Interlocked.CompareExchange<Action<WpfPasswordBoxEnterKeyDown>>(ref this.enterKeyDownHandler, source, comparand);
                } while ((object)action != (object)comparand);
            }
            // Same lock-free removal loop, applied to enterKeyDownHandler. The no-op lambda set in
            // the constructor survives any removal.
            remove {
                Action<WpfPasswordBoxEnterKeyDown> action = this.enterKeyDownHandler;
                Action<WpfPasswordBoxEnterKeyDown> comparand;
                do {
                    comparand = action;
                    Action<WpfPasswordBoxEnterKeyDown> source = (Action<WpfPasswordBoxEnterKeyDown>)Delegate.Remove(comparand, value);
                    action = Interlocked.CompareExchange<Action<WpfPasswordBoxEnterKeyDown>>(ref this.enterKeyDownHandler, source, comparand);
                } while ((object)action != (object)comparand);
            }
        }

        /// <summary>EscapeKeyDown</summary>
        public event Action<WpfPasswordBoxEscapeKeyDown> EscapeKeyDown {
            // Same lock-free combine loop, applied to escapeKeyDownHandler.
            add {
                Action<WpfPasswordBoxEscapeKeyDown> action = this.escapeKeyDownHandler;
                Action<WpfPasswordBoxEscapeKeyDown> comparand;
                do {
                    comparand = action;
                    Action<WpfPasswordBoxEscapeKeyDown> source = (Action<WpfPasswordBoxEscapeKeyDown>)Delegate.Combine(comparand, value);
                    action = Interlocked.CompareExchange<Action<WpfPasswordBoxEscapeKeyDown>>(ref this.escapeKeyDownHandler, source, comparand);
                } while ((object)action != (object)comparand);
            }
            // Same lock-free removal loop, applied to escapeKeyDownHandler. The field never drops
            // to null through this path.
            remove {
                Action<WpfPasswordBoxEscapeKeyDown> action = this.escapeKeyDownHandler;
                Action<WpfPasswordBoxEscapeKeyDown> comparand;
                do {
                    comparand = action;
                    Action<WpfPasswordBoxEscapeKeyDown> source = (Action<WpfPasswordBoxEscapeKeyDown>)Delegate.Remove(comparand, value);
                    action = Interlocked.CompareExchange<Action<WpfPasswordBoxEscapeKeyDown>>(ref this.escapeKeyDownHandler, source, comparand);
                } while ((object)action != (object)comparand);
            }
        }

        /// <summary>
        /// Handles the inner box's PasswordChanged. It refreshes IsPasswordEmpty from the current
        /// text, then calls subscribers with a mask of the same length made of PasswordChar, not
        /// the password text. Example: with the default bullet and the text "abc", subscribers
        /// receive three bullets; after the box is cleared they receive an empty string and
        /// IsPasswordEmpty is true.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e) {
            // IsPasswordEmpty is updated before subscribers run, so a handler that reads it sees
            // the new state. This line is the only place the property changes after construction.
            this.IsPasswordEmpty = string.IsNullOrEmpty(this.Password);
            // Password reads core.Password on each access, so the mask length follows the current
            // character count. The control itself is passed along with the mask.
            this.passwordChangedHandler(new WpfPasswordBoxTextChanged(this, new string(this.PasswordChar, this.Password.Length)));
            // Marking the routed event handled hides the inner box's PasswordChanged from ancestor
            // handlers not registered for handled events. Outside code then learns of changes
            // through this control's own PasswordChanged event.
            e.Handled = true;
        }

        /// <summary>
        /// Maps two keys from the inner box onto the wrapper's events: Return raises EnterKeyDown
        /// and Escape raises EscapeKeyDown, and every other key is ignored. Key.Return and
        /// Key.Enter are the same enumeration value, so either name matches. Handled is left unset
        /// in both cases.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return)
                this.enterKeyDownHandler(new WpfPasswordBoxEnterKeyDown(this));
            else if (e.Key == Key.Escape)
                this.escapeKeyDownHandler(new WpfPasswordBoxEscapeKeyDown(this));
        }

        /// <summary>
        /// Runs whenever the inner box gains keyboard focus. HasFocus becomes true whatever the
        /// focus source, but selecting the text and showing the focus visual depend on keys held at
        /// that moment.
        /// </summary>
        private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            this.HasFocus = true;
            // Focus that arrives while Tab or an arrow key is held is treated as keyboard
            // navigation. Tabbing in, including with Shift+Tab, finds Tab down, so the whole
            // password is selected and IsFocusVisible becomes true. A mouse click finds none of
            // the five keys down, so the caret is placed normally and IsFocusVisible stays false.
            // The inner parentheses do not change the result, since every test is joined by OR.
            if (Keyboard.IsKeyDown(Key.Tab) || Keyboard.IsKeyDown(Key.Left) || (Keyboard.IsKeyDown(Key.Right) || Keyboard.IsKeyDown(Key.Up)) || Keyboard.IsKeyDown(Key.Down)) {
                // Selecting all lets the next keystroke replace the existing password instead of
                // being inserted into it.
                this.core.SelectAll();
                this.IsFocusVisible = true;
            }
        }

        /// <summary>
        /// Clears both flags on any focus loss, whether focus had arrived by keyboard or by mouse.
        /// </summary>
        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            // The chained assignment sets HasFocus first, then gives the same false value to
            // IsFocusVisible without reading HasFocus back.
            this.IsFocusVisible = this.HasFocus = false;
        }
    }
}
