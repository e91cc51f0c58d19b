using System;
using System.Collections.Generic;
using Selvinex.Common;

namespace Selvinex.Flash
{
    /// <summary>
    /// Wraps an info view block inside a byte array without copying it. The version and identifier
    /// properties decode SourceData at SourceOffset on every access.
    /// </summary>
    public class InfoView
    {
        #region Constants

        /// <summary>
        /// Deadend identifier used by Info View Firmware
        /// </summary>
        public const string START_SIGN = "Tom_Carlos_DEFAULT";

        /// <summary>
        /// Fixed length of info view custom settings structure
        /// </summary>
        public const byte DATA_LENGTH = 214;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoView"/> class.
        /// </summary>
        /// <param name="data">Incoming data stream</param>
        /// <param name="offset">Where the info view starts inside this data stream</param>
        public InfoView(byte[] data, int offset, int sector)
        {
            SourceData      = data;
            SourceOffset    = offset;
            SectorIndex     = sector;

            // The board type selects the settings layout. ParseBoardType throws ArgumentException
            // when no board type matches the identifier's code, and board types without a branch
            // here throw ErrorInfo.
            if (InfoView.ParseBoardType(this.FirmwareIdentifier) == InfoViewBoardType.Pta)
            {
                // PTA boards with protocol version 4 or higher use the SixSettings layout;
                // versions up to 3 use PtaSettings.
                if (this.ProtocolVersion > 3)
                    this.FirmwareParameters = new SixSettings(data, offset);
                else
                    this.FirmwareParameters = new PtaSettings(data, offset);
            }
            else if (InfoView.ParseBoardType(this.FirmwareIdentifier) == InfoViewBoardType.Eamv)
            {
                this.FirmwareParameters = new EamvSettings(data, offset);
            }
            else if (InfoView.ParseBoardType(this.FirmwareIdentifier) == InfoViewBoardType.Ddfi)
            {
                this.FirmwareParameters = new DdfiSettings(data, offset);
            }
            else
                throw new ErrorInfo(Localizer.GetString(InfoViewErrorCode.NotSupported, FirmwareIdentifier));
        }

        #endregion

        public byte[] SourceData
        {
            get;
            private set;
        }

        public int SourceOffset
        {
            get;
            private set;
        }

        public int SectorIndex
        {
            get;
            private set;
        }

        public FirmwareSettings FirmwareParameters
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the version number of this firmwares info view structure
        /// </summary>
        /// <value>
        /// The version number of this firmwares info view structure.
        /// </value>
        public UInt16 FirmwareVersion
        {
            // Two bytes at offset 2, decoded in the platform's byte order by BitConverter.
            get { return BitConverter.ToUInt16(SourceData, SourceOffset + 2); }
        }


        public UInt16 ProtocolVersion
        {
            // Two bytes at offset 4; the constructor uses this to choose between the PTA settings
            // layouts.
            get { return BitConverter.ToUInt16(SourceData, SourceOffset + 4); }
        }


        /// <summary>
        /// Gets the (abbreviated) board type and debug state of this firmware
        /// </summary>
        /// <value>
        /// The (abbreviated) board type and debug state of this firmware.
        /// </value>
        public String FirmwareIdentifier
        {
            get
            {
                // The identifier occupies bytes 150..153 with its two 16-bit halves swapped. Bytes
                // 'C','D','A','B' at 150..153 read as "ABCD".
                byte[] chars = new byte[4];
                chars[0] = SourceData[SourceOffset + 152];
                chars[1] = SourceData[SourceOffset + 153];
                chars[2] = SourceData[SourceOffset + 150];
                chars[3] = SourceData[SourceOffset + 151];

                return Strings.FromNullTerminated(chars).Trim();
            }
        }


        /// <summary>
        /// Gets the guessed type of the flash processor needed for this firmware
        /// </summary>
        public FlashProgramTargetProcessor GuessedProcessor
        {
            get
            {
                // Eamv and Ddfi boards map to F28035, and every other board type, PTA included,
                // maps to F281x. An identifier with no matching board type throws here.
                if (InfoView.ParseBoardType(this.FirmwareIdentifier) == InfoViewBoardType.Eamv)
                    return FlashProgramTargetProcessor.F28035;

                else if (InfoView.ParseBoardType(this.FirmwareIdentifier) == InfoViewBoardType.Ddfi)
                    return FlashProgramTargetProcessor.F28035;

                else
                    return FlashProgramTargetProcessor.F281x;
            }
        }


        #region Data initialization

        /// <summary>
        /// Finds (first) start of a valid info view in the supplied data stream
        /// </summary>
        /// <param name="data">Data stream to be checked for an info view</param>
        /// <param name="start">Offset offset in the data stream to begin with search</param>
        /// <param name="amount">Amount of bytes in the data stream to begin with search</param>
        /// <param name="offset">Offset in data stream where an info view was found - or -1 on error</param>
        /// <returns>True if an info view start sign was found in the incoming data stream</returns>
        public static bool FindOffset(byte[] data, int start, int amount, out int offset)
        {
            // The match must be followed by the full settings block. With the 18-character sign
            // and 214 data bytes, at least 232 bytes must remain from the match to the end of the
            // array.
            offset = Bytes.Search(data, System.Text.Encoding.ASCII.GetBytes(START_SIGN), start, amount);

            // start sign + custom data fit inside data
            if (offset >= 0 && (data.Length - offset >= InfoView.START_SIGN.Length + InfoView.DATA_LENGTH))
            {
                // now offset is correct - because it points to start
                offset += InfoView.START_SIGN.Length;

                return true;
            }

            return false;
        }

        #endregion

        #region Firmware export

        /// <summary>
        /// Copies the settings from the specified object.
        /// </summary>
        /// <param name="info">Object to copy the custom settings from</param>
        public void CopySettingsFrom(InfoView info)
        {
            // Settings are copied only between identical structure layouts. A mismatch throws
            // before anything in this instance changes.
            if (info.FirmwareParameters.StructureType != this.FirmwareParameters.StructureType)
                throw new ErrorInfo(Localizer.GetString(InfoViewErrorCode.IncompatibleSettings, info.FirmwareParameters.StructureType, FirmwareParameters.StructureType));

            FirmwareParameters.CopyFrom(info.FirmwareParameters);
        }

        #endregion

        #region Firmware static parser

        /// <summary>
        /// Built lazily on the first lookup and never rebuilt. Concurrent first calls may each
        /// build an identical index, and the last assignment is kept.
        /// </summary>
        private static Dictionary<string, int> InfoViewSoftwareNameIndex;


        public static InfoViewSoftwareCode ParseSoftwareCode(string identifier)
        {
            // Lookup uses the trimmed text and is case-sensitive, so "pta" does not match "PTA".
            string key = (identifier == null) ? null : identifier.Trim();

            if (key == null)
                return InfoViewSoftwareCode.Unknown;

            if (InfoView.InfoViewSoftwareNameIndex == null)
            {
                #region Build index once

                // Keys must stay unique, because Add throws on a duplicate. Several spellings
                // share one code, e.g. "PTA_Debug" and "PtaDebug" both give PtaDebug.
                var index = new Dictionary<string, int>(32);
                index.Add("PTA", 0);
                index.Add("PTA_Debug", 1);
                index.Add("PtaDebug", 2);
                index.Add("PtaObsolete", 3);
                index.Add("ERS", 4);
                index.Add("ErsDebug", 5);
                index.Add("ERS_Debug", 6);
                index.Add("EVG", 7);
                index.Add("EvgDebug", 8);
                index.Add("EVG_Debug", 9);
                index.Add("Wintertechnik", 10);
                index.Add("WintertechnikDebug", 11);
                index.Add("EAMV", 12);
                index.Add("EamvDebug", 13);
                index.Add("EAMV_Debug", 14);
                index.Add("VCU", 15);
                index.Add("VCU_Debug", 16);
                index.Add("PPU", 17);
                index.Add("PPU_Debug", 18);
                index.Add("SRU", 19);
                index.Add("SRU_Debug", 20);
                index.Add("MAG", 21);
                index.Add("MAG_debug", 22);
                index.Add("DDFI", 23);
                index.Add("DDFI_debug", 24);
                index.Add("PTA_CANopen", 25);
                index.Add("PtaCanOpen", 26);
                index.Add("PTA_CANopen_Debug", 27);
                index.Add("PtaCanOpenDebug", 28);
                index.Add("ERB_CANopen", 29);
                index.Add("ErbCanOpenDebug", 30);
                index.Add("LWA_CANopen", 31);
                index.Add("LWA_CANopen_Debug", 32);
                
                InfoView.InfoViewSoftwareNameIndex = index;

                #endregion
            }

            int value;
            // Names missing from the index fall through to Unknown, and so do index values without
            // a case below.
            if (InfoView.InfoViewSoftwareNameIndex.TryGetValue(key, out value))
            {
                switch (value)
                {
                    case 0: return InfoViewSoftwareCode.Pta;
                    case 1: return InfoViewSoftwareCode.PtaDebug;
                    case 2: return InfoViewSoftwareCode.PtaDebug;
                    case 3: return InfoViewSoftwareCode.PtaObsolete;
                    case 4: return InfoViewSoftwareCode.Ers;
                    case 5: return InfoViewSoftwareCode.ErsDebug;
                    case 6: return InfoViewSoftwareCode.ErsDebug;
                    case 7: return InfoViewSoftwareCode.Evg;
                    case 8: return InfoViewSoftwareCode.EvgDebug;
                    case 9: return InfoViewSoftwareCode.EvgDebug;
                    case 10: return InfoViewSoftwareCode.Wintertechnik;
                    case 11: return InfoViewSoftwareCode.WintertechnikDebug;
                    case 12: return InfoViewSoftwareCode.Eamv;
                    case 13: return InfoViewSoftwareCode.EamvDebug;
                    case 14: return InfoViewSoftwareCode.EamvDebug;
                    case 15: return InfoViewSoftwareCode.Vcu;
                    case 16: return InfoViewSoftwareCode.VcuDebug;
                    case 17: return InfoViewSoftwareCode.Ppu;
                    case 18: return InfoViewSoftwareCode.PpuDebug;
                    case 19: return InfoViewSoftwareCode.Sru;
                    case 20: return InfoViewSoftwareCode.SruDebug;
                    case 21: return InfoViewSoftwareCode.Mag;
                    case 22: return InfoViewSoftwareCode.MagDebug;
                    case 23: return InfoViewSoftwareCode.Ddfi;
                    case 24: return InfoViewSoftwareCode.DdfiDebug;
                    case 25: return InfoViewSoftwareCode.PtaCanOpen;
                    case 26: return InfoViewSoftwareCode.PtaCanOpen;
                    case 27: return InfoViewSoftwareCode.PtaCanOpenDebug;
                    case 28: return InfoViewSoftwareCode.PtaCanOpenDebug;
                    case 29: return InfoViewSoftwareCode.ErbCanOpen;
                    case 30: return InfoViewSoftwareCode.ErbCanOpenDebug;
                    case 31: return InfoViewSoftwareCode.LwaCanOpen;
                    case 32: return InfoViewSoftwareCode.LwaCanOpenDebug;
                }
            }

            return InfoViewSoftwareCode.Unknown;
        }


        public static InfoViewFirmwareType ParseFirmwareType(string identifier)
        {
            InfoViewSoftwareCode code = ParseSoftwareCode(identifier);

            // Returns the first enum value whose bits contain every bit of the software code.
            // Enum.GetValues yields values in ascending order, so when several types match, the
            // smallest one is returned.
            foreach (InfoViewFirmwareType entry in Enum.GetValues(typeof(InfoViewFirmwareType)))
            {
                if (((uint)entry & (uint)code) == (uint)code)
                    return entry;
            }

            throw new ArgumentException("Unknown firmware type", "identifier");
        }

        public static InfoViewBoardType ParseBoardType(string identifier)
        {
            InfoViewSoftwareCode code = ParseSoftwareCode(identifier);

            // Uses the same containment test as ParseFirmwareType: the smallest board-type value
            // covering all bits of the code wins, and no match throws.
            foreach (InfoViewBoardType entry in Enum.GetValues(typeof(InfoViewBoardType)))
            {
                if (((uint)entry & (uint)code) == (uint)code)
                    return entry;
            }

            throw new ArgumentException("Unknown board type", "identifier");
        }

        #endregion
    }
}
