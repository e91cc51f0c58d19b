using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selvinex.Common;

namespace Selvinex.WPF
{
    /// <summary>
    /// Replacement for System.Windows.Controls.ComboBox
    /// </summary>
    [DefaultEvent("SelectionChanged")]
    internal class WpfComboBox : Control
    {
        /// <summary>
        /// Creates new instance
        /// </summary>
        public WpfComboBox()
        {
            // Setup control style and template
            this.Style = Helpers.LoadStyle(typeof(WpfComboBox));
            // Applying the template in the constructor sets core before Items, SelectFirst or
            // SelectLast can dereference it.
            this.ApplyTemplate();
        }

        /// <summary>
        /// SelectedItem DependencyProperty
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty
        = DependencyProperty.Register("SelectedItem", typeof(object), typeof(WpfComboBox));

        /// <summary>
        /// HintEmpty DependencyProperty
        /// </summary>
        public static readonly DependencyProperty HintEmptyProperty
        = DependencyProperty.Register("HintEmpty", typeof(string), typeof(WpfComboBox), new PropertyMetadata(Localizer.GetString(LocalizerCaption.HintEmpty)));

        /// <summary>
        /// HasItems DependencyProperty
        /// </summary>
        public static readonly DependencyProperty HasItemsProperty
        = DependencyProperty.Register("HasItems", typeof(bool), typeof(WpfComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Visual ComboBox from the control template
        /// </summary>
        private System.Windows.Controls.ComboBox core;

        /// <summary>
        /// Called when the visual elements are "wired up" and ready
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Find visual ComboBox
            this.core = Helpers.FindVisualChildren<System.Windows.Controls.ComboBox>(this).Single();
            // Subscribe to selection changes
            this.core.SelectionChanged += this.OnSelectionChanged;
            // Make HasItems bindable promoted property
            Binding bindingHasItems = new Binding(ItemsControl.HasItemsProperty.Name);
            // The source is the inner ComboBox, so HasItems follows its item list. The path is
            // built from the property's name.
            bindingHasItems.Source = this.core;
            // HasItems has no setter, so in this class the binding is the only thing that writes
            // it.
            this.SetBinding(HasItemsProperty, bindingHasItems);
        }

        /// <summary>
        /// Returns the collection of items contained in the Selector.
        /// </summary>
        [Browsable(false), Description("List of items in the control")]
        public ItemCollection Items
        {
            // This is the inner ComboBox's own collection, so adding items here changes what the
            // template shows.
            get { return this.core.Items; }
        }

        /// <summary>
        /// Returns or sets item that is selected in the ComboBox
        /// </summary>
        [Description("Selected item in the control"), Browsable(false)]
        public object SelectedItem
        {
            get { return this.GetValue(WpfComboBox.SelectedItemProperty); }
            set { this.SetValue(WpfComboBox.SelectedItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets watermark hint for the empty items list
        /// </summary>
        [Description("Watermark hint for the empty items list")]
        public string HintEmpty
        {
            get { return (string)GetValue(WpfComboBox.HintEmptyProperty); }
            set { SetValue(WpfComboBox.HintEmptyProperty, value); }
        }

        /// <summary>
        /// Gets whether the item list is not empty
        /// </summary>
        [Description("Indicates whether the item list is not empty")]
        public bool HasItems
        {
            get { return (bool)GetValue(WpfComboBox.HasItemsProperty); }
        }

        /// <summary>
        /// Raises when the selected item in the list has changed
        /// </summary>
        public event Action<WpfComboBoxSelectionChanged> SelectionChanged = args => { };

        /// <summary>
        /// Triggered when the selected item has changed
        /// </summary>
        /// <param name="sender">ComboBox which invoked the event</param>
        /// <param name="e">Event parameter</param>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised for every change of the inner selection, including those made by SelectFirst
            // and SelectLast. When the selection is cleared, the index is -1 and the item is null.
            this.SelectionChanged(new WpfComboBoxSelectionChanged(this, core.SelectedIndex, core.SelectedItem));
            // Stops the inner routed event from bubbling further. Listeners get only this
            // control's event.
            e.Handled = true;
        }

        /// <summary>
        /// Attempts to select the first item if it is available
        /// </summary>
        /// <returns>True if success otherwise false</returns>
        public bool SelectFirst()
        {
            // An empty list leaves the selection unchanged and returns false.
            if (Items.Count > 0)
            {
                // If index 0 is already selected, the selection does not change and no
                // SelectionChanged is raised.
                this.core.SelectedIndex = 0;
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
            if (Items.Count > 0)
            {
                // With 5 items, this selects index 4.
                this.core.SelectedIndex = Items.Count - 1;
                return true;
            }

            return false;
        }
    }
}
