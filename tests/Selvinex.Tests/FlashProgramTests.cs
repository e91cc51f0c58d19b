using System;
using System.Text;
using Selvinex.Common;
using Selvinex.Flash;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// Firmware images as FlashProgram reads them (TI flash image and COFF file), the info block InfoView finds in them,
    /// and the firmware identifiers InfoView parses.
    /// </summary>
    public class FlashProgramTests
    {
        /// <summary>
        /// The start sign is written at 0x2000, so INFO is 0x2012.
        /// </summary>
        const int TI_LENGTH = 0x40000, INFO = 0x2000 + 18; // info view data right after its start sign

        // A flash image of all F281x sectors (starting "Texas Instruments"), an info block and an appended ARM firmware.
        internal static byte[] TiImage(string identifier, ushort protocol, ushort version = 212)
        {
            // The 100 bytes past TI_LENGTH stand for the appended ARM firmware; the program's
            // length leaves them out.
            var data = new byte[TI_LENGTH + 100];
            Encoding.ASCII.GetBytes("Texas Instruments").CopyTo(data, 0);
            Encoding.ASCII.GetBytes(InfoView.START_SIGN).CopyTo(data, INFO - 18);
            BitConverter.GetBytes(version).CopyTo(data, INFO + 2);
            BitConverter.GetBytes(protocol).CopyTo(data, INFO + 4);
            Encoding.ASCII.GetBytes("SVX 40").CopyTo(data, INFO + 26);
            BitConverter.GetBytes(306010u).CopyTo(data, INFO + 34);
            Encoding.ASCII.GetBytes("profi").CopyTo(data, INFO + 66);
            // The identifier is stored word-swapped
            var id = Encoding.ASCII.GetBytes(identifier.PadRight(4, '\0'));
            // For example, "PTA" is padded to "PTA\0": 'A' and '\0' go to 150 and 151, 'P' and 'T'
            // to 152 and 153.
            data[INFO + 152] = id[0]; data[INFO + 153] = id[1]; data[INFO + 150] = id[2]; data[INFO + 151] = id[3];
            return data;
        }

        [Fact]
        public void TiImageCoversAllSectorsAndItsInfoBlockGivesVersionAndSettings()
        {
            var program = new FlashProgram(TiImage("PTA", 4));

            Assert.Equal(FlashProgramTargetProcessor.F281x, program.Processor);
            // Ten sectors, A to J, one mask bit each: 0x3FF.
            Assert.Equal(10, program.Sections.Length);
            Assert.Equal(TI_LENGTH, program.Length);
            Assert.Equal(100, program.Data.Length - program.Length);
            Assert.Equal("ABCDEFGHIJ", program.SectorList);
            Assert.Equal(0x3FFu, program.SectorMask);
            Assert.False(program.CoffFormat);

            var info = program.FindInfo();
            Assert.Equal(212, info.FirmwareVersion);
            Assert.Equal(4, info.ProtocolVersion);
            Assert.Equal("PTA", info.FirmwareIdentifier);
            var settings = Assert.IsType<SixSettings>(info.FirmwareParameters);
            Assert.Equal("SVX 40", settings.ModuleName);
            Assert.Equal(306010u, settings.OrderNumber);
            Assert.Equal("profi", settings.PasswordProfi);
        }

        [Fact]
        public void SettingsFollowBoardAndProtocolAndAreTakenOverWithoutTheIdentifier()
        {
            // With protocol 3 the settings type follows the board; protocol 4 gives SixSettings.
            Assert.IsType<PtaSettings>(new FlashProgram(TiImage("PTA", 3)).FindInfo().FirmwareParameters);
            Assert.IsType<EamvSettings>(new FlashProgram(TiImage("EAMV", 3)).FindInfo().FirmwareParameters);
            Assert.IsType<DdfiSettings>(new FlashProgram(TiImage("DDFI", 3)).FindInfo().FirmwareParameters);
            var unknown = Assert.Throws<ErrorInfo>(() => new FlashProgram(TiImage("XYZ", 4)).FindInfo());
            Assert.Equal("The firmware XYZ is not supported.", unknown.Message);

            // The module's settings go into the new firmware, which keeps its own version and identifier
            var module = new FlashProgram(TiImage("ERS", 4)).FindInfo();
            module.FirmwareParameters.ModuleName = "SVX 80";
            var update = new FlashProgram(TiImage("PTA", 4)).FindInfo();
            update.CopySettingsFrom(module);
            Assert.Equal("SVX 80", update.FirmwareParameters.ModuleName);
            Assert.Equal("PTA", update.FirmwareIdentifier);
            Assert.Equal(212, update.FirmwareVersion);
            // The settings of a protocol 3 image do not fit a protocol 4 image.
            Assert.Throws<ErrorInfo>(() => update.CopySettingsFrom(new FlashProgram(TiImage("PTA", 3)).FindInfo()));
        }

        // A COFF file (version 2, C28x) with a section, a section with a long name and a NOLOAD section, built for the F28035.
        static byte[] CoffImage()
        {
            var data = new byte[256];
            BitConverter.GetBytes((ushort)0xC2).CopyTo(data, 0);
            // Three section headers.
            BitConverter.GetBytes((ushort)3).CopyTo(data, 2);
            BitConverter.GetBytes(218).CopyTo(data, 8);              // symbol table (no symbols): the string table follows
            // The optional header is 0x1C bytes long and follows the 22-byte file header, so the
            // section headers start at 0x32 (22 + 28).
            BitConverter.GetBytes((ushort)0x1C).CopyTo(data, 16);
            // The target checked for C28x; FileThatIsNoC28xCoffIsRefused changes this byte.
            BitConverter.GetBytes((ushort)0x9D).CopyTo(data, 20);
            // 0x26 is 16 bytes into the optional header, which starts at 22.
            BitConverter.GetBytes(0x3F4010).CopyTo(data, 0x26);      // entry point
            // The headers, 0x30 bytes each, end at 0x32 + 3 * 0x30 = 194, where .text's 8 words
            // (16 bytes) start; the next section's data starts at 210 and the symbol and string
            // tables at 218.
            Section(data, 0, ".text", 0x3F4010, 8, 194, 0x20);
            Section(data, 1, null, 0x3F4020, 4, 210, 0x40);
            // The NOLOAD section: it is left out of Sections and has no data in the file.
            Section(data, 2, ".ebss", 0x8000, 4, 218, 0x02);
            var strings = Encoding.ASCII.GetBytes(".cinit_long\0F28035.cmd\0");
            // The string table's length counts its own four bytes.
            BitConverter.GetBytes(strings.Length + 4).CopyTo(data, 218);
            strings.CopyTo(data, 222);
            return data;
        }

        static void Section(byte[] data, int index, string name, int address, int words, int pointer, uint flags)
        {
            int header = 0x32 + index * 0x30;
            // A long name leaves the first four bytes of the name field zero and puts at +4 the
            // offset 4, just past the string table's length field, which names it .cinit_long.
            if (name != null)
                Encoding.ASCII.GetBytes(name).CopyTo(data, header);
            else
                BitConverter.GetBytes(4).CopyTo(data, header + 4);   // long name: offset in the string table
            BitConverter.GetBytes(address).CopyTo(data, header + 12);
            BitConverter.GetBytes(words).CopyTo(data, header + 16);
            BitConverter.GetBytes(pointer).CopyTo(data, header + 20);
            BitConverter.GetBytes(flags).CopyTo(data, header + 40);
        }

        [Fact]
        public void CoffFileGivesItsLoadedSectionsTheirSectorAndTheProcessorOfItsStringTable()
        {
            var program = new FlashProgram(CoffImage());

            // The processor comes from "F28035.cmd" in the string table.
            Assert.Equal(FlashProgramTargetProcessor.F28035, program.Processor);
            Assert.Equal(new[] { ".text", ".cinit_long" }, Array.ConvertAll(program.Sections, i => i.Name));
            Assert.Equal(0x3F4020u, program.Sections[1].Address);
            Assert.Equal(210, program.Sections[1].Offset);
            // Lengths are in bytes: 4 words give 8, and with .text's 16 bytes the program is 24.
            Assert.Equal(8, program.Sections[1].Length);
            Assert.Equal(24, program.Length);
            Assert.Equal(0x3F4010u, program.EntryPoint);
            Assert.Equal("C", program.SectorList);
            // Sector C is bit 2.
            Assert.Equal(4u, program.SectorMask);
            Assert.True(program.CoffFormat);
            Assert.Null(program.FindInfo());
        }

        [Fact]
        public void FileThatIsNoC28xCoffIsRefused()
        {
            Assert.Equal("The firmware file is no COFF file of version 2.", Assert.Throws<ErrorInfo>(() => new FlashProgram(new byte[64])).Message);
            var data = CoffImage();
            data[20] = 0x99;
            Assert.Equal("The firmware file is not built for a C28x processor.", Assert.Throws<ErrorInfo>(() => new FlashProgram(data)).Message);
        }

        [Fact]
        public void IdentifiersGiveTheirSoftwareCodeAndBoard()
        {
            // Surrounding spaces are ignored, but case is not.
            Assert.Equal(InfoViewSoftwareCode.PtaDebug, InfoView.ParseSoftwareCode(" PTA_Debug "));
            Assert.Equal(InfoViewSoftwareCode.LwaCanOpen, InfoView.ParseSoftwareCode("LWA_CANopen"));
            Assert.Equal(InfoViewSoftwareCode.Unknown, InfoView.ParseSoftwareCode("pta"));
            Assert.Equal(InfoViewSoftwareCode.Unknown, InfoView.ParseSoftwareCode(null));

            Assert.Equal(InfoViewBoardType.Pta, InfoView.ParseBoardType("ERS"));
            Assert.Equal(InfoViewBoardType.Pta, InfoView.ParseBoardType("LWA_CANopen_Debug"));
            Assert.Equal(InfoViewBoardType.Eamv, InfoView.ParseBoardType("VCU"));
            Assert.Equal(InfoViewBoardType.Ddfi, InfoView.ParseBoardType("DDFI_debug"));
            Assert.Equal(InfoViewBoardType.Unknown, InfoView.ParseBoardType("XYZ"));
        }
    }
}
