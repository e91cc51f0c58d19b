/*
 * Carries requests and responses over a CAN port. Requests go to identifier 0x500 OR the device
 * address and are split by SplitRequest when they exceed one frame. ReceiveResponse rebuilds
 * responses, keeping a list of pending fragments per source address, taken from the low identifier
 * byte. Each frame starts with a count byte and a command or fragment code; fragments must show
 * counts that fall by the previous payload length and are joined when the end fragment arrives.
 * Invalid frames, and fragment sequences that break or go a second without progress, are reported
 * through OnDataTrash and OnFragmentationTrash.
 */
using Selvinex.Common;
using Selvinex.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Selvinex.SMP
{
    /// <summary>
    /// Класс совмещающий информационный объект SMP и сам интерфейс.
    /// </summary>
    internal partial class CanSocket : FragmentationSocket
    {
        #region Внутренние классы

        /// <summary>
        /// Класс события, информирующего о выбросе чужеродных кадров.
        /// </summary>
        public partial class DataTrashEvent : Common.TimeEvent
        {
            /// <summary>
            /// Конструктор класса.
            /// </summary>
            public DataTrashEvent(CanSocket sender, CanFrame frame) : base(sender)
            {
                // Keeps the frame that ReceiveResponse rejected for failing ValidFragment, so
                // listeners can inspect it.
                Frame = frame;
            }
            /// <summary>
            /// Кадр данных для анализа.
            /// </summary>
            private CanFrame frame;
            /// <summary>
            /// Кадр данных для анализа.
            /// </summary>
            public CanFrame Frame
            {
                get
                {
                    return frame;
                }
                private set
                {
                    frame = value;
                }
            }
            /// <summary>
            /// Возвращает строку с описанием объекта.
            /// </summary>
            /// <returns>Строка с описанием объекта.</returns>
            public override string ToString()
            {
                // The text is the base event description followed by the frame, joined by
                // Strings.WordSequence.
                return Strings.WordSequence(base.ToString(), Frame);
            }
        }
        /// <summary>
        /// Класс события, информирующего о выбросе фрагментированных кадров.
        /// </summary>
        public partial class FragmentationTrashEvent : TimeEvent
        {
            /// <summary>
            /// Конструктор класса.
            /// </summary>
            public FragmentationTrashEvent(CanSocket sender, CanFrame frame) : base(sender)
            {
                // Each event carries one frame; FlushFragmentation raises one event per discarded
                // frame, oldest first.
                Frame = frame;
            }
            /// <summary>
            /// Кадр данных для анализа.
            /// </summary>
            private CanFrame frame;
            /// <summary>
            /// Кадр данных для анализа.
            /// </summary>
            public CanFrame Frame
            {
                get
                {
                    return frame;
                }
                private set
                {
                    frame = value;
                }
            }
            /// <summary>
            /// Возвращает строку с описанием объекта.
            /// </summary>
            /// <returns>Строка с описанием объекта.</returns>
            public override string ToString()
            {
                // Same format as DataTrashEvent: base text followed by the discarded frame.
                return Strings.WordSequence(base.ToString(), Frame);
            }
        }

        #endregion
        #region Внутренние переменные

        /// <summary>
        /// Ассоциативный массив коллекций частей пакетов.
        /// </summary>
        private System.Collections.Generic.List<CanFrame>[] buffer;
        /// <summary>
        ///Счётчик сроков годности частей пакетов.
        /// </summary>
        private DateTime expiration;
        /// <summary>
        /// Подписчики события выброса чужеродных кадров.
        /// </summary>
        private Action<DataTrashEvent> onDataTrash;
        /// <summary>
        /// Подписчики события выброса фрагментированных кадров.
        /// </summary>
        private Action<FragmentationTrashEvent> onFragmentationTrash;

        #endregion
        #region Конструкторы класса
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="port">Имя проводника данных.</param>
        public CanSocket(CanPort port) : base(port)
        {
            // One list per possible low identifier byte, 256 in all, so fragments from different
            // addresses are assembled independently.
            buffer = new List<CanFrame>[byte.MaxValue + 1];
            // MaxValue means nothing is pending, so the expiry check at the end of ReceiveResponse
            // cannot fire.
            expiration = DateTime.MaxValue;
            // Starting from empty delegates lets the events be invoked without null checks; the
            // add and remove accessors combine onto these.
            onDataTrash = delegate(DataTrashEvent data) { };
            onFragmentationTrash = delegate(FragmentationTrashEvent data) { };
            for (int i = 0; i < buffer.Length; i++) buffer[i] = new List<CanFrame>();
        }
        /// <summary>
        /// Задевает проводник данных для работы с сокетом протокола Selvinex Management Protocol.
        /// </summary>
        protected override void InitializeSocket()
        {
            // The port is opened before the two Accept calls are made on it.
            Port.Open(); (Port as CanPort).Accept(0x300, 0x3ff);
            (Port as CanPort).Accept(0x700, 0x7ff);
        }
        /// <summary>
        /// Сбрасывает проводник данных в изначальное состояние после какого-то несчастья.
        /// </summary>
        protected override void ResetSocket()
        {
            // Drops the port's pending input and every partial fragment list. No trash events are
            // raised here, so the next response starts from empty lists.
            Port.Flush();
            foreach (List<CanFrame> frames in buffer) frames.Clear();
        }

        #endregion
        #region Обращения управляющей команды к устройствам

        /// <summary>
        /// Отправляет устройству управляющую команду.
        /// </summary>
        /// <param name="request">Запрашиваемая команда.</param>
        protected override void SendRequest(RequestMessage request)
        {
            // The identifier is 0x500 OR the address; for example, address 0x12 gives 0x512.
            // Frames are sent in the order SplitRequest builds them, start fragment first.
            foreach (CanFrame frame in SplitRequest(request, (uint)(0x500 | request.Address))) (Port as CanPort).Send(frame);
        }
        /// <summary>
        /// Принимает ответ устройства из порта.
        /// </summary>
        /// <param name="response">Принятый ответ или null.</param>
        protected override void ReceiveResponse(out ResponseMessage response)
        {
            // Consumes frames until one response is complete or the port has none left. One call
            // may process several frames and leave later ones queued.
            response = null;
            CanFrame frame;
            while (response == null && (Port as CanPort).Receive(out frame))
                if (ValidFragment(frame.Data, CanPort.LENGTH))
                {
                    // Fragment state is keyed by the identifier's low byte, so fragmented
                    // responses from different addresses may interleave.
                    List<CanFrame> frames = buffer[(byte)frame.Identifier];
                    // A start fragment reports and discards any unfinished sequence for that
                    // address, then begins a new one. The single expiration time shared by all
                    // addresses moves to one second from now.
                    if (frame.Data[1] == (byte)SmpCmdCode.FRAG_START)
                    {
                        FlushFragmentation(frames);
                        frames.Add(frame);
                        expiration = DateTime.Now.AddSeconds(1);
                    }
                    else if (frame.Data[1] == (byte)SmpCmdCode.FRAG_MIDDLE)
                    {
                        // Byte 0 counts the bytes still to come. The next fragment must show a
                        // count smaller by the previous frame's payload, its length minus the two
                        // header bytes; with 8-byte frames, counts 15 then 9 pass.
                        if (frames.Count > 0 && (frames[frames.Count - 1].Data[0] - frame.Data[0]) == (frames[frames.Count - 1].Data.Length - 2))
                        {
                            frames.Add(frame);
                            expiration = DateTime.Now.AddSeconds(1);
                        }
                        else
                        {
                            // On a break in the sequence, the offending frame is added before the
                            // list is flushed, so it is reported as well.
                            frames.Add(frame);
                            FlushFragmentation(frames);
                        }
                    }
                    else if (frame.Data[1] == (byte)SmpCmdCode.FRAG_END)
                    {
                        if (frames.Count > 0 && (frames[frames.Count - 1].Data[0] - frame.Data[0]) == (frames[frames.Count - 1].Data.Length - 2))
                        {
                            // The buffer holds the start count minus one for the command byte.
                            // Start payload begins at offset 3, middle payloads at 2, and the end
                            // frame adds exactly its count of bytes. With 8-byte frames and counts
                            // 15, 9, 3, that gives 5+6+3 = 14 bytes.
                            byte[] data = new byte[frames[0].Data[0] - 1]; int length = frames[0].Data.Length - 3;
                            Buffer.BlockCopy(frames[0].Data, 3, data, 0, length);
                            for (int i = 1; i < frames.Count; i++)
                            {
                                Buffer.BlockCopy(frames[i].Data, 2, data, length, frames[i].Data.Length - 2);
                                length += frames[i].Data.Length - 2;
                            }
                            Buffer.BlockCopy(frame.Data, 2, data, length, frame.Data[0]);
                            // The command comes from byte 2 of the start frame. Clearing the list
                            // lets the next start begin empty; the end frame itself was never
                            // added.
                            response = ResponseMessage.Interpret((byte)frame.Identifier, (SmpCmdCode)frames[0].Data[2], data);
                            frames.Clear();
                        }
                        else
                        {
                            frames.Add(frame);
                            FlushFragmentation(frames);
                        }
                    }
                    else
                    {
                        // Any other code is a single-frame response, so pending fragments from
                        // that address are discarded. The payload starts at offset 2 and is the
                        // count minus the command byte; count 3 gives 2 bytes.
                        FlushFragmentation(frames);
                        response = ResponseMessage.Interpret((byte)frame.Identifier, (SmpCmdCode)frame.Data[1], frame.Data, 2, frame.Data[0] - 1);
                    }
                }
                else
                {
                    // Frames that fail ValidFragment never reach the fragment lists.
                    onDataTrash(new DataTrashEvent(this, frame));
                }
            // Expiry is checked once per call, after the loop. If a second has passed since the
            // last accepted fragment, every address's list is flushed and the timer is disarmed.
            if (expiration < DateTime.Now)
            {
                foreach (List<CanFrame> frames in buffer) FlushFragmentation(frames);
                expiration = DateTime.MaxValue;
            }
        }
        /// <summary>
        /// Регистрирует подписичка на событие.
        /// Вызывающийся при получении блока данных не распознаного модулем.
        /// </summary>
        public event Action<DataTrashEvent> OnDataTrash
        {
            add
            {
                // Lock-free add: combine onto a snapshot and publish with CompareExchange,
                // retrying if another thread changed the field in between, so concurrent
                // subscriptions are not lost.
                Action<DataTrashEvent> handler = onDataTrash;
                Action<DataTrashEvent> composition;
                do
                {
                    composition = handler;
                    Action<DataTrashEvent> delegation = (Action<DataTrashEvent>)Delegate.Combine(composition, value);
                    handler = Interlocked.CompareExchange(ref onDataTrash, delegation, composition);
                } while (handler != composition);
            }
            remove
            {
                // The same retry loop with Delegate.Remove; removing a handler that was never
                // added leaves the list unchanged.
                Action<DataTrashEvent> handler = onDataTrash;
                Action<DataTrashEvent> composition;
                do
                {
                    composition = handler;
                    Action<DataTrashEvent> delegation = (Action<DataTrashEvent>)Delegate.Remove(composition, value);
                    handler = Interlocked.CompareExchange(ref onDataTrash, delegation, composition);
                } while (handler != composition);
            }
        }
        /// <summary>
        /// Этот метод блочит поток выполнения до момента выполнения команды.
        /// </summary>
        /// <param name="request">Интерфейс отправки комманд.</param>
        /// <param name="response">Интерфейс получения ответов.</param>
        protected override void QueryCommand(RequestMessage request, out ResponseMessage response)
        {
            // Sends, then polls Receive until a response accepted by request.CanTrigger arrives;
            // responses it rejects are consumed and ignored.
            Send(request);
            // Waits the request's Processing milliseconds, but never less than 1000. For example,
            // 300 still waits one second and 5000 waits five. On timeout, response is null.
            DateTime ended = DateTime.Now.AddMilliseconds(Math.Max(request.Processing, 1000));
            while (ended > DateTime.Now)
            {
                if (Receive(out response) && request.CanTrigger(response)) return;
                System.Threading.Thread.Sleep(0);
            }
            response = null;
        }
        /// <summary>
        /// Ищет участников группы опросом определенной команды.
        /// </summary>
        /// <param name="command">Определенная команда</param>
        /// <returns>Массив адресов опрошенных участников.</returns>
        protected override byte[] SearchMembers(SmpCmdCode command)
        {
            // Collects the distinct low identifier bytes of valid replies to a command broadcast
            // to every address.
            List<byte> members = new List<byte>();
            foreach (List<CanFrame> frames in buffer) frames.Clear();
            // A frame with identifier 0 and length 0 goes out first. If that send throws, the
            // exception is swallowed and the method waits one second before probing.
            try { (Port as CanPort).Send(new CanFrame(0, 0)); }
            catch { System.Threading.Thread.Sleep(1000); }              //Кнопка сброса на подсос
            // Each probe is a single-frame request with count 1 and the command byte, sent to
            // 0x500 OR the address. address is a uint so the loop can end after 255.
            for (uint address = 0; address <= byte.MaxValue; address++) (Port as CanPort).Send(new CanFrame(0x500 | address, new byte[] { 1, (byte)command }));
            DateTime ended = DateTime.Now.AddSeconds(1);
            while (ended > DateTime.Now)
            {
                // Polls every 100 ms for about a second. Any valid frame counts, each identifier
                // byte once. Invalid frames are skipped without trash events.
                System.Threading.Thread.Sleep(100);          //Ожидание сетевой задержки
                CanFrame frame;
                while ((Port as CanPort).Receive(out frame)) if (ValidFragment(frame.Data, CanPort.LENGTH)) if (members.Contains((byte)frame.Identifier) == false)
                            members.Add((byte)frame.Identifier);
            }
            return members.ToArray();
        }

        #endregion
        #region Внутренние методы

        /// <summary>
        /// Выбрасывает собранные кадры фрагментированного сообщения.
        /// </summary>
        /// <param name="frames">Коллекция собранных кадров.</param>
        private void FlushFragmentation(List<CanFrame> frames)
        {
            // Raises one event per frame, oldest first, removing each as it goes, so the list is
            // empty on return; an empty list raises nothing.
            while (frames.Count > 0)
            {
                this.onFragmentationTrash(new FragmentationTrashEvent(this, frames[0]));
                frames.RemoveAt(0);
            }
        }

        #endregion
        #region Метод и событие для информирования о выбросе кадров.

        /// <summary>
        /// Регистрирует подписичка на событие.
        /// Вызывающиеся при выбросе собранного для обработки кадра, если обработка сорвана.
        /// </summary>
        public event Action<FragmentationTrashEvent> OnFragmentationTrash
        {
            add
            {
                Action<FragmentationTrashEvent> handler = onFragmentationTrash;
                Action<FragmentationTrashEvent> composition;
                do
                {
                    composition = handler;
                    Action<FragmentationTrashEvent> delegation = (Action<FragmentationTrashEvent>)Delegate.Combine(composition, value);
                    handler = Interlocked.CompareExchange(ref onFragmentationTrash, delegation, composition);
                } while (handler != composition);
            }
            remove
            {
                Action<FragmentationTrashEvent> handler = onFragmentationTrash;
                Action<FragmentationTrashEvent> composition;
                do
                {
                    composition = handler;
                    Action<FragmentationTrashEvent> delegation = (Action<FragmentationTrashEvent>)Delegate.Remove(composition, value);
                    handler = Interlocked.CompareExchange(ref onFragmentationTrash, delegation, composition);
                } while (handler != composition);
            }
        }

        #endregion
        #region Метод добавления и удаления слушателей событий

        /// <summary>
        /// Регистрация слушателя на информационных событиях.
        /// </summary>
        /// <param name="listener">Слушатель событий.</param>
        public override void Subscribe(IListener listener)
        {
            // The listener gets the base events plus both trash events. Unsubscribe removes the
            // same pairs, relying on equal OnEvent delegates for the same listener.
            base.Subscribe(listener);
            OnDataTrash += listener.OnEvent;
            OnFragmentationTrash += listener.OnEvent;
        }
        /// <summary>
        /// Отмена регистрации слушателя информационных событий.
        /// </summary>
        /// <param name="listener">Слушатель событий.</param>
        public override void Unsubscribe(IListener listener)
        {
            base.Unsubscribe(listener);
            OnDataTrash -= listener.OnEvent;
            OnFragmentationTrash -= listener.OnEvent;
        }
        #endregion
        #region Статически методы
        /// <summary>
        /// Автоматически разбивает сообщения на части.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <param name="identifier">Адрес устройства, которому направляется запрос.</param>
        /// <returns>Кадры интерфейса CAN.</returns>
        public static CanFrame[] SplitRequest(RequestMessage request, uint identifier)
        {
            // Data up to LENGTH-2 bytes goes as one frame: count (data length plus one for the
            // command), command, data. The (byte) casts wrap counts for data above 254 bytes.
            List<CanFrame> frames = new List<CanFrame>(); CanFrame frame;
            if (request.Data.Length <= (CanPort.LENGTH - 2))
            {
                frame = new CanFrame(identifier, request.Data.Length + 2);
                frame.Data[0] = (byte)(request.Data.Length + 1);
                frame.Data[1] = (byte)request.Command;
                Buffer.BlockCopy(request.Data, 0, frame.Data, 2, request.Data.Length);
                frames.Add(frame);
            }
            else for (int i = 0; ; )
                {
                    // The start frame holds the full count, FRAG_START, the command and LENGTH-3
                    // data bytes. With 8-byte frames and 14 bytes: start count 15 with 5 bytes,
                    // middle count 9 with 6, end count 3 with 3.
                    if (i == 0)
                    {
                        frame = new CanFrame(identifier, CanPort.LENGTH);
                        frame.Data[0] = (byte)(request.Data.Length + 1);
                        frame.Data[1] = (byte)SmpCmdCode.FRAG_START;
                        frame.Data[2] = (byte)request.Command;
                        Buffer.BlockCopy(request.Data, i, frame.Data, 3, frame.Data.Length - 3);
                        i = i + frame.Data.Length - 3;
                    }
                    else if ((i + (CanPort.LENGTH - 2)) < request.Data.Length)
                    {
                        frame = new CanFrame(identifier, CanPort.LENGTH);
                        // Middle and end counts are the bytes still unsent, which is exactly the
                        // decrease ReceiveResponse checks between fragments.
                        frame.Data[0] = (byte)(request.Data.Length - i);
                        frame.Data[1] = (byte)SmpCmdCode.FRAG_MIDDLE;
                        Buffer.BlockCopy(request.Data, i, frame.Data, 2, frame.Data.Length - 2);
                        i = i + frame.Data.Length - 2;
                    }
                    else
                    {
                        // The end frame is only as long as needed: the remaining bytes plus two
                        // header bytes.
                        frame = new CanFrame(identifier, (request.Data.Length - i + 2));
                        frame.Data[0] = (byte)(request.Data.Length - i);
                        frame.Data[1] = (byte)SmpCmdCode.FRAG_END;
                        Buffer.BlockCopy(request.Data, i, frame.Data, 2, request.Data.Length - i);
                        i = request.Data.Length;
                    }
                    frames.Add(frame);
                    // Stops once every data byte is placed; data of exactly LENGTH-1 bytes gives a
                    // start frame and a 2-byte end frame.
                    if (!(i < request.Data.Length)) break;
                }
            return frames.ToArray();
        }

        #endregion
    }
}
