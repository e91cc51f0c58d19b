using System;

using Selvinex.Common;
using Selvinex.SMP;

namespace FirmwareUpdater.Steps
{
    class BackupConfigurationTask : WizardPageTask
    {
        string file;
        ModuleInterface module;

        public BackupConfigurationTask(WizardPage page, string file) : base(page)
        {
            this.file = file;
            this.module = page.FindPage<SelectModule>().Device.Modules[0];
        }

        protected override void ExecuteTask()
        {
            Message(Localizer.GetString(BackupConfigurationStrings.MessageInitializingConnection));
            this.module.Socket.Initialize();

            try
            {
                Message(Localizer.GetString(BackupConfigurationStrings.MessageLoadingSpecification));
                ModuleConfiguration configuration = new ModuleConfiguration(this.module.LoadSpecification(this.module.FirmwareVersion.Value));

                Message(Localizer.GetString(BackupConfigurationStrings.MessageReadingParameters));
                SmpSwType firmware;
                ushort hardware;
                try
                {
                    // NOTE: In Schreibreihenfolge, damit das Einheitensystem vor den Parametern gelesen wird, deren Datentyp es bestimmt.
                    Array.ForEach(configuration.GetParameters(true), i => this.module.ReadParameter(i));
                    firmware = (SmpSwType)(Byte)BitConverter.ToUInt16(this.module.GetParameterData(SmpAdiParamCode.SwType).Value, 0);
                    hardware = BitConverter.ToUInt16(this.module.GetParameterData(SmpAdiParamCode.HwVersionMain).Value, 0);
                }
                catch (Exception e) { throw new ErrorInfo(Localizer.GetString(BackupConfigurationStrings.MessageReadParametersFailed), e); }

                Message(Localizer.GetString(BackupConfigurationStrings.MessageSavingConfiguration));
                try { ModuleConfiguration.SaveParameters(this.file, configuration.GetParameters(true), firmware, this.module.FirmwareVersion.Value, hardware); }
                catch (Exception e) { throw new ErrorInfo(Localizer.GetString(BackupConfigurationStrings.MessageSaveConfigurationFailed), e); }
            }
            finally { if (this.module.Socket.Port.Active) { this.module.Socket.Deinitialize(); } }
        }
    }
}
