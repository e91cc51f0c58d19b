using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO
{
	/// <summary>Enthält die Schnittstellenparameter des Profibus-Anschlusses des Geräts</summary>
	internal partial class HilscherProfibus : ProfibusPort
	{
		/// <summary>Der Hersteller der vom Gerät verwendeten Profibus-Karte. Hier wird das Treiberset von Hilscher verwendet.</summary>
		public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.Hilscher;
		/// <summary>Das Präfix des Namens der Schnittstelle.</summary>
		private const string CARD_PREFIX = "Card";
		/// <summary>Der Index des Kontrollers im Treiberset.</summary>
		private ushort card;

		/// <summary>Erstellt die Schnittstelle für den Kontroller mit dem Index im Treiberset.</summary>
		public HilscherProfibus(ushort card) : base(INTERFACE_VENDOR, CARD_PREFIX + card)
		{
			// Channel is CARD_PREFIX plus the index, for example "Card0".
			Card = card;
		}

		/// <summary>Ruft den Index des Kontrollers im Treiberset ab.</summary>
		public ushort Card
		{
			get
			{
				return card;
			}
			private set
			{
				card = value;
			}
		}

		/// <summary>Versucht, einen Teil eines Datensatzes in einem Klartext mit den definierenden Parametern einschliesslich Treiberset der Schnittstelle in einer Vorschrift auf der Konfigurationsmittelebene in der aktuellen Zelle zu erkennen und die Einträge in einer neuen Instanz dieses Schnittstellentyps auszuwerten.</summary>
		/// <param name="s">Die Schnittstellenparameter im Klartext.</param>
		/// <param name="result">Bei erfolgreicher Zuordnung der Datensatz mit den Schnittstellenparametern.</param>
		/// <returns>True wenn die Parameter vollständig erkannt und übergeben wurden.</returns>
		public static bool TryParse(string s, out HilscherProfibus result)
		{
			result = null;
			string[] words = Strings.GetWords(s);
			// Expects exactly three words such as "Profibus Hilscher Card0"; the index is parsed
			// as a byte, so values above 255 fail although Card is a ushort.
			if (words.Length == 3)
			{
				byte card;
				if ((words[0] == CommunicationPortInterfaceType.Profibus.ToString()) && (words[1] == INTERFACE_VENDOR.ToString()) && words[2].StartsWith(CARD_PREFIX) && byte.TryParse(words[2].Substring(CARD_PREFIX.Length), out card))
				{
					result = new HilscherProfibus(card);
				}
			}
			return result != null;
		}

		/// <summary>Implementation des Verbindungsaufbaus mit dem Treiberset.</summary>
		/// <returns>Die Konfiguration des Profibus-Netzwerks.</returns>
		protected override ProfibusConfiguration OpenProfibus()
		{
			List<HilscherProfibusSlave> slaves = new List<HilscherProfibusSlave>();
			uint baudRate = 0;
			// Driver open, board init and host ready must come before any mailbox query below;
			// ClosePort undoes the first two in reverse order.
			Cif32dll.Assert(Cif32dll.DevOpenDriver(0));
			Cif32dll.Assert(Cif32dll.DevInitBoard(this.Card, IntPtr.Zero));
			Cif32dll.Assert(Cif32dll.DevSetHostState(this.Card, Cif32dllHostState.Ready, 0));

			//Ermitteln der Baud-Rate
			Cif32dllBoardMessage query = new Cif32dllBoardMessage(new byte[] { 3, 16, 5, 0, 0, 0, 80, 0, 0, 127, 0, 0, 4 });
			// baudRate stays 0 when the query fails or returns an unlisted code such as 5. Code 9
			// gives 12000000.
			if (this.BoardQuery(ref query))
			{
				switch (query.Data[3])
				{
					case 0: baudRate = 9600; break;
					case 1: baudRate = 19200; break;
					case 2: baudRate = 93750; break;
					case 3: baudRate = 187500; break;
					case 4: baudRate = 500000; break;
					case 6: baudRate = 1500000; break;
					case 7: baudRate = 3000000; break;
					case 8: baudRate = 6000000; break;
					case 9: baudRate = 12000000; break;
					case 10: baudRate = 31250; break;
					case 11: baudRate = 45450; break;
				}
			}

			//Ermitteln der Teilnehmer
			Cif32dllDpmState state;
			Cif32dll.Assert(Cif32dll.DevGetTaskState(this.Card, 2, (ushort)Marshal.SizeOf(typeof(Cif32dllDpmState)), out state));
			// Addresses 1 to 126; address i is configured when bit i%8 of byte i/8 is set, e.g.
			// address 10 is byte 1, bit 2.
			for (byte i = 1; i <= 126; i++)
			{
				if ((state.Configurations[i / 8] & (0x01 << (i % 8))) != 0)
				{
					byte[] message = new byte[] { 3, 16, 1, 0, 0, 0, 15, 0, 0 };
					// The request carries the slave address in bytes 3 and 8.
					message[3] = i;
					message[8] = i;
					query = new Cif32dllBoardMessage(message);
					if (this.BoardQuery(ref query))
					{
						byte inOffset = 0, inLength = 0, outOffset = 0, outLength = 0;
						// Data[125] counts module entries of five bytes starting at 126: flags,
						// offset at +1, length at +4. A later entry with the same flag overwrites
						// an earlier one.
						for (byte j = 0; j < query.Data[125]; j++)
						{
							if ((query.Data[(j * 5) + 126] & 0x20) != 0) //InOutUsed
							{
								outOffset = query.Data[(j * 5) + 127];
								outLength = query.Data[(j * 5) + 130];
							}
							if ((query.Data[(j * 5) + 126] & 0x10) != 0) //InUsed
							{
								inOffset = query.Data[(j * 5) + 127];
								inLength = query.Data[(j * 5) + 130];
							}
						}
						// The ident number is Data[9] as high byte and Data[10] as low byte.
						slaves.Add(new HilscherProfibusSlave(i, (ushort)((query.Data[9] << 8) | query.Data[10]), outOffset, outLength, inOffset, inLength));
					}
				}
			}
			Cif32dllDpmSetup setup = new Cif32dllDpmSetup();
			setup.Mode = Cif32dllProcessMode.BufferedTransferHostControlled;
			setup.Watchdog = 1000;
			Cif32dll.Assert(Cif32dll.DevPutTaskParameter(this.Card, 2, (ushort)Marshal.SizeOf(typeof(Cif32dllDpmSetup)), ref setup));
			// After the warm reset the state is polled every 100 ms; if Operate is not reached
			// within 8 seconds a TimeoutException is thrown.
			DateTime start = DateTime.Now, stop = start.AddSeconds(8);
			Cif32dll.Assert(Cif32dll.DevReset(this.Card, Cif32dllResetMode.Warm, 8000));
			do
			{
				if (stop > DateTime.Now)
				{
					Thread.Sleep(100);
					Cif32dll.Assert(Cif32dll.DevGetTaskState(this.Card, 2, (ushort)Marshal.SizeOf(typeof(Cif32dllDpmState)), out state));
				}
				else
				{
					throw new TimeoutException();
				}
			}
			while (state.Mode != Cif32dllOperationMode.Operate);

			//Initiales Lesen der Teilnehmer
			foreach (HilscherProfibusSlave slave in slaves)
			{
				// Each slave with inputs is read twice with a 1 ms pause and only the second
				// result counts; Data stays unset if that read fails.
				if (slave.InputLength > 0)
				{
					//Lesen des Puffers
					Cif32dll.DevExchangeIO(this.Card, 0, 0, null, slave.InputOffset, slave.InputLength, slave.Buffer, 0);

					//Sicherheitswartezeit
					Thread.Sleep(1);

					//Lesen des Puffers
					if (Cif32dll.DevExchangeIO(this.Card, 0, 0, null, slave.InputOffset, slave.InputLength, slave.Buffer, 0) == Cif32dllReturnCode.NotifyDeviceOk)
					{
						slave.Data = Bytes.Extract(slave.Buffer, slave.InputLength);
					}
				}
			}
			// Slaves whose board query failed are left out of the configuration.
			return new ProfibusConfiguration(slaves.ToArray(), baudRate);
		}

		/// <summary>Implementation des Verbindungsabbaus mit dem Treiberset.</summary>
		protected override void ClosePort()
		{
			Cif32dll.Assert(Cif32dll.DevExitBoard(this.Card));
			Cif32dll.Assert(Cif32dll.DevCloseDriver(0));
		}

		/// <summary>Implementation des Sendens an den Profibusteilnehmer des Geräts via der Profibusposition des Gerätetyps.</summary>
		/// <param name="slave">Der Profibusteilnehmer des Geräts.</param>
		/// <param name="data">Die vollständigen Prozessdaten des Eingabepuffers des Geräteteilnehmers.</param>
		protected override void SendData(ProfibusSlave slave, byte[] data)
		{
			// On failure the host state is set back to Ready and the write is retried once; a
			// second failure goes to Assert. The slave must be a HilscherProfibusSlave or the cast
			// throws.
			if (Cif32dll.DevExchangeIO(this.Card, ((HilscherProfibusSlave)slave).OutputOffset, (ushort)data.Length, data, 0, 0, null, 100) != Cif32dllReturnCode.NotifyDeviceOk)
			{
				Cif32dll.DevSetHostState(this.Card, Cif32dllHostState.Ready, 0);
				Cif32dll.Assert(Cif32dll.DevExchangeIO(this.Card, ((HilscherProfibusSlave)slave).OutputOffset, (ushort)data.Length, data, 0, 0, null, 100));
			}
		}

		/// <summary>Implementation des Empfangens von Diagnoseinformation und Prozessdaten durch den Profibusteilnehmer des Geräts via der Profibus-Position der Cell der Eigenschaft.</summary>
		/// <param name="slave">Der Profibus-Teilnehmer des Geräts.</param>
		/// <param name="data">Die Prozessdaten..</param>
		/// <param name="diagnostics">Die Diagnosedaten.</param>
		protected override void ReceiveData(ProfibusSlave slave, out byte[] data, out ProfibusDiagnostics diagnostics)
		{
			// Both outputs stay null when the bus is not in Operate, when nothing changed, or when
			// a read fails.
			data = null;
			diagnostics = null;
			Cif32dllDpmState state;
			Cif32dll.Assert(Cif32dll.DevGetTaskState(this.Card, 2, (ushort)Marshal.SizeOf(typeof(Cif32dllDpmState)), out state));
			if (state.Mode == Cif32dllOperationMode.Operate)
			{
				// Same bit layout as the configuration mask: byte Address/8, bit Address%8.
				bool exchanging = (state.Operations[slave.Address / 8] & (0x01 << (slave.Address % 8))) != 0;
				if ((state.Diagnostics[slave.Address / 8] & (0x01 << (slave.Address % 8))) != 0)
				{
					// A slave already recorded as NonExistent that is not exchanging is not
					// queried again.
					if(exchanging || ((HilscherProfibusSlave)slave).Diagnostics == null || (((HilscherProfibusSlave)slave).Diagnostics.State & ProfibusDiagnosticsSlaveState.NonExistent) != ProfibusDiagnosticsSlaveState.NonExistent)
					{
						byte[] message = new byte[] { 3, 16, 8, 0, 0, 0, 66, 0, 0, 0, 0, 0, 0, 0, 10, 1 };
						message[3] = slave.Address;
						message[8] = slave.Address;
						Cif32dllBoardMessage query = new Cif32dllBoardMessage(message);
						if (this.BoardQuery(ref query))
						{
							//Übertrage eingelesen Diagnose an den Teilnehmer und stoppe die Kommunikation, falls das Gerät nicht angeschlossen bzw. bereit ist (für Karten von Hilscher)
							diagnostics = new ProfibusDiagnostics(query.Data, 8, query.Data[5]);
							// Diagnostics are returned only when they differ from the stored ones;
							// NonExistent or NotReady also skips the data read on this call.
							if (((HilscherProfibusSlave)slave).Diagnostics == null || !((HilscherProfibusSlave)slave).Diagnostics.Identical(diagnostics))
							{
								if((diagnostics.State & ProfibusDiagnosticsSlaveState.NonExistent) == ProfibusDiagnosticsSlaveState.NonExistent || (diagnostics.State & ProfibusDiagnosticsSlaveState.NotReady) == ProfibusDiagnosticsSlaveState.NotReady)
								{
									exchanging = false;
								}
								((HilscherProfibusSlave)slave).Diagnostics = diagnostics;
							}
							else
							{
								diagnostics = null;
							}
						}
					}
				}
				if (exchanging)
				{
					//Lesen des Puffers
					Cif32dll.DevExchangeIO(this.Card, 0, 0, null, ((HilscherProfibusSlave)slave).InputOffset, slave.InputLength, ((HilscherProfibusSlave)slave).Buffer, 0);

					//Sicherheitswartezeit
					Thread.Sleep(1);

					//Lesen des Puffers
					Cif32dllReturnCode returnCode = Cif32dll.DevExchangeIO(this.Card, 0, 0, null, ((HilscherProfibusSlave)slave).InputOffset, slave.InputLength, ((HilscherProfibusSlave)slave).Buffer, 0);
					if (returnCode == Cif32dllReturnCode.NotifyDeviceOk)
					{
						// The first read allocates Data; later reads copy into that same array
						// only when the buffer changed, so an array returned earlier is
						// overwritten in place.
						if (((HilscherProfibusSlave)slave).Data == null)
						{
							((HilscherProfibusSlave)slave).Data = Bytes.Extract(((HilscherProfibusSlave)slave).Buffer, slave.InputLength);
							data = ((HilscherProfibusSlave)slave).Data;
						}
						else if (!Bytes.Identical(((HilscherProfibusSlave)slave).Data, ((HilscherProfibusSlave)slave).Buffer))
						{
							Buffer.BlockCopy(((HilscherProfibusSlave)slave).Buffer, 0, ((HilscherProfibusSlave)slave).Data, 0, slave.InputLength);
							data = ((HilscherProfibusSlave)slave).Data;
						}
					}
					else
					{
						// A failed read resets the host state to Ready and returns no data.
						Cif32dll.DevSetHostState(this.Card, Cif32dllHostState.Ready, 0);
					}
				}
				else
				{
					((HilscherProfibusSlave)slave).Data = null;
				}
			}
		}
		/// <summary>Sendet eine Botschaft an den Treiber und liesst diesen direkt wieder aus.</summary>
		/// <param name="message">Die Anfrage und die gültige Antwort.</param>
		/// <returns>True bei Übertragung.</returns>
		private bool BoardQuery(ref Cif32dllBoardMessage message)
		{
			// Pending mailbox messages are drained first so the reply read below cannot be an
			// older message.
			ushort deviceMailboxState, receivedMessages;
			Cif32dllBoardMessage discarded;

			//Entleeren der Nachrichtenschlangen
			while (Cif32dll.DevGetMBXState(this.Card, out deviceMailboxState, out receivedMessages) == Cif32dllReturnCode.NotifyDeviceOk && receivedMessages != 0)
			{
				Cif32dll.Assert(Cif32dll.DevGetMessage(this.Card, (ushort)Marshal.SizeOf(typeof(Cif32dllBoardMessage)), out discarded, 0));
			}

			Cif32dll.Assert(Cif32dll.DevPutMessage(this.Card, ref message, 100));
			byte receiver = message.Header[0], transmitter = message.Header[1];
			Cif32dll.Assert(Cif32dll.DevGetMessage(this.Card, (ushort)Marshal.SizeOf(typeof(Cif32dllBoardMessage)), out message, 1000));
			// A valid reply has receiver and transmitter swapped relative to the request and zero
			// in Header[5]; message holds the reply even when false is returned.
			if (message.Header[0] == transmitter && message.Header[1] == receiver)
			{
				if (message.Header[5] == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Ermittelt die Profibuskarten von Hilscher im Rechner.</summary>
		/// <returns>Die Indizes der von Hilscher-Karten genutzten Schnittstellen.</returns>
		public static ushort[] Find()
		{
			HilscherProfibusScan scan = new HilscherProfibusScan();
			scan.Launch();
			scan.Terminate(3000);
			return scan.Result;
		}
	}
}
