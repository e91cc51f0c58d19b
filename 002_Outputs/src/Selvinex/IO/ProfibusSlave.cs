/*
 * Describes one Profibus slave by its bus address, a 16-bit ident number, and output and input
 * lengths, all set once in the constructor through private setters and only read afterwards.
 */
using Diagnostics = System.Diagnostics;
using Text = System.Text;
using Windows = System.Windows;
using Common = Selvinex.Common;

namespace Selvinex.IO
{
    internal class ProfibusSlave
    {
        /// <summary>
        /// Instanzvariablen
        /// </summary>
        byte address, outputLength, inputLength;
        ushort identNumber;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="address">Adresse</param>
        /// <param name="identNumber">Ident-Nummer</param>
        /// <param name="outputLength">Ausgangslänge</param>
        /// <param name="inputLength">Eingangslänge</param>
        public ProfibusSlave(byte address, ushort identNumber, byte outputLength, byte inputLength)
        {
            // No range checks are made; any byte or ushort value is accepted as given.
            Address = address;
            IdentNumber = identNumber;
            OutputLength = outputLength;
            InputLength = inputLength;
        }

        /// <summary>
        /// Adresse
        /// </summary>
        public byte Address
        {
            get { return address; }
            private set { address = value; }
        }

        /// <summary>
        /// Eindeutiger Identifizier
        /// </summary>
        public ushort IdentNumber
        {
            get { return identNumber; }
            private set { identNumber = value; }
        }

        /// <summary>
        /// Ausgangslänge
        /// </summary>
        public byte OutputLength
        {
            get { return outputLength; }
            private set { outputLength = value; }
        }

        /// <summary>
        /// Eingangslänge
        /// </summary>
        public byte InputLength
        {
            get { return inputLength; }
            private set { inputLength = value; }
        }

        /// <summary>
        /// Text
        /// </summary>
        /// <returns>Zeichenkette</returns>
        public override string ToString()
        {
            // The ident number is formatted as four uppercase hex digits, so 162 becomes 00A2.
            return Common.Strings.WordSequence(Address, IdentNumber.ToString("X4"), OutputLength, InputLength);
        }
    }
}
