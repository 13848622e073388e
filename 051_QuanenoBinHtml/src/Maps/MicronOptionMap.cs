/*
 * Maps each display-item value of the DP enum to a newly built IOptionField for one option map,
 * through a single switch in CreateField. Most cases wrap one OptionItem in a generic OptionField,
 * TableColumn or AnyPinOption. Others build a dedicated class, some with extra numeric, boolean or
 * character arguments. The ConfigData argument goes only to project-information fields and to a
 * few chip and title fields. The class has no fields, so each result depends only on the two
 * arguments. Every recognised value yields a fresh object, and any value not listed falls through
 * to null.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Bin.Html.OptionFields.Misc;
using Quaneno.Bin.Html.OptionFields.Ny3;
using Quaneno.Bin.Html.OptionFields.Ny45;
using Quaneno.Bin.Html.OptionFields.NY6;
using Quaneno.Bin.Html.OptionFields.Ny8;
using Quaneno.Bin.Html.OptionFields.Ny9T;
using Quaneno.Bin.Html.OptionFields.Section;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.Maps
{
    /// <summary>
    /// Derives from AbstractOptionMap and adds only the CreateField override, so the map of display
    /// items to fields is the whole behaviour of this class. With no instance state, two instances
    /// return equal kinds of fields for equal inputs.
    /// </summary>
    internal class MicronOptionMap : AbstractOptionMap
    {
        /// <summary>
        /// Gets its result by matching displayItem exactly against the cases below and returning a
        /// newly constructed field, so no two calls ever share one field object. The config
        /// parameter is not read here. It is only passed into the constructors that take it, and
        /// for every other case it is ignored. Display items this map does not list reach the
        /// default branch and give null, never an exception.
        /// </summary>
        protected override IOptionField CreateField(DP displayItem, ConfigData config)
        {
            // Case order has no effect because C# switch cases match exact enum values. The
            // regions only group the cases into null, project information, chip options, QSO/pin
            // options, pin/voice/mute tables, sentence tables and title/misc fields.
            switch (displayItem)
            {
                #region NULL 

                // NullSpace and PI_NullSpace build the same argument-less NullOptionField, so
                // nothing in this map tells the two display items apart once the field exists.
                case DP.NullSpace:
                    return new NullOptionField();
                case DP.PI_NullSpace:
                    return new NullOptionField();

                #endregion

                #region ペイン (Project)

                // In the project region every field is built from config alone, not from an
                // OptionItem, so these values come from the ConfigData passed in rather than from
                // a single option entry.
                case DP.PI_AsmToolVersion:
                    return new AsmToolVersion(config);
                case DP.PI_BuildDate:
                    return new BuildDate(config);
                case DP.PI_Client:
                    return new Client(config);
                case DP.PI_CodeChecksum:
                    return new Checksum(config);
                // PI_CodeNo is the only project entry whose class carries the Ny45 prefix; it is
                // still built from config like its neighbours.
                case DP.PI_CodeNo:
                    return new Ny45CodeNoField(config);
                case DP.PI_FileChecksum:
                    return new FileChecksum(config);
                case DP.PI_FileName:
                    return new Filename(config);
                case DP.PI_FileSize:
                    return new FileSize(config);
                case DP.PI_NyCoderVersion:
                    return new NyCoderVersion(config);
                // RomUsage is the only project field that takes a second argument, here false; the
                // meaning of that flag lives in RomUsage itself.
                case DP.PI_RomUsage:
                    return new RomUsage(config, false);
                case DP.PI_SupportRollingCode:
                    return new SupportRollingCode(config);
                case DP.PI_ToolVersion:
                    return new ToolVersion(config);

                #endregion

                #region タイマー/リセット関係

                // From here on most chip options are a generic OptionField around the OptionItem
                // of the same name. The notes below mark the cases that use another item, another
                // class or extra arguments.
                case DP.ExtReset:
                    return new OptionField(OptionItem.MO_ExtReset);
                // The carrier and internal-carrier items differ only in the boolean, false for
                // IrTxCarrier and true for IrTxCarrierInternal. Both pass
                // PinIoModeType.IR_DriveOutput.
                case DP.IrTxCarrier:
                    return new IrTxOption(false, PinIoModeType.IR_DriveOutput);
                case DP.IrTxCarrierInternal:
                    return new IrTxOption(true, PinIoModeType.IR_DriveOutput);
                // LVR wraps OptionItem.MO_LvrVoltage, the same item that DP.MO_LvrVoltage uses
                // further down, so both display items read one stored option.
                case DP.LVR:
                    return new OptionField(OptionItem.MO_LvrVoltage);
                case DP.LvrLevel:
                    return new OptionField(OptionItem.MO_LvrLevel);
                case DP.MO_ActiveHlb:
                    return new OptionField(OptionItem.MO_ActiveHlb);
                case DP.MO_AudioOutputToBuzzer:
                    return new OptionField(OptionItem.MO_AudioOutputToBuzzer);
                case DP.MO_BaseTime1:
                    return new OptionField(OptionItem.MO_BaseTime1);
                case DP.MO_BaseTime2:
                    return new OptionField(OptionItem.MO_BaseTime2);
                case DP.MO_BiasSelb:
                    return new OptionField(OptionItem.MO_BiasSelb);
                // BinaryField takes an option item, a count and a flag. Across this map the count
                // is 1 for DOPALVRB and OPCCB, 2 for BIGCB, DebounceTimeBit, PPBuffer,
                // PwmPseudoBit and both Ormph items, 3 for OutputSinkCurrent and Ptr, and 4 for
                // both DAC current items, Olvn and Olvp. The flag is true only for
                // DebounceTimeBit, Ptr and PwmPseudoBit.
                case DP.MO_BIGCB:
                    return new BinaryField(OptionItem.MO_BIGCB, 2, false);
                case DP.MO_BuzzerCurrent:
                    return new OptionField(OptionItem.MO_BuzzerCurrent);
                case DP.MO_CalFixTimes:
                    return new OptionField(OptionItem.MO_CalFixTimes);
                case DP.MO_CalTimesSel:
                    return new OptionField(OptionItem.MO_CalTimesSel);
                case DP.MO_CCP:
                    return new OptionField(OptionItem.MO_CCP);
                case DP.MO_ConstantSinkCurrent:
                    return new OptionField(OptionItem.MO_ConstantSinkCurrent);
                case DP.MO_CoreSPIFlashVoltage:
                    return new OptionField(OptionItem.MO_CoreSPIFlashVoltage);
                // CyberonVrField gets no option item or config, so whatever it shows comes from
                // inside that class.
                case DP.MO_CyberonVR:
                    return new CyberonVrField();
                case DP.MO_DacCurrentControl:
                    return new BinaryField(OptionItem.MO_DacCurrentControl, 4, false);
                case DP.MO_DacCurrentFinalTune:
                    return new BinaryField(OptionItem.MO_DacCurrentFinalTune, 4, false);
                case DP.MO_DebounceTime:
                    return new OptionField(OptionItem.MO_DebounceTime);
                // MO_DebounceTimeBit reuses OptionItem.MO_DebounceTime, which DP.MO_DebounceTime
                // wraps as a plain OptionField two cases above. The one stored option is thus
                // offered through two field types, chosen by display item.
                case DP.MO_DebounceTimeBit:
                    return new BinaryField(OptionItem.MO_DebounceTime, 2, true);
                case DP.MO_DifferenceCount:
                    return new OptionField(OptionItem.MO_DifferenceCount);
                case DP.MO_DOPALVRB:
                    return new BinaryField(OptionItem.MO_DOPALVRB, 1, false);
                case DP.MO_EEPROMWriteMode:
                    return new OptionField(OptionItem.MO_EEPROMWriteMode);
                // Of the three EEPROM write items only the period uses a dedicated class,
                // EepromTimeoutPeriod, built without arguments. Mode and timeout stay generic
                // OptionFields.
                case DP.MO_EEPROMWritePeriod:
                    return new EepromTimeoutPeriod();
                case DP.MO_EEPROMWriteTimeout:
                    return new OptionField(OptionItem.MO_EEPROMWriteTimeout);
                case DP.MO_ElxtBackupControl:
                    return new OptionField(OptionItem.MO_ElxtBackupControl);
                case DP.MO_ElxtLoadCapacitance:
                    return new OptionField(OptionItem.MO_ElxtLoadCapacitance);
                // MO_EnlargeIrSinkCurrent wraps OptionItem.MO_IrCurrent, the same item as
                // DP.MO_IrCurrent below, so both display items read one option value.
                case DP.MO_EnlargeIrSinkCurrent:
                    return new OptionField(OptionItem.MO_IrCurrent);
                case DP.MO_Excki0ToInstClock:
                    return new OptionField(OptionItem.MO_Excki0ToInstClock);
                case DP.MO_ExtBackupControl:
                    return new OptionField(OptionItem.MO_ExtBackupControl);
                case DP.MO_External_OscillatorClock:
                    return new OptionField(OptionItem.MO_External_OscillatorClock);
                case DP.MO_ExtLoadCapacitance:
                    return new OptionField(OptionItem.MO_ExtLoadCapacitance);
                case DP.MO_FrameRate:
                    return new OptionField(OptionItem.MO_FrameRate);
                case DP.MO_FT_Mode:
                    return new OptionField(OptionItem.MO_FT_Mode);
                case DP.MO_G1Factorb:
                    return new OptionField(OptionItem.MO_G1Factorb);
                case DP.MO_G2Factorb:
                    return new OptionField(OptionItem.MO_G2Factorb);
                case DP.MO_G3Factorb:
                    return new OptionField(OptionItem.MO_G3Factorb);
                case DP.MO_G4Factorb:
                    return new OptionField(OptionItem.MO_G4Factorb);
                case DP.MO_HighIRC_FrequencyDivider:
                    return new OptionField(OptionItem.MO_HighIRC_FrequencyDivider);
                case DP.MO_HighOscFreq:
                    return new OptionField(OptionItem.MO_HighOscFreq);
                case DP.MO_HysteresisLevel:
                    return new OptionField(OptionItem.MO_HysteresisLevel);
                case DP.MO_InputVoltage:
                    return new OptionField(OptionItem.MO_InputVoltage);
                case DP.MO_InputVoltageSchmittTrigger:
                    return new OptionField(OptionItem.MO_InputVoltageSchmittTrigger);
                case DP.MO_InstructionClock:
                    return new OptionField(OptionItem.MO_InstructionClock);
                case DP.MO_IR_SelectCode:
                    return new OptionField(OptionItem.MO_IR_SelectCode);
                case DP.MO_IRAM:
                    return new OptionField(OptionItem.MO_IRAM);
                case DP.MO_IrCommandTransmissionMode:
                    return new OptionField(OptionItem.MO_IrCommandTransmissionMode);
                case DP.MO_IrCurrent:
                    return new OptionField(OptionItem.MO_IrCurrent);
                case DP.MO_IRPinActivity:
                    return new OptionField(OptionItem.MO_IRPinActivity);
                case DP.MO_IrRxDistance:
                    return new OptionField(OptionItem.MO_IrRxDistance);
                case DP.MO_IrTimerValue:
                    return new OptionField(OptionItem.MO_IrTimerValue);
                case DP.MO_IspFunction:
                    return new OptionField(OptionItem.MO_IspFunction);
                case DP.MO_KeyNumber:
                    return new OptionField(OptionItem.MO_KeyNumber);
                case DP.MO_LcdBias:
                    return new OptionField(OptionItem.MO_LcdBias);
                case DP.MO_LcdChargePump:
                    return new OptionField(OptionItem.MO_LcdChargePump);
                case DP.MO_LcdEnable:
                    return new OptionField(OptionItem.MO_LcdEnable);
                case DP.MO_LcdLedDuty:
                    return new OptionField(OptionItem.MO_LcdLedDuty);
                // MO_LcdOrLed uses TelteNixLcdLedField with no arguments, while the other LCD and
                // LED items nearby are generic OptionFields.
                case DP.MO_LcdOrLed:
                    return new TelteNixLcdLedField();
                case DP.MO_LcdRegulator:
                    return new OptionField(OptionItem.MO_LcdRegulator);
                case DP.MO_LedConnectType:
                    return new OptionField(OptionItem.MO_LedConnectType);
                case DP.MO_LedEnable:
                    return new OptionField(OptionItem.MO_LedEnable);
                case DP.MO_LowOscFreq:
                    return new OptionField(OptionItem.MO_LowOscFreq);
                // MO_LvdEnable wraps OptionItem.MO_LvdVoltage, the same item DP.MO_LvdVoltage uses
                // two cases later. MO_LVDSelection, between them, has its own argument-less
                // LvdSelectionField.
                case DP.MO_LvdEnable:
                    return new OptionField(OptionItem.MO_LvdVoltage);
                case DP.MO_LVDSelection:
                    return new LvdSelectionField();
                case DP.MO_LvdVoltage:
                    return new OptionField(OptionItem.MO_LvdVoltage);
                case DP.MO_LvrHaltMode:
                    return new OptionField(OptionItem.MO_LvrHaltMode);
                case DP.MO_LvrSetting:
                    return new OptionField(OptionItem.MO_LvrSetting);
                case DP.MO_LvrVoltage:
                    return new OptionField(OptionItem.MO_LvrVoltage);
                case DP.MO_Matrixb:
                    return new OptionField(OptionItem.MO_Matrixb);
                case DP.MO_MBugSetting:
                    return new OptionField(OptionItem.MO_MBugSetting);
                case DP.MO_MemoryPage:
                    return new OptionField(OptionItem.MO_MemoryPage);
                case DP.MO_NoiseFilter:
                    return new OptionField(OptionItem.MO_NoiseFilter);
                case DP.MO_NY9TS02A_CalibrationTime:
                    return new OptionField(OptionItem.MO_NY9TS02A_CalibrationTime);
                case DP.MO_NY9TS02A_OutputLevel:
                    return new OptionField(OptionItem.MO_NY9TS02A_OutputLevel);
                case DP.MO_NY9TS02A_OutputMode:
                    return new OptionField(OptionItem.MO_NY9TS02A_OutputMode);
                // The NY9TS02A touch-key item is the only one in this region built as a pin-type
                // array field, constructed from its own OptionItem.
                case DP.MO_NY9TS02A_TouchKey:
                    return new NY9TS02APinTypeArrayField(OptionItem.MO_NY9TS02A_TouchKey);
                // The number picks which of the two NY9UP02A channels a field handles: 0 for the
                // items ending in 1 and 1 for those ending in 2. For example,
                // MO_NY9UP02A_IrProtocol2 becomes NY9UP02A_IrProtocol(1).
                case DP.MO_NY9UP02A_IrFrequency1:
                    return new NY9UP02A_IrFrequency(0);
                case DP.MO_NY9UP02A_IrFrequency2:
                    return new NY9UP02A_IrFrequency(1);
                case DP.MO_NY9UP02A_IrProtocol1:
                    return new NY9UP02A_IrProtocol(0);
                case DP.MO_NY9UP02A_IrProtocol2:
                    return new NY9UP02A_IrProtocol(1);
                case DP.MO_OADCEN:
                    return new OptionField(OptionItem.MO_OADCEN);
                // Among the MO_Old_ items, channel mode uses ChannelModeField without arguments.
                // Dacc, Lvr, Oregop, Pwm and Regulator are each a HexField over their own item.
                case DP.MO_Old_ChMode:
                    return new ChannelModeField();
                case DP.MO_Old_Dacc:
                    return new HexField(OptionItem.MO_Old_Dacc);
                case DP.MO_Old_Lvr:
                    return new HexField(OptionItem.MO_Old_Lvr);
                case DP.MO_Old_Oregop:
                    return new HexField(OptionItem.MO_Old_Oregop);
                case DP.MO_Old_Pwm:
                    return new HexField(OptionItem.MO_Old_Pwm);
                case DP.MO_Old_Regulator:
                    return new HexField(OptionItem.MO_Old_Regulator);
                case DP.MO_Olvn:
                    return new BinaryField(OptionItem.MO_Olvn, 4, false);
                case DP.MO_Olvp:
                    return new BinaryField(OptionItem.MO_Olvp, 4, false);
                case DP.MO_OPCC:
                    return new OptionField(OptionItem.MO_OPCC);
                case DP.MO_OPCCB:
                    return new BinaryField(OptionItem.MO_OPCCB, 1, false);
                case DP.MO_OPIRHC:
                    return new OptionField(OptionItem.MO_OPIRHC);
                case DP.MO_OscillatorClamper:
                    return new OptionField(OptionItem.MO_OscillatorClamper);
                case DP.MO_OutputSinkCurrent:
                    return new BinaryField(OptionItem.MO_OutputSinkCurrent, 3, false);
                case DP.MO_PackageTestMode:
                    return new OptionField(OptionItem.MO_PackageTestMode);
                case DP.MO_PackageTestModeInputPin:
                    return new OptionField(OptionItem.MO_PackageTestModeInputPin);
                case DP.MO_PackageTestModeOutputPin:
                    return new OptionField(OptionItem.MO_PackageTestModeOutputPin);
                case DP.MO_PauseResume:
                    return new OptionField(OptionItem.MO_PauseResume);
                // The three pin output-current items share PinDriveSinkCurrentField and differ
                // only in the PinType passed: PB0, PB1 or PB2.
                case DP.MO_PB0_OutputCurrent:
                    return new PinDriveSinkCurrentField(PinType.PB0);
                case DP.MO_PB1_OutputCurrent:
                    return new PinDriveSinkCurrentField(PinType.PB1);
                case DP.MO_PB2_OutputCurrent:
                    return new PinDriveSinkCurrentField(PinType.PB2);
                case DP.MO_PbVddSource:
                    return new OptionField(OptionItem.MO_PbVddSource);
                case DP.MO_PPBuffer:
                    return new BinaryField(OptionItem.MO_PPBuffer, 2, false);
                case DP.MO_ProgramChecksum:
                    return new OptionField(OptionItem.MO_ProgramChecksum);
                // ProtectField is one of three fields in this region built from config, with
                // NX1EF_HaltModeCurrentField and TrimOscField further down; the rest wrap option
                // items only.
                case DP.MO_Protect:
                    return new ProtectField(config);
                case DP.MO_Pseudo10bitPWM:
                    return new OptionField(OptionItem.MO_Pseudo10bitPWM);
                case DP.MO_Ptr:
                    return new BinaryField(OptionItem.MO_Ptr, 3, true);
                case DP.MO_PullHighResistor:
                    return new OptionField(OptionItem.MO_PullHighResistor);
                case DP.MO_PushPullOutputVolume:
                    return new OptionField(OptionItem.MO_PushPullOutputVolume);
                case DP.MO_PushPullRampUpDownSpeed:
                    return new OptionField(OptionItem.MO_PushPullRampUpDownSpeed);
                case DP.MO_Pwm2Source:
                    return new OptionField(OptionItem.MO_Pwm2Source);
                // MO_PwmCurrent wraps OptionItem.PWM, not an MO_ item. It is the same item DP.PWM
                // uses below, so both display items read one option.
                case DP.MO_PwmCurrent:
                    return new OptionField(OptionItem.PWM);
                case DP.MO_PwmIoFrameRate:
                    return new OptionField(OptionItem.MO_PwmIoFrameRate);
                case DP.MO_PwmPseudoBit:
                    return new BinaryField(OptionItem.MO_PwmPseudoBit, 2, true);
                case DP.MO_PwmResolution:
                    return new OptionField(OptionItem.MO_PwmResolution);
                case DP.MO_PwmSoundQuality:
                    return new OptionField(OptionItem.MO_PwmSoundQuality);
                case DP.MO_QCode_VoiceOutput:
                    return new OptionField(OptionItem.MO_QCode_VoiceOutput);
                case DP.MO_RmopOblcen:
                    return new OptionField(OptionItem.MO_RmopOblcen);
                case DP.MO_RmopOblpcen:
                    return new OptionField(OptionItem.MO_RmopOblpcen);
                case DP.MO_RmopOrmph:
                    return new BinaryField(OptionItem.MO_RmopOrmph, 2, false);
                case DP.MO_RmopOuppcen:
                    return new OptionField(OptionItem.MO_RmopOuppcen);
                case DP.MO_RQ1LDuty:
                    return new OptionField(OptionItem.MO_RQ1LDuty);
                case DP.MO_SampleTime:
                    return new OptionField(OptionItem.MO_SampleTime);
                case DP.MO_ScanMode:
                    return new OptionField(OptionItem.MO_ScanMode);
                case DP.MO_ScanSetupTime:
                    return new OptionField(OptionItem.MO_ScanSetupTime);
                case DP.MO_SensOpt:
                    return new OptionField(OptionItem.MO_SensOpt);
                case DP.MO_SensSmtEnb:
                    return new OptionField(OptionItem.MO_SensSmtEnb);
                case DP.MO_SlowGreenMode:
                    return new OptionField(OptionItem.MO_SlowGreenMode);
                case DP.MO_Speaker:
                    return new OptionField(OptionItem.MO_Speaker);
                case DP.MO_SPI0_VDD_Voltage:
                    return new OptionField(OptionItem.MO_SPI0_VDD_Voltage);
                case DP.MO_SPI0Function:
                    return new OptionField(OptionItem.MO_SPI0Function);
                case DP.MO_SPI0IOMode:
                    return new OptionField(OptionItem.MO_SPI0IOMode);
                // MO_SPI1_DataAccessMode wraps OptionItem.MO_SPI1Function, the same item as the
                // MO_SPI1Function case that follows.
                case DP.MO_SPI1_DataAccessMode:
                    return new OptionField(OptionItem.MO_SPI1Function);
                case DP.MO_SPI1Function:
                    return new OptionField(OptionItem.MO_SPI1Function);
                case DP.MO_SPI1IOMode:
                    return new OptionField(OptionItem.MO_SPI1IOMode);
                case DP.MO_StartupClock:
                    return new OptionField(OptionItem.MO_StartupClock);
                case DP.MO_StartUpTime:
                    return new OptionField(OptionItem.MO_StartUpTime);
                case DP.MO_Timer0Source:
                    return new OptionField(OptionItem.MO_Timer0Source);
                case DP.MO_TouchAntiInterference:
                    return new OptionField(OptionItem.MO_TouchAntiInterference);
                case DP.MO_TouchKeyDetection:
                    return new OptionField(OptionItem.MO_TouchKeyDetection);
                case DP.MO_TouchWakeUp:
                    return new OptionField(OptionItem.MO_TouchWakeUp);
                case DP.MO_TPNoScan:
                    return new OptionField(OptionItem.MO_TPNoScan);
                case DP.MO_TrmopOblcen:
                    return new OptionField(OptionItem.MO_TrmopOblcen);
                case DP.MO_TrmopOblpcen:
                    return new OptionField(OptionItem.MO_TrmopOblpcen);
                case DP.MO_TrmopOrmph:
                    return new BinaryField(OptionItem.MO_TrmopOrmph, 2, false);
                case DP.MO_TrmopOuppcen:
                    return new OptionField(OptionItem.MO_TrmopOuppcen);
                case DP.MO_Tscan:
                    return new OptionField(OptionItem.MO_Tscan);
                case DP.MO_TScanFrequency:
                    return new OptionField(OptionItem.MO_TScanFrequency);
                case DP.MO_VHRCFrequency:
                    return new OptionField(OptionItem.MO_VHRCFrequency);
                case DP.MO_VlcdSource:
                    return new OptionField(OptionItem.MO_VlcdSource);
                case DP.MO_VoltageInputHighLevel:
                    return new OptionField(OptionItem.MO_VoltageInputHighLevel);
                case DP.MO_VoltageInputHighLevelPB:
                    return new OptionField(OptionItem.MO_VoltageInputHighLevelPB);
                case DP.MO_VoltageInputLowLevel:
                    return new OptionField(OptionItem.MO_VoltageInputLowLevel);
                case DP.MO_VoltageInputLowLevelPB:
                    return new OptionField(OptionItem.MO_VoltageInputLowLevelPB);
                case DP.MO_VolumeControl:
                    return new OptionField(OptionItem.MO_VolumeControl);
                case DP.MO_WdtEvent:
                    return new OptionField(OptionItem.MO_WdtEvent);
                case DP.MO_WdtTimeBase:
                    return new OptionField(OptionItem.MO_WdtTimeBase);
                case DP.OscMode:
                    return new OptionField(OptionItem.OscMode);
                // OscTrimVoltage wraps OptionItem.QsoVdd, the item DP.QSO_Vdd also uses in the QSO
                // region.
                case DP.OscTrimVoltage:
                    return new OptionField(OptionItem.QsoVdd);
                // These two PI_ items sit in the chip-option region but, like the project fields,
                // are built from config.
                case DP.PI_HaltModeCurrent:
                    return new NX1EF_HaltModeCurrentField(config);
                case DP.PI_TrimOsc:
                    return new TrimOscField(config);
                case DP.PWM:
                    return new OptionField(OptionItem.PWM);
                // Several display items without the MO_ prefix still map to MO_ option items:
                // ReadOutputData, Timer16bitMode, Timer20bitMode, VoiceOutput and Wdt. OscMode,
                // PWM and SystemClock use items without that prefix.
                case DP.ReadOutputData:
                    return new OptionField(OptionItem.MO_ReadOutputData);
                case DP.SystemClock:
                    return new OptionField(OptionItem.SystemClock);
                case DP.Timer16bitMode:
                    return new OptionField(OptionItem.MO_Timer16bitMode);
                case DP.Timer20bitMode:
                    return new OptionField(OptionItem.MO_Timer20bitMode);
                case DP.VoiceOutput:
                    return new OptionField(OptionItem.MO_VoiceOutput);
                case DP.Wdt:
                    return new OptionField(OptionItem.MO_Wdt);

                #endregion

                #region QSO* 関係

                // Each QSO_ display item here wraps the OptionItem of the same name in an
                // OptionField. The one exception is QSO_Vdd, which maps to QsoVdd.
                case DP.QSO_1khzOutput:
                    return new OptionField(OptionItem.QSO_1khzOutput);
                case DP.QSO_AudioOutputToBuzzer:
                    return new OptionField(OptionItem.QSO_AudioOutputToBuzzer);
                case DP.QSO_FlashDynamic:
                    return new OptionField(OptionItem.QSO_FlashDynamic);
                case DP.QSO_KeyTrigger:
                    return new OptionField(OptionItem.QSO_KeyTrigger);
                case DP.QSO_ModeSwitch:
                    return new OptionField(OptionItem.QSO_ModeSwitch);
                case DP.QSO_ModeSwitchInput:
                    return new OptionField(OptionItem.QSO_ModeSwitchInput);
                case DP.QSO_Motor1Output:
                    return new OptionField(OptionItem.QSO_Motor1Output);
                case DP.QSO_Motor1RecoveringSignal:
                    return new OptionField(OptionItem.QSO_Motor1RecoveringSignal);
                case DP.QSO_Motor1SensorInput:
                    return new OptionField(OptionItem.QSO_Motor1SensorInput);
                case DP.QSO_Motor2Output:
                    return new OptionField(OptionItem.QSO_Motor2Output);
                case DP.QSO_Motor2RecoveringSignal:
                    return new OptionField(OptionItem.QSO_Motor2RecoveringSignal);
                case DP.QSO_Motor2SensorInput:
                    return new OptionField(OptionItem.QSO_Motor2SensorInput);
                case DP.QSO_MotorRecover1:
                    return new OptionField(OptionItem.QSO_MotorRecover1);
                case DP.QSO_MotorRecover2:
                    return new OptionField(OptionItem.QSO_MotorRecover2);
                case DP.QSO_MotorRecoverTime:
                    return new OptionField(OptionItem.QSO_MotorRecoverTime);
                case DP.QSO_Oky1Key:
                    return new OptionField(OptionItem.QSO_Oky1Key);
                case DP.QSO_Oky1Select:
                    return new OptionField(OptionItem.QSO_Oky1Select);
                case DP.QSO_Oky2Key:
                    return new OptionField(OptionItem.QSO_Oky2Key);
                case DP.QSO_Oky2Select:
                    return new OptionField(OptionItem.QSO_Oky2Select);
                case DP.QSO_PWM_Sound_Quality:
                    return new OptionField(OptionItem.QSO_PWM_Sound_Quality);
                case DP.QSO_PauseResume:
                    return new OptionField(OptionItem.QSO_PauseResume);
                case DP.QSO_PauseResumeInput:
                    return new OptionField(OptionItem.QSO_PauseResumeInput);
                case DP.QSO_PopInterrupt:
                    return new OptionField(OptionItem.QSO_PopInterrupt);
                case DP.QSO_PopInterrupt_2nd:
                    return new OptionField(OptionItem.QSO_PopInterrupt_2nd);
                case DP.QSO_PowerOnLoop:
                    return new OptionField(OptionItem.QSO_PowerOnLoop);
                case DP.QSO_PowerOnLoop_2nd:
                    return new OptionField(OptionItem.QSO_PowerOnLoop_2nd);
                case DP.QSO_PowerOnPlay:
                    return new OptionField(OptionItem.QSO_PowerOnPlay);
                case DP.QSO_PowerOnPlay_2nd:
                    return new OptionField(OptionItem.QSO_PowerOnPlay_2nd);
                case DP.QSO_PullHighResistor:
                    return new OptionField(OptionItem.QSO_PullHighResistor);
                case DP.QSO_Pwm:
                    return new OptionField(OptionItem.QSO_Pwm);
                case DP.QSO_Reset:
                    return new OptionField(OptionItem.QSO_Reset);
                case DP.QSO_TableRandom:
                    return new OptionField(OptionItem.QSO_TableRandom);
                case DP.QSO_TestMode:
                    return new OptionField(OptionItem.QSO_TestMode);
                case DP.QSO_Vdd:
                    return new OptionField(OptionItem.QsoVdd);
                case DP.QSO_VolumeInputHigh:
                    return new OptionField(OptionItem.QSO_VolumeInputHigh);
                case DP.QSO_VolumeInputLow:
                    return new OptionField(OptionItem.QSO_VolumeInputLow);
                case DP.QSO_VolumeSelect:
                    return new OptionField(OptionItem.QSO_VolumeSelect);
                case DP.QSO_VolumeSelectInput:
                    return new OptionField(OptionItem.QSO_VolumeSelectInput);
                // QSPin_ items are built as AnyPinOption over the matching QSPOption_ item rather
                // than as OptionField. The class name and the option prefix both point at per-pin
                // settings.
                case DP.QSPin_Debounce:
                    return new AnyPinOption(OptionItem.QSPOption_Debounce);
                case DP.QSPin_EdgeLoop:
                    return new AnyPinOption(OptionItem.QSPOption_EdgeLoop);
                case DP.QSPin_InputType:
                    return new AnyPinOption(OptionItem.QSPOption_InputType);
                case DP.QSPin_IoMode:
                    return new AnyPinOption(OptionItem.QSPOption_IoMode);
                case DP.QSPin_LevelSequential:
                    return new AnyPinOption(OptionItem.QSPOption_LevelSequential);
                case DP.QSPin_LoopEnd:
                    return new AnyPinOption(OptionItem.QSPOption_LoopEnd);
                case DP.QSPin_LoopOnOff:
                    return new AnyPinOption(OptionItem.QSPOption_LoopOnOff);
                case DP.QSPin_OkyReset:
                    return new AnyPinOption(OptionItem.QSPOption_OkyReset);
                case DP.QSPin_OutputType:
                    return new AnyPinOption(OptionItem.QSPOption_OutputType);
                case DP.QSPin_ToggleOnOff:
                    return new AnyPinOption(OptionItem.QSPOption_ToggleOnOff);
                case DP.QSPin_TriggerFunction:
                    return new AnyPinOption(OptionItem.QSPOption_TriggerFunction);
                // TriggerMode is the only QSPin entry that passes three items, in the order first
                // Q-code, second Q-code, then panel. This order is the positional order
                // AnyPinOption receives them in.
                case DP.QSPin_TriggerMode:
                    return new AnyPinOption(OptionItem.QSPOption_TriggerMode1stQCode,
                        OptionItem.QSPOption_TriggerMode2ndQCode,
                        OptionItem.QSPOption_TriggerModeOfPanel);
                // The QSP2 group repeats the QSPin pattern with QSP2Option_ items but has no
                // Debounce, InputType, IoMode or OutputType entries. QSP2_OkyResetOnOff maps to
                // QSP2Option_OkyReset.
                case DP.QSP2_EdgeLoop:
                    return new AnyPinOption(OptionItem.QSP2Option_EdgeLoop);
                case DP.QSP2_LevelSequential:
                    return new AnyPinOption(OptionItem.QSP2Option_LevelSequential);
                case DP.QSP2_LoopEnd:
                    return new AnyPinOption(OptionItem.QSP2Option_LoopEnd);
                case DP.QSP2_LoopOnOff:
                    return new AnyPinOption(OptionItem.QSP2Option_LoopOnOff);
                case DP.QSP2_OkyResetOnOff:
                    return new AnyPinOption(OptionItem.QSP2Option_OkyReset);
                case DP.QSP2_ToggleOnOff:
                    return new AnyPinOption(OptionItem.QSP2Option_ToggleOnOff);
                case DP.QSP2_TriggerFunction:
                    return new AnyPinOption(OptionItem.QSP2Option_TriggerFunction);
                // The second trigger-mode entry passes its three QSP2 items in the same first,
                // second, panel order as the QSPin entry above.
                case DP.QSP2_TriggerMode:
                    return new AnyPinOption(OptionItem.QSP2Option_TriggerMode1stQCode,
                        OptionItem.QSP2Option_TriggerMode2ndQCode,
                        OptionItem.QSP2Option_TriggerModeOfPanel);

                #endregion

                #region PIN テーブル

                // The comparator-input column merges two items from different families,
                // Pin_InputComparator and QSO_VolumeInputComparator, via MergeTableColumn. A
                // single TableColumn takes only one item.
                case DP.Pin_ComparatorInput:
                    return new MergeTableColumn(OptionItem.Pin_InputComparator, OptionItem.QSO_VolumeInputComparator);
                case DP.Pin_ConstantSink:
                    return new TableColumn(OptionItem.Pin_ConstantSink);
                // The drive/sink merge column is a dedicated NY8DriveSinkMergeField with no
                // arguments, so the items it merges are chosen inside that class.
                case DP.Pin_DriveSinkMargeColumn:
                    return new NY8DriveSinkMergeField();
                case DP.Pin_FactorB:
                    return new TableColumn(OptionItem.Pin_FactorB);
                // Pin_InputMode and Pin_InputMode_NotHide build identical TableColumns over
                // Pin_InputMode, so nothing in this method distinguishes them.
                case DP.Pin_InputMode:
                    return new TableColumn(OptionItem.Pin_InputMode);
                case DP.Pin_InputMode_NotHide:
                    return new TableColumn(OptionItem.Pin_InputMode);
                case DP.Pin_LargeDrive:
                    return new TableColumn(OptionItem.Pin_LargeDrive);
                case DP.Pin_LargeSink:
                    return new TableColumn(OptionItem.Pin_LargeSink);
                case DP.Pin_Name:
                    return new TableColumn(OptionItem.Pin_Name);
                case DP.Pin_OutputCurrent:
                    return new TableColumn(OptionItem.Pin_OutputCurrent);
                case DP.Pin_OutputInitial:
                    return new TableColumn(OptionItem.Pin_OutputInitial);
                case DP.Pin_OutputMode:
                    return new TableColumn(OptionItem.Pin_OutputMode);
                // Pin_QCode_OutputInitial and PinNt_Initial both read QSO_Output_Initial.
                // Pin_PullHighResistor and Pin_Tscan read the MO_ items that the chip options
                // above also wrap, so a table column and a chip option can show the same stored
                // value.
                case DP.Pin_QCode_OutputInitial:
                    return new TableColumn(OptionItem.QSO_Output_Initial);
                case DP.Pin_PullHighResistor:
                    return new TableColumn(OptionItem.MO_PullHighResistor);
                case DP.Pin_RegisterPullHigh:
                    return new TableColumn(OptionItem.Pin_RegisterPullHigh);
                // The two small drive/sink columns use VirtualTableColumn keyed by ExtOptionItem
                // rather than OptionItem, the only use of that enum in this map.
                case DP.Pin_SmallDriveSink:
                    return new VirtualTableColumn(ExtOptionItem.NY8_PinSmallDriveSink);
                case DP.Pin_SmallSink:
                    return new VirtualTableColumn(ExtOptionItem.NY8_PinSmallSink);
                case DP.Pin_Tscan:
                    return new TableColumn(OptionItem.MO_Tscan);
                case DP.Pin_Type:
                    return new TableColumn(OptionItem.Pin_PinType);
                case DP.Pin_UltraDrive:
                    return new TableColumn(OptionItem.Pin_UltraDrive);
                // PinF_ConstantSink builds the same TableColumn over Pin_ConstantSink as
                // DP.Pin_ConstantSink above.
                case DP.PinF_ConstantSink:
                    return new TableColumn(OptionItem.Pin_ConstantSink);
                // Among the PinNt_ columns, Direction, InputType and Mode use dedicated Ny9T
                // column classes without arguments. ConnectType, Current, CurrentType, Initial and
                // OutputType reuse generic TableColumns over Pin_, MO_ or QSO_ items.
                case DP.PinNt_ConnectType:
                    return new TableColumn(OptionItem.Pin_LedConnectType);
                case DP.PinNt_Current:
                    return new TableColumn(OptionItem.Pin_OutputCurrent);
                case DP.PinNt_CurrentType:
                    return new TableColumn(OptionItem.MO_ConstantSinkCurrent);
                case DP.PinNt_Direction:
                    return new Ny9TPinDirectionColumn();
                case DP.PinNt_Initial:
                    return new TableColumn(OptionItem.QSO_Output_Initial);
                case DP.PinNt_InputType:
                    return new Ny9TPinInputTypeColumn();
                case DP.PinNt_Mode:
                    return new Ny9TPinModeColumn();
                case DP.PinNt_OutputType:
                    return new TableColumn(OptionItem.Pin_OutputMode);
                case DP.Pin_PinWakeUp:
                    return new TableColumn(OptionItem.Pin_PinWakeUp);
                case DP.VoiceFactor:
                    return new TableColumn(OptionItem.VoiceTable_Factor);
                case DP.VoiceFile:
                    return new TableColumn(OptionItem.VoiceTable_File);
                // Index columns get a prefix string, a DigiType and 3. Voice rows use "V" and mute
                // rows use "M", and the decimal and hex variants differ only in DigiType.
                case DP.VoiceIndexDecimal:
                    return new IndexColumn("V", DigiType.Decimal, 3);
                case DP.VoiceIndexHex:
                    return new IndexColumn("V", DigiType.Hex, 3);
                // VoicePlaySpeedColumn is built with 1 here and again for mute and sentence play
                // speed. SampleRateColumn below also receives 1 beside its item.
                case DP.VoicePlaySpeed:
                    return new VoicePlaySpeedColumn(1);
                // VoiceRomSize and VoiceRomSizeInternal read the same VoiceTable_RomSize item but
                // through different classes, NumberHexColumn and InternalRomSizeColumn.
                case DP.VoiceRomSize:
                    return new NumberHexColumn(OptionItem.VoiceTable_RomSize);
                case DP.VoiceRomSizeInternal:
                    return new InternalRomSizeColumn(OptionItem.VoiceTable_RomSize);
                case DP.VoiceSr:
                    return new SampleRateColumn(OptionItem.VoiceTable_Sr, 1);
                // VoiceTime and MuteTime use argument-less column classes, unlike the other voice
                // and mute columns, which name their option item.
                case DP.VoiceTime:
                    return new VoiceTimeColumn();
                case DP.MuteIndexDecimal:
                    return new IndexColumn("M", DigiType.Decimal, 3);
                case DP.MuteIndexHex:
                    return new IndexColumn("M", DigiType.Hex, 3);
                // Mute length uses the same NumberHexColumn class as the voice ROM size, over the
                // MuteTable_Length item.
                case DP.MuteLength:
                    return new NumberHexColumn(OptionItem.MuteTable_Length);
                case DP.MutePlaySpeed:
                    return new VoicePlaySpeedColumn(1);
                case DP.MuteTime:
                    return new MuteTimeColumn();

                #endregion

                #region 文章テーブル

                // Sentence-table columns mostly wrap SentTable_ items. The notes below cover the
                // ones built with paired items, per-pin items or index arguments.
                case DP.Sent_Invert:
                    return new TableColumn(OptionItem.SentTable_InvertOption);
                // Each IoSentenceRangeField pairs a pin option with its companion value: wait
                // option with wait time, jump option with jump step, interrupt option with
                // interrupt area step. Items ending in 1 serve the plain entry and those ending in
                // 2 the _2nd entry.
                case DP.Sent_IoRange:
                    return new IoSentenceRangeField(OptionItem.SentTable_PinWaitOption1,
                        OptionItem.SentTable_WaitTime_1);
                case DP.Sent_IoRange_2nd:
                    return new IoSentenceRangeField(OptionItem.SentTable_PinWaitOption2,
                        OptionItem.SentTable_WaitTime_2);
                case DP.Sent_JumpRange:
                    return new IoSentenceRangeField(OptionItem.SentTable_PinJumpOption1,
                        OptionItem.SentTable_JumpStep_1);
                case DP.Sent_JumpRange_2nd:
                    return new IoSentenceRangeField(OptionItem.SentTable_PinJumpOption2,
                        OptionItem.SentTable_JumpStep_2);
                case DP.Sent_O1:
                    return new TableColumn(OptionItem.SentTable_Option1);
                case DP.Sent_O2:
                    return new TableColumn(OptionItem.SentTable_Option2);
                case DP.Sent_O3:
                    return new TableColumn(OptionItem.SentTable_Option3);
                case DP.Sent_O4:
                    return new TableColumn(OptionItem.SentTable_Option4);
                case DP.Sent_Oky1:
                    return new TableColumn(OptionItem.SentTable_Oky1);
                case DP.Sent_Oky2:
                    return new TableColumn(OptionItem.SentTable_Oky2);
                case DP.Sent_Order:
                    return new SentenceOrderColumn();
                // The output-pin columns PA0–PA3, PB0–PB3 and PC2 are NullIfNoDataOption, each
                // bound to the SentTable_Output item of the same pin.
                case DP.Sent_PA0:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPA0);
                case DP.Sent_PA1:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPA1);
                case DP.Sent_PA2:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPA2);
                case DP.Sent_PA3:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPA3);
                case DP.Sent_PB0:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPB0);
                case DP.Sent_PB1:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPB1);
                case DP.Sent_PB2:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPB2);
                case DP.Sent_PB3:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPB3);
                case DP.Sent_PC2:
                    return new NullIfNoDataOption(OptionItem.SentTable_OutputPC2);
                case DP.Sent_PlaySpeed:
                    return new VoicePlaySpeedColumn(1);
                // The interrupt range follows the same pairing as the wait and jump ranges above,
                // with the pin interrupt option and its interrupt area step.
                case DP.Sent_PopRange:
                    return new IoSentenceRangeField(OptionItem.SentTable_PinInterruptOption1,
                        OptionItem.SentTable_InterruptAreaStep_1);
                case DP.Sent_PopRange_2nd:
                    return new IoSentenceRangeField(OptionItem.SentTable_PinInterruptOption2,
                        OptionItem.SentTable_InterruptAreaStep_2);
                // SentenceTableColumn receives the DigiType plus the characters 'V' and 'M', the
                // same prefixes the voice and mute index columns use, so hex or decimal is set per
                // display item.
                case DP.Sent_SectionDecimal:
                    return new SentenceTableColumn(DigiType.Decimal, 'V', 'M');
                case DP.Sent_SectionHex:
                    return new SentenceTableColumn(DigiType.Hex, 'V', 'M');
                case DP.Sent_Sentence:
                    return new TableColumn(OptionItem.SentTable_Name);
                // Step index columns use the IndexColumn overload without a prefix string, keeping
                // only the DigiType and 3.
                case DP.Sent_StepIndexDecimal:
                    return new IndexColumn(DigiType.Decimal, 3);
                case DP.Sent_StepIndexHex:
                    return new IndexColumn(DigiType.Hex, 3);
                case DP.Sent_TotalTime:
                    return new StepTimeColumn();
                // TriggerPinFunc and TriggerPinFunc_2nd build identical argument-less
                // TriggerPinFields. Only the range fields take an index, 0 for the first and 1 for
                // the second.
                case DP.Sent_TriggerPinFunc:
                    return new TriggerPinField();
                case DP.Sent_TriggerPinFunc_2nd:
                    return new TriggerPinField();
                case DP.Sent_TriggerPinRange:
                    return new TriggerRangeField(0);
                case DP.Sent_TriggerPinRange_2nd:
                    return new TriggerRangeField(1);

                #endregion

                #region MAXオプション統合

                // The OKY1 and OKY2 maximum-sentence items both build an argument-less
                // Ny4MaxSentenceField, so this method passes nothing that would tell the two
                // apart.
                case DP.Misc_OKY1_MaxSentenceLength:
                    return new Ny4MaxSentenceField();
                case DP.Misc_OKY2_MaxSentenceLength:
                    return new Ny4MaxSentenceField();
                // The maximum step count stays a generic OptionField over MaxStepCount, unlike the
                // other entries in this region.
                case DP.Misc_MaxStepCount:
                    return new OptionField(OptionItem.MaxStepCount);
                case DP.Misc_MuteSectionSubTitle:
                    return new Ny3MuteSubTitleField();
                // The section subtitle gets config plus OptionItem.MaxSectionCount. The voice and
                // mute subtitles use Ny3 classes with no arguments.
                case DP.Misc_SectionSubTitle:
                    return new Ny45SectionSubTitle(config, OptionItem.MaxSectionCount);
                case DP.Misc_VoiceSectionSubTitle:
                    return new Ny3VoiceSubTitleField();
                // Note, IC warning, subtitle and title all take config, like the
                // project-information fields at the top.
                case DP.PI_Note:
                    return new NoteTextField(config);
                case DP.PI_IC_Warning:
                    return new IcWarningField(config);
                case DP.PI_SubTitle:
                    return new DocSubTitleField(config);
                case DP.PI_Title:
                    return new Ny45DocTitleField(config);

                #endregion

                // Any display item not listed above, including values this map does not handle,
                // returns null rather than throwing. A caller of CreateField has to check the
                // result before using it.
                default:
                    return null;
            }
        }
    }
}
