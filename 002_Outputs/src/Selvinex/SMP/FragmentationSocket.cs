using Selvinex.IO;

namespace Selvinex.SMP
{
    /// <summary>
    /// Provides support for piecemeal data.
    /// </summary>
    internal abstract class FragmentationSocket : ProtocolSocket
    {
        protected FragmentationSocket(CommunicationPort port)
            : base(port)
        {
        }

        /// <summary>
        /// Deinitializing the socket also closes its port, so the port goes down together with this
        /// socket.
        /// </summary>
        protected override void DeinitializeSocket()
        {
            Port.Close();
        }

        /// <summary>
        /// Checks the received fragment for fragmentation errors.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="limit">The maximum size of the fragment.</param>
        /// <returns><c>true</c> if there were no errors; otherwise <c>false</c>.</returns>
        public static bool ValidFragment(byte[] data, int limit)
        {
            // A fragment needs at least two bytes and a non-zero first byte; shorter data or a
            // zero first byte is always rejected.
            if (data.Length >= 2 && data[0] != 0)
            {
                // A first byte of 2 with three or more bytes is accepted without checking the
                // command byte or the limit.
                if (data.Length >= 3 && data[0] == 2)
                    return true;

                // Start and middle fragments must fill the limit exactly, while end and other
                // fragments may be shorter. With limit 8, a start fragment needs 8 bytes and a
                // first byte of at least 8, and a middle fragment needs a first byte of at least
                // 7. An end fragment of 6 bytes needs a first byte of at most 4.
                return data[1] == (byte)SmpCmdCode.FRAG_START ? (data[0] >= data.Length && data.Length == limit) :

                    (data[1] == (byte)SmpCmdCode.FRAG_MIDDLE ? (data[0] >= (data.Length - 1) && data.Length == limit) :

                    (data[1] == (byte)SmpCmdCode.FRAG_END ? (data[0] <= (data.Length - 2)) : (data[0] <= (data.Length - 1))));
            }

            return false;
        }
    }
}
