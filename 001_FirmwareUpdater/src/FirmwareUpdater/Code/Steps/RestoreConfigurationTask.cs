using System;

using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.SMP;

namespace FirmwareUpdater.Steps
{
    class RestoreConfigurationTask : WizardPageTask
    {
        string file;
        ModuleInterface module;
        InfoView info;

        public RestoreConfigurationTask(WizardPage page, string file) : base(page)
        {
            this.file = file;
            this.module = page.FindPage<SelectModule>().Device.Modules[0];
            this.info = page.FindPage<SelectFirmware>().Info;
        }

        protected override void ExecuteTask()
        {
            Message(Localizer.GetString(RestoreConfigurationStrings.MessageInitializingConnection));
            this.module.Socket.Initialize();

            try
            {
                // NOTE: Die Spezifikation richtet sich nach der neuen Firmware.
                Message(Localizer.GetString(RestoreConfigurationStrings.MessageLoadingSpecification));
                ConfigurationSpecification specification = this.module.LoadSpecification(this.info.FirmwareVersion);

                Message(Localizer.GetString(RestoreConfigurationStrings.MessageLoadingConfiguration));
                ModuleParameter[] parameters;
                ModuleConfigurationFileHeader header;
                SixSettings flash;
                uint checksum;
                try { parameters = ModuleConfiguration.LoadParameters(specification, this.file, out header, out flash, out checksum); }
                catch (Exception e) { throw new ErrorInfo(Localizer.GetString(RestoreConfigurationStrings.MessageLoadConfigurationFailed), e); }

                if (checksum != header.Checksum)
                    throw new ErrorInfo(Localizer.GetString(RestoreConfigurationStrings.MessageWrongChecksum));

                ModuleParameter serial = Array.Find(parameters, i => i.Descriptor.Code == SmpAdiParamCode.SerialDevice);
                if (serial == null || !serial.IsValid || serial.NumericValue != this.module.SerialNumber)
                    throw new ErrorInfo(Localizer.GetString(RestoreConfigurationStrings.MessageWrongSerialNumber));

                Message(Localizer.GetString(RestoreConfigurationStrings.MessageWritingConfiguration));
                if (this.info.FirmwareParameters is SixSettings)
                    this.module.ChangeUser(SmpUserType.USER_ROOT, (this.info.FirmwareParameters as SixSettings).PasswordRoot);
                Array.Sort(parameters, serial.Configuration.CompareByWritingOrder);
                foreach (ModuleParameter parameter in parameters)
                {
                    if (parameter.IsValid && parameter.Descriptor.Write != SmpUserType.USER_NONE)
                        this.module.WriteParameter(parameter);
                }

                Message(Localizer.GetString(RestoreConfigurationStrings.MessageRebootingModule));
                this.module.Reboot(10000);
            }
            finally { if (this.module.Socket.Port.Active) { this.module.Socket.Deinitialize(); } }
        }
    }
}
