/*
 * Loads a module configuration file, shows its parameters filtered by group and by the current
 * access level, and lets the user select, edit, restore and save them. Loading reads the header,
 * the flash settings and a checksum, builds the sorted configuration list and then calls
 * ChangeUser. ChangeUser sets each item's type from its write level and rebuilds the filter
 * options, and RefreshConfigurationView applies those options to fill the shown view. The child
 * views post events through OnEvent into a locked queue, and the timer drains that queue on the UI
 * thread to re-filter the view or refresh button states. Password buttons compare input against
 * passwords from the loaded flash settings, and Save writes the password that matches the current
 * user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.GUI;
using Selvinex.SMP;

namespace SolvoBex
{
	/// <summary>
	/// Implements IListener because it passes itself to FilterView.SetItems and
	/// ConfigurationView.SetItems, and those views post their events back through OnEvent.
	/// </summary>
	public class MainForm : SelvinexForm, IListener
	{
		#region -- Constructor/Destructor

		/// <summary>
		/// Options must be loaded before the culture is set, because the culture comes from
		/// options.Language. Captions are localized later in MainForm_Load.
		/// </summary>
		public MainForm()
		{
			this.logger = new DebugLogger(this);
			this.options.Load();

			Localizer.Culture = options.Language;

			InitializeComponent();
			Text = Utils.GetAppCaption();
		}

		/// <summary>
		/// The timer is created in the components container, so disposing the container also stops
		/// and releases it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The timer is enabled here with a 10 ms interval, so the event queue is polled from
		/// construction onward. Every button except Load starts disabled, and RefreshButtons
		/// enables them once a file is loaded.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.selvinexTop = new SelvinexTop();
			this.timer = new Timer(this.components);
			this.selvinexButtonLoad = new SelvinexButton();
			this.selvinexButtonSave = new SelvinexButton();
			this.selvinexButtonDefault = new SelvinexButton();
			this.selvinexButtonProfi = new SelvinexButton();
			this.selvinexButtonAdvanced = new SelvinexButton();
			this.selvinexButtonRoot = new SelvinexButton();
			this.selvinexButtonSelect = new SelvinexButton();
			this.selvinexButtonDeselect = new SelvinexButton();
			this.selvinexToolTip = new SelvinexToolTip();
			this.labelUser = new SelvinexLabel();
			this.selvinexButtonEdit = new SelvinexButton();
			this.selvinexButtonRestore = new SelvinexButton();
			this.selvinexInlay = new SelvinexInlay();
			this.configurationView = new ConfigurationView();
			this.filterView = new FilterView();
			this.SuspendLayout();
			// 
			// selvinexTop
			// 
			this.selvinexTop.Dock = DockStyle.Top;
			this.selvinexTop.Location = new System.Drawing.Point(0, 0);
			this.selvinexTop.Name = "selvinexTop";
			this.selvinexTop.Size = new System.Drawing.Size(1034, 100);
			this.selvinexTop.TabIndex = 0;
			this.selvinexTop.TabStop = false;
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 10; // ms
			this.timer.Tick += new EventHandler(this.timer_Tick);
			// 
			// selvinexButtonLoad
			// 
			this.selvinexButtonLoad.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.selvinexButtonLoad.ColorScheme = SelvinexButtonColorScheme.Blue;
			this.selvinexButtonLoad.Image = null;
			this.selvinexButtonLoad.Location = new System.Drawing.Point(912, 112);
			this.selvinexButtonLoad.Name = "selvinexButtonLoad";
			this.selvinexButtonLoad.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonLoad.TabIndex = 2;
			this.selvinexButtonLoad.Text = "selvinexButtonLoad";
			this.selvinexButtonLoad.UseVisualStyleBackColor = false;
			this.selvinexButtonLoad.Click += new EventHandler(this.selvinexButtonLoad_Click);
			// 
			// selvinexButtonSave
			// 
			this.selvinexButtonSave.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.selvinexButtonSave.ColorScheme = SelvinexButtonColorScheme.Blue;
			this.selvinexButtonSave.Enabled = false;
			this.selvinexButtonSave.Image = null;
			this.selvinexButtonSave.Location = new System.Drawing.Point(912, 148);
			this.selvinexButtonSave.Name = "selvinexButtonSave";
			this.selvinexButtonSave.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonSave.TabIndex = 3;
			this.selvinexButtonSave.Text = "selvinexButtonSave";
			this.selvinexButtonSave.UseVisualStyleBackColor = false;
			this.selvinexButtonSave.Click += new EventHandler(this.selvinexButtonSave_Click);
			// 
			// selvinexButtonDefault
			// 
			this.selvinexButtonDefault.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.selvinexButtonDefault.ColorScheme = SelvinexButtonColorScheme.Azure;
			this.selvinexButtonDefault.Enabled = false;
			this.selvinexButtonDefault.Image = null;
			this.selvinexButtonDefault.Location = new System.Drawing.Point(912, 625);
			this.selvinexButtonDefault.Name = "selvinexButtonDefault";
			this.selvinexButtonDefault.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonDefault.TabIndex = 9;
			this.selvinexButtonDefault.TabStop = false;
			this.selvinexButtonDefault.Text = "selvinexButtonDefault";
			this.selvinexButtonDefault.UseVisualStyleBackColor = false;
			this.selvinexButtonDefault.Click += new EventHandler(this.selvinexButtonDefault_Click);
			// 
			// selvinexButtonProfi
			// 
			this.selvinexButtonProfi.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.selvinexButtonProfi.ColorScheme = SelvinexButtonColorScheme.Azure;
			this.selvinexButtonProfi.Enabled = false;
			this.selvinexButtonProfi.Image = null;
			this.selvinexButtonProfi.Location = new System.Drawing.Point(912, 661);
			this.selvinexButtonProfi.Name = "selvinexButtonProfi";
			this.selvinexButtonProfi.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonProfi.TabIndex = 10;
			this.selvinexButtonProfi.TabStop = false;
			this.selvinexButtonProfi.Text = "selvinexButtonProfi";
			this.selvinexButtonProfi.UseVisualStyleBackColor = false;
			this.selvinexButtonProfi.Click += new EventHandler(this.selvinexButtonProfi_Click);
			// 
			// selvinexButtonAdvanced
			// 
			this.selvinexButtonAdvanced.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.selvinexButtonAdvanced.ColorScheme = SelvinexButtonColorScheme.Azure;
			this.selvinexButtonAdvanced.Enabled = false;
			this.selvinexButtonAdvanced.Image = null;
			this.selvinexButtonAdvanced.Location = new System.Drawing.Point(912, 697);
			this.selvinexButtonAdvanced.Name = "selvinexButtonAdvanced";
			this.selvinexButtonAdvanced.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonAdvanced.TabIndex = 11;
			this.selvinexButtonAdvanced.TabStop = false;
			this.selvinexButtonAdvanced.Text = "selvinexButtonAdvanced";
			this.selvinexButtonAdvanced.UseVisualStyleBackColor = false;
			this.selvinexButtonAdvanced.Click += new EventHandler(this.selvinexButtonAdvanced_Click);
			// 
			// selvinexButtonRoot
			// 
			this.selvinexButtonRoot.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.selvinexButtonRoot.ColorScheme = SelvinexButtonColorScheme.Azure;
			this.selvinexButtonRoot.Enabled = false;
			this.selvinexButtonRoot.Image = null;
			this.selvinexButtonRoot.Location = new System.Drawing.Point(912, 733);
			this.selvinexButtonRoot.Name = "selvinexButtonRoot";
			this.selvinexButtonRoot.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonRoot.TabIndex = 12;
			this.selvinexButtonRoot.TabStop = false;
			this.selvinexButtonRoot.Text = "selvinexButtonRoot";
			this.selvinexButtonRoot.UseVisualStyleBackColor = false;
			this.selvinexButtonRoot.Click += new EventHandler(this.selvinexButtonRoot_Click);
			// 
			// selvinexButtonSelect
			// 
			this.selvinexButtonSelect.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.selvinexButtonSelect.ColorScheme = SelvinexButtonColorScheme.Gray;
			this.selvinexButtonSelect.Enabled = false;
			this.selvinexButtonSelect.Image = null;
			this.selvinexButtonSelect.Location = new System.Drawing.Point(912, 287);
			this.selvinexButtonSelect.Name = "selvinexButtonSelect";
			this.selvinexButtonSelect.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonSelect.TabIndex = 4;
			this.selvinexButtonSelect.Text = "selvinexButtonSelect";
			this.selvinexButtonSelect.UseVisualStyleBackColor = false;
			this.selvinexButtonSelect.Click += new EventHandler(this.selvinexButtonSelect_Click);
			// 
			// selvinexButtonDeselect
			// 
			this.selvinexButtonDeselect.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.selvinexButtonDeselect.ColorScheme = SelvinexButtonColorScheme.Gray;
			this.selvinexButtonDeselect.Enabled = false;
			this.selvinexButtonDeselect.Image = null;
			this.selvinexButtonDeselect.Location = new System.Drawing.Point(912, 323);
			this.selvinexButtonDeselect.Name = "selvinexButtonDeselect";
			this.selvinexButtonDeselect.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonDeselect.TabIndex = 5;
			this.selvinexButtonDeselect.Text = "selvinexButtonDeselect";
			this.selvinexButtonDeselect.UseVisualStyleBackColor = false;
			this.selvinexButtonDeselect.Click += new EventHandler(this.selvinexButtonDeselect_Click);
			// 
			// selvinexToolTip
			// 
			this.selvinexToolTip.AutoPopDelay = 5000;
			this.selvinexToolTip.InitialDelay = 500;
			this.selvinexToolTip.OwnerDraw = true;
			this.selvinexToolTip.ReshowDelay = 100;
			// 
			// labelUser
			// 
			this.labelUser.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.labelUser.BackColor = System.Drawing.Color.Transparent;
			this.labelUser.ColorDye = SelvinexColorBrandDye.LayoutText;
			this.labelUser.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labelUser.FontProfile = SelvinexLabelFontProfile.Standard;
			this.labelUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(25)))), ((int)(((byte)(25)))));
			this.labelUser.Image = null;
			this.labelUser.Location = new System.Drawing.Point(912, 592);
			this.labelUser.Name = "labelUser";
			this.labelUser.Size = new System.Drawing.Size(110, 30);
			this.labelUser.TabIndex = 8;
			this.labelUser.Text = "labelUser";
			this.labelUser.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// selvinexButtonEdit
			// 
			this.selvinexButtonEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.selvinexButtonEdit.ColorScheme = SelvinexButtonColorScheme.Gray;
			this.selvinexButtonEdit.Enabled = false;
			this.selvinexButtonEdit.Image = null;
			this.selvinexButtonEdit.Location = new System.Drawing.Point(912, 359);
			this.selvinexButtonEdit.Name = "selvinexButtonEdit";
			this.selvinexButtonEdit.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonEdit.TabIndex = 6;
			this.selvinexButtonEdit.Text = "selvinexButtonEdit";
			this.selvinexButtonEdit.UseVisualStyleBackColor = false;
			this.selvinexButtonEdit.Click += new EventHandler(this.selvinexButtonEdit_Click);
			// 
			// selvinexButtonRestore
			// 
			this.selvinexButtonRestore.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.selvinexButtonRestore.ColorScheme = SelvinexButtonColorScheme.Gray;
			this.selvinexButtonRestore.Enabled = false;
			this.selvinexButtonRestore.Image = null;
			this.selvinexButtonRestore.Location = new System.Drawing.Point(912, 395);
			this.selvinexButtonRestore.Name = "selvinexButtonRestore";
			this.selvinexButtonRestore.Size = new System.Drawing.Size(110, 30);
			this.selvinexButtonRestore.TabIndex = 7;
			this.selvinexButtonRestore.Text = "selvinexButtonRestore";
			this.selvinexButtonRestore.UseVisualStyleBackColor = false;
			this.selvinexButtonRestore.Click += new EventHandler(this.selvinexButtonRestore_Click);
			// 
			// selvinexInlay
			// 
			this.selvinexInlay.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.selvinexInlay.ColorScheme = SelvinexInlayColorScheme.Blue;
			this.selvinexInlay.LineSpacing = 7;
			this.selvinexInlay.Location = new System.Drawing.Point(912, 184);
			this.selvinexInlay.Name = "selvinexInlay";
			this.selvinexInlay.OpacityType = SelvinexInlayOpacityType.TopToBottom;
			this.selvinexInlay.Size = new System.Drawing.Size(110, 97);
			this.selvinexInlay.TabIndex = 14;
			this.selvinexInlay.TabStop = false;
			// 
			// configurationView
			// 
			this.configurationView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.configurationView.Location = new System.Drawing.Point(188, 112);
			this.configurationView.Name = "configurationView";
			this.configurationView.Size = new System.Drawing.Size(718, 651);
			this.configurationView.TabIndex = 1;
			// 
			// filterView
			// 
			this.filterView.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
			this.filterView.Location = new System.Drawing.Point(12, 112);
			this.filterView.Name = "filterView";
			this.filterView.Size = new System.Drawing.Size(170, 651);
			this.filterView.TabIndex = 0;
			this.filterView.TabStop = false;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1034, 775);
			this.Controls.Add(this.selvinexInlay);
			this.Controls.Add(this.selvinexButtonRestore);
			this.Controls.Add(this.selvinexButtonEdit);
			this.Controls.Add(this.labelUser);
			this.Controls.Add(this.selvinexButtonDeselect);
			this.Controls.Add(this.selvinexButtonSelect);
			this.Controls.Add(this.selvinexButtonRoot);
			this.Controls.Add(this.selvinexButtonAdvanced);
			this.Controls.Add(this.selvinexButtonProfi);
			this.Controls.Add(this.selvinexButtonDefault);
			this.Controls.Add(this.selvinexButtonSave);
			this.Controls.Add(this.selvinexButtonLoad);
			this.Controls.Add(this.configurationView);
			this.Controls.Add(this.filterView);
			this.Controls.Add(this.selvinexTop);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);
		}

		#endregion

		#region -- Members

		private IContainer components = null;
		private SelvinexTop selvinexTop;
		private Timer timer;
		private FilterView filterView;
		private ConfigurationView configurationView;
		private SelvinexButton selvinexButtonLoad;
		private SelvinexButton selvinexButtonSave;
		private SelvinexButton selvinexButtonDefault;
		private SelvinexButton selvinexButtonProfi;
		private SelvinexButton selvinexButtonAdvanced;
		private SelvinexButton selvinexButtonRoot;
		private SelvinexButton selvinexButtonSelect;
		private SelvinexButton selvinexButtonDeselect;
		private SelvinexToolTip selvinexToolTip;
		private SelvinexLabel labelUser;
		private SelvinexButton selvinexButtonEdit;
		private SelvinexButton selvinexButtonRestore;
		private SelvinexInlay selvinexInlay;

		#endregion

		#region -- Data Members

		private DebugLogger logger;

		/// <summary>
		/// Current access level. It decides each item's type in ChangeUser and which password Save
		/// writes.
		/// </summary>
		private SmpUserType user;

		/// <summary>
		/// Null until a file loads successfully. RefreshButtons keeps all access-level buttons
		/// disabled while it is null.
		/// </summary>
		private SixSettings flash;

		/// <summary>
		/// Parameter with code SerialDevice, or null if the file has none. Saving as root casts its
		/// numeric value to UInt32.
		/// </summary>
		private ParameterItem serial;

		/// <summary>
		/// Header of the last loaded file. It supplies the firmware type and the software and
		/// hardware versions that Save writes.
		/// </summary>
		private ModuleConfigurationFileHeader header;

		private StartOptions options = new StartOptions();

		/// <summary>
		/// Remembers the load and save folders. They are loaded in MainForm_Load and saved on
		/// closing.
		/// </summary>
		private RegistrySettings settings = new RegistrySettings();

		/// <summary>
		/// Shared by OnEvent and timer_Tick. Every enqueue and dequeue takes the lock on this
		/// queue.
		/// </summary>
		private Queue<TimeEvent> events = new Queue<TimeEvent>();

		/// <summary>
		/// All parameters of the loaded file, sorted. Items hidden by the access level or by the
		/// filter stay in this list.
		/// </summary>
		private List<ParameterItem> configuration = new List<ParameterItem>();

		/// <summary>
		/// Filtered subset of configuration that is handed to the configuration view.
		/// </summary>
		private List<ParameterItem> view = new List<ParameterItem>();

		/// <summary>
		/// One option per visible group, plus an optional "all groups" entry and two access
		/// options. An unchecked option removes the matching items from the view.
		/// </summary>
		private List<OptionItem> filter = new List<OptionItem>();

		#endregion

		#region -- Event Handling

		/// <summary>
		/// settings.Load runs here, so the remembered folders are available before the first Load
		/// or Save click.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			this.selvinexTop.Text = Localizer.GetString(MainFormCaption.HeaderText);

			this.selvinexButtonLoad.Text = Localizer.GetEllipsisString(LocalizerCaption.ButtonLoad);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonLoad, Localizer.GetString(MainFormCaption.ButtonLoadToolTip));
			this.selvinexButtonSave.Text = Localizer.GetEllipsisString(LocalizerCaption.ButtonSave);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonSave, Localizer.GetString(MainFormCaption.ButtonSaveToolTip));
			this.selvinexButtonSelect.Text = Localizer.GetString(MainFormCaption.ButtonSelectCaption);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonSelect, Localizer.GetString(MainFormCaption.ButtonSelectToolTip));
			this.selvinexButtonDeselect.Text = Localizer.GetString(MainFormCaption.ButtonDeselectCaption);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonDeselect, Localizer.GetString(MainFormCaption.ButtonDeselectToolTip));

			this.selvinexButtonEdit.Text = Localizer.GetString(LocalizerCaption.ButtonEdit);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonEdit, Localizer.GetString(MainFormCaption.ButtonEditToolTip));
			this.selvinexButtonRestore.Text = Localizer.GetString(LocalizerCaption.ButtonRestore);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonRestore, Localizer.GetString(MainFormCaption.ButtonRestoreToolTip));

			this.selvinexButtonDefault.Text = Localizer.GetString(MainFormCaption.ButtonDefaultCaption);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonDefault, Localizer.GetString(MainFormCaption.ButtonDefaultToolTip));
			this.selvinexButtonProfi.Text = Localizer.GetEllipsisString(MainFormCaption.ButtonProfiCaption);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonProfi, Localizer.GetString(MainFormCaption.ButtonProfiToolTip));
			this.selvinexButtonAdvanced.Text = Localizer.GetEllipsisString(MainFormCaption.ButtonAdvancedCaption);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonAdvanced, Localizer.GetString(MainFormCaption.ButtonAdvancedToolTip));
			this.selvinexButtonRoot.Text = Localizer.GetEllipsisString(MainFormCaption.ButtonRootCaption);
			this.selvinexToolTip.SetToolTip(this.selvinexButtonRoot, Localizer.GetString(MainFormCaption.ButtonRootToolTip));
			this.labelUser.Text = Localizer.GetString(MainFormCaption.LabelUser);

			settings.Load();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			settings.Save();
		}

		/// <summary>
		/// Only enqueues the event. All handling happens later in timer_Tick.
		/// </summary>
		public void OnEvent(TimeEvent e)
		{
			lock (events)
			{
				events.Enqueue(e);
			}
		}

		/// <summary>Called at regular intervals and checks if an event ocurred and makes transactions if necessary</summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			// The unlocked Count check lets idle ticks skip the lock. The actual draining is done
			// under the lock.
			if (events.Count > 0)
			{
				// Events are moved to a local queue so the lock is held only while copying.
				// Handlers then run outside the lock, and events posted while they run wait for
				// the next tick.
				Queue<TimeEvent> pending = new Queue<TimeEvent>();
				lock (events)
				{
					while (events.Count > 0) pending.Enqueue(events.Dequeue());
				}
				while (pending.Count > 0)
				{
					TimeEvent timeEvent = pending.Dequeue();
					if (timeEvent is ConfigurationView.CheckedChangedEvent)
					{
						RefreshButtons();
					}
					else if (timeEvent is ConfigurationView.SelectedChangedEvent)
					{
						// The selected item is stored in both button Tags. RefreshButtons reads
						// these Tags, and the Restore click acts on the Edit button's Tag.
						selvinexButtonEdit.Tag = (timeEvent as ConfigurationView.SelectedChangedEvent).Item;
						selvinexButtonRestore.Tag = (timeEvent as ConfigurationView.SelectedChangedEvent).Item;
						RefreshButtons();
					}
					else if (timeEvent is ConfigurationView.ParameterChangedEvent)
					{
						RefreshButtons();
					}
					else if (timeEvent is FilterView.CheckedChangedEvent)
					{
						// Toggling the "all groups" option sets every option in the group
						// category, including itself, to that option's checked state. The view is
						// then re-filtered.
						if ((timeEvent as FilterView.CheckedChangedEvent).Item.Name.Equals(MainFormCaption.FilterOptionAllGroups))
						{
							foreach (OptionItem item in filter)
							{
								if (item.Group.Equals(MainFormCaption.FilterGroupGroup)) filterView.CheckItem(item, (timeEvent as FilterView.CheckedChangedEvent).Item.Checked);
							}
						}
						RefreshConfigurationView();
					}
				}
			}
		}

		private void selvinexButtonLoad_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.DefaultExt = ".cfg";
			dialog.Filter = Localizer.GetString(MainFormCaption.OpenDialogFilter, dialog.DefaultExt, "*", ".*");
			dialog.Title = Localizer.GetString(MainFormCaption.ButtonLoadToolTip);
			// Falls back to the executable's folder when the remembered folder no longer exists.
			dialog.InitialDirectory = Directory.Exists(settings.LoadPath) ? settings.LoadPath : Path.GetDirectoryName(Application.ExecutablePath);
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				// The folder is remembered even if the load below fails.
				settings.LoadPath = Path.GetDirectoryName(dialog.FileName);
				try
				{
					ModuleConfigurationFileHeader header;
					SixSettings flash;
					UInt32 crc;
					ModuleConfiguration.ReadData(dialog.FileName, out header, out flash, out crc);
					// On a checksum mismatch the user may still continue. Cancelling returns
					// before configuration is touched.
					if (crc != header.Checksum)
					{
						string message = Localizer.GetString(MainFormCaption.InvalidChecksum, dialog.FileName);
						if (SelvinexDialog.ShowOkCancelWarning(message, Localizer.GetString(LocalizerCaption.ButtonLoad), configurationView) != DialogResult.OK) return;
					}

					// Software versions in the range 100 to 299 select the resource matching
					// "*_s.cfg", and other versions select "*.cfg". Single throws unless exactly
					// one resource matches, and the catch below then reports a load error.
					ConfigurationSpecification specification = new ConfigurationSpecification(Utils.FindResources(Assembly.GetExecutingAssembly(), Utils.IsInRange(header.SoftwareVersion, 100, 299) ? "*_s.cfg" : "*.cfg").Single());

					ModuleParameter[] parameters = ModuleConfiguration.LoadParameters(specification, dialog.FileName);

					configuration.Clear();
					foreach (ModuleParameter item in parameters)
					{
						string reason = String.Empty;
						// For an error reason, the text after the first "0x" must be hex digits
						// only; for example "1A" parses to 26, whose SmpErrorCode name becomes the
						// reason. The second element is assumed to exist, and the third is checked
						// only when present. If neither yields a code, items that are invalid and
						// not irrelevant get the trimmed second element as the reason.
						if (item.Tag is string[])
						{
							string[] data = item.Tag as string[];
							Byte value;
							if (data[1].IndexOf("[", StringComparison.InvariantCultureIgnoreCase) >= 0 && Byte.TryParse(data[1].Substring(data[1].IndexOf("0x") + 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
							{
								reason = ((SmpErrorCode)value).ToString();
							}
							else if (data.Length > 2 && data[2].IndexOf("[", StringComparison.InvariantCultureIgnoreCase) >= 0 && Byte.TryParse(data[2].Substring(data[2].IndexOf("0x") + 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
							{
								reason = ((SmpErrorCode)value).ToString();
							}
							else if (!item.IsValid && !item.IsIrrelevant) reason = data[1].Trim();
						}
						// Every item starts Hidden. ChangeUser at the end of the load assigns the
						// real types.
						configuration.Add(new ParameterItem(item, ParameterItemType.Hidden, reason, false));
					}
					configuration.Sort();

					this.flash = flash;
					this.header = header;
					// serial may be null here, which keeps the Root button disabled.
					serial = configuration.Find((ParameterItem i) => { return i.Parameter.Descriptor.Code == SmpAdiParamCode.SerialDevice; });

					// Each successful load resets the access level to default, which rebuilds the
					// filter and the view.
					ChangeUser(SmpUserType.USER_DEFAULT);
				}
				catch (Exception)
				{
					// Any failure, including a checksum-ignored file that cannot be parsed, ends
					// in this error dialog.
					SelvinexDialog.ShowOkError(Localizer.GetString(MainFormCaption.LoadError, dialog.FileName), Localizer.GetString(LocalizerCaption.ButtonLoad), configurationView);
				}
			}
		}

		private void selvinexButtonSave_Click(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.DefaultExt = ".cfg";
			dialog.Filter = Localizer.GetString(MainFormCaption.SaveDialogFilter, dialog.DefaultExt);
			dialog.Title = Localizer.GetString(MainFormCaption.ButtonSaveToolTip);
			// Prefers the last save folder, then the last load folder, then the executable's
			// folder.
			dialog.InitialDirectory = Directory.Exists(settings.SavePath) ? settings.SavePath : (Directory.Exists(settings.LoadPath) ? settings.LoadPath : Path.GetDirectoryName(Application.ExecutablePath));
			dialog.FileName = Path.ChangeExtension("MyConfigurationFile", dialog.DefaultExt);
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				settings.SavePath = Path.GetDirectoryName(dialog.FileName);
				try
				{
					List<ModuleParameter> parameters = new List<ModuleParameter>();
					// Uses the same condition that enables the Save button, so at least one
					// parameter normally exists and parameters[0] is valid.
					configuration.FindAll((ParameterItem i) => { return (i.Type >= ParameterItemType.Selectable && i.Selected && i.Parameter.IsValid); }).ForEach((ParameterItem i) => { parameters.Add(i.Parameter); });
					parameters.Sort(parameters[0].Configuration.CompareByWritingOrder);

					// Root saves also embed the serial number, default saves pass no password, and
					// the other levels pass their own password from the flash settings.
					if (user == SmpUserType.USER_ROOT) ModuleConfiguration.SaveParameters(dialog.FileName, parameters.ToArray(), header.FirmwareType, header.SoftwareVersion, header.HardwareVersion, flash.PasswordRoot, (UInt32)serial.Parameter.NumericValue);
					else if (user == SmpUserType.USER_ADVANCED) ModuleConfiguration.SaveParameters(dialog.FileName, parameters.ToArray(), header.FirmwareType, header.SoftwareVersion, header.HardwareVersion, flash.PasswordAdvanced);
					else if (user == SmpUserType.USER_PROFI) ModuleConfiguration.SaveParameters(dialog.FileName, parameters.ToArray(), header.FirmwareType, header.SoftwareVersion, header.HardwareVersion, flash.PasswordProfi);
					else ModuleConfiguration.SaveParameters(dialog.FileName, parameters.ToArray(), header.FirmwareType, header.SoftwareVersion, header.HardwareVersion);
					SelvinexDialog.ShowOkInfo(Localizer.GetString(MainFormCaption.SaveSuccess, dialog.FileName), Localizer.GetString(LocalizerCaption.ButtonSave), configurationView);
				}
				catch
				{
					SelvinexDialog.ShowOkError(Localizer.GetString(MainFormCaption.SaveError, dialog.FileName), Localizer.GetString(LocalizerCaption.ButtonSave), configurationView);
				}
			}
		}

		private void selvinexButtonSelect_Click(object sender, EventArgs e)
		{
			configurationView.CheckAll(true);
		}

		private void selvinexButtonDeselect_Click(object sender, EventArgs e)
		{
			configurationView.CheckAll(false);
		}

		private void selvinexButtonEdit_Click(object sender, EventArgs e)
		{
			configurationView.EnterEditMode();
		}

		/// <summary>
		/// The Edit button's Tag is used because both Tags are always set together from the same
		/// selection event.
		/// </summary>
		private void selvinexButtonRestore_Click(object sender, EventArgs e)
		{
			(selvinexButtonEdit.Tag as ParameterItem).Restore();
			configurationView.Refresh();
			RefreshButtons();
		}

		private void selvinexButtonDefault_Click(object sender, EventArgs e)
		{
			ChangeUser(SmpUserType.USER_DEFAULT);
		}

		private void selvinexButtonProfi_Click(object sender, EventArgs e)
		{
			CheckPassword(Localizer.GetString(MainFormCaption.ButtonProfiCaption), SmpUserType.USER_PROFI);
		}

		private void selvinexButtonAdvanced_Click(object sender, EventArgs e)
		{
			CheckPassword(Localizer.GetString(MainFormCaption.ButtonAdvancedCaption), SmpUserType.USER_ADVANCED);
		}

		private void selvinexButtonRoot_Click(object sender, EventArgs e)
		{
			CheckPassword(Localizer.GetString(MainFormCaption.ButtonRootCaption), SmpUserType.USER_ROOT);
		}

		/// <summary>
		/// Cancelling the dialog changes nothing. A wrong password shows an error and leaves the
		/// user unchanged. The password buttons stay disabled until flash is loaded.
		/// </summary>
		private void CheckPassword(string caption, SmpUserType user)
		{
			using (InputTextDialog dialog = new InputTextDialog(caption, Localizer.GetString(LocalizerCaption.LabelPassword), true, true))
			{
				if (dialog.ShowCenteredDialog(configurationView) == DialogResult.OK)
				{
					if ((user == SmpUserType.USER_PROFI && dialog.Input == flash.PasswordProfi) || (user == SmpUserType.USER_ADVANCED && dialog.Input == flash.PasswordAdvanced) || (user == SmpUserType.USER_ROOT && dialog.Input == flash.PasswordRoot)) ChangeUser(user);
					else SelvinexDialog.ShowOkError(Localizer.GetString(MainFormCaption.InvalidPassword), caption, configurationView);
				}
			}
		}

		#endregion

		#region -- Auxillary Functions

		/// <summary>
		/// An item whose write level is at or below the user's level becomes Editable, and one
		/// below root becomes Selectable. Root-only items become Visible in supervisor mode and
		/// Hidden otherwise; for example, a root-write item under USER_DEFAULT is hidden unless
		/// options.Supervisor is set.
		/// </summary>
		private void ChangeUser(SmpUserType value)
		{
			user = value;

			foreach (ParameterItem item in configuration)
			{
				if (item.Parameter.Descriptor.Write <= this.user) item.Type = ParameterItemType.Editable;
				else if (item.Parameter.Descriptor.Write < SmpUserType.USER_ROOT) item.Type = ParameterItemType.Selectable;
				else if (options.Supervisor) item.Type = ParameterItemType.Visible;
				else item.Type = ParameterItemType.Hidden;
			}

			// The filter is rebuilt with every option checked, so earlier unchecked choices are
			// discarded on each user change.
			filter.Clear();
			foreach (ParameterItem item in configuration)
			{
				if (item.Type != ParameterItemType.Hidden)
				{
					if (!filter.Exists((OptionItem i) => { return i.Name.Equals(item.Parameter.Descriptor.Group); }))
					{
						filter.Add(new OptionItem(item.Parameter.Descriptor.Group, MainFormCaption.FilterGroupGroup, true));
					}
				}
			}
			// For groups A and B the list becomes [All, A, B]. With only one group the list is
			// cleared, so no group filter is offered.
			if (filter.Count > 1) filter.Insert(0, new OptionItem(MainFormCaption.FilterOptionAllGroups, MainFormCaption.FilterGroupGroup, true));
			else filter.Clear();
			// The access options appear only when both editable and non-editable visible items
			// exist, because otherwise one of them would empty the view.
			if (configuration.Exists((ParameterItem i) => { return i.Type == ParameterItemType.Editable; }))
			{
				if (configuration.Exists((ParameterItem i) => { return i.Type != ParameterItemType.Editable && i.Type != ParameterItemType.Hidden; }))
				{
					filter.Add(new OptionItem(MainFormCaption.FilterOptionEditable, MainFormCaption.FilterGroupAccess, true));
					filter.Add(new OptionItem(MainFormCaption.FilterOptionNonEditable, MainFormCaption.FilterGroupAccess, true));
				}
			}

			filterView.SetItems(filter, this);
			RefreshConfigurationView();
			configurationView.AutoResizeColumns();
		}

		/// <summary>
		/// An item stays in the view unless some unchecked option matches its group or its
		/// editability. For example, unchecking the non-editable option hides every Selectable and
		/// Visible item, and checked options never exclude anything.
		/// </summary>
		private void RefreshConfigurationView()
		{
			view.Clear();
			foreach (ParameterItem item in configuration)
			{
				if (item.Type != ParameterItemType.Hidden)
				{
					bool allow = true;
					if (filter.Exists((OptionItem i) =>
					{
						if (i.Checked) return false;
						if (item.Parameter.Descriptor.Group.Equals(i.Name)) return true;
						if (i.Name.Equals(MainFormCaption.FilterOptionEditable) && item.Type == ParameterItemType.Editable) return true;
						if (i.Name.Equals(MainFormCaption.FilterOptionNonEditable) && item.Type != ParameterItemType.Editable) return true;

						return false;
					})) allow = false;

					if (allow) view.Add(item);
				}
			}
			configurationView.SetItems(view, this);
			// The rebuilt view has no selection yet, so Edit and Restore stay disabled until the
			// next selection event.
			selvinexButtonEdit.Tag = null;
			selvinexButtonRestore.Tag = null;
			RefreshButtons();
		}

		/// <summary>
		/// Save looks at the whole configuration, including filtered-out items, while Select and
		/// Deselect look only at the shown view.
		/// </summary>
		private void RefreshButtons()
		{
			selvinexButtonSave.Enabled = configuration.Exists((ParameterItem i) => { return i.Type >= ParameterItemType.Selectable && i.Selected && i.Parameter.IsValid; });
			selvinexButtonSelect.Enabled = view.Exists((ParameterItem i) => { return i.Type >= ParameterItemType.Selectable && !i.Selected; });
			selvinexButtonDeselect.Enabled = view.Exists((ParameterItem i) => { return i.Type >= ParameterItemType.Selectable && i.Selected; });

			selvinexButtonEdit.Enabled = selvinexButtonEdit.Tag is ParameterItem && (selvinexButtonEdit.Tag as ParameterItem).Type == ParameterItemType.Editable;
			selvinexButtonRestore.Enabled = selvinexButtonRestore.Tag is ParameterItem && (selvinexButtonRestore.Tag as ParameterItem).Changed;
			// Each level button is disabled for the current level and before any file has loaded.
			selvinexButtonDefault.Enabled = user != SmpUserType.USER_DEFAULT && flash != null;
			selvinexButtonProfi.Enabled = user != SmpUserType.USER_PROFI && flash != null;
			selvinexButtonAdvanced.Enabled = user != SmpUserType.USER_ADVANCED && flash != null;
			// Root also requires a valid UINT32 serial parameter, because saving as root writes
			// that value.
			selvinexButtonRoot.Enabled = user != SmpUserType.USER_ROOT && flash != null && serial != null && serial.Parameter.Descriptor.Type == SmpDataType.DT_UINT32 && serial.Parameter.IsValid;
		}

		#endregion
	}
}
