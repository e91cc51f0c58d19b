/*
 * Implements a generic Windows COM port through direct Win32 calls. TryParse builds an instance
 * from a four-word description, and OpenPort opens and configures the device. SendData and
 * ReceiveData do overlapped writes and reads, which the base class's Send and Receive run under
 * their lock. The handle stored by OpenPort is used by every later call until ClosePort. Find
 * lists the COM numbers present by running GenericSerialScan.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  internal partial class GenericSerial:SerialPort {
    public const CommunicationPortInterfaceVendor INTERFACE_VENDOR=CommunicationPortInterfaceVendor.Generic;
    private const string COM_PREFIX="COM";
    private IntPtr handle;
    private Byte _Com;
    public Byte Com {
      get {return this._Com;}
      private set {this._Com=value;}
    }
    /// <summary>
    /// The channel name is the prefix plus the number, so com 3 gives "COM3".
    /// </summary>
    public GenericSerial(byte com, SerialPortBaudRate rate):base(INTERFACE_VENDOR,COM_PREFIX+com,rate) {
      this.Com=com;
    }
    /// <summary>
    /// Accepts exactly four words: the Serial type name, the Generic vendor name, "COM" followed by
    /// a number from 0 to 255, and a baud word. The baud word must start with the prefix from the
    /// g.S.A.cc call; its first character is dropped and the rest is parsed as a SerialPortBaudRate
    /// name or number.
    /// </summary>
    public static bool TryParse(string s, out GenericSerial result) {
      result=null;
      var words=Strings.GetWords(s);
      if(words.Length==4) {
        byte com;
        SerialPortBaudRate value;
        if(
          words[0]==CommunicationPortInterfaceType.Serial.ToString() &&
          words[1]==CommunicationPortInterfaceVendor.Generic.ToString() &&
          words[2].StartsWith(COM_PREFIX) &&
          Byte.TryParse(words[2].Substring(COM_PREFIX.Length),out com) &&
          words[3].StartsWith(g.S.A.cc(-1577295440)) &&
          Enum.TryParse<SerialPortBaudRate>(words[3].Substring(1),out value)
        ) {
          result=new GenericSerial(com,value);
        }
      }
      return (result!=null);
    }
    protected override void OpenPort() {
      // Share mode 0 opens the port exclusively. The overlapped flag is why the reads and writes
      // below pass an OVERLAPPED structure.
      this.handle=Kernel32.CreateFile(@"\\.\COM"+this.Com,Kernel32.GENERIC_READ|Kernel32.GENERIC_WRITE,0,IntPtr.Zero,Kernel32.OPEN_EXISTING,Kernel32.FILE_FLAG_OVERLAPPED,IntPtr.Zero);
      if(this.handle.ToInt32()!=-1) {
        Kernel32Dcb dcb=new Kernel32Dcb();
        if(Kernel32.GetCommState(this.handle,ref dcb)) {
          // Forces 8 data bits, one stop bit, no parity and binary mode, replacing all other DCB
          // flags.
          dcb.BaudRate=(UInt32)this.Rate;
          dcb.ByteSize=8;
          dcb.StopBits=Kernel32.ONESTOPBIT;
          dcb.Parity=Kernel32.NOPARITY;
          dcb.Flags=Kernel32.DCB_BINARY;
          Kernel32CommTimeouts timeouts=new Kernel32CommTimeouts();
          if(Kernel32.SetCommState(this.handle,ref dcb)) {
            // Only EV_RXCHAR is enabled in the event mask.
            if(Kernel32.SetCommTimeouts(this.handle,ref timeouts) && Kernel32.SetCommMask(this.handle,Kernel32.EV_RXCHAR)) {
              return;
            }
          }
        }
        // The error code is read before CloseHandle, which could change it. The handle is closed
        // so a half-configured port is not left open.
        var error=Marshal.GetLastWin32Error();
        Kernel32.CloseHandle(this.handle);
        throw new Win32Exception(error);
      } else {
        throw new Win32Exception(Marshal.GetLastWin32Error());
      }
    }
    protected override void ClosePort() {
      UInt32 error;
      Kernel32CommStat status;
      // Clears any pending error state before closing; the returned error and status are ignored.
      Kernel32.ClearCommError(this.handle,out error,out status);
      Kernel32.CloseHandle(this.handle);
    }
    protected override void FlushPort() {
      // Finishes pending writes first, then purges and aborts anything still queued in either
      // direction.
      Kernel32.FlushFileBuffers(this.handle);
      Kernel32.PurgeComm(this.handle,Kernel32.PURGE_RXCLEAR|Kernel32.PURGE_RXABORT|Kernel32.PURGE_TXCLEAR|Kernel32.PURGE_TXABORT);
    }
    protected override void SendData(byte[] data) {
      UInt32 error;
      Kernel32CommStat status;
      // ClearCommError clears the error state, because the port blocks further I/O while a
      // communication error is pending.
      if(Kernel32.ClearCommError(this.handle,out error,out status)) {
        UInt32 length;
        var write=new NativeOverlapped();
        // Pinned so the GC cannot move the buffer while the overlapped write may still be using
        // it.
        var pin=GCHandle.Alloc(data,GCHandleType.Pinned);
        try {
          if(Kernel32.WriteFile(this.handle,data,(UInt32)data.Length,out length,ref write)) {
          } else if(Marshal.GetLastWin32Error()==Kernel32.ERROR_IO_PENDING) {
            // Passing true blocks until the pending write finishes, so SendData returns only after
            // the bytes are written.
            if(!Kernel32.GetOverlappedResult(this.handle,ref write,out length,true)) {
              throw new Win32Exception(Marshal.GetLastWin32Error());
            }
          } else {
            throw new Win32Exception(Marshal.GetLastWin32Error());
          }
        } finally {
          pin.Free();
        }
      } else {
        throw new Win32Exception(Marshal.GetLastWin32Error());
      }
    }
    protected override void ReceiveData(int limit, out byte[] data) {
      data=null;
      UInt32 error;
      Kernel32CommStat status;
      if(Kernel32.ClearCommError(this.handle,out error,out status)) {
        // Requests only bytes already in the input queue, capped at limit. If 10 bytes are queued
        // and limit is 4, the read asks for 4; if none are queued, data stays null.
        UInt32 length=Math.Min(status.InQueue,(UInt32)limit);
        if(length>0) {
          data=new byte[length];
          var read=new NativeOverlapped();
          var pin=GCHandle.Alloc(data,GCHandleType.Pinned);
          try {
            if(!Kernel32.ReadFile(this.handle,data,(UInt32)data.Length,out length,ref read)) {
              if(Marshal.GetLastWin32Error()==Kernel32.ERROR_IO_PENDING) {
                if(!Kernel32.GetOverlappedResult(this.handle,ref read,out length,true)) {
                  throw new Win32Exception(Marshal.GetLastWin32Error());
                }
              } else {
                throw new Win32Exception(Marshal.GetLastWin32Error());
              }
            }
          } finally {
            pin.Free();
          }
          // A zero-byte result becomes null, and a short read is trimmed to its actual length.
          if(length==0) {
            data=null;
          } else if(length<data.Length) {
            data=Bytes.Extract(data,0,(int)length);
          }
        }
      } else {
        throw new Win32Exception(Marshal.GetLastWin32Error());
      }
    }
    #region Static Methods
    public static byte[] Find() {
      var scan=new GenericSerialScan();
      scan.Launch();
      // If the scan has not set Result by the time Terminate(3000) returns, the empty array it
      // starts with is returned.
      scan.Terminate(3000);
      return scan.Result;
    }
    #endregion
  }
}
