/*
 * Collects the ChannelIndex of every non-virtual CAN channel in the Vector driver configuration,
 * working on a worker thread. The driver is opened, read and closed again within one scan. If
 * opening fails or the configuration call returns nonzero, Result stays an empty array.
 */
using System.Collections.Generic;

using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  internal class VectorCanScan : TaskThread {
    public byte[] Result = new byte[0];

    public VectorCanScan() {
    }

    protected override void ExecuteTask() {
      List<byte> result = new List<byte>();

      if(Vxlapi.xlOpenDriver() == VxlapiReturnCode.XL_SUCCESS) {
        VxlapiDriverConfiguration configuration = new VxlapiDriverConfiguration();
        // A configuration return code of 0 counts as success.
        if((int)Vxlapi.xlGetDriverConfig(ref configuration) == 0) {
          foreach(VxlapiChannelInfo channel in configuration.Channels) {
            if(channel.BusOptions.Bus == VxlapiBusType.Can && channel.ChannelType != VxlapiHardwareType.Virtual) {
              result.Add(channel.ChannelIndex);
            }
          }
        }
        Vxlapi.xlCloseDriver();
      }

      Result = result.ToArray();
    }
  }
}
