namespace Selvinex.IO
{
    using System.Security.Permissions;
    using Common;
    using Wrapping;

    internal partial class AdvantechSocketError : ErrorInfo
    {
        public AdvantechSocket Socket { get; private set; }
    }
}
