/*
 * Shows a bounded, scrolling log of styled text lines inside a control whose template holds one
 * RichTextBox. The constructor loads a style and applies the template, so OnApplyTemplate can find
 * that RichTextBox and give it a fresh FlowDocument containing a single Paragraph, which every
 * later write targets. Each Append builds a Run and adds it to a FIFO buffer. Unless output is
 * locked, ProcessBuffer then moves the buffered runs into the paragraph, each followed by a
 * LineBreak, drops the oldest lines beyond QueueSize and scrolls to the end. LockOutput and
 * UnlockOutput bracket bursts of writes so they are applied in one pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace Selvinex.WPF
{
    /// <summary>
    /// Internal control whose members meant for callers are the constructor, Append, Clear,
    /// LockOutput, UnlockOutput, QueueSize and IsBorderVisible. Every inherited member redeclared
    /// below is hidden from designers and IntelliSense. All methods touch WPF elements directly and
    /// nothing here dispatches to another thread, so calls have to come from the thread that owns
    /// the control, as WPF requires.
    /// </summary>
    class WpfTextQueue : Control
    {
        /// <summary>
        /// Registers QueueSize with a default of Int32.MaxValue, which ProcessBuffer treats as
        /// unbounded because its trimming loop is skipped for that exact value. Any smaller
        /// positive value caps the number of lines shown. Zero or less makes ProcessBuffer clear
        /// the paragraph instead of adding text. No validation or coercion callback is registered,
        /// so any int, negative ones included, is stored as given.
        /// </summary>
        public static readonly DependencyProperty QueueSizeProperty = DependencyProperty.Register(
            "QueueSize", typeof(Int32), typeof(WpfTextQueue), new PropertyMetadata(Int32.MaxValue));
        /// <summary>
        /// Registers IsBorderVisible with a default of true. No method of this class reads the
        /// value back; it is stored as a dependency property and reachable through the
        /// IsBorderVisible wrapper further down.
        /// </summary>
        public static readonly DependencyProperty IsBorderVisibleProperty = DependencyProperty.Register(
            "IsBorderVisible", typeof(bool), typeof(WpfTextQueue), new PropertyMetadata(true));

        /// <summary>
        /// The RichTextBox found in the template by OnApplyTemplate. It is null until a template
        /// has been applied and is replaced whenever the template is applied again. ProcessBuffer
        /// uses it to group edits into one change block, scroll, and move the caret.
        /// </summary>
        private RichTextBox core;
        /// <summary>
        /// The one Paragraph inside core's document that holds all output as alternating Run and
        /// LineBreak inlines, so each entry counts as two inlines and the inline count stays even.
        /// The shorter Append overloads and Clear dereference it, so they need OnApplyTemplate to
        /// have run first; otherwise they throw a NullReferenceException.
        /// </summary>
        private Paragraph paragraph;
        /// <summary>
        /// True between LockOutput and UnlockOutput. While it is set, Append only queues and trims
        /// runs in buffer, and nothing reaches the paragraph. It is a plain flag, not a counter, so
        /// a single UnlockOutput ends any number of earlier LockOutput calls.
        /// </summary>
        private bool buffering;
        /// <summary>
        /// Runs created by Append that have not been moved into the paragraph yet, oldest first.
        /// Outside a lock with a positive QueueSize, Append drains it straight away through
        /// ProcessBuffer. Inside a lock, Append keeps it to at most QueueSize entries when
        /// QueueSize is positive, and empties it when QueueSize is zero or less.
        /// </summary>
        private Queue<Run> buffer = new Queue<Run>();

        /// <summary>
        /// Sets the style first and then applies the template, so that OnApplyTemplate can run
        /// during construction and set core and paragraph before the first Append. This works only
        /// if the loaded style supplies a template. Without one, ApplyTemplate has nothing to apply
        /// and both fields stay null until a template is applied later.
        /// </summary>
        public WpfTextQueue()
        {
            // This assignment resolves to the hidden Style property declared below, whose setter
            // forwards to base.Style. That forwarding is what actually puts the loaded style on
            // the control.
            this.Style = Helpers.LoadStyle(typeof(WpfTextQueue));
            // ApplyTemplate calls OnApplyTemplate when it applies a template. Without this call,
            // the template would first be applied during measure, and an Append made before the
            // control is laid out would hit a null paragraph.
            this.ApplyTemplate();
        }

        /// <summary>
        /// Every redeclared member from here on uses new together with Browsable(false) and
        /// EditorBrowsable(Never) to hide an inherited property or event from the property grid and
        /// from IntelliSense. Hiding with new is resolved at compile time, so code holding the
        /// control as Control or FrameworkElement reaches the base member directly. The wrappers
        /// add no behaviour of their own: each getter and setter forwards to base.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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
        /// The wrapper writes the same dependency property as the base, so a value set through it,
        /// through a style setter, or through a Control reference is one and the same value. XAML
        /// can still assign it even though designers no longer list it.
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
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Thickness BorderThickness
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
            }
        }

        /// <summary>
        /// Only a getter is declared because the base property is read-only. The collection
        /// returned is the base's own instance, so command bindings added to it still take effect
        /// on the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.Input.CommandBindingCollection CommandBindings
        {
            get
            {
                return base.CommandBindings;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.Controls.ContextMenu ContextMenu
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

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Input.Cursor Cursor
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
        /// Forwarding keeps DataContext inheritance intact. A value set here, or inherited from a
        /// parent element, still flows into the template's elements, so bindings inside the
        /// template resolve against the same object as without the wrapper.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.Media.Effects.Effect Effect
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

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.FlowDirection FlowDirection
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
            }
        }

        /// <summary>
        /// The shorter Append overloads take their default size from paragraph.FontSize, a value
        /// resolved on the paragraph itself. This setter writes only the control's own FontSize and
        /// never assigns anything to the paragraph.
        /// </summary>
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
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.FontStretch FontStretch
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.FontStyle FontStyle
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

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.FontWeight FontWeight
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
        /// Append(String) reads paragraph.Foreground, not this property. This setter changes only
        /// the control's own Foreground value, which is the same value base.Foreground holds.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.Media.Brush Foreground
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.HorizontalAlignment HorizontalContentAlignment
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Media.Transform LayoutTransform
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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
            }
        }

        /// <summary>
        /// Still reachable through this forwarder even though it is hidden. The constructor assigns
        /// Style explicitly, and an explicitly set Style applies whatever this flag holds, because
        /// the flag concerns only the theme default style.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.Thickness Padding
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
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new System.Windows.Point RenderTransformOrigin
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
        /// The constructor's this.Style assignment resolves to this property, so the setter must
        /// keep forwarding to base.Style. If it stored the value anywhere else, the loaded style
        /// would never reach the control and ApplyTemplate would get no template from it.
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
            }
        }

        /// <summary>
        /// When a new template is set through here or through base, WPF applies it again, which
        /// reruns OnApplyTemplate. core and paragraph are then replaced by the new template's
        /// RichTextBox and a fresh, empty document, so text already shown is not carried over.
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
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new System.Windows.VerticalAlignment VerticalContentAlignment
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
        /// Events are hidden the same way. The add and remove accessors attach handlers to the base
        /// event, so a handler added through this type and one added through a Control reference
        /// land on the same event and can be removed through either.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Controls.ContextMenuEventHandler ContextMenuClosing
        {
            add
            {
                base.ContextMenuClosing += value;
            }

            remove
            {
                base.ContextMenuClosing -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Controls.ContextMenuEventHandler ContextMenuOpening
        {
            add
            {
                base.ContextMenuOpening += value;
            }

            remove
            {
                base.ContextMenuOpening -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DependencyPropertyChangedEventHandler DataContextChanged
        {
            add
            {
                base.DataContextChanged += value;
            }

            remove
            {
                base.DataContextChanged -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DragEventHandler DragEnter
        {
            add
            {
                base.DragEnter += value;
            }

            remove
            {
                base.DragEnter -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DragEventHandler DragLeave
        {
            add
            {
                base.DragLeave += value;
            }

            remove
            {
                base.DragLeave -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DragEventHandler DragOver
        {
            add
            {
                base.DragOver += value;
            }

            remove
            {
                base.DragOver -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DragEventHandler Drop
        {
            add
            {
                base.Drop += value;
            }

            remove
            {
                base.Drop -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DependencyPropertyChangedEventHandler FocusableChanged
        {
            add
            {
                base.FocusableChanged += value;
            }

            remove
            {
                base.FocusableChanged -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.GiveFeedbackEventHandler GiveFeedback
        {
            add
            {
                base.GiveFeedback += value;
            }

            remove
            {
                base.GiveFeedback -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.RoutedEventHandler GotFocus
        {
            add
            {
                base.GotFocus += value;
            }

            remove
            {
                base.GotFocus -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.KeyboardFocusChangedEventHandler GotKeyboardFocus
        {
            add
            {
                base.GotKeyboardFocus += value;
            }

            remove
            {
                base.GotKeyboardFocus -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseEventHandler GotMouseCapture
        {
            add
            {
                base.GotMouseCapture += value;
            }

            remove
            {
                base.GotMouseCapture -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler GotStylusCapture
        {
            add
            {
                base.GotStylusCapture += value;
            }

            remove
            {
                base.GotStylusCapture -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> GotTouchCapture
        {
            add
            {
                base.GotTouchCapture += value;
            }

            remove
            {
                base.GotTouchCapture -= value;
            }
        }

        /// <summary>
        /// Handlers can only be attached once the constructor has returned, so they never observe
        /// the ApplyTemplate call the constructor makes. Anything they read from the control
        /// already reflects the template applied there.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.EventHandler Initialized
        {
            add
            {
                base.Initialized += value;
            }

            remove
            {
                base.Initialized -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsEnabledChanged
        {
            add
            {
                base.IsEnabledChanged += value;
            }

            remove
            {
                base.IsEnabledChanged -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsHitTestVisibleChanged
        {
            add
            {
                base.IsHitTestVisibleChanged += value;
            }

            remove
            {
                base.IsHitTestVisibleChanged -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsKeyboardFocusedChanged
        {
            add
            {
                base.IsKeyboardFocusedChanged += value;
            }

            remove
            {
                base.IsKeyboardFocusedChanged -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsKeyboardFocusWithinChanged
        {
            add
            {
                base.IsKeyboardFocusWithinChanged += value;
            }

            remove
            {
                base.IsKeyboardFocusWithinChanged -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsMouseCapturedChanged
        {
            add
            {
                base.IsMouseCapturedChanged += value;
            }

            remove
            {
                base.IsMouseCapturedChanged -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsMouseCaptureWithinChanged
        {
            add
            {
                base.IsMouseCaptureWithinChanged += value;
            }

            remove
            {
                base.IsMouseCaptureWithinChanged -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsMouseDirectlyOverChanged
        {
            add
            {
                base.IsMouseDirectlyOverChanged += value;
            }

            remove
            {
                base.IsMouseDirectlyOverChanged -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsStylusCapturedChanged
        {
            add
            {
                base.IsStylusCapturedChanged += value;
            }

            remove
            {
                base.IsStylusCapturedChanged -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsStylusCaptureWithinChanged
        {
            add
            {
                base.IsStylusCaptureWithinChanged += value;
            }

            remove
            {
                base.IsStylusCaptureWithinChanged -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsStylusDirectlyOverChanged
        {
            add
            {
                base.IsStylusDirectlyOverChanged += value;
            }

            remove
            {
                base.IsStylusDirectlyOverChanged -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DependencyPropertyChangedEventHandler IsVisibleChanged
        {
            add
            {
                base.IsVisibleChanged += value;
            }

            remove
            {
                base.IsVisibleChanged -= value;
            }
        }

        /// <summary>
        /// Keyboard events like this one bubble up from the focused element. Key presses inside the
        /// templated RichTextBox can therefore reach handlers attached here, unless that box marks
        /// them handled first.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.KeyEventHandler KeyDown
        {
            add
            {
                base.KeyDown += value;
            }

            remove
            {
                base.KeyDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.KeyEventHandler KeyUp
        {
            add
            {
                base.KeyUp += value;
            }

            remove
            {
                base.KeyUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.EventHandler LayoutUpdated
        {
            add
            {
                base.LayoutUpdated += value;
            }

            remove
            {
                base.LayoutUpdated -= value;
            }
        }

        /// <summary>
        /// Loaded is raised later than the constructor's ApplyTemplate call. When the style
        /// supplied a template, a handler here already finds core and paragraph set and can call
        /// Append.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.RoutedEventHandler Loaded
        {
            add
            {
                base.Loaded += value;
            }

            remove
            {
                base.Loaded -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.RoutedEventHandler LostFocus
        {
            add
            {
                base.LostFocus += value;
            }

            remove
            {
                base.LostFocus -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.KeyboardFocusChangedEventHandler LostKeyboardFocus
        {
            add
            {
                base.LostKeyboardFocus += value;
            }

            remove
            {
                base.LostKeyboardFocus -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseEventHandler LostMouseCapture
        {
            add
            {
                base.LostMouseCapture += value;
            }

            remove
            {
                base.LostMouseCapture -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler LostStylusCapture
        {
            add
            {
                base.LostStylusCapture += value;
            }

            remove
            {
                base.LostStylusCapture -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> LostTouchCapture
        {
            add
            {
                base.LostTouchCapture += value;
            }

            remove
            {
                base.LostTouchCapture -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs> ManipulationBoundaryFeedback
        {
            add
            {
                base.ManipulationBoundaryFeedback += value;
            }

            remove
            {
                base.ManipulationBoundaryFeedback -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.EventHandler<System.Windows.Input.ManipulationCompletedEventArgs> ManipulationCompleted
        {
            add
            {
                base.ManipulationCompleted += value;
            }

            remove
            {
                base.ManipulationCompleted -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.EventHandler<System.Windows.Input.ManipulationDeltaEventArgs> ManipulationDelta
        {
            add
            {
                base.ManipulationDelta += value;
            }

            remove
            {
                base.ManipulationDelta -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.EventHandler<System.Windows.Input.ManipulationInertiaStartingEventArgs> ManipulationInertiaStarting
        {
            add
            {
                base.ManipulationInertiaStarting += value;
            }

            remove
            {
                base.ManipulationInertiaStarting -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.EventHandler<System.Windows.Input.ManipulationStartedEventArgs> ManipulationStarted
        {
            add
            {
                base.ManipulationStarted += value;
            }

            remove
            {
                base.ManipulationStarted -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.EventHandler<System.Windows.Input.ManipulationStartingEventArgs> ManipulationStarting
        {
            add
            {
                base.ManipulationStarting += value;
            }

            remove
            {
                base.ManipulationStarting -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseButtonEventHandler MouseDoubleClick
        {
            add
            {
                base.MouseDoubleClick += value;
            }

            remove
            {
                base.MouseDoubleClick -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler MouseDown
        {
            add
            {
                base.MouseDown += value;
            }

            remove
            {
                base.MouseDown -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseEventHandler MouseEnter
        {
            add
            {
                base.MouseEnter += value;
            }

            remove
            {
                base.MouseEnter -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseEventHandler MouseLeave
        {
            add
            {
                base.MouseLeave += value;
            }

            remove
            {
                base.MouseLeave -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler MouseLeftButtonDown
        {
            add
            {
                base.MouseLeftButtonDown += value;
            }

            remove
            {
                base.MouseLeftButtonDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler MouseLeftButtonUp
        {
            add
            {
                base.MouseLeftButtonUp += value;
            }

            remove
            {
                base.MouseLeftButtonUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseEventHandler MouseMove
        {
            add
            {
                base.MouseMove += value;
            }

            remove
            {
                base.MouseMove -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseButtonEventHandler MouseRightButtonDown
        {
            add
            {
                base.MouseRightButtonDown += value;
            }

            remove
            {
                base.MouseRightButtonDown -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseButtonEventHandler MouseRightButtonUp
        {
            add
            {
                base.MouseRightButtonUp += value;
            }

            remove
            {
                base.MouseRightButtonUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseButtonEventHandler MouseUp
        {
            add
            {
                base.MouseUp += value;
            }

            remove
            {
                base.MouseUp -= value;
            }
        }

        /// <summary>
        /// Wheel input over the RichTextBox bubbles up through this control. If the box scrolls and
        /// marks the event handled, handlers added here through this accessor do not run for it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseWheelEventHandler MouseWheel
        {
            add
            {
                base.MouseWheel += value;
            }

            remove
            {
                base.MouseWheel -= value;
            }
        }

        /// <summary>
        /// Preview events tunnel from the root downward. Handlers attached here therefore run
        /// before the RichTextBox sees the drag or key input, and can mark it handled to keep it
        /// from reaching the box.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DragEventHandler PreviewDragEnter
        {
            add
            {
                base.PreviewDragEnter += value;
            }

            remove
            {
                base.PreviewDragEnter -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DragEventHandler PreviewDragLeave
        {
            add
            {
                base.PreviewDragLeave += value;
            }

            remove
            {
                base.PreviewDragLeave -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.DragEventHandler PreviewDragOver
        {
            add
            {
                base.PreviewDragOver += value;
            }

            remove
            {
                base.PreviewDragOver -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.DragEventHandler PreviewDrop
        {
            add
            {
                base.PreviewDrop += value;
            }

            remove
            {
                base.PreviewDrop -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.GiveFeedbackEventHandler PreviewGiveFeedback
        {
            add
            {
                base.PreviewGiveFeedback += value;
            }

            remove
            {
                base.PreviewGiveFeedback -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.KeyboardFocusChangedEventHandler PreviewGotKeyboardFocus
        {
            add
            {
                base.PreviewGotKeyboardFocus += value;
            }

            remove
            {
                base.PreviewGotKeyboardFocus -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.KeyEventHandler PreviewKeyDown
        {
            add
            {
                base.PreviewKeyDown += value;
            }

            remove
            {
                base.PreviewKeyDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.KeyEventHandler PreviewKeyUp
        {
            add
            {
                base.PreviewKeyUp += value;
            }

            remove
            {
                base.PreviewKeyUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.KeyboardFocusChangedEventHandler PreviewLostKeyboardFocus
        {
            add
            {
                base.PreviewLostKeyboardFocus += value;
            }

            remove
            {
                base.PreviewLostKeyboardFocus -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseDoubleClick
        {
            add
            {
                base.PreviewMouseDoubleClick += value;
            }

            remove
            {
                base.PreviewMouseDoubleClick -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseDown
        {
            add
            {
                base.PreviewMouseDown += value;
            }

            remove
            {
                base.PreviewMouseDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseLeftButtonDown
        {
            add
            {
                base.PreviewMouseLeftButtonDown += value;
            }

            remove
            {
                base.PreviewMouseLeftButtonDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseLeftButtonUp
        {
            add
            {
                base.PreviewMouseLeftButtonUp += value;
            }

            remove
            {
                base.PreviewMouseLeftButtonUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseEventHandler PreviewMouseMove
        {
            add
            {
                base.PreviewMouseMove += value;
            }

            remove
            {
                base.PreviewMouseMove -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonDown
        {
            add
            {
                base.PreviewMouseRightButtonDown += value;
            }

            remove
            {
                base.PreviewMouseRightButtonDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonUp
        {
            add
            {
                base.PreviewMouseRightButtonUp += value;
            }

            remove
            {
                base.PreviewMouseRightButtonUp -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseUp
        {
            add
            {
                base.PreviewMouseUp += value;
            }

            remove
            {
                base.PreviewMouseUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.MouseWheelEventHandler PreviewMouseWheel
        {
            add
            {
                base.PreviewMouseWheel += value;
            }

            remove
            {
                base.PreviewMouseWheel -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.QueryContinueDragEventHandler PreviewQueryContinueDrag
        {
            add
            {
                base.PreviewQueryContinueDrag += value;
            }

            remove
            {
                base.PreviewQueryContinueDrag -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusButtonEventHandler PreviewStylusButtonDown
        {
            add
            {
                base.PreviewStylusButtonDown += value;
            }

            remove
            {
                base.PreviewStylusButtonDown -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusButtonEventHandler PreviewStylusButtonUp
        {
            add
            {
                base.PreviewStylusButtonUp += value;
            }

            remove
            {
                base.PreviewStylusButtonUp -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusDownEventHandler PreviewStylusDown
        {
            add
            {
                base.PreviewStylusDown += value;
            }

            remove
            {
                base.PreviewStylusDown -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler PreviewStylusInAirMove
        {
            add
            {
                base.PreviewStylusInAirMove += value;
            }

            remove
            {
                base.PreviewStylusInAirMove -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler PreviewStylusInRange
        {
            add
            {
                base.PreviewStylusInRange += value;
            }

            remove
            {
                base.PreviewStylusInRange -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusEventHandler PreviewStylusMove
        {
            add
            {
                base.PreviewStylusMove += value;
            }

            remove
            {
                base.PreviewStylusMove -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler PreviewStylusOutOfRange
        {
            add
            {
                base.PreviewStylusOutOfRange += value;
            }

            remove
            {
                base.PreviewStylusOutOfRange -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusSystemGestureEventHandler PreviewStylusSystemGesture
        {
            add
            {
                base.PreviewStylusSystemGesture += value;
            }

            remove
            {
                base.PreviewStylusSystemGesture -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusEventHandler PreviewStylusUp
        {
            add
            {
                base.PreviewStylusUp += value;
            }

            remove
            {
                base.PreviewStylusUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.TextCompositionEventHandler PreviewTextInput
        {
            add
            {
                base.PreviewTextInput += value;
            }

            remove
            {
                base.PreviewTextInput -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> PreviewTouchDown
        {
            add
            {
                base.PreviewTouchDown += value;
            }

            remove
            {
                base.PreviewTouchDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> PreviewTouchMove
        {
            add
            {
                base.PreviewTouchMove += value;
            }

            remove
            {
                base.PreviewTouchMove -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> PreviewTouchUp
        {
            add
            {
                base.PreviewTouchUp += value;
            }

            remove
            {
                base.PreviewTouchUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.QueryContinueDragEventHandler QueryContinueDrag
        {
            add
            {
                base.QueryContinueDrag += value;
            }

            remove
            {
                base.QueryContinueDrag -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.QueryCursorEventHandler QueryCursor
        {
            add
            {
                base.QueryCursor += value;
            }

            remove
            {
                base.QueryCursor -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.RequestBringIntoViewEventHandler RequestBringIntoView
        {
            add
            {
                base.RequestBringIntoView += value;
            }

            remove
            {
                base.RequestBringIntoView -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.SizeChangedEventHandler SizeChanged
        {
            add
            {
                base.SizeChanged += value;
            }

            remove
            {
                base.SizeChanged -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Data.DataTransferEventArgs> SourceUpdated
        {
            add
            {
                base.SourceUpdated += value;
            }

            remove
            {
                base.SourceUpdated -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusButtonEventHandler StylusButtonDown
        {
            add
            {
                base.StylusButtonDown += value;
            }

            remove
            {
                base.StylusButtonDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusButtonEventHandler StylusButtonUp
        {
            add
            {
                base.StylusButtonUp += value;
            }

            remove
            {
                base.StylusButtonUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusDownEventHandler StylusDown
        {
            add
            {
                base.StylusDown += value;
            }

            remove
            {
                base.StylusDown -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusEventHandler StylusEnter
        {
            add
            {
                base.StylusEnter += value;
            }

            remove
            {
                base.StylusEnter -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler StylusInAirMove
        {
            add
            {
                base.StylusInAirMove += value;
            }

            remove
            {
                base.StylusInAirMove -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusEventHandler StylusInRange
        {
            add
            {
                base.StylusInRange += value;
            }

            remove
            {
                base.StylusInRange -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler StylusLeave
        {
            add
            {
                base.StylusLeave += value;
            }

            remove
            {
                base.StylusLeave -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler StylusMove
        {
            add
            {
                base.StylusMove += value;
            }

            remove
            {
                base.StylusMove -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusEventHandler StylusOutOfRange
        {
            add
            {
                base.StylusOutOfRange += value;
            }

            remove
            {
                base.StylusOutOfRange -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Input.StylusSystemGestureEventHandler StylusSystemGesture
        {
            add
            {
                base.StylusSystemGesture += value;
            }

            remove
            {
                base.StylusSystemGesture -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.StylusEventHandler StylusUp
        {
            add
            {
                base.StylusUp += value;
            }

            remove
            {
                base.StylusUp -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler<System.Windows.Data.DataTransferEventArgs> TargetUpdated
        {
            add
            {
                base.TargetUpdated += value;
            }

            remove
            {
                base.TargetUpdated -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Input.TextCompositionEventHandler TextInput
        {
            add
            {
                base.TextInput += value;
            }

            remove
            {
                base.TextInput -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.Controls.ToolTipEventHandler ToolTipClosing
        {
            add
            {
                base.ToolTipClosing += value;
            }

            remove
            {
                base.ToolTipClosing -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event System.Windows.Controls.ToolTipEventHandler ToolTipOpening
        {
            add
            {
                base.ToolTipOpening += value;
            }

            remove
            {
                base.ToolTipOpening -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchDown
        {
            add
            {
                base.TouchDown += value;
            }

            remove
            {
                base.TouchDown -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchEnter
        {
            add
            {
                base.TouchEnter += value;
            }

            remove
            {
                base.TouchEnter -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchLeave
        {
            add
            {
                base.TouchLeave += value;
            }

            remove
            {
                base.TouchLeave -= value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchMove
        {
            add
            {
                base.TouchMove += value;
            }

            remove
            {
                base.TouchMove -= value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchUp
        {
            add
            {
                base.TouchUp += value;
            }

            remove
            {
                base.TouchUp -= value;
            }
        }

        /// <summary>
        /// Last of the hidden events. Nothing in this class reacts to unloading: buffer, buffering
        /// and paragraph keep their contents, so a control that is unloaded and loaded again
        /// without a new template still shows its lines and holds any queued runs.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event System.Windows.RoutedEventHandler Unloaded
        {
            add
            {
                base.Unloaded += value;
            }

            remove
            {
                base.Unloaded -= value;
            }
        }

        /// <summary>
        /// Runs each time a template is applied, the first time from the constructor's
        /// ApplyTemplate call. It binds core to the RichTextBox in the template and gives it a new
        /// FlowDocument holding one empty Paragraph, which every later write uses. Single throws
        /// InvalidOperationException when the search returns no RichTextBox or more than one, so
        /// the template must yield exactly one. Running it again discards the previous document and
        /// its text, but leaves buffer and buffering untouched.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Retrieve template controls
            core = Helpers.FindVisualChildren<RichTextBox>(this).Single();

            // Set top level queue paragraph
            paragraph = new Paragraph();
            // Setting Document replaces whatever document the RichTextBox had before. The new
            // paragraph becomes its only block and the sole target of ProcessBuffer, Clear and the
            // Append defaults.
            core.Document = new FlowDocument(paragraph);
        }

        /// <summary>
        /// Counts entries, not inlines: each entry becomes a Run plus a LineBreak, so the paragraph
        /// holds up to twice this many inlines. Changing the value does not trim existing text
        /// straight away. The new limit takes effect at the next ProcessBuffer call, or at the next
        /// Append made while output is locked.
        /// </summary>
        [Description("Maximum number of text entries in the queue")]
        public int QueueSize
        {
            get
            {
                return (int)GetValue(QueueSizeProperty);
            }

            set
            {
                // XAML, bindings and styles call SetValue on the dependency property directly and
                // never go through this wrapper. Any logic added here would not run in those
                // cases.
                SetValue(QueueSizeProperty, value);
            }
        }

        [Description("Specifies whether the border of the control is visible")]
        public bool IsBorderVisible
        {
            get
            {
                return (bool)GetValue(IsBorderVisibleProperty);
            }

            set
            {
                SetValue(IsBorderVisibleProperty, value);
            }
        }

        /// <summary>
        /// Moves every buffered run into the paragraph in arrival order, keeps at most QueueSize
        /// entries on screen, then scrolls so the newest line is visible. It is called by Append
        /// outside a lock and by UnlockOutput, and it assumes core and paragraph are set. All edits
        /// sit inside one BeginChange/EndChange block on the RichTextBox, so a burst released by
        /// UnlockOutput is applied as a single change rather than one change per inline.
        /// </summary>
        private void ProcessBuffer()
        {
            if (QueueSize > 0)
            {
                // Opens the change block that EndChange closes after scrolling. The two calls must
                // stay paired around every edit and scroll in this branch.
                core.BeginChange();

                // Each pass trims before it adds, so the limit holds after every single entry, not
                // only at the end. Example with QueueSize 3, starting empty and five buffered
                // runs: the first three bring the count to six inlines; the fourth and fifth each
                // remove the oldest pair first. Only the last three lines remain.
                while (buffer.Count > 0)
                {
                    // Remove first output in queue
                    while (QueueSize < Int32.MaxValue && paragraph.Inlines.Count > (QueueSize - 1) * 2)
                    {
                        // The threshold is (QueueSize - 1) * 2 because room must be left for the
                        // two inlines about to be added. Example with QueueSize 3 and six inlines:
                        // the oldest Run is removed, then its LineBreak, leaving four, and the
                        // adds below bring it back to six. With QueueSize 1 the threshold is zero,
                        // so everything goes. The Int32.MaxValue test is evaluated first; without
                        // it, (Int32.MaxValue - 1) * 2 wraps to -4 in an unchecked context and the
                        // comparison would always be true.
                        paragraph.Inlines.Remove(paragraph.Inlines.FirstInline);
                    }

                    // Dequeue takes the run out of buffer as it is added to the paragraph. The
                    // LineBreak after it ends the line, so each Append becomes exactly one line of
                    // output.
                    paragraph.Inlines.Add(buffer.Dequeue());
                    paragraph.Inlines.Add(new LineBreak());
                }

                // Scroll to bottom
                core.ScrollToEnd();
                // Moves the caret to the document end as well as the view, so both sit after the
                // newest line once the change block closes.
                core.CaretPosition = core.CaretPosition.DocumentEnd;

                // Closes the change block opened above, at which point the RichTextBox applies the
                // grouped edits as one change.
                core.EndChange();
            }
            else
            {
                // With QueueSize zero or less, all shown text is removed and nothing is added. The
                // buffered runs are not dequeued in this branch, so they stay in buffer.
                paragraph.Inlines.Clear();
            }
        }

        /// <summary>
        /// Starts buffering. Later Append calls queue their runs without touching the paragraph,
        /// which avoids a document change and a scroll for every call during a burst. Calling it
        /// while already locked changes nothing.
        /// </summary>
        public void LockOutput()
        {
            buffering = true;
        }

        /// <summary>
        /// Ends buffering and shows everything queued during the lock in one ProcessBuffer pass.
        /// The Count check skips that pass when nothing was queued, so an unlock without writes
        /// neither scrolls nor moves the caret. Example with QueueSize 2 and lines X and Y already
        /// shown: lock, then append A, B and C. Append has already trimmed buffer to B and C, and
        /// this call removes X and then Y, leaving B and C.
        /// </summary>
        public void UnlockOutput()
        {
            buffering = false;

            if (buffer.Count > 0)
            {
                ProcessBuffer();
            }
        }

        /// <summary>
        /// Builds a Run from the text and the given formatting, then queues it; every other
        /// overload ends up here. Outside a lock the run is shown at once through ProcessBuffer;
        /// inside a lock it waits in buffer. All five formatting values are set as local values on
        /// the run, so later changes to the paragraph's formatting do not alter lines already
        /// appended.
        /// </summary>
        public void Append(String text, Brush brush, double size, FontStyle style, FontWeight weight, TextDecorationCollection decorations)
        {
            Run run = new Run(text);
            run.Foreground = brush;
            run.FontSize = size;
            run.FontStyle = style;
            run.FontWeight = weight;
            run.TextDecorations = decorations;
            // Every call queues the run first, so locked and unlocked calls share a single path
            // into the paragraph through buffer and ProcessBuffer.
            buffer.Enqueue(run);

            if (buffering)
            {
                // Remove first outputs in queue
                while (buffer.Count > QueueSize)
                {
                    // Drops the oldest queued runs so that buffer never holds more entries than
                    // ProcessBuffer would keep anyway. With QueueSize zero or less, even the run
                    // just added is dropped. With the Int32.MaxValue default, the count can never
                    // exceed the limit, so nothing is dropped.
                    buffer.Dequeue();
                }
            }
            else
            {
                // Outside a lock with a positive QueueSize, buffer holds just this run, so the
                // pass shows one line and scrolls to it.
                ProcessBuffer();
            }
        }

        /// <summary>
        /// Fills decorations from paragraph.TextDecorations, read at call time. This overload and
        /// the shorter ones below dereference paragraph, so they require OnApplyTemplate to have
        /// run.
        /// </summary>
        public void Append(String text, Brush brush, double size, FontStyle style, FontWeight weight)
        {
            Append(text, brush, size, style, weight, paragraph.TextDecorations);
        }

        /// <summary>
        /// Like the overloads below, this one calls the six-argument Append directly instead of
        /// chaining through the next overload. Each omitted argument is filled from the paragraph;
        /// here that is FontWeight and TextDecorations.
        /// </summary>
        public void Append(String text, Brush brush, double size, FontStyle style)
        {
            Append(text, brush, size, style, paragraph.FontWeight, paragraph.TextDecorations);
        }

        /// <summary>
        /// Style, weight and decorations come from whatever the paragraph resolves when this call
        /// is made. Changing the paragraph's values later affects only runs appended after the
        /// change.
        /// </summary>
        public void Append(String text, Brush brush, double size)
        {
            Append(text, brush, size, paragraph.FontStyle, paragraph.FontWeight, paragraph.TextDecorations);
        }

        /// <summary>
        /// Copying the paragraph's size, style, weight and decorations onto the run as local values
        /// fixes them for this line. A later change to the paragraph's font does not reformat it.
        /// </summary>
        public void Append(String text, Brush brush)
        {
            Append(text, brush, paragraph.FontSize, paragraph.FontStyle, paragraph.FontWeight, paragraph.TextDecorations);
        }

        /// <summary>
        /// Every formatting value comes from the paragraph, so the run looks like the paragraph's
        /// default text but carries those values locally from the moment it is created.
        /// </summary>
        public void Append(String text)
        {
            Append(text, paragraph.Foreground, paragraph.FontSize, paragraph.FontStyle, paragraph.FontWeight, paragraph.TextDecorations);
        }

        /// <summary>
        /// Removes every shown line at once, whatever QueueSize is. It does not touch buffer or
        /// buffering, so runs queued during a lock still appear at the next UnlockOutput. Like the
        /// Append overloads, it needs paragraph to have been set by OnApplyTemplate.
        /// </summary>
        public void Clear()
        {
            paragraph.Inlines.Clear();
        }
    }
}
