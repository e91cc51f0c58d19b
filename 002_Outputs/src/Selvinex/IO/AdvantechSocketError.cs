/*
 * Wraps a failed AdvantechSocket operation as an ErrorInfo, taking its message from Localizer for
 * the error code and socket, and keeping the inner exception.
 */
namespace Selvinex.IO
{
    using System.Security.Permissions;
    using Common;
    using Wrapping;

    internal partial class AdvantechSocketError : ErrorInfo
    {
        /// <summary>
        /// Lets handlers reach the socket that failed.
        /// </summary>
        public AdvantechSocket Socket { get; private set; }

        public AdvantechSocketError(AdvantechSocketErrorCode code, AdvantechSocket socket, System.Exception inner)
            : base(Localizer.GetString(code, socket), inner)
        {
            this.Socket = socket;
        }
    }
}
