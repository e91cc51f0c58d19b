/*
 * Finds and reads a fixed 232-byte build-information block inside a firmware image. Find looks for
 * the ASCII start marker and accepts a hit only when the end marker sits exactly 232 bytes after
 * it. It returns an instance that keeps a reference to the shared array and the block start. Every
 * property reads its field live from that array, and setting Crc32 writes back into it.
 */
using System.Text;
using Selvinex.Common;

namespace Selvinex.Flash {
    internal partial class FirmwareBuildInfo {
        private const string START_SIGN = "IdlB";
        private const string END_SIGN = "IBoE";
        /// <summary>
        /// This is the distance from the byte after the start marker to the end marker. Every field
        /// read here ends by offset 156, inside this span.
        /// </summary>
        private const byte DATA_LENGTH = 232;

        public FirmwareBuildInfo(byte[] data, int offset) {
            SourceData = data;
            SourceOffset = offset;
        }

        public byte[] SourceData { get; private set; }
        public int SourceOffset { get; private set; }

        public uint Crc32 {
            get { return System.BitConverter.ToUInt32(SourceData, SourceOffset); }
            set { var bytes = System.BitConverter.GetBytes(value); System.Buffer.BlockCopy(bytes, 0, SourceData, SourceOffset, 4); }
        }

        public uint MajorVersion {
            get { return System.BitConverter.ToUInt32(SourceData, SourceOffset + 8); }
        }

        public uint MinorVersion {
            get { return System.BitConverter.ToUInt32(SourceData, SourceOffset + 12); }
        }

        public uint BuildNumber {
            get { return System.BitConverter.ToUInt32(SourceData, SourceOffset + 16); }
        }

        public uint RevisionNumber {
            get { return System.BitConverter.ToUInt32(SourceData, SourceOffset + 20); }
        }

        public uint CompilerVersion {
            get { return System.BitConverter.ToUInt32(SourceData, SourceOffset + 24); }
        }

        public string SoftwareType {
            get { 
                var buf = new byte[4];
                // The bytes are taken in the order 30, 31, 28, 29, which swaps the two 16-bit
                // halves. Stored bytes a, b, c, d at 28..31 decode as "cdab".
                buf[0] = SourceData[SourceOffset + 30];
                buf[1] = SourceData[SourceOffset + 31];
                buf[2] = SourceData[SourceOffset + 28];
                buf[3] = SourceData[SourceOffset + 29];
                return Strings.FromNullTerminated(buf).Trim();
            }
        }

        public string CompileTime {
            get { return GetString(34, 18); }
        }

        public string CompileDate {
            get { return GetString(52, 24); }
        }

        public string BuildDescriptor {
            get { return GetString(76, 32); }
        }

        public string BuildHost {
            get { return GetString(108, 24); }
        }

        public string BuildUser {
            get { return GetString(132, 24); }
        }

        public static bool Find(byte[] data, int start, int amount, out FirmwareBuildInfo result) {
            result = null;
            int pos;
            while ((pos = Bytes.Search(data, Encoding.ASCII.GetBytes(START_SIGN), start, amount)) >= 0) {
                pos += START_SIGN.Length;
                // A hit counts only if the array still holds the whole block plus the end marker;
                // otherwise the scan moves on.
                if (data.Length - pos >= DATA_LENGTH + END_SIGN.Length) {
                    if (Bytes.Identical(data, pos + DATA_LENGTH, Encoding.ASCII.GetBytes(END_SIGN), 0, END_SIGN.Length)) {
                        result = new FirmwareBuildInfo(data, pos);
                        return true;
                    }
                }
                amount -= (start - pos);
                // The next search begins just past this start marker, so the same false hit is not
                // found again.
                start = pos;
            }
            return false;
        }

        private string GetString(int offset, int length) {
            // The 16-bit word at offset 32 selects the decoding. A value of 1 reads the field with
            // Strings.FromUnicode; any other value reads it as a null-terminated string capped at
            // the field length.
            if (System.BitConverter.ToUInt16(SourceData, SourceOffset + 32) == 1) {
                return Strings.FromUnicode(SourceData, SourceOffset + offset, length);
            }else {
                return Strings.FromNullTerminated(SourceData, SourceOffset + offset, length);
            }
        }
    }
}
