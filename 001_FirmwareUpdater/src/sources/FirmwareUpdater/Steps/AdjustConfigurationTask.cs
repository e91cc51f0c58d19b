using Selvinex.Common;
using Selvinex.SMP;

namespace FirmwareUpdater.Steps
{
    /// <summary>
    /// Passt die Konfiguration der PTA-Module an die neue Firmware an (ihre Prüfsummen hängen von der Firmwareversion ab).
    /// </summary>
    class AdjustConfigurationTask : WizardPageTask
    {
        private TargetDevice device;

        public AdjustConfigurationTask(WizardPage page)
            : base(page)
        {
            this.device = page.FindPage<SelectModule>().Device;
        }

        protected override void ExecuteTask()
        {
            ProtocolSocket socket = this.device.Modules[0].Socket;
            this.Message(Localizer.GetString(AdjustConfigurationStrings.MessageInitializingConnection));
            socket.Initialize();
            try
            {
                bool changed = false;
                foreach (ModuleInterface module in this.device.Modules)
                {
                    if (module.ProductGroup != ModuleInterfaceProductGroup.PTA)
                        continue;
                    this.Message(Localizer.GetString(AdjustConfigurationStrings.MessageCheckingConiguration));
                    PtaModule pta = (PtaModule)ProtocolModule.Initialize(module.Address, socket);
                    PtaConfiguration configuration = pta.Configuration;
                    configuration.AdjustChecksums(pta.Summary.FirmwareVersion);
                    if (!Bytes.Identical(configuration.ToBytes(), pta.Configuration.ToBytes()))
                    {
                        pta.SetConfiguration(configuration);
                        changed = true;
                    }
                }
                this.Message(Localizer.GetString(changed ? AdjustConfigurationStrings.MessageConfigurationChanged : AdjustConfigurationStrings.MessageConfigurationNotChanged));
            }
            finally
            {
                if (socket.Port.Active)
                    socket.Deinitialize();
            }
        }
    }
}
