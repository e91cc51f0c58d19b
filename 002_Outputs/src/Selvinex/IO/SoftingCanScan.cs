/*
 * Collects the names of Softing CAN channels on a worker thread. It queries the channel count
 * twice and needs both answers to agree, with a count between 1 and 254. It then allocates one
 * unmanaged block per channel and asks the driver to fill them. Names are read back only when that
 * third call reports the same count. The blocks are freed afterwards, and Result holds the names
 * found, or an empty array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  internal class SoftingCanScan : TaskThread {
    public string[] Result = new string[0];

    public SoftingCanScan() {
    }

    protected override void ExecuteTask() {
      List<string> result = new List<string>();

      uint count = 0;
      // A null buffer array asks only for the count.
      if(Canl2.CANL2_get_all_CAN_channels_dot_net(ref count, null) == Canl2ReturnCode.API_OK && count > 0 && count < 0xFF) {
        uint confirmedCount = 0;
        if(Canl2.CANL2_get_all_CAN_channels_dot_net(ref confirmedCount, null) == Canl2ReturnCode.API_OK && count == confirmedCount) {
          Canl2ChannelInfo[] channels = new Canl2ChannelInfo[confirmedCount];
          IntPtr[] pointers = new IntPtr[confirmedCount];
          for(uint i = 0; i < confirmedCount; i++) {
            channels[i] = new Canl2ChannelInfo();
            // Each block is sized from the managed structure and initialized from a default
            // instance before being handed to the driver.
            pointers[i] = Marshal.AllocCoTaskMem(Marshal.SizeOf(channels[i]));
            Marshal.StructureToPtr(channels[i], pointers[i], false);
          }

          if(Canl2.CANL2_get_all_CAN_channels_dot_net(ref count, pointers) == Canl2ReturnCode.API_OK && count == confirmedCount) {
            for(uint i = 0; i < count; i++) {
              Marshal.PtrToStructure(pointers[i], channels[i]);
              result.Add(channels[i].Name);
            }
          }

          // Runs whether or not the fill call succeeded, so every allocated block is released.
          for(uint i = 0; i < confirmedCount; i++) {
            Marshal.FreeCoTaskMem(pointers[i]);
          }
        }
      }

      Result = result.ToArray();
    }
  }
}
