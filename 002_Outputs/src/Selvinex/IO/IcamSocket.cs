/*
 * Wraps a GenericSerial port in a line-based text protocol. Send frames each request as ':' plus
 * its ASCII bytes plus CR LF (13, 10); characters outside ASCII are encoded by Encoding.ASCII as
 * '?'. Receive collects incoming bytes in a 100-byte buffer until a line feed or ';' ends a
 * response, and Query pairs one Send with repeated Receive calls for up to one second. Initialize,
 * Deinitialize, Reset, Send and Receive wrap port exceptions in IcamSocketError and raise a
 * matching event when they succeed. The buffer, its fill count and its expiry time carry over
 * between Receive calls, and Reset clears the fill count.
 */
using System;
using System.Text;
using System.Threading;
using Selvinex.Common;

namespace Selvinex.IO
{
    internal partial class IcamSocket
    {
        // ==============================================  CONSTRUCTORS

        public IcamSocket(GenericSerial port)
        {
            // The buffer size is fixed here. Receive never asks the port for more bytes than the
            // space left, and a buffer filled without a terminator is discarded.
            buffer = new byte[100];
            logger = new DebugLogger(this);
            Port = port;
        }

        // ==============================================  PROPERTIES

        public GenericSerial Port
        {
            get { return port; }
            private set { port = value; }
        }

        // ==============================================  METHODS

        /// <summary>
        /// ポートを開き、
        /// OnInitializeを呼び出します。
        /// </summary>
        /// <exception cref="IcamSocketError">
        /// ポートを開く際の例外が`Exception`に設定されています。
        /// </exception>
        public void Initialize()
        {
            // ポートを開く
            try { Port.Open(); }
            catch (Exception exception) { throw new IcamSocketError(IcamSocketErrorCode.InitializeFailed, this, exception); }

            // エベントハンドラを呼ぶ。
            OnInitialize(new InitializeEvent(this));
        }


        /// <summary>
        /// ポートを閉じ、
        /// OnDeinitializeを呼び出します。
        /// <exception cref="IcamSocketError">
        /// ポートを閉じる際の例外が`Exception`に設定されています。
        /// </exception>
        /// </summary>
        public void Deinitialize()
        {
            // ポートを閉じる
            try { Port.Close(); }
            catch (Exception exception) { throw new IcamSocketError(IcamSocketErrorCode.DeinitializeFailed, this, exception); }

            // エベントハンドラを呼ぶ。
            OnDeinitialize(new DeinitializeEvent(this));
        }

        /// <summary>
        /// 受信済みのデータを削除し、
        /// OnResetを呼び出します。
        /// <exception cref="IcamSocketError">
        /// 受信データを削除する際の例外が`Exception`に設定されています。
        /// </exception>
        /// </summary>
        public void Reset()
        {
            // ポートをフラッシュし、チャージ量をゼロにする
            try { Port.Flush(); }
            catch (Exception exception) { throw new IcamSocketError(IcamSocketErrorCode.ResetFailed, this, exception); }
            // Zeroing the fill count drops any partial response so the next Receive starts a fresh
            // line; the old bytes stay in the array and are overwritten later.
            charge = 0;

            // エベントハンドラを呼ぶ。
            OnReset(new ResetEvent(this));
        }

        /// <summary>
        /// バッファを送信し、
        /// OnSendを使用します。
        /// <exception cref="IcamSocketError">
        /// データ送信時の例外が`Exception`に設定されています。
        /// </exception>
        /// </summary>
        public void Send(string request)
        {
            // 要求【request】を送る
            try { Port.Send(Bytes.Combine(new byte[][] { new byte[] { (byte)':' }, Encoding.ASCII.GetBytes(request), new byte[] { 13, 10 } })); }
            catch (Exception exception) { throw new IcamSocketError(IcamSocketErrorCode.SendFailed, this, exception); }

            // エべントハンドラを呼ぶ
            OnSend(new SendEvent(this, request));
        }

        /// <summary>
        /// 受信を行い、
        /// OnReceiveを使用します。
        /// あるいは
        /// OnTrashを使用します。
        /// <exception cref="IcamSocketError">
        /// 受信時または廃棄時の例外が`Exception`に設定されています。
        /// </exception>
        /// </summary>
        public bool Receive(out string response)
        {
            // response stays null whenever false is returned, whether no terminator was found or
            // the buffered bytes were trashed.
            response = null;

            // データを受信する
            byte[] data;
            // Asking for at most buffer.Length - charge bytes keeps the BlockCopy below inside the
            // array. A null result means nothing arrived, and the terminator scan still runs over
            // what is already buffered. Each arrival moves the expiry to the transfer time of a
            // full buffer plus 100 ms.
            try { Port.Receive(buffer.Length - charge, out data); }
            catch (Exception exception) { throw new IcamSocketError(IcamSocketErrorCode.ReceiveFailed, this, exception); }

            // 受信データをバッファに追加する
            if (data != null)
            {
                // バッファにデータを転送。
                Buffer.BlockCopy(data, 0, buffer, charge, data.Length);
                // チャージ量を更新。
                charge += data.Length;
                // 有効期限を更新。
                expiration = DateTime.Now.AddMilliseconds(Port.TransferTime(buffer.Length) + 100);
            }

            // テルミネータを探す（テルミネータがあったら処理実行）
            for (int i = 0; i < charge; i++)
            {
                // A line feed or ';' ends a response. Example: buffer "OK\r\nAB;" with charge 7
                // stops at i=3, and Trim turns "OK\r" into "OK". charge is reduced inside the
                // BlockCopy arguments to 7-4=3, and "AB;" moves to the front, so the next call
                // returns "AB" with no new data. Only the first terminator is handled per call.
                if (buffer[i] == 10 || buffer[i] == ';')
                {
                    // 応答文字列を作成する
                    response = Strings.FromNullTerminated(buffer, 0, i).Trim();

                    // テルミネータの次から残りのデータをバッファの先頭にコピーする。
                    Buffer.BlockCopy(buffer, i + 1, buffer, 0, charge -= i + 1);

                    // エベントハンドラを呼ぶ
                    OnReceive(new ReceiveEvent(this, response));

                    // Returning here skips the trash check, so bytes left after the terminator are
                    // kept even if the expiry time has passed.
                    return true;
                }
            }

            // チャージ量がバッファサイズと同じならば、データを廃棄。
            // もしくは、有効期限切れならば、データを廃棄。
            if (charge == buffer.Length || (charge > 0 && expiration < DateTime.Now))
            {
                // Reached only when no terminator is buffered: a full buffer can never complete a
                // response, and a partial one older than its expiry is dropped. Handlers get the
                // first charge bytes taken with Bytes.Extract.
                OnTrash(new TrashEvent(this, Bytes.Extract(buffer, charge)));
                charge = 0;
            }

            // 未受信
            return false;
        }

        /// <summary>
        /// コマンドを送信し、
        /// コンパチブル機器からの応答を受信し、
        /// 応答が得られた際はエベントハンドラOnSend/OnReceive/OnQueryを使用します。
        /// そうでもなければ、フラグがfalseになって戻ります。
        /// <exception cref="IcamSocketError">
        /// 送信時、受信時または廃棄時の例外が`Exception`に設定されています。
        /// </exception>
        /// </summary>
        public bool Query(string request, out string response)
        {
            // asciiに変換して送る
            Send(request);

            // 応答に対応する時間は1秒しかない
            DateTime limit = DateTime.Now.AddSeconds(1);

            // 応答を受けるかタイムアウトするまで。
            do
            {
                // Each Receive returns at most one line, and it takes the first terminated line in
                // the buffer, including one left from before this Send. Send and Receive have
                // already raised OnSend and OnReceive, and OnQuery adds the request and response
                // as a pair.
                if (Receive(out response))
                {
                    // 通知
                    OnQuery(new QueryEvent(this, request, response));
                    return true;
                }
                // The limit is checked after each attempt, so at least one Receive always runs;
                // the 1 ms sleep keeps the poll from spinning.
                Thread.Sleep(1);
            }
            while (limit > DateTime.Now);

            // 失敗
            return false;
        }

        /// <summary>
        /// イベントリスナーLを追加する。
        /// </summary>
        public virtual void Subscribe(IListener listener)
        {
            // Attaches one handler to six events. OnTrash is not among them and needs its own
            // subscription. Subscribing twice adds the handler twice, and each event then calls it
            // twice.
            OnInitialize += listener.OnEvent;
            OnDeinitialize += listener.OnEvent;
            OnReset += listener.OnEvent;
            OnSend += listener.OnEvent;
            OnReceive += listener.OnEvent;
            OnQuery += listener.OnEvent;
        }

        /// <summary>
        /// イベントリスナーLを削除する。
        /// </summary>
        public virtual void Unsubscribe(IListener listener)
        {
            // Removes one registration from each event. The no-op default delegates stay, so the
            // events can still be raised without a null check.
            OnInitialize -= listener.OnEvent;
            OnDeinitialize -= listener.OnEvent;
            OnReset -= listener.OnEvent;
            OnSend -= listener.OnEvent;
            OnReceive -= listener.OnEvent;
            OnQuery -= listener.OnEvent;
        }

        /// <summary>
        /// デバッグ用のロガー。
        /// </summary>
        internal DebugLogger logger;

        /// <summary>
        /// 初期化を行った際の通知に使用するイベント。
        /// </summary>
        public event Action<InitializeEvent> OnInitialize = (InitializeEvent a) => { };

        /// <summary>
        /// 受信するデータを一時的に格納するデータ配列
        /// </summary>
        private byte[] buffer;

        /// <summary>
        /// 受信したデータの充填量
        /// </summary>
        private int charge;

        /// <summary>
        /// 受信データの有効期限、時間切れならば古いデータを破棄する。
        /// </summary>
        private DateTime expiration;

        /// <summary>
        /// Backing field of Port, assigned only through the constructor.
        /// </summary>
        private GenericSerial port;

        /// <summary>
        /// 終了処理を行った際の通知に使用するイベント。
        /// </summary>
        public event Action<DeinitializeEvent> OnDeinitialize = (DeinitializeEvent a) => { };

        /// <summary>
        /// リセットを行った際の通知に使用するイベント。
        /// </summary>
        public event Action<ResetEvent> OnReset = (ResetEvent a) => { };

        /// <summary>
        /// 要求を送信した際の通知に使用するイベント処理メソッド。
        /// </summary>
        public event Action<SendEvent> OnSend = (SendEvent a) => { };

        /// <summary>
        /// 削除を行った際の通知に使用するイベント処理メソッド。
        /// </summary>
        public event Action<TrashEvent> OnTrash = (TrashEvent a) => { };

        /// <summary>
        /// 受信を行った際の通知に使用するイベント処理メソッド。
        /// </summary>
        public event Action<ReceiveEvent> OnReceive = (ReceiveEvent a) => { };

        /// <summary>
        /// 問い合わせに応答が得られた際の通知に使用するイベント処理メソッド。
        /// </summary>
        public event Action<QueryEvent> OnQuery = (QueryEvent a) => { };

        // ==============================================  EVENTS

        public class InitializeEvent : TimeEvent
        {
            public InitializeEvent(IcamSocket sender) : base(sender) { }
        }

        public class DeinitializeEvent : TimeEvent
        {
            public DeinitializeEvent(IcamSocket sender) : base(sender) { }
        }

        public class ResetEvent : TimeEvent
        {
            public ResetEvent(IcamSocket sender) : base(sender) { }
        }

        public partial class QueryEvent : TimeEvent
        {
            /// <summary>
            /// Holds the request and the response that Query matched to it.
            /// </summary>
            public QueryEvent(IcamSocket sender, string request, string response) : base(sender)
            {
                Request = request;
                Response = response;
            }
            public override string ToString()
            {
                // Appends request and response to the base description with Strings.WordSequence.
                return Strings.WordSequence(base.ToString(), Request, Response);
            }
            // ==============================================  PROPERTIES
            public string Request
            {
                get { return request; }
                private set { request = value; }
            }

            public string Response
            {
                get { return response; }
                private set { response = value; }
            }
            // ==============================================  PRIVATE
            private string request;
            private string response;
        }

        public partial class ReceiveEvent : TimeEvent
        {
            /// <summary>
            /// Holds the trimmed response text that Receive cut from the buffer.
            /// </summary>
            public ReceiveEvent(IcamSocket sender, string response) : base(sender)
            {
                Response = response;
            }
            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), Response);
            }
            // ==============================================  PROPERTIES
            public string Response
            {
                get { return response; }
                private set { response = value; }
            }
            // ==============================================  PRIVATE
            private string response;
        }

        public partial class SendEvent : TimeEvent
        {
            /// <summary>
            /// Holds the request as given, without the ':' prefix and CR LF that Send adds.
            /// </summary>
            public SendEvent(IcamSocket sender, string request) : base(sender)
            {
                Request = request;
            }
            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), Request);
            }
            // ==============================================  PROPERTIES
            public string Request
            {
                get { return request; }
                private set { request = value; }
            }
            // ==============================================  PRIVATE
            private string request;
        }

        public partial class TrashEvent : TimeEvent
        {
            /// <summary>
            /// Holds the bytes Receive discarded without finding a terminator.
            /// </summary>
            public TrashEvent(IcamSocket sender, byte[] trash) : base(sender)
            {
                Trash = trash;
            }
            public override string ToString()
            {
                // Shows the discarded bytes as hyphen-separated hex pairs, e.g. {0x3A, 0x41}
                // becomes "3A-41".
                return Strings.WordSequence(base.ToString(), BitConverter.ToString(Trash));
            }
            // ==============================================  PROPERTIES
            public byte[] Trash
            {
                get { return trash; }
                private set { trash = value; }
            }
            // ==============================================  PRIVATE
            private byte[] trash;
        }
    }

    /// <summary>
    /// IcamSocketの操作で発生するエラーです。
    /// </summary>
    internal partial class IcamSocketError : ErrorInfo
    {
        // ==============================================  CONSTRUCTORS

        public IcamSocketError(IcamSocketErrorCode code, IcamSocket socket, Exception inner)
            : base(Localizer.GetString(code, socket), inner)
        {
            // Localizer builds the message from the error code and socket before Socket is set;
            // the port exception is kept as the inner exception.
            Socket = socket;
        }

        // ==============================================  PROPERTIES

        public IcamSocket Socket
        {
            get { return socket; }
            private set { socket = value; }
        }
        // ==============================================  PRIVATE
        private IcamSocket socket;
    }

}
