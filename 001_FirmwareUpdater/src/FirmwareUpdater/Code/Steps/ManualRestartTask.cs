/*
 * Background task that opens the USB port selected on the SelectPort page and polls the device for
 * a sign of life. Any received message ends the task successfully. If no reply arrives, it throws
 * an ErrorInfo. The port is closed in the finally block whenever it is still active.
 */
using System;
using System.Threading;

using Selvinex.IO;
using Selvinex.SMP;
using Selvinex.Common;

namespace FirmwareUpdater.Steps
{
    class ManualRestartTask : WizardPageTask
    {
        SingleUsbPort port;

        public ManualRestartTask(WizardPage page) : base(page)
        {
            this.port = page.FindPage<SelectPort>().Port as SingleUsbPort;
        }

        protected override void ExecuteTask()
        {
            try
            {
                this.port.Open();

                // Makes up to 6 attempts, each waiting 500 ms and polling every 10 ms. That is
                // roughly 3 seconds in total before giving up.
                for (int x = 0; x < 6; x++)
                {
                    // The two-byte request is 0x01 followed by the GET_CONFIG_EXT command code.
                    this.port.Send(new Byte[] { 0x01, (byte)SmpCmdCode.GET_CONFIG_EXT });
                    DateTime deadline = DateTime.Now.AddMilliseconds(500);

                    while (deadline > DateTime.Now)
                    {
                        Thread.Sleep(10);
                        Byte[] message = null;

                        if (this.port.Receive(255, out message))
                        {
                            return;
                        }
                    }
                }

                // This ErrorInfo is caught by the catch clause below. Callers therefore see the
                // communication-failed message, with this no-response error as its inner
                // exception.
                throw new ErrorInfo(Localizer.GetString(ManualRestartStrings.MessageNoResponse));
            }
            catch (Exception e) { throw new ErrorInfo(Localizer.GetString(ManualRestartStrings.MessageCommunicationFailed), e); }

            finally { if (this.port.Active) { this.port.Close(); } }
        }
    }
}
