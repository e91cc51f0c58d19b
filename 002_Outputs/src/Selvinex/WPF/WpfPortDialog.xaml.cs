/*
 * Shows a modal dialog that lets the user pick a communication interface and then a baud rate, and
 * returns the choice as a port string. The constructor starts a background search task. When that
 * task reports finish or failure through OnEvent, the interface box is filled with distinct port
 * names. Choosing an interface refills the rate box with every found item of that name. Choosing a
 * rate stores its port string and enables OK, and closing the window stops a search that is still
 * running.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selvinex.Common;
namespace Selvinex.WPF
{
	internal partial class WpfPortDialog : ZoomWindow, IListener
	{
		private string preselection;
		
		private WpfPortDialogTask task;
		
		private string selection;
		
		
		private WpfPortDialog(string title, ZoomWindow anchor, string preselection, WpfPortDialogFilter filter)
		{
			InitializeComponent();
			Title = title;
			Owner = anchor;
			ContentZoom = anchor.ContentZoom;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			this.preselection = preselection;
			this.task = new WpfPortDialogTask(this, filter);
			task.Launch();
		}
		
		
		public string Selection
		{
			get { return selection; }
			private set { selection = value; }
		}
		
		
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			wpfGroupBoxInterface.Text = Localizer.GetString(LocalizerCaption.LabelCommunicationInterface);
			wpfComboBoxInterface.HintEmpty = Localizer.GetString(LocalizerCaption.HintSearching);
			wpfGroupBoxRate.Text = Localizer.GetString(LocalizerCaption.LabelBaudRate);
			wpfButtonOk.Text = Localizer.GetString(LocalizerCaption.ButtonOk);
			wpfButtonCancel.Text = Localizer.GetString(LocalizerCaption.ButtonCancel);
		}
		
		
		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (task.Running)
			{
				task.Terminate(0);
			}
		}
		
		
		public void OnEvent(TimeEvent e)
		{
			if ((e is TaskThread.FinishEvent) || (e is TaskThread.FailEvent))
			{
				// The event may come from the search thread, so Dispatcher.Invoke runs the combo
				// box update on the window's thread and waits for it.
				Dispatcher.Invoke(new Action(OnSearchFinished));
			}
		}
		
		
		private void OnSearchFinished()
		{
			wpfComboBoxInterface.HintEmpty = Localizer.GetString(LocalizerCaption.HintNoneFound);
			foreach (WpfPortDialogItem item in task.Items)
			{
				// The task adds one item per baud rate for the same port, so a repeated name is
				// skipped to list each interface once.
				if (wpfComboBoxInterface.Items.Contains(item.Port.Name))
				{
					continue;
				}
				wpfComboBoxInterface.Items.Add(item.Port.Name);
				// The preselection is compared against full port strings below, so a prefix match
				// on the bare name picks its interface here.
				if (preselection.StartsWith(item.Port.Name))
				{
					wpfComboBoxInterface.SelectLast();
				}
			}
		}
		
		
		private void OnInterfaceChanged(WpfComboBoxSelectionChanged e)
		{
			wpfComboBoxRate.Items.Clear();
			List<WpfPortDialogItem> items = task.Items.FindAll(i => e.Item.Equals(i.Port.Name));
			items.ForEach(i => wpfComboBoxRate.Items.Add(i));
			WpfPortDialogItem itemToSelect = items.Find(i => i.Port.ToString() == preselection);
			// The rate is chosen in this order: the exact preselected port, then the default-rate
			// item, then the first entry.
			if ((itemToSelect != null) || ((itemToSelect = items.Find(i => i.IsDefault)) != null))
			{
				wpfComboBoxRate.SelectedItem = itemToSelect;
			}
			else
			{
				wpfComboBoxRate.SelectFirst();
			}
			// With a single item, as for Profibus or USB ports, there is nothing to choose, so the
			// rate box is disabled.
			wpfComboBoxRate.IsEnabled = (wpfComboBoxRate.Items.Count > 1);
		}
		
		
		private void OnRateChanged(WpfComboBoxSelectionChanged e)
		{
			if (e.Index >= 0)
			{
				Selection = (e.Item as WpfPortDialogItem).Port.ToString();
				wpfButtonOk.IsEnabled = true;
			}
		}
		
		
		private void OnClick(WpfButtonClick e)
		{
			DialogResult = true;
		}
		
		
		public static bool Select(string title, ZoomWindow anchor, string preselection, WpfPortDialogFilter filter, out string selection)
		{
			WpfPortDialog portDialog = new WpfPortDialog(title, anchor, preselection, filter);
			bool confirmed = (bool) portDialog.ShowDialog();
			// Selection stays null if no rate was ever chosen, and it is read even when the dialog
			// was cancelled.
			selection = portDialog.Selection;
			return confirmed;
		}
	}
}
