/*
 * Controller gains as floats come first, then serial numbers as uints, then window and position
 * values as floats.
 */
namespace Selvinex.SMP
{
    /// <summary>
    /// structure for the controller and serial number settings of a module
    /// </summary>
    internal struct PtaConfigurationControllerSettings
    {
        /// <summary>
        /// Structs default to sequential layout, so if this struct is marshaled, the declaration
        /// order sets the field order in memory.
        /// </summary>
        public float KrCurrent;
        public float TnCurrent;
        public float KrSpeed;
        public float TnSpeed;
        public float KrPos;
        public float TdCurrent;
        public float KcCurrent;
        public float TdSpeed;
        public float KcSpeed;
        public float MotorConstant;
        public uint PosSystemSerNo;
        public uint GearSerNo;
        public uint BrakeSerNo;
        public uint DeviceSerNo;
        public uint MotorSerNo;
        public float SpeedWindow;
        public float TnPos;
        public float DeltaPos;
    }
}
