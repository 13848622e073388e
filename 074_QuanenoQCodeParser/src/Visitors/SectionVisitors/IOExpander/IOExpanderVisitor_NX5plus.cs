/*
 * Parses the IO-expander section of a QCode program into ParseInfo.IoExpander. VisitMethod reports
 * anything that is not a variable assignment and sets aside the assignments that Service.IsMatch
 * does not accept as pin declarations. It then applies each setting through Visit in a fixed
 * order: the I2C SDA and SCL pins, the debounce time, and, for each of the four chips EXP0 to
 * EXP3, its enable flag, power-on trigger and hardware PWM frame rate. Pin declarations are
 * handled only after that, because they are routed by the Enable flags those settings write.
 * Finally, every enabled chip gets default arguments for the pin options left unset.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.IOExpander
{
    class IOExpanderVisitor_NX5plus:IOSectionVisitor
    {
        /// <summary>
        /// 接腳陳述集
        /// </summary>
        internal List<CodeVariableAssignStatement> PinStatements
        {
            // Holds the assignments that Service.IsMatch rejected, in source order. VisitMethod
            // passes each one to Pin after all settings have been applied.
            get { return _PinStatements; }
        } List<CodeVariableAssignStatement> _PinStatements = new List<CodeVariableAssignStatement>();
        //============================================================
        // 函式：IOExpanderVisitor_NX5plus
        //============================================================
        public IOExpanderVisitor_NX5plus(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Every token that VisitMethod passes to Visit appears in this table, together with
            // four ID tokens.
            _Service = new CodeVariableAssignStmtService()
            {
                TokenTable = new List<string>()
                {
                    "IO_Expander0_ID",
                    "IO_Expander1_ID",
                    "IO_Expander2_ID",
                    "IO_Expander3_ID",
                    "IO_Expander_SDA",
                    "IO_Expander_SCL",
                    "IO_Expander_Direct_Debounce",
                    "IO_Expander0",
                    "IO_Expander0_Direct_PowerOnTrigger",
                    "IO_Expander0_HW_PWM_FrameRate",
                    "IO_Expander1",
                    "IO_Expander1_Direct_PowerOnTrigger",
                    "IO_Expander1_HW_PWM_FrameRate",
                    "IO_Expander2",
                    "IO_Expander2_Direct_PowerOnTrigger",
                    "IO_Expander2_HW_PWM_FrameRate",
                    "IO_Expander3",
                    "IO_Expander3_Direct_PowerOnTrigger",
                    "IO_Expander3_HW_PWM_FrameRate",
                }
            };
        }
        /// <summary>
        /// 取得區段指令處理服務
        /// </summary>
        internal CodeVariableAssignStmtService Service
        {
            get { return _Service; }
        } CodeVariableAssignStmtService _Service;
        #region VisitMethod
        //============================================================
        // 函式：VisitMethod
        //------------------------------------------------------------
        // 用途：訪問指令
        //============================================================
        protected override void VisitMethod()
        {
            // 檢查宣告
            foreach (CodeStatement statement in CurrentSection.Statements)
            {
                CodeVariableAssignStatement stmt;
                if ((stmt = statement as CodeVariableAssignStatement) != null)
                {
                    // 收錄接腳陳述式
                    if (!Service.IsMatch(stmt)) PinStatements.Add(stmt);
                    // continue keeps setting statements out of PinStatements. They are reached
                    // later, by token, through Visit.
                    continue;
                }
                // Any statement that is not an assignment is reported, and the loop goes on to the
                // next one.
                ERROR_INVALID_EXPRESSION(statement);
            }
            // These settings must run before the Pin pass, because Pin chooses a chip only if its
            // Enable flag was set by EXP0 to EXP3 here.
            Visit(SDA, "IO_Expander_SDA");
            Visit(SCL, "IO_Expander_SCL");
            Visit(Debounce, "IO_Expander_Direct_Debounce");
            Visit(EXP0, "IO_Expander0");
            Visit(EXP0_PowerOn, "IO_Expander0_Direct_PowerOnTrigger");
            Visit(EXP0_FrameRate, "IO_Expander0_HW_PWM_FrameRate");
            Visit(EXP1, "IO_Expander1");
            Visit(EXP1_PowerOn, "IO_Expander1_Direct_PowerOnTrigger");
            Visit(EXP1_FrameRate, "IO_Expander1_HW_PWM_FrameRate");
            Visit(EXP2, "IO_Expander2");
            Visit(EXP2_PowerOn, "IO_Expander2_Direct_PowerOnTrigger");
            Visit(EXP2_FrameRate, "IO_Expander2_HW_PWM_FrameRate");
            Visit(EXP3, "IO_Expander3");
            Visit(EXP3_PowerOn, "IO_Expander3_Direct_PowerOnTrigger");
            Visit(EXP3_FrameRate, "IO_Expander3_HW_PWM_FrameRate");
            // 搜尋接腳
            foreach (var pinStatement in PinStatements) Pin(pinStatement);
            // 指定預設參數
            SetDefaultArguments(ParseInfo.IoExpander.EXP0);
            SetDefaultArguments(ParseInfo.IoExpander.EXP1);
            SetDefaultArguments(ParseInfo.IoExpander.EXP2);
            SetDefaultArguments(ParseInfo.IoExpander.EXP3);
        }
        #endregion
        //============================================================
        // 函式：Visit
        //------------------------------------------------------------
        // 用途：陳述處理
        //============================================================
        internal void Visit(Action<CodeVariableAssignStatement> method, string token)
        {
            CodeVariableAssignStatement stmt;
            // A token with no statement in the section is skipped without error, so every setting
            // is optional. An exception from the handler becomes an error on that statement, and
            // the remaining settings still run.
            if (Service.GetStatement(token, out stmt))
                try { method(stmt); }
                catch (Exception ex)
                {
                    Visitor.ERROR(ex.Message, stmt);
                }
        }
        #region SDA
        /// <summary>
        /// Claims a pin as the expander's I2C data line. A pin whose current use is anything other
        /// than GpioOutput counts as taken and is rejected before SetPin is tried.
        /// </summary>
        private void SDA(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            if (GetValue(stmt, out pin))
            {
                Dictionary<string, object> args;
                // 已設定,不能使用
                if (PinManager.GetPin(pin, out args) != IOPinUsedType.GpioOutput)
                {
                    ERROR_PIN_HAS_USED(stmt, pin);
                    return;
                }
                // 不支援的接腳
                if (!ParseInfo.IoPinManager.SetPin(pin, IOPinUsedType.I2C_Data, false))
                {
                    ERROR_PIN_NOT_SUPPORT(stmt, pin, "SDA");
                }
                ParseInfo.IoExpander.SDA = pin;
            }
        }
        #endregion
        #region SCL
        /// <summary>
        /// Same checks as SDA, but for the clock line: the pin is marked I2C_Clock and stored in
        /// IoExpander.SCL.
        /// </summary>
        private void SCL(CodeVariableAssignStatement stmt)
        {
            IoPin pin; 
            if (GetValue(stmt, out pin))
            {
                Dictionary<string, object> args;
                // 已設定,不能使用
                if (PinManager.GetPin(pin, out args) != IOPinUsedType.GpioOutput)
                {
                    ERROR_PIN_HAS_USED(stmt, pin);
                    return;
                }
                // 不支援的接腳
                if (!PinManager.SetPin(pin, IOPinUsedType.I2C_Clock, false))
                {
                    ERROR_PIN_NOT_SUPPORT(stmt, pin, "SCL");
                }
                ParseInfo.IoExpander.SCL = pin;
            }
        }
        #endregion
        #region Debounce
        private void Debounce(CodeVariableAssignStatement stmt)
        {
            float t;
            // Accepts 0 to 64 ms in steps of 8, nine values in all. For example, 24 passes because
            // 24 % 8 is 0, while 20 and 72 are reported as invalid.
            if ( (CodeVariableAssignStmtService.GetMS(stmt, out t))
                &&(t >=0 ) && (t<=64) && (t %8==0))
            {
                // A valid time is stored only on EXP0, and only when Service.Contains finds no
                // Direct_Debounce token. Otherwise the value is accepted without effect.
                if (!Service.Contains(Core.Token.Tokens_Debounce.Direct_Debounce))
                {
                    ParseInfo.IoExpander.EXP0.Debounce = (int)t;
                }
                return; 
            }
            ERROR_INVALID_VALUE(stmt);
        }
        #endregion
        #region EXP0
        /// <summary>
        /// Sets EXP0.Enable from Enable or Disable, compared through IsMatch. Any other text is
        /// reported as an invalid value, while a failed GetValue returns without an error from this
        /// method.
        /// </summary>
        private void EXP0(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if(GetValue(stmt,out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP0.Enable = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP0.Enable = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same pattern as EXP0, applied to EXP0's PowerOnTrigger flag.
        /// </summary>
        private void EXP0_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP0.PowerOnTrigger = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP0.PowerOnTrigger = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Only 7812, 3906 and 62500 are stored as EXP0's frame rate. Any other number, or a value
        /// that GetValue cannot read as an integer, falls through to the invalid-value error.
        /// </summary>
        private void EXP0_FrameRate(CodeVariableAssignStatement stmt)
        {
            int frameRate;
            if (GetValue(stmt, out frameRate))
            {
                switch (frameRate)
                {
                    case 7812:
                    case 3906:
                    case 62500:
                        ParseInfo.IoExpander.EXP0.HW_PWM_FrameRate = frameRate;
                        return; 
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        #endregion
        #region EXP1
        /// <summary>
        /// Same as EXP0, for the Enable flag of chip EXP1.
        /// </summary>
        private void EXP1(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP1.Enable = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP1.Enable = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same as EXP0_PowerOn, for chip EXP1.
        /// </summary>
        private void EXP1_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP1.PowerOnTrigger = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP1.PowerOnTrigger = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same three accepted frame rates as EXP0, stored on EXP1.
        /// </summary>
        private void EXP1_FrameRate(CodeVariableAssignStatement stmt)
        {
            int frameRate;
            if (GetValue(stmt, out frameRate))
            {
                switch (frameRate)
                {
                    case 7812:
                    case 3906:
                    case 62500:
                        ParseInfo.IoExpander.EXP1.HW_PWM_FrameRate = frameRate;
                        return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        #endregion
        #region EXP2
        /// <summary>
        /// Same as EXP0, for the Enable flag of chip EXP2.
        /// </summary>
        private void EXP2(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP2.Enable = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP2.Enable = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same as EXP0_PowerOn, for chip EXP2.
        /// </summary>
        private void EXP2_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP2.PowerOnTrigger = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP2.PowerOnTrigger = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same three accepted frame rates as EXP0, stored on EXP2.
        /// </summary>
        private void EXP2_FrameRate(CodeVariableAssignStatement stmt)
        {
            int frameRate;
            if (GetValue(stmt, out frameRate))
            {
                switch (frameRate)
                {
                    case 7812:
                    case 3906:
                    case 62500:
                        ParseInfo.IoExpander.EXP2.HW_PWM_FrameRate = frameRate;
                        return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        #endregion
        #region EXP3
        /// <summary>
        /// Same as EXP0, for the Enable flag of chip EXP3.
        /// </summary>
        private void EXP3(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP3.Enable = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP3.Enable = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same as EXP0_PowerOn, for chip EXP3.
        /// </summary>
        private void EXP3_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
            // 檢查指令值
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP3.PowerOnTrigger = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP3.PowerOnTrigger = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same three accepted frame rates as EXP0, stored on EXP3.
        /// </summary>
        private void EXP3_FrameRate(CodeVariableAssignStatement stmt)
        {
            int frameRate;
            if (GetValue(stmt, out frameRate))
            {
                switch (frameRate)
                {
                    case 7812:
                    case 3906:
                    case 62500:
                        ParseInfo.IoExpander.EXP3.HW_PWM_FrameRate = frameRate;
                        return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        #endregion
        //============================================================
        // 函式：SetDefaultArguments
        //------------------------------------------------------------
        // 用途：設定預設參數
        //============================================================
        void SetDefaultArguments(IOExpanderChip EXP)
        {
            // Disabled chips are left untouched. For each pin of an enabled chip, options the
            // declaration did not set are filled in: InputType EMPTY, Trigger Both, Initial LOW
            // and Busy Both. Options that were set keep their values.
            if (EXP.Enable)
            {
                foreach (var pin in EXP.IoPins)
                {
                    Dictionary<string, object> args;
                    // The defaults are written into the dictionary that GetPin returns, and
                    // GetPin's result is not checked here.
                    EXP.GetPin(pin, out args);
                    if (!args.ContainsKey(IoDirectTokens.INPUT)) args[IoDirectTokens.INPUT] = IOArgumentType.EMPTY;
                    if (!args.ContainsKey(IoDirectTokens.TRIGGER)) args[IoDirectTokens.TRIGGER] = IOArgumentType.Both;
                    if (!args.ContainsKey(IoDirectTokens.INITIAL)) args[IoDirectTokens.INITIAL] = IOArgumentType.LOW;
                    if (!args.ContainsKey(IoDirectTokens.BUSY)) args[IoDirectTokens.BUSY] = IOArgumentType.Both;
                }
            }
        }
        #region Pin
        /// <summary>
        /// 接腳宣告
        /// </summary>
        /// <param name="stmt"></param>
        private void Pin(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            if ((IoPin.Create(stmt.Name, out pin)))
            {
                var port = pin.Port;
                if ((port == MicronPort.PortI || port == MicronPort.PortJ))
                    if (ParseInfo.IoExpander.EXP0.Enable)
                    {
                        Args(stmt, pin, ParseInfo.IoExpander.EXP0);
                        return;
                    }
                port = pin.Port;
                if ((port == MicronPort.PortK || port == MicronPort.PortL))
                    if (ParseInfo.IoExpander.EXP1.Enable)
                    {
                        Args(stmt, pin, ParseInfo.IoExpander.EXP1);
                        return;
                    }
                port = pin.Port;
                if ((port == MicronPort.PortM || port == MicronPort.PortN))
                    if (ParseInfo.IoExpander.EXP2.Enable)
                    {
                        Args(stmt, pin, ParseInfo.IoExpander.EXP2);
                        return;
                    }
                port = pin.Port;
                if ((port == MicronPort.PortO || port == MicronPort.PortP))
                    if (ParseInfo.IoExpander.EXP3.Enable)
                    {
                        Args(stmt, pin, ParseInfo.IoExpander.EXP3);
                        return;
                    }
            }
            ERROR_INVALID_EXPRESSION(stmt);
        }
        /// <summary>
        /// Checks one pin declaration against the chosen chip, then applies its options to that
        /// chip.
        /// </summary>
        private void Args(CodeVariableAssignStatement stmt,IoPin pin,IOExpanderChip EXP)
        {
            Dictionary<string, object> args;// 取得設定
            // 檢查接腳
            int feet = pin.Feet;
            // Only pin numbers 0 through 5 are accepted on an expander port; 6 or any negative
            // number is an invalid expression.
            if ((feet < 0) || (feet > 5))
            {
                this.ERROR_INVALID_EXPRESSION(stmt);
                return;
            }
            // 檢查接腳是否已使用
            if (EXP.GetPin(pin, out args) != IOPinUsedType.GpioOutput)
            {
                // A use other than GpioOutput, which is the state treated as free, means the pin
                // is already taken.
                this.ERROR_PIN_HAS_USED(stmt, pin);
                return;
            }
            // A pin whose argument dictionary already has entries was declared before, so another
            // declaration of it is rejected as a redefinition.
            if (args?.Count > 0)
            {
                ERROR_PIN_HAS_DEFINE(stmt, pin);
                return;
            }
            CodeArrayInitializerExpression arguments;
            // Options come only from an array initializer. Any other initializer leaves the pin
            // with no options, and SetDefaultArguments fills them in later.
            if ((arguments = stmt.InitExpression as CodeArrayInitializerExpression) != null)
            {
                // 檢查參數
                foreach (CodeExpression argument in arguments.Initializers)
                {
                    IOPinUsedType used;
                    // Options are tried in a fixed order. Each checker returns true once its
                    // option name matches, even when the value is bad, so a bad value gives one
                    // invalid-value error and not an unknown-option error as well.
                    if (DIRECTION(argument, out used))
                    {
                        // Direction is recorded as the pin's use on the chip, not in args.
                        EXP.SetPin(pin, used, false);
                        continue;
                    }
                    // 檢查輸入模式
                    if (INPUT(argument, args)) continue;

                    // 檢查觸發方式
                    if (TRIGGER(argument, args)) continue;

                    // 檢查啟動狀態
                    if (INITIAL(argument, args)) continue;

                    // 檢查忙碌狀態
                    if (BUSY(argument, args)) continue;

                    // Reached only when none of the five option names matched.
                    ERROR_UNKNOWN_OPTION_NAME(argument);
                }
            }
        }
        private bool DIRECTION(CodeExpression expr, out IOPinUsedType used)
        {
            // An out parameter must be assigned on every path; this is the value returned when the
            // expression does not match.
            used = IOPinUsedType.GpioInput | IOPinUsedType.GpioOutput;
            Match matcher;
            // 方向
            if ((matcher = Regex.Match(expr + "", @"^Direction\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase)).Success)
            {
                // expr + "" turns the expression into its string form. The pattern ignores case
                // and allows spaces around the colon, so "direction : output" gives the value
                // "output".
                string value = matcher.Result("${value}");
                if (IsMatch(value, "Input"))
                {
                    used = IOPinUsedType.GpioInput | IOPinUsedType.GpioInput;
                    return matcher.Success;
                }
                if (IsMatch(value, "Output"))
                {
                    used = IOPinUsedType.GpioInput | IOPinUsedType.GpioOutput;
                    return matcher.Success;
                }
                // An unknown direction is reported, and the method still returns true so that the
                // caller treats the option as handled.
                ERROR_INVALID_VALUE(expr, IoDirectTokens.DIRECTION);
            }
            return matcher.Success;
        }
        /// <summary>
        /// 輸入模式
        /// </summary>
        private bool INPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            Match matcher;
            // 輸入模式
            if ((matcher = Regex.Match(expr + "", @"^InputType\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase)).Success)
            {
                try
                {
                    // The text after the colon is lowercased and looked up by description in
                    // IOArgumentType. A failed lookup throws and is reported as an invalid
                    // InputType.
                    string value = matcher.Result("${value}").ToLower();
                    args[IoDirectTokens.INPUT] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.INPUT);
                }
            }
            return matcher.Success;
        }
        /// <summary>
        /// 觸發方式
        /// </summary>
        private bool TRIGGER(CodeExpression expr, Dictionary<string, object> args)
        {
            Match matcher;
            // 觸發方式
            if ((matcher = Regex.Match(expr + "", @"^Trigger\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase)).Success)
            {
                try
                {
                    // Same parsing as InputType, storing the result under the Trigger key.
                    string value = matcher.Result("${value}").ToLower();
                    args[IoDirectTokens.TRIGGER] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.TRIGGER);
                }
            }
            return matcher.Success;
        }
        /// <summary>
        /// 啟動狀態
        /// </summary>
        private bool INITIAL(CodeExpression expr, Dictionary<string, object> args)
        {
            Match matcher;
            // 啟動狀態
            if ((matcher = Regex.Match(expr + "", @"^Initial\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase)).Success)
            {
                try
                {
                    // Same parsing as InputType, storing the result under the Initial key.
                    string value = matcher.Result("${value}").ToLower();
                    args[IoDirectTokens.INITIAL] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.INITIAL);
                }
            }
            return matcher.Success;
        }
        /// <summary>
        /// 忙碌狀態
        /// </summary>
        private bool BUSY(CodeExpression expr, Dictionary<string, object> args)
        {
            Match matcher;
            // 忙碌狀態
            if ((matcher = Regex.Match(expr + "", @"^Busy\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase)).Success)
            {
                try
                {
                    // Same parsing as InputType, storing the result under the Busy key.
                    string value = matcher.Result("${value}").ToLower();
                    args[IoDirectTokens.BUSY] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.BUSY);
                }
            }
            return matcher.Success;
        }
        #endregion
    }
}
