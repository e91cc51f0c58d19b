/*
 * Defines codes for parameter groups (0 to 12), data validity (0 to 3) and file types (0 to 3),
 * each value written out explicitly.
 */
namespace Selvinex.SMP.Legacy
{
    internal enum RobustConfigurationParameterGroup 
    { 
        Cyclic = 0, 
        Motor = 1, 
        Voltage = 2, 
        Gear = 3, 
        Brake = 4, 
        Referencing = 5, 
        Controller = 6, 
        Positioning = 7, 
        Device = 8, 
        Communication = 9, 
        Common = 10, 
        Info = 11, 
        Special = 12, 
    };

    internal enum ConfigurationParameterDataValidity { Ok = 0, NoData = 1, WrongLength = 2, InvalidValue = 3 };

    /// <summary>
    /// Stored as a byte rather than the default int, so each value takes one byte.
    /// </summary>
    internal enum ConfigurationFileType : byte 
    { 
        Flash = 0, 
        GetConfig = 1, 
        SetConfig = 2, 
        Program = 3 
    }
}
