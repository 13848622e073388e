/*
 * Gathers, as compile-time string constants, the exact spellings of NY9T firmware operations:
 * program control, register, port and pin moves, increment and decrement, NOT, arithmetic, shifts,
 * bitwise logic, conditional branches, touch-key and calibration commands, per-channel PWM, wait
 * and delay forms, interrupt returns and table fetches, plus two page expressions. The class has
 * no state and no methods; callers pick a value by member name. Each use of a const member is
 * replaced by its literal at compile time, so the only code the type itself runs builds PAGE0 and
 * PAGE1 when it is initialised.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Quaneno.QCode.Compiler.NY9T
{
    /// <summary>
    /// NY9T Firmware API
    /// </summary>
    static class FirmwareApi
    {
        /// <summary>
        /// Bare channel name with no operation attached; the per-channel operations further down
        /// instead put FG, BG1 or BG2 (spelled Bg1 and Bg2 in the WaitAN forms) in front of the
        /// operation name.
        /// </summary>
        public const string BG = "BG";

        /// <summary>
        /// The member name and the value differ here: Stop maps to Stop_All, so a text search for
        /// the value will not turn up the member name.
        /// </summary>
        public const string Stop = "Stop_All";

        /// <summary>
        /// Channel casing is not uniform among these stop forms: StopFG uses upper case, while
        /// StopBg, StopBg1 and StopBg2 use mixed case.
        /// </summary>
        public const string StopFg = "StopFG";

        public const string StopBg = "StopBg";

        public const string StopBg1 = "StopBg1";

        public const string StopBg2 = "StopBg2";

        /// <summary>
        /// Plain Pause and Resume carry no channel or mode marker, unlike PauseA, PauseD, PausePWM
        /// and their Resume counterparts declared later.
        /// </summary>
        public const string Pause = "Pause";

        public const string Resume = "Resume";

        /// <summary>
        /// Break_FG names only the FG channel; no BG counterpart is declared.
        /// </summary>
        public const string BreakFg = "Break_FG";

        #region Register Equalization

        public const string RegEquData = "Ri_Data";

        public const string RegEquReg = "Ri_Rj";

        public const string RegEquPort = "Ri_Px";

        /// <summary>
        /// Bit assignments fold the constant into the value, so setting to 1 and setting to 0 are
        /// separate constants rather than one form with an argument; the same split repeats for Xi
        /// bits, pins and PxM bits.
        /// </summary>
        public const string RegBitEqu1 = "Ri@n_1";

        public const string RegBitEqu0 = "Ri@n_0";

        /// <summary>
        /// A Ri bit can be taken from a bit of Ri, Xi or a pin, and each source kind has its own
        /// constant.
        /// </summary>
        public const string RegBitEquRegBit = "Ri@n_Rj@n";

        public const string RegBitEquReg8Bit = "Ri@n_Xj@n";

        public const string RegBitEquPin = "Ri@n_Px@n";

        public const string Reg8EquData = "Xi_Data";

        public const string Reg8EquReg8 = "Xi_Xj";

        /// <summary>
        /// Xi is read from a port only through its L or H half here; there is no plain Xi_Px value,
        /// and the whole-Xi port form is Xi_Px_Py with two ports.
        /// </summary>
        public const string Reg8LEquPort = "XiL_Px";

        public const string Reg8HEquPort = "XiH_Px";

        public const string Reg8BitEqu1 = "Xi@n_1";

        public const string Reg8BitEqu0 = "Xi@n_0";

        public const string Reg8BitEquRegBit = "Xi@n_Rj@n";

        public const string Reg8BitEquReg8Bit = "Xi@n_Xj@n";

        public const string Reg8BitEquPin = "Xi@n_Px@n";

        public const string PortEquData = "Px_Data";

        public const string PortEquReg = "Px_Ri";

        public const string PortEquReg8L = "Px_XiL";

        public const string PortEquReg8H = "Px_XiH";

        public const string PortEquPort = "Px_Py";

        public const string PinEqu1 = "Px@n_1";

        public const string PinEqu0 = "Px@n_0";

        public const string PinEquRegBit = "Px@n_Ri@n";

        public const string PinEquReg8Bit = "Px@n_Xi@n";

        public const string PinEquPin = "Px@n_Py@n";

        /// <summary>
        /// PxM has fewer forms than Px: it is set only from Data or Ri, read only into Ri, and its
        /// bits take only the constants 0 and 1.
        /// </summary>
        public const string PxMEquData = "PxM_Data";

        public const string PxMEquReg = "PxM_Ri";

        public const string RegEquPxM = "Ri_PxM";

        public const string PxMBitEqu0 = "PxM@n_0";

        public const string PxMBitEqu1 = "PxM@n_1";

        /// <summary>
        /// Random reads come in one whole form for Xi and separate L and H forms for Ri.
        /// </summary>
        public const string Reg8EquRandom = "Xi_Random";

        public const string RegEquRandomL = "Ri_RandomL";

        public const string RegEquRandomH = "Ri_RandomH";

        /// <summary>
        /// These two values list the same three operands in reverse order: Xi together with the
        /// port pair Px and Py.
        /// </summary>
        public const string Reg8EquPortPair = "Xi_Px_Py";

        public const string PortPairEquReg8 = "Px_Py_Xi";
        #endregion
        #region Register Inc/Dec
        /// <summary>
        /// Increment and decrement exist only for Ri and Xi; no port or bit form is declared.
        /// </summary>
        public const string RegInc = "Ri_Inc";

        public const string Reg8Inc = "Xi_Inc";

        public const string RegDec = "Ri_Dec";

        public const string Reg8Dec = "Xi_Dec";

        #endregion
        #region Register Not

        /// <summary>
        /// NOT values put the operator first, unlike the two-operand families below, where the
        /// operator word sits between the operands.
        /// </summary>
        public const string NotReg = "NOT_Ri";

        public const string NotRegBit = "NOT_Ri@n";

        public const string NotReg8 = "NOT_Xi";

        public const string NotReg8Bit = "NOT_Xi@n";

        public const string NotPort = "NOT_Px";

        public const string NotPin = "NOT_Px@n";
        #endregion
        #region Register Add
        /// <summary>
        /// Add values read destination, first operand, operator, second operand. The operator word
        /// is spelled Plus in some values and PLUS in others, and RegEquPortAddData ends in
        /// lower-case data, so a value cannot be built from a template over its neighbours; copy
        /// each one as written.
        /// </summary>
        public const string RegEquRegAddData = "Ri_Rj_Plus_Data";

        public const string RegEquRegAddReg = "Ri_Rj_Plus_Rk";

        public const string RegEquPortAddData = "Ri_Px_PLUS_data";

        public const string RegEquPortAddReg = "Ri_Px_Plus_Rj";

        public const string Reg8EquReg8AddData = "Xi_Xj_PLUS_Data";

        public const string Reg8EquReg8AddReg8 = "Xi_Xj_PLUS_Xk";

        public const string PortEquPortAddData = "Px_Py_Plus_Data";

        public const string PortEquPortAddReg = "Px_Py_Plus_Ri";

        #endregion
        #region Register Sub

        /// <summary>
        /// Subtraction adds reversed forms, Ri_Data_SUB_Rj and Xi_Data_SUB_Xj, where Data comes
        /// before the operator; the add family has no such form.
        /// </summary>
        public const string RegEquRegSubData = "Ri_Rj_SUB_Data";

        public const string RegEquRegSubReg = "Ri_Rj_SUB_Rk";

        public const string RegEquDataSubReg = "Ri_Data_SUB_Rj";

        public const string RegEquPortSubData = "Ri_Px_SUB_Data";

        public const string RegEquPortSubReg = "Ri_Px_SUB_Rj";

        public const string Reg8EquReg8SubData = "Xi_Xj_SUB_Data";

        public const string Reg8EquReg8SubReg8 = "Xi_Xj_SUB_Xk";

        public const string Reg8EquDataSubReg8 = "Xi_Data_SUB_Xj";

        public const string PortEquPortSubData = "Px_Py_SUB_Data";

        public const string PortEquPortSubReg = "Px_Py_SUB_Ri";

        #endregion
        #region Register MUL

        /// <summary>
        /// Multiply values list three registers before the operator rather than two, and the
        /// operator word is Multiple, not the Multiply of the member names.
        /// </summary>
        public const string RegRegEquRegMultiplyData = "Ri_Rj_Rk_Multiple_Data";

        public const string RegRegEquRegMultiplyReg = "Ri_Rj_Rk_Multiple_Rl";

        public const string Reg8Reg8EquReg8MultiplyData = "Xi_Xj_Xk_Multiple_Data";

        public const string Reg8Reg8EquReg8MultiplyReg8 = "Xi_Xj_Xk_Multiple_Xl";

        #endregion
        #region Register DIV
        /// <summary>
        /// Division keeps the three-register layout of multiply, writes DATA in upper case, and
        /// adds DataDiv forms in which the constant precedes the operator and only two registers
        /// come before it.
        /// </summary>
        public const string RegRegEquRegDivData = "Ri_Rj_Rk_DIVISION_DATA";

        public const string RegRegEquRegDivReg = "Ri_Rj_Rk_DIVISION_Rl";

        public const string RegRegEquDataDivReg = "Ri_Rj_DATA_DIVISION_Rk";

        public const string Reg8Reg8EquReg8DivData = "Xi_Xj_Xk_DIVISION_DATA";

        public const string Reg8Reg8EquReg8DivReg8 = "Xi_Xj_Xk_DIVISION_Xl";

        public const string Reg8Reg8EquDataDivReg8 = "Xi_Xj_DATA_DIVISION_Xk";

        #endregion
        #region Register RSHIFT

        /// <summary>
        /// In the Xi shift forms the last operand is written Rk rather than Xk, although the member
        /// name ends in Reg; the left-shift forms below follow the same layout.
        /// </summary>
        public const string RegEquRegRShiftData = "Ri_Rj_RShift_Data";

        public const string RegEquRegRShiftReg = "Ri_Rj_RShift_Rk";

        public const string Reg8EquReg8RShiftData = "Xi_Xj_RShift_Data";

        public const string Reg8EquReg8RShiftReg = "Xi_Xj_RShift_Rk";
        #endregion
        #region Register LSHIFT

        public const string RegEquRegLShiftData = "Ri_Rj_LShift_Data";

        public const string RegEquRegLShiftReg = "Ri_Rj_LShift_Rk";

        public const string Reg8EquReg8LShiftData = "Xi_Xj_LShift_Data";

        public const string Reg8EquReg8LShiftReg = "Xi_Xj_LShift_Rk";
        #endregion
        #region Register AND

        /// <summary>
        /// AND, OR and XOR each declare the same eight shapes: Ri from Rj or Px, Xi from Xj, and Px
        /// from Py, each with either Data or a register as the right-hand operand; the port forms
        /// take Ri, not Xi, as that register.
        /// </summary>
        public const string RegEquRegAndData = "Ri_Rj_AND_Data";

        public const string RegEquRegAndReg = "Ri_Rj_AND_Rk";

        public const string RegEquPortAndData = "Ri_Px_AND_Data";

        public const string RegEquPortAndReg = "Ri_Px_AND_Rj";

        public const string Reg8EquReg8AndData = "Xi_Xj_AND_Data";

        public const string Reg8EquReg8AndReg8 = "Xi_Xj_AND_Xk";

        public const string PortEquPortAndData = "Px_Py_AND_Data";

        public const string PortEquPortAndReg = "Px_Py_AND_Ri";

        #endregion
        #region Register OR

        /// <summary>
        /// Same eight shapes as AND, with OR as the operator word; a shape added to one of the
        /// three logic families has no counterpart in the others unless it is declared there too.
        /// </summary>
        public const string RegEquRegOrData = "Ri_Rj_OR_Data";

        public const string RegEquRegOrReg = "Ri_Rj_OR_Rk";

        public const string RegEquPortOrData = "Ri_Px_OR_Data";

        public const string RegEquPortOrReg = "Ri_Px_OR_Rj";

        public const string Reg8EquReg8OrData = "Xi_Xj_OR_Data";

        public const string Reg8EquReg8OrReg8 = "Xi_Xj_OR_Xk";

        public const string PortEquPortOrData = "Px_Py_OR_Data";

        public const string PortEquPortOrReg = "Px_Py_OR_Ri";

        #endregion
        #region Register XOR

        public const string RegEquRegXorData = "Ri_Rj_XOR_Data";

        public const string RegEquRegXorReg = "Ri_Rj_XOR_Rk";

        public const string RegEquPortXorData = "Ri_Px_XOR_Data";

        public const string RegEquPortXorReg = "Ri_Px_XOR_Rj";

        public const string Reg8EquReg8XorData = "Xi_Xj_XOR_Data";

        public const string Reg8EquReg8XorReg8 = "Xi_Xj_XOR_Xk";

        public const string PortEquPortXorData = "Px_Py_XOR_Data";

        public const string PortEquPortXorReg = "Px_Py_XOR_Ri";

        #endregion
        #region Condition Statement
        /// <summary>
        /// Condition values end in Label and carry a comparison token between subject and operand:
        /// E here, then NE, G, GE, S and SE below, where S and SE belong to the Less members. Bit
        /// and pin tests drop the token and end in the constant 1 or 0 instead.
        /// </summary>
        public const string ConditionRegEquData = "Ri_E_Data_Label";

        public const string ConditionRegEquReg = "Ri_E_Rj_Label";

        public const string ConditionRegBitEqu1 = "Ri@n_1_Label";

        public const string ConditionRegBitEqu0 = "Ri@n_0_Label";

        public const string ConditionReg8EquData = "Xi_E_Data_Label";

        public const string ConditionReg8EquReg8 = "Xi_E_Xj_Label";

        public const string ConditionReg8BitEqu1 = "Xi@n_1_Label";

        public const string ConditionReg8BitEqu0 = "Xi@n_0_Label";

        /// <summary>
        /// Ports are compared only against Data, in E and NE forms, or pin by pin; no register
        /// comparison and no ordering form is declared for Px.
        /// </summary>
        public const string ConditionPortEquData = "Px_E_DATA_LABEL";

        public const string ConditionPinEqu1 = "Px@n_1_Label";

        public const string ConditionPinEqu0 = "Px@n_0_Label";


        /// <summary>
        /// Not-equal forms cover Ri and Xi against Data or a register of their own kind, and Px
        /// against Data; no bit or pin form is declared.
        /// </summary>
        public const string ConditionRegNotEquData = "Ri_NE_Data_Label";

        public const string ConditionRegNotEquReg = "Ri_NE_Rj_Label";

        public const string ConditionReg8NotEquData = "Xi_NE_Data_Label";

        public const string ConditionReg8NotEquReg8 = "Xi_NE_Xj_Label";

        public const string ConditionPortNotEquData = "Px_NE_DATA_Label";

        /// <summary>
        /// Ordering comparisons are declared only for Ri and Xi, each against Data or a register of
        /// its own kind.
        /// </summary>
        public const string ConditionRegGreaterData = "Ri_G_Data_Label";

        public const string ConditionRegGreaterReg = "Ri_G_Rj_Label";

        public const string ConditionRegGreaterEquData = "Ri_GE_Data_Label";

        public const string ConditionRegGreaterEquReg = "Ri_GE_Rj_Label";

        public const string ConditionReg8GreaterData = "Xi_G_Data_Label";

        public const string ConditionReg8GreaterReg8 = "Xi_G_Xj_Label";

        public const string ConditionReg8GreaterEquData = "Xi_GE_Data_Label";

        public const string ConditionReg8GreaterEquReg8 = "Xi_GE_Xj_Label";

        public const string ConditionRegLessData = "Ri_S_Data_Label";

        public const string ConditionRegLessReg = "Ri_S_Rj_Label";

        public const string ConditionRegLessEquData = "Ri_SE_Data_Label";

        public const string ConditionRegLessEquReg = "Ri_SE_Rj_Label";

        public const string ConditionReg8LessData = "Xi_S_Data_Label";

        public const string ConditionReg8LessReg8 = "Xi_S_Xj_Label";

        public const string ConditionReg8LessEquData = "Xi_SE_Data_Label";

        public const string ConditionReg8LessEquReg8 = "Xi_SE_Xj_Label";

        /// <summary>
        /// The random value is tested in whole, L and H forms, each with E and NE; the casing of
        /// Data, DATA, Label and LABEL varies across the six values.
        /// </summary>
        public const string ConditionRandomEquData = "Random_E_Data_LABEL";

        public const string ConditionRandomLEquData = "RandomL_E_Data_Label";

        public const string ConditionRandomHEquData = "RandomH_E_Data_Label";

        public const string ConditionRandomNotEquData = "Random_NE_Data_Label";

        public const string ConditionRandomLNotEquData = "RandomL_NE_Data_Label";

        public const string ConditionRandomHNotEquData = "RandomH_NE_DATA_Label";

        /// <summary>
        /// From here on the condition values name a pause, channel action, delay, calibration, PWM
        /// or checksum state, followed by _E_ and a label, instead of comparing two operands;
        /// Action_E_CH_LABEL alone adds CH between the two.
        /// </summary>
        public const string ConditionPause = "Pause_E_LABEL";

        public const string ConditionActionCh = "Action_E_CH_LABEL";

        /// <summary>
        /// 暫停指定聲道
        /// </summary>
        /// <remarks>暫停指定聲道 step by step i.e. Action_E_CH_LABEL </remarks>
        public const string ConditionPauseA = "PauseA_E_LABEL";

        public const string ConditionDelay = "Delay_E_Label";

        public const string ConditionPauseD = "PauseD_E_LABEL";

        public const string ConditionCalibrate = "CALIBRATE_E_LABEL";

        public const string ConditionAutoJudgeCalibrate = "AutoJudge_Calibrate_E_LABEL";

        public const string ConditionEnforceCalibrate = "Enforce_Calibrate_E_LABEL";

        /// <summary>
        ///  EQU が1で判定
        /// </summary>
        /// <remarks>
        ///  負論理  EQU が1で判定
        /// </remarks>
        public const string ConditionPWMIO = "PWMIO_E_LABEL";

        /// <summary>
        /// 再生中のPWMデータを指定長の無音データで埋める
        /// </summary>
        public const string ConditionPausePWM = "PausePWM_E_LABEL";

        /// <summary>
        /// PWM波形データを最後で停止状態にする
        /// </summary>
        public const string ConditionHoldPWM = "HOLDPWM_E_LABEL";

        public const string ConditionChecksum = "Checksum_E_Label";
        #endregion
        #region System Condition

        /// <summary>
        /// 負確認信号（ビット③）
        /// </summary>
        /// <remarks>
        /// 負論理　
        /// 負確認が不要であれば　=1
        /// 負確認信号が＝0　の時１を示す　
        /// </remarks>
        public const string InputState = "Input_State";

        /// <summary>
        /// 正論理　正確認信号（Bit③）
        /// </summary>
        /// <remarks>
        /// 正論理　
        /// 正確認信号が=1になるとき 出力実行
        /// </remarks>
        public const string OutputState = "OUTPUT_STATE";

        public const string AIOState = "AIO_STATE";

        public const string ActionmarkState = "ActionMark_State";



        /// <summary>
        /// Touch-key commands share the upper-case TOUCH_KEY_ prefix; reading a key into a register
        /// uses the operand form Ri_Touch_Key_Px instead.
        /// </summary>
        public const string TouchkeyOn = "TOUCH_KEY_ON";

        /// <summary>
        /// タッチ入力状態とビット版出力ステータス結果をクリア
        /// </summary>
        /// <remarks>
        /// タッチ入力状態とビット版出力ステータス結果をクリア
        /// 毎回のメインプログラムスキャンに１回 タッチ入力状態をクリアしなければならず、
        /// 矩形波はPWM出力時間の先頭の3ms以内に実行すること。
        /// </remarks>
        public const string TouchkeyOff = "TOUCH_KEY_OFF";

        /// <summary>
        /// ロジー:システム資料ステータス割込フラグをクリア
        /// PDK LIB: TOUCH_KEY_CLR
        /// </summary>
        /// <remarks>
        /// ロジー:システム資料ステータス割込フラグをクリア
        /// 正論理　システム資料ステータス割込フラグAIO_STATEをクリア
        /// </remarks>
        public const string TouchkeyClr = "TOUCH_KEY_CLR";

        public const string ReadTouchkey = "Ri_Touch_Key_Px";

        /// <summary>
        /// The three sensitivity variants differ only by suffix: none, _Radj and _R.
        /// </summary>
        public const string TouchkeySensitivity = "TOUCH_KEY_SENSITIVITY";

        public const string TouchkeySensitivityRadj = "TOUCH_KEY_SENSITIVITY_Radj";

        public const string TouchkeySensitivityReg = "TOUCH_KEY_SENSITIVITY_R";

        /// <summary>
        /// AutoJudge_CALIBRATE mixes case, and EnforceCalibrate_S below is written wholly in lower
        /// case, so neither matches the upper-case style of ENFORCE_CALIBRATE.
        /// </summary>
        public const string AutoJudgeCalibrate = "AutoJudge_CALIBRATE";

        /// <summary>
        /// 実常標定を実行
        /// </summary>
        /// <remarks>
        /// ロジー : XiH(8bit)でべーす標準値実常標定
        /// EQU :XiH(8bit)でべーす標準値を入力し実常標定
        /// </remarks>
        public const string EnforceCalibrate = "ENFORCE_CALIBRATE";

        /// <summary>
        /// 実常標定をを実行と同じ
        /// TOUCH_KEYのScan1回分のScanを実行、ロジー指令。1周期のみ実行してからすぐ割込を許す
        /// </summary>
        public const string EnforceCalibrate_S = "enforce_calibrate_s";

        public const string CalibrateOn = "TOUCH_KEY_CALIBRATE_ON";

        /// <summary>
        /// TOUCH_KEYのScan機能を閉じる
        /// </summary>
        /// <remarks>
        /// TOUCH_KEYのScan機能を閉じる、TOUCH_KEYのScan機能を閉じる指令を実行してから
        /// </remarks>
        public const string CalibrateOff = "TOUCH_KEY_CALIBRATE_OFF";

        /// <summary>
        /// タッチ感度での感度を0.2秒に設置ロジー:
        /// In the touch sensitivity 0.2S mode of the touch key
        /// </summary>
        public const string TouchkeyScanFast = "TOUCH_KEY_SCAN_FAST";

        /// <summary>
        /// 感度モードを標準モードに戻す
        /// ロジー:0.1秒重畳時間下の感度モードに戻す
        /// in the touch sensitivity 0.1S mode of the touch key
        /// </summary>
        public const string TouchkeyScanSlow = "TOUCH_KEY_SCAN_SLOW";

        /// <summary>
        /// ロジー :Ri=Radjのタッチ感度値を読み取る
        /// Read the asymmetrical Radj of the touch key to Ri
        /// </summary>
        public const string ReadRadj = "ReadRAdj_R";

        /// <summary>
        /// システム機器が跳ぶ
        /// MCU resets and starts execution from address 0x0000
        /// </summary>
        public const string SwReset = "SW_RESET";


        #region  Action_A
        /// <summary>
        /// 指定チャンネルを暫停
        /// </summary>
        public const string PauseA = "PauseA";

        /// <summary>
        /// Counterpart value to PauseA; both end in A, as StopA and HOLDA do.
        /// </summary>
        public const string ResumeA = "ResumeA";

        /// <summary>
        /// 実行中フレーズを停止
        /// </summary>
        public const string StopA = "StopA";

        /// <summary>
        /// HOLDA is written all in upper case, unlike PauseA, ResumeA and StopA.
        /// </summary>
        public const string HoldA = "HOLDA";

        /// <summary>
        /// WaitAN values put the channel first and spell the background channels Bg1 and Bg2,
        /// whereas the PWM, WaitPN, delay and WaitDN values spell them BG1 and BG2.
        /// </summary>
        public const string WaitAN_Fg = "FG_WaitAN";

        public const string WaitAN_Bg1 = "Bg1_WaitAN";

        public const string WaitAN_Bg2 = "Bg2_WaitAN";
        #endregion

        #region PWM
        /// <summary>
        /// Each PWM operation is declared once per channel, FG, BG1 and BG2; an S suffix gives the
        /// PLAYPWMS and PWMOutS variants, and an _Xi suffix gives PWMOut forms that take a register
        /// operand.
        /// </summary>
        public const string PlayPWM_Fg = "FG_PLAYPWM";

        public const string PlayPWM_Bg1 = "BG1_PLAYPWM";

        public const string PlayPWM_Bg2 = "BG2_PLAYPWM";

        public const string PlayPWMS_Fg = "FG_PLAYPWMS";

        public const string PlayPWMS_Bg1 = "BG1_PLAYPWMS";

        public const string PlayPWMS_Bg2 = "BG2_PLAYPWMS";

        public const string PWMOut_Fg = "FG_PWMOut";

        public const string PWMOut_Bg1 = "BG1_PWMOut";
        public const string PWMOut_Bg2 = "BG2_PWMOut";
        public const string PWMOutS_Fg = "FG_PWMOutS";
        public const string PWMOutS_Bg1 = "BG1_PWMOutS";
        public const string PWMOutS_Bg2 = "BG2_PWMOutS";

        public const string PWMOut_Reg_Fg = "FG_PWMOut_Xi";
        public const string PWMOut_Reg_Bg1 = "BG1_PWMOut_Xi";
        public const string PWMOut_Reg_Bg2 = "BG2_PWMOut_Xi";

        public const string PWMOutS_Reg_Fg = "FG_PWMOutS_Xi";
        public const string PWMOutS_Reg_Bg1 = "BG1_PWMOutS_Xi";
        public const string PWMOutS_Reg_Bg2 = "BG2_PWMOutS_Xi";


        /// <summary>
        /// pwmctrl is the only PWM value written wholly in lower case.
        /// </summary>
        public const string PWMCtrl = "pwmctrl";

        /// <summary>
        /// 再生中PWM波形を無音で埋める
        /// </summary>
        public const string PausePWM = "PausePWM";

        /// <summary>
        /// pwmも再開する
        /// </summary>
        public const string ResumePWM = "ResumePWM";

        /// <summary>
        /// 再生中のデータを停止し、出力ストップPWM（固定値）を出力
        /// </summary>
        /// <remarks>
        /// 再生中の波形を停止し(Disable Action CHi Enable Bit reset)
        /// 出力は、出力ストップPWM （固定値）を出す。
        /// 出力ストップPWMは、フラッシュに設定
        /// </remarks>
        public const string StopPWM = "StopPWM";
        /// <summary>
        /// 再生中PWM波形を停止し、最後のPWM波形を保持
        /// </summary>
        public const string HoldPWM = "HoldPWM";
        #endregion

        #region WaitP
        public const string WaitPN_FG = "FG_WaitPN";

        public const string WaitPN_BG1 = "BG1_WaitPN";

        public const string WaitPN_BG2 = "BG2_WaitPN";
        #endregion

        #region Delay
        public const string Delay_Fg = "FG_DELAY";

        public const string Delay_Bg1 = "BG1_DELAY";

        public const string Delay_Bg2 = "BG2_DELAY";


        /// <summary>
        /// DELAY_R variants add an _R suffix to the per-channel delay names; SDelay below has no
        /// channel prefix at all.
        /// </summary>
        public const string DelayR_Fg = "FG_DELAY_R";

        public const string DelayR_Bg1 = "BG1_DELAY_R";

        public const string DelayR_Bg2 = "BG2_DELAY_R";

        public const string SDelay = "SDelay";
        #endregion

        /// <summary>
        /// 全チャンネルを暫停
        /// </summary>
        /// <remarks>
        /// 全チャンネルを暫停 step by step
        /// </remarks>
        public const string PauseD = "PauseD";
        /// <summary>
        /// 暫停運行を回復
        /// </summary>
        /// <remarks>
        /// 暫停運行を回復 step by step
        /// </remarks>
        public const string ResumeD = "ResumeD";

        /// <summary>
        /// すべての波形のプレイを停止 step by step
        /// </summary>
        public const string StopD = "StopD";

        #region  WaitDN
        /// <summary>
        /// WaitDN uses the same channel-first layout as WaitPN.
        /// </summary>
        public const string WaitDN_Fg = "FG_WaitDN";
        public const string WaitDN_Bg1 = "BG1_WaitDN";
        public const string WaitDN_Bg2 = "BG2_WaitDN";
        #endregion

        /// <summary>
        /// ロジー: SC Port2に波形をアンパックし、アナウンス情報を輸出
        /// </summary>
        /// <remarks>
        /// 直密ではなく、ソフト noise絶縁方式
        /// </remarks>
        public const string ScAutoDetect = "SC_AUTO_DETECT";

        /// <summary>
        /// ロジー: データをSC Port2へ送るため、入力データでSC_PINを制御。
        /// EQU: 1BYTE Dataをリングアドレス(FIX)からSC_PIN1へ送る。
        /// </summary>
        public const string ScTxData = "Sc_TX_DATA";

        /// <summary>
        /// ロジー       : Port2へ送り出すため入力データでSC_PINを制御
        /// 史ンタックス： SC_TX_XI
        /// EQU : Xi 8BIT dataをリングアドレス（FIX）からport2へ送
        /// </summary>
        public const string ScTxReg = "SC_TX_XI";

        #region Port Key
        /// <summary>
        /// KeyOn and KeyOff carry no operand in their values, while Port1KHz uses the single-pin
        /// form Px@n shared with the bit assignments.
        /// </summary>
        public const string KeyOn = "KEY_ON";

        public const string KeyOff = "KEY_OFF";

        public const string Port1KHz = "Px@n_1KHz";
        #endregion

        public const string WdtClear = "WDT_Clear";

        /// <summary>
        /// 割込要求信号をクリアする
        /// </summary>
        public const string KeyClr = "Key_CLR";

        /// <summary>
        /// 割込リターン(必ず使わねければなかい)
        /// </summary>
        public const string IntRet = "INT_RET";

        /// <summary>
        /// Interrupt returns come as INT_RET plus 1 ms and 4 ms variants, told apart only by the
        /// middle part of the value.
        /// </summary>
        public const string Int1msRet = "INT_1MS_RET";

        public const string Int4msRet = "INT_4MS_RET";

        /// <summary>
        /// Ends in _R, as ReadRAdj_R does.
        /// </summary>
        public const string ReadRollingCode = "ReadRollingCode_R";

        /// <summary>
        /// 通常モード
        /// </summary>
        public const string NormalMode = "Mode_Normal";
        /// <summary>
        /// デジタルスロウモード
        /// </summary>
        public const string SlowMode = "Mode_Slow";

        /// <summary>
        /// PauseDown and ResumeUp form a pair separate from Pause/Resume and from the A, D and PWM
        /// variants.
        /// </summary>
        public const string PauseDown = "PauseDown";

        public const string ResumeUp = "ResumeUp";

        /// <summary>
        /// ロジー : 1ms/4ms New Configuration
        /// In 4mStimebase
        /// </summary>
        public const string DebounceTime = "DEBOUNCE_Time";

        /// <summary>
        /// 16bitテーブルのLowアドレスからデータをフェッチする
        /// </summary>
        public const string TableLX = "TableGetLX";

        /// <summary>
        /// 16bitテーブルのHighアドレスからデータをフェッチする
        /// </summary>
        public const string TableHX = "TableGetHX";

        /// <summary>
        /// 8bitテーブルのLowアドレスからデータをフェッチする
        /// </summary>
        public const string TableL = "TableGetL";

        /// <summary>
        /// 8bitテーブルのMediumアドレスからデータをフェッチする
        /// </summary>
        public const string TableM = "TableGetM";

        /// <summary>
        /// 8bitテーブルのHighアドレスからデータをフェッチする
        /// </summary>
        public const string TableH = "TableGetH";

        /// <summary>
        /// 16bitテーブルの Low AddressのデータをXi regからフェッチする
        /// </summary>
        public const string TableL2X = "TableGetL2X";

        /// <summary>
        /// 16bitテーブルの High AddressのデータをXi regからフェッチする
        /// </summary>
        public const string TableH2X = "TableGetH2X";

        /// <summary>
        /// 8bitテーブルの L address Dataを R reg.へフェッチする
        /// </summary>
        public const string TableL2R = "TableGetL2R";

        /// <summary>
        /// 8bitテーブルの M address Dataを R reg.へフェッチする
        /// </summary>
        public const string TableM2R = "TableGetM2R";

        /// <summary>
        /// 8bitテーブルの H address Dataを R reg.へフェッチする
        /// </summary>
        public const string TableH2R = "TableGetH2R";

        /// <summary>
        /// 16BitテーブルのDataに相応するLow, High AddressをXi regへフェッチする
        /// </summary>
        public const string TableX = "TableGetX";

        /// <summary>
        /// 8BitテーブルのDataに相応するLow, Medium, High AddressをR regへフェッチする
        /// </summary>
        public const string Table = "TableGet";

        /// <summary>
        /// 16BitテーブルのDataに相応するLow, High AddressをXi regへフェッチする
        /// </summary>
        public const string Table2X = "TableGet2X";

        /// <summary>
        /// TableGet2R pairs with TableGet2X the way TableGetL2R pairs with TableGetL2X.
        /// </summary>
        public const string Table2R = "TableGet2R";

        /// <summary>
        /// Three numbered save-call forms are declared: 4, 5 and 7.
        /// </summary>
        public const string SaveCall4 = "SAVE_CALL4";

        public const string SaveCall5 = "SAVE_CALL5";

        public const string SaveCall7 = "SAVE_CALL7";
        #endregion
        /// <summary>
        /// Unlike the string constants, PAGE0 and PAGE1 are INyasmExpression objects built by
        /// CodegenHelper.AsExpression when the type is initialised; as readonly fields, one shared
        /// object per page is handed to every caller instead of being inlined.
        /// </summary>
        public static readonly INyasmExpression PAGE0 = CodegenHelper.AsExpression("PAGE0");
        public static readonly INyasmExpression PAGE1 = CodegenHelper.AsExpression("PAGE1");
    }
}
