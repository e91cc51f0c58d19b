using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO
{
    internal class SiemensProfibusScan : TaskThread
    {
        public byte[] Result = new byte[] { };

        public SiemensProfibusScan()
        {
        }

        protected override void ExecuteTask()
        {
            List<byte> result = new List<byte>();

            for (byte a = 1; a <= 2; a++)
            {
                DplibExchangeBuffer buffer = new DplibExchangeBuffer();
                buffer.Reference = a;
                buffer.Rights = DplibAccessRights.SystemNotCentral | DplibAccessRights.RoleNotCentral;
                if ((short)Dplib.dpn_init(ref buffer) == 0)
                {
                    result.Add(a);
                }

                Dplib.dpn_reset(ref buffer);
            }

            this.Result = result.ToArray();
        }
    }
}
