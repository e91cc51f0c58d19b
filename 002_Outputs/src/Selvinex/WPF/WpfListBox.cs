using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selvinex.Common;

namespace Selvinex.WPF
{
	/// <summary>
	/// Replacement for System.Windows.Controls.ListBox
	/// </summary>
	[DefaultEvent("SelectionChanged")]
	internal class WpfListBox : Control
	{
		/// <summary>
		/// Creates new instance
		/// </summary>
		public WpfListBox()
		{
			// Setup control style and template
			this.Style = Helpers.LoadStyle(typeof(WpfListBox));
			// ApplyTemplate runs OnApplyTemplate here, so core is set before any caller touches
			// Items, SelectFirst or SelectLast. Without it, core stays null until layout applies
			// the template, and those members throw NullReferenceException. The Style must be
			// assigned first because the template comes from it. The template must hold exactly
			// one ListBox, or Single throws during construction.
			this.ApplyTemplate();
		}

		/// <summary>
		/// SelectedItem DependencyProperty
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty
		= DependencyProperty.Register("SelectedItem", typeof(object), typeof(WpfListBox));

		/// <summary>
		/// SelectedIndex DependencyProperty
		/// </summary>
		public static readonly DependencyProperty SelectedIndexProperty
		= DependencyProperty.Register("SelectedIndex", typeof(int), typeof(WpfListBox), new PropertyMetadata(-1));

		/// <summary>
		/// DisplayMemberPath DependencyProperty
		/// </summary>
		public static readonly DependencyProperty DisplayMemberPathProperty
		= DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(WpfListBox), new PropertyMetadata(string.Empty));

		/// <summary>
		/// HintEmpty DependencyProperty
		/// </summary>
		public static readonly DependencyProperty HintEmptyProperty
		= DependencyProperty.Register("HintEmpty", typeof(string), typeof(WpfListBox), new PropertyMetadata(Localizer.GetString(LocalizerCaption.HintEmpty)));

		/// <summary>
		/// HasItems DependencyProperty
		/// </summary>
		public static readonly DependencyProperty HasItemsProperty
		= DependencyProperty.Register("HasItems", typeof(bool), typeof(WpfListBox), new PropertyMetadata(false));

		/// <summary>
		/// IsFocusVisible DependencyProperty
		/// </summary>
		public static readonly DependencyProperty IsFocusVisibleProperty
		= DependencyProperty.Register("IsFocusVisible", typeof(bool), typeof(WpfListBox), new PropertyMetadata(false));

		/// <summary>
		/// IsBorderVisible DependencyProperty
		/// </summary>
		public static readonly DependencyProperty IsBorderVisibleProperty
		= DependencyProperty.Register("IsBorderVisible", typeof(bool), typeof(WpfListBox), new PropertyMetadata(true));

		/// <summary>
		/// HorizontalItemsAlignment DependencyProperty
		/// </summary>
		public static readonly DependencyProperty HorizontalItemsAlignmentProperty
		= DependencyProperty.Register("HorizontalItemsAlignment", typeof(HorizontalAlignment), typeof(WpfListBox), new PropertyMetadata(HorizontalAlignment.Left));

		/// <summary>
		/// EditorBrowsable(Never) property: AllowDrop
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool AllowDrop
		{
			// This member and the ones below are redeclared with new only to add
			// EditorBrowsable(Never) and Browsable(false), which hides them from IntelliSense and
			// the property grid. Get and set pass straight to the base member, so behavior is
			// unchanged. Code holding the object as Control or FrameworkElement reaches the base
			// member directly and bypasses these declarations.
			get { return base.AllowDrop; }
			set { base.AllowDrop = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Background
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Brush Background
		{
			get { return base.Background; }
			set { base.Background = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: BindingGroup
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new BindingGroup BindingGroup
		{
			get { return base.BindingGroup; }
			set { base.BindingGroup = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: BorderBrush
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Brush BorderBrush
		{
			get { return base.BorderBrush; }
			set { base.BorderBrush = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: BorderThickness
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new Thickness BorderThickness
		{
			get { return base.BorderThickness; }
			set { base.BorderThickness = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Clip
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Geometry Clip
		{
			get { return base.Clip; }
			set { base.Clip = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: ClipToBounds
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool ClipToBounds
		{
			get { return base.ClipToBounds; }
			set { base.ClipToBounds = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: CommandBindings
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new CommandBindingCollection CommandBindings
		{
			// The base member is read-only, so only a getter is redeclared. The returned
			// collection is the base one, and bindings added to it take effect as usual.
			get { return base.CommandBindings; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: ContextMenu
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new ContextMenu ContextMenu
		{
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Cursor
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new Cursor Cursor
		{
			get { return base.Cursor; }
			set { base.Cursor = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: DataContext
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new object DataContext
		{
			get { return base.DataContext; }
			set { base.DataContext = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Effect
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Effects.Effect Effect
		{
			get { return base.Effect; }
			set { base.Effect = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: FlowDirection
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.FlowDirection FlowDirection
		{
			get { return base.FlowDirection; }
			set { base.FlowDirection = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Focusable
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool Focusable
		{
			get { return base.Focusable; }
			set { base.Focusable = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: FocusVisualStyle
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Style FocusVisualStyle
		{
			get { return base.FocusVisualStyle; }
			set { base.FocusVisualStyle = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: FontFamily
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.FontFamily FontFamily
		{
			get { return base.FontFamily; }
			set { base.FontFamily = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: FontSize
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new double FontSize
		{
			get { return base.FontSize; }
			set { base.FontSize = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: FontStretch
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.FontStretch FontStretch
		{
			get { return base.FontStretch; }
			set { base.FontStretch = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: FontStyle
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.FontStyle FontStyle
		{
			get { return base.FontStyle; }
			set { base.FontStyle = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: FontWeight
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.FontWeight FontWeight
		{
			get { return base.FontWeight; }
			set { base.FontWeight = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: ForceCursor
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool ForceCursor
		{
			get { return base.ForceCursor; }
			set { base.ForceCursor = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Foreground
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Brush Foreground
		{
			get { return base.Foreground; }
			set { base.Foreground = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: HorizontalContentAlignment
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.HorizontalAlignment HorizontalContentAlignment
		{
			get { return base.HorizontalContentAlignment; }
			set { base.HorizontalContentAlignment = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: IsHitTestVisible
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool IsHitTestVisible
		{
			get { return base.IsHitTestVisible; }
			set { base.IsHitTestVisible = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: IsManipulationEnabled
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool IsManipulationEnabled
		{
			get { return base.IsManipulationEnabled; }
			set { base.IsManipulationEnabled = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: LayoutTransform
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Transform LayoutTransform
		{
			get { return base.LayoutTransform; }
			set { base.LayoutTransform = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: MaxHeight
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new double MaxHeight
		{
			get { return base.MaxHeight; }
			set { base.MaxHeight = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: MaxWidth
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new double MaxWidth
		{
			get { return base.MaxWidth; }
			set { base.MaxWidth = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: MinHeight
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new double MinHeight
		{
			get { return base.MinHeight; }
			set { base.MinHeight = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: MinWidth
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new double MinWidth
		{
			get { return base.MinWidth; }
			set { base.MinWidth = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Opacity
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new double Opacity
		{
			get { return base.Opacity; }
			set { base.Opacity = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: OpacityMask
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Brush OpacityMask
		{
			get { return base.OpacityMask; }
			set { base.OpacityMask = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: OverridesDefaultStyle
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool OverridesDefaultStyle
		{
			get { return base.OverridesDefaultStyle; }
			set { base.OverridesDefaultStyle = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Padding
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new Thickness Padding
		{
			get { return base.Padding; }
			set { base.Padding = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: RenderTransform
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Media.Transform RenderTransform
		{
			get { return base.RenderTransform; }
			set { base.RenderTransform = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: RenderTransformOrigin
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Point RenderTransformOrigin
		{
			get { return base.RenderTransformOrigin; }
			set { base.RenderTransformOrigin = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: SnapsToDevicePixels
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool SnapsToDevicePixels
		{
			get { return base.SnapsToDevicePixels; }
			set { base.SnapsToDevicePixels = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Style
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.Style Style
		{
			// It is hidden from the designer but still used. The constructor assigns the loaded
			// style through this member, and assigning another Style replaces it.
			get { return base.Style; }
			set { base.Style = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Tag
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new object Tag
		{
			get { return base.Tag; }
			set { base.Tag = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Template
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new ControlTemplate Template
		{
			// A template set here has the same rule as the styled one: it must contain exactly one
			// ListBox for OnApplyTemplate to find.
			get { return base.Template; }
			set { base.Template = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: Uid
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new string Uid
		{
			get { return base.Uid; }
			set { base.Uid = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: UseLayoutRounding
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new bool UseLayoutRounding
		{
			get { return base.UseLayoutRounding; }
			set { base.UseLayoutRounding = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) property: VerticalContentAlignment
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new System.Windows.VerticalAlignment VerticalContentAlignment
		{
			get { return base.VerticalContentAlignment; }
			set { base.VerticalContentAlignment = value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ContextMenuClosing
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Controls.ContextMenuEventHandler ContextMenuClosing
		{
			// The event declarations below work the same way as the properties above. Add and
			// remove pass straight to the base event, so a handler attached here or through the
			// base type is the same subscription and can be removed through either.
			add { base.ContextMenuClosing += value; }
			remove { base.ContextMenuClosing -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ContextMenuOpening
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Controls.ContextMenuEventHandler ContextMenuOpening
		{
			add { base.ContextMenuOpening += value; }
			remove { base.ContextMenuOpening -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: DataContextChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler DataContextChanged
		{
			add { base.DataContextChanged += value; }
			remove { base.DataContextChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: DragEnter
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler DragEnter
		{
			add { base.DragEnter += value; }
			remove { base.DragEnter -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: DragLeave
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler DragLeave
		{
			add { base.DragLeave += value; }
			remove { base.DragLeave -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: DragOver
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler DragOver
		{
			add { base.DragOver += value; }
			remove { base.DragOver -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: Drop
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler Drop
		{
			add { base.Drop += value; }
			remove { base.Drop -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: FocusableChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler FocusableChanged
		{
			add { base.FocusableChanged += value; }
			remove { base.FocusableChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: GiveFeedback
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.GiveFeedbackEventHandler GiveFeedback
		{
			add { base.GiveFeedback += value; }
			remove { base.GiveFeedback -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: GotFocus
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.RoutedEventHandler GotFocus
		{
			add { base.GotFocus += value; }
			remove { base.GotFocus -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: GotKeyboardFocus
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event KeyboardFocusChangedEventHandler GotKeyboardFocus
		{
			add { base.GotKeyboardFocus += value; }
			remove { base.GotKeyboardFocus -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: GotMouseCapture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseEventHandler GotMouseCapture
		{
			add { base.GotMouseCapture += value; }
			remove { base.GotMouseCapture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: GotStylusCapture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler GotStylusCapture
		{
			add { base.GotStylusCapture += value; }
			remove { base.GotStylusCapture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: GotTouchCapture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> GotTouchCapture
		{
			add { base.GotTouchCapture += value; }
			remove { base.GotTouchCapture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: Initialized
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler Initialized
		{
			add { base.Initialized += value; }
			remove { base.Initialized -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsEnabledChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsEnabledChanged
		{
			add { base.IsEnabledChanged += value; }
			remove { base.IsEnabledChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsHitTestVisibleChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsHitTestVisibleChanged
		{
			add { base.IsHitTestVisibleChanged += value; }
			remove { base.IsHitTestVisibleChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsKeyboardFocusedChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsKeyboardFocusedChanged
		{
			add { base.IsKeyboardFocusedChanged += value; }
			remove { base.IsKeyboardFocusedChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsKeyboardFocusWithinChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsKeyboardFocusWithinChanged
		{
			add { base.IsKeyboardFocusWithinChanged += value; }
			remove { base.IsKeyboardFocusWithinChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsMouseCapturedChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsMouseCapturedChanged
		{
			add { base.IsMouseCapturedChanged += value; }
			remove { base.IsMouseCapturedChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsMouseCaptureWithinChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsMouseCaptureWithinChanged
		{
			add { base.IsMouseCaptureWithinChanged += value; }
			remove { base.IsMouseCaptureWithinChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsMouseDirectlyOverChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsMouseDirectlyOverChanged
		{
			add { base.IsMouseDirectlyOverChanged += value; }
			remove { base.IsMouseDirectlyOverChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsStylusCapturedChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsStylusCapturedChanged
		{
			add { base.IsStylusCapturedChanged += value; }
			remove { base.IsStylusCapturedChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsStylusCaptureWithinChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsStylusCaptureWithinChanged
		{
			add { base.IsStylusCaptureWithinChanged += value; }
			remove { base.IsStylusCaptureWithinChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsStylusDirectlyOverChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsStylusDirectlyOverChanged
		{
			add { base.IsStylusDirectlyOverChanged += value; }
			remove { base.IsStylusDirectlyOverChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: IsVisibleChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.DependencyPropertyChangedEventHandler IsVisibleChanged
		{
			add { base.IsVisibleChanged += value; }
			remove { base.IsVisibleChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: KeyDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.KeyEventHandler KeyDown
		{
			add { base.KeyDown += value; }
			remove { base.KeyDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: KeyUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.KeyEventHandler KeyUp
		{
			add { base.KeyUp += value; }
			remove { base.KeyUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: LayoutUpdated
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler LayoutUpdated
		{
			add { base.LayoutUpdated += value; }
			remove { base.LayoutUpdated -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: Loaded
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.RoutedEventHandler Loaded
		{
			add { base.Loaded += value; }
			remove { base.Loaded -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: LostFocus
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.RoutedEventHandler LostFocus
		{
			add { base.LostFocus += value; }
			remove { base.LostFocus -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: LostKeyboardFocus
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event KeyboardFocusChangedEventHandler LostKeyboardFocus
		{
			add { base.LostKeyboardFocus += value; }
			remove { base.LostKeyboardFocus -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: LostMouseCapture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseEventHandler LostMouseCapture
		{
			add { base.LostMouseCapture += value; }
			remove { base.LostMouseCapture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: LostStylusCapture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler LostStylusCapture
		{
			add { base.LostStylusCapture += value; }
			remove { base.LostStylusCapture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: LostTouchCapture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> LostTouchCapture
		{
			add { base.LostTouchCapture += value; }
			remove { base.LostTouchCapture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ManipulationBoundaryFeedback
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs> ManipulationBoundaryFeedback
		{
			add { base.ManipulationBoundaryFeedback += value; }
			remove { base.ManipulationBoundaryFeedback -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ManipulationCompleted
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.ManipulationCompletedEventArgs> ManipulationCompleted
		{
			add { base.ManipulationCompleted += value; }
			remove { base.ManipulationCompleted -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ManipulationDelta
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.ManipulationDeltaEventArgs> ManipulationDelta
		{
			add { base.ManipulationDelta += value; }
			remove { base.ManipulationDelta -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ManipulationInertiaStarting
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.ManipulationInertiaStartingEventArgs> ManipulationInertiaStarting
		{
			add { base.ManipulationInertiaStarting += value; }
			remove { base.ManipulationInertiaStarting -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ManipulationStarted
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.ManipulationStartedEventArgs> ManipulationStarted
		{
			add { base.ManipulationStarted += value; }
			remove { base.ManipulationStarted -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ManipulationStarting
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.ManipulationStartingEventArgs> ManipulationStarting
		{
			add { base.ManipulationStarting += value; }
			remove { base.ManipulationStarting -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseDoubleClick
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler MouseDoubleClick
		{
			// MouseDoubleClick comes from Control. It is forwarded unchanged, like the other
			// hidden events.
			add { base.MouseDoubleClick += value; }
			remove { base.MouseDoubleClick -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler MouseDown
		{
			add { base.MouseDown += value; }
			remove { base.MouseDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseEnter
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseEventHandler MouseEnter
		{
			add { base.MouseEnter += value; }
			remove { base.MouseEnter -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseLeave
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseEventHandler MouseLeave
		{
			add { base.MouseLeave += value; }
			remove { base.MouseLeave -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseLeftButtonDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler MouseLeftButtonDown
		{
			add { base.MouseLeftButtonDown += value; }
			remove { base.MouseLeftButtonDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseLeftButtonUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler MouseLeftButtonUp
		{
			add { base.MouseLeftButtonUp += value; }
			remove { base.MouseLeftButtonUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseEventHandler MouseMove
		{
			add { base.MouseMove += value; }
			remove { base.MouseMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseRightButtonDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler MouseRightButtonDown
		{
			add { base.MouseRightButtonDown += value; }
			remove { base.MouseRightButtonDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseRightButtonUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler MouseRightButtonUp
		{
			add { base.MouseRightButtonUp += value; }
			remove { base.MouseRightButtonUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler MouseUp
		{
			add { base.MouseUp += value; }
			remove { base.MouseUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: MouseWheel
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseWheelEventHandler MouseWheel
		{
			add { base.MouseWheel += value; }
			remove { base.MouseWheel -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewDragEnter
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler PreviewDragEnter
		{
			add { base.PreviewDragEnter += value; }
			remove { base.PreviewDragEnter -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewDragLeave
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler PreviewDragLeave
		{
			add { base.PreviewDragLeave += value; }
			remove { base.PreviewDragLeave -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewDragOver
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler PreviewDragOver
		{
			add { base.PreviewDragOver += value; }
			remove { base.PreviewDragOver -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewDrop
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event DragEventHandler PreviewDrop
		{
			add { base.PreviewDrop += value; }
			remove { base.PreviewDrop -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewGiveFeedback
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.GiveFeedbackEventHandler PreviewGiveFeedback
		{
			add { base.PreviewGiveFeedback += value; }
			remove { base.PreviewGiveFeedback -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewGotKeyboardFocus
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event KeyboardFocusChangedEventHandler PreviewGotKeyboardFocus
		{
			add { base.PreviewGotKeyboardFocus += value; }
			remove { base.PreviewGotKeyboardFocus -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewKeyDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.KeyEventHandler PreviewKeyDown
		{
			add { base.PreviewKeyDown += value; }
			remove { base.PreviewKeyDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewKeyUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.KeyEventHandler PreviewKeyUp
		{
			add { base.PreviewKeyUp += value; }
			remove { base.PreviewKeyUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewLostKeyboardFocus
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event KeyboardFocusChangedEventHandler PreviewLostKeyboardFocus
		{
			add { base.PreviewLostKeyboardFocus += value; }
			remove { base.PreviewLostKeyboardFocus -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseDoubleClick
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseDoubleClick
		{
			add { base.PreviewMouseDoubleClick += value; }
			remove { base.PreviewMouseDoubleClick -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseDown
		{
			add { base.PreviewMouseDown += value; }
			remove { base.PreviewMouseDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseLeftButtonDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseLeftButtonDown
		{
			add { base.PreviewMouseLeftButtonDown += value; }
			remove { base.PreviewMouseLeftButtonDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseLeftButtonUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseLeftButtonUp
		{
			add { base.PreviewMouseLeftButtonUp += value; }
			remove { base.PreviewMouseLeftButtonUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseEventHandler PreviewMouseMove
		{
			add { base.PreviewMouseMove += value; }
			remove { base.PreviewMouseMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseRightButtonDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonDown
		{
			add { base.PreviewMouseRightButtonDown += value; }
			remove { base.PreviewMouseRightButtonDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseRightButtonUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonUp
		{
			add { base.PreviewMouseRightButtonUp += value; }
			remove { base.PreviewMouseRightButtonUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseButtonEventHandler PreviewMouseUp
		{
			add { base.PreviewMouseUp += value; }
			remove { base.PreviewMouseUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewMouseWheel
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.MouseWheelEventHandler PreviewMouseWheel
		{
			add { base.PreviewMouseWheel += value; }
			remove { base.PreviewMouseWheel -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewQueryContinueDrag
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.QueryContinueDragEventHandler PreviewQueryContinueDrag
		{
			add { base.PreviewQueryContinueDrag += value; }
			remove { base.PreviewQueryContinueDrag -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusButtonDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusButtonEventHandler PreviewStylusButtonDown
		{
			add { base.PreviewStylusButtonDown += value; }
			remove { base.PreviewStylusButtonDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusButtonUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusButtonEventHandler PreviewStylusButtonUp
		{
			add { base.PreviewStylusButtonUp += value; }
			remove { base.PreviewStylusButtonUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusDownEventHandler PreviewStylusDown
		{
			add { base.PreviewStylusDown += value; }
			remove { base.PreviewStylusDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusInAirMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler PreviewStylusInAirMove
		{
			add { base.PreviewStylusInAirMove += value; }
			remove { base.PreviewStylusInAirMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusInRange
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler PreviewStylusInRange
		{
			add { base.PreviewStylusInRange += value; }
			remove { base.PreviewStylusInRange -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler PreviewStylusMove
		{
			add { base.PreviewStylusMove += value; }
			remove { base.PreviewStylusMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusOutOfRange
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler PreviewStylusOutOfRange
		{
			add { base.PreviewStylusOutOfRange += value; }
			remove { base.PreviewStylusOutOfRange -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusSystemGesture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusSystemGestureEventHandler PreviewStylusSystemGesture
		{
			add { base.PreviewStylusSystemGesture += value; }
			remove { base.PreviewStylusSystemGesture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewStylusUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler PreviewStylusUp
		{
			add { base.PreviewStylusUp += value; }
			remove { base.PreviewStylusUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewTextInput
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.TextCompositionEventHandler PreviewTextInput
		{
			add { base.PreviewTextInput += value; }
			remove { base.PreviewTextInput -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewTouchDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> PreviewTouchDown
		{
			add { base.PreviewTouchDown += value; }
			remove { base.PreviewTouchDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewTouchMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> PreviewTouchMove
		{
			add { base.PreviewTouchMove += value; }
			remove { base.PreviewTouchMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: PreviewTouchUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> PreviewTouchUp
		{
			add { base.PreviewTouchUp += value; }
			remove { base.PreviewTouchUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: QueryContinueDrag
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.QueryContinueDragEventHandler QueryContinueDrag
		{
			add { base.QueryContinueDrag += value; }
			remove { base.QueryContinueDrag -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: QueryCursor
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.QueryCursorEventHandler QueryCursor
		{
			add { base.QueryCursor += value; }
			remove { base.QueryCursor -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: RequestBringIntoView
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.RequestBringIntoViewEventHandler RequestBringIntoView
		{
			add { base.RequestBringIntoView += value; }
			remove { base.RequestBringIntoView -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: SizeChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event SizeChangedEventHandler SizeChanged
		{
			add { base.SizeChanged += value; }
			remove { base.SizeChanged -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: SourceUpdated
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Data.DataTransferEventArgs> SourceUpdated
		{
			add { base.SourceUpdated += value; }
			remove { base.SourceUpdated -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusButtonDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusButtonEventHandler StylusButtonDown
		{
			add { base.StylusButtonDown += value; }
			remove { base.StylusButtonDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusButtonUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusButtonEventHandler StylusButtonUp
		{
			add { base.StylusButtonUp += value; }
			remove { base.StylusButtonUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusDownEventHandler StylusDown
		{
			add { base.StylusDown += value; }
			remove { base.StylusDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusEnter
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler StylusEnter
		{
			add { base.StylusEnter += value; }
			remove { base.StylusEnter -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusInAirMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler StylusInAirMove
		{
			add { base.StylusInAirMove += value; }
			remove { base.StylusInAirMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusInRange
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler StylusInRange
		{
			add { base.StylusInRange += value; }
			remove { base.StylusInRange -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusLeave
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler StylusLeave
		{
			add { base.StylusLeave += value; }
			remove { base.StylusLeave -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler StylusMove
		{
			add { base.StylusMove += value; }
			remove { base.StylusMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusOutOfRange
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler StylusOutOfRange
		{
			add { base.StylusOutOfRange += value; }
			remove { base.StylusOutOfRange -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusSystemGesture
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusSystemGestureEventHandler StylusSystemGesture
		{
			add { base.StylusSystemGesture += value; }
			remove { base.StylusSystemGesture -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: StylusUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.StylusEventHandler StylusUp
		{
			add { base.StylusUp += value; }
			remove { base.StylusUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: TargetUpdated
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Data.DataTransferEventArgs> TargetUpdated
		{
			add { base.TargetUpdated += value; }
			remove { base.TargetUpdated -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: TextInput
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Input.TextCompositionEventHandler TextInput
		{
			add { base.TextInput += value; }
			remove { base.TextInput -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ToolTipClosing
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Controls.ToolTipEventHandler ToolTipClosing
		{
			add { base.ToolTipClosing += value; }
			remove { base.ToolTipClosing -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: ToolTipOpening
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.Controls.ToolTipEventHandler ToolTipOpening
		{
			add { base.ToolTipOpening += value; }
			remove { base.ToolTipOpening -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: TouchDown
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchDown
		{
			add { base.TouchDown += value; }
			remove { base.TouchDown -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: TouchEnter
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchEnter
		{
			add { base.TouchEnter += value; }
			remove { base.TouchEnter -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: TouchLeave
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchLeave
		{
			add { base.TouchLeave += value; }
			remove { base.TouchLeave -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: TouchMove
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchMove
		{
			add { base.TouchMove += value; }
			remove { base.TouchMove -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: TouchUp
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler<System.Windows.Input.TouchEventArgs> TouchUp
		{
			add { base.TouchUp += value; }
			remove { base.TouchUp -= value; }
		}

		/// <summary>
		/// EditorBrowsable(Never) event: Unloaded
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event System.Windows.RoutedEventHandler Unloaded
		{
			add { base.Unloaded += value; }
			remove { base.Unloaded -= value; }
		}

		/// <summary>
		/// Visual ListBox from the control template
		/// </summary>
		private System.Windows.Controls.ListBox core;

		/// <summary>
		/// Called when the visual elements are "wired up" and ready
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Find visual ListBox
			this.core = Helpers.FindVisualChildren<System.Windows.Controls.ListBox>(this).Single();
			// Subscribe to selection changes
			this.core.SelectionChanged += this.OnSelectionChanged;
			// GotKeyboardFocus and LostKeyboardFocus are attached to core, not to this control.
			// Focus changes on the outer control that never reach the inner list don't affect
			// IsFocusVisible.
			this.core.GotKeyboardFocus += this.OnGotKeyboardFocus;
			this.core.LostKeyboardFocus += this.OnLostKeyboardFocus;
			// Make HasItems bindable promoted property
			Binding bindingHasItems = new Binding(ItemsControl.HasItemsProperty.Name);
			// The source is the inner ListBox. HasItems therefore follows core's ItemCollection,
			// which is also what Items returns.
			bindingHasItems.Source = this.core;
			// HasItems has no public setter, so this binding is the only thing that updates it.
			// Before the template is applied it keeps its default of false.
			this.SetBinding(HasItemsProperty, bindingHasItems);
		}

		/// <summary>
		/// Returns the collection of items contained in the Selector.
		/// </summary>
		[Browsable(false), Description("List of items in the control")]
		public ItemCollection Items
		{
			// Items is core's own collection, not a copy. Adding or removing here changes the
			// inner ListBox directly, and no dependency property on this control changes with it.
			// It needs core to be set, which the constructor's ApplyTemplate provides.
			get { return this.core.Items; }
		}

		/// <summary>
		/// Returns or sets item that is selected in the ListBox
		/// </summary>
		[Description("Selected item in the control"), Browsable(false)]
		public object SelectedItem
		{
			// The value lives in this control's SelectedItemProperty. This class never copies it
			// to or from core, so the handler above reads selection from core instead.
			get { return this.GetValue(WpfListBox.SelectedItemProperty); }
			set { this.SetValue(WpfListBox.SelectedItemProperty, value); }
		}

		/// <summary>
		/// Gets or sets index of the selected item in the control.
		/// </summary>
		[Description("Index of the selected item in the control"), Browsable(false)]
		public int SelectedIndex
		{
			// The default of -1 means nothing is selected. The cast can't fail because the
			// property is registered as int.
			get { return (int)GetValue(WpfListBox.SelectedIndexProperty); }
			set { SetValue(WpfListBox.SelectedIndexProperty, value); }
		}

		/// <summary>
		/// Gets or sets the path to the property whose value is displayed on each item in the control
		/// </summary>
		[Browsable(false), Description("Path to the displayed property of the list item")]
		public string DisplayMemberPath
		{
			get { return (string)GetValue(WpfListBox.DisplayMemberPathProperty); }
			set { SetValue(WpfListBox.DisplayMemberPathProperty, value); }
		}

		/// <summary>
		/// Gets or sets watermark hint for the empty items list
		/// </summary>
		[Description("Watermark hint for the empty items list")]
		public string HintEmpty
		{
			// The default comes from Localizer once, when the static fields of this class are
			// initialized. Every instance shares it, and later changes in Localizer don't reach
			// it. A value set on an instance replaces it.
			get { return (string)GetValue(WpfListBox.HintEmptyProperty); }
			set { SetValue(WpfListBox.HintEmptyProperty, value); }
		}

		/// <summary>
		/// Gets whether the item list is not empty
		/// </summary>
		[Description("Indicates whether the item list is not empty")]
		public bool HasItems
		{
			// This is read-only from outside. Its value comes only from the binding to
			// core.HasItems set up in OnApplyTemplate.
			get { return (bool)GetValue(WpfListBox.HasItemsProperty); }
		}

		/// <summary>
		/// Gets whether the focus rectangle is visible
		/// </summary>
		[Description("Indicates whether the focus rectangle is visible")]
		public bool IsFocusVisible
		{
			get { return (bool)GetValue(WpfListBox.IsFocusVisibleProperty); }
			// The setter is private, and only the two focus handlers change the value. Outside
			// code and XAML can only read it or bind to it one way.
			private set { SetValue(WpfListBox.IsFocusVisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the border of the control is visible
		/// </summary>
		[Description("Specifies whether the border of the control is visible")]
		public bool IsBorderVisible
		{
			// The default is true, so the border shows unless it is switched off.
			get { return (bool)GetValue(WpfListBox.IsBorderVisibleProperty); }
			set { SetValue(WpfListBox.IsBorderVisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets how the items are horizontally aligned within the control
		/// </summary>
		[Description("Specifies how the items are horizontally aligned within the control")]
		public HorizontalAlignment HorizontalItemsAlignment
		{
			// The default is HorizontalAlignment.Left.
			get { return (HorizontalAlignment)GetValue(WpfListBox.HorizontalItemsAlignmentProperty); }
			set { SetValue(WpfListBox.HorizontalItemsAlignmentProperty, value); }
		}

		/// <summary>
		/// Raises when the selected item in the list has changed
		/// </summary>
		public event Action<WpfListBoxSelectionChanged> SelectionChanged = args => { };

		/// <summary>
		/// Triggered when the selected item has changed
		/// </summary>
		/// <param name="sender">ListBox which invoked the event</param>
		/// <param name="e">Event parameter</param>
		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The values come from core, not from this control's SelectedIndex and SelectedItem
			// properties. The event starts with an empty lambda that outside code can't remove, so
			// it always has at least one handler and can be invoked without a null check.
			this.SelectionChanged(new WpfListBoxSelectionChanged(this, core.SelectedIndex, core.SelectedItem));
			// SelectionChanged is a bubbling routed event. Marking it handled stops it at this
			// control, so ancestor selectors or handlers up the tree never see the inner list's
			// selection changes. Subscribers get the Action-based SelectionChanged event instead.
			e.Handled = true;
		}

		/// <summary>
		/// Triggered when the focus arrives at any children
		/// </summary>
		/// <param name="sender">ListBox which invoked the event</param>
		/// <param name="e">Event parameter</param>
		private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// The focus rectangle is shown only when focus arrives while Tab or an arrow key is
			// held down, which means keyboard navigation. Keyboard.IsKeyDown reads the key state
			// at the moment of the event. Shift+Tab also counts because Tab is down. Focus gained
			// by a mouse click leaves IsFocusVisible as it is.
			if (Keyboard.IsKeyDown(Key.Tab) || Keyboard.IsKeyDown(Key.Left) || Keyboard.IsKeyDown(Key.Right) || Keyboard.IsKeyDown(Key.Up) || Keyboard.IsKeyDown(Key.Down))
				IsFocusVisible = true;
		}

		/// <summary>
		/// Triggered when the focus leaves any children
		/// </summary>
		/// <param name="sender">ListBox which invoked the event</param>
		/// <param name="e">Event parameter</param>
		private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// GotKeyboardFocus and LostKeyboardFocus bubble, so this also runs when focus moves
			// between items inside core, not only when it leaves the list. An arrow-key move
			// clears the flag here and OnGotKeyboardFocus sets it again. A click on another item
			// leaves it cleared.
			IsFocusVisible = false;
		}

		/// <summary>
		/// Attempts to select the first item if it is available
		/// </summary>
		/// <returns>True if success otherwise false</returns>
		public bool SelectFirst()
		{
			// On an empty list SelectedIndex is left unchanged and the method returns false.
			if (Items.Count > 0)
			{
				// This sets this control's SelectedIndex dependency property, not
				// core.SelectedIndex.
				SelectedIndex = 0;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Attempts to select the last item if it is available
		/// </summary>
		/// <returns>True if success otherwise false</returns>
		public bool SelectLast()
		{
			// As in SelectFirst, an empty list returns false without touching SelectedIndex, so
			// Count - 1 can never become -1 here.
			if (Items.Count > 0)
			{
				// The last valid index is Count - 1. For example, with 5 items the index is 4.
				SelectedIndex = Items.Count - 1;
				return true;
			}

			return false;
		}
	}
}
