/*
 * Parses the statements of an I/O section into per-pin settings kept by PinManager, where each pin
 * has a used type and an argument dictionary. VisitMethod sends each assignment by name to Matrix,
 * to VisitResistor for Input_Resistor, or to VisitArgumentStatement, which treats the name as a
 * pin. A pin statement holds "Key: value" entries; each is matched by a case-insensitive regex and
 * stored in the pin's dictionary under an IoDirectTokens key. Errors are reported and parsing
 * moves on to the next item. After every statement is read, SetDefaultArguments fills in the keys
 * that are still missing.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.CodeDom.QCode;
using Quaneno.CodeDom;
using System.Text.RegularExpressions;
using Quaneno.Util;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class NY9TIOSectionVisitor : IOSectionVisitor
    {
        #region 构造方法
        public NY9TIOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {

        }
        #endregion

        #region implement abstract methods
        /// <summary>
        /// Defaults are applied only after the loop. If they were filled in first, every pin's
        /// dictionary would already be non-empty, and VisitArgumentStatement would reject each pin
        /// as already defined.
        /// </summary>
        protected override void VisitMethod()
        {
            foreach(var stmt in CurrentSection.Statements)
            {
                // Only assignment statements are valid in this section; anything else is reported
                // and skipped, and the rest of the section is still visited.
                var real = stmt as CodeVariableAssignStatement;
                if (real == null)
                {
                    this.ERROR_INVALID_EXPRESSION(stmt);
                    continue;
                }

                if(IsMatch(real.Name, "Matrix"))
                    this.Matrix(real);
                else if(IsMatch(real.Name,"Input_Resistor"))
                    this.VisitResistor(real);
                else
                    this.VisitArgumentStatement(real);
            }

            this.SetDefaultArguments();
        }
        #endregion

        #region 解析参数

        /// <summary>
        /// Handles a statement such as PA0 = { Mode: PWM, Current: LARGE_50% }. The right side must
        /// be an array initializer, and the name must parse as an IoPin. The pin must exist in
        /// PinManager, must have no arguments yet, and must not already be in use.
        /// </summary>
        private void VisitArgumentStatement(CodeVariableAssignStatement stmt)
        {
            var init = stmt.InitExpression as CodeArrayInitializerExpression;
            if (init == null)
            {
                this.ERROR_INVALID_EXPRESSION(stmt);
                return;
            }

            IoPin pin;
            if (IoPin.Create(stmt.Name, out pin) == false)
            {
                this.ERROR_UNKNOWN_OPTION_NAME(stmt);
                return;
            }

            IOPinUsedType used;
            Dictionary<string, object> args;

            // GetPin returns the pin's used type and hands back its argument dictionary through
            // args. A null dictionary means the pin is not known to the manager.
            used = this.PinManager.GetPin(pin, out args);
            if (args == null)
            {
                this.ERROR_PIN_NOT_EXIST(stmt, pin);
                return;
            }

            // A non-empty dictionary means an earlier statement already set options for this pin,
            // so a second definition is rejected. This also happens when an Input_Resistor
            // statement for the pin came before this statement.
            if (args.Count > 0)
            {
                this.ERROR_PIN_HAS_DEFINE(stmt, pin);
                return;
            }

            // On the NY9T021 chip, port A pin 0 is always set to ADC_Input. This returns before
            // its options are read and before the used check.
            if ((pin.Feet == 0 && pin.Port == Quaneno.Core.MicronPort.PortA) && this.ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T021)
            {
                this.PinManager.SetPin(pin, IOPinUsedType.ADC_Input);
                return;
            }

            if (used != IOPinUsedType.None)
            {
                this.ERROR_PIN_HAS_USED(stmt, pin);
                return;
            }

            // Each entry is tried against the parsers in this order, and the first that returns
            // true claims it. A parser returns true whenever its key matches, even if it then
            // reports a bad value, so the unknown-option error at the end is raised only for keys
            // that no parser knows.
            foreach (var expr in init.Initializers)
            {
                //处理MODE
                string s = expr.ToString();
                if(MODE(expr,pin)==true)
                    continue;
                //处理方向
                if(DIRECTION(expr,pin,used)==true)
                    continue;
                //处理电流类型定义
                if(CURRENT_TYPE(expr,args)==true)
                    continue;

                if(INPUT(expr,args)==true)
                    continue;

                if(OUTPUT(expr,args)==true)
                    continue;

                if(TRIGGER(expr,args)==true)
                    continue;

                if (CONNECT(expr, args) == true)
                    continue;

                if(INITIAL(expr,args)==true)
                    continue;

                if (BUSY(expr, args) == true)
                    continue;

                this.ERROR_UNKNOWN_OPTION_NAME(expr);
            }
        }
        /// <summary>
        /// The pattern keeps everything after the colon as the value. For example, "mode : touch"
        /// gives value "touch", which sets the pin to ADC_Input. PWM sets the pin to PWM, and any
        /// other value is reported as invalid for MODE.
        /// </summary>
        private bool MODE(CodeExpression expr, IoPin pin)
        {
            var match = Regex.Match(expr.ToString(), @"^Mode\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                string value = match.Result("${value}");
                if (IsMatch(value, "PWM"))
                    PinManager.SetPin(pin, IOPinUsedType.PWM);
                else if (IsMatch(value, "TOUCH"))
                {
                    this.PinManager.SetPin(pin, IOPinUsedType.ADC_Input);
                }
                else
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.MODE);
            }

            return match.Success;
        }
        /// <summary>
        /// Direction changes the pin only while its used type is None. Input sets the combined Gpio
        /// and GpioInput flags, Output is accepted and leaves the pin unchanged, and any other
        /// value is an error. A pin already used as ADC_Input or PWM ignores Direction, and a pin
        /// with any other use reports it as already used.
        /// </summary>
        private bool DIRECTION(CodeExpression expr, IoPin pin, IOPinUsedType used)
        {
            var match = Regex.Match(expr.ToString(), @"^Direction\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                if (used == IOPinUsedType.None)
                {
                    string value = match.Result("${value}");
                    if (IsMatch(value, "Input"))
                        PinManager.SetPin(pin, IOPinUsedType.Gpio | IOPinUsedType.GpioInput);
                    else if (IsMatch(value, "Output") == false)
                        this.ERROR_INVALID_VALUE(expr, IoDirectTokens.DIRECTION);
                }
                else if (used != IOPinUsedType.ADC_Input && used != IOPinUsedType.PWM)
                {
                    this.ERROR_PIN_HAS_USED(expr, pin);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// The value is looked up in both tables with the Dictionary default case-sensitive
        /// comparer, so only the key is case-insensitive. For example, "Current: LARGE_50%" stores
        /// CURRENT_TYPE = LARGE and CURRENT = CONST_50, while "NORMAL" stores only CURRENT_TYPE. An
        /// unknown value stores nothing and raises no error, yet still returns true.
        /// </summary>
        private bool CURRENT_TYPE(CodeExpression expr, Dictionary<string,object> args)
        {
            var match =Regex.Match(expr.ToString(), @"^Current\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                string value = match.Result("${value}");

                if (CurrentTypeDict.ContainsKey(value))
                {
                    args[IoDirectTokens.CURRENT_TYPE] = CurrentTypeDict[value];
                }
                if (CurrentDict.ContainsKey(value))
                {
                    args[IoDirectTokens.CURRENT] = CurrentDict[value];
                }
            }

            return match.Success;
        }
        /// <summary>
        /// The value is lowercased and converted to IOArgumentType by its description. Any
        /// exception from the lookup is reported as an invalid InputType value instead of stopping
        /// the parse.
        /// </summary>
        private bool INPUT(CodeExpression expr, Dictionary<string,object> args)
        {
            var match = Regex.Match(expr.ToString(), @"^InputType\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.INPUT] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.INPUT);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Same conversion as INPUT, stored under the OUTPUT key. SetDefaultArguments gives this
        /// key no default, so it is absent unless set here.
        /// </summary>
        private bool OUTPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = Regex.Match(expr.ToString(), @"^OutputType\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.OUTPUT] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.OUTPUT);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Same conversion as INPUT. When no Trigger entry is given, SetDefaultArguments stores
        /// EMPTY under this key.
        /// </summary>
        private bool TRIGGER(CodeExpression expr, Dictionary<string,object> args)
        {
            var match = Regex.Match(expr.ToString(), @"^Trigger\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.TRIGGER] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.TRIGGER);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Same conversion as INPUT, stored under CONNECT. Like OUTPUT, this key has no default
        /// value.
        /// </summary>
        private bool CONNECT(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = Regex.Match(expr.ToString(), @"^Connect\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.CONNECT] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.CONNECT);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Same conversion as INPUT. When no Initial entry is given, this key defaults to EMPTY.
        /// </summary>
        private bool INITIAL(CodeExpression expr, Dictionary<string,object> args)
        {
            var match = Regex.Match(expr.ToString(), @"^Initial\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.INITIAL] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.INITIAL);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Same conversion as INPUT. When no Busy entry is given, this key defaults to EMPTY.
        /// </summary>
        private bool BUSY(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = Regex.Match(expr.ToString(), @"^Busy\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                try
                {
                    string value = match.Result("${value}");
                    args[IoDirectTokens.BUSY] = EnumEx.GetValueFromDescription(value.ToLower(), typeof(IOArgumentType));
                }
                catch
                {
                    this.ERROR_INVALID_VALUE(expr, IoDirectTokens.BUSY);
                }
            }

            return match.Success;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// For each pin in the manager, this adds INPUT = PIN, TRIGGER = EMPTY, CURRENT_TYPE =
        /// NORMAL, INITIAL = EMPTY and BUSY = EMPTY wherever those keys are missing, and keeps
        /// values already parsed. OUTPUT, CONNECT, CURRENT and RESISTOR get no default. Because
        /// args is indexed without a null check, this relies on GetPin returning a dictionary for
        /// each pin in IoPins.
        /// </summary>
        private void SetDefaultArguments()
        {
            foreach (IoPin pin in this.PinManager.IoPins)
            {
                Dictionary<string, object> args;
                var used = this.PinManager.GetPin(pin,out args);

                if (!args.ContainsKey(IoDirectTokens.INPUT))
                    args[IoDirectTokens.INPUT] = IOArgumentType.PIN;

                if (!args.ContainsKey(IoDirectTokens.TRIGGER))
                    args[IoDirectTokens.TRIGGER] = IOArgumentType.EMPTY;

                if (!args.ContainsKey(IoDirectTokens.CURRENT_TYPE))
                    args[IoDirectTokens.CURRENT_TYPE] = IOArgumentType.NORMAL;

                if (!args.ContainsKey(IoDirectTokens.INITIAL))
                    args[IoDirectTokens.INITIAL] = IOArgumentType.EMPTY;

                if (!args.ContainsKey(IoDirectTokens.BUSY))
                    args[IoDirectTokens.BUSY] = IOArgumentType.EMPTY;
            }
        }
        #endregion

        #region RESISTOR
        /// <summary>
        /// Handles Input_Resistor = { {pin, strength}, ... }. Each element is cast to an array
        /// initializer and read at indexes 0 and 1, so each must be a pair. This does not check the
        /// pin's used type or existing arguments, so it can add RESISTOR to a pin that is already
        /// defined.
        /// </summary>
        private void VisitResistor(CodeVariableAssignStatement stmt)
        {
            var init = stmt.InitExpression as CodeArrayInitializerExpression;
            if (init == null)
            {
                this.ERROR_INVALID_EXPRESSION(stmt);
                return;
            }


            foreach (CodeArrayInitializerExpression expr in init.Initializers)
            {
                string name = expr.Initializers[0].ToString();
                string value = expr.Initializers[1].ToString().ToLower();
                IoPin pin;
                if (IoPin.Create(name, out pin) == false)
                {
                    // An unparsable pin name is reported against the statement name, and the
                    // remaining pairs are still handled.
                    this.ERROR_INVALID_VALUE(expr, new object[] { stmt.Name });
                    continue;
                }

                if (IsMatch(value, "strong"))
                {
                    Dictionary<string,object> args;
                    this.PinManager.GetPin(pin, out args);
                    if (args == null)
                    {
                        this.ERROR_PIN_NOT_EXIST(expr, pin);
                        continue;
                    }
                    // Only "strong" selects STRONG.
                    args[IoDirectTokens.RESISTOR] = IOArgumentType.STRONG;
                }
                else
                {
                    Dictionary<string, object> args;
                    this.PinManager.GetPin(pin, out args);
                    if (args == null)
                    {
                        this.ERROR_PIN_NOT_EXIST(expr, pin);
                        continue;
                    }

                    // Any value other than "strong" stores WEAK. If the value is not "weak"
                    // either, an error is also reported, so WEAK is the fallback.
                    args[IoDirectTokens.RESISTOR] = IOArgumentType.WEAK;
                    if (IsMatch(value, "weak") == false)
                        this.ERROR_INVALID_VALUE(expr, new object[] { stmt.Name });
                }
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Maps a Current value to its level. The CONSTANT_ and LARGE_ forms share the same levels;
        /// for example, both CONSTANT_83% and LARGE_83% map to S83. NORMAL is not in this table, so
        /// it stores no CURRENT entry.
        /// </summary>
        private static IDictionary<string, IOArgumentType> CurrentDict
        {
            get;
        } = new Dictionary<string, IOArgumentType> {
                        {"CONSTANT_33%", IOArgumentType.S33},
                        {"CONSTANT_50%", IOArgumentType.CONST_50},
                        {"CONSTANT_83%", IOArgumentType.S83},
                        {"CONSTANT_100%", IOArgumentType.CONST_100},
                        {"LARGE_33%", IOArgumentType.S33},
                        {"LARGE_50%", IOArgumentType.CONST_50},
                        {"LARGE_83%", IOArgumentType.S83},
                        {"LARGE_100%", IOArgumentType.CONST_100}
            };

        /// <summary>
        /// Maps a Current value to its type by prefix: CONSTANT_ values give SMALL, LARGE_ values
        /// give LARGE, and NORMAL gives NORMAL.
        /// </summary>
        private static IDictionary<string, IOArgumentType> CurrentTypeDict
        {
            get;
        } = new Dictionary<string, IOArgumentType> {
                        {"NORMAL", IOArgumentType.NORMAL},
                        {"CONSTANT_33%", IOArgumentType.SMALL},
                        {"CONSTANT_50%", IOArgumentType.SMALL},
                        {"CONSTANT_83%", IOArgumentType.SMALL},
                        {"CONSTANT_100%", IOArgumentType.SMALL},
                        {"LARGE_33%", IOArgumentType.LARGE},
                        {"LARGE_50%", IOArgumentType.LARGE},
                        {"LARGE_83%", IOArgumentType.LARGE},
                        {"LARGE_100%", IOArgumentType.LARGE}
            };

        #endregion
    }
}
