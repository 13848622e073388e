/*
 * Turns each display item (a DP enum value) into the field object that renders it for this chip
 * family's HTML output, all through one override of CreateField. Each matched case builds a new
 * field. Project-information and title fields receive the config, most option fields receive only
 * an OptionItem key, and pin, voice, mute and sentence entries receive column settings. Values the
 * switch does not list yield null. The map keeps no state of its own, so the switch alone decides
 * which field a display item gets.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.OptionFields.Ny45;
using Quaneno.Bin.Html.Core.OptionFields.Misc;
using Quaneno.Bin.Html.Core.ProjectOption;
using Quaneno.Bin.Html.Core.OptionFields.Section;
using Quaneno.Bin.Html.Core.OptionFields.Ny3;
using Quaneno.Bin.Html.Core.OptionFields.Ny9T;

namespace Quaneno.Bin.Html.Maps.Micron
{
    /// <summary>
    /// Concrete map for this family: it declares no fields and no constructor and supplies only the
    /// CreateField override, so any other behaviour comes from AbstractOptionMap.
    /// </summary>
    class Ny45OptionMap : AbstractOptionMap
    {
        /// <summary>
        /// Each matched case allocates a new object, so two calls with the same displayItem never
        /// hand back the same instance. The config argument is consumed only by the cases that pass
        /// it on and is ignored by all others. C# rejects duplicate constant case labels, so a DP
        /// value can sit in only one case, and adding one that is already present fails to compile.
        /// </summary>
        protected override IOptionField CreateField(Quaneno.Bin.Html.Core.DP displayItem, IConfigImp config)
        {
            // Every case returns directly and none falls through, so the order of cases and
            // regions carries no meaning, and new entries can go in any group.
            switch (displayItem)
            {
                #region 特殊項目
                // Both blank-space items produce a NullOptionField built without config, so
                // neither reads project data.
                case Core.DP.NullSpace:
                    return new NullOptionField();
                case Core.DP.PI_NullSpace:
                    return new NullOptionField();
                // From here to the end of the region, every field receives the config, unlike the
                // option fields below, which are keyed by an OptionItem alone. The code number
                // uses a Ny45-specific type, while the other entries come from the shared
                // project-option types.
                case Core.DP.PI_CodeNo:
                    return new Ny45CodeNoField(config);
                case Core.DP.PI_Client:
                    return new Client(config);
                case Core.DP.PI_FileName:
                    return new Filename(config);
                case Core.DP.PI_ToolVersion:
                    return new ToolVersion(config);
                case Core.DP.PI_FileSize:
                    return new FileSize(config);
                case Core.DP.PI_AsmToolVersion:
                    return new AsmToolVersion(config);
                // PI_FileChecksum and PI_CodeChecksum are separate entries with separate field
                // types: FileChecksum here and the ProjectOption Checksum two cases below.
                case Core.DP.PI_FileChecksum:
                    return new FileChecksum(config);
                case Core.DP.PI_RomUsage:
                    return new RomUsage(config);
                // Fully qualified, so the Checksum type in Core.ProjectOption is the one
                // constructed, whatever other Checksum the imported namespaces offer.
                case Core.DP.PI_CodeChecksum:
                    return new Core.ProjectOption.Checksum(config);
                case Core.DP.PI_BuildDate:
                    return new BuildDate(config);
                case Core.DP.PI_SupportRollingCode:
                    return new SupportRollingCode(config);
                // Also fully qualified, which pins the constructed type to the NyCoderVersion in
                // Core.ProjectOption.
                case Core.DP.PI_NyCoderVersion:
                    return new Core.ProjectOption.NyCoderVersion(config);
                #endregion
                #region 一般選項欄位

                // Labels here drop the Core prefix. Case labels must convert implicitly to the
                // enum being switched on, so DP and Core.DP name the same enum here, and either
                // spelling works for new cases.
                case DP.ExtReset:
                    return new OptionField(OptionItem.ExtRst);
                // The two IR carrier entries differ only in the boolean. The Internal item passes
                // true and the plain item passes false, and both pass CMOS output as the pin mode.
                case DP.IrTxCarrierInternal:
                    return new IrTxOption(true, PinIoModeType.CMOS_Output);
                case DP.IrTxCarrier:
                    return new IrTxOption(false, PinIoModeType.CMOS_Output);
                // LVR and MO_LvrVoltage both read OptionItem.LvrVoltage, so the same stored value
                // appears under two display items. MO_EnlargeIrSinkCurrent and MO_IrCurrent
                // likewise share IrCurrent, and PWM and MO_PwmCurrent share PwmCurrent. Changing
                // the key of one entry does not change its twin.
                case DP.LVR:
                    return new OptionField(OptionItem.LvrVoltage);
                case DP.MO_ConstantSinkCurrent:
                    return new OptionField(OptionItem.ConstantSinkCurrent);
                // BinaryField takes the item plus an integer and a flag. Across this map the
                // integer ranges from 1 to 5, and the flag is true only for MO_Ptr and
                // MO_PwmPseudoBit. Every other BinaryField here passes false.
                case DP.MO_DacCurrentControl:
                    return new BinaryField(OptionItem.DacCurrentControl, 4, false);
                case DP.MO_DacCurrentFinalTune:
                    return new BinaryField(OptionItem.DacCurrentFinalTune, 4, false);
                case DP.MO_EnlargeIrSinkCurrent:
                    return new OptionField(OptionItem.IrCurrent);
                case DP.MO_HighOscFreq:
                    return new OptionField(OptionItem.HighOscFreq);
                case DP.MO_InstructionClock:
                    return new OptionField(OptionItem.InstructionClock);
                case DP.MO_IrCurrent:
                    return new OptionField(OptionItem.IrCurrent);
                // IrTimerValue passes 5, the largest integer any BinaryField receives in this map.
                case DP.MO_IrTimerValue:
                    return new BinaryField(OptionItem.IrTimerValue, 5, false);
                case DP.MO_LowOscFreq:
                    return new OptionField(OptionItem.LowOscFreq);
                case DP.MO_LvrSetting:
                    return new OptionField(OptionItem.LvrSetting);
                case DP.MO_LvrVoltage:
                    return new OptionField(OptionItem.LvrVoltage);
                case DP.MO_MBugSetting:
                    return new OptionField(OptionItem.MbugSetting);
                case DP.MO_MemoryPage:
                    return new OptionField(OptionItem.MemoryPage);
                case DP.MO_NoiseFilter:
                    return new OptionField(OptionItem.NoiseFilter);
                // The old channel-mode entry is built with no OptionItem at all, unlike its
                // neighbours, so whatever data it shows is chosen inside ChannelModeField.
                case DP.MO_Old_ChMode:
                    return new ChannelModeField();
                // The five Old_ register items all use HexField rather than OptionField, and they
                // differ only in the OptionItem passed.
                case DP.MO_Old_Dacc:
                    return new HexField(OptionItem.Old_DACC);
                case DP.MO_Old_Lvr:
                    return new HexField(OptionItem.Old_LVR);
                case DP.MO_Old_Oregop:
                    return new HexField(OptionItem.Old_OREGOP);
                case DP.MO_Old_Pwm:
                    return new HexField(OptionItem.Old_PWM);
                case DP.MO_Old_Regulator:
                    return new HexField(OptionItem.Old_REGULATOR);
                case DP.MO_Olvn:
                    return new BinaryField(OptionItem.Olvn, 4, false);
                case DP.MO_Olvp:
                    return new BinaryField(OptionItem.Olvp, 4, false);
                // OutputSinkCurrent and Ptr both pass 3, but only Ptr sets the flag.
                case DP.MO_OutputSinkCurrent:
                    return new BinaryField(OptionItem.OutputSinkCurrent, 3, false);
                case DP.MO_PPBuffer:
                    return new BinaryField(OptionItem.PPBuffer, 2, false);
                case DP.MO_PauseResume:
                    return new OptionField(OptionItem.PauseResume);
                // One of the two BinaryField entries that pass true as the flag; the other is
                // MO_PwmPseudoBit below.
                case DP.MO_Ptr:
                    return new BinaryField(OptionItem.Ptr, 3, true);
                // This option reads OptionItem.PinPullup, the same key the pin-table entries
                // Pin_RegisterPullHigh and Pin_RegisterPullHighHideNull use further down.
                case DP.MO_PullHighResistor:
                    return new OptionField(OptionItem.PinPullup);
                case DP.MO_PushPullOutputVolume:
                    return new OptionField(OptionItem.PushPullOutputVolume);
                case DP.MO_PushPullRampUpDownSpeed:
                    return new OptionField(OptionItem.PushPullRampUpDownSpeed);
                case DP.MO_PwmCurrent:
                    return new OptionField(OptionItem.PwmCurrent);
                case DP.MO_PwmPseudoBit:
                    return new BinaryField(OptionItem.PwmPseudoBit, 2, true);
                case DP.MO_RQ1LDuty:
                    return new OptionField(OptionItem.Rq1LDuty);
                case DP.MO_RmopOblcen:
                    return new OptionField(OptionItem.Rmop_OBLCEN);
                case DP.MO_RmopOblpcen:
                    return new OptionField(OptionItem.Rmop_OBLPCEN);
                // The RMOP and TRMOP groups mirror each other: three flags as plain OptionField
                // and one ORMPH entry as BinaryField, each with 2 and false, each reading its own
                // prefixed key.
                case DP.MO_RmopOrmph:
                    return new BinaryField(OptionItem.Rmop_ORMPH, 2, false);
                case DP.MO_RmopOuppcen:
                    return new OptionField(OptionItem.Rmop_OUPPCEN);
                case DP.MO_StartUpTime:
                    return new OptionField(OptionItem.StartupTime);
                case DP.MO_Timer0Source:
                    return new OptionField(OptionItem.Timer0Source);
                case DP.MO_TrmopOblcen:
                    return new OptionField(OptionItem.Trmop_OBLCEN);
                case DP.MO_TrmopOblpcen:
                    return new OptionField(OptionItem.Trmop_OBLPCEN);
                case DP.MO_TrmopOrmph:
                    return new BinaryField(OptionItem.Trmop_ORMPH, 2, false);
                case DP.MO_TrmopOuppcen:
                    return new OptionField(OptionItem.Trmop_OUPPCEN);
                case DP.MO_Tscan:
                    return new OptionField(OptionItem.Tscan);
                case DP.MO_WdtEvent:
                    return new OptionField(OptionItem.WdtEvent);
                case DP.MO_WdtTimeBase:
                    return new OptionField(OptionItem.WdtTimeBase);
                case DP.OscMode:
                    return new OptionField(OptionItem.OscMode);
                // OscTrimVoltage reads OptionItem.Vdd, the same key QSO_Vdd uses in the QSO group,
                // so both show one stored value.
                case DP.OscTrimVoltage:
                    return new OptionField(OptionItem.Vdd);
                case DP.PWM:
                    return new OptionField(OptionItem.PwmCurrent);
                case DP.SystemClock:
                    return new OptionField(OptionItem.SystemClock);
                case DP.VoiceOutput:
                    return new OptionField(OptionItem.VocOutput);
                // The QCode voice output reads QS_VocOutput, while the plain VoiceOutput entry
                // above reads VocOutput, so the two keep separate values.
                case DP.MO_QCode_VoiceOutput:
                    return new OptionField(OptionItem.QS_VocOutput);
                case DP.Wdt:
                    return new OptionField(OptionItem.Wdt);

                //Ny45
                case DP.MO_SampleTime:
                    // The Ny45 group is mostly plain OptionField. The exceptions are the
                    // trim-oscillator field and three BinaryField entries further down.
                    return new OptionField(OptionItem.SampleTime);
                case DP.MO_SlowGreenMode:
                    return new OptionField(OptionItem.SlowGreenMode);
                case DP.MO_DebounceTime:
                    return new OptionField(OptionItem.DebounceTime);
                case DP.MO_FrameRate:
                    return new OptionField(OptionItem.FrameRate);
                case DP.MO_TouchWakeUp:
                    return new OptionField(OptionItem.TouchWakeUp);
                case DP.MO_TouchKeyDetection:
                    return new OptionField(OptionItem.TouchKeyDetection);
                case DP.MO_ScanMode:
                    return new OptionField(OptionItem.ScanMode);
                // The only PI_-prefixed case outside the project-information region, and the only
                // one in this group that receives the config.
                case DP.PI_TrimOsc:
                    return new TrimOscField(config);
                case DP.MO_BaseTime1:
                    return new OptionField(OptionItem.BaseTime1);
                case DP.MO_BaseTime2:
                    return new OptionField(OptionItem.BaseTime2);
                case DP.MO_TPNoScan:
                    return new OptionField(OptionItem.TPNoScan);
                // DOPALVRB and OPCCB pass 1 and BIGCB passes 2, all with the flag false.
                case DP.MO_DOPALVRB:
                    return new BinaryField(OptionItem.DOPALVRB, 1, false);
                case DP.MO_BIGCB:
                    return new BinaryField(OptionItem.BIGCB, 2, false);
                case DP.MO_OPCCB:
                    return new BinaryField(OptionItem.OPCCB, 1, false);
                case DP.MO_StartupClock:
                    return new OptionField(OptionItem.StartupClock);
                case DP.MO_Excki0ToInstClock:
                    return new OptionField(OptionItem.EXCKI0ToInstClock);
                // ReadOutputData, Timer16bitMode and ElxtBackupDisable are listed without the MO_
                // prefix, but they build the same kind of OptionField as their MO_ neighbours.
                case DP.ReadOutputData:
                    return new OptionField(OptionItem.ReadOutputData);
                case DP.Timer16bitMode:
                    return new OptionField(OptionItem.Timer16bitMode);
                case DP.ElxtBackupDisable:
                    return new OptionField(OptionItem.ElxtBackupDisable);
                case DP.MO_Matrixb:
                    return new OptionField(OptionItem.Matrixb);
                case DP.MO_ActiveHlb:
                    return new OptionField(OptionItem.ActiveHlb);
                case DP.MO_CalTimesSel:
                    return new OptionField(OptionItem.CalTimesSel);
                case DP.MO_CalFixTimes:
                    return new OptionField(OptionItem.CalFixTimes);
                case DP.MO_SensSmtEnb:
                    return new OptionField(OptionItem.SensSmtEnb);

                //QSCode
                case DP.MO_HysteresisLevel:
                    // In the QSCode group, the OptionItem keys themselves carry the MO_ prefix.
                    // LvdVoltage is the one entry whose key differs from its label: it reads
                    // MO_LvdVoltageQSCode.
                    return new OptionField(OptionItem.MO_HysteresisLevel);
                case DP.MO_PwmIoFrameRate:
                    return new OptionField(OptionItem.MO_PwmIoFrameRate);
                case DP.MO_SensOpt:
                    return new OptionField(OptionItem.MO_SensOpt);
                case DP.MO_BiasSelb:
                    return new OptionField(OptionItem.MO_BiasSelb);
                case DP.MO_IrRxDistance:
                    return new OptionField(OptionItem.MO_IrRxDistance);
                case DP.MO_TScanFrequency:
                    return new OptionField(OptionItem.MO_TScanFrequency);
                case DP.MO_LvdVoltage:
                    return new OptionField(OptionItem.MO_LvdVoltageQSCode);

                //QSO
                case DP.QSO_MotorRecover1:
                    // Every QSO case returns a plain OptionField keyed by a QS_ item, except
                    // QSO_Vdd, which reads the shared Vdd key.
                    return new OptionField(OptionItem.QS_MotorRecover1);
                case DP.QSO_MotorRecover2:
                    return new OptionField(OptionItem.QS_MotorRecover2);
                case DP.QSO_Motor1Output:
                    return new OptionField(OptionItem.QS_Motor1Output);
                case DP.QSO_Motor2Output:
                    return new OptionField(OptionItem.QS_Motor2Output);
                case DP.QSO_Motor1SensorInput:
                    return new OptionField(OptionItem.QS_Motor1SensorInput);
                case DP.QSO_Motor2SensorInput:
                    return new OptionField(OptionItem.QS_Motor2SensorInput);
                case DP.QSO_Motor1RecoveringSignal:
                    return new OptionField(OptionItem.QS_Motor1RecoveringSignal);
                case DP.QSO_Motor2RecoveringSignal:
                    return new OptionField(OptionItem.QS_Motor2RecoveringSignal);
                case DP.QSO_MotorRecoverTime:
                    return new OptionField(OptionItem.QS_MotorRecoverTime);
                case DP.QSO_PowerOnPlay:
                    return new OptionField(OptionItem.QS_PowerOnPlay);
                case DP.QSO_PowerOnLoop:
                    return new OptionField(OptionItem.QS_PowerOnLoop);
                case DP.QSO_PopInterrupt:
                    return new OptionField(OptionItem.QS_PopInterrupt);
                // The _2nd power-on and pop entries read their own _2nd keys, so the second set is
                // stored and shown apart from the first.
                case DP.QSO_PowerOnPlay_2nd:
                    return new OptionField(OptionItem.QS_PowerOnPlay_2nd);
                case DP.QSO_PowerOnLoop_2nd:
                    return new OptionField(OptionItem.QS_PowerOnLoop_2nd);
                case DP.QSO_PopInterrupt_2nd:
                    return new OptionField(OptionItem.QS_PopInterrupt_2nd);
                case DP.QSO_PauseResume:
                    return new OptionField(OptionItem.QS_PauseResume);
                case DP.QSO_PauseResumeInput:
                    return new OptionField(OptionItem.QS_PauseResumeInput);
                case DP.QSO_TableRandom:
                    return new OptionField(OptionItem.QS_TableRandom);
                case DP.QSO_FlashDynamic:
                    return new OptionField(OptionItem.QS_FlashDynamic);
                case DP.QSO_Vdd:
                    return new OptionField(OptionItem.Vdd);
                case DP.QSO_Pwm:
                    return new OptionField(OptionItem.QS_Pwm);
                case DP.QSO_Reset:
                    return new OptionField(OptionItem.QS_Reset);
                case DP.QSO_PullHighResistor:
                    return new OptionField(OptionItem.QS_PullHighResistor);
                case DP.QSO_Oky1Select:
                    return new OptionField(OptionItem.QS_Oky1Select);
                case DP.QSO_Oky1Key:
                    return new OptionField(OptionItem.QS_Oky1Key);
                case DP.QSO_Oky2Select:
                    return new OptionField(OptionItem.QS_Oky2Select);
                case DP.QSO_Oky2Key:
                    return new OptionField(OptionItem.QS_Oky2Key);
                case DP.QSO_ModeSwitch:
                    return new OptionField(OptionItem.QS_ModeSwitch);
                case DP.QSO_ModeSwitchInput:
                    return new OptionField(OptionItem.QS_ModeSwitchInput);
                case DP.QSO_TestMode:
                    return new OptionField(OptionItem.QS_TestMode);
                case DP.QSO_1khzOutput:
                    return new OptionField(OptionItem.QS_1khzOutput);
                //PortSetting
                case DP.QSPin_IoMode:
                    // AnyPinOption takes one or more OptionItem keys, and most pin cases pass
                    // exactly one.
                    return new AnyPinOption(OptionItem.QtsPinIoMode);
                case DP.QSPin_TriggerMode:
                    // Trigger mode is the case that passes three keys, the base, _2nd and _3rd
                    // variants, so one field covers all three settings. QSP2_TriggerMode below
                    // does the same with its QtsPin2_ keys.
                    return new AnyPinOption(OptionItem.QtsPinTriggerMode,
                        OptionItem.QtsPinTriggerMode_2nd,
                        OptionItem.QtsPinTriggerMode_3rd);
                case DP.QSPin_Debounce:
                    return new AnyPinOption(OptionItem.QtsPinDebounceTimeSetting);
                case DP.QSPin_InputType:
                    return new AnyPinOption(OptionItem.QtsPinInputType);
                case DP.QSPin_ToggleOnOff:
                    return new AnyPinOption(OptionItem.QtsPinToggleOnOff);
                case DP.QSPin_TriggerFunction:
                    return new AnyPinOption(OptionItem.QtsPinTriggerFunction);
                case DP.QSPin_OkyReset:
                    // The label reads OkyReset, but the key it passes is QtsPinOneOKeyReset, and
                    // its QSP2 counterpart reads QtsPin2_OkyResetOnOff.
                    return new AnyPinOption(OptionItem.QtsPinOneOKeyReset);
                case DP.QSPin_LevelSequential:
                    return new AnyPinOption(OptionItem.QtsPinLevelSequential);
                case DP.QSPin_EdgeLoop:
                    return new AnyPinOption(OptionItem.QtsPinEdgeLoop);
                case DP.QSPin_LoopOnOff:
                    return new AnyPinOption(OptionItem.QtsPinLoopOnOff);
                case DP.QSPin_LoopEnd:
                    return new AnyPinOption(OptionItem.QtsPinLoopEndSetting);
                case DP.QSPin_OutputType:
                    return new AnyPinOption(OptionItem.QtsPinOutputType);
                // The QSP2 entries mirror the QSPin trigger and loop entries but read the QtsPin2_
                // keys, so the two pin groups store separate values.
                case DP.QSP2_TriggerMode:
                    return new AnyPinOption(OptionItem.QtsPin2_TriggerMode,
                        OptionItem.QtsPin2_TriggerMode_2nd,
                        OptionItem.QtsPin2_TriggerMode_3rd);
                case DP.QSP2_ToggleOnOff:
                    return new AnyPinOption(OptionItem.QtsPin2_ToggleOnOff);
                case DP.QSP2_TriggerFunction:
                    return new AnyPinOption(OptionItem.QtsPin2_TriggerFunction);
                case DP.QSP2_OkyResetOnOff:
                    return new AnyPinOption(OptionItem.QtsPin2_OkyResetOnOff);
                case DP.QSP2_LevelSequential:
                    return new AnyPinOption(OptionItem.QtsPin2_LevelSequential);
                case DP.QSP2_EdgeLoop:
                    return new AnyPinOption(OptionItem.QtsPin2_EdgeLoop);
                case DP.QSP2_LoopOnOff:
                    return new AnyPinOption(OptionItem.QtsPin2_LoopOnOff);
                case DP.QSP2_LoopEnd:
                    return new AnyPinOption(OptionItem.QtsPin2_LoopEndSetting);
                // Every TableColumn in this map passes false as its second argument. The choice
                // between TableColumn and NullIfNoDataOption is what sets entries apart.
                case Core.DP.Pin_Name:
                    return new TableColumn(OptionItem.PinName, false);
                case Core.DP.Pin_Type:
                    return new TableColumn(OptionItem.PinType, false);
                // Pin_InputMode and Pin_InputMode_NotHide read the same PinMode key but build
                // different types, NullIfNoDataOption here and TableColumn for the NotHide label.
                // The RegisterPullHigh/HideNull pair and the Pin_ConstantSink/PinF_ConstantSink
                // pair split the same way.
                case Core.DP.Pin_InputMode:
                    return new NullIfNoDataOption(OptionItem.PinMode);
                case Core.DP.Pin_InputMode_NotHide:
                    return new TableColumn(OptionItem.PinMode, false);
                case Core.DP.Pin_OutputInitial:
                    return new TableColumn(OptionItem.PinInitialStatus, false);
                case Core.DP.Pin_QCode_OutputInitial:
                    return new TableColumn(OptionItem.QtsPin_Initial, false);
                case Core.DP.Pin_OutputCurrent:
                    return new TableColumn(OptionItem.PinDriving, false);
                case Core.DP.Pin_RegisterPullHigh:
                    return new TableColumn(OptionItem.PinPullup, false);
                case Core.DP.Pin_RegisterPullHighHideNull:
                    return new NullIfNoDataOption(OptionItem.PinPullup);
                // The large-sink and analog-input columns use NullIfNoDataOption and have no
                // TableColumn counterpart in this map.
                case Core.DP.Pin_LargeSink:
                    return new NullIfNoDataOption(OptionItem.LargeSinkPinSetting);
                case Core.DP.Pin_ConstantSink:
                    return new NullIfNoDataOption(OptionItem.ConstantSinkPinSetting);
                case Core.DP.PinF_ConstantSink:
                    return new TableColumn(OptionItem.ConstantSinkPinSetting, false);
                case Core.DP.Pin_Tscan:
                    return new TableColumn(OptionItem.Tscan, false);
                case Core.DP.Pin_OutputMode:
                    return new TableColumn(OptionItem.PinOutputMode, false);
                case Core.DP.Pin_AnalogInput:
                    return new NullIfNoDataOption(OptionItem.AnalogInput);
                case Core.DP.Pin_FactorB:
                    return new TableColumn(OptionItem.Pin_FactorB, false);

                //Ny9T
                case Core.DP.PinNt_Mode:
                    // Ny9T pin mode, direction and input type use dedicated column types built
                    // without arguments. The other five Ny9T columns reuse generic keys:
                    // OutputType reads PinOutputMode, ConnectType reads ConstantSinkPinSetting,
                    // CurrentType reads ConstantSinkCurrent, Current reads PinDriving and Initial
                    // reads QtsPin_Initial.
                    return new Ny9TPinModeColumn();
                case Core.DP.PinNt_Direction:
                    return new Ny9TPinDirectionColumn();
                case Core.DP.PinNt_InputType:
                    return new Ny9TPinInputTypeColumn();
                case Core.DP.PinNt_OutputType:
                    // Shares the PinOutputMode key with Pin_OutputMode, so both columns show the
                    // same value.
                    return new TableColumn(OptionItem.PinOutputMode, false);
                case Core.DP.PinNt_ConnectType:
                    return new TableColumn(OptionItem.ConstantSinkPinSetting, false);
                case Core.DP.PinNt_CurrentType:
                    return new TableColumn(OptionItem.ConstantSinkCurrent, false);
                case Core.DP.PinNt_Current:
                    return new TableColumn(OptionItem.PinDriving, false);
                case Core.DP.PinNt_Initial:
                    return new TableColumn(OptionItem.QtsPin_Initial, false);
                #endregion
                #region 語音
                // IndexColumn takes a prefix string, a number base and 3. The voice index columns
                // pass "V", and the decimal and hex variants differ only in the DigiType.
                case DP.VoiceIndexDecimal:
                    return new IndexColumn("V", DigiType.Decimal, 3);
                case DP.VoiceIndexHex:
                    return new IndexColumn("V", DigiType.Hex, 3);
                case DP.VoiceFile:
                    return new TableColumn(OptionItem.VoiceFileName, false);
                case DP.VoiceSr:
                    // The sample-rate column gets its own type with the VoiceSr key, rather than a
                    // plain TableColumn.
                    return new SampleRateColumn(OptionItem.VoiceSr);
                case DP.VoicePlaySpeed:
                    return new VoicePlaySpeedColumn();
                case DP.VoiceFactor:
                    return new TableColumn(OptionItem.VoiceFactor, false);
                // RomSizeColumn and InternalRomSizeColumn read the same VoiceFileSize key, so the
                // choice of display item decides only which column type formats it.
                case DP.VoiceRomSize:
                    return new RomSizeColumn(OptionItem.VoiceFileSize);
                case DP.VoiceRomSizeInternal:
                    return new InternalRomSizeColumn(OptionItem.VoiceFileSize);
                // VoiceTimeColumn and MuteTimeColumn below take no arguments, so the values they
                // show are chosen inside those types.
                case DP.VoiceTime:
                    return new VoiceTimeColumn();
                #endregion
                #region 靜音
                // The mute index columns match the voice ones except for the "M" prefix.
                case DP.MuteIndexDecimal:
                    return new IndexColumn("M", DigiType.Decimal, 3);
                case DP.MuteIndexHex:
                    return new IndexColumn("M", DigiType.Hex, 3);
                // VoicePlaySpeedColumn is reused for voice, mute and sentence play speed, so any
                // change to that type shows up in all three tables.
                case DP.MutePlaySpeed:
                    return new VoicePlaySpeedColumn();
                case DP.MuteLength:
                    // The mute length goes through RomSizeColumn with the MuteLength key, the same
                    // column type the voice ROM size uses.
                    return new RomSizeColumn(OptionItem.MuteLength);
                case DP.MuteTime:
                    return new MuteTimeColumn();
                #endregion
                #region Sentence
                // Sentence step indexes use the IndexColumn overload without a prefix string.
                case DP.Sent_StepIndexDecimal:
                    return new IndexColumn(DigiType.Decimal, 3);
                case DP.Sent_StepIndexHex:
                    return new IndexColumn(DigiType.Hex, 3);
                case DP.Sent_Sentence:
                    return new TableColumn(OptionItem.SentenceText, false);
                case DP.Sent_Order:
                    return new SentenceOrderColumn();
                // SentenceTableColumn receives 'V' and 'M', the same letters the voice and mute
                // index columns use, with hex or decimal chosen by the label.
                case DP.Sent_SectionHex:
                    return new SentenceTableColumn(DigiType.Hex, 'V', 'M');
                case DP.Sent_SectionDecimal:
                    return new SentenceTableColumn(DigiType.Decimal, 'V', 'M');
                case DP.Sent_PlaySpeed:
                    return new VoicePlaySpeedColumn();
                // O1 to O4 and the two Oky columns are plain TableColumn entries.
                case DP.Sent_O1:
                    return new TableColumn(OptionItem.O1, false);
                case DP.Sent_O2:
                    return new TableColumn(OptionItem.O2, false);
                case DP.Sent_O3:
                    return new TableColumn(OptionItem.O3, false);
                //V2
                case DP.Sent_O4:
                    return new TableColumn(OptionItem.O4, false);
                case DP.Sent_Oky1:
                    return new TableColumn(OptionItem.Oky1, false);
                case DP.Sent_Oky2:
                    return new TableColumn(OptionItem.Oky2, false);
                // The PA0 to PB3 columns use NullIfNoDataOption instead, so these eight differ in
                // type from the O and Oky columns above.
                case DP.Sent_PA0:
                    return new NullIfNoDataOption(OptionItem.PA0);
                case DP.Sent_PA1:
                    return new NullIfNoDataOption(OptionItem.PA1);
                case DP.Sent_PA2:
                    return new NullIfNoDataOption(OptionItem.PA2);
                case DP.Sent_PA3:
                    return new NullIfNoDataOption(OptionItem.PA3);
                case DP.Sent_PB0:
                    return new NullIfNoDataOption(OptionItem.PB0);
                case DP.Sent_PB1:
                    return new NullIfNoDataOption(OptionItem.PB1);
                case DP.Sent_PB2:
                    return new NullIfNoDataOption(OptionItem.PB2);
                case DP.Sent_PB3:
                    return new NullIfNoDataOption(OptionItem.PB3);
                // Invert is a plain TableColumn, and the total-time column uses StepTimeColumn,
                // built without arguments.
                case DP.Sent_Invert:
                    return new TableColumn(OptionItem.Invert, false);
                case DP.Sent_TotalTime:
                    return new StepTimeColumn();
                // Both trigger-pin function entries use the same parameterless construction, so
                // nothing passed here tells the first from the second.
                case DP.Sent_TriggerPinFunc:
                    return new TriggerPinField();
                case DP.Sent_TriggerPinFunc_2nd:
                    return new TriggerPinField();
                // The two trigger-range entries differ only in the integer passed, 0 for the first
                // and 1 for the _2nd entry.
                case DP.Sent_TriggerPinRange:
                    return new TriggerRangeField(0);
                case DP.Sent_TriggerPinRange_2nd:
                    return new TriggerRangeField(1);
                // IoSentenceRangeField takes a start key and an end key. Each _2nd entry swaps in
                // the matching _2nd pair, and the same holds for the pop and jump ranges below.
                case DP.Sent_IoRange:
                    return new IoSentenceRangeField(OptionItem.IoStart, OptionItem.IoEnd);
                case DP.Sent_IoRange_2nd:
                    return new IoSentenceRangeField(OptionItem.IoStart_2nd, OptionItem.IoEnd_2nd);
                case DP.Sent_PopRange:
                    return new IoSentenceRangeField(OptionItem.PopStart, OptionItem.PopEnd);
                case DP.Sent_PopRange_2nd:
                    return new IoSentenceRangeField(OptionItem.PopStart_2nd, OptionItem.PopEnd_2nd);
                case DP.Sent_JumpRange:
                    return new IoSentenceRangeField(OptionItem.JumpStart, OptionItem.JumpEnd);
                case DP.Sent_JumpRange_2nd:
                    return new IoSentenceRangeField(OptionItem.JumpStart_2nd, OptionItem.JumpEnd_2nd);
                #endregion
                #region 折分顯示

                // The section subtitle is the only entry in this region that takes the config, and
                // it passes SectionName as its key. The voice and mute subtitles use Ny3 types,
                // and the maximum sentence length uses a Ny4 type.
                case DP.Misc_SectionSubTitle:
                    return new Ny45SectionSubTitle(config, OptionItem.SectionName);
                case DP.Misc_VoiceSectionSubTitle:
                    return new Ny3VoiceSubTitleField();
                case DP.Misc_MuteSectionSubTitle:
                    return new Ny3MuteSubTitleField();
                case DP.Misc_MaxSentenceLength:
                    return new Ny4MaxSentenceField();
                // The maximum step count is a plain OptionField on the StepCount key.
                case DP.Misc_MaxStepCount:
                    return new OptionField(OptionItem.StepCount);
                #endregion

                #region PI
                // The document title uses a Ny45-specific type, while the subtitle and note use
                // shared types. All three receive the config.
                case Core.DP.PI_Title:
                    return new Ny45DocTitleField(config);
                case Core.DP.PI_SubTitle:
                    return new DocSubTitleField(config);
                case Core.DP.PI_Note:
                    return new NoteTextField(config);
                #endregion

                // Any DP value not listed above yields null rather than an exception, so callers
                // of CreateField must handle a null field.
                default:
                    return null;
            }
        }
    }
}
