/*
 * Checks the statements of an I/O configuration section and records settings for each pin through
 * PinManager. VisitMethod walks the section in order and sends each assignment to Matrix, to
 * VisitResistor for Input_Resistor, or to VisitArgumentStatement for a named pin. A pin's array
 * items then go through a chain of key matchers (Direction, InputType, Trigger, Initial, Busy)
 * that write into the dictionary PinManager.GetPin returns for that pin. After the last statement,
 * SetDefaultArguments fills in keys that are still missing.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Variant of IOSectionVisitor where pull-up strength is set per pin through Input_Resistor,
    /// and input type, resistor, initial level and busy level get defaults.
    /// </summary>
    internal class NY4IOSectionVisitor : IOSectionVisitor
    {
        public NY4IOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        /// <summary>
        /// Handles one pin statement whose value is an array of "Key: value" items. It rejects, in
        /// order, a non-array value, an unparsable pin name, a pin PinManager does not know, a pin
        /// already configured and a pin already in use. Each rejection reports once and returns, so
        /// none of the items are applied.
        /// </summary>
        private void VisitArgumentStatement(CodeVariableAssignStatement stmt)
        {
            CodeArrayInitializerExpression expression = stmt.InitExpression as CodeArrayInitializerExpression;

            // IO设置语句的值必须是数组
            if (null == expression)
            {
                ERROR_INVALID_EXPRESSION(stmt);

                return;
            }

            // IO定义名称非法
            IoPin pin;
            if (!Quaneno.QCode.Core.IoPin.Create(stmt.Name, out pin))
            {
                ERROR_UNKNOWN_OPTION_NAME(stmt);

                return;
            }

            IOPinUsedType t;
            Dictionary<string, object> args;

            // GetPin returns how the pin is used and, through args, its settings dictionary; a
            // null dictionary marks an unknown pin.
            t = PinManager.GetPin(pin, out args);

            // IO端口不存在
            if (null == args)
            {
                ERROR_PIN_NOT_EXIST(stmt, pin);

                return;
            }

            // IO端口已经设置过了 (an Input_Resistor entry given earlier does not count)
            if (args.Count > (args.ContainsKey(IoDirectTokens.RESISTOR) ? 1 : 0))
            {
                // A lone RESISTOR entry may come from an earlier Input_Resistor line and is
                // tolerated: {RESISTOR} gives Count 1 against a limit of 1 and passes, while
                // {RESISTOR, INPUT} gives 2 and is reported here.
                ERROR_PIN_HAS_DEFINE(stmt, pin);

                return;
            }

            // IO 端口已经被使用
            if (t != IOPinUsedType.None)
            {
                // A pin whose used type is no longer None, for instance after an earlier Direction
                // of Input made it GpioInput, is refused even when its dictionary is still empty.
                ERROR_PIN_HAS_USED(stmt, pin);

                return;
            }

            // The first key that matches wins. Each matcher returns true on a key match even if it
            // then reports a bad value, so one item never yields both an invalid-value and an
            // unknown-option report.
            foreach (CodeExpression expr in expression.Initializers)
            {
                // 方向
                if (DIRECTION(expr, pin))
                {
                    continue;
                }

                // 输入类型
                if (INPUT(expr, args))
                {
                    continue;
                }

                // 触发强度
                if (TRIGGER(expr, args))
                {
                    continue;
                }

                // 初始化
                if (INITIAL(expr, args))
                {
                    continue;
                }

                // 占用
                if (BUSY(expr, args))
                {
                    continue;
                }

                ERROR_UNKNOWN_OPTION_NAME(expr);
            }
        }

        /// <summary>
        /// The pattern anchors the key at the start and captures the rest, e.g. "direction :
        /// Output" gives value "Output"; key case is ignored. Direction is not stored in args:
        /// Input changes the pin's used type in PinManager and Output leaves the pin unchanged.
        /// </summary>
        private bool DIRECTION(CodeExpression expr, IoPin pin)
        {
            Match match = Regex.Match(expr.ToString(), "^Direction\\s*:\\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                // 赋值字符串
                string value = match.Result("${value}");

                // 输入
                if (IsMatch(value, "Input"))
                {
                    PinManager.SetPin(pin, IOPinUsedType.GpioInput, false);
                }

                // 输出
                else if (IsMatch(value, "Output"))
                {
                    // nothing
                }

                // 无效
                else
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.DIRECTION);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Lowercases the text after "InputType:" and looks it up by description in IOArgumentType.
        /// Any exception is caught and reported as an invalid value, leaving INPUT unset so
        /// SetDefaultArguments later stores NORMAL.
        /// </summary>
        private bool INPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), "^InputType\\s*:\\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}").ToLower();

                    // 解析参数值
                    args[IoDirectTokens.INPUT] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));

                }
                catch
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.INPUT);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Same pattern for Trigger; a failed lookup leaves TRIGGER unset, and no default is filled
        /// in for it.
        /// </summary>
        private bool TRIGGER(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), "^Trigger\\s*:\\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}").ToLower();

                    // 解析参数值
                    args[IoDirectTokens.TRIGGER] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.TRIGGER);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Initial and Busy follow the same pattern; when absent or invalid, both end up HIGH
        /// through SetDefaultArguments.
        /// </summary>
        private bool INITIAL(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), "^Initial\\s*:\\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}").ToLower();

                    // 解析参数值
                    args[IoDirectTokens.INITIAL] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.INITIAL);
                }
            }

            return match.Success;
        }

        private bool BUSY(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), "^Busy\\s*:\\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}").ToLower();

                    // 解析参数值
                    args[IoDirectTokens.BUSY] = EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.BUSY);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Writes a key only when the dictionary lacks it, so values from pin statements and
        /// Input_Resistor stay in place. It runs over every pin in PinManager.IoPins, whether
        /// configured or not.
        /// </summary>
        private void SetDefaultArguments()
        {
            Dictionary<string, object> arguments;

            foreach (IoPin pin in PinManager.IoPins)
            {
                PinManager.GetPin(pin, out arguments);

                if (!arguments.ContainsKey(IoDirectTokens.INPUT))
                {
                    arguments[IoDirectTokens.INPUT] = IOArgumentType.NORMAL;
                }

                if (!arguments.ContainsKey(IoDirectTokens.RESISTOR))
                {
                    arguments[IoDirectTokens.RESISTOR] = IOArgumentType.WEAK;
                }

                if (!arguments.ContainsKey(IoDirectTokens.INITIAL))
                {
                    arguments[IoDirectTokens.INITIAL] = IOArgumentType.HIGH;
                }

                if (!arguments.ContainsKey(IoDirectTokens.BUSY))
                {
                    arguments[IoDirectTokens.BUSY] = IOArgumentType.HIGH;
                }
            }
        }

        /// <summary>
        /// Each item must itself be an array whose first entry is a pin name and whose second is
        /// weak or strong. An item that is not an array or has fewer than two entries is reported.
        /// </summary>
        private void VisitResistor(CodeVariableAssignStatement stmt)
        {
            CodeArrayInitializerExpression expression = stmt.InitExpression as CodeArrayInitializerExpression;

            // IO设置语句的值必须是数组
            if (null == expression)
            {
                ERROR_INVALID_EXPRESSION(stmt);

                return;
            }

            Dictionary<string, object> args;

            foreach (CodeExpression item in expression.Initializers)
            {
                // Each item is an inner array such as [pin, strong]; entries past the second are
                // ignored.
                CodeArrayInitializerExpression expr = item as CodeArrayInitializerExpression;
                if (null == expr || expr.Initializers.Count < 2)
                {
                    ERROR_INVALID_VALUE(item, stmt.Name);

                    continue;
                }

                // 获取数组第一个成语
                string name = expr.Initializers[0].ToString();
                string value = expr.Initializers[1].ToString();

                IoPin pin;
                if (!IoPin.Create(name, out pin))
                {
                    ERROR_INVALID_VALUE(expr, stmt.Name);

                    continue;
                }

                // 判断是否存在
                IOPinUsedType used = PinManager.GetPin(pin, out args);
                // Unlike a pin statement, an Input_Resistor entry is not refused for a pin that is
                // already defined or used.
                if (null == args)
                {
                    ERROR_PIN_NOT_EXIST(expr, pin);

                    continue;
                }

                // For pins whose used type is neither of these two values, an InputType of NORMAL
                // already in args is reported. It only sees an InputType set by a pin statement
                // earlier in the section, and the resistor is still stored after the report.
                if (used != IOPinUsedType.P0_1_弱上拉_下降触发_禁用_高
                    && used != IOPinUsedType.P1_6_弱上拉_下降触发_无唤醒_高)
                {
                    if (args.ContainsKey(IoDirectTokens.INPUT) && (IOArgumentType)args[IoDirectTokens.INPUT] == IOArgumentType.NORMAL)
                    {
                        ERROR_INVALID_VALUE(expr, stmt.Name);
                    }
                }

                if (IsMatch(value, "weak"))
                {
                    args[IoDirectTokens.RESISTOR] = IOArgumentType.WEAK;
                }
                else
                {
                    // Any value other than weak is stored as STRONG; text that is not strong
                    // either is reported but still leaves STRONG.
                    args[IoDirectTokens.RESISTOR] = IOArgumentType.STRONG;

                    if (!IsMatch(value, "strong"))
                    {
                        ERROR_INVALID_VALUE(expr, stmt.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Non-assignment statements are reported and skipped. Names are tried as Matrix, then
        /// Input_Resistor, and anything else is treated as a pin name. Defaults come last so they
        /// never replace explicit settings.
        /// </summary>
        protected override void VisitMethod()
        {
            foreach (CodeStatement stmt in CurrentSection.Statements)
            {
                CodeVariableAssignStatement ss = stmt as CodeVariableAssignStatement;

                if (null == ss)
                {
                    ERROR_INVALID_EXPRESSION(stmt);

                    continue;
                }

                if (IsMatch(ss.Name, "Matrix"))
                {
                    Matrix(ss);
                }
                else if (IsMatch(ss.Name, "Input_Resistor"))
                {
                    VisitResistor(ss);
                }
                else
                {
                    VisitArgumentStatement(ss);
                }
            }

            // 设置所有引脚默认参数值.没设置的按默认值处理
            SetDefaultArguments();
        }
    }
}
