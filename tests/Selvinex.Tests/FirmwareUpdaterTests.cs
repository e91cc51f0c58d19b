using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using FirmwareUpdater;
using FirmwareUpdater.Steps;
using ModuleStub;
using Module = ModuleStub.Module;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.IO;
using Selvinex.SMP;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// The FirmwareUpdater's steps (their tasks with ModuleInterface and TargetDevice) against the module stand-in over TCP.
    /// A task's page is a WPF control, which Mono lacks: the task runs without it, given what its page would give.
    /// </summary>
    public class FirmwareUpdaterTests
    {
        /// <summary>What a step's page sees of its task: the messages, then the text the page shows for a fault.</summary>
        class Page : IListener
        {
            /// <summary>
            /// Filled on the task's thread and read once done is set; a fault's text is added last,
            /// so Messages.Last() is what the page would show.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            public bool Failed;
            readonly ManualResetEvent done = new ManualResetEvent(false);

            public void OnEvent(TimeEvent e)
            {
                if (e is TaskThread.MessageEvent)
                    Messages.Add((e as TaskThread.MessageEvent).Message);
                if (e is TaskThread.FailEvent)
                {
                    // Set before done is signalled, so the caller of Run always sees the failure.
                    Failed = true;
                    Messages.Add(Utils.GetExceptionOrigin((e as TaskThread.FailEvent).Fault).Message);
                }
                if (e is TaskThread.FinishEvent || e is TaskThread.FailEvent)
                    done.Set();
            }

            /// <summary>Launches a step's task as its page does, with the fields its constructor takes from the pages (name, value, ...), and waits for its end.</summary>
            public Page Run<T>(params object[] fields) where T : WizardPageTask
            {
                // No constructor runs, since the real one takes its values from the WPF pages; the
                // name/value pairs below set those fields instead.
                var task = (T)FormatterServices.GetUninitializedObject(typeof(T));
                // TaskThread's own constructor still has to run, so that the task's events reach
                // this page.
                typeof(TaskThread).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IListener) }, null).Invoke(task, new object[] { this });
                // The arguments alternate field name and value, so an odd count throws here.
                for (int i = 0; i < fields.Length; i += 2)
                    typeof(T).GetField((string)fields[i], BindingFlags.NonPublic | BindingFlags.Instance).SetValue(task, fields[i + 1]);
                task.Launch();
                // Sixty seconds for the task to finish or fail; a task that hangs fails the test
                // here instead of blocking it.
                Assert.True(done.WaitOne(60000));
                return this;
            }
        }

        static List<TargetDevice> SearchModules(Module module)
        {
            CommunicationPort port;
            Assert.True(CommunicationPort.TryParse("TCP Generic 127.0.0.1:" + module.Port, out port));
            // The search runs synchronously on this thread, without a task thread or a page.
            var task = (SelectModuleTask)FormatterServices.GetUninitializedObject(typeof(SelectModuleTask));
            typeof(SelectModuleTask).GetField("socket", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(task, ProtocolSocket.Create(port));
            // With no constructor run, the list the search fills has to be supplied.
            typeof(SelectModuleTask).GetProperty("Devices").SetValue(task, new List<TargetDevice>());
            typeof(SelectModuleTask).GetMethod("ExecuteTask", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, null);
            // The search closes the port it opened.
            Assert.False(port.Active);
            return task.Devices;
        }

        [Fact]
        public void LegacyModuleIsIdentifiedAsPta()
        {
            using (var module = new Module(0, 12))
            {
                var device = Assert.Single(SearchModules(module));
                var found = Assert.Single(device.Modules);
                Assert.Equal(ModuleInterfaceProductGroup.PTA, found.ProductGroup);
                Assert.Equal("SVX 40", found.ModulName);
                Assert.Equal((ushort)123, found.FirmwareVersion);
                Assert.Equal("PTA", found.FirmwareIdentifier);
                Assert.Equal(12345678u, found.SerialNumber);
                Assert.Equal(SmpCommModeType.COMM_MODE_AUTO, found.CommunicationMode);
                // The address is shown with three digits: 12 gives 012.
                Assert.Equal("ID 012: SVX 40 #12345678", device.Name);
                Assert.Equal(string.Empty, device.Issue);
            }
        }

        [Fact]
        public void SixLwaModulesMakeAnArmListedFirst()
        {
            using (var module = new Module(0, false, (ushort)SmpSwType.LWA, 3, 4, 5, 6, 7, 8))
            {
                var devices = SearchModules(module);
                // The arm, then each of its six modules listed alone.
                Assert.Equal(7, devices.Count);
                Assert.Equal("LWA-5 Arm", devices[0].Name);
                Assert.Equal(new byte[] { 3, 4, 5, 6, 7, 8 }, devices[0].Modules.Select(i => i.Address));
                Assert.All(devices, i => Assert.Equal(string.Empty, i.Issue));
                Assert.All(devices.Skip(1), i => Assert.Equal("LWA", Assert.Single(i.Modules).FirmwareIdentifier));
            }

            // Without address 8 there is no arm
            using (var module = new Module(0, false, (ushort)SmpSwType.LWA, 3, 4, 5, 6, 7))
                Assert.DoesNotContain(SearchModules(module), i => i.Modules.Count > 1);
        }

        [Fact]
        public void NewProtocolModuleOtherThanLwaIsV6rAndNeedsUsb()
        {
            using (var module = new Module(0, false, (ushort)SmpSwType.PTA, 12))
            {
                var device = Assert.Single(SearchModules(module));
                Assert.Equal(ModuleInterfaceProductGroup.V6R, device.Modules[0].ProductGroup);
                Assert.Equal(Localizer.GetString(TargetDeviceStrings.UnsupportedCommunication), device.Issue);
            }
        }

        [Fact]
        public void LegacyReadOfAnUnknownParameterFails()
        {
            using (var module = new Module(0, 12))
            {
                CommunicationPort port;
                Assert.True(CommunicationPort.TryParse("TCP Generic 127.0.0.1:" + module.Port, out port));
                var socket = ProtocolSocket.Create(port);
                socket.Initialize();
                try
                {
                    var found = new ModuleInterface(socket, 12);
                    // 12345678 is 0x00BC614E, sent low byte first.
                    Assert.Equal(new byte[] { 0x4E, 0x61, 0xBC, 0x00 }, found.ReadLegacyParameter(SmpParamList.PARAM_SER_NUM_DEVICE, 4));
                    // MAX_VEL has no legacy number in the stub, so the stub answers with an
                    // unknown-parameter error.
                    Assert.Throws<ErrorInfo>(() => found.ReadLegacyParameter(SmpParamList.PARAM_MAX_VEL, 4));
                    // The stub sends four value bytes whatever size is asked, so asking for two
                    // fails.
                    Assert.Throws<ErrorInfo>(() => found.ReadLegacyParameter(SmpParamList.PARAM_SER_NUM_DEVICE, 2));
                }
                finally { socket.Deinitialize(); }
            }
        }

        static void Write(ModuleInterface module, SmpAdiParamCode code, SmpDataType type, byte[] value)
        {
            module.Socket.Initialize();
            try { module.WriteParameter(new ModuleParameter(new ParameterDescriptor(code, type), null) { Data = value }); }
            finally { module.Socket.Deinitialize(); }
        }

        static float ReadMaxVel(ModuleInterface module)
        {
            module.Socket.Initialize();
            try { return BitConverter.ToSingle(module.GetParameterData(SmpAdiParamCode.MaxVel).Value, 0); }
            finally { module.Socket.Deinitialize(); }
        }

        // The InfoView of the firmware chosen for the update (PTA 1.24), with the module's root password as flashing carries it over
        static InfoView Firmware(Module module)
        {
            // Protocol 4 makes the settings SixSettings, which the cast below needs; 124 is the
            // version 1.24.
            var info = new FlashProgram(FlashProgramTests.TiImage("PTA", 4, 124)).FindInfo();
            ((SixSettings)info.FirmwareParameters).PasswordRoot = module.RootPassword;
            return info;
        }

        [Fact]
        public void BackupAndRestoreBringBackTheModulesValuesAndLeaveOutWhatItDoesNotKnow()
        {
            string file = Path.GetTempFileName();
            // GetTempFileName creates the file; deleting it lets File.Exists tell whether the
            // backup wrote one.
            File.Delete(file);
            using (var module = new Module(0, 12))
            {
                var found = Assert.Single(SearchModules(module)).Modules[0];

                // A module that does not answer fails the backup, no file is written
                var silent = new Page().Run<BackupConfigurationTask>("file", file, "module", new ModuleInterface(found.Socket, 13));
                // The stub answers only at address 12, so the module at address 13 above never
                // replied and its backup had to fail.
                Assert.True(silent.Failed);
                Assert.False(File.Exists(file));

                var backup = new Page().Run<BackupConfigurationTask>("file", file, "module", found);
                Assert.False(backup.Failed, backup.Messages.Last());
                ModuleConfigurationFileHeader header;
                SixSettings flash;
                uint checksum;
                var lines = ModuleConfiguration.ReadData(file, out header, out flash, out checksum);
                // The stub's firmware and hardware versions.
                Assert.Equal(new ushort[] { 123, 110 }, new[] { header.SoftwareVersion, header.HardwareVersion });
                Assert.Equal(SmpSwType.PTA, header.FirmwareType);
                Assert.Equal("DISABLED", lines.Single(i => i[0] == "7D2B")[1]);

                // Changed so that the restore has something to bring back; 100 is the stub's
                // initial MaxVel.
                Write(found, SmpAdiParamCode.MaxVel, SmpDataType.DT_FLOAT, BitConverter.GetBytes(250f));
                var restore = new Page().Run<RestoreConfigurationTask>("file", file, "module", found, "info", Firmware(module));
                Assert.False(restore.Failed, restore.Messages.Last());
                Assert.Equal(100f, ReadMaxVel(found));
            }
            File.Delete(file);
        }

        [Fact]
        public void RestoreRefusesTheFileOfAnotherModuleAndWritesNothing()
        {
            string file = Path.GetTempFileName();
            using (var module = new Module(0, 12))
            {
                var found = Assert.Single(SearchModules(module)).Modules[0];
                Assert.False(new Page().Run<BackupConfigurationTask>("file", file, "module", found).Failed);

                // The new serial number makes the next search find a module other than the one the
                // file was saved from.
                Write(found, SmpAdiParamCode.SerialDevice, SmpDataType.DT_UINT32, BitConverter.GetBytes(87654321u));
                Write(found, SmpAdiParamCode.MaxVel, SmpDataType.DT_FLOAT, BitConverter.GetBytes(250f));
                var other = Assert.Single(SearchModules(module)).Modules[0];
                var restore = new Page().Run<RestoreConfigurationTask>("file", file, "module", other, "info", Firmware(module));
                Assert.True(restore.Failed);
                Assert.Equal("The configuration file belongs to another module.", restore.Messages.Last());
                // The value written before the restore is still there, so the refusal came before
                // any write.
                Assert.Equal(250f, ReadMaxVel(other));
            }
            File.Delete(file);
        }

        static PtaConfiguration ReadConfiguration(ModuleInterface module)
        {
            module.Socket.Initialize();
            try { return ((PtaModule)ProtocolModule.Initialize(module.Address, module.Socket)).Configuration; }
            finally { module.Socket.Deinitialize(); }
        }

        [Fact]
        public void AdjustConfigurationWritesBackOnlyChecksumsThatDoNotFitTheFirmware()
        {
            using (var module = new Module(0, 12))
            {
                var device = Assert.Single(SearchModules(module));
                var found = device.Modules[0];

                // A configuration whose checksums were not computed for the module's firmware
                var configuration = PtaConfiguration.Create(new byte[PtaConfiguration.DATA_LENGTH]);
                // Set so that the test can check the value survives the adjustment.
                configuration.Device.CanBaud = 500;
                found.Socket.Initialize();
                // The stub takes SET_CONFIG only as section 254 followed by exactly 252 bytes, so
                // ToBytes has to give that many; its reply holds three data bytes: 'O', 'K' and
                // the section.
                try { found.ExecuteCommand(SmpCmdCode.SET_CONFIG, Bytes.Combine(new byte[] { 254 }, configuration.ToBytes()), 3); }
                finally { found.Socket.Deinitialize(); }
                // The stub keeps the block as sent, so the checksums that do not fit are read
                // back.
                Assert.False(ReadConfiguration(found).ValidCrc);

                var adjust = new Page().Run<AdjustConfigurationTask>("device", device);
                Assert.Equal("The configuration has been adjusted.", adjust.Messages.Last());
                var written = ReadConfiguration(found);
                Assert.True(written.ValidCrc);
                Assert.Equal(500, written.Device.CanBaud);

                // Now they fit: nothing is written
                Assert.Equal("The configuration needed no change.", new Page().Run<AdjustConfigurationTask>("device", device).Messages.Last());
            }
        }
    }
}
