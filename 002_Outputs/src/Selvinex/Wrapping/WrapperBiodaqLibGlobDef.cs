/*
 * Declares codes for access modes, a long list of device, channel, port and counter properties,
 * and module kinds. Most members take implicit values, one more than the member before. A few
 * explicit assignments restart the count. Each code therefore depends on the position of every
 * member before it. Inserting, removing or reordering a member shifts all later codes up to the
 * next explicit assignment.
 */
namespace Selvinex.Wrapping
{
    /// <summary>
    /// Implicit numbering gives Read 0, Write 1 and WriteWithReset 2.
    /// </summary>
    internal enum BiodaqAccessMode
    {
        Read, Write, WriteWithReset
    }

    /// <summary>
    /// Values start at Number = 0 and the members before the first explicit assignment take 0 to
    /// 171. Counting from the start gives, for example, DeviceBoardID 9, ChannelCount 50 and
    /// DirectionOfPorts 119.
    /// </summary>
    internal enum BiodaqDeviceProperty
    {
        Number, ComponentType, Description, Parent, ChildList, DevicesNumber, DevicesHandle, DeviceGroupNumber, DeviceProductID, DeviceBoardID, 
        DeviceBoardVersion, DeviceDriverVersion, DeviceDllVersion, DeviceLocation, DeviceBaseAddresses, DeviceInterrupts, 
        DeviceSupportedTerminalBoardTypes, DeviceTerminalBoardType, DeviceSupportedEvents, DeviceHotResetPreventable, 
        DeviceLoadingTimeInit, DeviceWaitingForReconnect, DeviceWaitingForSleep, FeatureResolutionInBit, FeatureDataSize, 
        FeatureDataMask, FeatureChannelNumberMax, FeatureChannelConnectionType, FeatureBurnDetectedReturnTypes, FeatureBurnoutDetectionChannels, 
        FeatureOverallVrgType, FeatureVrgTypes, FeatureExtRefRange, FeatureExtRefAntiPolar, FeatureCjcChannels, FeatureChannelScanMethod, 
        FeatureScanChannelStartBase, FeatureScanChannelCountBase, FeatureConvertClockSources, FeatureConvertClockRateRange, 
        FeatureScanClockSources, FeatureScanClockRateRange, FeatureScanCountMax, FeatureTriggersCount, FeatureTriggerSources, 
        FeatureTriggerActions, FeatureTriggerDelayCountRange, FeatureTriggerSources1, FeatureTriggerActions1, 
        FeatureTriggerDelayCountRange1, ChannelCount, ConnectionTypeOfChannels, VrgTypeOfChannels, BurnDetectedReturnTypeOfChannels, 
        BurnoutReturnValueOfChannels, ExtRefValueForUnipolar, ExtRefValueForBipolar, CjcChannel, CjcUpdateFrequency, CjcValue, SectionDataCount, 
        ConvertClockSource, ConvertClockRatePerChannel, ScanChannelStart, ScanChannelCount, ScanClockSource, ScanClockRate, ScanCount, 
        TriggerSource, TriggerSourceEdge, TriggerSourceLevel, TriggerDelayCount, TriggerAction, TriggerSource1, TriggerSourceEdge1, 
        TriggerSourceLevel1, TriggerDelayCount1, TriggerAction1, ParentSignalConnectionChannel, ParentCjcConnectionChannel, ParentControlPort,
        FeaturePortsCount, FeaturePortsType, FeatureDiNoiseFilterOfChannels, FeatureDiNoiseFilterBlockTimeRange, FeatureDiintTriggerEdges, FeatureDiintOfChannels, FeatureDiintGateOfChannels, FeatureDiCosintOfChannels, 
        FeatureDiPmintOfChannels, FeatureDiSnapEventSources, FeatureDoFreezeSignalSources, FeatureDoReflectWdtFeedIntervalRange,
        FeatureDiPortScanMethod, FeatureDiConvertClockSources, FeatureDiConvertClockRateRange, FeatureDiScanClockSources, FeatureDiScanClockRateRange, 
        FeatureDiScanCountMax, FeatureDiTriggersCount, FeatureDiTriggerSources, FeatureDiTriggerActions, FeatureDiTriggerDelayCountRange, 
        FeatureDiTriggerSources1, FeatureDiTriggerActions1, FeatureDiTriggerDelayCountRange1, FeatureDoPortScanMethod, FeatureDoConvertClockSources, 
        FeatureDoConvertClockRateRange, FeatureDoScanClockSources, FeatureDoScanClockRateRange, FeatureDoScanCountMax, FeatureDoTriggersCount, 
        FeatureDoTriggerSources, FeatureDoTriggerActions, FeatureDoTriggerDelayCountRange, FeatureDoTriggerSources1, FeatureDoTriggerActions1, 
        FeatureDoTriggerDelayCountRange1, DirectionOfPorts, DiDataMaskOfPorts, DoDataMaskOfPorts, DiNoiseFilterOverallBlockTime, DiNoiseFilterEnabledChannels, 
        DiintTriggerEdgeOfChannels, DiintGateEnabledChannels, DiCosintEnabledChannels, DiPmintEnabledChannels, DiPmintValueOfPorts, 
        DoInitialStateOfPorts, DoFreezeEnabled, DoFreezeSignalState, DoReflectWdtFeedInterval, DoReflectWdtLockValue, DiSectionDataCount, 
        DiConvertClockSource, DiConvertClockRatePerPort, DiScanPortStart, DiScanPortCount, DiScanClockSource, DiScanClockRate, DiScanCount, 
        DiTriggerAction, DiTriggerSource, DiTriggerSourceEdge, DiTriggerSourceLevel, DiTriggerDelayCount, DiTriggerAction1, DiTriggerSource1, 
        DiTriggerSourceEdge1, DiTriggerSourceLevel1, DiTriggerDelayCount1, DoSectionDataCount, DoConvertClockSource, DoConvertClockRatePerPort, 
        DoScanPortStart, DoScanPortCount, DoScanClockSource, DoScanClockRate, DoScanCount, DoTriggerAction, DoTriggerSource, DoTriggerSourceEdge, 
        DoTriggerSourceLevel, DoTriggerDelayCount, DoTriggerAction1, DoTriggerSource1, DoTriggerSourceEdge1, DoTriggerSourceLevel1, DoTriggerDelayCount1,
        /// <summary>
        /// FeatureGatePolarities is 171, the last implicit value before the explicit 174 on the
        /// next line, so 172 and 173 belong to no member.
        /// </summary>
        FeatureClkPolarities, FeatureGatePolarities, 
        /// <summary>
        /// The explicit 174 restarts the count, so the eight per-counter capability members take
        /// 174 to 181.
        /// </summary>
        FeatureCapabilitiesOfCounter0 = 174, FeatureCapabilitiesOfCounter1, FeatureCapabilitiesOfCounter2, FeatureCapabilitiesOfCounter3, FeatureCapabilitiesOfCounter4, FeatureCapabilitiesOfCounter5, FeatureCapabilitiesOfCounter6, FeatureCapabilitiesOfCounter7, 
        /// <summary>
        /// The explicit 206 leaves 182 to 205 unused. The members on this line take 206 to 212, and
        /// FeatureFmMethods on the next line continues at 213.
        /// </summary>
        FeatureChipOperationModes = 206, FeatureChipSignalCountingTypes, FeatureEcSignalCountingTypes, FeatureEcOverCompareIntCounters, FeatureEcUnderCompareIntCounters, FeatureTmrCascadeGroups, FeatureFmCascadeGroups, 
        /// <summary>
        /// ChipOperationModeOfCounters is set to 220, skipping 214 to 219. After it the count runs
        /// on from 221, and no later member has an explicit value.
        /// </summary>
        FeatureFmMethods, ChipOperationModeOfCounters = 220, ChipSignalCountingTypeOfCounters, ChipLoadValueOfCounters, ChipHoldValueOfCounters, ChipOverCompareValueOfCounters, ChipUnderCompareValueOfCounters, ChipOverCompareEnabledCounters,
        /// <summary>
        /// Counting on from 226, this line runs from ChipUnderCompareEnabledCounters at 227 to
        /// SaiAutoConvertChannelCount at 236.
        /// </summary>
        ChipUnderCompareEnabledCounters, EcOverCompareValueOfCounters, EcUnderCompareValueOfCounters, EcSignalCountingTypeOfCounters, FmMethodOfCounters, FmCollectionPeriodOfCounters, DevicePrivateRegionLength, SaiAutoConvertClockRate, SaiAutoConvertChannelStart,SaiAutoConvertChannelCount,  
        ExtPauseSignalEnabled, ExtPauseSignalPolarity, OrderOfChannels, InitialStateOfChannels,
        FeatureOutSignalTypes,
        /// <summary>
        /// The per-counter groups follow one after another. FeatureChipClkSourceOfCounter0 to 7
        /// take 242 to 249, the chip gate group takes 250 to 257, and FeatureChipValueRegisters is
        /// 258.
        /// </summary>
        FeatureChipClkSourceOfCounter0, FeatureChipClkSourceOfCounter1, FeatureChipClkSourceOfCounter2, FeatureChipClkSourceOfCounter3, FeatureChipClkSourceOfCounter4, FeatureChipClkSourceOfCounter5, FeatureChipClkSourceOfCounter6, FeatureChipClkSourceOfCounter7, 
        FeatureChipGateSourceOfCounter0, FeatureChipGateSourceOfCounter1, FeatureChipGateSourceOfCounter2, FeatureChipGateSourceOfCounter3, FeatureChipGateSourceOfCounter4, FeatureChipGateSourceOfCounter5, FeatureChipGateSourceOfCounter6, FeatureChipGateSourceOfCounter7,
        FeatureChipValueRegisters, 
        /// <summary>
        /// FeatureOsClkSourceOfCounter0 to 7 take 259 to 266 and the FeatureOsGateSourceOfCounter
        /// group takes 267 to 274, so FeaturePiCascadeGroups lands on 275.
        /// </summary>
        FeatureOsClkSourceOfCounter0, FeatureOsClkSourceOfCounter1, FeatureOsClkSourceOfCounter2, FeatureOsClkSourceOfCounter3, FeatureOsClkSourceOfCounter4, FeatureOsClkSourceOfCounter5, FeatureOsClkSourceOfCounter6, FeatureOsClkSourceOfCounter7, 
        FeatureOsGateSourceOfCounter0, FeatureOsGateSourceOfCounter1, FeatureOsGateSourceOfCounter2, FeatureOsGateSourceOfCounter3, FeatureOsGateSourceOfCounter4, FeatureOsGateSourceOfCounter5, FeatureOsGateSourceOfCounter6, FeatureOsGateSourceOfCounter7,
        FeaturePiCascadeGroups, 
        /// <summary>
        /// These per-counter settings continue from 276. OsDelayCountOfCounters is 283,
        /// TmrFrequencyOfCounters 284, and PoLoPeriodOfCounters, the last member, is 286.
        /// </summary>
        ClkPolarityOfCounters, GatePolarityOfCounters, OutSignalTypeOfCounters, 
        ChipClkSourceOfCounters, ChipGateSourceOfCounters, OsClkSourceOfCounters, OsGateSourceOfCounters, OsDelayCountOfCounters, 
        TmrFrequencyOfCounters, 
        PoHiPeriodOfCounters, PoLoPeriodOfCounters  
    }

    /// <summary>
    /// Any is -1 and Group is set to 1, so the rest count on from Device 2 to Counter 6. No member
    /// equals 0, so a default-initialized value of this type matches none of the names.
    /// </summary>
    internal enum BiodaqModuleType 
    { 
        Any = -1, Group = 1, Device, Ai, Ao, Dio, Counter 
    }
}
