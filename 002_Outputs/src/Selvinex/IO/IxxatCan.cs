/*
 * Implements a CAN port on the VCI native API through the Vcinpl wrapper. OpenCan opens a device,
 * controller 0 and channel 0, sets the baud rate and an acceptance filter, and starts the
 * controller; ClosePort releases them in reverse order. The send, receive, flush and filter
 * methods all use those handles and depend on OpenCan having run. TryParse rebuilds a port from
 * its four-word text form, and Find runs IxxatCanScan on a worker thread to list attached device
 * identifiers.
 */
using System;
using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO
{
    /// <summary>
    /// IXXATのインターフェースを使用するＣＡＮポート。
    /// </summary>
    internal partial class IxxatCan : CanPort
    {
        // ==============================================  メソッド

        /// <summary>
        /// デバイスの識別子とボーレートでＣＡＮポートを作成する。
        /// </summary>
        public IxxatCan(long id, CanPortBaudRate rate)
            : base(INTERFACE_VENDOR, ID_PREFIX + id, rate)
        {
            // The base gets ID_PREFIX plus the id as its name, e.g. id 5 gives "Id5", the form
            // TryParse expects as its third word.
            Id = id;
        }

        /// <summary>
        /// 文字列からＣＡＮポートを作成する。
        /// </summary>
        public static bool TryParse(string s, out IxxatCan result)
        {
            result = null;
            // Exactly four words are needed. Any other count returns false with result null.
            string[] words = Strings.GetWords(s);
            if (words.Length == 4)
            {
                long id;
                CanPortBaudRate rate;
                // The checks run in order and stop at the first mismatch. The third word must
                // parse as a long after "Id", and the fourth, after its prefix, must parse as a
                // CanPortBaudRate name or numeric value.
                if (words[0] == CommunicationPortInterfaceType.CAN.ToString()
                    && words[1] == CommunicationPortInterfaceVendor.IXXAT.ToString()
                    && words[2].StartsWith(ID_PREFIX) && long.TryParse(words[2].Substring(ID_PREFIX.Length), out id)
                    && words[3].StartsWith(BAUD_PREFIX) && Enum.TryParse<CanPortBaudRate>(words[3].Substring(BAUD_PREFIX.Length), out rate))
                {
                    result = new IxxatCan(id, rate);
                }
            }
            return result != null;
        }

        /// <summary>
        /// プリセットパラメータとしてＣＡＮポートパラメータを設定し
        /// デバイスを開きます。
        /// </summary>
        protected override void OpenCan()
        {
            // デバイスを開く。
            long id = Id;
            // vciDeviceOpen takes the id by reference, and a property can't be passed by ref, so
            // it is copied to a local first.
            Vcinpl.Assert(Vcinpl.vciDeviceOpen(ref id, out device));

            // コントローラーをオープン。
            Vcinpl.Assert(Vcinpl.canControlOpen(device, 0, out controller));

            // 設定
            switch (Rate)
            {
                // Each supported rate passes its own fixed values to canControlInitialize; any
                // other rate throws NotSupportedException.
                case CanPortBaudRate.KBaud50:
                    Vcinpl.Assert(Vcinpl.canControlInitialize(controller, 1, 9, 28));
                    break;
                case CanPortBaudRate.KBaud100:
                    Vcinpl.Assert(Vcinpl.canControlInitialize(controller, 1, 4, 28));
                    break;
                case CanPortBaudRate.KBaud125:
                    Vcinpl.Assert(Vcinpl.canControlInitialize(controller, 1, 3, 28));
                    break;
                case CanPortBaudRate.KBaud250:
                    Vcinpl.Assert(Vcinpl.canControlInitialize(controller, 1, 1, 28));
                    break;
                case CanPortBaudRate.KBaud500:
                    Vcinpl.Assert(Vcinpl.canControlInitialize(controller, 1, 0, 28));
                    break;
                case CanPortBaudRate.KBaud1000:
                    Vcinpl.Assert(Vcinpl.canControlInitialize(controller, 1, 0, 20));
                    break;
                default:
                    throw new NotSupportedException();
            }

            // 全部受け取る。
            Vcinpl.Assert(Vcinpl.canControlSetAccFilter(controller, false, 0x80000000, 0x00000000FFFFFFFF));

            // チャネルをオープン。
            Vcinpl.Assert(Vcinpl.canChannelOpen(device, 0, false, out channel));

            // チャネルを初期化。
            Vcinpl.Assert(Vcinpl.canChannelInitialize(channel, 1000, 1, 1, 1));
            // Activation follows channel initialization and precedes canControlStart; ClosePort
            // undoes these steps in reverse.
            Vcinpl.Assert(Vcinpl.canChannelActivate(channel, true));

            // コントローラーを開始。
            Vcinpl.Assert(Vcinpl.canControlStart(controller, true));
        }

        /// <summary>
        /// 以下の順番でポートを閉じます。
        /// １，コントローラーを停止する。
        /// ２，チャネルを非アクティブにして閉じる。
        /// ３，コントローラーを閉じる。
        /// ４，デバイスを閉じる。
        /// </summary>
        protected override void ClosePort()
        {
            // コントローラーを停止。
            Vcinpl.Assert(Vcinpl.canControlStart(controller, false));
            // チャネルを非アクティブにする。
            Vcinpl.Assert(Vcinpl.canChannelActivate(channel, false));
            // チャンネルを落とす。
            Vcinpl.Assert(Vcinpl.canChannelClose(channel));

            // コントローラーとデバイスを閉じる。
            Vcinpl.Assert(Vcinpl.canControlClose(controller));
            // The device closes last because both controller and channel were opened from its
            // handle.
            Vcinpl.Assert(Vcinpl.vciDeviceClose(device));
        }

        /// <summary>
        /// ポートをフラッシュする。
        /// <para>channelに来ているメッセージを読み捨ててバッファを空にする。
        /// </para>
        /// </summary>
        protected override void FlushPort()
        {
            VcinplCanMessage message;
            VcinplReturnCode result;
            // canChannelPeekMessage runs until it stops returning VCI_OK, and each message read is
            // dropped. VCI_E_RXQUEUE_EMPTY is the normal end; any other code goes to
            // Vcinpl.Assert.
            do
            {
                // 受信キュー中のメッセージを読み捨てる。
                result = Vcinpl.canChannelPeekMessage(channel, out message);
            }
            while (result == VcinplReturnCode.VCI_OK);

            // 受信キューが空の時以外はエラー。
            if (result != VcinplReturnCode.VCI_E_RXQUEUE_EMPTY)
                Vcinpl.Assert(result);
        }

        /// <summary>
        /// Send a CAN frame.
        /// </summary>
        protected override void SendFrame(CanFrame frame)
        {
            // Starting from default zeroes every field, so a remote frame sends no data bytes.
            VcinplCanMessage message = default(VcinplCanMessage);
            message.Identifier = frame.Identifier;
            message.Type = VcinplMessageType.DataFrame;
            // Flags carries the frame's Dlc, and for remote frames the remote flag is ORed on top
            // of it.
            message.Flags = frame.Dlc;

            // リモートフレームの場合はリモートフラグを立てる
            if (frame is RemoteFrame)
            {
                message.Flags |= (byte)VcinplMessageFlags.Remote;
            }

            // リモート以外はデータ領域をコピー。
            else
            {
                message.Frame = frame.Value;
            }

            // メッセージを送る
            Vcinpl.Assert(Vcinpl.canChannelSendMessage(channel, 1000, ref message));
        }

        /// <summary>
        /// Receive a CAN frame or bus state.
        /// </summary>
        protected override void ReceiveFrame(out CanFrame frame, ref CanPortBusState state)
        {
            // frame stays null when the queue is empty or a status message arrives. state changes
            // only on a status message and otherwise keeps the caller's value.
            frame = null;

            // メッセージを読む
            VcinplCanMessage message;
            VcinplReturnCode result = Vcinpl.canChannelPeekMessage(channel, out message);

            if (result == VcinplReturnCode.VCI_OK)
            {
                // Message types other than data and status are read and ignored.
                switch (message.Type)
                {
                    // 通常データ送信の場合
                    case VcinplMessageType.DataFrame:
                        // The low four bits of Flags give the DLC. The length is capped at
                        // CanFrame.MAX_LENGTH but the raw DLC is passed on, e.g. DLC 12 gives
                        // length Math.Min(12, MAX_LENGTH) and dlc 12.
                        frame = new CanFrame(message.Identifier, Math.Min(message.Flags & 15, CanFrame.MAX_LENGTH), message.Flags & 15, message.Frame);
                        break;

                    // ステータスを受信した場合
                    case VcinplMessageType.StatusFrame:
                        // Tests run in order: a zero low byte gives Active, then 0x08 gives Off
                        // before 0x04 gives Passive, so a status with both bits set reports Off.
                        // Any other nonzero status leaves state unchanged.
                        if ((message.Frame & 0xFF) == 0)
                            state = CanPortBusState.Active;
                        else if ((message.Frame & 0x08) != 0)
                            state = CanPortBusState.Off;
                        else if ((message.Frame & 0x04) != 0)
                            state = CanPortBusState.Passive;
                        break;
                }
            }
            else if (result != VcinplReturnCode.VCI_E_RXQUEUE_EMPTY)
                Vcinpl.Assert(result);
        }

        /// <summary>
        /// 受け付ける識別子の範囲をフィルタに追加する。
        /// </summary>
        protected override void AcceptRange(uint first, uint last)
        {
            // varyingBits ORs together every bit that differs between first and any identifier up
            // to last. For first 0x100 and last 0x103 it is 1|2|3 = 3, giving mask (~3 << 1) | 1.
            // For first 1 and last 2 it is also 3, so identifiers 0 and 3 share the pattern. If
            // last < first the loop doesn't run and varyingBits stays 0.
            uint varyingBits = 0;
            for (uint i = first + 1; i <= last; i++)
                varyingBits |= first ^ i;

            // The filter id is added only while the controller is stopped, and the controller is
            // started again afterwards.
            Vcinpl.Assert(Vcinpl.canControlStart(controller, false));
            Vcinpl.Assert(Vcinpl.canControlAddFilterIds(controller, false, first << 1, (~varyingBits << 1) | 1));
            Vcinpl.Assert(Vcinpl.canControlStart(controller, true));
        }

        /// <summary>
        /// 複数のデバイスの情報を取得する。
        /// </summary>
        public static long[] Find()
        {
            // A new scanner is made on each call, so no results are kept between calls.
            IxxatCanScan scanner = new IxxatCanScan();

            scanner.Launch();
            // Terminate gets a 3000 ms limit. Result starts as an empty array, so no ids come back
            // unless the scan assigned its list.
            scanner.Terminate(3000);

            // 結果
            return scanner.Result;
        }

        // ==============================================  PROPERTIES

        public const CommunicationPortInterfaceVendor INTERFACE_VENDOR = CommunicationPortInterfaceVendor.IXXAT;

        public long Id
        {
            get { return id; }
            private set { id = value; }
        }

        // ==============================================  PRIVATE
        private const string ID_PREFIX = "Id";

        /// <summary>
        /// Native handles set by OpenCan and used by the other port methods until ClosePort.
        /// </summary>
        private IntPtr device;
        private IntPtr controller;
        private IntPtr channel;
        private long id;
    }

    //  #####################################################  DEVICE SCANNER
    internal class IxxatCanScan : TaskThread
    {
        /// <summary>
        /// Replaced by one assignment at the end of ExecuteTask, so readers see either the empty
        /// array or the full list.
        /// </summary>
        public long[] Result = new long[0];

        protected override void ExecuteTask()
        {
            // 一時的な結果格納用
            List<long> result = new List<long>();

            IntPtr enumerator;

            // Open and reset must each return VCI_OK; if either fails, the list stays empty.
            if (Vcinpl.vciEnumDeviceOpen(out enumerator) == VcinplReturnCode.VCI_OK)
            {
                if (Vcinpl.vciEnumDeviceReset(enumerator) == VcinplReturnCode.VCI_OK)
                {
                    VcinplDeviceInfo info;
                    // The loop stops at the first return other than VCI_OK, which ends the device
                    // list.
                    while (Vcinpl.vciEnumDeviceNext(enumerator, out info) == VcinplReturnCode.VCI_OK)
                    {
                        result.Add(info.ObjectIdentifier);
                    }

                    Vcinpl.vciEnumDeviceClose(enumerator);
                }
            }

            // 取得結果
            Result = result.ToArray();
        }
    }
}
