/*
 * Wraps one FTDI D2XX device, chosen by its position in the driver's device list. Open stores the
 * driver handle that every other instance method uses, so it must come first and Close last. Send,
 * Receive, Flush and SetCommunicationParameters pass straight through to the driver. The EEPROM
 * methods convert between the FT232R EEPROM structure and the common and FT232R settings objects,
 * freeing their unmanaged string buffers in finally blocks. Each driver status is passed to
 * Ftd2xx.Assert.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Selvinex.Common;
using Selvinex.Wrapping;

namespace Selvinex.IO {
  internal class FtdiDevice {
    public const UInt16 FTDI_VID=0x0403;
    /// <summary>
    /// Set by Open; until then it is zero and the driver calls receive that value.
    /// </summary>
    private IntPtr handle;
    private Byte _Index;
    public Byte Index {
      get {return this._Index;}
      private set {this._Index=value;}
    }
    public FtdiDevice(byte index) {
      this.Index=index;
    }
    /// <summary>
    /// The device list is read before opening, and the returned summary is that list's entry at
    /// Index.
    /// </summary>
    public FtdiDeviceSummary Open() {
      var list=GetDeviceList();
      Ftd2xx.Assert(Ftd2xx.FT_Open(this.Index,out this.handle));
      return list[this.Index];
    }
    public void Close() {
      Ftd2xx.Assert(Ftd2xx.FT_Close(this.handle));
    }
    public void Flush() {
      // Discards pending data in both the transmit and receive buffers.
      Ftd2xx.Assert(Ftd2xx.FT_Purge(this.handle,PURGE.TX|PURGE.RX));
    }
    public void Send(byte[] data) {
      UInt32 length;
      // The count of bytes actually written is not checked.
      Ftd2xx.Assert(Ftd2xx.FT_Write(this.handle,data,data.Length,out length));
    }
    public Boolean Receive(int limit, out byte[] data) {
      data=null;
      UInt32 queue;
      Ftd2xx.Assert(Ftd2xx.FT_GetQueueStatus(this.handle,out queue));
      // Reads at most what is already queued, capped at limit: 10 bytes queued with limit 4 reads
      // 4 and leaves 6 for the next call.
      queue=Math.Min(queue,(UInt32)limit);
      if(queue>0) {
        data=new byte[queue];
        Ftd2xx.Assert(Ftd2xx.FT_Read(this.handle,data,(UInt32)data.Length,out queue));
        if(queue==0) {
          data=null;
        } else if(queue<data.Length) {
          data=Bytes.Extract(data,0,(int)queue);
        }
      }
      return (data!=null);
    }
    public void SetCommunicationParameters(UInt32 rate, byte bits, byte stop, byte parity, UInt32 read, UInt32 write) {
      Ftd2xx.Assert(Ftd2xx.FT_SetBaudRate(this.handle,rate));
      Ftd2xx.Assert(Ftd2xx.FT_SetDataCharacteristics(this.handle,bits,stop,parity));
      // The read and write timeouts are handed to the driver unchanged.
      Ftd2xx.Assert(Ftd2xx.FT_SetTimeouts(this.handle,read,write));
    }
    public void ReadEepromFT232R(out FtdiDeviceCommonEeprom common, out FtdiDeviceExtensionFT232R extension) {
      var data=new Ftd2xxEepromData() {
        //FTD2XX_HELP Programmer's Guide(FT_EE_Read)
        Signature1=0x00000000,
        Signature2=0xFFFFFFFF,
        Version=0x00000002
      };
      try {
        // Unmanaged buffers of 32, 16, 64 and 16 bytes for the driver to write ANSI strings into;
        // PtrToStringAnsi reads each up to its first null byte.
        data.Manufacturer=Marshal.AllocHGlobal(32);
        data.ManufacturerID=Marshal.AllocHGlobal(16);
        data.Description=Marshal.AllocHGlobal(64);
        data.SerialNumber=Marshal.AllocHGlobal(16);
        Ftd2xx.Assert(Ftd2xx.FT_EE_Read(this.handle,ref data));
        common=new FtdiDeviceCommonEeprom() {
          VendorIdentifier=data.VendorID,
          ProductIdentifier=data.ProductID,
          ManufacturerName=Marshal.PtrToStringAnsi(data.Manufacturer),
          ManufacturerIdentifier=Marshal.PtrToStringAnsi(data.ManufacturerID),
          DeviceName=Marshal.PtrToStringAnsi(data.Description),
          SerialNumber=Marshal.PtrToStringAnsi(data.SerialNumber),
          MaximumPower=data.MaxPower,
          PlugAndPlay=Convert.ToBoolean(data.PnP),
          SelfPowered=Convert.ToBoolean(data.SelfPowered),
          RemoteWakeup=Convert.ToBoolean(data.RemoteWakeup)
        };
        extension=new FtdiDeviceExtensionFT232R() {
          UseExternalOscillator=Convert.ToBoolean(data.UseExtOsc),
          HighDriveIO=Convert.ToBoolean(data.HighDriveIOs),
          EndpointSize=data.EndpointSize,
          PullDownEnabled=Convert.ToBoolean(data.PullDownEnableR),
          SerialNumberEnabled=Convert.ToBoolean(data.SerNumEnableR),
          InvertTXD=Convert.ToBoolean(data.InvertTXD),
          InvertRXD=Convert.ToBoolean(data.InvertRXD),
          InvertRTS=Convert.ToBoolean(data.InvertRTS),
          InvertCTS=Convert.ToBoolean(data.InvertCTS),
          InvertDTR=Convert.ToBoolean(data.InvertDTR),
          InvertDSR=Convert.ToBoolean(data.InvertDSR),
          InvertDCD=Convert.ToBoolean(data.InvertDCD),
          InvertRI=Convert.ToBoolean(data.InvertRI),
          CBus0=data.Cbus0,
          CBus1=data.Cbus1,
          CBus2=data.Cbus2,
          CBus3=data.Cbus3,
          CBus4=data.Cbus4,
          UseVCP=Convert.ToBoolean(data.RIsD2XX)
        };
      } finally {
        // Runs even when FT_EE_Read or the conversions throw, so the buffers are released on every
        // path.
        Marshal.FreeHGlobal(data.Manufacturer);
        Marshal.FreeHGlobal(data.ManufacturerID);
        Marshal.FreeHGlobal(data.Description);
        Marshal.FreeHGlobal(data.SerialNumber);
      }
    }
    public void WriteEepromFT232R(FtdiDeviceCommonEeprom common, FtdiDeviceExtensionFT232R extension) {
      var data=new Ftd2xxEepromData() {
        //FTD2XX_HELP Programmer's Guide(FT_EE_Read)
        Signature1=0x00000000,
        Signature2=0xFFFFFFFF,
        Version=0x00000002
      };
      try {
        data.Manufacturer=Marshal.AllocHGlobal(32);
        data.ManufacturerID=Marshal.AllocHGlobal(16);
        data.Description=Marshal.AllocHGlobal(64);
        data.SerialNumber=Marshal.AllocHGlobal(16);
        // Fields are copied one-to-one in the opposite direction from ReadEepromFT232R. Booleans
        // become 1 or 0.
        data.VendorID=common.VendorIdentifier;
        data.ProductID=common.ProductIdentifier;
        // Each string is copied into a new unmanaged ANSI buffer, and these pointers are what
        // FT_EE_Program reads.
        data.Manufacturer=Marshal.StringToHGlobalAnsi(common.ManufacturerName);
        data.ManufacturerID=Marshal.StringToHGlobalAnsi(common.ManufacturerIdentifier);
        data.Description=Marshal.StringToHGlobalAnsi(common.DeviceName);
        data.SerialNumber=Marshal.StringToHGlobalAnsi(common.SerialNumber);
        data.MaxPower=common.MaximumPower;
        data.PnP=Convert.ToUInt16(common.PlugAndPlay);
        data.SelfPowered=Convert.ToUInt16(common.SelfPowered);
        data.RemoteWakeup=Convert.ToUInt16(common.RemoteWakeup);
        data.UseExtOsc=Convert.ToByte(extension.UseExternalOscillator);
        data.HighDriveIOs=Convert.ToByte(extension.HighDriveIO);
        data.EndpointSize=extension.EndpointSize;
        data.PullDownEnableR=Convert.ToByte(extension.PullDownEnabled);
        data.SerNumEnableR=Convert.ToByte(extension.SerialNumberEnabled);
        data.InvertTXD=Convert.ToByte(extension.InvertTXD);
        data.InvertRXD=Convert.ToByte(extension.InvertRXD);
        data.InvertRTS=Convert.ToByte(extension.InvertRTS);
        data.InvertCTS=Convert.ToByte(extension.InvertCTS);
        data.InvertDTR=Convert.ToByte(extension.InvertDTR);
        data.InvertDSR=Convert.ToByte(extension.InvertDSR);
        data.InvertDCD=Convert.ToByte(extension.InvertDCD);
        data.InvertRI=Convert.ToByte(extension.InvertRI);
        data.Cbus0=extension.CBus0;
        data.Cbus1=extension.CBus1;
        data.Cbus2=extension.CBus2;
        data.Cbus3=extension.CBus3;
        data.Cbus4=extension.CBus4;
        data.RIsD2XX=Convert.ToByte(extension.UseVCP);
        Ftd2xx.Assert(Ftd2xx.FT_EE_Program(this.handle,ref data));
      } finally {
        // Frees the pointers currently in the structure, whether or not programming succeeded.
        Marshal.FreeHGlobal(data.Manufacturer);
        Marshal.FreeHGlobal(data.ManufacturerID);
        Marshal.FreeHGlobal(data.Description);
        Marshal.FreeHGlobal(data.SerialNumber);
      }
    }
    #region Static Methods
    public static FtdiDeviceSummary[] GetDeviceList() {
      var result=new List<FtdiDeviceSummary>();
      UInt32 count;
      // Builds the driver's device table and count, which FT_GetDeviceInfoList then reads.
      Ftd2xx.Assert(Ftd2xx.FT_CreateDeviceInfoList(out count));
      Ftd2xxDeviceList list;
      Ftd2xx.Assert(Ftd2xx.FT_GetDeviceInfoList(out list,out count));
      for(UInt32 i=0;i<count;i++) {
        var device=new FtdiDeviceSummary {
          Index=(byte)i,
          Vid=(UInt16)(list.Devices[i].Id>>16),
          Pid=(UInt16)(list.Devices[i].Id&0xFFFF),
          Chip=list.Devices[i].Chip.ToString(),
          Serial=list.Devices[i].Serial,
          Description=list.Devices[i].Description
        };
        result.Add(device);
      }
      return result.ToArray();
    }
    #endregion
  }
}
