using System;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO
{
	/// <summary>Das Profibus-Gerät mit den Parametern von Hilscher.</summary>
	internal partial class HilscherProfibusSlave : ProfibusSlave
	{
		/// <summary>
		/// Offsets are stored as bytes, so only 0 to 255 can be represented.
		/// </summary>
		private byte outputOffset;
		private byte inputOffset;
		private byte[] buffer;
		private byte[] data;
		private ProfibusDiagnostics diagnostics;

		/// <summary>Erstellt den Profibus-Teilnehmer mit seinen Speicherbereichen.</summary>
		public HilscherProfibusSlave(byte address, ushort identNumber, byte outputOffset, byte outputLength, byte inputOffset, byte inputLength)
			: base(address, identNumber, outputLength, inputLength)
		{
			OutputOffset = outputOffset;
			InputOffset = inputOffset;
			// Buffer is sized to the input length once and reused by every read; Data is a
			// separate copy that stays null until a successful read and is cleared when the slave
			// stops exchanging.
			Buffer = new byte[inputLength];
		}

		/// <summary>Ruft den Speicherbereich des Outputs des Profibus-Teilnehmers ab.</summary>
		public byte OutputOffset
		{
			get
			{
				return outputOffset;
			}
			private set
			{
				outputOffset = value;
			}
		}
		/// <summary>Ruft den Speicherbereich des Inputs des Profibus-Teilnehmers ab.</summary>
		public byte InputOffset
		{
			get
			{
				return inputOffset;
			}
			private set
			{
				inputOffset = value;
			}
		}
		/// <summary>Ruft den Puffer des Profibus-Moduls des Profibus-Teilnehmers ab.</summary>
		public byte[] Buffer
		{
			get
			{
				return buffer;
			}
			private set
			{
				buffer = value;
			}
		}
		/// <summary>Ruft die Prozessdaten des Profibus-Teilnehmers ab oder legt diese fest.</summary>
		public byte[] Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}
		/// <summary>Ruft die Diagnosedaten des Profibus-Teilnehmers ab oder legt diese fest.</summary>
		public ProfibusDiagnostics Diagnostics
		{
			get
			{
				return diagnostics;
			}
			set
			{
				diagnostics = value;
			}
		}
	}
}
