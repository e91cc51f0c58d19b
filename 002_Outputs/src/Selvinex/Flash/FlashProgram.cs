/*
 * Parses a flash program for a Digital Signal Controller into sections and works out which flash
 * sectors they touch. The constructor handles two kinds of input. An image carrying the text
 * marker tested first is cut into fixed sectors from the processor table. A COFF file has its
 * section headers filtered, and its processor is inferred from section addresses or string-table
 * names. Both paths end in one overlap test that fills SectorMask, SectorList and SectorCount. The
 * static helpers map a processor and sector index to the tables, and CreateBootloader turns an
 * embedded COFF resource into a sectioned boot image.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Selvinex.Common;

namespace Selvinex.Flash {
    /// <summary>
    /// Class representing a program prepared for flashing a Digital Signal Controller.
    /// </summary>
    public class FlashProgram {
        /// <summary>
        /// Each row holds a sector start and length in the same units as
        /// FlashProgramSection.Address. Row 0 is sector 'A', so letters run downward in address,
        /// and the last row holds the lowest start.
        /// </summary>
        private static readonly uint[,] flashF281X = {
            {0x3F8000, 0x2000}, {0x3F6000, 0x2000}, {0x3F4000, 0x4000}, {0x3F2000, 0x4000}, {0x3F0000, 0x4000},
            {0x3EE000, 0x4000}, {0x3EC000, 0x4000}, {0x3EA000, 0x4000}, {0x3E9000, 0x2000}, {0x3E8000, 0x2000}
        };
        private static readonly uint[,] flashF28035 = {
            {0x3F8000, 0x2000}, {0x3F6000, 0x2000}, {0x3F4000, 0x2000}, {0x3F2000, 0x2000}, {0x3F0000, 0x2000},
            {0x3EE000, 0x2000}, {0x3EC000, 0x2000}, {0x3EA000, 0x2000}
        };

        /// <summary>
        /// Initialize a new instance of 'FlashProgram'
        /// </summary>
        public FlashProgram(byte[] data) {
            // Working on a copy means later changes to the caller's array cannot alter Data or the
            // sections built on it.
            Data = (byte[])data.Clone();
            var list = new List<FlashProgramSection>();

            // Determine the file type
            if (Bytes.Identical(Data, Encoding.ASCII.GetBytes("Texas Instruments"), 17)) {
                Processor = FlashProgramTargetProcessor.F281x;
                // Sectors are added from the highest index down, so the lowest address sits at
                // offset 0 and each offset is the running Length. Each length is double the table
                // value. For F281x the table sums to 0x20000, giving a 0x40000-byte image.
                for (int i = GetSectorCount(Processor) - 1; i >= 0; i--) {
                    list.Add(new FlashProgramSection(GetSectorChar(i).ToString(), GetSectorAddress(Processor, i), Length, (int)GetSectorLength(Processor, i) * 2));
                    Length += list[list.Count - 1].Length;
                }
                Sections = list.ToArray();
                // Two 16-bit words are read 20 and 18 bytes before the end of the image. The first
                // goes into the upper half, and the combined value is halved.
                EntryPoint = (uint)(System.BitConverter.ToUInt16(Data, Length - 20) << 16 | System.BitConverter.ToUInt16(Data, Length - 18)) / 2;
            } else  if (System.BitConverter.ToUInt16(Data, 0) != 0xC2) {
                // The header checks run in this order, and the first one that fails throws its own
                // localized error.
                throw new ErrorInfo(Localizer.GetString(FlashProgramErrorCode.WrongCoffVersion));
            } else if (System.BitConverter.ToUInt16(Data, 2) == 0) {
                throw new ErrorInfo(Localizer.GetString(FlashProgramErrorCode.NoSectionHeaders));
            } else if (System.BitConverter.ToUInt16(Data, 16) != 0x1c) {
                throw new ErrorInfo(Localizer.GetString(FlashProgramErrorCode.NoEntryPoint));
            } else if (System.BitConverter.ToUInt16(Data, 20) != 0x9d) {
                throw new ErrorInfo(Localizer.GetString(FlashProgramErrorCode.WrongTargetProcessor));
            } else {
                #region COFF handling
                // The string table starts right after the symbol table, at its file offset plus
                // the entry count times 0x12 bytes.
                int stringTable = System.BitConverter.ToInt32(Data, 0x8) + System.BitConverter.ToInt32(Data, 0xC) * 0x12;
                // Section headers are 0x30 bytes each, starting at 0x32. Each header holds the
                // short name at 0x32, the address at 0x3E, the size at 0x42, the data file offset
                // at 0x46 and the flag word at 0x5A.
                for (ushort i = 0; i < System.BitConverter.ToUInt16(Data, 2); i++) {
                    int length = System.BitConverter.ToInt32(Data, (i * 0x30) + 0x42) * 2;
                    int physicalAddress = System.BitConverter.ToInt32(Data, (i * 0x30) + 0x46);

                    if (length > 0) {
                        // A section is kept only if it has a positive file offset and none of the
                        // flag bits 0x13 set. Because of the offset rule, every kept COFF section
                        // has an Offset above zero, which CoffFormat relies on.
                        if (physicalAddress > 0 && (System.BitConverter.ToUInt32(Data, (i * 0x30) + 0x5a) & 0x13) == 0) {
                            uint address = System.BitConverter.ToUInt32(Data, (i * 0x30) + 0x3E);
                            string name = Strings.FromNullTerminated(Data, (i * 0x30) + 0x32, 8);
                            // An empty short name means the name lives in the string table, at the
                            // offset stored at header byte 0x36.
                            if (name == string.Empty) {
                                // Section has a long name
                                name = Strings.FromNullTerminated(Data, stringTable + System.BitConverter.ToInt32(Data, (i * 0x30) + 0x36), 0xFF);
                            }
                            list.Add(new FlashProgramSection(name, address, physicalAddress, length));
                            Length += length;
                        }
                    }
                }

                // Rejecting the file here keeps Sections from staying null.
                if (list.Count > 0) {
                    Sections = list.ToArray();
                } else {
                    throw new ErrorInfo(Localizer.GetString(FlashProgramErrorCode.NoFlashableData));
                }
                EntryPoint = System.BitConverter.ToUInt32(Data, 0x26);
                Processor = FlashProgramTargetProcessor.Unknown;
                #endregion

                #region Processor detection: first test the flash area
                foreach (FlashProgramSection section in Sections) {
                    // A section starting between the lowest F281x sector start (0x3E8000) and just
                    // below the lowest F28035 sector start (0x3EA000) fits only F281x flash.
                    if ((section.Address >= flashF281X[flashF281X.GetLength(0) - 1, 0] && section.Address < flashF28035[flashF28035.GetLength(0) - 1, 0])) {
                        Processor = FlashProgramTargetProcessor.F281x;
                        break;
                    }
                }
                #endregion
                #region Processor detection: then test the string table
                if (Processor == FlashProgramTargetProcessor.Unknown) {
                    string name = string.Empty;
                    // The table opens with a 4-byte size that counts itself, so the loop walks
                    // size minus 4 bytes. It tests each zero-terminated name when its terminator
                    // is reached, checking F28035 before F2810.
                    for (int i = 0; i < System.BitConverter.ToInt32(Data, stringTable) - 4; i++) {
                        if (Data[i + stringTable + 4] == 0) {
                            if (name.Contains("F28035")) {
                                Processor = FlashProgramTargetProcessor.F28035;
                                break;
                            }else if (name.Contains("F2810")) {
                                Processor = FlashProgramTargetProcessor.F281x;
                                break;
                            }
                            name = string.Empty;
                        } else {
                            name += (char)Data[i + stringTable + 4];
                        }
                    }
                }
                #endregion
                // Without a known processor the sector helpers would throw
                // NotImplementedException, so the constructor stops here with its own error.
                if (Processor == FlashProgramTargetProcessor.Unknown) {
                    throw new ErrorInfo(Localizer.GetString(FlashProgramErrorCode.UnknownTargetProcessor));
                }
            }

            // Now that we have the processor type, we can decide which sectors are affected
            for (int i = 0; i < GetSectorCount(Processor); i++) {
                bool match = false;
                // A section covers Length / 2 address units, and it overlaps the sector [address,
                // address + length) if it starts inside, ends inside or spans it. For example,
                // F281x sector B runs from 0x3F6000 to 0x3F8000. A section at 0x3F7F00 with 0x400
                // bytes ends at 0x3F8100, so it marks both B and A.
                foreach (FlashProgramSection section in Sections) {
                    uint address = GetSectorAddress(Processor, i);
                    uint length = GetSectorLength(Processor, i);
                    // Overlap discovery
                    if ((section.Address >= address && section.Address < (address + length)) ||
                        ((section.Address + (section.Length / 2)) > address &&
                         (section.Address + (section.Length / 2)) <= (address + length)) ||
                        ((section.Address < address) && (section.Address + (section.Length / 2)) >
                         (address + length))) {
                        match = true;
                        break;
                    }
                }
                if (match) {
                    // Bit i and the letter 'A' + i mark sector i, in ascending order. Sectors 0
                    // and 1 give mask 0x3 and the list "AB".
                    SectorMask |= ((uint)1 << i);
                    SectorList += GetSectorChar(i);
                    SectorCount++;
                }
            }
        }

        /// <summary>
        /// Initialize a new instance of 'FlashProgram' from a stream (eg a resource)
        /// </summary>
        public FlashProgram(Stream stream)
            : this(new BinaryReader(stream).ReadBytes((int)stream.Length)) {
        }

        /// <summary>
        /// Gets the flashable data.
        /// </summary>
        public byte[] Data { get; private set; }
        /// <summary>
        /// Gets or sets the target processor for the flash program.
        /// </summary>
        public FlashProgramTargetProcessor Processor { get; private set; }
        /// <summary>
        /// Gets the sections of the flash program that have to be flashed.
        /// </summary>
        public FlashProgramSection[] Sections { get; private set; }
        /// <summary>
        /// Gets the overall length of the flashable data.
        /// </summary>
        public int Length { get; private set; }
        /// <summary>
        /// Gets the entry point of the flash program in memory.
        /// </summary>
        public uint EntryPoint { get; private set; }
        /// <summary>
        /// Gets a bit mask of the sectors affected by the programming.
        /// </summary>
        public uint SectorMask { get; private set; }
        /// <summary>
        /// Gets a list of sectors affected by the programming (eg "AB" for bootload mode programming).
        /// </summary>
        public string SectorList { get; private set; }
        /// <summary>
        /// Gets the number of sectors affected by the programming.
        /// </summary>
        public int SectorCount { get; private set; }
        /// <summary>
        /// Gets a value indicating whether the flash program is in COFF format.
        /// </summary>
        public bool CoffFormat { get { return (Sections[0].Offset != 0); } }

        /// <summary>
        /// Finds a view in the current flash program.
        /// </summary>
        public InfoView FindInfo() {
            // A hit's address is the section address plus the hit's distance from the section's
            // file offset. The first sector whose bounds, as compared here, hold all DATA_LENGTH
            // bytes supplies the view's sector index.
            foreach (FlashProgramSection section in Sections) {
                int offset;
                if (InfoView.FindOffset(Data, section.Offset, section.Length, out offset)) {
                    for (int i = 0; i < GetSectorCount(Processor); i++) {
                        uint sectorAddress = GetSectorAddress(Processor, i);
                        uint sectorLength = GetSectorLength(Processor, i);
                        if ((section.Address + offset - section.Offset >= sectorAddress) && (section.Address + offset - section.Offset + InfoView.DATA_LENGTH <= sectorAddress + (sectorLength * 2))) {
                            return new InfoView(Data, offset, i);
                        }
                    }
                }
            }
            return null;
        }

        public static byte[] CreateBootloader(FlashProgramTargetProcessor processor) {
            var type = typeof(FlashProgram);
            // The resource name uses the processor name in upper case, so F281X and F281x load the
            // same file. The file then passes through the full constructor and its checks.
            var flash = new FlashProgram(Utils.FindResource(type.Assembly, type.FullName.Replace(type.Name, string.Format("Selvinex.Flash.Bootloader.{0}.coff", processor.ToString().ToUpper()))));

            // The size is the section data, plus 6 header bytes per section, plus 24. The 24 cover
            // a 2-byte key, 16 skipped bytes, a 4-byte entry point and 2 trailing bytes left zero.
            byte[] data = new byte[flash.Length + flash.Sections.Length * 6 + 24];
            BinaryWriter writer = new BinaryWriter(new MemoryStream(data, true));
            writer.Write((ushort)0x8AA);
            writer.Seek(16, SeekOrigin.Current);
            // Swapping the 16-bit halves writes the upper word first: 0x3F8000 becomes 0x8000003F,
            // stored as bytes 3F 00 00 80.
            writer.Write(flash.EntryPoint >> 16 | flash.EntryPoint << 16);
            foreach (FlashProgramSection section in flash.Sections) {
                // Each block is a count in 16-bit units, then the half-swapped address, then the
                // section bytes.
                writer.Write((ushort)(section.Length / 2));
                writer.Write(section.Address >> 16 | section.Address << 16);
                writer.Write(Bytes.Extract(flash.Data, section.Offset, section.Length));
            }
            return data;
        }

        /// <summary>
        /// Any processor other than these, including Unknown, throws NotImplementedException.
        /// </summary>
        public static uint GetOtpAddress(FlashProgramTargetProcessor processor) {
            switch (processor) {
                case FlashProgramTargetProcessor.F281X:
                case FlashProgramTargetProcessor.F281x:
                    return 0x3D7800;
                case FlashProgramTargetProcessor.F28035:
                    return 0x3D7800;
                default:
                    throw new System.NotImplementedException();
            }
        }

        #region Processor dependent definitions
        /// <summary>
        /// An index past the table's rows throws IndexOutOfRangeException from the array.
        /// </summary>
        public static uint GetSectorAddress(FlashProgramTargetProcessor processor, int sector) {
            switch (processor) {
                case FlashProgramTargetProcessor.F281X:
                case FlashProgramTargetProcessor.F281x:
                    return flashF281X[sector, 0];
                case FlashProgramTargetProcessor.F28035:
                    return flashF28035[sector, 0];
                default:
                    throw new System.NotImplementedException();
            }
        }

        public static uint GetSectorLength(FlashProgramTargetProcessor processor, int sector) {
            switch (processor) {
                case FlashProgramTargetProcessor.F281X:
                case FlashProgramTargetProcessor.F281x:
                    return flashF281X[sector, 1];
                case FlashProgramTargetProcessor.F28035:
                    return flashF28035[sector, 1];
                default:
                    throw new System.NotImplementedException();
            }
        }

        public static int GetSectorCount(FlashProgramTargetProcessor processor) {
            switch (processor) {
                case FlashProgramTargetProcessor.F281X:
                case FlashProgramTargetProcessor.F281x:
                    return flashF281X.GetLength(0);
                case FlashProgramTargetProcessor.F28035:
                    return flashF28035.GetLength(0);
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// The total is in table units: 0x20000 for F281x and 0x10000 for F28035.
        /// </summary>
        public static uint GetFlashSize(FlashProgramTargetProcessor processor) {
            uint length = 0;
            for (int i = 0; i < GetSectorCount(processor); i++) {
                length += GetSectorLength(processor, i);
            }
            return length;
        }

        /// <summary>
        /// Sector 0 maps to 'A' and sector 9 to 'J'.
        /// </summary>
        public static char GetSectorChar(int sector) {
            return (char)('A' + sector);
        }
        #endregion
    }

    /// <summary>
    /// Class representing a section of data to be programmed into flash memory.
    /// </summary>
    public partial class FlashProgramSection {
        /// <summary>
        /// Initialize a new instance of 'FlashProgramSection'
        /// </summary>
        public FlashProgramSection(string name, uint address, int offset, int length) {
            Name = name;
            Address = address;
            // Offset and Length are byte values within the program's Data, while Address uses the
            // sector table's units.
            Offset = offset;
            Length = length;
        }

        /// <summary>
        /// Gets the name of the section.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the address of the section.
        /// </summary>
        public uint Address { get; private set; }
        /// <summary>
        /// Gets the offset of the section.
        /// </summary>
        public int Offset { get; private set; }
        /// <summary>
        /// Gets the length of the section.
        /// </summary>
        public int Length { get; private set; }
    }
}
