using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45
{
    internal static class FirmwareApi
    {
        #region labels
        /// <summary>
        /// L_SCRX_Path
        /// </summary>
        public const String LabelPathScRx = "L_SCRX_Path";
        /// <summary>
        /// @@BGROUND1
        /// </summary>
        public const String LabelBg1Routine = "@@BGROUND1";
        /// <summary>
        /// @@BGROUND2
        /// </summary>
        public const string LabelBg2Routine = "@@BGROUND2";
        #endregion

        #region return addrs
        /// <summary>
        /// @@main
        /// </summary>
        public const String AddrMainReturn = "@@main";
        /// <summary>
        /// @@PATH_MAIN_RET
        /// </summary>
        public const String AddrPathMainReturn = "@@PATH_MAIN_RET";
        /// <summary>
        /// @@PATH_INTERRUPT_RET
        /// </summary>
        public const String AddrPathInterruptReturn = "@@PATH_INTERRUPT_RET";
        /// <summary>
        /// @@PATH_2MS_RET
        /// </summary>
        public const String AddrPath2MsReturn = "@@PATH_2MS_RET";
        /// <summary>
        /// @@PATH_1MS_RET
        /// </summary>
        public const String AddrPath1MsReturn = "@@PATH_1MS_RET";
        /// <summary>
        /// @@PATH_256US_RET
        /// </summary>
        public const String AddrPath256UsReturn = "@@PATH_256US_RET";
        /// <summary>
        /// @@PATH_512US_RET
        /// </summary>
        public const String AddrPath512UsReturn = "@@PATH_512US_RET";
        /// <summary>
        /// @@PATH_SLEEP_RET
        /// </summary>
        public const String AddrPathSleepReturn = "@@PATH_SLEEP_RET";
        /// <summary>
        /// L_QCP_LVD_RET
        /// </summary>
        public const String AddrPathLvdReturn = "L_QCP_LVD_RET";
        /// <summary>
        /// @@WAVEMARK
        /// </summary>
        public const String AddrWavemarkHandler = "@@WAVEMARK";
        /// <summary>
        /// @@WAVEMARK_RET
        /// </summary>
        public const String AddrWavemarkReturn = "@@WAVEMARK_RET";
        /// <summary>
        /// L_SCRX_Path_Ret
        /// </summary>
        public const String AddrPathScRxReturn = "L_SCRX_Path_Ret";
        /// <summary>
        /// @@BGROUND1_RET
        /// </summary>
        public const String AddrBg1RoutineReturn = "@@BGROUND1_RET";
        /// <summary>
        /// @@BGROUND2_RET
        /// </summary>
        public const string AddrBg2RoutineReturn = "@@BGROUND2_RET";
        /// <summary>
        /// @@RET4
        /// </summary>
        public const String AddrCall4Return = "@@RET4";
        /// <summary>
        /// @@RET5
        /// </summary>
        public const String AddrCall5Return = "@@RET5";
        #endregion

        #region options
        /// <summary>
        /// D_PD3_En
        /// </summary>
        public const String OptionPD3 = "D_PD3_En";
        /// <summary>
        /// MID_RapidOff
        /// </summary>
        public const String OptionRapidOff = "MID_RapidOff";
        /// <summary>
        /// D_MID_RapidTime
        /// </summary>
        public const String OptionRapidOffTime = "D_MID_RapidTime";
        /// <summary>
        /// D_MID_RapidLvel
        /// </summary>
        public const String OptionRapidOffLevel = "D_MID_RapidLvel";
        /// <summary>
        /// LVD
        /// </summary>
        public const string OptionLVD = "LVD";
        /// <summary>
        /// LVD_POD
        /// </summary>
        public const string OptionLVDPOD = "LVD_POD";
        /// <summary>
        /// LVD_LV0
        /// </summary>
        public const string OptionLVD_2V0 = "LVD_LV0";
        /// <summary>
        /// LVD_LV1
        /// </summary>
        public const string OptionLVD_2V2 = "LVD_LV1";
        /// <summary>
        /// LVD_LV2
        /// </summary>
        public const string OptionLVD_2V4 = "LVD_LV2";
        /// <summary>
        /// LVD_LV3
        /// </summary>
        public const string OptionLVD_2V8 = "LVD_LV3";
        /// <summary>
        /// LVD_LV4
        /// </summary>
        public const string OptionLVD_3V0 = "LVD_LV4";
        /// <summary>
        /// LVD_LV5
        /// </summary>
        public const string OptionLVD_3V3 = "LVD_LV5";
        /// <summary>
        /// LVD_LV6
        /// </summary>
        public const string OptionLVD_3V6 = "LVD_LV6";
        /// <summary>
        /// LVD_LV7
        /// </summary>
        public const string OptionLVD_Max = "LVD_LV7";
        /// <summary>
        /// D_LVD_DbTime
        /// </summary>
        public const String OptionLVDDbTime = "D_LVD_DbTime";
        #endregion

        #region condition routines
        /// <summary>
        /// Ri_E_Data_Label
        /// </summary>
        public const String ConditionRegEquData = "Ri_E_Data_Label";
        /// <summary>
        /// Ri_E_Rj_Label
        /// </summary>
        public const String ConditionRegEquReg = "Ri_E_Rj_Label";
        /// <summary>
        /// Ri@n_1_Label
        /// </summary>
        public const String ConditionRegBitEqu1 = "Ri@n_1_Label";
        /// <summary>
        /// Ri@n_0_Label
        /// </summary>
        public const String ConditionRegBitEqu0 = "Ri@n_0_Label";
        /// <summary>
        /// Xi_E_Data_Label
        /// </summary>
        public const String ConditionReg8EquData = "Xi_E_Data_Label";
        /// <summary>
        /// Xi_E_Xj_Label
        /// </summary>
        public const String ConditionReg8EquReg8 = "Xi_E_Xj_Label";
        /// <summary>
        /// Xi@n_1_Label
        /// </summary>
        public const String ConditionReg8BitEqu1 = "Xi@n_1_Label";
        /// <summary>
        /// Xi@n_0_Label
        /// </summary>
        public const String ConditionReg8BitEqu0 = "Xi@n_0_Label";
        /// <summary>
        /// Ri_NE_Data_Label
        /// </summary>
        public const String ConditionRegNotEquData = "Ri_NE_Data_Label";
        /// <summary>
        /// Ri_NE_Rj_Label
        /// </summary>
        public const String ConditionRegNotEquReg = "Ri_NE_Rj_Label";
        /// <summary>
        /// Xi_NE_Data_Label
        /// </summary>
        public const String ConditionReg8NotEquData = "Xi_NE_Data_Label";
        /// <summary>
        /// Xi_NE_Xj_Label
        /// </summary>
        public const String ConditionReg8NotEquReg8 = "Xi_NE_Xj_Label";
        /// <summary>
        /// Ri_G_Data_Label
        /// </summary>
        public const String ConditionRegGreaterData = "Ri_G_Data_Label";
        /// <summary>
        /// Ri_G_Rj_Label
        /// </summary>
        public const String ConditionRegGreaterReg = "Ri_G_Rj_Label";
        /// <summary>
        /// Xi_G_Xj_Label
        /// </summary>
        public const String ConditionReg8GreaterReg8 = "Xi_G_Xj_Label";
        /// <summary>
        /// Ri_GE_Data_Label
        /// </summary>
        public const String ConditionRegGreaterEquData = "Ri_GE_Data_Label";
        /// <summary>
        /// Ri_GE_Rj_Label
        /// </summary>
        public const String ConditionRegGreaterEquReg = "Ri_GE_Rj_Label";
        /// <summary>
        /// Xi_GE_Data_Label
        /// </summary>
        public const String ConditionReg8GreaterEquData = "Xi_GE_Data_Label";
        /// <summary>
        /// Xi_GE_Xj_Label
        /// </summary>
        public const String ConditionReg8GreaterEquReg8 = "Xi_GE_Xj_Label";
        /// <summary>
        /// Ri_S_Data_Label
        /// </summary>
        public const String ConditionRegLessData = "Ri_S_Data_Label";
        /// <summary>
        /// Ri_S_Rj_Label
        /// </summary>
        public const String ConditionRegLessReg = "Ri_S_Rj_Label";
        /// <summary>
        /// Xi_S_Data_Label
        /// </summary>
        public const String ConditionReg8LessData = "Xi_S_Data_Label";
        /// <summary>
        /// Xi_S_Xj_Label
        /// </summary>
        public const String ConditionReg8LessReg8 = "Xi_S_Xj_Label";
        /// <summary>
        /// Ri_SE_Data_Label
        /// </summary>
        public const String ConditionRegLessEquData = "Ri_SE_Data_Label";
        /// <summary>
        /// Ri_SE_Rj_Label
        /// </summary>
        public const String ConditionRegLessEquReg = "Ri_SE_Rj_Label";
        /// <summary>
        /// Xi_SE_Data_Label
        /// </summary>
        public const String ConditionReg8LessEquData = "Xi_SE_Data_Label";
        /// <summary>
        /// Xi_SE_Xj_Label
        /// </summary>
        public const String ConditionReg8LessEquReg8 = "Xi_SE_Xj_Label";
        /// <summary>
        /// Px_E_DATA_LABEL
        /// </summary>
        public const String ConditionPortEquData = "Px_E_DATA_LABEL";
        /// <summary>
        /// Px_NE_DATA_Label
        /// </summary>
        public const String ConditionPortNeqData = "Px_NE_DATA_Label";
        /// <summary>
        /// Px@n_1_Label
        /// </summary>
        public const String ConditionPinEqu1 = "Px@n_1_Label";
        /// <summary>
        /// Px@n_0_Label
        /// </summary>
        public const String ConditionPinEqu0 = "Px@n_0_Label";
        /// <summary>
        /// Random_E_Data_LABEL
        /// </summary>
        public const String ConditionRandomEquData = "Random_E_Data_LABEL";
        /// <summary>
        /// RandomH_E_Data_Label
        /// </summary>
        public const String ConditionRandomHEquData = "RandomH_E_Data_Label";
        /// <summary>
        /// RandomL_E_Data_Label
        /// </summary>
        public const String ConditionRandomLEquData = "RandomL_E_Data_Label";
        /// <summary>
        /// Random_NE_Data_Label
        /// </summary>
        public const String ConditionRandomNotEquData = "Random_NE_Data_Label";
        /// <summary>
        /// RandomH_NE_DATA_Label
        /// </summary>
        public const String ConditionRandomHNotEquData = "RandomH_NE_DATA_Label";
        /// <summary>
        /// RandomL_NE_Data_Label
        /// </summary>
        public const String ConditionRandomLNotEquData = "RandomL_NE_Data_Label";
        /// <summary>
        /// Vol_E_Label
        /// </summary>
        public const String ConditionVolEquData = "Vol_E_Label";
        /// <summary>
        /// Vol_NE_Label
        /// </summary>
        public const String ConditionVolNotEquData = "Vol_NE_Label";
        /// <summary>
        /// Voice_E_Label
        /// </summary>
        public const String ConditionVoice = "Voice_E_Label";
        /// <summary>
        /// PauseV_E_Label
        /// </summary>
        public const String ConditionPauseV = "PauseV_E_Label";
        /// <summary>
        /// Melody_E_Label
        /// </summary>
        public const String ConditionMelody = "Melody_E_Label";
        /// <summary>
        /// PauseM_E_Label
        /// </summary>
        public const String ConditionPauseM = "PauseM_E_Label";
        /// <summary>
        /// PauseT_E_Label
        /// </summary>
        public const String ConditionPauseT = "PauseT_E_Label";
        /// <summary>
        /// Action_E_CH_LABEL
        /// </summary>
        public const String ConditionActionCh = "Action_E_CH_LABEL";
        /// <summary>
        /// M_QCI_JmpPwmPlay
        /// </summary>
        public const String ConditionPwmIo = "M_QCI_JmpPwmPlay";
        /// <summary>
        /// M_QCI_JmpPwmPause
        /// </summary>
        public const String ConditionPausePWM = "M_QCI_JmpPwmPause";
        /// <summary>
        /// Delay_E_Label
        /// </summary>
        public const String ConditionDelay = "Delay_E_Label";
        /// <summary>
        /// Rx_E_Data_Label
        /// </summary>
        public const String ConditionIrRxEquDataNY5AA = "Rx_E_Data_Label";
        /// <summary>
        /// Rx_NE_Data_Label
        /// </summary>
        public const String ConditionIrRxNeqDataNY5AA = "Rx_NE_Data_Label";
        /// <summary>
        /// M_QCI_JmpRxEquDat
        /// </summary>
        public const String ConditionIrRxEquData = "M_QCI_JmpRxEquDat";
        /// <summary>
        /// M_QCI_JmpRxNeqDat
        /// </summary>
        public const String ConditionIrRxNeqData = "M_QCI_JmpRxNeqDat";
        /// <summary>
        /// M_JmpSCRXEquDat
        /// </summary>
        public const String ConditionScRxEquData = "M_JmpSCRXEquDat";
        /// <summary>
        /// M_JmpSCRXNeqDat
        /// </summary>
        public const String ConditionScRxNeqData = "M_JmpSCRXNeqDat";
        /// <summary>
        /// Tone_E_Label
        /// </summary>
        public const String ConditionTone = "Tone_E_Label";
        /// <summary>
        /// MixCtrl_E_LABEL
        /// </summary>
        public const String ConditionMixCtrlEqValue = "MixCtrl_E_LABEL";
        /// <summary>
        /// MixCtrl_NE_LABEL
        /// </summary>
        public const String ConditionMixCtrlNeqValue = "MixCtrl_NE_LABEL";
        /// <summary>
        /// Checksum_E_Label
        /// </summary>
        public const String ConditionChecksum = "Checksum_E_Label";
        #endregion

        #region others
        /// <summary>
        /// M_SWITCH_MASK
        /// </summary>
        public const String SwitchPortMask = "M_SWITCH_MASK";
        #endregion

        #region alu
        /// <summary>
        /// Ri_Data
        /// </summary>
        public const String RegEquData = "Ri_Data";
        /// <summary>
        /// Ri_Rj
        /// </summary>
        public const String RegEquReg = "Ri_Rj";
        /// <summary>
        /// Ri_Px
        /// </summary>
        public const String RegEquPort = "Ri_Px";
        /// <summary>
        /// Ri@n_0
        /// </summary>
        public const String RegBitEqu0 = "Ri@n_0";
        /// <summary>
        /// Ri@n_1
        /// </summary>
        public const String RegBitEqu1 = "Ri@n_1";
        /// <summary>
        /// Ri@n_Rj@n
        /// </summary>
        public const String RegBitEquRegBit = "Ri@n_Rj@n";
        /// <summary>
        /// Ri@n_Xj@n
        /// </summary>
        public const String RegBitEquReg8Bit = "Ri@n_Xj@n";
        /// <summary>
        /// Ri@n_Px@n
        /// </summary>
        public const String RegBitEquPin = "Ri@n_Px@n";
        /// <summary>
        /// Xi_Data
        /// </summary>
        public const String Reg8EquData = "Xi_Data";
        /// <summary>
        /// Xi_Xj
        /// </summary>
        public const String Reg8EquReg8 = "Xi_Xj";
        /// <summary>
        /// Xi@n_0
        /// </summary>
        public const String Reg8BitEqu0 = "Xi@n_0";
        /// <summary>
        /// Xi@n_1
        /// </summary>
        public const String Reg8BitEqu1 = "Xi@n_1";
        /// <summary>
        /// Xi@n_Rj@n
        /// </summary>
        public const String Reg8BitEquRegBit = "Xi@n_Rj@n";
        /// <summary>
        /// Xi@n_Xj@n
        /// </summary>
        public const String Reg8BitEquReg8Bit = "Xi@n_Xj@n";
        /// <summary>
        /// Xi@n_Px@n
        /// </summary>
        public const String Reg8BitEquPin = "Xi@n_Px@n";
        /// <summary>
        /// XiH_Px
        /// </summary>
        public const String Reg8HEquPort = "XiH_Px";
        /// <summary>
        /// XiL_Px
        /// </summary>
        public const String Reg8LEquPort = "XiL_Px";
        /// <summary>
        /// Px_Data
        /// </summary>
        public const String PortEquData = "Px_Data";
        /// <summary>
        /// Px_Ri
        /// </summary>
        public const String PortEquReg = "Px_Ri";
        /// <summary>
        /// Px_XiH
        /// </summary>
        public const String PortEquReg8H = "Px_XiH";
        /// <summary>
        /// Px_XiL
        /// </summary>
        public const String PortEquReg8L = "Px_XiL";
        /// <summary>
        /// Px_Py
        /// </summary>
        public const String PortEquPort = "Px_Py";
        /// <summary>
        /// Px@n_0
        /// </summary>
        public const String PinEqu0 = "Px@n_0";
        /// <summary>
        /// Px@n_1
        /// </summary>
        public const String PinEqu1 = "Px@n_1";
        /// <summary>
        /// Px@n_Ri@n
        /// </summary>
        public const String PinEquRegBit = "Px@n_Ri@n";
        /// <summary>
        /// Px@n_Xi@n
        /// </summary>
        public const String PinEquReg8Bit = "Px@n_Xi@n";
        /// <summary>
        /// Px@n_Py@n
        /// </summary>
        public const String PinEquPin = "Px@n_Py@n";
        /// <summary>
        /// Ri_Inc
        /// </summary>
        public const String RegInc = "Ri_Inc";
        /// <summary>
        /// Xi_Inc
        /// </summary>
        public const String Reg8Inc = "Xi_Inc";
        /// <summary>
        /// Ri_Dec
        /// </summary>
        public const String RegDec = "Ri_Dec";
        /// <summary>
        /// Xi_Dec
        /// </summary>
        public const String Reg8Dec = "Xi_Dec";
        /// <summary>
        /// Ri_Rj_Plus_Data
        /// </summary>
        public const String RegEquRegAddData = "Ri_Rj_Plus_Data";
        /// <summary>
        /// Ri_Rj_Plus_Rk
        /// </summary>
        public const String RegEquRegAddReg = "Ri_Rj_Plus_Rk";
        /// <summary>
        /// Ri_Px_PLUS_data
        /// </summary>
        public const String RegEquPortAddData = "Ri_Px_PLUS_data";
        /// <summary>
        /// Ri_Px_Plus_Rj
        /// </summary>
        public const String RegEquPortAddReg = "Ri_Px_Plus_Rj";
        /// <summary>
        /// Xi_Xj_PLUS_Data
        /// </summary>
        public const String Reg8EquReg8AddData = "Xi_Xj_PLUS_Data";
        /// <summary>
        /// Xi_Xj_PLUS_Xk
        /// </summary>
        public const String Reg8EquReg8AddReg8 = "Xi_Xj_PLUS_Xk";
        /// <summary>
        /// Px_Py_Plus_Data
        /// </summary>
        public const String PortEquPortAddData = "Px_Py_Plus_Data";
        /// <summary>
        /// Px_Py_Plus_Ri
        /// </summary>
        public const String PortEquPortAddReg = "Px_Py_Plus_Ri";
        /// <summary>
        /// Ri_Data_SUB_Rj
        /// </summary>
        public const String RegEquDataSubReg = "Ri_Data_SUB_Rj";
        /// <summary>
        /// Ri_Rj_SUB_Data
        /// </summary>
        public const String RegEquRegSubData = "Ri_Rj_SUB_Data";
        /// <summary>
        /// Ri_Rj_SUB_Rk
        /// </summary>
        public const String RegEquRegSubReg = "Ri_Rj_SUB_Rk";
        /// <summary>
        /// Ri_Px_SUB_Data
        /// </summary>
        public const String RegEquPortSubData = "Ri_Px_SUB_Data";
        /// <summary>
        /// Ri_Px_SUB_Rj
        /// </summary>
        public const String RegEquPortSubReg = "Ri_Px_SUB_Rj";
        /// <summary>
        /// Xi_Xj_SUB_Data
        /// </summary>
        public const String Reg8EquReg8SubData = "Xi_Xj_SUB_Data";
        /// <summary>
        /// Xi_Xj_SUB_Xk
        /// </summary>
        public const String Reg8EquReg8SubReg8 = "Xi_Xj_SUB_Xk";
        /// <summary>
        /// Xi_Data_SUB_Xj
        /// </summary>
        public const String Reg8EquDataSubReg8 = "Xi_Data_SUB_Xj";
        /// <summary>
        /// Px_Py_SUB_Data
        /// </summary>
        public const String PortEquPortSubData = "Px_Py_SUB_Data";
        /// <summary>
        /// Px_Py_SUB_Ri
        /// </summary>
        public const String PortEquPortSubReg = "Px_Py_SUB_Ri";
        /// <summary>
        /// Ri_Rj_Rk_Multiple_Data
        /// </summary>
        public const String RegRegEquRegMultiplyData = "Ri_Rj_Rk_Multiple_Data";
        /// <summary>
        /// Ri_Rj_Rk_Multiple_Rl
        /// </summary>
        public const String RegRegEquRegMultiplyReg = "Ri_Rj_Rk_Multiple_Rl";
        /// <summary>
        /// Xi_Xj_Xk_Multiple_Data
        /// </summary>
        public const String Reg8Reg8EquReg8MultiplyData = "Xi_Xj_Xk_Multiple_Data";
        /// <summary>
        /// Xi_Xj_Xk_Multiple_Xl
        /// </summary>
        public const String Reg8Reg8EquReg8MultiplyReg8 = "Xi_Xj_Xk_Multiple_Xl";
        /// <summary>
        /// Ri_Rj_Rk_DIVISION_DATA
        /// </summary>
        public const String RegRegEquRegDivData = "Ri_Rj_Rk_DIVISION_DATA";
        /// <summary>
        /// Ri_Rj_Rk_DIVISION_Rl
        /// </summary>
        public const String RegRegEquRegDivReg = "Ri_Rj_Rk_DIVISION_Rl";
        /// <summary>
        /// Ri_Rj_DATA_DIVISION_Rk
        /// </summary>
        public const String RegRegEquDataDivReg = "Ri_Rj_DATA_DIVISION_Rk";
        /// <summary>
        /// Xi_Xj_Xk_DIVISION_DATA
        /// </summary>
        public const String Reg8Reg8EquReg8DivData = "Xi_Xj_Xk_DIVISION_DATA";
        /// <summary>
        /// Xi_Xj_Xk_DIVISION_Xl
        /// </summary>
        public const String Reg8Reg8EquReg8DivReg8 = "Xi_Xj_Xk_DIVISION_Xl";
        /// <summary>
        /// Xi_Xj_DATA_DIVISION_Xk
        /// </summary>
        public const String Reg8Reg8EquDataDivReg8 = "Xi_Xj_DATA_DIVISION_Xk";
        /// <summary>
        /// NOT_Ri
        /// </summary>
        public const String NotReg = "NOT_Ri";
        /// <summary>
        /// NOT_Ri@n
        /// </summary>
        public const String NotRegBit = "NOT_Ri@n";
        /// <summary>
        /// NOT_Xi
        /// </summary>
        public const String NotReg8 = "NOT_Xi";
        /// <summary>
        /// NOT_Xi@n
        /// </summary>
        public const String NotReg8Bit = "NOT_Xi@n";
        /// <summary>
        /// NOT_Px
        /// </summary>
        public const String NotPort = "NOT_Px";
        /// <summary>
        /// NOT_Px@n
        /// </summary>
        public const String NotPin = "NOT_Px@n";
        /// <summary>
        /// Ri_Rj_AND_Data
        /// </summary>
        public const String RegEquRegAndData = "Ri_Rj_AND_Data";
        /// <summary>
        /// Ri_Rj_AND_Rk
        /// </summary>
        public const String RegEquRegAndReg = "Ri_Rj_AND_Rk";
        /// <summary>
        /// Ri_Px_AND_Data
        /// </summary>
        public const String RegEquPortAndData = "Ri_Px_AND_Data";
        /// <summary>
        /// Ri_Px_AND_Rj
        /// </summary>
        public const String RegEquPortAndReg = "Ri_Px_AND_Rj";
        /// <summary>
        /// Xi_Xj_AND_Data
        /// </summary>
        public const String Reg8EquReg8AndData = "Xi_Xj_AND_Data";
        /// <summary>
        /// Xi_Xj_AND_Xk
        /// </summary>
        public const String Reg8EquReg8AndReg8 = "Xi_Xj_AND_Xk";
        /// <summary>
        /// Px_Py_AND_Data
        /// </summary>
        public const String PortEquPortAndData = "Px_Py_AND_Data";
        /// <summary>
        /// Px_Py_AND_Ri
        /// </summary>
        public const String PortEquPortAndReg = "Px_Py_AND_Ri";
        /// <summary>
        /// Ri_Rj_OR_Data
        /// </summary>
        public const String RegEquRegOrData = "Ri_Rj_OR_Data";
        /// <summary>
        /// Ri_Rj_OR_Rk
        /// </summary>
        public const String RegEquRegOrReg = "Ri_Rj_OR_Rk";
        /// <summary>
        /// Ri_Px_OR_Data
        /// </summary>
        public const String RegEquPortOrData = "Ri_Px_OR_Data";
        /// <summary>
        /// Ri_Px_OR_Rj
        /// </summary>
        public const String RegEquPortOrReg = "Ri_Px_OR_Rj";
        /// <summary>
        /// Xi_Xj_OR_Data
        /// </summary>
        public const String Reg8EquReg8OrData = "Xi_Xj_OR_Data";
        /// <summary>
        /// Xi_Xj_OR_Xk
        /// </summary>
        public const String Reg8EquReg8OrReg8 = "Xi_Xj_OR_Xk";
        /// <summary>
        /// Px_Py_OR_Data
        /// </summary>
        public const String PortEquPortOrData = "Px_Py_OR_Data";
        /// <summary>
        /// Px_Py_OR_Ri
        /// </summary>
        public const String PortEquPortOrReg = "Px_Py_OR_Ri";
        /// <summary>
        /// Ri_Rj_XOR_Data
        /// </summary>
        public const String RegEquRegXorData = "Ri_Rj_XOR_Data";
        /// <summary>
        /// Ri_Rj_XOR_Rk
        /// </summary>
        public const String RegEquRegXorReg = "Ri_Rj_XOR_Rk";
        /// <summary>
        /// Ri_Px_XOR_Data
        /// </summary>
        public const String RegEquPortXorData = "Ri_Px_XOR_Data";
        /// <summary>
        /// Ri_Px_XOR_Rj
        /// </summary>
        public const String RegEquPortXorReg = "Ri_Px_XOR_Rj";
        /// <summary>
        /// Xi_Xj_XOR_Data
        /// </summary>
        public const String Reg8EquReg8XorData = "Xi_Xj_XOR_Data";
        /// <summary>
        /// Xi_Xj_XOR_Xk
        /// </summary>
        public const String Reg8EquReg8XorReg8 = "Xi_Xj_XOR_Xk";
        /// <summary>
        /// Px_Py_XOR_Data
        /// </summary>
        public const String PortEquPortXorData = "Px_Py_XOR_Data";
        /// <summary>
        /// Px_Py_XOR_Ri
        /// </summary>
        public const String PortEquPortXorReg = "Px_Py_XOR_Ri";
        /// <summary>
        /// Ri_Rj_LShift_Data
        /// </summary>
        public const String RegEquRegLShiftData = "Ri_Rj_LShift_Data";
        /// <summary>
        /// Ri_Rj_LShift_Rk
        /// </summary>
        public const String RegEquRegLShiftReg = "Ri_Rj_LShift_Rk";
        /// <summary>
        /// Xi_Xj_LShift_Data
        /// </summary>
        public const String Reg8EquReg8LShiftData = "Xi_Xj_LShift_Data";
        /// <summary>
        /// Xi_Xj_LShift_Rk
        /// </summary>
        public const String Reg8EquReg8LShiftReg = "Xi_Xj_LShift_Rk";
        /// <summary>
        /// Ri_Rj_RShift_Data
        /// </summary>
        public const String RegEquRegRShiftData = "Ri_Rj_RShift_Data";
        /// <summary>
        /// Ri_Rj_RShift_Rk
        /// </summary>
        public const String RegEquRegRShiftReg = "Ri_Rj_RShift_Rk";
        /// <summary>
        /// Xi_Xj_RShift_Data
        /// </summary>
        public const String Reg8EquReg8RShiftData = "Xi_Xj_RShift_Data";
        /// <summary>
        /// Xi_Xj_RShift_Rk
        /// </summary>
        public const String Reg8EquReg8RShiftReg = "Xi_Xj_RShift_Rk";
        #endregion

        #region shadow reg
        /// <summary>
        /// PxM_Data
        /// </summary>
        public const String PxMEquData = "PxM_Data";
        /// <summary>
        /// PxM_Ri
        /// </summary>
        public const String PxMEquReg = "PxM_Ri";
        /// <summary>
        /// Ri_PxM
        /// </summary>
        public const String RegEquPxM = "Ri_PxM";
        /// <summary>
        /// PxM@n_0
        /// </summary>
        public const String PxMBitEqu0 = "PxM@n_0";
        /// <summary>
        /// PxM@n_1
        /// </summary>
        public const String PxMBitEqu1 = "PxM@n_1";
        #endregion

        #region vol
        /// <summary>
        /// Vol_Data
        /// </summary>
        public const String VolEquData = "Vol_Data";
        /// <summary>
        /// Vol_Ri
        /// </summary>
        public const String VolEquReg = "Vol_Ri";
        /// <summary>
        /// Ri_Vol
        /// </summary>
        public const String RegEquVol = "Ri_Vol";
        /// <summary>
        /// Px_Vol
        /// </summary>
        public const String PortEquVol = "Px_Vol";
        /// <summary>
        /// Vol_Inc
        /// </summary>
        public const String VolInc = "Vol_Inc";
        /// <summary>
        /// Vol_Dec
        /// </summary>
        public const String VolDec = "Vol_Dec";
        #endregion

        #region random
        /// <summary>
        /// Ri_RandomL
        /// </summary>
        public const String RegEquRandomL = "Ri_RandomL";
        /// <summary>
        /// Ri_RandomH
        /// </summary>
        public const String RegEquRandomH = "Ri_RandomH";
        /// <summary>
        /// Xi_Random
        /// </summary>
        public const String Reg8EquRandom = "Xi_Random";
        #endregion

        #region pair
        /// <summary>
        /// Xi_Px_Py
        /// </summary>
        public const String Reg8EquPortPair = "Xi_Px_Py";
        /// <summary>
        /// Px_Py_Xi
        /// </summary>
        public const String PortPairEquReg8 = "Px_Py_Xi";
        #endregion

        #region command
        /// <summary>
        /// BG
        /// </summary>
        public const String BG = "BG";
        /// <summary>
        /// Pause
        /// </summary>
        public const String Pause = "Pause";
        /// <summary>
        /// Resume
        /// </summary>
        public const String Resume = "Resume";
        /// <summary>
        /// Stop_All
        /// </summary>
        public const String Stop = "Stop_All";
        /// <summary>
        /// StopFG
        /// </summary>
        public const string StopFG = "StopFG";
        /// <summary>
        /// StopBG
        /// </summary>
        public const string StopBG = "StopBg";
        /// <summary>
        /// StopBG2
        /// </summary>
        public const string StopBG2 = "StopBg2";
        /// <summary>
        /// StopBG1
        /// </summary>
        public const string StopBG1 = "StopBg1";
        /// <summary>
        /// M_QCI_End
        /// </summary>
        public const String END = "M_QCI_End";
        /// <summary>
        /// Break_FG
        /// </summary>
        public const String BreakFG = "Break_FG";
        /// <summary>
        /// Input_State
        /// </summary>
        public const String InputState = "Input_State";
        /// <summary>
        /// OUTPUT_STATE
        /// </summary>
        public const String OutputState = "OUTPUT_STATE";
        /// <summary>
        /// FD_STATE
        /// </summary>
        public const String OutputStateFD = "FD_STATE";
        /// <summary>
        /// QIO_STATE
        /// </summary>
        public const String OutputStateQIO = "QIO_STATE";
        /// <summary>
        /// AIO_STATE
        /// </summary>
        public const String OutputStateVIO = "AIO_STATE";
        /// <summary>
        /// NoteOn_State
        /// </summary>
        public const String NoteOnState = "NoteOn_State";
        /// <summary>
        /// Action_Mark_State
        /// </summary>
        public const String ActionmarkState = "Action_Mark_State";
        /// <summary>
        /// WaveMark_State
        /// </summary>
        public const String WavemarkState = "WaveMark_State";
        /// <summary>
        /// MelodyMark_State
        /// </summary>
        public const String MelodymarkState = "MelodyMark_State";
        #endregion

        #region speech
        /// <summary>
        /// FG_PlayV
        /// </summary>
        public const String PlayV_FG = "FG_PlayV";
        /// <summary>
        /// BG1_PlayV
        /// </summary>
        public const String PlayV_BG1 = "BG1_PlayV";
        /// <summary>
        /// BG2_PlayV
        /// </summary>
        public const String PlayV_BG2 = "BG2_PlayV";
        /// <summary>
        /// FG_PlayVS
        /// </summary>
        public const String PlayVS_FG = "FG_PlayVS";
        /// <summary>
        /// BG1_PlayVS
        /// </summary>
        public const String PlayVS_BG1 = "BG1_PlayVS";
        /// <summary>
        /// BG2_PlayVS
        /// </summary>
        public const String PlayVS_BG2 = "BG2_PlayVS";
        /// <summary>
        /// FG_PlayV_R1
        /// </summary>
        public const String PlayV_R1_FG = "FG_PlayV_R1";
        /// <summary>
        /// BG1_PlayV_R1
        /// </summary>
        public const String PlayV_R1_BG1 = "BG1_PlayV_R1";
        /// <summary>
        /// BG2_PlayV_R1
        /// </summary>
        public const String PlayV_R1_BG2 = "BG2_PlayV_R1";
        /// <summary>
        /// FG_PlayVS_R1
        /// </summary>
        public const String PlayVS_R1_FG = "FG_PlayVS_R1";
        /// <summary>
        /// BG1_PlayVS_R1
        /// </summary>
        public const String PlayVS_R1_BG1 = "BG1_PlayVS_R1";
        /// <summary>
        /// BG2_PlayVS_R1
        /// </summary>
        public const String PlayVS_R1_BG2 = "BG2_PlayVS_R1";
        /// <summary>
        /// FG_PlayV_R2
        /// </summary>
        public const String PlayV_R2_FG = "FG_PlayV_R2";
        /// <summary>
        /// BG1_PlayV_R2
        /// </summary>
        public const String PlayV_R2_BG1 = "BG1_PlayV_R2";
        /// <summary>
        /// BG2_PlayV_R2
        /// </summary>
        public const String PlayV_R2_BG2 = "BG2_PlayV_R2";
        /// <summary>
        /// FG_PlayVS_R2
        /// </summary>
        public const String PlayVS_R2_FG = "FG_PlayVS_R2";
        /// <summary>
        /// BG1_PlayVS_R2
        /// </summary>
        public const String PlayVS_R2_BG1 = "BG1_PlayVS_R2";
        /// <summary>
        /// BG2_PlayVS_R2
        /// </summary>
        public const String PlayVS_R2_BG2 = "BG2_PlayVS_R2";
        /// <summary>
        /// FG_PlayV_R3
        /// </summary>
        public const String PlayV_R3_FG = "FG_PlayV_R3";
        /// <summary>
        /// BG1_PlayV_R3
        /// </summary>
        public const String PlayV_R3_BG1 = "BG1_PlayV_R3";
        /// <summary>
        /// BG2_PlayV_R3
        /// </summary>
        public const String PlayV_R3_BG2 = "BG2_PlayV_R3";
        /// <summary>
        /// FG_PlayVS_R3
        /// </summary>
        public const String PlayVS_R3_FG = "FG_PlayVS_R3";
        /// <summary>
        /// BG1_PlayVS_R3
        /// </summary>
        public const String PlayVS_R3_BG1 = "BG1_PlayVS_R3";
        /// <summary>
        /// BG2_PlayVS_R3
        /// </summary>
        public const String PlayVS_R3_BG2 = "BG2_PlayVS_R3";
        /// <summary>
        /// FG_Voicename@CH
        /// </summary>
        public const String VoiceNameCh_FG = "FG_Voicename@CH";
        /// <summary>
        /// BG1_Voicename@CH
        /// </summary>
        public const String VoiceNameCh_BG1 = "BG1_Voicename@CH";
        /// <summary>
        /// BG2_Voicename@CH
        /// </summary>
        public const String VoiceNameCh_BG2 = "BG2_Voicename@CH";
        /// <summary>
        /// FG_Voicename
        /// </summary>
        public const String VoiceName_FG = "FG_Voicename";
        /// <summary>
        /// BG1_Voicename
        /// </summary>
        public const String VoiceName_BG1 = "BG1_Voicename";
        /// <summary>
        /// BG2_Voicename
        /// </summary>
        public const String VoiceName_BG2 = "BG2_Voicename";
        /// <summary>
        /// FREQ
        /// </summary>
        public const String Freq = "FREQ";
        /// <summary>
        /// FREQ0
        /// </summary>
        public const String Freq0 = "FREQ0";
        /// <summary>
        /// FREQ1
        /// </summary>
        public const String Freq1 = "FREQ1";
        /// <summary>
        /// FREQ2
        /// </summary>
        public const String Freq2 = "FREQ2";
        /// <summary>
        /// FREQ3
        /// </summary>
        public const String Freq3 = "FREQ3";
        #endregion

        #region speech mgr
        /// <summary>
        /// PauseV
        /// </summary>
        public const String PauseV = "PauseV";
        /// <summary>
        /// ResumeV
        /// </summary>
        public const String ResumeV = "ResumeV";
        /// <summary>
        /// StopV
        /// </summary>
        public const String StopV = "StopV";
        /// <summary>
        /// FG_WaitVN
        /// </summary>
        public const String WaitVN_FG = "FG_WaitVN";
        /// <summary>
        /// BG1_WaitVN
        /// </summary>
        public const String WaitVN_BG1 = "BG1_WaitVN";
        /// <summary>
        /// BG2_WaitVN
        /// </summary>
        public const String WaitVN_BG2 = "BG2_WaitVN";
        #endregion

        #region speech tables
        /// <summary>
        /// Load_QIO_Table
        /// </summary>
        public const String LoadQioTable = "Load_QIO_Table";
        /// <summary>
        /// FG_PlayT
        /// </summary>
        public const String PlayT_FG = "FG_PlayT";
        /// <summary>
        /// BG1_PlayT
        /// </summary>
        public const String PlayT_BG1 = "BG1_PlayT";
        /// <summary>
        /// BG2_PlayT
        /// </summary>
        public const String PlayT_BG2 = "BG2_PlayT";
        /// <summary>
        /// FG_PlayTS
        /// </summary>
        public const String PlayTS_FG = "FG_PlayTS";
        /// <summary>
        /// BG1_PlayTS
        /// </summary>
        public const String PlayTS_BG1 = "BG1_PlayTS";
        /// <summary>
        /// BG2_PlayTS
        /// </summary>
        public const String PlayTS_BG2 = "BG2_PlayTS";
        /// <summary>
        /// FG_PlayT_R
        /// </summary>
        public const String PlayT_Reg_FG = "FG_PlayT_R";
        /// <summary>
        /// BG1_PlayT_R
        /// </summary>
        public const String PlayT_Reg_BG1 = "BG1_PlayT_R";
        /// <summary>
        /// BG2_PlayT_R
        /// </summary>
        public const String PlayT_Reg_BG2 = "BG2_PlayT_R";
        /// <summary>
        /// FG_PlayTS_R
        /// </summary>
        public const String PlayTS_Reg_FG = "FG_PlayTS_R";
        /// <summary>
        /// BG1_PlayTS_R
        /// </summary>
        public const String PlayTS_Reg_BG1 = "BG1_PlayTS_R";
        /// <summary>
        /// BG2_PlayTS_R
        /// </summary>
        public const String PlayTS_Reg_BG2 = "BG2_PlayTS_R";
        /// <summary>
        /// PauseT
        /// </summary>
        public const String PauseT = "PauseT";
        /// <summary>
        /// ResumeT
        /// </summary>
        public const String ResumeT = "ResumeT";
        /// <summary>
        /// StopT
        /// </summary>
        public const String StopT = "StopT";
        /// <summary>
        /// FG_WaitTN
        /// </summary>
        public const String WaitTN_FG = "FG_WaitTN";
        /// <summary>
        /// BG1_WaitTN
        /// </summary>
        public const String WaitTN_BG1 = "BG1_WaitTN";
        /// <summary>
        /// BG2_WaitTN
        /// </summary>
        public const String WaitTN_BG2 = "BG2_WaitTN";
        /// <summary>
        /// fg_tone_output
        /// </summary>
        public const String Tone_FG = "fg_tone_output";
        /// <summary>
        /// bg1_tone_output
        /// </summary>
        public const String Tone_BG1 = "bg1_tone_output";
        /// <summary>
        /// bg2_tone_output
        /// </summary>
        public const String Tone_BG2 = "bg2_tone_output";
        /// <summary>
        /// fg_tones_output
        /// </summary>
        public const String ToneS_FG = "fg_tones_output";
        /// <summary>
        /// bg1_tones_output
        /// </summary>
        public const String ToneS_BG1 = "bg1_tones_output";
        /// <summary>
        /// bg2_tones_output
        /// </summary>
        public const String ToneS_BG2 = "bg2_tones_output";
        #endregion

        #region NTU
        /// <summary>
        /// FG_PlayM
        /// </summary>
        public const String PlayM_FG = "FG_PlayM";
        /// <summary>
        /// BG1_PlayM
        /// </summary>
        public const String PlayM_BG1 = "BG1_PlayM";
        /// <summary>
        /// BG2_PlayM
        /// </summary>
        public const String PlayM_BG2 = "BG2_PlayM";
        /// <summary>
        /// FG_PlayMS
        /// </summary>
        public const String PlayMS_FG = "FG_PlayMS";
        /// <summary>
        /// BG1_PlayMS
        /// </summary>
        public const String PlayMS_BG1 = "BG1_PlayMS";
        /// <summary>
        /// BG2_PlayMS
        /// </summary>
        public const String PlayMS_BG2 = "BG2_PlayMS";
        /// <summary>
        /// FG_PlayM_R
        /// </summary>
        public const String PlayM_Reg_FG = "FG_PlayM_R";
        /// <summary>
        /// BG1_PlayM_R
        /// </summary>
        public const String PlayM_Reg_BG1 = "BG1_PlayM_R";
        /// <summary>
        /// BG2_PlayM_R
        /// </summary>
        public const String PlayM_Reg_BG2 = "BG2_PlayM_R";
        /// <summary>
        /// FG_PlayMS_R
        /// </summary>
        public const String PlayMS_Reg_FG = "FG_PlayMS_R";
        /// <summary>
        /// BG1_PlayMS_R
        /// </summary>
        public const String PlayMS_Reg_BG1 = "BG1_PlayMS_R";
        /// <summary>
        /// BG2_PlayMS_R
        /// </summary>
        public const String PlayMS_Reg_BG2 = "BG2_PlayMS_R";
        /// <summary>
        /// PauseM
        /// </summary>
        public const String PauseM = "PauseM";
        /// <summary>
        /// ResumeM
        /// </summary>
        public const String ResumeM = "ResumeM";
        /// <summary>
        /// StopM
        /// </summary>
        public const String StopM = "StopM";
        /// <summary>
        /// FG_WaitMN
        /// </summary>
        public const String WaitMN_FG = "FG_WaitMN";
        /// <summary>
        /// BG1_WaitMN
        /// </summary>
        public const String WaitMN_BG1 = "BG1_WaitMN";
        /// <summary>
        /// BG2_WaitMN
        /// </summary>
        public const String WaitMN_BG2 = "BG2_WaitMN";
        /// <summary>
        /// Mute_ON
        /// </summary>
        public const String MuteOn = "Mute_ON";
        /// <summary>
        /// Mute_OFF
        /// </summary>
        public const String MuteOff = "Mute_OFF";
        /// <summary>
        /// Tempo
        /// </summary>
        public const String Tempo = "Tempo";
        /// <summary>
        /// Tempo_Dec
        /// </summary>
        public const String TempoDec = "Tempo_Dec";
        /// <summary>
        /// Tempo_Inc
        /// </summary>
        public const String TempoInc = "Tempo_Inc";
        /// <summary>
        /// Tempo_R
        /// </summary>
        public const String TempoReg = "Tempo_R";
        /// <summary>
        /// ReadTempo_R
        /// </summary>
        public const String ReadTempo = "ReadTempo_R";
        /// <summary>
        /// SingleNote_ON
        /// </summary>
        public const String SingleNote_On = "SingleNote_ON";
        /// <summary>
        /// SingleNote_OFF
        /// </summary>
        public const String SingleNote_Off = "SingleNote_OFF";
        /// <summary>
        /// SinglePlay
        /// </summary>
        public const String SinglePlay = "SinglePlay";
        #endregion

        #region audio
        /// <summary>
        /// FG_PlayA
        /// </summary>
        public const String PlayA_FG = "FG_PlayA";
        /// <summary>
        /// BG1_PlayA
        /// </summary>
        public const String PlayA_BG1 = "BG1_PlayA";
        /// <summary>
        /// BG2_PlayA
        /// </summary>
        public const String PlayA_BG2 = "BG2_PlayA";
        /// <summary>
        /// FG_PlayAS
        /// </summary>
        public const String PlayAS_FG = "FG_PlayAS";
        /// <summary>
        /// BG1_PlayAS
        /// </summary>
        public const String PlayAS_BG1 = "BG1_PlayAS";
        /// <summary>
        /// BG2_PlayAS
        /// </summary>
        public const String PlayAS_BG2 = "BG2_PlayAS";
        /// <summary>
        /// FG_PlayA_VIO
        /// </summary>
        public const String PlayA_VDX_FG = "FG_PlayA_VIO";
        /// <summary>
        /// BG1_PlayA_VIO
        /// </summary>
        public const String PlayA_VDX_BG1 = "BG1_PlayA_VIO";
        /// <summary>
        /// BG2_PlayA_VIO
        /// </summary>
        public const String PlayA_VDX_BG2 = "BG2_PlayA_VIO";
        /// <summary>
        /// FG_PlayAS_VIO
        /// </summary>
        public const String PlayAS_VDX_FG = "FG_PlayAS_VIO";
        /// <summary>
        /// BG1_PlayAS_VIO
        /// </summary>
        public const String PlayAS_VDX_BG1 = "BG1_PlayAS_VIO";
        /// <summary>
        /// BG2_PlayAS_VIO
        /// </summary>
        public const String PlayAS_VDX_BG2 = "BG2_PlayAS_VIO";
        /// <summary>
        /// PauseA
        /// </summary>
        public const String PauseA = "PauseA";
        /// <summary>
        /// ResumeA
        /// </summary>
        public const String ResumeA = "ResumeA";
        /// <summary>
        /// StopA
        /// </summary>
        public const String StopA = "StopA";
        /// <summary>
        /// FG_WaitAN
        /// </summary>
        public const String WaitAN_FG = "FG_WaitAN";
        /// <summary>
        /// Bg1_WaitAN
        /// </summary>
        public const String WaitAN_BG1 = "Bg1_WaitAN";
        /// <summary>
        /// Bg2_WaitAN
        /// </summary>
        public const String WaitAN_BG2 = "Bg2_WaitAN";
        #endregion

        #region pwm
        /// <summary>
        /// M_QCI_PWMOut
        /// </summary>
        public const string PWMOut = "M_QCI_PWMOut";
        /// <summary>
        /// M_QCI_PWMOutS
        /// </summary>
        public const string PWMOutS = "M_QCI_PWMOutS";
        /// <summary>
        /// M_QCI_PWMDuty
        /// </summary>
        public const string PWMDuty = "M_QCI_PWMDuty";
        /// <summary>
        /// M_QCI_PausePWM
        /// </summary>
        public const string PausePWM = "M_QCI_PausePWM";
        /// <summary>
        /// M_QCI_ResumePWM
        /// </summary>
        public const string ResumePWM = "M_QCI_ResumePWM";
        /// <summary>
        /// M_QCI_StopPWM
        /// </summary>
        public const string StopPWM = "M_QCI_StopPWM";
        /// <summary>
        /// M_QCI_WaitPN
        /// </summary>
        public const string WaitPN = "M_QCI_WaitPN";
        #endregion

        #region delay
        /// <summary>
        /// FG_DELAY
        /// </summary>
        public const String Delay_FG = "FG_DELAY";
        /// <summary>
        /// BG1_Delay
        /// </summary>
        public const String Delay_BG1 = "BG1_Delay";
        /// <summary>
        /// BG2_DELAY
        /// </summary>
        public const String Delay_BG2 = "BG2_DELAY";
        /// <summary>
        /// FG_DELAY_R
        /// </summary>
        public const String DelayReg_FG = "FG_DELAY_R";
        /// <summary>
        /// BG1_DELAY_R
        /// </summary>
        public const String DelayReg_BG1 = "BG1_DELAY_R";
        /// <summary>
        /// BG2_DELAY_R
        /// </summary>
        public const String DelayReg_BG2 = "BG2_DELAY_R";
        /// <summary>
        /// PauseD
        /// </summary>
        public const String PauseD = "PauseD";
        /// <summary>
        /// ResumeD
        /// </summary>
        public const String ResumeD = "ResumeD";
        /// <summary>
        /// StopD
        /// </summary>
        public const String StopD = "StopD";
        /// <summary>
        /// FG_WaitDN
        /// </summary>
        public const String WaitDN_FG = "FG_WaitDN";
        /// <summary>
        /// BG1_WaitDN
        /// </summary>
        public const String WaitDN_BG1 = "BG1_WaitDN";
        /// <summary>
        /// BG2_WaitDN
        /// </summary>
        public const String WaitDN_BG2 = "BG2_WaitDN";
        /// <summary>
        /// SDelay
        /// </summary>
        public const String SDelay = "SDelay";
        #endregion

        #region ir
        /// <summary>
        /// FG_Tx_Data
        /// </summary>
        public const String IrTx_DataNY5AA_FG = "FG_Tx_Data";
        /// <summary>
        /// BG1_Tx_Data
        /// </summary>
        public const String IrTx_DataNY5AA_BG1 = "BG1_Tx_Data";
        /// <summary>
        /// BG2_Tx_Data
        /// </summary>
        public const String IrTx_DataNY5AA_BG2 = "BG2_Tx_Data";
        /// <summary>
        /// FG_Tx_Xi
        /// </summary>
        public const String IrTx_VarNY5AA_FG = "FG_Tx_Xi";
        /// <summary>
        /// BG1_Tx_Xi
        /// </summary>
        public const String IrTx_VarNY5AA_BG1 = "BG1_Tx_Xi";
        /// <summary>
        /// BG2_Tx_Xi
        /// </summary>
        public const String IrTx_VarNY5AA_BG2 = "BG2_Tx_Xi";
        /// <summary>
        /// Rx_ON
        /// </summary>
        public const String IrRx_OnNY5AA = "Rx_ON";
        /// <summary>
        /// Rx_OFF
        /// </summary>
        public const String IrRx_OffNY5AA = "Rx_OFF";
        /// <summary>
        /// M_QCI_TxByDat
        /// </summary>
        public const String IrTx_Data = "M_QCI_TxByDat";
        /// <summary>
        /// M_QCI_TxByVar
        /// </summary>
        public const String IrTx_Var = "M_QCI_TxByVar";
        /// <summary>
        /// M_QCI_RxOn
        /// </summary>
        public const String IrRx_On = "M_QCI_RxOn";
        /// <summary>
        /// M_QCI_RxOff
        /// </summary>
        public const String IrRx_Off = "M_QCI_RxOff";
        /// <summary>
        /// M_QCI_ReadRx
        /// </summary>
        public const String ReadIrRx = "M_QCI_ReadRx";
        /// <summary>
        /// IR_RX_REG
        /// </summary>
        public const String ReadIrRxNY5AA = "IR_RX_REG";
        #endregion

        #region scrx
        /// <summary>
        /// M_ScRx_On
        /// </summary>
        public const string ScRx_On = "M_ScRx_On";
        /// <summary>
        /// M_ScRx_Off
        /// </summary>
        public const string ScRx_Off = "M_ScRx_Off";
        /// <summary>
        /// M_ReadScRx
        /// </summary>
        public const string ReadScRx = "M_ReadScRx";
        #endregion

        #region volume control
        /// <summary>
        /// Vol_Max
        /// </summary>
        public const String Vol_Max = "Vol_Max";
        /// <summary>
        /// Vol_Min
        /// </summary>
        public const String Vol_Min = "Vol_Min";
        /// <summary>
        /// M_QCI_DatToVol
        /// </summary>
        public const String VolEquData_NY4 = "M_QCI_DatToVol";
        /// <summary>
        /// M_QCI_VarToVol
        /// </summary>
        public const String VolEquReg_NY4 = "M_QCI_VarToVol";
        /// <summary>
        /// M_QCI_VolToVar
        /// </summary>
        public const String RegEquVol_NY4 = "M_QCI_VolToVar";
        /// <summary>
        /// M_QCI_VolToPx
        /// </summary>
        public const String PortEquVol_NY4 = "M_QCI_VolToPx";
        /// <summary>
        /// M_QCI_IncVol
        /// </summary>
        public const String VolInc_NY4 = "M_QCI_IncVol";
        /// <summary>
        /// M_QCI_DecVol
        /// </summary>
        public const String VolDec_NY4 = "M_QCI_DecVol";
        #endregion

        #region audio output gain
        /// <summary>
        /// M_QCI_VOLX1
        /// </summary>
        public const String VolX1 = "M_QCI_VOLX1";
        /// <summary>
        /// M_QCI_VOLX2
        /// </summary>
        public const String VolX2 = "M_QCI_VOLX2";
        #endregion

        #region audio output control
        /// <summary>
        /// AUDIO_ON
        /// </summary>
        public const String AudioOn = "AUDIO_ON";
        /// <summary>
        /// AUDIO_OFF
        /// </summary>
        public const String AudioOff = "AUDIO_OFF";
        #endregion

        #region call
        /// <summary>
        /// SAVE_CALL4
        /// </summary>
        public const String SaveCall4 = "SAVE_CALL4";
        /// <summary>
        /// SAVE_CALL5
        /// </summary>
        public const String SaveCall5 = "SAVE_CALL5";
        #endregion

        #region 1KHz
        /// <summary>
        /// Px@n_1KHz
        /// </summary>
        public const String Port1KHz = "Px@n_1KHz";
        #endregion

        #region key pulse
        /// <summary>
        /// Key_CLR
        /// </summary>
        public const String KeyClear = "Key_CLR";
        // 有效按键
        /// <summary>
        /// KEY_ON
        /// </summary>
        public const String KeyOn = "KEY_ON";
        // 无效按键
        /// <summary>
        /// KEY_OFF
        /// </summary>
        public const String KeyOff = "KEY_OFF";
        #endregion

        #region nested interrupt
        /// <summary>
        /// INT_ON
        /// </summary>
        public const String Int_On = "INT_ON";
        /// <summary>
        /// INT_OFF
        /// </summary>
        public const String Int_Off = "INT_OFF";
        /// <summary>
        /// INT_125us
        /// </summary>
        public const String Int125us = "INT_125us";
        /// <summary>
        /// INT_250us
        /// </summary>
        public const String Int250us = "INT_250us";
        /// <summary>
        /// INT_500us
        /// </summary>
        public const String Int500us = "INT_500us";
        /// <summary>
        /// INT_1ms
        /// </summary>
        public const String Int1ms = "INT_1ms";
        /// <summary>
        /// INT_RET
        /// </summary>
        public const String IntRet = "INT_RET";
        #endregion

        #region wdt
        /// <summary>
        /// WDT_Clear
        /// </summary>
        public const String WDTClear = "WDT_Clear";
        #endregion
        #region ramping
        /// <summary>
        /// RAMP_UP
        /// </summary>
        public const String RampUp = "RAMP_UP";
        /// <summary>
        /// Ramp_Down
        /// </summary>
        public const String RampDown = "Ramp_Down";
        /// <summary>
        /// PauseDown
        /// </summary>
        public const String PauseDown = "PauseDown";
        /// <summary>
        /// ResumeUp
        /// </summary>
        public const String ResumeUp = "ResumeUp";
        #endregion
        #region LVD
        /// <summary>
        /// M_QCI_LVDREAD
        /// </summary>
        public const String LVDRead = "M_QCI_LVDREAD";
        #endregion
        #region package test mode
        /// <summary>
        /// FT_Test
        /// </summary>
        public const String PackageTestModeEnable = "FT_Test";
        /// <summary>
        /// C_FT_In
        /// </summary>
        public const String PackageTestModeInputPin = "C_FT_In";
        /// <summary>
        /// P_FT_InData
        /// </summary>
        public const String PackageTestModeInputPinDataRegister = "P_FT_InData";
        /// <summary>
        /// P_FT_InCtrl
        /// </summary>
        public const String PackageTestModeInputPinCtrlRegister = "P_FT_InCtrl";
        /// <summary>
        /// C_FT_Out
        /// </summary>
        public const String PackageTestModeOutputPin = "C_FT_Out";
        /// <summary>
        /// P_FT_OutData
        /// </summary>
        public const String PackageTestModeOutputPinDataRegister = "P_FT_OutData";
        /// <summary>
        /// P_FT_OutCtrl
        /// </summary>
        public const String PackageTestModeOutputPinCtrlRegister = "P_FT_OutCtrl";
        #endregion
        #region rdtab
        /// <summary>
        /// m_rdtabbydat
        /// </summary>
        public const String ReadTableByData = "m_rdtabbydat";
        /// <summary>
        /// m_rdtabbyvar
        /// </summary>
        public const String ReadTableByVar = "m_rdtabbyvar";
        #endregion
        #region rr
        /// <summary>
        /// ReadRollingCode_R
        /// </summary>
        public const String ReadRollingCode = "ReadRollingCode_R";
        // 設置debounce時間
        /// <summary>
        /// M_Debounce_Set
        /// </summary>
        public const String DebounceTime = "M_Debounce_Set";
        #endregion
        #region mix

        #region ny5aa
        /// <summary>
        /// MixCtrl_2_2_0
        /// </summary>
        public const String MixCtrlNY5AA_220 = "MixCtrl_2_2_0";    //ch2 2音軌與混音，ch1 2音軌與混音
		/// <summary>
        /// MixCtrl_1_1_2
		/// </summary>
        public const String MixCtrlNY5AA_112 = "MixCtrl_1_1_2";    //ch2 1音軌與混音，ch1 1音軌與混音
		/// <summary>
        /// MixCtrl_0_0_4
		/// </summary>
        public const String MixCtrlNY5AA_004 = "MixCtrl_0_0_4";    //ch2 4和弦, ch1無混音
		/// <summary>
        /// MixCtrl_0_0_2
		/// </summary>
        public const String MixCtrlNY5AA_002 = "MixCtrl_0_0_2";    //ch2 2和弦, ch1無混音
		/// <summary>
        /// MixCtrl_1_1_0
		/// </summary>
        public const String MixCtrlNY5AA_110 = "MixCtrl_1_1_0";    //ch2 1音軌無混音, ch1 1音軌無混音
        /// <summary>
        /// MixCtrl_4_0_0
        /// </summary>
        public const String MixCtrlNY5AA_400 = "MixCtrl_4_0_0";
		/// <summary>
        /// MixCtrl_2_0_2
		/// </summary>
        public const String MixCtrlNY5AA_202 = "MixCtrl_2_0_2";    //ch2 2音軌, ch1 2和弦
        #endregion

        #region ny45a
        /// <summary>
        /// MixCtrl_2_0_2_0
        /// </summary>
        public const String MixCtrl_2020 = "MixCtrl_2_0_2_0";
        /// <summary>
        /// MixCtrl_2_0_1_1
        /// </summary>
        public const String MixCtrl_2011 = "MixCtrl_2_0_1_1";
        /// <summary>
        /// MixCtrl_1_1_2_0
        /// </summary>
        public const String MixCtrl_1120 = "MixCtrl_1_1_2_0";
        /// <summary>
        /// MixCtrl_1_1_1_1
        /// </summary>
        public const String MixCtrl_1111 = "MixCtrl_1_1_1_1";
        /// <summary>
        /// MixCtrl_4_0_0_0
        /// </summary>
        public const String MixCtrl_4000 = "MixCtrl_4_0_0_0";
        /// <summary>
        /// MixCtrl_2_2_0_0
        /// </summary>
        public const String MixCtrl_2200 = "MixCtrl_2_2_0_0";
        /// <summary>
        /// MixCtrl_0_0_4_0
        /// </summary>
        public const String MixCtrl_0040 = "MixCtrl_0_0_4_0";
        /// <summary>
        /// MixCtrl_0_0_2_2
        /// </summary>
        public const String MixCtrl_0022 = "MixCtrl_0_0_2_2";
        // MixCtrl config register
        /// <summary>
        /// Ri_MixCtrl
        /// </summary>
        public const String RegEquMixCtrl = "Ri_MixCtrl";
        /// <summary>
        /// Px_MixCtrl
        /// </summary>
        public const String PortEquMixCtrl = "Px_MixCtrl";
        #endregion

        #endregion

        #region channel state
        /// <summary>
        /// ReadChannel_R
        /// </summary>
        public const String ReadChannel = "ReadChannel_R";
        #endregion

        #region lvd
        /// <summary>
        /// L_QCP_LVD
        /// </summary>
        public const String PathLabelLvd = "L_QCP_LVD";
        /// <summary>
        /// L_QCP_LVD_2V0
        /// </summary>
        public const String PathLabelLvd2V0 = "L_QCP_LVD_2V0";
        /// <summary>
        /// L_QCP_LVD_2V2
        /// </summary>
        public const String PathLabelLvd2V2 = "L_QCP_LVD_2V2";
        /// <summary>
        /// L_QCP_LVD_2V4
        /// </summary>
        public const String PathLabelLvd2V4 = "L_QCP_LVD_2V4";
        /// <summary>
        /// L_QCP_LVD_2V8
        /// </summary>
        public const String PathLabelLvd2V8 = "L_QCP_LVD_2V8";
        /// <summary>
        /// L_QCP_LVD_3V0
        /// </summary>
        public const String PathLabelLvd3V0 = "L_QCP_LVD_3V0";
        /// <summary>
        /// L_QCP_LVD_3V3
        /// </summary>
        public const String PathLabelLvd3V3 = "L_QCP_LVD_3V3";
        /// <summary>
        /// L_QCP_LVD_3V6
        /// </summary>
        public const String PathLabelLvd3V6 = "L_QCP_LVD_3V6";
        /// <summary>
        /// L_QCP_LVD_Max
        /// </summary>
        public const String PathLabelLvdMax = "L_QCP_LVD_Max";
        #endregion

        #region pin access control
        /// <summary>
        /// LOAD_Px
        /// </summary>
        public const String LoadPort = "LOAD_Px";
        #endregion

        #region random
        /// <summary>
        /// GET_RANDOM
        /// </summary>
        public const String GetRandom = "GET_RANDOM";
        #endregion

        #region call4/5
        /// <summary>
        /// LCALL4
        /// </summary>
        public const String CALL4 = "LCALL4";
        /// <summary>
        /// LCALL5
        /// </summary>
        public const String CALL5 = "LCALL5";
        #endregion

        #region expressions
        /// <summary>
        /// Shared expression objects built once, when the type is first used, and handed out to
        /// every caller. This one emits the integer 1 wherever a flag needs switching on.
        /// </summary>
        public static readonly INyasmExpression Enable = CodegenHelper.AsExpression(1);
        /// <summary>
        /// The integer 0 counterpart of Enable.
        /// </summary>
        public static readonly INyasmExpression Disable = CodegenHelper.AsExpression(0);
        /// <summary>
        /// Page expressions emit the symbolic page name, not a number, so the assembler resolves
        /// the value.
        /// </summary>
        public static readonly INyasmExpression Page0 = CodegenHelper.AsExpression("PAGE0");
        public static readonly INyasmExpression Page1 = CodegenHelper.AsExpression("PAGE1");
        public static readonly INyasmExpression Page2 = CodegenHelper.AsExpression("PAGE2");
        public static readonly INyasmExpression Page3 = CodegenHelper.AsExpression("PAGE3");
        /// <summary>
        /// Emits the same text as Page0, so any output that uses it cannot be told apart from
        /// Page0. It is a separate instance, though, so a reference comparison against Page0
        /// returns false.
        /// </summary>
        public static readonly INyasmExpression PageNoUsed = CodegenHelper.AsExpression("PAGE0");
        /// <summary>
        /// Emits 0 in a RAM operand slot that the emitted routine requires but the current use
        /// leaves empty.
        /// </summary>
        public static readonly INyasmExpression RamNoUsed = CodegenHelper.AsExpression(0);
        /// <summary>
        /// NoPrecharge and WithPrecharge emit the same 0 and 1 as Disable and Enable. They are kept
        /// as separate fields so the call site reads by meaning.
        /// </summary>
        public static readonly INyasmExpression NoPrecharge = CodegenHelper.AsExpression(0);
        public static readonly INyasmExpression WithPrecharge = CodegenHelper.AsExpression(1);
        /// <summary>
        /// Channel selector expressions emit the bare symbol names FG, BG1 and BG2. These
        /// correspond to the FG_, BG1_ and BG2_ prefixes used on the macro names above.
        /// </summary>
        public static readonly INyasmExpression FG = CodegenHelper.AsExpression("FG");
        public static readonly INyasmExpression BG1 = CodegenHelper.AsExpression("BG1");
        public static readonly INyasmExpression BG2 = CodegenHelper.AsExpression("BG2");
        /// <summary>
        /// Emits the literal 4 as the channel operand wherever every audio channel is meant,
        /// instead of one of the FG, BG1 or BG2 symbols.
        /// </summary>
        public static readonly INyasmExpression AllAudioChannel = CodegenHelper.AsExpression(4);
        #endregion
    }
}
