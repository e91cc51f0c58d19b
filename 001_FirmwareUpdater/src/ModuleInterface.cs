using System;
using System.Linq;
using System.Reflection;
using System.Threading;

using Selvinex.Common;
using Selvinex.SMP;

namespace FirmwareUpdater
{
    /// <summary>
    /// Verbindung zu einem Modul mit den Angaben, die der Assistent über das Modul sammelt.
    /// </summary>
    class ModuleInterface : ModuleConnection
    {
        public ModuleInterfaceProductGroup ProductGroup { get; set; }

        public String ModulName { get; set; }

        public UInt16? FirmwareVersion { get; set; }

        public String FirmwareIdentifier { get; set; }

        public UInt32? SerialNumber { get; set; }

        public SmpCommModeType? CommunicationMode { get; set; }

        /// <summary>
        /// Alle Angaben zum Modul liegen vor.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // ProductGroup Unknown counts as missing, just like a null for the other five
                // values.
                return this.ProductGroup != ModuleInterfaceProductGroup.Unknown && this.ModulName != null && this.FirmwareVersion != null &&
                       this.FirmwareIdentifier != null && this.SerialNumber != null && this.CommunicationMode != null;
            }
        }

        public ModuleInterface(ProtocolSocket socket, byte address) : base(socket, address)
        {
        }

        /// <summary>
        /// Liest einen Parameter über das alte Protokoll (GET_CONFIG mit dem Parametercode, Antwort: Code und Wert).
        /// </summary>
        public byte[] ReadLegacyParameter(SmpParamList code, int length)
        {
            // The request carries only the one-byte code. The answer echoes that code and then
            // sends the value, so the data must hold length + 1 bytes. For example, a 4-byte value
            // comes back as 5 bytes.
            ResponseMessage response = QueryCommand(SmpCmdCode.GET_CONFIG, new byte[] { (byte)code });
            if (response is ErrorNotification)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.ReadWithError, Address, code, (response as ErrorNotification).Error));
            if (response.Data.Length != length + 1)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.ReadNotProtocolCompliant, Address, code));
            // A different echoed code means the answer belongs to another parameter, so it is
            // rejected rather than returned.
            if (response.Data[0] != (byte)code)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.ResponseWithAnother, Address, code, (SmpParamList)response.Data[0]));
            return Bytes.Extract(response.Data, 1, length);
        }

        /// <summary>
        /// Liest einen Parameter über das neue Protokoll (GET_CONFIG_EXT); einen Parameter, den das Modul nicht kennt, auf Wunsch als null.
        /// </summary>
        public ParameterData GetParameterData(SmpAdiParamCode code, bool unknownAsNull = false)
        {
            // The code goes out as two bytes in the host's byte order, as produced by
            // BitConverter.
            ResponseMessage response = QueryCommand(SmpCmdCode.GET_CONFIG_EXT, BitConverter.GetBytes((ushort)code));
            // Only INFO_UNKNOWN_PARAMETER with unknownAsNull set gives null. Every other error, or
            // that error without the flag, throws.
            if (unknownAsNull && response is ErrorNotification && (response as ErrorNotification).Error == SmpErrorCode.INFO_UNKNOWN_PARAMETER)
                return null;
            if (response is ErrorNotification)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.ReadWithError, Address, code, (response as ErrorNotification).Error));
            if (!(response is ParameterData))
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.ReadNotProtocolCompliant, Address, code));
            if ((response as ParameterData).Code != code)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.ResponseWithAnother, Address, code, (response as ParameterData).Code));
            return response as ParameterData;
        }

        /// <summary>
        /// Liest den Wert eines Konfigurationsparameters vom Modul; einen Parameter, den das Modul nicht kennt, lässt es ohne Wert.
        /// </summary>
        public void ReadParameter(ModuleParameter parameter)
        {
            // An unknown parameter yields null here, so parameter.Data keeps its previous value.
            ParameterData data = GetParameterData(parameter.Descriptor.Code, true);
            if (data == null)
                return;
            // NOTE: Manche Parameter sind Aufzählungen, intern als vorzeichenlose 16-Bit-Zahlen dargestellt.
            if (data.Type != parameter.ContextualDataType && (data.Type != SmpDataType.DT_ENUM || parameter.ContextualDataType != SmpDataType.DT_UINT16))
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.WrongDataType, Address, parameter.Descriptor.Code, data.Type));
            parameter.Data = data.Value;
        }

        /// <summary>
        /// Schreibt den Wert eines Konfigurationsparameters in das Modul (SET_CONFIG_EXT, Antwort mit dem Code ab Byte 2).
        /// </summary>
        public void WriteParameter(ModuleParameter parameter)
        {
            int size;
            // The request is the 2-byte code, the 1-byte type and then the value. A type without a
            // constant size puts a one-byte length before the value. For example, a 3-byte string
            // gives 2 + 1 + 1 + 3 = 7 bytes.
            byte[] request = Bytes.Combine(BitConverter.GetBytes((ushort)parameter.Descriptor.Code), new byte[] { (byte)parameter.Descriptor.Type });
            request = ParameterData.HasConstantValueSize(parameter.Descriptor.Type, out size) ?
                      Bytes.Combine(request, parameter.Data) : Bytes.Combine(request, new byte[] { (byte)parameter.Data.Length }, parameter.Data);

            ResponseMessage response = QueryCommand(SmpCmdCode.SET_CONFIG_EXT, request);
            if (response is ErrorNotification)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.WriteWithError, Address, parameter.Descriptor.Code, (response as ErrorNotification).Error));
            // The answer must be exactly 4 bytes, with the echoed parameter code in bytes 2 and 3.
            if (response.Data.Length != 4)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.WriteNotProtocolCompliant, Address, parameter.Descriptor.Code));
            if ((SmpAdiParamCode)BitConverter.ToUInt16(response.Data, 2) != parameter.Descriptor.Code)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.ResponseWithAnother, Address, parameter.Descriptor.Code, (SmpAdiParamCode)BitConverter.ToUInt16(response.Data, 2)));
        }

        /// <summary>
        /// Lädt die Parameterspezifikation für eine Firmwareversion (wie SolvoBex: *_s.cfg für 1.00 bis 2.99).
        /// </summary>
        public ConfigurationSpecification LoadSpecification(ushort version)
        {
            // Versions 100 to 299 (shown as 1.00 to 2.99) take the *_s.cfg resource and all others
            // *.cfg. The pattern must match exactly one resource, and zero or several matches
            // throw.
            var resources = Assembly.GetExecutingAssembly().FindResources(Utils.IsInRange(version, 100, 299) ? "*_s.cfg" : "*.cfg");
            if (resources.Length != 1)
                throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.NoSuitableSpecification, Address, Smp.FormatVersion(version)));
            return new ConfigurationSpecification(resources.Single());
        }

        /// <summary>
        /// Startet das Modul neu und wartet, bis es wieder antwortet.
        /// </summary>
        public void Reboot(int duration)
        {
            // A failing reboot command is wrapped so the caller sees the module address in the
            // message.
            try { ExecuteCommand(SmpCmdCode.CMD_REBOOT); }
            catch (Exception e) { throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.RebootFailed, Address), e); }

            // There is a fixed one-second pause after the reboot command before GET_STATE is
            // polled with the caller's duration.
            Thread.Sleep(1000);
            try { PingCommand(duration, SmpCmdCode.GET_STATE); }
            catch (Exception e) { throw new ErrorInfo(Localizer.GetString(ModuleInterfaceStrings.NoCommunicationAfterReboot, Address), e); }
        }
    }

    /// <summary>
    /// Unknown is 0, the default value, so a ModuleInterface whose group was never set is never
    /// IsValid.
    /// </summary>
    public enum ModuleInterfaceProductGroup
    {
        Unknown = 0,
        PTA = 1,
        V6R = 2,
        LWA = 3
    }
}
