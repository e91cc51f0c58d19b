using System;

using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.IO;
using Selvinex.SMP;
using Selvinex.Wrapping;

namespace FirmwareUpdater.Steps
{
    class FlashFirmwareTask : WizardPageTask
    {
        TargetDevice device;
        FlashProgram firmware;
        InfoView info;
        bool upgrade;

        public FlashFirmwareTask(WizardPage page) : base(page)
        {
            this.device = page.FindPage<SelectModule>().Device;
            this.firmware = page.FindPage<SelectFirmware>().Firmware;
            this.info = page.FindPage<SelectFirmware>().Info;
            this.upgrade = page.FindPage<SelectFirmware>().Upgrade;
            this.TerminationWarning = Localizer.GetString(FlashFirmwareStrings.TerminationWarning);
        }

        protected override void ExecuteTask()
        {
            ProtocolSocket socket = this.device.Modules[0].Socket;
            SelvinexUsb usb = socket.Port as SelvinexUsb;

            Message(Localizer.GetString(FlashFirmwareStrings.MessageInitializingConnection));
            socket.Initialize();

            try
            {
                // NOTE: Ohne DFU-Treiber wird gar nicht erst begonnen,
                // da der ARM zum Schluss nur über DFU geschrieben werden kann.
                if (usb != null)
                {
                    Message(Localizer.GetString(FlashFirmwareStrings.MessageCheckingDfuMode));
                    if (!usb.IsDfuInstalled)
                    {
                        Message(Localizer.GetString(FlashFirmwareStrings.MessageDriverNotInstalled));
                        throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageInstallDriver));
                    }
                }

                foreach (ModuleInterface module in this.device.Modules)
                {
                    FlashC2000(module);
                }
            }
            finally { if (socket.Port.Active) { socket.Deinitialize(); } }

            if (usb != null)
            {
                FlashArm(usb);
            }

            Message(Localizer.GetString(FlashFirmwareStrings.MessageFlashSuccessful));
        }

        /// <summary>
        /// Schreibt den C2000-Teil der Firmware über den Bootloader des Moduls.
        /// </summary>
        void FlashC2000(ModuleInterface module)
        {
            if (this.upgrade)
            {
                Message(Localizer.GetString(FlashFirmwareStrings.MessageErasingConfiguration));
                module.ExecuteCommand(SmpCmdCode.CMD_DEFAULT);
            }

            Message(Localizer.GetString(FlashFirmwareStrings.MessageSwitchingFlashMode));
            try { module.SetFlashMode(this.info.FirmwareParameters.PasswordFlash); }
            catch (Exception e) { throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageFlashModeFailed), e); }

            FlashProtocol flash = CreateFlash(module);

            // NOTE: Die Einstellungen des Moduls (Name, Bestellnummer, Passwörter)
            // stehen in seiner Info-View und werden in die neue Firmware übernommen.
            try { this.info.CopySettingsFrom(ReadInfo(flash)); }
            catch (Exception e) { throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageNoFirmwareSettings), e); }

            string processor;
            if ((flash.GetCpuType(out processor) & FlashProtocolCommandResult.ReadSuccess) == 0 ||
                !processor.StartsWith(this.firmware.Processor.ToString(), StringComparison.InvariantCultureIgnoreCase))
                throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageUnsuitableProcessor, processor, this.firmware.Processor));

            Message(Localizer.GetString(FlashFirmwareStrings.MessageErasingFlashC2000));
            FlashProtocolCommandResult result = flash.Erase(this.firmware.SectorMask);
            if ((result & FlashProtocolCommandResult.HeaderSuccess) == 0)
                throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageNoEraseAcknowledge));
            if ((result & FlashProtocolCommandResult.FlashSuccess) == 0)
            {
                flash.Abort();
                Message(Localizer.GetString(FlashFirmwareStrings.MessageFlashModeLeft));
                throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageEraseFlashC2000Failed));
            }

            Message(Localizer.GetString(FlashFirmwareStrings.MessageWritingFlashC2000));
            ushort index = 0;
            foreach (FlashProgramSection section in this.firmware.Sections)
            {
                result = flash.Program(section.Address, this.firmware.Data, section.Offset, section.Length, ref index);
                if ((result & FlashProtocolCommandResult.FlashSuccess) == 0)
                {
                    // NOTE: Der Flash ist gelöscht, das Modul läuft so nicht mehr.
                    Message(Localizer.GetString(FlashFirmwareStrings.MessageModuleNotOperational));
                    Message(Localizer.GetString(FlashFirmwareStrings.MessageCallSupport));
                    throw new ErrorInfo(Localizer.GetString((result & FlashProtocolCommandResult.HeaderSuccess) == 0 ?
                                        FlashFirmwareStrings.MessageNoWriteAcknowledge : FlashFirmwareStrings.MessageWriteFlashC2000Failed));
                }
            }
        }

        /// <summary>
        /// Schreibt den ARM-Teil der Firmware (hinter dem C2000-Teil der Datei) über DFU.
        /// </summary>
        void FlashArm(SelvinexUsb usb)
        {
            Message(Localizer.GetString(FlashFirmwareStrings.MessageEnablingDfuModu));
            IntPtr handle;
            try
            {
                if (!usb.EnterDfuMode(30, out handle))
                    throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageDfuModeFailed));
            }
            catch (Exception e) { throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageDfuModeFailed), e); }

            Message(Localizer.GetString(FlashFirmwareStrings.MessageFlashingArm));
            byte[] arm = Bytes.Extract(this.firmware.Data, this.firmware.Length, this.firmware.Data.Length - this.firmware.Length);
            try { Lmdfu.Assert(Lmdfu.LMDFUDownload(handle, arm, (uint)arm.Length, true, false, IntPtr.Zero)); }
            catch (Exception e) { throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageFlashArmFailed), e); }
        }

        /// <summary>
        /// Liest die Info-View des Moduls an der Stelle, an der sie in der neuen Firmware steht.
        /// </summary>
        InfoView ReadInfo(FlashProtocol flash)
        {
            int start = this.info.SourceOffset - InfoView.START_SIGN.Length;
            FlashProgramSection section = Array.Find(this.firmware.Sections, i => start >= i.Offset && start < i.Offset + i.Length);

            byte[] data;
            int offset;
            if ((flash.GetMemory((uint)(section.Address + (start - section.Offset) / 2), (ushort)((InfoView.START_SIGN.Length + InfoView.DATA_LENGTH) / 2), out data) & FlashProtocolCommandResult.MemorySuccess) == 0 ||
                !InfoView.FindOffset(data, 0, data.Length, out offset))
                throw new ErrorInfo(Localizer.GetString(FlashFirmwareStrings.MessageNoFirmwareSettings));
            return new InfoView(data, offset, this.info.SectorIndex);
        }

        static FlashProtocol CreateFlash(ModuleInterface module)
        {
            CommunicationPort port = module.Socket.Port;
            if (port is SerialPort) return new SerialFlash(port as SerialPort);
            if (port is CanPort) return new CanFlash(port as CanPort, (uint)(0x500 | module.Address), (uint)(0x700 | module.Address));
            if (port is ProfibusPort) return new ProfibusFlash(port as ProfibusPort, module.Address);
            if (port is SingleUsbPort) return new UsbFlash(port as SingleUsbPort);
            throw new NotSupportedException(port.ToString());
        }

        /// <summary>
        /// Bootloader-Kommandos über USB: wie über die serielle Schnittstelle, der ARM reicht sie an den C2000 weiter.
        /// </summary>
        class UsbFlash : FlashProtocol
        {
            public UsbFlash(SingleUsbPort port) : base(port) { }

            protected override void SendData(byte[] data)
            {
                (Port as SingleUsbPort).Send(data);
            }

            protected override bool ReceiveData(out byte[] data)
            {
                return (Port as SingleUsbPort).Receive(255, out data);
            }
        }
    }
}
