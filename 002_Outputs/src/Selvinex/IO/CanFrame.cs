namespace Selvinex.IO
{
    using System;
    using System.Linq.Expressions;
    using Common;

    internal partial class CanFrame
    {
        public const byte MAX_LENGTH = 8;

        public const byte MAX_DLC = 15;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanFrame"/> class with zeroed data.
        /// </summary>
        public CanFrame(uint identifier, int length, int dlc)
        {
            // The two-argument constructors pass length as dlc as well.
            this.Identifier = identifier;
            // Data is zero-filled, while dlc is stored separately and cast to a byte.
            this.Data = new byte[length];
            this.Dlc = (byte)dlc;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanFrame"/> class with zeroed data.
        /// </summary>
        public CanFrame(uint identifier, int length)
            : this(identifier, length, length)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanFrame"/> class with a part of the data.
        /// </summary>
        public CanFrame(uint identifier, byte[] data, int offset, int length)
            : this(identifier, length)
        {
            // Fails when offset + length exceeds data's length, for example offset 4 with length 6
            // on an 8-byte array.
            Buffer.BlockCopy(data, offset, this.Data, 0, length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanFrame"/> class with the data.
        /// </summary>
        public CanFrame(uint identifier, byte[] data)
            : this(identifier, data, 0, data.Length)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanFrame"/> class.
        /// </summary>
        public CanFrame(uint identifier, int length, int dlc, ulong value)
            : this(identifier, length, dlc)
        {
            for (int i = 0; i < this.Data.Length; i++)
            {
                // Little-endian: byte i takes bits 8i to 8i+7 of value, so 0x1234 with length 2
                // gives {0x34, 0x12}.
                this.Data[i] = (byte)(value >> (i * 8));
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public uint Identifier { get; private set; }

        /// <summary>
        /// Gets the data bytes.
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Gets the dlc.
        /// </summary>
        public byte Dlc { get; private set; }

        public ulong Value
        {
            get
            {
                // This is the inverse of the value constructor: Data {0x34, 0x12} reads back as
                // 0x1234, and Data[0] is the least significant byte.
                ulong result = 0;
                for (int i = 0; i < this.Data.Length; i++)
                {
                    result |= (ulong)this.Data[i] << (i * 8);
                }

                return result;
            }
        }

        public override string ToString()
        {
            return Strings.WordSequence(
                this.Identifier.ToString("튻团贉됑႔ກﳷ䷏Ἀ椶넋傜겋泀á朏낷뽪氹텗AӠ（佚禹剋폭ꦿ璤̈́焩隱ᒇьɐ뾵㭹ᖛϙ܌䅜䏸❝"),
                BitConverter.ToString(this.Data),
                this.Dlc);
        }
    }
}
