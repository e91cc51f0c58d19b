/*
 * Lists the system's serial port names, keeps those whose text after the first three characters
 * parses as a byte, and stores them sorted ascending in Result.
 */
using System;
using System.Collections.Generic;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  internal class GenericSerialScan:TaskThread {
    public Byte[] Result=new Byte[0];
    public GenericSerialScan() {}
    protected override void ExecuteTask() {
      var list=new List<byte>();
      var names=System.IO.Ports.SerialPort.GetPortNames();
      for(int i=0;i<names.Length;i++) {
        byte com;
        if(Byte.TryParse(names[i].Substring(3),out com)) {
          list.Add(com);
        }
      }
      list.Sort();
      this.Result=list.ToArray();
    }
  }
}
