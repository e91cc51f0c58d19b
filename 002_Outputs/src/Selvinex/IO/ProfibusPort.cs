/*
 * Abstract Profibus master port that finds a concrete Hilscher or Siemens port from a text
 * description and passes slave data to the subclass's SendData and ReceiveData. OpenPort stores
 * the configuration the subclass returns. Send and Receive hold the lock on logger during each
 * transfer. Failures from those calls are wrapped in CommunicationPortError with a send or receive
 * code, and only completed transfers raise the OnSend, OnReceive and OnDiagnostics events.
 * Subscribe wires a listener's OnEvent into all three events on top of the base subscription, and
 * Unsubscribe undoes it.
 */
using System;
using Debug = System.Diagnostics;
using Threading = System.Threading;

namespace Selvinex.IO
{
    internal abstract class ProfibusPort: CommunicationPort
    {
        /// <summary>
        /// Schnittstellenart
        /// </summary>
        public const CommunicationPortInterfaceType INTERFACE_TYPE = CommunicationPortInterfaceType.Profibus;

        /// <summary>
        /// Instanzvariablen
        /// </summary>
        ProfibusConfiguration configuration;
        /// <summary>
        /// Each event field starts as a no-op delegate, so it can be invoked without a null check.
        /// The accessors only combine or remove subscriber delegates around it, and this no-op
        /// instance is never handed out, so it stays in the invocation list and the field stays
        /// non-null.
        /// </summary>
        Action<SendEvent> onSend = e => { };
        Action<ReceiveEvent> onReceive = e => { };
        Action<DiagnosticsEvent> onDiagnostics = e => { };

        /// <summary>
        /// Profibus öffnen
        /// </summary>
        /// <returns>Konfiguration</returns>
        protected abstract ProfibusConfiguration OpenProfibus();

        /// <summary>
        /// Daten senden
        /// </summary>
        /// <param name="slave">Slave</param>
        /// <param name="data">Daten</param>
        protected abstract void SendData(ProfibusSlave slave, byte[] data);

        /// <summary>
        /// Daten empfangen
        /// </summary>
        /// <param name="slave">Slave</param>
        /// <param name="data">Daten</param>
        /// <param name="diagnostics">Diagnostics</param>
        protected abstract void ReceiveData(ProfibusSlave slave, out byte[] data, out ProfibusDiagnostics diagnostics);

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="vendor">Hersteller</param>
        /// <param name="channel">Kanal</param>
        protected ProfibusPort(CommunicationPortInterfaceVendor vendor, string channel): base(INTERFACE_TYPE, vendor, channel){}

        /// <summary>
        /// Konfiguration
        /// </summary>
        public ProfibusConfiguration Configuration
        {
            get
            {
                // When Active is false the stored configuration is not handed out, even if one is
                // still held from an earlier open; the caller gets InvalidOperationException
                // instead.
                if (Active) return configuration;
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Laden
        /// </summary>
        /// <param name="s">Zeichenkette</param>
        /// <param name="result">Profibus (null bei Misserfolg)</param>
        /// <returns>Erfolgsmerker</returns>
        public static bool TryParse(string s, out ProfibusPort result)
        {
            // Vorbesetzung
            result = null;

            // Hilscher, Siemens...
            HilscherProfibus hilscher;
            // Hilscher is tried before Siemens and the first parser that accepts the string wins;
            // if neither accepts it, result stays null and false is returned.
            if (HilscherProfibus.TryParse(s, out hilscher)) result = hilscher;
            else
            {
                SiemensProfibus siemens;
                if (SiemensProfibus.TryParse(s, out siemens)) result = siemens;
            }

            // Erfolg
            return result != null;
        }

        /// <summary>
        /// Port öffnen
        /// </summary>
        protected override void OpenPort()
        {
            // The configuration returned here is what the Configuration property hands out while
            // the port is Active.
            configuration = OpenProfibus();
        }

        /// <summary>
        /// Port leeren
        /// </summary>
        protected override void FlushPort()
        {
        }

        /// <summary>
        /// Senden
        /// </summary>
        /// <param name="slave">Slave</param>
        /// <param name="data">Daten</param>
        public void Send(ProfibusSlave slave, byte[] data)
        {
            // Send and Receive lock the same logger object, so a send and a receive on one port
            // never overlap. Any exception from SendData reaches the caller as
            // CommunicationPortError with SendFailed, carrying the original exception, and no
            // OnSend event is raised.
            try
            {
                // Synchronisiert senden
                lock (logger) SendData(slave, data);
            }
            catch (Exception exception)
            {
                throw new CommunicationPortError(ProfibusPortErrorCode.SendFailed, this, exception);
            }

            // Ereignis auslösen
            onSend(new SendEvent(this, slave, data));
        }
        public event Action<SendEvent> OnSend
        {
            // Lock-free add: read the current delegate, build the combined one, and store it with
            // CompareExchange only if the field still holds what was read. If another thread
            // changed it meanwhile, the loop retries with the new value. Every add and remove
            // accessor here follows this pattern.
            add { Action<SendEvent> initial, temporary = onSend; do { initial = temporary; temporary = System.Threading.Interlocked.CompareExchange(ref onSend, (Action<SendEvent>)Delegate.Combine(initial, value), initial); } while (temporary != initial); }
            // Delegate.Remove drops the last occurrence of value, so a handler added twice needs
            // two removals. Removing a handler that is not present leaves the field unchanged, and
            // the loop ends after one pass.
            remove { Action<SendEvent> initial, temporary = onSend; do { initial = temporary; temporary = System.Threading.Interlocked.CompareExchange(ref onSend, (Action<SendEvent>)Delegate.Remove(initial, value), initial); } while (temporary != initial); }
        }

        /// <summary>
        /// Empfangen
        /// </summary>
        /// <param name="slave">Slave (null bei keinen Daten)</param>
        /// <param name="data">Daten (null bei keinen Daten)</param>
        /// <returns>Empfangs-Merker (sonst war die Anforderung unbeantwortet)</returns>
        public bool Receive(ProfibusSlave slave, out byte[] data)
        {
            // Diagnostics can arrive with or without data. OnDiagnostics fires first whenever
            // diagnostics is non-null, then OnReceive fires only when data is non-null, and the
            // result is false when no data came back. For example, an unanswered request that
            // still yields diagnostics raises one event and returns false.
            ProfibusDiagnostics diagnostics;
            // Data and diagnostics come from one locked ReceiveData call; if it throws, the error
            // is wrapped with ReceiveFailed and neither event is raised.
            try
            {
                // Synchronisiert empfangen
                lock (logger) ReceiveData(slave, out data, out diagnostics);
            }
            catch (Exception exception)
            {
                throw new CommunicationPortError(ProfibusPortErrorCode.ReceiveFailed, this, exception);
            }

            // Diag
            if (null != diagnostics) onDiagnostics(new DiagnosticsEvent(this, slave, diagnostics));

            // Ereignis auslösen
            if (null != data) onReceive(new ReceiveEvent(this, slave, data));

            // Erfolg
            return null != data;
        }
        /// <summary>
        /// Raised only for non-null data, after any diagnostics event of the same call.
        /// </summary>
        public event Action<ReceiveEvent> OnReceive
        {
            add { Action<ReceiveEvent> initial, temporary = onReceive; do { initial = temporary; temporary = System.Threading.Interlocked.CompareExchange(ref onReceive, (Action<ReceiveEvent>)Delegate.Combine(initial, value), initial); } while (temporary != initial); }
            remove { Action<ReceiveEvent> initial, temporary = onReceive; do { initial = temporary; temporary = System.Threading.Interlocked.CompareExchange(ref onReceive, (Action<ReceiveEvent>)Delegate.Remove(initial, value), initial); } while (temporary != initial); }
        }
        /// <summary>
        /// Raised only when ReceiveData reports non-null diagnostics.
        /// </summary>
        public event Action<DiagnosticsEvent> OnDiagnostics
        {
            add { Action<DiagnosticsEvent> initial, temporary = onDiagnostics; do { initial = temporary; temporary = System.Threading.Interlocked.CompareExchange(ref onDiagnostics, (Action<DiagnosticsEvent>)Delegate.Combine(initial, value), initial); } while (temporary != initial); }
            remove { Action<DiagnosticsEvent> initial, temporary = onDiagnostics; do { initial = temporary; temporary = System.Threading.Interlocked.CompareExchange(ref onDiagnostics, (Action<DiagnosticsEvent>)Delegate.Remove(initial, value), initial); } while (temporary != initial); }
        }

        /// <summary>
        /// Abonnieren
        /// </summary>
        /// <param name="listener">Empfänger</param>
        public override void Subscribe(Common.IListener listener)
        {
            // base
            base.Subscribe(listener);

            // Ereignis
            OnSend += listener.OnEvent;
            // The same OnEvent method of the listener receives send, receive and diagnostics
            // events.
            OnReceive += listener.OnEvent;
            OnDiagnostics += listener.OnEvent;
        }

        /// <summary>
        /// Kündigen
        /// </summary>
        /// <param name="listener">Empfänger</param>
        public override void Unsubscribe(Common.IListener listener)
        {
            // base
            base.Unsubscribe(listener);

            // Ereignis
            OnSend -= listener.OnEvent;
            // Mirrors Subscribe; a listener subscribed twice must be unsubscribed twice before it
            // leaves every event.
            OnReceive -= listener.OnEvent;
            OnDiagnostics -= listener.OnEvent;
        }
        /// <summary>
        /// Datensatz
        /// </summary>
        public class DiagnosticsEvent: Common.TimeEvent
        {
            /// <summary>
            /// Konstruktor
            /// </summary>
            public DiagnosticsEvent(ProfibusPort sender, ProfibusSlave slave, ProfibusDiagnostics diagnostics): base(sender)
            {
                // Slave and diagnostics are kept as given. ToString reads Slave.Address, so it
                // needs a non-null slave.
                Slave = slave;
                Diagnostics = diagnostics;
            }

            /// <summary>
            /// Slave
            /// </summary>
            public ProfibusSlave Slave { get; private set; }

            /// <summary>
            /// Diagnostics
            /// </summary>
            public ProfibusDiagnostics Diagnostics { get; private set; }

            /// <summary>
            /// Text
            /// </summary>
            /// <returns>Zeichenkette</returns>
            public override string ToString()
            {
                // The text is the base event text followed by the slave address and the
                // diagnostics object's own text.
                return Common.Strings.WordSequence(base.ToString(), Slave.Address, Diagnostics);
            }
        }

        /// <summary>
        /// Datensatz
        /// </summary>
        public class ReceiveEvent: Common.TimeEvent
        {
            /// <summary>
            /// Konstruktor
            /// </summary>
            public ReceiveEvent(ProfibusPort sender, ProfibusSlave slave, byte[] data): base(sender)
            {
                // The data array is kept by reference, not copied, so later changes to the
                // caller's buffer show up in the event.
                Slave = slave;
                Data = data;
            }

            /// <summary>
            /// Slave
            /// </summary>
            public ProfibusSlave Slave { get; private set; }

            /// <summary>
            /// Daten
            /// </summary>
            public byte[] Data { get; private set; }

            /// <summary>
            /// Text
            /// </summary>
            /// <returns>Zeichenkette</returns>
            public override string ToString()
            {
                // BitConverter.ToString writes each byte as two hex digits joined by hyphens, so
                // data {0x01, 0xAB} appears as 01-AB after the base text and the slave address.
                return Common.Strings.WordSequence(base.ToString(), Slave.Address, BitConverter.ToString(Data));
            }
        }

        /// <summary>
        /// Datensatz
        /// </summary>
        public class SendEvent: Common.TimeEvent
        {
            /// <summary>
            /// Konstruktor
            /// </summary>
            public SendEvent(ProfibusPort sender, ProfibusSlave slave, byte[] data): base(sender)
            {
                // As in ReceiveEvent, the sent array is kept by reference.
                Slave = slave;
                Data = data;
            }

            /// <summary>
            /// Slave
            /// </summary>
            public ProfibusSlave Slave { get; private set; }

            /// <summary>
            /// Daten
            /// </summary>
            public byte[] Data { get; private set; }

            /// <summary>
            /// Text
            /// </summary>
            /// <returns>Zeichenkette</returns>
            public override string ToString()
            {
                // Same text layout as ReceiveEvent, with the bytes that were sent.
                return Common.Strings.WordSequence(base.ToString(), Slave.Address, BitConverter.ToString(Data));
            }
        }
    }
}
