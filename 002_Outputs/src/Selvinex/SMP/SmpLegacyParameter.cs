namespace Selvinex.SMP
{
    /// <summary>
    /// Übersicht der über die Legacy-API bekannten Parameter; Zuordnung zu den MCI Parameters
    /// 
    /// 
    /// ***********************
    ///  Legacy-API überflüssig
    /// ***********************
    /// 
    /// Wird im Rahmen der Legacy-API gerne verwendet. Fällt weg, sobald man sich vom alten Konzept der
    /// vorgefertigten Dialoge trennt und die "freie" API realisiert.
    /// 
    /// Im Grunde ein hart-codierter Index für die Daten in cLegacyParams
    /// Vorteil ggü den MCI Parameters ist, dass hier bereits alle namensrelevanten Teile zusammengesammelt sind, so
    /// dass man nur noch über den Namen die Parametergruppe herausfinden muss.
    /// </summary>
    internal enum SmpLegacyParameter
    {
        #region Device
        /// <summary>
        /// Values run from 0 to 80 in declaration order. Region and comment blocks leave no gaps.
        /// Each value is used as an index, so inserting a member shifts every later one. For
        /// example, one new entry before TowError moves it from 16 to 17.
        /// </summary>
        SerialDevice,           // [Allgemein.Device.SerialDevice]
        UnitSystem,             // [Allgemein.Device.UnitSystem.Id]
        Communication,          // [Allgemein.Device.Communication.Id]
        Id,                     // [Allgemein.Device.Id]
        ModuleGroup,            // [Allgemein.Device.ModuleGroup]     PC100 & USB
        Rs232Baud,              // [Allgemein.Device.Communication.Rs232.Baud]
        CanBaud,                // [Allgemein.Device.Communication.CAN.Baud]         PC
        ProgramStartFromEEPROM, // [Allgemein.Device.Program.StartFromEEPROM
        InvertMotor,            // [Allgemein.Device.Control.InvertMotor]  LCaseTool: Allgemein.Device.Control.MotorPolarität
        InvertPosSystem,        // [Allgemein.Device.Control.InvertPosSystem]  LCaseTool: Allgemein.Device.Control.Positionssystempolarität
        PosRampType,            // [Allgemein.Device.Control.PosRampType]  LCaseTool: Allgemein.Device.Control.Stop-Rampentyp
        Endless,                // [Allgemein.Device.Control.Endless]  PC100 & USB!

        // ****************
        // Externe Schnitte
        // ****************
        DigitalInUsage,         // [Allgemein.Device.External.Digital.Input.Usage]
        DigitalOutUsage,        // [Allgemein.Device.External.Digital.Output.Usage]
        #endregion

        #region Positioning
        // ***********
        // Positioning
        // ***********
        MinPosition,            // [Allgemein.Positioning.MinPosition]
        MaxPosition,            // [Allgemein.Positioning.MaxPosition]
        // ****************  Leicht verwirrend: Im Dialog sind bei den Temperaturen Min und Max vertauscht!
        TowError,               // [Allgemein.Positioning.MaxTowError]
        /// <summary>
        /// MinTemperature uses the dialog's MaxTemperature path and MaxTemperature uses
        /// MinTemperature. Both paths lie under Allgemein.Device.Logic, so a group found by name is
        /// Device, even though they sit in the Positioning region.
        /// </summary>
        MinTemperature,         // [Allgemein.Device.Logic.MaxTemperature]         alt: InternalTemperature.Max
        MaxTemperature,         // [Allgemein.Device.Logic.MinTemperature]         alt: InternalTemperature.Min
        #endregion

        #region Referencing
        // ************
        // Referencing
        // ************
        TypeReference,          // [Allgemein.Referencing.Type]
        UseIndex,               // [Allgemein.Referencing.UseIndex]
        DistanceFromIndex,      // [Allgemein.Referencing.DistanceFromIndex]
        MoveZeroAfterReferenced, // [Allgemein.Referencing.MoveZeroAfterReferenced]  LCaseToolDaten: Referenzierung.ZeroMoveAfterReference
        MaxReferenceCurrent,    // [Allgemein.Referencing.MaxReferenceCurrent]  LCaseToolDaten: Referenzierung.Strom
        VelocityReference,      // [Allgemein.Referencing.VelocityReference]    LCaseToolDaten: Referenzierung.Velocity
        AccReference,           // [Allgemein.Referencing.AccReference]
        OffsetReference,        // [Allgemein.Referencing.Offset]
        TimeoutReference,       // [Allgemein.Referencing.CheckTime]
        MaxDistRefSwitch,       // [Allgemein.Referencing.MaxDistanceReferenceSwitch]

        // *****************
        // Positionssensoren
        // *****************
        SerialPosSystem,        // [Allgemein.Device.PosSystem.Sercos.Serial]
        /// <summary>
        /// The position sensor entries (29 to 39) sit in the Referencing region. Their paths are
        /// under Allgemein.Device.PosSystem, so the region says nothing about the group.
        /// </summary>
        PosSystemType,          // [Allgemein.Device.PosSystem.Type]
        PosSystemMount,         // [Allgemein.Device.PosSystem.Mount]        LCaseTool: Allgemein.Device.PosSystem.Einbaulage
        PosSystemTicks,         // [Allgemein.Device.PosSystem.Ticks]       LCaseTool: Allgemein.Device.PosSystem.Signalperioden
        PosSystemResAmpl,       // [Allgemein.Device.PosSystem.Resolver.Amplitude]
        PosSystemResFreq,       // [Allgemein.Device.PosSystem.Resolver.Frequency]
        PosSystemSingleBit,     // [Allgemein.Device.PosSystem.Abs.SingleTurnBits]
        PosSystemMultiBit,      // [Allgemein.Device.PosSystem.Abs.MultiTurnBits]
        PosSystemOffset,        // [Allgemein.Device.PosSystem.Offset]       LCaseTool: Allgemein.Device.PosSystem.Phasenwinkel
        PosSystemMotionThreshold, // [Allgemein.Device.PosSystem.MotionThreshold]  LCaseToolSpec: Allgemein.Device.PosSystem.Bewegungsschwelle
        PosSystemADCOffset,     // [Allgemein.Device.PosSystem.ADCOffset]        LCaseToolSpec: Allgemein.Device.PosSystem.ADCOffset (GetADCOffset() zu hart-codiert, ist eigentlich was eigenes)
        #endregion

        #region Motor
        // *****
        // Motor
        // *****
        SerialMotor,            // [Allgemein.Device.Motor.SerialMotor] 
        Voltage,                // [Allgemein.Device.Motor.Voltage]
        TypeMotor,              // [Allgemein.Device.Motor.Type]
        I2t,                    // [Allgemein.Device.Motor.I2t]
        MaxCur,                 // [Allgemein.Device.Motor.MaxCur]         LCaseToolDaten: Steuerung.ILim
        NomCur,                 // [Allgemein.Device.Motor.NomCur]         LCaseToolDaten: Steuerung.IN
        MaxVel,                 // [Allgemein.Device.Motor.Velocity]           LCaseToolDaten: Steuerung.VLim
        MaxAcc,                 // [Allgemein.Device.Motor.Acceleration]       LCaseToolDaten: Steuerung.ALim
        MaxJerk,                // [Allgemein.Device.Motor.Jerk]           LCaseToolDaten: Steuerung.RLim
        PolePairs,              // [Allgemein.Device.Motor.PolePairs]      LCaseToolDaten: Steuerung.AnzahlPolpaare
        FerruleResistor,        // [Allgemein.Device.Motor.FerruleResistor]
        Inductance,             // [Allgemein.Device.Motor.Inductance]
        MotorConst,             // [Allgemein.Device.Motor.MotorConst]
        CommutationTable,       // [Allgemein.Device.Motor.CommutationTable]    LCaseToolSpec: Allgemein.Device.Motor.Kommutierungstabelle
        MaxMeasureCurrent,      // [Allgemein.Device.Motor.MaxMeasureCurrent]
        ADCoffsetPhase_A,       // [Allgemein.Device.Motor.ADCoffsetPhase_A]    LCaseToolSpec: Allgemein.Device.Motor.ADC.K1
        ADCoffsetPhase_B,       // [Allgemein.Device.Motor.ADCoffsetPhase_B]    LCaseToolSpec: Allgemein.Device.Motor.ADC.K2
        #endregion

        #region Controller
        // **********
        // Controller
        // **********
        CurrentKR,              // [Allgemein.Controller.Current.KR]        LCaseToolSpec: Allgemein.Device.Control.Controller.I_Regler.Kr
        CurrentTN,              // [Allgemein.Controller.Current.Tn]        LCaseToolSpec: Allgemein.Device.Control.Controller.I_Regler.TN
        CurrentTD,              // [Allgemein.Controller.Current.Td]        LCaseToolSpec: Allgemein.Device.Control.Controller.I_Regler.TD
        CurrentKC,              // [Allgemein.Controller.Current.KC]        LCaseToolSpec: Allgemein.Device.Control.Controller.I_Regler.KC
        /// <summary>
        /// KR, TN, TD and KC repeat in the same order for Current, Speed and Position, four values
        /// apart. CurrentKR is 57, SpeedKR is 61 and PositionKR is 65, so block start plus 0 to 3
        /// selects the term.
        /// </summary>
        SpeedKR,                // [Allgemein.Controller.Speed.KR]
        SpeedTN,                // [Allgemein.Controller.Speed.Tn]
        SpeedTD,                // [Allgemein.Controller.Speed.Td]
        SpeedKC,                // [Allgemein.Controller.Speed.KC]
        PositionKR,             // [Allgemein.Controller.Position.KR]
        PositionTN,             // [Allgemein.Controller.Position.Tn]
        PositionTD,             // [Allgemein.Controller.Position.Td]
        PositionKC,             // [Allgemein.Controller.Position.KC]
        FeedForwardSpeed,       // [Allgemein.Controller.FeedForwardSpeed]
        FeedForwardCurrent,     // [Allgemein.Controller.FeedForwardCurrent]
        DeltaPosition,          // [Allgemein.Controller.PositionChangeLimit]
        MaxOvershoot,           // [Allgemein.Controller.MaxOvershoot]
        Structure,              // [Allgemein.Controller.Structure]         LCaseToolSpec: Allgemein.Device.Motor.Controller.Only
        #endregion

        #region Gear
        // ****
        // Gear
        // ****
        SerialGear,             // [Allgemein.Gear.SerialGear]
        Ratio0,                 // [Allgemein.Gear.Ratio0]
        Ratio1,                 // [Allgemein.Gear.Ratio1]
        #endregion

        #region Brake
        // *****
        // Brake
        // *****
        SerialBrake,            // [Allgemein.Device.Brake.Serial]
        /// <summary>
        /// The brake entries are the last members, 77 to 80. A member appended after TimeoutBrake
        /// takes 81 and shifts nothing.
        /// </summary>
        TypeBrake,              // [Allgemein.Device.Brake.Type]
        UsageBrake,             // [Allgemein.Device.Brake.Usage]
        TimeoutBrake,           // [Allgemein.Device.Brake.Timeout]          LCaseToolSpec: Allgemein.Device.Motor.Bremse.Haltezeit (in ms)
        #endregion
    }
}
