using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using FirmwareUpdater;
using FirmwareUpdater.Steps;
using ModuleStub;
using Module = ModuleStub.Module;
using Selvinex.Common;
using Selvinex.IO;
using Selvinex.SMP;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// The FirmwareUpdater's module search (SelectModuleTask with ModuleInterface and TargetDevice) against the module stand-in over TCP.
    /// The task's page is a WPF control, which Mono lacks: the task runs without it, given the socket its page would give.
    /// </summary>
    public class FirmwareUpdaterTests
    {
        static List<TargetDevice> SearchModules(Module module)
        {
            CommunicationPort port;
            Assert.True(CommunicationPort.TryParse("TCP Generic 127.0.0.1:" + module.Port, out port));
            var task = (SelectModuleTask)FormatterServices.GetUninitializedObject(typeof(SelectModuleTask));
            typeof(SelectModuleTask).GetField("socket", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(task, ProtocolSocket.Create(port));
            typeof(SelectModuleTask).GetProperty("Devices").SetValue(task, new List<TargetDevice>());
            typeof(SelectModuleTask).GetMethod("ExecuteTask", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, null);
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
                Assert.Equal("PTA1", found.FirmwareIdentifier);
                Assert.Equal(12345678u, found.SerialNumber);
                Assert.Equal(SmpCommModeType.COMM_MODE_AUTO, found.CommunicationMode);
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
                    Assert.Equal(new byte[] { 0x4E, 0x61, 0xBC, 0x00 }, found.ReadLegacyParameter(SmpParamList.PARAM_SER_NUM_DEVICE, 4));
                    Assert.Throws<ErrorInfo>(() => found.ReadLegacyParameter(SmpParamList.PARAM_MAX_VEL, 4));
                    Assert.Throws<ErrorInfo>(() => found.ReadLegacyParameter(SmpParamList.PARAM_SER_NUM_DEVICE, 2));
                }
                finally { socket.Deinitialize(); }
            }
        }
    }
}
