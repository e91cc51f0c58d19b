using System;
using Selvinex.Common;

namespace Selvinex.SMP
{
    /// <summary>
    /// Represents the value of a parameter received from the response to a
    /// `GET_CONFIG_EXT` command: the parameter code (2 bytes), the data type
    /// (1 byte), the value length (1 byte, only for types without a constant
    /// size) and the value.
    /// </summary>
    class ParameterData : ResponseMessage
    {
        /// <summary>
        /// Data[0..1] hold the code and Data[2] the type, then either the value directly or a
        /// length byte at Data[3] followed by the value.
        /// </summary>
        public ParameterData(byte address, SmpCmdCode command, byte[] data, int offset, int length)
            : base(address, command, data, offset, length)
        {
        }

        /// <summary>
        /// The parameter code.
        /// </summary>
        public SmpAdiParamCode Code
        {
            // Read in host byte order; on a little-endian host the bytes 0x34 0x12 give code
            // 0x1234.
            get { return (SmpAdiParamCode)BitConverter.ToUInt16(Data, 0); }
        }

        /// <summary>
        /// The data type of the parameter.
        /// </summary>
        public SmpDataType Type
        {
            get { return (SmpDataType)Data[2]; }
        }

        /// <summary>
        /// The parameter value.
        /// </summary>
        public byte[] Value
        {
            get
            {
                int size;
                // Example: a DT_UINT16 value is bytes 3 and 4; a variable-size value with Data[3]
                // = 5 is bytes 4 to 8.
                return HasConstantValueSize(Type, out size) ? Bytes.Extract(Data, 3, size) : Bytes.Extract(Data, 4, Data[3]);
            }
        }

        public override string ToString()
        {
            return Strings.WordSequence(GetType().Name, Address, Code, Type, BitConverter.ToString(Value));
        }

        /// <summary>
        /// Tells if the values of a data type have a constant size.
        /// </summary>
        /// <param name="type">The data type.</param>
        /// <param name="size">Receives the size of the values in bytes.</param>
        /// <returns>True if the size is constant, false if the value length is transmitted.</returns>
        public static bool HasConstantValueSize(SmpDataType type, out int size)
        {
            // Any type not listed here reports false, so its length is read from the length byte
            // instead.
            switch (type)
            {
                case SmpDataType.DT_BOOL:
                case SmpDataType.DT_UINT8:
                case SmpDataType.DT_INT8:
                    size = 1;
                    break;
                case SmpDataType.DT_UINT16:
                case SmpDataType.DT_INT16:
                case SmpDataType.DT_ENUM:
                    size = 2;
                    break;
                case SmpDataType.DT_UINT32:
                case SmpDataType.DT_INT32:
                case SmpDataType.DT_FLOAT:
                case SmpDataType.DT_VAR32:
                    size = 4;
                    break;
                case SmpDataType.DT_UINT64:
                case SmpDataType.DT_INT64:
                case SmpDataType.DT_DOUBLE:
                    size = 8;
                    break;
                default:
                    size = 0;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tries to create a new response object from the given data.
        /// </summary>
        public static bool TryCreate(byte address, SmpCmdCode command, byte[] data, int offset, int length, out ResponseMessage response)
        {
            response = null;
            // Three bytes are the minimum for code and type; shorter data or another command
            // yields false.
            if (command == SmpCmdCode.GET_CONFIG_EXT && length >= 3)
            {
                int size;
                // The length must match exactly, e.g. DT_INT32 needs 3 + 4 = 7 bytes and a length
                // byte of 10 needs 4 + 10 = 14; length >= 4 is checked before that byte is read.
                if (HasConstantValueSize((SmpDataType)data[offset + 2], out size) ? length == 3 + size : length >= 4 && length == 4 + data[offset + 3])
                    response = new ParameterData(address, command, data, offset, length);
            }
            return response != null;
        }
    }
}
