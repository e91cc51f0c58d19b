/*
 * Probes Siemens Profibus cards 1 and 2 on a task thread. Each card whose dpn_init returns Ok is
 * recorded, and every card is reset afterwards whatever its init result. Result is replaced once
 * with the full list when the loop ends.
 */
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

            for (byte card = 1; card <= 2; card++)
            {
                DplibExchangeBuffer buffer = new DplibExchangeBuffer();
                buffer.Reference = card;
                buffer.Rights = DplibAccessRights.SystemNotCentral | DplibAccessRights.RoleNotCentral;
                if (Dplib.dpn_init(ref buffer) == DplibReturnCode.Ok)
                {
                    result.Add(card);
                }

                Dplib.dpn_reset(ref buffer);
            }

            this.Result = result.ToArray();
        }
    }
}
