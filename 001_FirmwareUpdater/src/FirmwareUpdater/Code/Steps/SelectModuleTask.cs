/*
 * Background scan that builds one TargetDevice per address found on the selected port. It
 * initializes a ProtocolSocket on the port and queries each address returned by Search. Each
 * module gets GET_STATE, CMD_FAST_STOP and then GET_CONFIG. A ModuleInfo reply means the legacy
 * protocol, whose data is read through legacy parameters; any other reply is read through typed
 * parameters. An error while querying one module is swallowed, so that module is still listed with
 * whatever fields were filled. Afterwards, a valid LWA group at addresses 3 to 8 is added as an
 * extra entry at the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using Selvinex.IO;
using Selvinex.Common;
using Selvinex.SMP;

namespace FirmwareUpdater.Steps
{
    class SelectModuleTask : WizardPageTask
    {
        #region Members

        ProtocolSocket socket;

        #endregion

        #region Properties

        /// <summary>
        /// SelectModule reads this list after the task finishes or fails. Because it is filled
        /// incrementally, it may be partial after a failure.
        /// </summary>
        public List<TargetDevice> Devices
        {
            get;
            private set;
        }

        #endregion

        public SelectModuleTask(WizardPage page) : base(page)
        {
            socket = ProtocolSocket.Create(page.FindPage<SelectPort>().Port);
            Devices = new List<TargetDevice>();
        }

        /// <summary>
        /// Enthält die eigentliche Arbeit, die in einem Hintergrund-Thread
        /// durchzuühren ist.
        /// </summary>
        protected override void ExecuteTask()
        {
            try
            {
                socket.Initialize();

                foreach (byte address in socket.Search())
                {
                    ModuleInterface module = new ModuleInterface(socket, address);

                    try
                    {
                        module.QueryCommand(SmpCmdCode.GET_STATE);
                        module.QueryCommand(SmpCmdCode.CMD_FAST_STOP);

                        ResponseMessage reply = module.QueryCommand(SmpCmdCode.GET_CONFIG);

                        /*
                         *  Legacy protocol.
                         */
                        if (reply is ModuleInfo)
                        {
                            module.ProductGroup = ModuleInterfaceProductGroup.PTA;
                            module.ModulName = (reply as ModuleInfo).TypeName;
                            module.FirmwareVersion = (reply as ModuleInfo).FirmwareVersion;
                            module.FirmwareIdentifier = (reply as ModuleInfo).FirmwareIdentifier;
                            // Takes the first 4 bytes of the parameter as a UInt32 in machine byte
                            // order.
                            module.SerialNumber = BitConverter.ToUInt32(module.ReadLegacyParameter(SmpParamList.PARAM_SER_NUM_DEVICE, 4), 0);
                            // Only the first byte of the one-byte parameter is used as the
                            // communication mode.
                            module.CommunicationMode = (SmpCommModeType)module.ReadLegacyParameter(SmpParamList.PARAM_COMMINTERFACE_MAIN, 1)[0];
                        }
                        else
                        {
                            // The 16-bit value is cut to its low byte before the cast. For
                            // example, 0x0102 yields 0x02.
                            SmpSwType ident = (SmpSwType)(Byte)BitConverter.ToUInt16(module.GetParameterData(SmpAdiParamCode.SwType).Value, 0);
                            // LWA and LWA_DEBUG both count as LWA; any other software type is
                            // treated as V6R.
                            module.ProductGroup = (ident == SmpSwType.LWA || ident == SmpSwType.LWA_DEBUG) ?
                                                  ModuleInterfaceProductGroup.LWA : ModuleInterfaceProductGroup.V6R;

                            module.FirmwareIdentifier = ident.ToString();
                            ParameterData parameter = module.GetParameterData(SmpAdiParamCode.ModuleType);
                            // A parameter that is not a string gives one '?' per byte. For
                            // example, a 4-byte value gives "????".
                            module.ModulName = parameter.Type == SmpDataType.DT_STRING ?
                                               Encoding.ASCII.GetString(parameter.Value).Trim() :
                                               new String('?', parameter.Value.Length);

                            module.SerialNumber = BitConverter.ToUInt32(module.GetParameterData(SmpAdiParamCode.SerialDevice).Value, 0);
                            module.FirmwareVersion = BitConverter.ToUInt16(module.GetParameterData(SmpAdiParamCode.SwVersionMain).Value, 0);
                            module.CommunicationMode = (SmpCommModeType)BitConverter.ToUInt16(module.GetParameterData(SmpAdiParamCode.Communication).Value, 0);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    finally
                    {
                        // Runs even after a failed query, so every searched address appears in the
                        // list. CreateSingle uses IsValid to decide the name and the Issue.
                        Devices.Add(TargetDevice.CreateSingle(module));
                    }
                }

                List<ModuleInterface> modules = new List<ModuleInterface>();
                // Each single target holds exactly one module, so Modules[0] recovers the scanned
                // module.
                Devices.ForEach(i => { modules.Add(i.Modules[0]); });
                // The combined LWA target is inserted before the single entries. The single
                // entries for addresses 3 to 8 stay in the list as well.
                TargetDevice lwa;

                // NOTE: Wenn ein LWA nachgewiesen werden kann,
                // wird sie der Liste vorangestellt.
                if (TargetDevice.FindLWA(modules.ToArray(), out lwa)) { Devices.Insert(0, lwa); }
            }

            catch (Exception e) { throw e; }
            finally { if (socket.Port.Active) { socket.Deinitialize(); } }
        }
    }
}
