/*
 * Checks an I/O configuration section and records pin settings through PinManager, with a
 * drive-current option and a single Input_Resistor value kept on PinManager. VisitMethod
 * dispatches each assignment to Matrix, VisitResistor or VisitArgumentStatement. The pin handler
 * runs each array item through key matchers that write into the dictionary PinManager.GetPin
 * returns for that pin. SetDefaultArguments then fills keys that no statement set.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.Util;
using Quaneno.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Variant of IOSectionVisitor adding the Current key and checking the chip before accepting a
    /// CTMU input type.
    /// </summary>
    internal class NY5IOSectionVisitor : IOSectionVisitor
    {
        public NY5IOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        /// <summary>
        /// Rejects, in order, a non-array value, a bad pin name, an unknown pin, a pin already
        /// configured and a pin already in use. Any entry in the pin's dictionary counts as a prior
        /// definition, since Input_Resistor here does not write into it.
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

            t = PinManager.GetPin(pin, out args);

            // IO端口不存在
            if (null == args)
            {
                ERROR_PIN_NOT_EXIST(stmt, pin);

                return;
            }

            // IO端口已经设置过了
            if (args.Count > 0)
            {
                ERROR_PIN_HAS_DEFINE(stmt, pin);

                return;
            }

            // IO 端口已经被使用
            if (t != IOPinUsedType.None)
            {
                ERROR_PIN_HAS_USED(stmt, pin);

                return;
            }

            // Current sits between Trigger and Initial in the chain. A matcher claims the item on
            // a key match even when the value is bad, so the unknown-option report below fires
            // only for an unrecognised key.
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

                // 驱动电流
                if (CURRENT_TYPE(expr, args))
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
        /// Input marks the pin as GpioInput in PinManager, Output changes nothing and anything else
        /// is reported; no Direction value is stored in args.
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
        /// The lowercased value is looked up by description in IOArgumentType and cast. Any
        /// exception from lookup or cast reports an invalid value and leaves INPUT unset, and
        /// SetDefaultArguments fills in no INPUT default.
        /// </summary>
        private bool INPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), "^InputType\\s*:\\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    // 解析参数值
                    IOArgumentType type = (IOArgumentType)EnumEx.GetValueFromDescription(
                        match.Result("${value}").ToLower(),
                        typeof(IOArgumentType));

                    // 芯片不支持CTMU时不能使用CTMU输入
                    if (type == IOArgumentType.CTMU && !ParseInfo.CurrentChip.Supports(HardwareFunction.CTMU))
                    {
                        // A CTMU request on a chip without CTMU support is reported, and 施密特 is
                        // stored in its place.
                        type = IOArgumentType.施密特;

                        ERROR_INVALID_VALUE(expr, IoDirectTokens.INPUT);
                    }

                    args[IoDirectTokens.INPUT] = type;
                }
                catch (Exception exc)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.INPUT);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Same lookup as INPUT without the chip check; TRIGGER gets no default.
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
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.TRIGGER);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Reads the drive-current option, e.g. "current : Large" is looked up as "large". If
        /// absent or invalid, SetDefaultArguments later stores LARGE.
        /// </summary>
        private bool CURRENT_TYPE(CodeExpression expr, Dictionary<string, object> args)
        {
            Match match = Regex.Match(expr.ToString(), "^Current\\s*:\\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    string value = match.Result("${value}").ToLower();

                    // 解析参数值
                    args[IoDirectTokens.CURRENT_TYPE] = EnumEx.GetValueFromDescription(
                        value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.CURRENT_TYPE);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Initial and Busy use the same lookup; when absent or invalid both end up HIGH.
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
                catch (Exception)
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
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.BUSY);
                }
            }

            return match.Success;
        }

        /// <summary>
        /// Sets one resistor strength on PinManager rather than per pin. The whole value is
        /// lowercased, so "Weak" counts as weak; other text is reported and, like strong, stored as
        /// STRONG. A later Input_Resistor statement overwrites an earlier one.
        /// </summary>
        private void VisitResistor(CodeVariableAssignStatement stmt)
        {
            string value = stmt.InitExpression.ToString().ToLower();

            if (value != "weak" && value != "strong")
            {
                ERROR_INVALID_VALUE(stmt, "Input_Resistor");
            }

            if (value == "weak")
            {
                PinManager.InputResistor = IOArgumentType.WEAK;
            }

            else
            {
                PinManager.InputResistor = IOArgumentType.STRONG;
            }
        }

        /// <summary>
        /// Runs after all statements and adds only missing keys: CURRENT_TYPE LARGE, INITIAL HIGH,
        /// BUSY HIGH.
        /// </summary>
        private void SetDefaultArguments()
        {
            Dictionary<string, object> arguments;

            foreach (IoPin pin in PinManager.IoPins)
            {
                PinManager.GetPin(pin, out arguments);

                if (!arguments.ContainsKey(IoDirectTokens.CURRENT_TYPE))
                {
                    arguments[IoDirectTokens.CURRENT_TYPE] = IOArgumentType.LARGE;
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
        /// Non-assignment statements are reported and skipped; names go to Matrix, then
        /// Input_Resistor, and anything else to the pin handler. Defaults come last so they never
        /// replace explicit settings.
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
