/*
 * Holds device configuration records whose fields mirror a fixed byte layout, with several small
 * enum and bool settings packed into a private Flags integer in most of the records. Each packed
 * property reads its bits by shifting and masking. Each setter clears only its own bit range and
 * then ORs in the new value, masked to that width, so neighbouring fields are left alone. The
 * device record nests the controller and reference records. PtaConfigurationSingleSetting differs
 * from the rest: it pairs a legacy parameter with its value and unit as strings, plus user and
 * group.
 */
namespace Selvinex.SMP {
	using System;

	#region structs

	/// <summary>
	/// SmpMessage Pta16 configuration settings
	/// </summary>
	/// <remarks>
	/// byte-by-byte copy of arm structs, LSBit first
	/// </remarks>
	struct PtaConfigurationDeviceSettings {
		/// <summary>
		/// Bit layout: 0-4 UnitSystem, 5-9 CommMode, 10 InvertMotorDir, 11 InvertPosSystem, 12-14
		/// PosRampType, 15 StartFromEeprom, 16 Endless, 17 MoveZeroAfterReferencing, 18-20
		/// ControlerStructure, 21-23 DigitalInUsage, 24-26 DigitalOutUsage, 27-29 AnalogOutUsage,
		/// 30-31 InternalInUsage, so all 32 bits are used.
		/// </summary>
		uint Flags;
		public PtaConfigurationControllerSettings Controller;
		public PtaConfigurationReferenceSettings Reference;
		public ushort EepromVersion;
		public byte Id; //Smp-address
		public byte Group;
		public ushort Rs232Baud;
		public ushort CanBaud;
		public float MinPos;
		public float MaxPos;
		public float TowError;
		public ushort OffsetPhaseA;
		public ushort OffsetPhaseB;
		public float MinTemp;
		public float MaxTemp;
		
		/// <summary>
		/// The setter keeps only the low 5 bits of the value, so assigning 0x25 stores 0x05 and the
		/// extra bit is silently dropped.
		/// </summary>
		public SmpUnitType UnitSystem { get { return (SmpUnitType)(int)(Flags & 0x1Fu); } set { Flags = (Flags & ~0x1Fu) | ((uint)value & 0x1Fu); } }
		/// <summary>
		/// Example: CommMode 3 is stored as 3 &lt;&lt; 5 = 0x60, after bits 5-9 are cleared with
		/// ~(0x1F &lt;&lt; 5).
		/// </summary>
		public SmpCommModeType CommMode { get { return (SmpCommModeType)(int)((Flags >> 5) & 0x1Fu); } set { Flags = (Flags & ~(0x1Fu << 5)) | (((uint)value & 0x1Fu) << 5); } }
		public bool InvertMotorDir { get { return (Flags & (1u << 10)) != 0; } set { Flags = value ? Flags | (1u << 10) : Flags & ~(1u << 10); } }
		public bool InvertPosSystem { get { return (Flags & (1u << 11)) != 0; } set { Flags = value ? Flags | (1u << 11) : Flags & ~(1u << 11); } }
		public SmpRampModeType PosRampType { get { return (SmpRampModeType)(int)((Flags >> 12) & 0x7u); } set { Flags = (Flags & ~(0x7u << 12)) | (((uint)value & 0x7u) << 12); } }
		public bool StartFromEeprom { get { return (Flags & (1u << 15)) != 0; } set { Flags = value ? Flags | (1u << 15) : Flags & ~(1u << 15); } }
		public bool Endless { get { return (Flags & (1u << 16)) != 0; } set { Flags = value ? Flags | (1u << 16) : Flags & ~(1u << 16); } }
		public bool MoveZeroAfterReferencing { get { return (Flags & (1u << 17)) != 0; } set { Flags = value ? Flags | (1u << 17) : Flags & ~(1u << 17); } }
		public SmpControllerType ControlerStructure { get { return (SmpControllerType)(int)((Flags >> 18) & 0x7u); } set { Flags = (Flags & ~(0x7u << 18)) | (((uint)value & 0x7u) << 18); } }
		public SmpDigitalInType DigitalInUsage { get { return (SmpDigitalInType)(int)((Flags >> 21) & 0x7u); } set { Flags = (Flags & ~(0x7u << 21)) | (((uint)value & 0x7u) << 21); } }
		public SmpDigitalOutType DigitalOutUsage { get { return (SmpDigitalOutType)(int)((Flags >> 24) & 0x7u); } set { Flags = (Flags & ~(0x7u << 24)) | (((uint)value & 0x7u) << 24); } }
		public SmpAnalogOutType AnalogOutUsage { get { return (SmpAnalogOutType)(int)((Flags >> 27) & 0x7u); } set { Flags = (Flags & ~(0x7u << 27)) | (((uint)value & 0x7u) << 27); } }
		/// <summary>
		/// Occupies the top two bits, so the getter's shift by 30 leaves at most the values 0 to 3.
		/// </summary>
		public SmpInternalInUsage InternalInUsage { get { return (SmpInternalInUsage)(int)((Flags >> 30) & 0x3u); } set { Flags = (Flags & ~(0x3u << 30)) | (((uint)value & 0x3u) << 30); } }
	};
	struct PtaConfigurationExtendedSettings {
		/// <summary>
		/// Split into two 16-bit halves: Low reads and writes the upper half and High the lower
		/// half.
		/// </summary>
		uint Flags;
		public float TdPos;
		public float KcPos;
		public float KpFeedForward;
		public float OvershootDeltaPos;
		public float MaxMeasureCurrent;
		public PtaConfigurationMasterSlaveMotorSettings MasterSlaveMotor;
		public float KsFeedForward;

		/// <summary>
		/// Example: with Flags 0x12345678, Low returns 0x1234 and High returns 0x5678.
		/// </summary>
		public ushort Low { get { return (ushort)(Flags >> 16); } set { Flags = (Flags & 0xFFFFu) | ((uint)value << 16); } }
		public ushort High { get { return (ushort)Flags; } set { Flags = (Flags & 0xFFFF0000u) | value; } }
	};
	struct PtaConfigurationMotorSettings {
		public ushort Dummy;
		public ushort Voltage;
		/// <summary>
		/// The low byte holds Design and the high byte holds I2t.
		/// </summary>
		ushort Flags;
		public ushort PolePairs;
		public float FerruleResistor;
		public float Inductance;
		public float MaxCur; //MaxPeakCurrent;
		public float NomCur; //MaxContCurrent;
		public float MaxVel;
		public float MaxAcc;
		public float MaxJerk; // for backward compatibility
		public ushort CommutationTable;
		public ushort Crc;

		/// <summary>
		/// Casting the value to byte keeps only its low 8 bits before it is merged into the low
		/// byte.
		/// </summary>
		public SmpMotorType Design { get { return (SmpMotorType)(Flags & 0xFF); } set { Flags = (ushort)((Flags & 0xFF00) | (byte)value); } }
		/// <summary>
		/// The shift is done in int and then narrowed to ushort; any higher bits fall outside 16
		/// bits.
		/// </summary>
		public byte I2t { get { return (byte)(Flags >> 8); } set { Flags = (ushort)((Flags & 0xFF) | (value << 8)); } }
	};
	struct PtaConfigurationPosSystemSettings {
		public float Offset;
		public short AdcOffset;
		public ushort IndexRefSwitchDist;
		public ushort Dummy2;
		/// <summary>
		/// Bit layout: 0-7 Type, 8-10 Mount, 11 ReferenceWithIndex, 12-14 CommutationMode, 15
		/// Dummy.
		/// </summary>
		ushort Flags;
		public ushort Param1; // Analog: [mV] | encoder: [um]
		public ushort Param2; // Analog: [10um] | encoder: [um]
		public float RefOffset;

		public SmpPosType Type { get { return (SmpPosType)(Flags & 0xFF); } set { Flags = (ushort)((Flags & 0xFF00) | (byte)value); } }
		/// <summary>
		/// The expression is computed in int, because ~(0x7 &lt;&lt; 8) is an int, and is cast back
		/// to ushort at the end.
		/// </summary>
		public SmpPosMount Mount { get { return (SmpPosMount)((Flags >> 8) & 0x7); } set { Flags = (ushort)((Flags & ~(0x7 << 8)) | (((int)value & 0x7) << 8)); } }
		public bool ReferenceWithIndex { get { return (Flags & (1 << 11)) != 0; } set { Flags = (ushort)(value ? Flags | (1 << 11) : Flags & ~(1 << 11)); } }
		public byte CommutationMode { get { return (byte)((Flags >> 12) & 0x7); } set { Flags = (ushort)((Flags & ~(0x7 << 12)) | ((value & 0x7) << 12)); } }
		public bool Dummy { get { return (Flags & (1 << 15)) != 0; } set { Flags = (ushort)(value ? Flags | (1 << 15) : Flags & ~(1 << 15)); } }
	};
	struct PtaConfigurationReferenceSettings {
		public float Vel;
		public float Acc;
		public float Offset;
		public float Timeout;
		/// <summary>
		/// The low byte holds Type and the high byte holds Current.
		/// </summary>
		ushort Flags;
		public ushort DistFromIndex;

		public SmpReferenceType Type { get { return (SmpReferenceType)(Flags & 0xFF); } set { Flags = (ushort)((Flags & 0xFF00) | (byte)value); } }
		public byte Current { get { return (byte)(Flags >> 8); } set { Flags = (ushort)((Flags & 0xFF) | (value << 8)); } }
	};

	struct PtaConfigurationSingleSetting {
		public SmpLegacyParameter Parameter;
		public string Value;
		public string Unit;
		public SmpUserType User;
		public SmpLegacyGroup Group;

		public PtaConfigurationSingleSetting(SmpLegacyParameter parameter, string value, string unit, SmpUserType user, SmpLegacyGroup group) {
			this.Parameter = parameter;
			this.Value = value;
			this.Unit = unit;
			this.User = user;
			this.Group = group;
		}
	}

	#endregion

}
