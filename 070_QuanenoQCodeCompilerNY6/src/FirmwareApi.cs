using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6
{
	/// <summary>
	/// Provider API list used for firmwares.
	/// </summary>
	internal static class FirmwareApi
	{
		#region Defines

		/// <summary>
		/// Indicates whether IR is included in a firmware.
		/// </summary>
		/// <remarks>
		/// This will be defined as 1 when IR used.
		/// </remarks>
		public const string DefineIr = "IR"; // replace gcm_qc_InfraRed_Included

		/// <summary>
		/// Indicates whether IR reception is used.
		/// </summary>
		/// <remarks>
		/// This will be defined as 1 when use IR reception function.
		/// </remarks>
		public const string DefineIrRx = "IR_RxEn"; // replace gcm_qc_InfraRedRx_Included

		/// <summary>
		/// Indicates whether only use IR transmission.
		/// </summary>
		/// <remarks>
		/// This will be defined as 1 when use IR transmit fucntion but not use IR receive fucntion.
		/// </remarks>
		public const string DefineIrTx = "IR_TxEn"; // replace gcm_qc_InfraRedTx_Included

		/// <summary>
		/// Gets IR carrier frequency.
		/// </summary>
		public const string DefineIrCarrier = "IR_Carrier"; // replace gcm_qc_InfraRed_CarrierFreq

		/// <summary>
		/// Gets IR carrier timing information.
		/// </summary>
		public const string DefineIrBit = "D_IR_DataBit"; // replace gcm_qc_InfraRed_AdjustValue_BitTime

		/// <summary>
		/// Indicates whether use checksum for IR.
		/// </summary>
		public const string DefineIrCrc = "IR_CRC"; // replace gcm_qc_InfraRed_CRC_Included
		/// <summary>
		/// Gets an IO setting of the IR receive pin.
		/// </summary>
		/// <remarks>
		/// This will be defined as "00" when IR used.
		/// </remarks>
		public const string DefineIrRxFeet = "C_IR_Rx"; // replace gcm_qc_InfraRed_Rx_Feet

		/// <summary>
		/// Gets a control register name for IR port.
		/// </summary>
		public const string DefineIrRxPortCtrl = "P_IR_RxCtrl"; // replace gcm_qc_InfraRed_Rx_PortControlReg

		/// <summary>
		/// Gets a data register name for IR port.
		/// </summary>
		public const string DefineIrRxPortData = "P_IR_RxData"; // replace gcm_qc_InfraRed_Rx_PortDataReg

		/// <summary>
		/// Gets a name of variable that is assigned to the number of IR data stored in the queue.<br/>
		/// Variable name：QC_IrSvrCnt
		/// </summary>
		/// <remarks>
		/// This will be defined as "QC_IrSvrCnt" when IR used.
		/// </remarks>
		public const string DefineIrReceiveCount = "D_QC_IrSrvCnt"; // replace gcm_qc_InfraRed_Rx_QueueDataCnt

		/// <summary>
		/// Gets a name of the minimum IR receive code.
		/// </summary>
		public const string DefineIrReceiveMinCode = "D_QC_IrMinCode";


		/// <summary>
		/// Gets a name of the maximum IR receive code.
		/// </summary>
		public const string DefineIrReceiveMaxCode = "D_QC_IrMaxCode";


		/// <summary>
		/// Gets a path name of IR receiver.
		/// </summary>
		/// <remarks>
		/// This will be defined as <see cref="Path_IR_RX"/> when IR used.
		/// </remarks>
		public const string DefineIrRxPath = "QC_IrRxUsed"; // replace gcm_qc_InfraRed_Rx_UseFlag

		/// <summary>
		/// Gets a usage vlaue to indicate whether use PWM-IO.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use PWM-IO.<br/>
		/// If user put <see cref="DefinePwmIoStep"/> in his source firmware file, won't work.
		/// </remarks>
		public const string DefinePwmIo = "PWMIO"; // replace qc_PWM_IO_Included

		/// <summary>
		/// Gets a variable name of PWM-IO step count.
		/// </summary>
		public const string DefinePwmIoStep = "PWM_Step";  // replace qc_PWM_IO_Step

		/// <summary>
		/// Indicates PWM-IO is assigned to foreground.
		/// </summary>
		public const string DefinePwmFg = "FG_PlayPwm"; // replace qc_PWM_IO_Play_By

		/// <summary>
		/// Indicates PWM-IO is assigned to background 1.
		/// </summary>
		public const string DefinePwmBg1 = "BG1_PlayPwm"; // replace qc_PWM_IO_Play_By

		/// <summary>
		/// Indicates PWM-IO is assigned to background 2.
		/// </summary>
		public const string DefinePwmBg2 = "BG2_PlayPwm"; // replace qc_PWM_IO_Play_By

		/// <summary>
		/// Gets a usage variable to indicate whether use <see cref="ActionPause"/>.
		/// </summary>
		/// <remarks>
		/// This will be differ by firmware.<br/>
		/// Value 1 automatically when use <see cref="ActionPause"/>.<br/>
		/// If user put <see cref="DefineActionPause"/> in his source firmware file, won't work.
		/// </remarks>
		public const string DefineActionPause = "VIO_Pause"; // replace qc_VoicePause

		/// <summary>
		/// Gets a variable name for action play using index.
		/// </summary>
		public const string DefineVioIdx = "VIO_PlayByIdx"; // replace qc_VoicePlay_By

		/// <summary>
		/// Gets a usage variable for single note overlap.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use single note overlap function.<br/>
		/// If user put <see cref="DefineMidiSingleNoteOverlap"/> in his source firmware file, won't work.
		/// </remarks>
		public const string DefineMidiSingleNoteOverlap = "MID_SgleOverlap"; // replace qc_Melody_SingleNoteOverlap

		/// <summary>
		/// Gets a variable name for melody play channel.
		/// </summary>

		public const string DefineMidiPlayChannel = "D_MID_DynaCh"; // replace gcm_MID_DynaCh

		/// <summary>
		/// Gets a name of variable that is assiged to play number.
		/// </summary>
		public const string DefineMidiOkonBgNote = "MID_KeyNoteBg"; // replace qc_Melody_KeyNote_Play_No

		/// <summary>
		/// Gets a version of melody.
		/// </summary>
		public const string DefineMidiVersion = "D_MID_Version"; // qc_Melody_Version

		/// <summary>
		/// Gets a usage variable for package testmode.
		/// </summary>
		public const string PackageTestModeEnable = "Test"; // replace qc_FactoryTestMode_Enable

		/// <summary>
		/// Gets a variable name to indicate the first input pin in package testmode.
		/// </summary>
		public const string PackageTestModeInputPin = "C_FT_In"; // replace gcm_qc_FT_In

		/// <summary>
		/// Gets a variable name to indicate the data register of first input pin in package testmode.
		/// </summary>
		public const string PackageTestModeInputPinDataRegister = "P_FT_InData"; // replace gcm_qc_FT_InData

		/// <summary>
		/// Gets a variable name to indicate the control register of first input pin in package testmode.
		/// </summary>
		public const string PackageTestModeInputPinCtrlRegister = "P_FT_InCtrl"; // replace gcm_qc_FT_InCrtl


		/// <summary>
		/// Gets a variable name to indicate the first output pin in package testmode.
		/// </summary>
		public const string PackageTestModeOutputPin = "C_FT_Out"; // replace gcm_qc_FT_Out

		/// <summary>
		/// Gets a variable name to indicate the data register of first output pin in package testmode.
		/// </summary>
		public const string PackageTestModeOutputPinDataRegister = "P_FT_OutData"; // replace gcm_qc_FT_OutData

		/// <summary>
		/// Gets a variable name to indicate the control register of first output pin in package testmode.
		/// </summary>
		public const string PackageTestModeOutputPinCtrlRegister = "P_FT_OutCtrl"; // replace gcm_qc_FT_OutCrtl

		/// <summary>
		/// Gets a usage variable for buit-in action.
		/// </summary>
		/// <remarks>
		/// This will be differ by firmware.<br/>
		/// Value 1 automatically when use build-in action.<br/>
		/// If user put <see cref="OptionResVio"/> in his source firmware file, won't work.
		/// </remarks>
		public const string OptionResVio = "RES_VIO_Included"; // QC_Voice extension

		/// <summary>
		/// Gets a usage variable to indicate whether use action by single mode.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use action by single mode.<br/>
		/// If user put <see cref="OptionResVioSingle"/> in his source firmware file, won't work.
		/// </remarks>
		public const string OptionResVioSingle = "RES_VIO_SingleUsed"; // qc_Voice extension

		/// <summary>
		/// Gets a usage variable to indicate whether use action by multi mode.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use action by multi mode.<br/>
		/// If user put <see cref="OptionResVioMulti"/> in his source firmware file, won't work.
		/// </remarks>
		public const string OptionResVioMulti = "RES_VIO_MultiUsed"; // qc_Voice_Multi_Used

		/// <summary>
		/// Gets a usage variable whether use <see cref="VioIdx"/>.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use <see cref="VioIdx"/>.<br/>
		/// If user put <see cref="OptionResVioIdx"/> in his source firmware file, won't work.
		/// </remarks>
		public const string OptionResVioIdx = "RES_VIO_PlayByIdx"; // replace qc_Voice_By_Index

		/// <summary>
		/// Gets a usage variable to indicate whether use voice.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use voice.<br/>
		/// If user put <see cref="OptionResSph"/> in his source firmware file, won't work.
		/// </remarks>
		public const string OptionResSph = "RES_SPH_Included"; // replace qc_Voice_Included

		/// <summary>
		/// Gets a usage variable to indicate whether use <see cref="QCodeFunctionInvariants.SpiGetIndex"/>.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use <see cref="QCodeFunctionInvariants.SpiGetIndex"/>.<br/>
		/// If user put <see cref="OptionResSphIdx"/> in his source firmware file, won't work.
		/// </remarks>
		public const string OptionResSphIdx = "RES_SPH_PlayByIdx"; // replace qc_Voice_Read_Index

		/// <summary>
		/// Gets a usage variable to indicate whether use melody.
		/// </summary>
		/// <remarks>
		/// Value 1 automatically when use melody.<br/>
		/// If user put <see cref="OptionResMidi"/> in his source firmware file, won't work.
		/// </remarks>
		public const string OptionResMidi = "RES_MID_Included"; // replace qc_Melody_Included

		#endregion

		#region Paths

		/// <summary>
		/// Gets a path_sleep name.
		/// </summary>
		public const string Path_Sleep = "L_QCP_Sleep";

		/// <summary>
		/// Gets a path_wakeup name.
		/// </summary>
		public const string Path_Wakeup = "L_QCP_Wakeup";

		/// <summary>
		/// Gets a IR receive path name.
		/// </summary>
		public const string Path_IR_RX = "L_QCP_IrRx";

		/// <summary>
		/// Gets a IR receive return name.
		/// </summary>
		public const string Path_IR_RX_Return = "L_QCP_IrCode";

		/// <summary>
		/// Gets a receive path sc name.
		/// </summary>
		public const string Path_SC_RX = "l_qcp_scrx";

		#endregion

		#region Condition Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarEquData"/>.
		/// </summary>
		public const string ConditionVarEquData = "M_QCI_JmpVarEquDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarEquVar"/>.
		/// </summary>
		public const string ConditionVarEquVar = "M_QCI_JmpVarEquVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarNotEquData"/>.
		/// </summary>
		public const string ConditionVarNotEquData = "M_QCI_JmpVarNeqDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarNotEquVar"/>.
		/// </summary>
		public const string ConditionVarNotEquVar = "M_QCI_JmpVarNeqVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarGreaterData"/>.
		/// </summary>
		public const string ConditionVarGreaterData = "M_QCI_JmpVarGtDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarGreaterVar"/>.
		/// </summary>
		public const string ConditionVarGreaterVar = "M_QCI_JmpVarGtVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarGreaterEquData"/>.
		/// </summary>
		public const string ConditionVarGreaterEquData = "M_QCI_JmpVarGeqDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarGreaterEquVar"/>.
		/// </summary>
		public const string ConditionVarGreaterEquVar = "M_QCI_JmpVarGeqVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarLessData"/>.
		/// </summary>
		public const string ConditionVarLessData = "M_QCI_JmpVarLtDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarLessVar"/>.
		/// </summary>
		public const string ConditionVarLessVar = "M_QCI_JmpVarLtVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarLessEquData"/>.
		/// </summary>
		public const string ConditionVarLessEquData = "M_QCI_JmpVarLeqDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarLessEquVar"/>.
		/// </summary>
		public const string ConditionVarLessEquVar = "M_QCI_JmpVarLeqVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarBitEquData"/>.
		/// </summary>
		public const string ConditionVarBitEquData = "M_QCI_JmpVarbEquBit";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVarBitNotEquData"/>.
		/// </summary>
		public const string ConditionVarBitNotEquData = "M_QCI_JmpVarbNeqBit";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondPortEquData"/>.
		/// </summary>
		public const string ConditionPortEquData = "M_QCI_JmpPxEquDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondPortNotEquData"/>.
		/// </summary>
		public const string ConditionPortNotEquData = "M_QCI_JmpPxNeqDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondPinNotEquData"/>.
		/// </summary>
		public const string ConditionPinNotEquData = "M_QCI_JmpPxbNeqBit";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVolEquData"/>.
		/// </summary>
		public const string ConditionVolEquData = "M_QCI_JmpVolEquDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVolNotEquData"/>.
		/// </summary>
		public const string ConditionVolNotEquData = "M_QCI_JmpVolNeqDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondVoiceCh"/>.
		/// </summary>
		public const string ConditionVoiceCh = "M_QCI_JmpSphPlayCh";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondPauseV"/>.
		/// </summary>
		public const string ConditionPauseV = "M_QCI_JmpSphPauseCh";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondMelody"/>.
		/// </summary>
		public const string ConditionMelody = "M_QCI_JmpMidPlay";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondPauseM"/>.
		/// </summary>
		public const string ConditionPauseM = "M_QCI_JmpMidPause";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondChUsed"/>.
		/// </summary>
		public const string ConditionChUsed = "M_QCI_JmpPlayCh";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondActionCh"/>.
		/// </summary>
		public const string ConditionActionCh = "M_QCI_JmpVioPlayCh";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondPauseA"/>.
		/// </summary>
		public const string ConditionPauseACh = "M_QCI_JmpVioPauseCh";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondDelay"/>.
		/// </summary>
		public const string ConditionDelay = "M_QCI_JmpDelay";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondIrRxEquData"/>.
		/// </summary>
		public const string ConditionIrRxEquData = "M_QCI_JmpRxEquDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondIrRxNotEquData"/>.
		/// </summary>
		public const string ConditionIrRxNotEquData = "M_QCI_JmpRxNeqDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondScRxEquData"/>.
		/// </summary>
		public const string ConditionScRxEquData = "M_QCI_JmpScRxEquDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondScRxNotEquData"/>.
		/// </summary>
		public const string ConditionScRxNotEquData = "M_QCI_JmpScRxNeqDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="CondChecksum"/>.
		/// </summary>
		public const string ConditionChecksum = "M_QCI_JmpChecksum";

		/// <summary>
		/// Gets a invariant that is same <see cref="TCondPwmIo"/>.
		/// </summary>
		public const string ConditionPwmIo = "m_qci_jmppwmplay";

		/// <summary>
		/// Gets a invariant that is same <see cref="TCondPausePwm"/>.
		/// </summary>
		public const string ConditionPausePwm = "m_qci_jmppwmpause";

		#endregion

		#region Operation Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquData"/>.
		/// </summary>
		public const string VarEquData = "M_QCI_DatToVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVar"/>.
		/// </summary>
		public const string VarEquVar = "M_QCI_VarToVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPort"/>.
		/// </summary>
		public const string VarEquPort = "M_QCI_PxToVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarBitEquData"/>.
		/// </summary>
		public const string VarBitEquData = "M_QCI_BitToVarb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarBitEquVarBit"/>.
		/// </summary>
		public const string VarBitEquVarBit = "M_QCI_VarbToVarb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarbEquPin"/>.
		/// </summary>
		public const string VarBitEquPin = "M_QCI_PxbToVarb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquData"/>.
		/// </summary>
		public const string PortEquData = "M_QCI_DatToPx";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquVar"/>.
		/// </summary>
		public const string PortEquVar = "M_QCI_VarToPx";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPort"/>.
		/// </summary>
		public const string PortEquPort = "M_QCI_PyToPx";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPinEquData"/>.
		/// </summary>
		public const string PinEquData = "M_QCI_BitToPxb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPinEquVarBit"/>.
		/// </summary>
		public const string PinEquVarBit = "M_QCI_VarbtoPxb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPinEquPin"/>.
		/// </summary>
		public const string PinEquPin = "M_QCI_PybToPxb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarInc"/>.
		/// </summary>
		public const string VarInc = "M_QCI_IncVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarDec"/>.
		/// </summary>
		public const string VarDec = "M_QCI_DecVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarAddData"/>.
		/// </summary>
		public const string VarEquVarAddData = "M_QCI_VarAddDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarAddVar"/>.
		/// </summary>
		public const string VarEquVarAddVar = "M_QCI_VarAddVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortAddData"/>.
		/// </summary>
		public const string VarEquPortAddData = "M_QCI_PxAddDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortAddVar"/>.
		/// </summary>
		public const string VarEquPortAddVar = "M_QCI_PxAddVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortAddData"/>.
		/// </summary>
		public const string PortEquPortAddData = "M_QCI_PyAddDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortAddVar"/>.
		/// </summary>
		public const string PortEquPortAddVar = "M_QCI_PyAddVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarSubData"/>.
		/// </summary>
		public const string VarEquVarSubData = "M_QCI_VarSubDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarSubVar"/>.
		/// </summary>
		public const string VarEquVarSubVar = "M_QCI_VarSubVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquDataSubVar"/>.
		/// </summary>
		public const string VarEquDataSubVar = "M_QCI_DatSubVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortSubData"/>.
		/// </summary>
		public const string VarEquPortSubData = "M_QCI_PxSubDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortSubVar"/>.
		/// </summary>
		public const string VarEquPortSubVar = "M_QCI_PxSubVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortSubData"/>.
		/// </summary>
		public const string PortEquPortSubData = "M_QCI_PySubDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortSubVar"/>.
		/// </summary>
		public const string PortEquPortSubVar = "M_QCI_PySubVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarVarEquVarMultiplyData"/>.
		/// </summary>
		public const string VarVarEquVarMultiplyData = "M_QCI_VarMulDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarVarEquVarMultiplyVar"/>.
		/// </summary>
		public const string VarVarEquVarMultiplyVar = "M_QCI_VarMulVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarVarEquVarDivVar"/>.
		/// </summary>
		public const string VarVarEquVarDivVar = "M_QCI_VarDivVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarVarEquVarDivData"/>.
		/// </summary>
		public const string VarVarEquVarDivData = "M_QCI_VarDivDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarVarEquDataDivVar"/>.
		/// </summary>
		public const string VarVarEquDataDivVar = "M_QCI_DatDivVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarRShiftData"/>.
		/// </summary>
		public const string VarEquVarRShiftData = "M_QCI_VarRsDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarRShiftVar"/>.
		/// </summary>
		public const string VarEquVarRShiftVar = "M_QCI_VarRsVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarLShiftData"/>.
		/// </summary>
		public const string VarEquVarLShiftData = "M_QCI_VarLsDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarLShiftVar"/>.
		/// </summary>
		public const string VarEquVarLShiftVar = "M_QCI_VarLsVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpNotVar"/>.
		/// </summary>
		public const string NotVar = "M_QCI_InvVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpNotVarBit"/>.
		/// </summary>
		public const string NotVarBit = "M_QCI_InvVarb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpNotPort"/>.
		/// </summary>
		public const string NotPort = "M_QCI_InvPx";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpNotPin"/>.
		/// </summary>
		public const string NotPin = "M_QCI_InvPxb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarAndData"/>.
		/// </summary>
		public const string VarEquVarAndData = "M_QCI_VarAndDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarAndVar"/>.
		/// </summary>
		public const string VarEquVarAndVar = "M_QCI_VarAndVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortAndData"/>.
		/// </summary>
		public const string VarEquPortAndData = "M_QCI_PxAndDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortAndVar"/>.
		/// </summary>
		public const string VarEquPortAndVar = "M_QCI_PxAndVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortAndData"/>.
		/// </summary>
		public const string PortEquPortAndData = "M_QCI_PyAndDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortAndVar"/>.
		/// </summary>
		public const string PortEquPortAndVar = "M_QCI_PyAndVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarOrData"/>.
		/// </summary>
		public const string VarEquVarOrData = "M_QCI_VarOrDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarOrVar"/>.
		/// </summary>
		public const string VarEquVarOrVar = "M_QCI_VarOrVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortOrData"/>.
		/// </summary>
		public const string VarEquPortOrData = "M_QCI_PxOrDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortOrVar"/>.
		/// </summary>
		public const string VarEquPortOrVar = "M_QCI_PxOrVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortOrData"/>.
		/// </summary>
		public const string PortEquPortOrData = "M_QCI_PyOrDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortOrVar"/>.
		/// </summary>
		public const string PortEquPortOrVar = "M_QCI_PyOrVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarXorData"/>.
		/// </summary>
		public const string VarEquVarXorData = "M_QCI_VarXorDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVarXorVar"/>.
		/// </summary>
		public const string VarEquVarXorVar = "M_QCI_VarXorVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortXorData"/>.
		/// </summary>
		public const string VarEquPortXorData = "M_QCI_PxXorDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquPortXorVar"/>.
		/// </summary>
		public const string VarEquPortXorVar = "M_QCI_PxXorVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortXorData"/>.
		/// </summary>
		public const string PortEquPortXorData = "M_QCI_PyXorDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquPortXorVar"/>.
		/// </summary>
		public const string PortEquPortXorVar = "M_QCI_PyXorVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPxMEquData"/>.
		/// </summary>
		public const string PxMEquData = "M_QCI_DatToPxm";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPxMEquVar"/>.
		/// </summary>
		public const string PxMEquVar = "M_QCI_VarToPxm";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPxMBitEquData"/>.
		/// </summary>
		public const string PxMBitEquData = "M_QCI_BitToPxmb";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVolEquData"/>.
		/// </summary>
		public const string VolEquData = "M_QCI_DatToVol";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVolEquVar"/>.
		/// </summary>
		public const string VolEquVar = "M_QCI_VarToVol";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVarEquVol"/>.
		/// </summary>
		public const string VarEquVol = "M_QCI_VolToVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortEquVol"/>.
		/// </summary>
		public const string PortEquVol = "M_QCI_VolToPx";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVolInc"/>.
		/// </summary>
		public const string VolInc = "M_QCI_IncVol";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpVolDec"/>.
		/// </summary>
		public const string VolDec = "M_QCI_DecVol";

		/// <summary>
		/// Gets a invariant that sets the volume of a voice channel.
		/// </summary>
		public const string VChVolEquVar = "M_QCI_SphChVol";

		/// <summary>
		/// Gets a invariant that sets the volume of a melody channel.
		/// </summary>
		public const string MChVolEquVar = "M_QCI_MidChVol";

		/// <summary>
		/// Gets a invariant that sets the volume of SPI play.
		/// </summary>
		public const string SpiVolEquVar = "M_QCI_SPIVol";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortLowInSentence"/>.
		/// </summary>
		public const string PortLowInSentence = "M_STC_SetLow";

		/// <summary>
		/// Gets a invariant that is same <see cref="OpPortHighInSentence"/>.
		/// </summary>
		public const string PortHighInSentence = "M_STC_SetHigh";

		#endregion

		#region Control Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="FgJump"/>.
		/// </summary>
		public const string FgJump = "M_QCI_FgJump";

		/// <summary>
		/// Gets a invariant that is same <see cref="FgPlay"/>.
		/// </summary>
		public const string FgPlay = "M_QCI_FGPlay";

		/// <summary>
		/// Gets a invariant that is same <see cref="Bg1Jump"/>.
		/// </summary>
		public const string Bg1Jump = "M_QCI_BG1Jump";

		/// <summary>
		/// Gets a invariant that is same <see cref="Bg1Play"/>.
		/// </summary>
		public const string Bg1Play = "M_QCI_BG1Play";

		/// <summary>
		/// Gets a invariant that is same <see cref="Bg2Jump"/>.
		/// </summary>
		public const string Bg2Jump = "M_QCI_BG2Jump";

		/// <summary>
		/// Gets a invariant that is same <see cref="Bg2Play"/>.
		/// </summary>
		public const string Bg2Play = "M_QCI_BG2Play";

		/// <summary>
		/// Gets a invariant that is same <see cref="End"/>.
		/// </summary>
		public const string End = "M_QCI_End";

		/// <summary>
		/// Gets a invariant that is same <see cref="Pause"/>.
		/// </summary>
		public const string Pause = "M_QCI_Pause";

		/// <summary>
		/// Gets a invariant that is same <see cref="Resume"/>.
		/// </summary>
		public const string Resume = "M_QCI_Resume";

		/// <summary>
		/// Gets a invariant that is same <see cref="Stop"/>.
		/// </summary>
		public const string Stop = "M_QCI_Stop";

		/// <summary>
		/// Gets a invariant that is same <see cref="Break"/>.
		/// </summary>
		public const string Break = "M_QCI_Break";

		/// <summary>
		/// Gets a invariant that is same <see cref="SwitchByVar"/>.
		/// </summary>
		public const string SwitchByVar = "M_QCI_SwitchByVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="SwitchByPort"/>.
		/// </summary>
		public const string SwitchByPort = "M_QCI_SwitchByPx";

		#endregion

		#region Voice Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayV"/>.
		/// </summary>
		public const string PlayV = "M_QCI_PlayV";

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayVS"/>.
		/// </summary>
		public const string PlayVS = "M_QCI_PlayVS";

		/// <summary>
		/// Gets a invariant that is same <see cref="PauseV"/>.
		/// </summary>
		public const string PauseV = "M_QCI_PauseV";

		/// <summary>
		/// Gets a invariant that is same <see cref="ResumeV"/>.
		/// </summary>
		public const string ResumeV = "M_QCI_ResumeV";

		/// <summary>
		/// Gets a invariant that is same <see cref="StopV"/>.
		/// </summary>
		public const string StopV = "M_QCI_StopV";

		/// <summary>
		/// Gets a invariant that is same <see cref="WaitVN"/>.
		/// </summary>
		public const string WaitVN = "M_QCI_WaitVN";

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayVInSentence"/>.
		/// </summary>
		public const string PlayVInSentence = "M_STC_PlaySph";

		#endregion

		#region Melody Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayM"/>.
		/// </summary>
		public const string PlayM = "M_QCI_PlayM";

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayMS"/>.
		/// </summary>
		public const string PlayMS = "M_QCI_PlayMS";

		/// <summary>
		/// Gets a invariant that is same <see cref="PauseM"/>.
		/// </summary>
		public const string PauseM = "M_QCI_PauseM";

		/// <summary>
		/// Gets a invariant that is same <see cref="ResumeM"/>.
		/// </summary>
		public const string ResumeM = "M_QCI_ResumeM";

		/// <summary>
		/// Gets a invariant that is same <see cref="StopM"/>.
		/// </summary>
		public const string StopM = "M_QCI_StopM";

		/// <summary>
		/// Gets a invariant that is same <see cref="WaitMN"/>.
		/// </summary>
		public const string WaitMN = "M_QCI_WaitMN";

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayMInSentence"/>.
		/// </summary>
		public const string PlayMInSentence = "M_STC_PlayMid";

		/// <summary>
		/// Gets a invariant that is same <see cref="SinglePlay"/>.
		/// </summary>
		public const string SinglePlay = "M_QCI_KeyNotePlay";

		/// <summary>
		/// Gets a invariant that is same <see cref="SingleNoteOn"/>.
		/// </summary>
		public const string SingleNoteOn = "M_QCI_KeyNoteOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="SingleNoteOff"/>.
		/// </summary>
		public const string SingleNoteOff = "M_QCI_KeyNoteOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="Gliss"/>.
		/// </summary>
		public const string Gliss = "M_QCI_Gliss";

		/// <summary>
		/// Gets a invariant that is same <see cref="MuteOn"/>.
		/// </summary>
		public const string MuteOn = "M_QCI_MidChMuteOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="MuteOff"/>.
		/// </summary>
		public const string MuteOff = "M_QCI_MidChMuteOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="MaxSingleNote"/>.
		/// </summary>
		public const string MaxSingleNote = "M_QCI_MaxSgleNote";

		/// <summary>
		/// Gets a invariant that is same <see cref="TempoRead"/>.
		/// </summary>
		public const string TempoRead = "M_QCI_TempoRead";

		/// <summary>
		/// Gets a invariant that is same <see cref="TempoUp"/>.
		/// </summary>
		public const string TempoUp = "M_QCI_TempoUp";

		/// <summary>
		/// Gets a invariant that is same <see cref="TempoDown"/>.
		/// </summary>
		public const string TempoDown = "M_QCI_TempoDn";

		/// <summary>
		/// Gets a invariant that is same <see cref="TempoReset"/>.
		/// </summary>
		public const string TempoReset = "M_QCI_TempoRst";

		/// <summary>
		/// Gets a invariant that is same <see cref="Instrument"/>.
		/// </summary>
		public const string Instrument = "M_QCI_TimbreChg";

		/// <summary>
		/// Gets a invariant that is same <see cref="InstNoteOn"/>.
		/// </summary>
		public const string InstNoteOn = "M_QCI_InstNoteOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="InstNoteOff"/>.
		/// </summary>
		public const string InstNoteOff = "M_QCI_InstNoteOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="DrumNoteOn"/>.
		/// </summary>
		public const string DrumNoteOn = "M_QCI_DrumNoteOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="DrumNoteOff"/>.
		/// </summary>
		public const string DrumNoteOff = "M_QCI_DrumNoteOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="DynamicOn"/>.
		/// </summary>
		public const string DynamicOn = "M_QCI_DynamicOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="DynamicOff"/>.
		/// </summary>
		public const string DynamicOff = "M_QCI_DynamicOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="MidiRepeatOn"/>.
		/// </summary>
		public const string MidiRepeatOn = "M_QCI_MidRptOn";

		#endregion

		#region Action Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayA"/>.
		/// </summary>
		public const string PlayA = "M_QCI_PlayA";

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayAS"/>.
		/// </summary>
		public const string PlayAS = "M_QCI_PlayAS";

		/// <summary>
		/// Gets a invariant that is same <see cref="PauseA"/>.
		/// </summary>
		public const string PauseA = "M_QCI_PauseA";

		/// <summary>
		/// Gets a invariant that is same <see cref="ResumeA"/>.
		/// </summary>
		public const string ResumeA = "M_QCI_ResumeA";

		/// <summary>
		/// Gets a invariant that is same <see cref="StopA"/>.
		/// </summary>
		public const string StopA = "M_QCI_StopA";

		/// <summary>
		/// Gets a invariant that is same <see cref="WaitAN"/>.
		/// </summary>
		public const string WaitAN = "M_QCI_WaitAN";

		/// <summary>
		/// Gets a invariant that is same <see cref="PlayAInSentence"/>.
		/// </summary>
		public const string PlayAInSentence = "M_STC_PlayVIO";

		#endregion

		#region Spi Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiPlay"/>.
		/// </summary>
		public const string SpiPlay = "M_QCI_SPIPlay";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiPlayS"/>.
		/// </summary>
		public const string SpiPlayS = "M_QCI_SPIPlayS";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiPause"/>.
		/// </summary>
		public const string SpiPause = "M_QCI_SPIPause";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiResume"/>.
		/// </summary>
		public const string SpiResume = "M_QCI_SpiResume";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiStop"/>.
		/// </summary>
		public const string SpiStop = "M_QCI_SPIStop";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiWaitN"/>.
		/// </summary>
		public const string SpiWaitN = "M_QCI_SpiWaitN";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiGetIndex"/>.
		/// </summary>
		public const string SpiGetIndex = "M_QCI_ReadSpiIdx";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiTx"/>.
		/// </summary>
		public const string SpiTx = "M_QCI_SpiTx";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiRx"/>.
		/// </summary>
		public const string SpiRx = "M_QCI_SpiRx";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiGetAddr"/>.
		/// </summary>
		public const string SpiGetAddr = "M_QCI_SpiGetAddr";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiCsOn"/>.
		/// </summary>
		public const string SpiCsOn = "M_QCI_SpiCSLOW";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiCsOff"/>.
		/// </summary>
		public const string SpiCsOff = "M_QCI_SpiCSHigh";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiDp"/>.
		/// </summary>
		public const string SpiDp = "M_QCI_SpiDp";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiRdp"/>.
		/// </summary>
		public const string SpiRdp = "M_QCI_SpiRdp";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiRdid"/>.
		/// </summary>
		public const string SpiRdid = "M_QCI_SpiRDID";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiRdSr"/>.
		/// </summary>
		public const string SpiRdSr = "M_QCI_SpiRDSR";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiWrSr"/>.
		/// </summary>
		public const string SpiWrSr = "M_QCI_SpiWRSR";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiWrDis"/>.
		/// </summary>
		public const string SpiWrDis = "M_QCI_SpiWRDIS";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiWrEn"/>.
		/// </summary>
		public const string SpiWrEn = "M_QCI_SpiWREN";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiCe"/>.
		/// </summary>
		public const string SpiCe = "M_QCI_SpiCE";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiSe"/>.
		/// </summary>
		public const string SpiSe = "M_QCI_SpiSE";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiBe"/>.
		/// </summary>
		public const string SpiBe = "M_QCI_SpiBE";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiRdd"/>.
		/// </summary>
		public const string SpiRdd = "M_QCI_SpiRDD";

		/// <summary>
		/// Gets a invariant that is same <see cref="SpiWrd"/>.
		/// </summary>
		public const string SpiWrd = "M_QCI_SpiWRD";

		#endregion

		#region Delay Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="DelayByData"/>.
		/// </summary>
		public const string DelayByData = "M_QCI_DelayByDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="DelayByVar"/>.
		/// </summary>
		public const string DelayByVar = "M_QCI_DelayByVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="DelayPause"/>.
		/// </summary>
		public const string PauseD = "M_QCI_PauseD";

		/// <summary>
		/// Gets a invariant that is same <see cref="DelayResume"/>.
		/// </summary>
		public const string ResumeD = "M_QCI_ResumeD";

		/// <summary>
		/// Gets a invariant that is same <see cref="DelayStop"/>.
		/// </summary>
		public const string StopD = "M_QCI_StopD";

		/// <summary>
		/// Gets a invariant that is same <see cref="DelayWaitN"/>.
		/// </summary>
		public const string WaitDN = "M_QCI_WaitDN";

		/// <summary>
		/// Gets a invariant that is same <see cref="SDelay"/>.
		/// </summary>
		public const string SDelay = "M_QCI_SDelayByDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="SDelayInSentence"/>.
		/// </summary>
		public const string DelayByDataInSentence = "M_STC_Delay";

		#endregion

		#region PWM-IO Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="PwmOut"/>.
		/// </summary>
		public const string PwmOut = "M_QCI_PWMOut";

		/// <summary>
		/// Gets a invariant that is same <see cref="PwmOutS"/>.
		/// </summary>
		public const string PwmOutS = "M_QCI_PWMOutS";

		/// <summary>
		/// Gets a invariant that is same <see cref="PwmWaitN"/>.
		/// </summary>
		public const string WaitPN = "M_QCI_WaitPN";

		/// <summary>
		/// Gets a invariant that is same <see cref="PwmStop"/>.
		/// </summary>
		public const string StopPWM = "M_QCI_StopPWM";

		/// <summary>
		/// Gets a invariant that is same <see cref="PwmPause"/>.
		/// </summary>
		public const string PausePWM = "M_QCI_PausePWM";

		/// <summary>
		/// Gets a invariant that is same <see cref="PwmResume"/>.
		/// </summary>
		public const string ResumePWM = "M_QCI_ResumePWM";

		/// <summary>
		/// Gets a invariant that is same <see cref="PwmDuty"/>.
		/// </summary>
		public const string PwmDuty = "M_QCI_PWMDuty";

		#endregion

		#region Section Repeat Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="SectionPlay"/>.
		/// </summary>
		public const string PlayS = "M_QCI_PlayS";

		/// <summary>
		/// Gets a invariant that is same <see cref="SectionPause"/>.
		/// </summary>
		public const string PauseS = "M_QCI_PauseS";

		/// <summary>
		/// Gets a invariant that is same <see cref="SectionResume"/>.
		/// </summary>
		public const string ResumeS = "M_QCI_ResumeS";

		/// <summary>
		/// Gets a invariant that is same <see cref="SectionStop"/>.
		/// </summary>
		public const string StopS = "M_QCI_StopS";

		/// <summary>
		/// Gets a invariant that is same <see cref="SectionWaitN"/>.
		/// </summary>
		public const string WaitSN = "M_QCI_WaitSN";

		/// <summary>
		/// Gets a invariant that is same <see cref="RepeatStartInSentence"/>.
		/// </summary>
		public const string RepeatStartInSentence = "M_STC_SecStart";

		/// <summary>
		/// Gets a invariant that is same <see cref="RepeatEndInSentence"/>.
		/// </summary>
		public const string RepeatEndInSentence = "M_STC_SecEnd";

		#endregion

		#region Volume Invariants

		/// <summary>
		/// Gets a invariant name of VOLX1.
		/// </summary>
		public const string VolX1 = "M_QCI_VOLX1";

		/// <summary>
		/// Gets a invariant name of VOLX2.
		/// </summary>
		public const string VolX2 = "M_QCI_VOLX2";

		#endregion

		#region IR Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="IrRxOn"/>.
		/// </summary>
		public const string IrRxOn = "M_QCI_RxOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="IrRxOff"/>.
		/// </summary>
		public const string IrRxOff = "M_QCI_RxOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="IrTxEqualData"/>.
		/// </summary>
		public const string IrTxEquData = "M_QCI_TxByDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="IrTxEqualVar"/>.
		/// </summary>
		public const string IrTxEquVar = "M_QCI_TxByVar";

		/// <summary>
		/// Gets a invariant that is same <see cref="IrRx"/>.
		/// </summary>
		public const string ReadIrRx = "M_QCI_ReadRx";

		/// <summary>
		/// Gets a invariant that is same <see cref="RfcOn"/>.
		/// </summary>
		public const string RfcOn = "M_QCI_RFCOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="RfcOff"/>.
		/// </summary>
		public const string RfcOff = "M_QCI_RFCOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="RfcLevel"/>.
		/// </summary>
		public const string RfcLevel = "M_QCI_RFCLevel";

		/// <summary>
		/// Gets a invariant that is same <see cref="ScRxOn"/>.
		/// </summary>
		public const string ScRxOn = "M_QCI_ScRxOn";

		/// <summary>
		/// Gets a invariant that is same <see cref="ScRxOff"/>.
		/// </summary>
		public const string ScRxOff = "M_QCI_ScRxOff";

		/// <summary>
		/// Gets a invariant that is same <see cref="ReadScRx"/>.
		/// </summary>
		public const string ReadScRx = "M_QCI_ReadScRx";

		#endregion

		#region Timer Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="TimerOn"/>.
		/// </summary>
		public const string TimerOn = "M_QCI_TmrEn";

		/// <summary>
		/// Gets a invariant that is same <see cref="TimerOff"/>.
		/// </summary>
		public const string TimerOff = "M_QCI_TmrDis";

		/// <summary>
		/// Gets a invariant that is same <see cref="TimerRead"/>.
		/// </summary>
		public const string TimerRead = "M_QCI_TmrRead";

		#endregion

		#region Comparator Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="ComparatorOn"/>.
		/// </summary>
		public const string ComparatorOn = "M_QCI_CmpEn";

		/// <summary>
		/// Gets a invariant that is same <see cref="ComparatorOff"/>.
		/// </summary>
		public const string ComparatorOff = "M_QCI_CmpDis";

		#endregion

		#region Table Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="TableByData"/>.
		/// </summary>
		public const string TableByData = "M_QCI_RdTabByDat";

		/// <summary>
		/// Gets a invariant that is same <see cref="TableByVar"/>.
		/// </summary>
		public const string TableByVar = "M_QCI_RdTabByVar";

		#endregion

		#region Usage Invariants

		/// <summary>
		/// Gets a invariant that is same <see cref="InputState"/>.
		/// </summary>
		public const string InputState = "M_QCI_InputState";

		/// <summary>
		/// Gets a invariant that is same <see cref="ActionmarkState"/>.
		/// </summary>
		public const string ActionmarkState = "M_QCI_VioMarkState";

		/// <summary>
		/// Gets a invariant that is same <see cref="MelodymarkState"/>.
		/// </summary>
		public const string MelodymarkState = "M_QCI_MidMarkState";

		/// <summary>
		/// Gets a invariant that is same <see cref="NoteOnState"/>.
		/// </summary>
		public const string NoteOnState = "M_QCI_MidNoteState";

		/// <summary>
		/// Gets a invariant that is same <see cref="PortOutput"/>.
		/// </summary>
		public const string PortOutput = "M_QCI_SetPxOut";

		#endregion

		#region Etc

		/// <summary>
		/// Gets a WDT clear invariant name.
		/// </summary>
		public const string WDTClear = "M_QCI_WDTClr";

		/// <summary>
		/// Gets a volume ramp-up invariant name.
		/// </summary>
		public const string RampUp = "M_QCI_RampUp";

		/// <summary>
		/// Gets a volume ramp-down invariant name.
		/// </summary>
		public const string RampDown = "M_QCI_RampDn";

		/// <summary>
		/// Gets a invariant name that outputs 1KHz to a pin.
		/// </summary>
		public const string Output1KHz = "M_QCI_PxbOut1K";

		/// <summary>
		/// Gets a key clear invariant name.
		/// </summary>
		public const string KeyClr = "M_QCI_KeyClr";

		/// <summary>
		/// Gets a slow mode invariant name.
		/// </summary>
		public const string Slow = "M_QCI_Slow";

		/// <summary>
		/// Gets a slow mode off invariant name.
		/// </summary>
		public const string SlowOff = "M_QCI_SlowOff";

		/// <summary>
		/// Gets a rolling code read invariant name.
		/// </summary>
		public const string ReadRollingCode = "M_QCI_ReadRollingCode";

		/// <summary>
		/// Gets a channel read invariant name.
		/// </summary>
		public const string ReadChannel = "M_QCI_ReadChannel";

		/// <summary>
		/// Gets a direct key debounce invariant name.
		/// </summary>
		public const string DirectkeyDebounce = "M_QCI_SetDKeyDb";

		/// <summary>
		/// Gets a matrix key debounce invariant name.
		/// </summary>
		public const string MatrixkeyDebounce = "M_QCI_SetMKeyDb";

		/// <summary>
		/// Gets a key on invariant name.
		/// </summary>
		public const string KeyOn = "M_QCI_KeyOn";

		/// <summary>
		/// Gets a key off invariant name.
		/// </summary>
		public const string KeyOff = "M_QCI_KeyOff";

		/// <summary>
		/// Gets a LVD read invariant name.
		/// </summary>
		public const string LVDRead = "M_QCI_LVDRead";

		/// <summary>
		/// Gets a play repeat on invariant name.
		/// </summary>
		public const string RepeatOn = "M_QCI_PlayRptOn";

		/// <summary>
		/// Gets a play repeat end invariant name.
		/// </summary>
		public const string RepeatEnd = "M_QCI_PlayRptEnd";

		/// <summary>
		/// Gets a audio on invariant name.
		/// </summary>
		public const string AudioOn = "M_QCI_AudioOn";

		/// <summary>
		/// Gets a audio off invariant name.
		/// </summary>
		public const string AudioOff = "M_QCI_AudioOff";

		/// <summary>
		/// Gets a audio mode invariant name.
		/// </summary>
		public const string AudioMode = "M_QCI_AudioMode";

		/// <summary>
		/// Gets a channel mode invariant name.
		/// </summary>
		public const string ChannelMode = "M_QCI_SetChannel";

		/// <summary>
		/// Repeat start.
		/// </summary>
		public const string SectionRepeatStart = "M_QCI_SecRptOn";

		/// <summary>
		/// Repeat end.
		/// </summary>
		public const string SectionRepeatEnd = "M_QCI_SecRptEnd";

		/// <summary>
		/// Gets a noise filter on invariant name.
		/// </summary>
		public const string NoiseFilterOn = "M_QCI_NoiseFilterOn";

		/// <summary>
		/// Gets a noise filter off invariant name.
		/// </summary>
		public const string NoiseFilterOff = "M_QCI_NoiseFilterOff";

		#endregion

		#region QCode Defines

		/// <summary>
		/// Indicates an usage flag of action mark state.
		/// </summary>
		public const string OptionActionmarkState = "D_QC_VioMarkState";
		#endregion

		#region Expressions

		/// <summary>
		/// Gets a foreground identifier.
		/// </summary>
		public static readonly INyasmExpression FG = new NyasmIdentifierExpression("fg");

		/// <summary>
		/// Gets a background 1 identifier.
		/// </summary>
		public static readonly INyasmExpression BG1 = new NyasmIdentifierExpression("bg1");

		/// <summary>
		/// Gets a background 2 identifier.
		/// </summary>
		public static readonly INyasmExpression BG2 = new NyasmIdentifierExpression("bg2");

		/// <summary>
		/// Gets an enable value.
		/// </summary>
		public static readonly INyasmExpression Enable = CodegenHelper.AsExpression(1);

		/// <summary>
		/// Gets a disable value.
		/// </summary>
		public static readonly INyasmExpression Disable = CodegenHelper.AsExpression(0);

		/// <summary>
		/// Gets a 4-bit variable value.
		/// </summary>
		public static readonly INyasmExpression Var4Bit = CodegenHelper.AsExpression(0);

		/// <summary>
		/// Gets a 8-bit variable value.
		/// </summary>
		public static readonly INyasmExpression Var8Bit = CodegenHelper.AsExpression(1);

		/// <summary>
		/// Gets a mixed variable value.
		/// </summary>
		public static readonly INyasmExpression VarMix = CodegenHelper.AsExpression(2);

		/// <summary>
		/// Gets a value for no RAM page used.
		/// </summary>
		public static readonly INyasmExpression RamPageNoUsed = CodegenHelper.AsExpression(6);

		/// <summary>
		/// Gets a value for no RAM used.
		/// </summary>
		public static readonly INyasmExpression RamNoUsed = CodegenHelper.AsExpression(0);

		/// <summary>
		/// Gets a not random value.
		/// </summary>
		public static readonly INyasmExpression NotRandom = CodegenHelper.AsExpression(0);

		/// <summary>
		/// Gets a random value.
		/// </summary>
		public static readonly INyasmExpression IsRandom = CodegenHelper.AsExpression(1);

		/// <summary>
		/// Gets a loop value.
		/// </summary>
		public static readonly INyasmExpression Loop = CodegenHelper.AsExpression(1);

		/// <summary>
		/// Gets a no loop value.
		/// </summary>
		public static readonly INyasmExpression NoLoop = CodegenHelper.AsExpression(0);

		#endregion
	}
}
