/*
 * Describes one entry in the module selection list: a display Name, a multi-paragraph Description,
 * an Issue text that is empty when the entry may be chosen, and the modules behind it.
 * CreateSingle wraps one scanned module. FindLWA checks whether addresses 3 to 8 all hold valid
 * LWA modules with the same firmware version and identifier. If they do, CreateLWA builds one
 * target holding all six. The constructor is private, so instances come only from these factory
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Selvinex.SMP;
using Selvinex.Common;

namespace FirmwareUpdater
{
    class TargetDevice
    {
        public String Name
        {
            get;
            private set;
        }

        public String Description
        {
            get;
            private set;
        }

        public String Issue
        {
            get;
            private set;
        }

        public List<ModuleInterface> Modules
        {
            get;
            private set;
        }

        private TargetDevice()
        {
            this.Modules = new List<ModuleInterface>();
        }

        /// <summary>
        /// The list shows an entry by this text.
        /// </summary>
        public override String ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Erzeugt ein Target aus einem Einzelgerät.
        /// </summary>
        public static TargetDevice CreateSingle(ModuleInterface module)
        {
            // Example: a valid module at address 7 named ABC with serial 1234 gives "ID 007: ABC
            // #1234". An invalid module gives only "ID 007".
            TargetDevice target = new TargetDevice();

            // NOTE: Wenn das Modul nicht zugeordnet werden kann,
            // wird nur die Adresse angegeben, da kein Typname dazu vorhanden ist.
            target.Name = module.IsValid ?
                          String.Format("ID {0:D3}: {1} #{2}", module.Address, module.ModulName, module.SerialNumber) :
                          String.Format("ID {0:D3}", module.Address);

            List<string> info = new List<string>();

            info.Add(Localizer.GetString(TargetDeviceStrings.ModuleInfo1, module.Address));
            info.Add(Localizer.GetString(TargetDeviceStrings.ModuleInfo2, String.IsNullOrWhiteSpace(module.ModulName) ? "?" : module.ModulName));
            // Values the scan could not read appear as "?" in the description.
            info.Add(Localizer.GetString(TargetDeviceStrings.ModuleInfo3, module.SerialNumber == null ? "?" : module.SerialNumber.ToString()));
            info.Add(Localizer.GetString(TargetDeviceStrings.ModuleInfo4, module.FirmwareVersion == null ? "?" : Smp.FormatVersion(module.FirmwareVersion.Value), String.IsNullOrWhiteSpace(module.FirmwareIdentifier) ? "?" : module.FirmwareIdentifier));

            // The four info lines are separated by blank lines.
            target.Description = String.Join("\n\n", info);

            // The communication check comes first. A V6R module on a non-USB port therefore gets
            // the unsupported-communication issue even if its information is also incomplete.
            if (module.ProductGroup == ModuleInterfaceProductGroup.V6R && module.Socket.Port.Type != Selvinex.IO.CommunicationPortInterfaceType.USB)
            {
                target.Issue = Localizer.GetString(TargetDeviceStrings.UnsupportedCommunication);
            }
            else if (!module.IsValid)
            {
                target.Issue = Localizer.GetString(TargetDeviceStrings.InformationIncomplete);
            }
            else
            {
                // An empty Issue is what SelectModule tests to allow the entry.
                target.Issue = String.Empty;
            }

            target.Modules.Add(module);

            return target;
        }

        /// <summary>
        /// Erzeugt ein Target für den LWA.
        /// </summary>
        static TargetDevice CreateLWA(ModuleInterface[] modules)
        {
            TargetDevice target = new TargetDevice();
            target.Name = "LWA-5 Arm";
            // The description shows only the firmware of the first module. FindLWA has already
            // made sure all six share the same version and identifier.
            target.Description = Localizer.GetString(TargetDeviceStrings.ModuleInfo4, Smp.FormatVersion(modules[0].FirmwareVersion.Value), modules[0].FirmwareIdentifier);
            target.Issue = String.Empty;
            target.Modules.AddRange(modules);
            return target;
        }

        /// <summary>
        /// Schaut in der Liste nach den zum LWA gehörenden Adressen.
        /// Es müssen alle Adressen 3 bis 8 mit derselben Firmware vorhanden sein.
        /// </summary>
        public static bool FindLWA(ModuleInterface[] list, out TargetDevice lwa)
        {
            List<ModuleInterface> modules = new List<ModuleInterface>();

            ModuleInterface module;

            // The fixed order 3 to 8 makes the module at address 3 the first one, and the
            // reference the others are compared against.
            foreach (byte address in new byte[] { 3, 4, 5, 6, 7, 8 })
            {
                // If several modules match one address, Array.Find takes the first.
                module = Array.Find(list, i => i.ProductGroup == ModuleInterfaceProductGroup.LWA && i.Address == address);

                if (module != null && module.IsValid)
                {
                    // Any mismatch with the address-3 module rejects the group. For example,
                    // versions equal at addresses 3 to 7 but different at 8 give false.
                    if (modules.Count > 0 && (module.FirmwareVersion.Value != modules[0].FirmwareVersion.Value || module.FirmwareIdentifier != modules[0].FirmwareIdentifier))
                    {
                        // NOTE: Wenn die Firmwares zwischen den
                        // Gruppengliedern sich unterscheiden, dann
                        // wird kein LWA erkannt.
                        lwa = null;
                        return false;
                    }
                    modules.Add(module);
                }
                else
                {
                    // A missing or invalid LWA module at any of the six addresses also rejects the
                    // group.
                    lwa = null;
                    return false;
                }
            }

            lwa = CreateLWA(modules.ToArray());
            return true;
        }
    }
}
