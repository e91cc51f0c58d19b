/*
 * Lets the user pick a firmware file and checks it against the first module of the device chosen
 * in SelectModule. A click opens a file dialog, remembers the folder and launches
 * SelectFirmwareTask. The task parses the file, finds the module's product group, reads supported
 * versions from the embedded FirmwareSupport.xml and sets Issue and Upgrade. On the task's
 * FinishEvent the page copies Firmware, Info and Upgrade for later steps and shows a summary. A
 * non-empty Issue blocks completion unless the Supervisor option is set, and Upgrade decides
 * whether BackupConfiguration comes before flashing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml;
using Microsoft.Win32;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.SMP;
using Selvinex.WPF;

namespace FirmwareUpdater.Steps
{
    public partial class SelectFirmware : WizardPage
    {
        /// <summary>
        /// Set only from a finished SelectFirmwareTask, together with Info and Upgrade.
        /// </summary>
        public FlashProgram Firmware { get; set; }

        public InfoView Info { get; set; }

        public bool Upgrade { get; set; }

        /// <summary>
        /// An upgrade goes through BackupConfiguration first; otherwise Next leads straight to
        /// FlashFirmware.
        /// </summary>
        public override WizardPage NextPage { get { return this.Upgrade ? (WizardPage)this.FindPage<BackupConfiguration>() : this.FindPage<FlashFirmware>(); } }

        public SelectFirmware()
        {
            this.InitializeComponent();
            this.Description = Localizer.GetString(SelectFirmwareStrings.StepTitle);
            this.wpfTextBlockInfo1.Text = Localizer.GetString(SelectFirmwareStrings.StepInfo1);
            this.wpfTextBlockInfo2.Text = Localizer.GetString(SelectFirmwareStrings.StepInfo2);
            this.wpfButton.Text = Localizer.GetEllipsisString(SelectFirmwareStrings.ButtonCaption);
        }
        protected override void OnPrepareStep()
        {
            this.wpfTextBlockFirmwareInfo.Visibility =
            this.dockPanelComment.Visibility = Visibility.Collapsed;
        }
        protected override void OnProcessEvent(TimeEvent e)
        {
            if (e is TaskThread.FinishEvent)
            {
                this.Firmware = ((SelectFirmwareTask)this.Task).Firmware;
                this.Info = ((SelectFirmwareTask)this.Task).Info;
                this.Upgrade = ((SelectFirmwareTask)this.Task).Upgrade;
                this.wpfButton.IsEnabled = true;
                // Summary of the form old version and identifier, arrow, new version and
                // identifier, using Modules[0] and the file's info.
                this.wpfTextBlockFirmwareInfo.Text = Localizer.GetString(SelectFirmwareStrings.UpdateSummary, Smp.FormatVersion(this.FindPage<SelectModule>().Device.Modules[0].FirmwareVersion.Value), this.FindPage<SelectModule>().Device.Modules[0].FirmwareIdentifier, '→', Smp.FormatVersion(this.Info.FirmwareVersion), this.Info.FirmwareIdentifier);
                // A non-empty Issue is shown in red. The step completes only under the Supervisor
                // option and is reset otherwise. The return skips the informational notes below.
                if (((SelectFirmwareTask)this.Task).Issue != string.Empty)
                {
                    this.wpfTextBlockComment.Text = ((SelectFirmwareTask)this.Task).Issue;
                    this.wpfTextBlockComment.TextFontColor = WpfTextBlockFontColor.Red;
                    this.pathComment.Stroke = BrandStyle.BRUSH_MAROON;
                    this.dockPanelComment.Visibility = Visibility.Visible;
                    if (this.Window.Options.Supervisor)
                    {
                        this.OnStepCompletion();
                    }
                    else
                    {
                        this.OnStepReset();
                    }
                    return;
                }
                // At most one note is shown, checked in this order: same version as the module,
                // version below 100, then hundreds digit 8 or 9. The step completes in every case.
                if (this.Info.FirmwareVersion == this.FindPage<SelectModule>().Device.Modules[0].FirmwareVersion.Value)
                {
                    this.wpfTextBlockComment.Text = Localizer.GetString(SelectFirmwareStrings.SameFirmware);
                    this.wpfTextBlockComment.TextFontColor = WpfTextBlockFontColor.Black;
                    this.pathComment.Stroke = BrandStyle.BRUSH_CYAN;
                    this.dockPanelComment.Visibility = Visibility.Visible;
                }
                else if (this.Info.FirmwareVersion < 100)
                {
                    this.wpfTextBlockComment.Text = Localizer.GetString(SelectFirmwareStrings.DebugFirmware);
                    this.wpfTextBlockComment.TextFontColor = WpfTextBlockFontColor.Orange;
                    this.pathComment.Stroke = BrandStyle.BRUSH_CYAN;
                    this.dockPanelComment.Visibility = Visibility.Visible;
                }
                else if (this.Info.FirmwareVersion / 100 == 8 || this.Info.FirmwareVersion / 100 == 9)
                {
                    this.wpfTextBlockComment.Text = Localizer.GetString(SelectFirmwareStrings.SpecialFirmware);
                    this.wpfTextBlockComment.TextFontColor = WpfTextBlockFontColor.Orange;
                    this.pathComment.Stroke = BrandStyle.BRUSH_CYAN;
                    this.dockPanelComment.Visibility = Visibility.Visible;
                }
                this.OnStepCompletion();
            }
            else if (e is TaskThread.FailEvent)
            {
                this.wpfButton.IsEnabled = true;
                this.wpfTextBlockFirmwareInfo.Visibility = Visibility.Collapsed;
                this.wpfTextBlockComment.Text = ((TaskThread.FailEvent)e).Fault.GetExceptionOrigin().Message;
                this.wpfTextBlockComment.TextFontColor = WpfTextBlockFontColor.Red;
                this.pathComment.Stroke = BrandStyle.BRUSH_MAROON;
                this.dockPanelComment.Visibility = Visibility.Visible;
                this.OnStepFailure(((TaskThread.FailEvent)e).Fault);
            }
        }
        private void OnClick(WpfButtonClick e)
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                Title = Localizer.GetString(SelectFirmwareStrings.ButtonCaption),
                DefaultExt = this.FindPage<SelectModule>().Device.Modules[0].ProductGroup == ModuleInterfaceProductGroup.PTA ? "flash" : "bin",
            };
            dialog.Filter = Localizer.GetString(SelectFirmwareStrings.OpenDialogFilter, dialog.DefaultExt);
            // Starts in the last used folder. The chosen folder is written back and saved when the
            // window closes.
            dialog.InitialDirectory = this.Window.Settings.FirmwareFolder;
            if (dialog.ShowDialog() == true)
            {
                this.Window.Settings.FirmwareFolder = Path.GetDirectoryName(dialog.FileName);
                this.wpfButton.IsEnabled = false;
                this.wpfTextBlockFirmwareInfo.Text = Localizer.GetString(SelectFirmwareStrings.TextBoxLoading);
                this.wpfTextBlockFirmwareInfo.Visibility = Visibility.Visible;
                this.dockPanelComment.Visibility = Visibility.Collapsed;
                this.OnStepReset();
                (this.Task = new SelectFirmwareTask(this, dialog.FileName)).Launch();
            }
        }
    }
    class SelectFirmwareTask : WizardPageTask
    {
        public FlashProgram Firmware { get; private set; }

        public InfoView Info { get; private set; }

        public bool Upgrade { get; private set; }

        public string Issue { get; private set; }

        public SelectFirmwareTask(WizardPage page, string file)
            : base(page)
        {
            this.file = file;
            // Captured on the UI thread when the task is built, so the worker checks against this
            // module.
            this.module = page.FindPage<SelectModule>().Device.Modules[0];
        }
        protected override void ExecuteTask()
        {
            try
            {
                Thread.Sleep(500);
                InfoView info;
                // A file without info raises ErrorInfo, which the outer catch wraps again.
                if ((info = (this.Firmware = new FlashProgram(File.ReadAllBytes(this.file))).FindInfo()) == null)
                    throw new ErrorInfo(Localizer.GetString(SelectFirmwareStrings.NoSettingsInFile));
                this.Info = info;
                ModuleInterfaceProductGroup productGroup = ModuleInterfaceProductGroup.Unknown;
                // The product group comes from the parameter type: SixSettings gives V6R.
                // PtaSettings gives LWA for the LwaCanOpen software codes, debug included, and PTA
                // otherwise. Any other type leaves Unknown.
                if (this.Info.FirmwareParameters is SixSettings)
                    productGroup = ModuleInterfaceProductGroup.V6R;
                else if (this.Info.FirmwareParameters is PtaSettings)
                    productGroup = InfoView.ParseSoftwareCode(this.Info.FirmwareIdentifier) == InfoViewSoftwareCode.LwaCanOpen || InfoView.ParseSoftwareCode(this.Info.FirmwareIdentifier) == InfoViewSoftwareCode.LwaCanOpenDebug ? ModuleInterfaceProductGroup.LWA : ModuleInterfaceProductGroup.PTA;
                List<ushort> supportedVersions = new List<UInt16>();
                try
                {
                    XmlDocument support = new XmlDocument();
                    // Single throws unless exactly one resource matches. Any load or parse error
                    // becomes VersionTableLoadError.
                    support.Load(Assembly.GetExecutingAssembly().FindResources("FirmwareSupport.xml").Single());
                    // The product group name is put into the XPath, e.g.
                    // /FirmwareSupport/PTA/Version; each node's text is parsed as UInt16. With no
                    // matching nodes the list stays empty.
                    foreach (XmlNode tag in support.SelectNodes(string.Format("/FirmwareSupport/{0}/Version", productGroup)))
                        supportedVersions.Add(UInt16.Parse(tag.InnerText));
                }
                catch (Exception e)
                {
                    throw new ErrorInfo(Localizer.GetString(SelectFirmwareStrings.VersionTableLoadError), e);
                }
                // Upgrade applies only to V6R modules whose name does not start with ERS. It is
                // set when moving from a 2xx to a 3xx version, e.g. module 215 to file 301. It is
                // also set from 3xx to 2xx, unless the module communicates over Anybus.
                this.Upgrade = this.module.ProductGroup == ModuleInterfaceProductGroup.V6R &&
                  !this.module.ModulName.StartsWith("ERS", StringComparison.InvariantCultureIgnoreCase) &&
                    (this.module.FirmwareVersion.Value / 100 == 2 && this.Info.FirmwareVersion / 100 == 3 ||
                    this.module.FirmwareVersion.Value / 100 == 3 && this.Info.FirmwareVersion / 100 == 2 && this.module.CommunicationMode.Value != SmpCommModeType.COMM_MODE_ANYBUS);
                // The first matching check wins: wrong product group; identifier not starting with
                // the module's first three characters, case-insensitive, e.g. "ABC"; a V6R file
                // with no data beyond Length; no issue when either hundreds digit is 0, 8 or 9,
                // which skips the support table; a different hundreds digit without Upgrade; a
                // version missing from the table; version 212 on modules starting with EGN, EZN,
                // ERS or ECM.
                if (productGroup != this.module.ProductGroup)
                    this.Issue = Localizer.GetString(SelectFirmwareStrings.IncompatibleFirmware);
                else if (!this.Info.FirmwareIdentifier.StartsWith(this.module.FirmwareIdentifier.Substring(0, Math.Min(3, this.module.FirmwareIdentifier.Length)), StringComparison.InvariantCultureIgnoreCase))
                    this.Issue = Localizer.GetString(SelectFirmwareStrings.IncompatibleFirmware);
                else if (productGroup == ModuleInterfaceProductGroup.V6R && this.Firmware.Data.Length - this.Firmware.Length == 0)
                    this.Issue = Localizer.GetString(SelectFirmwareStrings.NoArmFirmwareInFile);
                else if (Array.Exists(new Byte[] { 0, 8, 9 }, i => this.Info.FirmwareVersion / 100 == i || this.module.FirmwareVersion.Value / 100 == i))
                    this.Issue = string.Empty;
                else if ((this.Info.FirmwareVersion >= 100 && this.module.FirmwareVersion.Value >= 100) && this.Info.FirmwareVersion / 100 != this.module.FirmwareVersion.Value / 100 && !this.Upgrade)
                    this.Issue = Localizer.GetString(SelectFirmwareStrings.IncompatibleFirmware);
                else if (!supportedVersions.Contains(this.Info.FirmwareVersion))
                    this.Issue = Localizer.GetString(SelectFirmwareStrings.UnsupportedFirmware);
                else if (this.Info.FirmwareVersion == 212 && Array.Exists(new string[] { "EGN", "EZN", "ERS", "ECM" }, i => this.module.ModulName.StartsWith(i, StringComparison.InvariantCultureIgnoreCase)))
                    this.Issue = Localizer.GetString(SelectFirmwareStrings.UnapprovedFirmware);
                else
                    this.Issue = string.Empty;
            }
            catch (Exception e)
            {
                // Every failure, including the ErrorInfo thrown above, is wrapped in a
                // FirmwareLoadError. The page receives it as a FailEvent and shows the message of
                // GetExceptionOrigin.
                throw new ErrorInfo(Localizer.GetString(SelectFirmwareStrings.FirmwareLoadError), e);
            }
        }
        private string file;
        private ModuleInterface module;
    }
}
