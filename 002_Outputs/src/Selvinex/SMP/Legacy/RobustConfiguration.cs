/*
 * Builds a fixed catalogue of typed configuration parameter objects and returns copies of them by
 * code. The constructor fills one list in a set order. Each entry pairs an SmpAdiParamCode with a
 * value class, two SmpUserType values and a RobustConfigurationParameterGroup; enumeration entries
 * also get their allowed values. After construction, CloneParameter only reads the list: it finds
 * the entry for a code and returns that entry's Clone result, so callers get what Clone returns
 * rather than the catalogue entry. No other state is shared, and the language ensures the
 * constructor has run before any lookup.
 */
using System;
using System.Collections.Generic;

using Selvinex.SMP.Legacy;

namespace Selvinex.SMP.Legacy
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly. The catalogue belongs
    /// to each instance, so every new instance builds and owns its own list.
    /// </summary>
    class RobustConfiguration
    {
        /// <summary>
        /// Adds every entry in one straight pass with no branches, so each instance holds the same
        /// codes in the same order. Entries are grouped in this sequence: Device, Motor,
        /// Referencing, Controller, Positioning, Voltage, Gear, Brake, Communication, Common, Info,
        /// Special, Cyclic. Each code is added exactly once, so a lookup by code can match at most
        /// one entry built here.
        /// </summary>
        public RobustConfiguration()
        {
            // The list must exist before the Add calls below. Because the setter is private, this
            // constructor is the only place in the class that assigns the property.
            Parameters = new List<ConfigurationParameter>();

            // Every Add below uses the same argument order: code, first SmpUserType, second
            // SmpUserType, group, then any extras for that class. In the whole list, USER_NONE
            // appears only as the second SmpUserType, never as the first.
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialDevice, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Device));
            // The Parameter class chosen for a code (Boolean, UInt8, UInt16, UInt32, Float32 and
            // the rest) is the only place the catalogue fixes that code's value type. Changing the
            // class changes what every later clone of that code carries.
            Parameters.Add(new ParameterBoolean(SmpAdiParamCode.IsGripper, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device));
            // An enumeration entry receives its permitted values as trailing arguments, in the
            // order written. Here UnitSystem is given ten SmpUnitType values, and both of its
            // SmpUserType arguments are USER_DEFAULT, which the Device group otherwise does not
            // do.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.UnitSystem, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Device, SmpUnitType.UNIT_MM, SmpUnitType.UNIT_M, SmpUnitType.UNIT_INCH, SmpUnitType.UNIT_RAD, SmpUnitType.UNIT_GRAD, SmpUnitType.UNIT_INTERN, SmpUnitType.UNIT_MICRO_M_INTEGER, SmpUnitType.UNIT_MICRO_GRAD_INTEGER, SmpUnitType.UNIT_MICRO_INCH_INTEGER, SmpUnitType.UNIT_MILLI_GRAD_INTEGER));
            Parameters.Add(new ParameterBoolean(SmpAdiParamCode.InvertMotor, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device));
            Parameters.Add(new ParameterBoolean(SmpAdiParamCode.InvertPosSystem, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device));
            Parameters.Add(new ParameterBoolean(SmpAdiParamCode.Endless, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device));
            // DigitalInUsage and DigitalOutUsage each pass a single enumeration value,
            // DIGITAL_IN_NORMAL and DIGITAL_OUT_NORMAL. Giving either one another choice means
            // appending a further argument to that call.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.DigitalInUsage, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device, SmpDigitalInType.DIGITAL_IN_NORMAL));
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.DigitalOutUsage, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device, SmpDigitalOutType.DIGITAL_OUT_NORMAL));
            // MinPosition and MaxPosition are separate Float32 entries. Nothing in this class
            // relates one to the other, so no ordering between the two values is checked here.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MinPosition, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxPosition, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Device));
            // The six temperature limit entries pass a trailing argument 1 that the other Float32
            // entries omit. They therefore use a ParameterFloat32 constructor that takes one more
            // argument than the one used elsewhere; dropping the argument would build them like
            // the plain Float32 entries.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MinTempMain, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Device, 1));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxTempMain, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Device, 1));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MinTempMotor, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Device, 1));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxTempMotor, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Device, 1));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MinTempOptionConnect, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Device, 1));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxTempOptionConnect, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Device, 1));
            // ProgramStartFromEEPROM is the only Device entry whose first SmpUserType is not
            // USER_DEFAULT. Both of its SmpUserType arguments are USER_ADVANCED.
            Parameters.Add(new ParameterBoolean(SmpAdiParamCode.ProgramStartFromEEPROM, SmpUserType.USER_ADVANCED, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Device));

            // Every serial entry uses ParameterUInt32 with USER_DEFAULT then USER_SPECIAL:
            // SerialDevice, SerialMotor, SerialPosSystem, SerialGear, SerialBrake,
            // SerialOptionConnect, SerialOption0 and SerialOption1. OrderNumber follows the same
            // pattern. A new serial entry that should match them needs the same arguments.
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialMotor, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Motor));
            // The code Voltage belongs to the Motor group. The four entries of
            // RobustConfigurationParameterGroup.Voltage use other codes such as MotorMinVolt. The
            // group argument, not a shared name, decides where an entry sits.
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.Voltage, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Motor));
            // The three SmpMotorType values passed are the entire choice list this entry receives.
            // They reach ParameterEnumeration in the order written.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.TypeMotor, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Motor, SmpMotorType.MOTOR_DC, SmpMotorType.MOTOR_BLDC, SmpMotorType.MOTOR_PMSM));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.I2t, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxCur, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.NomCur, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxVel, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxAcc, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxJerk, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Motor));
            // PolePairs, FerruleResistor, Inductance, MotorConst and CommutationTable take
            // USER_ROOT as the second SmpUserType. Together with Voltage and MaxMeasureDiff, they
            // are the only Motor entries that do.
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.PolePairs, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.FerruleResistor, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.Inductance, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MotorConst, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.CommutationTable, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxMeasureCurrent, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxMeasureDiff, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Motor));
            // These three phase offsets use the unsigned ParameterUInt16. PosSystemADCOffset in
            // the Positioning group uses ParameterInt16. So the chosen class alone decides whether
            // an offset entry is signed.
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.ADCoffsetPhase_A, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.ADCoffsetPhase_B, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Motor));
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.ADCoffsetPhase_C, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Motor));

            // TypeReference is given thirteen SmpReferenceType values, from REF_NONE through
            // REF_SWITCH_EXTERN_RIGHT. Its second SmpUserType is USER_PROFI, like most Referencing
            // entries.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.TypeReference, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing, SmpReferenceType.REF_NONE, SmpReferenceType.REF_VEL_LEFT, SmpReferenceType.REF_VEL_RIGHT, SmpReferenceType.REF_VEL_LEFT_DIST, SmpReferenceType.REF_VEL_RIGHT_DIST, SmpReferenceType.REF_CURRENT_LEFT, SmpReferenceType.REF_CURRENT_RIGHT, SmpReferenceType.REF_CURRENT_LEFT_DIST, SmpReferenceType.REF_CURRENT_RIGHT_DIST, SmpReferenceType.REF_SWITCH_INTERN_LEFT, SmpReferenceType.REF_SWITCH_INTERN_RIGHT, SmpReferenceType.REF_SWITCH_EXTERN_LEFT, SmpReferenceType.REF_SWITCH_EXTERN_RIGHT));
            Parameters.Add(new ParameterBoolean(SmpAdiParamCode.UseIndex, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            // DistanceFromIndex uses ParameterUInt16, while the other Referencing distances and
            // offsets here use ParameterFloat32. The class picked per code fixes that difference
            // for every clone.
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.DistanceFromIndex, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            Parameters.Add(new ParameterBoolean(SmpAdiParamCode.MoveZeroAfterReferenced, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            // MaxReferenceCurrent is a ParameterUInt8, while the Motor group's MaxCur is a
            // ParameterFloat32. The two current-related codes therefore carry values of different
            // classes.
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.MaxReferenceCurrent, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.VelocityReference, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.AccReference, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.OffsetReference, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.TimeoutReference, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Referencing));
            // MaxDistRefSwitch is the only Referencing entry whose second SmpUserType is
            // USER_ADVANCED. Every other entry in the group uses USER_PROFI.
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.MaxDistRefSwitch, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Referencing));

            // The Controller group holds three sets of four codes, Current, Speed and Position,
            // each in the order KR, TN, TD, KC. In every set, KR and TN take USER_DEFAULT then
            // USER_PROFI, while TD and KC take USER_PROFI then USER_ROOT.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.CurrentKR, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.CurrentTN, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.CurrentTD, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.CurrentKC, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.SpeedKR, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.SpeedTN, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.SpeedTD, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.SpeedKC, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.PositionKR, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.PositionTN, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.PositionTD, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.PositionKC, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            // FeedForwardSpeed and FeedForwardCurrent follow the TD and KC pattern of USER_PROFI
            // then USER_ROOT, unlike the KR and TN pattern just above.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.FeedForwardSpeed, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.FeedForwardCurrent, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Controller));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.DeltaPosition, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller));
            // MaxOvershoot is the only Controller entry with USER_ADVANCED in both SmpUserType
            // positions.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MaxOvershoot, SmpUserType.USER_ADVANCED, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Controller));
            // Structure is given five SmpControllerType values and has USER_PROFI in both
            // SmpUserType positions. It is the last Controller entry in list order.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.Structure, SmpUserType.USER_PROFI, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Controller, SmpControllerType.CONTROLLER_CURRENT_SPEED, SmpControllerType.CONTROLLER_CASCADE, SmpControllerType.CONTROLLER_SPEED_CUR_LIMIT, SmpControllerType.CONTROLLER_SPEED_PWM_LIMIT, SmpControllerType.CONTROLLER_POS_CASCADE));

            // The Positioning group starts here. Every entry uses USER_DEFAULT first; the second
            // SmpUserType is USER_SPECIAL, USER_ADVANCED or USER_PROFI, depending on the entry.
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialPosSystem, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Positioning));
            // PosSystemType is given five SmpPosType values, and PosSystemMount on the next line
            // is given three SmpPosMount values. Each call lists that entry's full set of choices.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.PosSystemType, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning, SmpPosType.POS_ENCODER, SmpPosType.POS_ENCODER_INDEX, SmpPosType.POS_ENCODER_DIFF, SmpPosType.POS_ENCODER_DIFF_INDEX, SmpPosType.POS_RESOLVER));
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.PosSystemMount, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning, SmpPosMount.MOUNT_INPUT_SIDE, SmpPosMount.MOUNT_OUTPUT_SIDE, SmpPosMount.MOUNT_MIDDLE_SIDE));
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.PosSystemTicks, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.PosSystemResAmpl, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning));
            // PosSystemResFreq is given four SmpResolverFreq values, ordered from
            // RESOLVER_FRQ_1_KHZ to RESOLVER_FRQ_8_KHZ.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.PosSystemResFreq, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning, SmpResolverFreq.RESOLVER_FRQ_1_KHZ, SmpResolverFreq.RESOLVER_FRQ_2_KHZ, SmpResolverFreq.RESOLVER_FRQ_4_KHZ, SmpResolverFreq.RESOLVER_FRQ_8_KHZ));
            // PosSystemADCOffset uses the signed ParameterInt16, the only Int16 entry in the
            // catalogue.
            Parameters.Add(new ParameterInt16(SmpAdiParamCode.PosSystemADCOffset, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning));
            // PosSystemMultiBit and PosSystemSingleBit are separate ParameterUInt8 entries with
            // matching SmpUserType arguments. This class does not combine them.
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.PosSystemMultiBit, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.PosSystemSingleBit, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.PosSystemOffset, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Positioning));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.PosSystemMotionThreshold, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Positioning));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.WaitPosReached, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Positioning));
            // PosRampType is given four SmpRampModeType values, with RAMP_TRAPEZ first and
            // RAMP_NO_RAMP last.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.PosRampType, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Positioning, SmpRampModeType.RAMP_TRAPEZ, SmpRampModeType.RAMP_JERK, SmpRampModeType.RAMP_LINEAR, SmpRampModeType.RAMP_NO_RAMP));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.TowError, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Positioning));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.WaitMoveBlocked, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Positioning));

            // The Voltage group's four Float32 entries all use USER_DEFAULT then USER_ADVANCED.
            // Minimum and maximum are separate entries, and this class does not compare them.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MotorMinVolt, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Voltage));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MotorMaxVolt, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Voltage));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.LogicMinVolt, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Voltage));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.LogicMaxVolt, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Voltage));

            // The Gear group holds SerialGear plus two ratio entries, Ratio0 and Ratio1. The
            // ratios are independent ParameterFloat32 entries with USER_DEFAULT then USER_PROFI.
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialGear, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Gear));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.Ratio0, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Gear));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.Ratio1, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Gear));

            // The Brake group holds a serial, two enumerations (four SmpBrakeType values and three
            // SmpBrakeUsageType values) and a Float32 timeout.
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialBrake, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Brake));
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.TypeBrake, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Brake, SmpBrakeType.BRAKE_TYPE_NONE, SmpBrakeType.BRAKE_TYPE_MAGNETIC_12V, SmpBrakeType.BRAKE_TYPE_MAGNETIC_24V, SmpBrakeType.BRAKE_TYPE_MAGNETIC_48V));
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.UsageBrake, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Brake, SmpBrakeUsageType.BRAKE_USE_NO_USE, SmpBrakeUsageType.BRAKE_USE_ERROR_ONLY, SmpBrakeUsageType.BRAKE_USE_NORMAL));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.TimeoutBrake, SmpUserType.USER_DEFAULT, SmpUserType.USER_ADVANCED, RobustConfigurationParameterGroup.Brake));

            // Communication is given nine SmpCommModeType values, from COMM_MODE_AUTO to
            // COMM_MODE_NONE. This entry, Id and CanBaud use USER_NONE as the second SmpUserType.
            // Rs232Baud differs by using USER_DEFAULT in both positions.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.Communication, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Communication, SmpCommModeType.COMM_MODE_AUTO, SmpCommModeType.COMM_MODE_RS232, SmpCommModeType.COMM_MODE_RS232_NO_IMPULSE_MESSAGE, SmpCommModeType.COMM_MODE_CAN, SmpCommModeType.COMM_MODE_CANOPEN, SmpCommModeType.COMM_MODE_PROFI_BUS, SmpCommModeType.COMM_MODE_USB, SmpCommModeType.COMM_MODE_ANYBUS, SmpCommModeType.COMM_MODE_NONE));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.Id, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Communication));
            // CanBaud is given six SmpCanBaud values, ordered from CAN_BAUD_50 to CAN_BAUD_1000.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.CanBaud, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Communication, SmpCanBaud.CAN_BAUD_50, SmpCanBaud.CAN_BAUD_100, SmpCanBaud.CAN_BAUD_125, SmpCanBaud.CAN_BAUD_250, SmpCanBaud.CAN_BAUD_500, SmpCanBaud.CAN_BAUD_1000));
            // Rs232Baud is given eight SmpRs232Baud values, ordered from RS232_BAUD_1200 to
            // RS232_BAUD_115200.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.Rs232Baud, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Communication, SmpRs232Baud.RS232_BAUD_1200, SmpRs232Baud.RS232_BAUD_2400, SmpRs232Baud.RS232_BAUD_4800, SmpRs232Baud.RS232_BAUD_9600, SmpRs232Baud.RS232_BAUD_19200, SmpRs232Baud.RS232_BAUD_38400, SmpRs232Baud.RS232_BAUD_57600, SmpRs232Baud.RS232_BAUD_115200));

            // The Common group uses ParameterUInt16Hex for all three entries. EepromVersion takes
            // USER_ROOT as the second SmpUserType, while EepromCRC and DataCRC take USER_NONE.
            Parameters.Add(new ParameterUInt16Hex(SmpAdiParamCode.EepromVersion, SmpUserType.USER_DEFAULT, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Common));
            Parameters.Add(new ParameterUInt16Hex(SmpAdiParamCode.EepromCRC, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Common));
            Parameters.Add(new ParameterUInt16Hex(SmpAdiParamCode.DataCRC, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Common));

            // The Info group holds twenty entries, LastError0 through LastError19. Each is a
            // ParameterUInt8Error with USER_PROFI then USER_ROOT. Adding a slot needs a new code
            // and a matching Add line here, or CloneParameter throws for it.
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError0, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError1, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError2, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError3, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError4, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError5, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError6, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError7, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError8, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError9, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError10, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError11, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError12, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError13, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError14, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError15, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError16, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError17, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError18, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));
            Parameters.Add(new ParameterUInt8Error(SmpAdiParamCode.LastError19, SmpUserType.USER_PROFI, SmpUserType.USER_ROOT, RobustConfigurationParameterGroup.Info));

            // The Special group starts with the only two ParameterBinary entries. Both use
            // USER_SPECIAL first; InternalData then takes USER_NONE and FlashData USER_SPECIAL.
            Parameters.Add(new ParameterBinary(SmpAdiParamCode.InternalData, SmpUserType.USER_SPECIAL, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterBinary(SmpAdiParamCode.FlashData, SmpUserType.USER_SPECIAL, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Special));
            // The three ActTemp entries use USER_PROFI then USER_NONE. The Device group's
            // temperature limits take the extra argument 1, but these take none.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.ActTempMain, SmpUserType.USER_PROFI, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.ActTempMotor, SmpUserType.USER_PROFI, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.ActTempOptionConnect, SmpUserType.USER_PROFI, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            // ErrorLine, ErrorDetail and ErrorFile each use a different class: ParameterUInt16,
            // ParameterFloat32 and ParameterAsciiString. All three use USER_DEFAULT then
            // USER_NONE.
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.ErrorLine, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.ErrorDetail, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterAsciiString(SmpAdiParamCode.ErrorFile, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            // SwType is given twelve SmpSwType values, listed in pairs of a name and its _DEBUG
            // form.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.SwType, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special, SmpSwType.PTA, SmpSwType.PTA_DEBUG, SmpSwType.ERS, SmpSwType.ERS_DEBUG, SmpSwType.EVG, SmpSwType.EVG_DEBUG, SmpSwType.WEB, SmpSwType.WEB_DEBUG, SmpSwType.MAIL, SmpSwType.MAIL_DEBUG, SmpSwType.WEB_MAIL, SmpSwType.WEB_MAIL_DEBUG));
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.OrderNumber, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterAsciiString(SmpAdiParamCode.ModuleType, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Special));
            // The Main, OptionConnect, Option0 and Option1 blocks each list Date
            // (ParameterUInt32Date), Time (ParameterUInt32Time), HwVersion and SwVersion
            // (ParameterUInt16Version) in that order. Main has these four entries only; the other
            // three blocks add a ParameterUInt32 serial as a fifth entry.
            Parameters.Add(new ParameterUInt32Date(SmpAdiParamCode.DateSWMain, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Time(SmpAdiParamCode.TimeSWMain, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.HwVersionMain, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.SwVersionMain, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Date(SmpAdiParamCode.DateSWOptionConnect, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Time(SmpAdiParamCode.TimeSWOptionConnect, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.HwVersionOptionConnect, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.SwVersionOptionConnect, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialOptionConnect, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Date(SmpAdiParamCode.DateSWOption0, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Time(SmpAdiParamCode.TimeSWOption0, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.HwVersionOption0, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.SwVersionOption0, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialOption0, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Date(SmpAdiParamCode.DateSWOption1, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Time(SmpAdiParamCode.TimeSWOption1, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.HwVersionOption1, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16Version(SmpAdiParamCode.SwVersionOption1, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32(SmpAdiParamCode.SerialOption1, SmpUserType.USER_DEFAULT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Special));
            // ProtocolVersion uses plain ParameterUInt16 rather than ParameterUInt16Version, so it
            // is not built like the hardware and software version entries.
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.ProtocolVersion, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            // MotorVoltage and LogicVoltage are Float32 entries with USER_NONE second. They are
            // separate from the Voltage group's limit entries.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.MotorVoltage, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.LogicVoltage, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            // SoftHighTmp and SoftLowTmp are the only Special entries with USER_PROFI in both
            // SmpUserType positions.
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.SoftHighTmp, SmpUserType.USER_PROFI, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.SoftLowTmp, SmpUserType.USER_PROFI, SmpUserType.USER_PROFI, RobustConfigurationParameterGroup.Special));
            // OtpUserLevel's choices are SmpUserType values themselves: USER_DEFAULT, USER_PROFI,
            // USER_ADVANCED and USER_ROOT. USER_SPECIAL and USER_NONE are used in the argument
            // positions elsewhere but are not among its choices.
            Parameters.Add(new ParameterEnumeration(SmpAdiParamCode.OtpUserLevel, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Special, SmpUserType.USER_DEFAULT, SmpUserType.USER_PROFI, SmpUserType.USER_ADVANCED, SmpUserType.USER_ROOT));
            // OtpYearWeek through OtpPCName all take USER_ROOT then USER_NONE. These five are the
            // only entries with that pair.
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.OtpYearWeek, SmpUserType.USER_ROOT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.OtpBoardVersion, SmpUserType.USER_ROOT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Date(SmpAdiParamCode.OtpWriteDate, SmpUserType.USER_ROOT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterUInt32Time(SmpAdiParamCode.OtpWriteTime, SmpUserType.USER_ROOT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            Parameters.Add(new ParameterAsciiString(SmpAdiParamCode.OtpPCName, SmpUserType.USER_ROOT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Special));
            // MACAddr is the only ParameterUInt64Mac entry, with USER_ROOT then USER_SPECIAL.
            Parameters.Add(new ParameterUInt64Mac(SmpAdiParamCode.MACAddr, SmpUserType.USER_ROOT, SmpUserType.USER_SPECIAL, RobustConfigurationParameterGroup.Special));

            // The Cyclic group has eighteen entries. ControlDummy through DesiredPrePosition use
            // USER_DEFAULT in both positions.
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.ControlDummy, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.ControlWord, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.DigitalOut, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.DesiredPosition, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.DesiredVel, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.DesiredCur, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.DesiredAcc, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.DesiredJerk, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.DesiredPrePosition, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
            // From StatusWord through ErrorDummy, the second SmpUserType switches to USER_NONE,
            // while the first stays USER_DEFAULT.
            Parameters.Add(new ParameterUInt16(SmpAdiParamCode.StatusWord, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.ActiveCopy, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.DigitalIn, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.ActPosition, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.ActVel, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterFloat32(SmpAdiParamCode.ActCur, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            // ErrorCode and ErrorDummy are both ParameterUInt8 entries with the same SmpUserType
            // pair, and are built in the same way.
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.ErrorCode, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.ErrorDummy, SmpUserType.USER_DEFAULT, SmpUserType.USER_NONE, RobustConfigurationParameterGroup.Cyclic));
            // SmpCmdSend comes after the USER_NONE run but uses USER_DEFAULT in both positions,
            // matching the entries at the start of this group. It is the last entry, so Find
            // reaches it only after checking every other entry.
            Parameters.Add(new ParameterUInt8(SmpAdiParamCode.SmpCmdSend, SmpUserType.USER_DEFAULT, SmpUserType.USER_DEFAULT, RobustConfigurationParameterGroup.Cyclic));
        }

        /// <summary>
        /// The private setter stops callers from replacing the list, but the list object is exposed
        /// as is. Callers can add, remove or reorder entries, and CloneParameter searches whatever
        /// the list holds at that moment. Items read here are the catalogue entries themselves, not
        /// clones.
        /// </summary>
        public List<ConfigurationParameter> Parameters { get; private set; }

        /// <summary>
        /// Finds the entry whose Code equals the argument and returns its Clone result. Throws
        /// NotSupportedException when no entry matches.
        /// </summary>
        public ConfigurationParameter CloneParameter(SmpAdiParamCode code)
        {
            // List.Find scans from the front and returns the first match. For CanBaud, the scan
            // passes all Device through Communication entries before it, then stops. If a caller
            // later adds a second entry with an existing code, the earlier entry is always the one
            // found.
            var parameter = Parameters.Find(i => i.Code == code);
            // An unknown code raises NotSupportedException with no message and no code attached.
            // Callers passing codes that may be missing from the catalogue must catch it.
            if (parameter == null)
                throw new NotSupportedException();
            // Only the Clone result leaves this method, never the list entry itself. Any change a
            // caller makes goes to whatever Clone returned.
            return parameter.Clone();
        }
    }
}
