/*
 * Drives a flash-programming target through a command-and-reply exchange over a CommunicationPort,
 * leaving the raw byte transport to subclasses through SendData and ReceiveData. Each public
 * command flushes the port, builds a CommandHeader and hands it to a private Execute method. That
 * method sends the header sequence, then polls ReceiveData and appends every chunk to one growing
 * buffer. Replies are recognised by FindPattern as three 16-bit words: a block number, a stage tag
 * and a success or failure word. Outcomes are FlashProtocolCommandResult flags OR-ed together as
 * stages are seen, so callers test single flags. Program splits data into 512-byte chunks with a
 * CRC and retries failed chunks after RecoverFromFailure.
 */
using System;
using System.Threading;
using Selvinex.Common;
using Selvinex.IO;

namespace Selvinex.Flash {
    /// <summary>Beschreibt einen Kommandoprotokoll für die Flashprogrammierung</summary>
    internal abstract class FlashProtocol {
        /// <summary>
        /// The stage tags below are matched as the middle word of a reply pattern, and
        /// COMMAND_SUCCESS or COMMAND_FAILURE as its last word, so changing any of these values
        /// changes which target replies are recognised.
        /// </summary>
        protected const UInt16 HEADER_TRANSMIT = 0x5F48; // "_H";
        protected const UInt16 DATA_TRANSMIT = 0x5F44; // "_D";
        protected const UInt16 FLASH_EXECUTION = 0x5F46; // "_F";
        protected const UInt16 COMMAND_SUCCESS = 0x4B4F; // "OK";
        protected const UInt16 COMMAND_FAILURE = 0x2121; // "!!";
        protected DebugLogger logger;

        /// <summary>
        /// Creates a DebugLogger bound to this instance only while the field is still unset, then
        /// stores the port that every command in this class flushes before it sends.
        /// </summary>
        protected FlashProtocol(CommunicationPort port) {
            if (this.logger == null) {
                this.logger = new DebugLogger(this);
            }
            this.Port = port;
        }

        /// <summary>
        /// The setter is private, so in the shown code only the constructor assigns the port.
        /// </summary>
        public CommunicationPort Port { get; private set; }

        /// <summary>Sucht ein Muster aus mehreren 16-bit Werten im Datenstrom</summary>
        private Boolean FindPattern(Byte[] data, out Int32 index, params UInt16[] values) {
            // 16-Bit Werte in Bytereihenfolge umwandeln
            Byte[] encoded = new Byte[values.Length * sizeof(UInt16)];
            // BlockCopy lays the UInt16 values out in the machine's byte order, so a call with
            // block, tag and status yields a 6-byte pattern; that fixed size is why callers skip
            // found + 6 to get past a matched echo. index receives whatever Bytes.Search returns,
            // and only a non-negative value counts as a match.
            Buffer.BlockCopy(values, 0, encoded, 0, encoded.Length);

            // Nach Bytereihenfolge in den Datenstrom suchen
            index = Bytes.Search(data, encoded);

            // Index ist nicht negativ?
            return (index >= 0);
        }

        /// <summary>Versucht das Ziel aus einem Fehler wiederherzustellen</summary>
        private Boolean RecoverFromFailure(Int32 duration) {
            // Kommandoabschluss festlegen
            this.Port.Flush();

            // The deadline counts from after the flush; each pass of the loop sends the probe
            // again and pauses 10 ms before asking ReceiveData for a reply.
            DateTime recoveryDeadline = DateTime.Now.AddMilliseconds(duration);

            while (true) {
                // Kommando + Dummyargument senden
                Byte[] header = new Byte[2];

                // Fixed probe bytes; the content of any reply is not inspected, only whether one
                // arrives.
                header[0] = 0x12;
                header[1] = 0x34;

                this.SendData(header);
                Thread.Sleep(10);

                // Rückspiegelung empfangen
                Byte[] receiveBuffer;

                // Any reported receipt ends recovery, but the result is true only if the out
                // buffer is also non-null, so a receipt with a null buffer counts as failed
                // recovery.
                if (this.ReceiveData(out receiveBuffer) == true) {
                    return (receiveBuffer != null);
                }

                // Lauschintervall älter Timeout
                if (recoveryDeadline <= DateTime.Now) {
                    // The deadline is checked only after a receive that reported nothing, so at
                    // least one probe is always sent, even with a duration of zero or less.
                    return (receiveBuffer != null);
                }
            }
        }

        /// <summary>Kommando zum Löschen des Flash-Speichers senden</summary>
        public FlashProtocolCommandResult Erase(UInt32 mask, UInt16 count) {
            // Flushing first keeps bytes left from an earlier command from being matched as this
            // command's echo.
            Port.Flush();
            // The timeout in milliseconds grows with the bit count Bytes.CountBits reports for the
            // mask's four bytes: 12 s per counted bit plus 1 s, times count. If it reports 2 and
            // count is 1, the limit is (2*12*1000+1000)*1 = 25000 ms; with count 3 it is 75000 ms.
            // The header carries block 0, the mask in the address field and zero words.
            return this.ExecuteErase(new CommandHeader(CommandHeaderFlashCode.Erase, 0, mask, 0), (Bytes.CountBits(BitConverter.GetBytes(mask)) * 12 * 1000 + 1000) * count);
        }

        /// <summary>Kommando zum Löschen des Flash-Speichers senden</summary>
        public FlashProtocolCommandResult Erase(UInt32 mask) {
            // A count of 1 gives the plain per-bit timeout from the overload above.
            return this.Erase(mask, 1);
        }

        /// <summary>Kommando zum Löschen des Flash-Speichers senden</summary>
        private FlashProtocolCommandResult ExecuteErase(CommandHeader header, Int32 duration) {
            // Flags accumulate here; NoResult remains only if nothing at all was received before
            // the method returns.
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;

            // commandEnd bounds the whole erase, while replyDeadline limits only the wait for the
            // first header echo to 2 s.
            DateTime commandEnd = DateTime.Now.AddMilliseconds(duration);
            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            // Every receipt is appended here, so a pattern split across two reads can still be
            // matched.
            Byte[] totalBuffer = null;

            // Kommandotimeout nicht abgelaufen?
            while (commandEnd > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    // The header echo is searched with block 0. The success check comes first, so
                    // a buffer holding both a success and a failure echo counts as success.
                    if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;
                        // The echo and everything before it are cut off, so later searches see
                        // only newer bytes and the same echo is not counted twice. Example: 20
                        // bytes with the echo at 4 keep 20 - 4 - 6 = 10 bytes starting at index
                        // 10.
                        totalBuffer = Bytes.Extract(totalBuffer, found + 6 /* rückspiegelung */, totalBuffer.Length - found - 6 /* rückspieungen */);
                    } else if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                        returnResult |= FlashProtocolCommandResult.HeaderFailure;

                        // A refused header ends the command at once with FeedbackReceipt and
                        // HeaderFailure set.
                        return returnResult;
                    }

                    // Datencrc in der Endmeldung finden
                    if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.FlashSuccess;

                        // The flash pattern is searched even before a header echo was seen, so an
                        // end message that arrives alone or in the same read as the echo also ends
                        // the command.
                        return returnResult;
                    } else if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                        returnResult |= FlashProtocolCommandResult.FlashFailure;

                        return returnResult;
                    }

                    // Ist die Erfolgsbedingung erfüllt?
                    if (((returnResult & FlashProtocolCommandResult.HeaderSuccess) == FlashProtocolCommandResult.HeaderSuccess) && (totalBuffer.Length >= 6)) {
                        // After the header echo, six or more leftover bytes that matched no flash
                        // pattern end the wait, and the method returns FeedbackReceipt and
                        // HeaderSuccess without FlashSuccess; six is the size of one reply
                        // pattern.
                        break;
                    } 
                } else {
                    // Nur Fehlerbedingungen, wenn die Ausführung noch nicht rückgespiegelt wurde
                    if (((returnResult & FlashProtocolCommandResult.HeaderSuccess) != FlashProtocolCommandResult.HeaderSuccess) && (replyDeadline < DateTime.Now)) {
                        // Silence past 2 s aborts only before the header echo; once it has been
                        // seen, the loop keeps polling every 100 ms until commandEnd.
                        return returnResult;
                    }

                    // Kurzes inaktives Intervall
                    Thread.Sleep(100);
                }
            }

            // Reached by the break or when commandEnd passes, returning whatever flags were
            // gathered so far.
            return returnResult;
        }

        /// <summary>Kommando zum Programmierung des Flash-Chips</summary>
        public FlashProtocolCommandResult Program(UInt32 address, Byte[] data, Int32 offset, Int32 length, ref UInt16 index, UInt16 count) {
            // One flush covers the whole transfer; chunks and retries do not flush again, apart
            // from the flush inside RecoverFromFailure.
            this.Port.Flush();
            // remaining counts bytes still to send, so length - remaining is the byte position of
            // the current chunk relative to offset.
            Int32 remaining = length;

            FlashProtocolCommandResult result = FlashProtocolCommandResult.NoResult;

            // The do-while always sends at least one chunk, so a length of 0 still sends a header
            // with zero words and a frame holding only the 2 CRC bytes.
            do {
                Int32 chunkLength = Math.Min(remaining, 512);
                // The address advances in 16-bit words, half the byte position. Example with
                // length 1200: chunks of 512, 512 and 176 bytes go to address, address + 256 and
                // address + 512 with word counts 256, 256 and 88. An odd chunk length is truncated
                // when halved. The block field is the current index, which ExecuteProgram uses to
                // match replies.
                CommandHeader header = new CommandHeader(CommandHeaderFlashCode.Program, index, address + (UInt32)(length - remaining) / 2, (UInt16)(chunkLength / 2));
                // Two bytes beyond the chunk hold its CRC.
                Byte[] sendData = new Byte[chunkLength + 2];
                // The chunk is copied from data at offset plus the bytes already sent; the
                // following step computes the CRC over only these chunk bytes and writes it into
                // the last two bytes in BitConverter's byte order.
                Buffer.BlockCopy(data, offset + length - remaining, sendData, 0, chunkLength);

                // Datenframe mit einer Prüfsumme versehen
                Buffer.BlockCopy(BitConverter.GetBytes(Bytes.Crc16(sendData, 0, sendData.Length - 2)), 0, sendData, sendData.Length - 2, 2);

                // Up to five attempts per chunk; each attempt sends header and payload again.
                for (Int32 i = 0; i < 5; i++) {
                    // Each attempt may take count * 5000 ms, so 5 s when count is 1.
                    result = this.ExecuteProgram(header, sendData, count * 5000);

                    if ((result & FlashProtocolCommandResult.FlashSuccess) == FlashProtocolCommandResult.FlashSuccess) {
                        break;
                    }

                    // No recovery follows the fifth attempt, and a failed recovery stops retrying
                    // too; either way result keeps the flags of the last attempt.
                    if ((i == 4) || (this.RecoverFromFailure(5000) == false)) {
                        break;
                    }
                }

                // Blockweiterzählung
                index += 1;
                // index was advanced even if the chunk failed, so the caller's index ends one past
                // the last block tried. The loop continues only while the last chunk reached
                // FlashSuccess and bytes remain.
                remaining -= chunkLength;
            } while ((remaining > 0) && ((result & FlashProtocolCommandResult.FlashSuccess) == FlashProtocolCommandResult.FlashSuccess));

            // Only the last chunk's result is returned, but since any failed chunk ends the loop,
            // FlashSuccess here means every chunk succeeded.
            return result;
        }

        /// <summary>Kommando zum Programmierung des Flash-Chips</summary>
        public FlashProtocolCommandResult Program(UInt32 address, Byte[] data, Int32 offset, Int32 length, ref UInt16 index) {
            // A count of 1 gives each attempt a 5000 ms timeout.
            return this.Program(address, data, offset, length, ref index, 1);
        }

        /// <summary>Kommando zum Programmierung des Flash-Chips</summary>
        private FlashProtocolCommandResult ExecuteProgram(CommandHeader header, Byte[] data, Int32 duration) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;

            // commandEnd bounds the whole attempt, and replyDeadline allows 2 s for the first
            // echo.
            DateTime commandEnd = DateTime.Now.AddMilliseconds(duration);
            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            // Kommandotimeout nicht abgelaufen?
            while (commandEnd > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Datenrückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    // All patterns carry the header's block number, so echoes for other blocks are
                    // not matched. The payload is sent right after the header echo; since the echo
                    // is cut from the buffer first, it cannot trigger a second send on the next
                    // receipt.
                    if (this.FindPattern(totalBuffer, out found, header.Block, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;
                        // Same trim as in ExecuteErase: the echo and earlier bytes are dropped.
                        totalBuffer = Bytes.Extract(totalBuffer, found + 6 /* rückspiegelung */, totalBuffer.Length - found - 6 /* rückspieungen */);

                        // Nutzdaten senden (2 Byte für CRC werden mit auf das Ziel übertragen)
                        this.SendData(data);
                    } else if (this.FindPattern(totalBuffer, out found, header.Block, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                        // Kommando-Abbruch
                        returnResult |= FlashProtocolCommandResult.HeaderFailure;

                        // A refused header ends the attempt before any payload is sent, and
                        // Program then retries.
                        return returnResult;
                    }

                    // Datenrücksendung in der Kommunikationsmeldung finden
                    if (this.FindPattern(totalBuffer, out found, header.Block, DATA_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.DataSuccess;
                        // The data echo is cut the same way, so the final flash pattern is
                        // searched only in bytes after it.
                        totalBuffer = Bytes.Extract(totalBuffer, found + 6 /* rückspiegelung */, totalBuffer.Length - found - 6 /* rückspieungen */);
                    } else if (this.FindPattern(totalBuffer, out found, header.Block, DATA_TRANSMIT, COMMAND_FAILURE) == true) {
                        // Kommando-Abbruch
                        returnResult |= FlashProtocolCommandResult.DataFailure;

                        // A data failure usually means the target rejected the payload, and
                        // Program retries the whole chunk.
                        return returnResult;
                    }

                    // Datencrc in der Endmeldung finden
                    if (this.FindPattern(totalBuffer, out found, header.Block, FLASH_EXECUTION, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.FlashSuccess;

                        // A flash success pattern for this block ends the attempt even if no
                        // header or data echo was matched before it.
                        return returnResult;
                    } else if (this.FindPattern(totalBuffer, out found, header.Block, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                        // Kommando-Abbruch
                        returnResult |= FlashProtocolCommandResult.FlashFailure;

                        return returnResult;
                    }
                } else {
                    // Nur Fehlerbedingungen, wenn die Ausführung noch nicht rückgespiegelt wurde
                    if (((returnResult & FlashProtocolCommandResult.HeaderSuccess) != FlashProtocolCommandResult.HeaderSuccess) && ((returnResult & FlashProtocolCommandResult.DataSuccess) != FlashProtocolCommandResult.DataSuccess) && (replyDeadline < DateTime.Now)) {
                        // The 2 s early exit applies only while neither a header nor a data echo
                        // has been seen; after either, waiting continues to commandEnd. This loop
                        // polls every 1 ms.
                        return returnResult;
                    }

                    // Kurzes inaktives Intervall
                    Thread.Sleep(1);
                }
            }

            // Timing out returns the flags gathered so far without FlashSuccess, which makes
            // Program retry the chunk.
            return returnResult;
        }

        /// <summary>Kommando zum Abbrechen der Flashprogrammierung</summary>
        public FlashProtocolCommandResult Abort(UInt16 count) {
            Port.Flush();
            // The header carries block 0xffff, address 0xffffffff and zero words. The timeout is
            // 1000 * count ms, so 1 s for count 1.
            return this.ExecuteAbort(new CommandHeader(CommandHeaderFlashCode.Abort, 0xffff, 0xffffffff, 0), 1000 * count);
        }

        /// <summary>Kommando zum Abbrechen der Flashprogrammierung</summary>
        public FlashProtocolCommandResult Abort() {
            return this.Abort(1);
        }

        /// <summary>Kommando zum Abbrechen der Flashprogrammierung</summary>
        private FlashProtocolCommandResult ExecuteAbort(CommandHeader header, Int32 duration) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;

            // There is no separate reply deadline, so the method waits until commandEnd unless a
            // failure echo arrives.
            DateTime commandEnd = DateTime.Now.AddMilliseconds(duration);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            // Kommandotimeout nicht abgelaufen?
            while (commandEnd > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    // Only a header failure echo with block 0xffff is recognised, and no success
                    // pattern exists. A normal abort therefore returns FeedbackReceipt, if
                    // anything arrived, or NoResult once commandEnd passes. The buffer is never
                    // trimmed here.
                    if (this.FindPattern(totalBuffer, out found, 0xffff, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderFailure;

                        return returnResult;
                    }
                } else {
                    // Kurzes inaktives Intervall
                    Thread.Sleep(100);
                }
            }

            return returnResult;
        }

        /// <summary>Kommando zum Auslesen des Speichers</summary>
        public FlashProtocolCommandResult GetMemory(UInt32 address, UInt16 words, out Byte[] data) {
            Port.Flush();
            // Address and word count go into the header with block 0.
            return this.ExecuteGetMemory(new CommandHeader(CommandHeaderFlashCode.GetMemory, 0, address, words), out data);
        }

        /// <summary>Kommando zum Auslesen des Speichers</summary>
        private FlashProtocolCommandResult ExecuteGetMemory(CommandHeader header, out Byte[] data) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;
            // data stays null unless a complete reply with a matching command echo arrives.
            data = null;

            // The timeout allows 4 ms per header.Length unit plus 1 s, so 1400 ms for a Length of
            // 100.
            DateTime commandEnd = DateTime.Now.AddMilliseconds(header.Length * 4 + 1000);
            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            // Kommandotimeout nicht abgelaufen?
            while (commandEnd > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    // Unlike erase and program, the buffer is not trimmed, so each receipt
                    // searches the whole accumulated buffer from the start and a long reply can
                    // arrive over several reads.
                    if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;

                        // The reply layout after the match at found is: 6 pattern bytes, a command
                        // echo word at found + 6, data from found + 12 of Length * 2 bytes, then a
                        // 2-byte CRC. That totals Length * 2 + 14 bytes, so 214 bytes for a Length
                        // of 100. Until the echo word equals the header's command, the method
                        // keeps waiting.
                        if ((totalBuffer.Length - found) >= (header.Length * 2 + 14) && BitConverter.ToUInt16(totalBuffer, found + 6 /* rückspiegelung */) == (UInt16)header.Command) {
                            data = Bytes.Extract(totalBuffer, found + 12 /* header */, header.Length * 2);

                            // Prüfsumme verifizieren
                            if (Bytes.Crc16(data) != BitConverter.ToUInt16(totalBuffer, found + header.Length * 2 + 12)) {
                                // A CRC mismatch returns FeedbackReceipt and HeaderSuccess without
                                // MemorySuccess, while data keeps the extracted bytes, so callers
                                // must test MemorySuccess and not data != null.
                                return returnResult;
                            }

                            returnResult |= FlashProtocolCommandResult.MemorySuccess;

                            return returnResult;
                        } else if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                            // While the full reply is not yet present, a flash failure pattern
                            // with block 0 ends the read with MemoryFailure; otherwise reading
                            // goes on.
                            returnResult |= FlashProtocolCommandResult.MemoryFailure;

                            return returnResult;
                        }
                    } else if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                            // The header failure echo is checked only when no success echo is in
                            // the buffer.
                            returnResult |= FlashProtocolCommandResult.HeaderFailure;

                            return returnResult;
                    }
                } else {
                    // Nur Fehlerbedingungen, wenn die Ausführung noch nicht rückgespiegelt wurde
                    if (((returnResult & FlashProtocolCommandResult.HeaderSuccess) != FlashProtocolCommandResult.HeaderSuccess) && (replyDeadline < DateTime.Now)) {
                        // After the header echo, silence no longer ends the read early; waiting
                        // continues until commandEnd.
                        return returnResult;
                    }

                    // Kurzes inaktives Intervall
                    Thread.Sleep(100);
                }
            }

            return returnResult;
        }

        /// <summary>Kommando zum Auslesen des Prozessortyps</summary>
        public FlashProtocolCommandResult GetCpuType(out String type) {
            Port.Flush();
            UInt16 processor;
            UInt16 revision;

            // The header carries block 0, address 0 and zero words; the reply returns two values.
            FlashProtocolCommandResult result = this.ExecuteGetCpuType(new CommandHeader(CommandHeaderFlashCode.GetCpuType, 0, 0, 0), out processor, out revision);
            // type is built even when the read failed, from processor 0. Enum ToString yields the
            // member name, or the number as text when no member matches.
            type = ((FlashProgramTargetProcessor)processor).ToString();

            if (revision > 0) {
                // Revision 1 gives "-A" and revision 2 gives "-B", since 0x40 + 1 is 'A'; revision
                // 0 adds nothing.
                type += String.Format("-{0}", (char)(0x40 + revision));
            }

            // The command result is passed on unchanged, so callers must check ReadSuccess before
            // trusting type.
            return result;
        }

        /// <summary>Kommando zum Auslesen des Prozessortyps</summary>
        private FlashProtocolCommandResult ExecuteGetCpuType(CommandHeader header, out UInt16 processor, out UInt16 revision) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;

            revision = 0;
            processor = 0;

            // One 2 s deadline covers the whole exchange, even after the header echo, unlike
            // GetMemory's length-based timeout.
            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            while (replyDeadline > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;

                        // Twelve bytes from found cover the 6 pattern bytes, the command echo at
                        // +6, the processor word at +8 and the revision word at +10, each read in
                        // BitConverter's byte order.
                        if ((totalBuffer.Length - found) >= 12 && BitConverter.ToUInt16(totalBuffer, found + 6 /* rückspiegelung */) == (UInt16)header.Command) {
                            processor = BitConverter.ToUInt16(totalBuffer, found + 8 /* header */);
                            revision = BitConverter.ToUInt16(totalBuffer, found + 10 /* count */);

                            returnResult |= FlashProtocolCommandResult.ReadSuccess;

                            return returnResult;
                        } else if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.ReadFailure;

                            return returnResult;
                        }
                    } else if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.HeaderFailure;

                            return returnResult;
                    }
                } else {
                    Thread.Sleep(100);
                }
            }

            // Timing out leaves processor and revision at 0 and returns the flags gathered so far
            // without ReadSuccess.
            return returnResult;
        }

        /// <summary>Kommando zum Auslesen der Selvinex-Version</summary>
        public FlashProtocolCommandResult GetVersionSelvinex(out UInt32 version) {
            Port.Flush();
            // The header carries block 0, address 0 and zero words.
            return this.ExecuteGetVersionSelvinex(new CommandHeader(CommandHeaderFlashCode.GetVersionSelvinex, 0, 0, 0), out version);
        }

        /// <summary>Kommando zum Auslesen der Selvinex-Version</summary>
        private FlashProtocolCommandResult ExecuteGetVersionSelvinex(CommandHeader header, out UInt32 version) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;
            version = 0;

            // A fixed 2 s deadline covers the whole exchange.
            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            while (replyDeadline > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;

                        if ((totalBuffer.Length - found) >= 12 && BitConverter.ToUInt16(totalBuffer, found + 6 /* rückspiegelung */) == (UInt16)header.Command) {
                            // The UInt32 spans found + 8 through found + 11, exactly the bytes the
                            // 12-byte length check guarantees.
                            version = BitConverter.ToUInt32(totalBuffer, found + 8 /* header */);

                            returnResult |= FlashProtocolCommandResult.ReadSuccess;

                            return returnResult;
                        } else if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.ReadFailure;

                            return returnResult;
                        }
                    } else if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.HeaderFailure;

                            return returnResult;
                    }
                } else {
                    Thread.Sleep(100);
                }
            }

            // Timing out leaves version at 0 and returns without ReadSuccess.
            return returnResult;
        }

        /// <summary>Kommando zum Auslesen der TI-Version</summary>
        public FlashProtocolCommandResult GetVersionTi(out UInt32 version) {
            Port.Flush();
            // Same exchange as GetVersionSelvinex, differing only in the command code placed in
            // the header.
            return this.ExecuteGetVersionTi(new CommandHeader(CommandHeaderFlashCode.GetVersionTi, 0, 0, 0), out version);
        }

        /// <summary>Kommando zum Auslesen der TI-Version</summary>
        private FlashProtocolCommandResult ExecuteGetVersionTi(CommandHeader header, out UInt32 version) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;
            version = 0;

            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            while (replyDeadline > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;

                        // Reply layout and length check match ExecuteGetVersionSelvinex: command
                        // echo at +6 and a 4-byte version at +8.
                        if ((totalBuffer.Length - found) >= 12 && BitConverter.ToUInt16(totalBuffer, found + 6 /* rückspiegelung */) == (UInt16)header.Command) {
                            version = BitConverter.ToUInt32(totalBuffer, found + 8 /* header */);

                            returnResult |= FlashProtocolCommandResult.ReadSuccess;

                            return returnResult;
                        } else if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.ReadFailure;

                            return returnResult;
                        }
                    } else if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.HeaderFailure;

                            return returnResult;
                    }
                } else {
                    Thread.Sleep(100);
                }
            }

            // Timing out leaves version at 0 and returns without ReadSuccess.
            return returnResult;
        }

        /// <summary>Kommando zum Auslesen der Hardware-ID</summary>
        public FlashProtocolCommandResult GetHardwareId(out UInt16 id) {
            Port.Flush();
            // The header carries block 0, address 0 and zero words.
            return this.ExecuteGetHardwareId(new CommandHeader(CommandHeaderFlashCode.GetHardwareId, 0, 0, 0), out id);
        }

        /// <summary>Kommando zum Auslesen der Hardware-ID</summary>
        private FlashProtocolCommandResult ExecuteGetHardwareId(CommandHeader header, out UInt16 id) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;
            id = 0;

            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            while (replyDeadline > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;

                        if ((totalBuffer.Length - found) >= 12 && BitConverter.ToUInt16(totalBuffer, found + 6 /* rückspiegelung */) == (UInt16)header.Command) {
                            // Only the word at found + 8 is read; the length check also requires
                            // the two bytes after it, which stay unused.
                            id = BitConverter.ToUInt16(totalBuffer, found + 8 /* header */);

                            returnResult |= FlashProtocolCommandResult.ReadSuccess;

                            return returnResult;
                        } else if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.ReadFailure;

                            return returnResult;
                        }
                    } else if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.HeaderFailure;

                            return returnResult;
                    }
                } else {
                    Thread.Sleep(100);
                }
            }

            // Timing out leaves id at 0 and returns without ReadSuccess.
            return returnResult;
        }

        /// <summary>Kommando zum Auslesen der Anzahl von Bauteilen</summary>
        public FlashProtocolCommandResult GetCpuCount(out UInt16 count) {
            Port.Flush();
            // The header carries block 0, address 0 and zero words.
            return this.ExecuteGetCpuCount(new CommandHeader(CommandHeaderFlashCode.GetCpuCount, 0, 0, 0), out count);
        }

        /// <summary>Kommando zum Auslesen der Anzahl von Bauteilen</summary>
        private FlashProtocolCommandResult ExecuteGetCpuCount(CommandHeader header, out UInt16 count) {
            FlashProtocolCommandResult returnResult = FlashProtocolCommandResult.NoResult;
            count = 0;

            DateTime replyDeadline = DateTime.Now.AddSeconds(2);

            // Kommandoheader absenden
            this.SendData(header.GetSequence());
            Byte[] totalBuffer = null;

            while (replyDeadline > DateTime.Now) {
                Byte[] receiveBuffer;

                // Daten empfangen?
                if (this.ReceiveData(out receiveBuffer) == true) {
                    // Es wurde eine Rückspiegelung registriert
                    returnResult |= FlashProtocolCommandResult.FeedbackReceipt;
                    totalBuffer = Bytes.Combine(totalBuffer, receiveBuffer);

                    // Rückspiegelung in der Kommunikationsmeldung finden
                    Int32 found;

                    if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_SUCCESS) == true) {
                        // Muster wurde gefunden
                        returnResult |= FlashProtocolCommandResult.HeaderSuccess;

                        if ((totalBuffer.Length - found) >= 12 && BitConverter.ToUInt16(totalBuffer, found + 6 /* rückspiegelung */) == (UInt16)header.Command) {
                            // As with the hardware ID, one word at found + 8 is read, and the
                            // required bytes at +10 and +11 are not used.
                            count = BitConverter.ToUInt16(totalBuffer, found + 8 /* header */);

                            returnResult |= FlashProtocolCommandResult.ReadSuccess;

                            return returnResult;
                        } else if (this.FindPattern(totalBuffer, out found, 0, FLASH_EXECUTION, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.ReadFailure;

                            return returnResult;
                        }
                    } else if (this.FindPattern(totalBuffer, out found, 0, HEADER_TRANSMIT, COMMAND_FAILURE) == true) {
                            returnResult |= FlashProtocolCommandResult.HeaderFailure;

                            return returnResult;
                    }
                } else {
                    Thread.Sleep(100);
                }
            }

            // Timing out leaves count at 0 and returns without ReadSuccess.
            return returnResult;
        }

        /// <summary>Sendet Daten an das Ziel</summary>
        protected abstract void SendData(Byte[] data);

        /// <summary>Empfängt Daten von einem Ziel</summary>
        protected abstract Boolean ReceiveData(out Byte[] data);
    }
}
