/*
 * Reads a chip's IO section, where each assignment is a touch-pad group, an option token from
 * Service's table, or a per-pin argument list named after the pin. VisitMethod first sorts the
 * statements. It then runs the matrix, touch-key count and input-voltage handlers, then the queued
 * pin statements, then fills default arguments for every pin, and finally applies the
 * input-resistor list. All steps share PinManager's per-pin use type and argument dictionary, so
 * order matters: pins claimed by touch groups or the matrix are rejected by later pin statements,
 * and the resistor step relies on defaults being present.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Util;
using Quaneno.QCode.Parser.Service;

using T = Quaneno.QCode.Core.Token.Tokens_IO;
using Core = Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>　QCodeのIO部専用のビジター　 </summary>
    class NX1IOSectionVisitor : IOSectionVisitor
    {
        #region [- フィールド群 -]

        /// <summary>　ピン引数の代入ステートメント　 </summary>
        internal List<CodeVariableAssignStatement> ArgStatements { get; private set; }

        #endregion [- フィールド群 -]

        #region [- 構築 -]

        /// <summary>　コンストラクタ　 </summary>
        /// <param name="visitor">　QCodeビジター　</param>
        public NX1IOSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // VisitMethod collects the per-pin assignment statements here and processes them only
            // after the matrix and touch handlers have claimed their pins.
            ArgStatements = new List<CodeVariableAssignStatement>();
            // Statement names found in this table are handled as section options through
            // Visit(method, token). Every other assignment, apart from a touch group, is taken to
            // be a pin argument list.
            Service = new CodeVariableAssignStmtService()
            {
                TokenTable = new List<string>()
                { 
                    T.Directkey_Queue_Length,
                    T.Input_Resistor,
                    T.Input_Voltage,
                    T.Matrix,        
                    T.Matrixkey_Queue_Length,
                    T.TouchKey
                }
            };
        }

        #endregion [- 構築 -]

        #region [- プロパティ群 -]

        /// <summary>　サービス　</summary>
        internal CodeVariableAssignStmtService Service { get; private set; }

        #endregion [- プロパティ群 -]

        #region [- メソッド群 -]

        /// <summary>
        /// 引数で渡されるメソッドを実行します。
        /// </summary>
        /// <param name="method">　実行するデリゲート　</param>
        /// <param name="token">　このトークンを解析します　</param>
        internal void Visit(Action<CodeVariableAssignStatement> method, string token)
        {
            CodeVariableAssignStatement stmt;

            // When the service finds no statement for the token, nothing runs and the related
            // state stays as it was. Any exception from the handler becomes an error on that
            // statement, carrying the exception's message, so one malformed option does not stop
            // the remaining steps of VisitMethod.
            if (this.Service.GetStatement(token, out stmt))
            {
                try
                {

                    method.Invoke(stmt);
                }
                catch (Exception e)
                {
                    Visitor.ERROR(e.Message, stmt);
                }
            }
        }

        protected override void Matrix(CodeVariableAssignStatement stmt)
        {
            // The value must be an array of arrays, with inputs first and outputs second, as in
            // {{a, b}, {c, d}}. Any other shape is reported against the whole expression.
            var values = stmt.InitExpression as CodeArrayInitializerExpression;
            CodeArrayInitializerExpression input, output;
            if (values != null && (input = values.Initializers[0] as CodeArrayInitializerExpression) != null
                && (output = values.Initializers[1] as CodeArrayInitializerExpression) != null)
            {
                for (int i = 0; i < input.Initializers.Count; i++)
                {
                    var expr = input.Initializers[i];
                    Core.IoPin pin;
                    // A name that IoPin.Create cannot parse is reported. All registration sits in
                    // the else branch, so nothing is marked for that name.
                    if (!Core.IoPin.Create(expr.ToString(), out pin))
                    {
                        ERROR_INVALID_MATRIX_VALUE(expr);
                    }
                    else
                    {
                        // An input must be a pin PinManager contains; unlike the outputs, there is
                        // no GND exception here.
                        if (!PinManager.ContainsPin(pin))
                        {
                            ERROR_INVALID_MATRIX_VALUE(expr);
                            continue;
                        }
                        else
                        {
                            Dictionary<string, object> inside;
                            var used = PinManager.GetPin(pin, out inside);
                            // A pin already used as VDD or by a touch pad can never join the matrix.
                            if (used == Core.IOPinUsedType.VDD || used == Core.IOPinUsedType.Touch)
                            {
                                ERROR_INVALID_MATRIX_VALUE(expr);
                                continue;
                            }
                        }
                        // Marking the pin KeyMatrixInput is what makes a later argument statement
                        // for the same pin fail with the pin-used error, since ArgumentStatement
                        // runs after Matrix.
                        PinManager.SetPin(pin, Core.IOPinUsedType.KeyMatrixInput);
                        PinManager.MatrixInputs.Add(pin);
                    }
                }
                for (int i = 0; i < output.Initializers.Count; i++)
                {
                    var expr = output.Initializers[i];
                    Core.IoPin pin;
                    if (!Core.IoPin.Create(expr.ToString(), out pin))
                    {
                        ERROR_INVALID_MATRIX_VALUE(expr);
                    }
                    else
                    {
                        // GND is accepted as an output even when PinManager does not contain it.
                        // Any other unknown output is reported and skipped.
                        if (PinManager.ContainsPin(pin) == false && pin != Core.IoPin.GND)
                        {
                            ERROR_INVALID_MATRIX_VALUE(expr);
                            continue;
                        }
                        else
                        {
                            Dictionary<string, object> inside;
                            var used = PinManager.GetPin(pin, out inside);
                            if (used == Core.IOPinUsedType.VDD || used == Core.IOPinUsedType.Touch)
                            {
                                ERROR_INVALID_MATRIX_VALUE(expr);
                                continue;
                            }
                        }
                        PinManager.SetPin(pin, Core.IOPinUsedType.KeyMatrixOutput);
                        PinManager.MatrixOutputs.Add(pin);
                    }
                }
            }
            else
            {
                ERROR_INVALID_MATRIX_VALUE(stmt.InitExpression);
            }
        }

        protected void TouchKey(CodeVariableAssignStatement stmt)
        {
            int count;
            // Nothing further happens unless GetValue yields an integer. On a chip without
            // touch-key support, the statement is reported as an unknown option rather than a bad
            // value. Only the upper bound is checked: 16 is stored and 17 is an error.
            if (GetValue(stmt, out count))
            {
                if (Visitor.ParseInfo.CurrentChip.Supports(Core.Service.Chip.QCodeFunction.TouchKey))
                {
                    if (count <= 16)
                    {
                        Visitor.ParseInfo.TouchKey.Count = count;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(stmt);
                    }
                }
                else
                {
                    ERROR_UNKNOWN_OPTION_NAME(stmt);
                }
            }
        }

        protected void TouchGroup(CodeVariableAssignStatement stmt)
        {
            // Touch groups are handled while VisitMethod walks the statements, before Matrix runs.
            // The pins claimed here are therefore already marked Touch when the matrix rejects
            // touch pins.
            var initExpr = stmt.InitExpression as CodeArrayInitializerExpression;
            if (initExpr == null)
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }
            if (!Visitor.ParseInfo.CurrentChip.Supports(Core.Service.Chip.QCodeFunction.TouchKey))
            {
                ERROR_UNKNOWN_OPTION_NAME(stmt);
                return;
            }

            // Each item is a "Key: value" pair, matched case-insensitively against PIN0, PIN1,
            // Diff0 and Diff1. An item matching none of these is silently ignored. The continue
            // after each branch keeps an item from being tested against later patterns.
            var touch = new Core.TouchPAD();
            foreach (var expr in initExpr.Initializers)
            {
                var text = expr.ToString();
                var match = Regex.Match(text, @"^PIN0\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    Core.IoPin pin;
                    if (Core.IoPin.Create(match.Result("${value}"), out pin))
                    {
                        Dictionary<string, object> inside;
                        var used = PinManager.GetPin(pin, out inside);
                        // A pin is taken only if its use type is still None. It is then marked
                        // Touch at once, so a later group naming the same pin gets the pin-used
                        // error.
                        if (used != Core.IOPinUsedType.None)
                        {
                            ERROR_PIN_HAS_USED(expr, pin);
                        }
                        else
                        {
                            touch.PIN0 = pin;
                            PinManager.SetPin(pin, Core.IOPinUsedType.Touch);
                        }
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(expr, "PIN0");
                    }
                    continue;
                }
                match = Regex.Match(text, @"^PIN1\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    Core.IoPin pin;
                    if (Core.IoPin.Create(match.Result("${value}"), out pin))
                    {
                        Dictionary<string, object> inside;
                        var used = PinManager.GetPin(pin, out inside);
                        if (used != Core.IOPinUsedType.None)
                        {
                            ERROR_PIN_HAS_USED(expr, pin);
                        }
                        else
                        {
                            PinManager.SetPin(pin, Core.IOPinUsedType.Touch);
                            touch.PIN1 = pin;
                        }
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(expr, "PIN1");
                    }
                    continue;
                }
                match = Regex.Match(text, @"^Diff0\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    uint diffCount;
                    // A diff value must parse as an unsigned integer from 10 to 2000000 inclusive.
                    // "Diff0: 500" is stored, while "Diff0: 5" or "Diff0: -1" is reported.
                    if (uint.TryParse(match.Result("${value}"), out diffCount) && (diffCount >= 10 && diffCount <= 2000000))
                    {
                        touch.DiffCount0 = diffCount;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(expr, "Diff0");
                    }
                    continue;
                }
                match = Regex.Match(text, @"^Diff1\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    uint diffCount;
                    if (uint.TryParse(match.Result("${value}"), out diffCount) && (diffCount >= 10 && diffCount <= 2000000))
                    {
                        touch.DiffCount1 = diffCount;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(expr, "Diff1");
                    }
                }
            }

            // The pad is added only when its Valid check passes. Pins marked Touch above stay
            // marked either way.
            if (touch.Valid)
            {
                Visitor.ParseInfo.TouchKey.Keys.Add(touch);
            }
        }

        protected void ArgumentStatement(CodeVariableAssignStatement stmt)
        {
            // Handles one statement of the form PinName = {Option: value, ...}; the statement name
            // itself must parse as a pin.
            var initExpr = stmt.InitExpression as CodeArrayInitializerExpression;
            if (initExpr == null)
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }
            #region Pin
            Core.IoPin pin;
            if (!Core.IoPin.Create(stmt.Name, out pin))
            {
                ERROR_UNKNOWN_OPTION_NAME(stmt);
                return;
            }
            var used = PinManager.GetPin(pin, out var args);
            if (args == null || !PinManager.ContainsPin(pin))
            {
                ERROR_PIN_NOT_EXIST(stmt, pin);
                return;
            }
            // The defaults written below make the dictionary non-empty, so a non-empty one means
            // an earlier statement already configured this pin. A second statement for the same
            // pin therefore gets the already-defined error.
            if (args.Count > 0)
            {
                ERROR_PIN_HAS_DEFINE(stmt, pin);
                return;
            }
            // Pins already taken by the matrix or a touch group are rejected here.
            if (used != Core.IOPinUsedType.None)
            {
                ERROR_PIN_HAS_USED(stmt, pin);
                return;
            }
            // Defaults are filled in before the options are read, so each option overwrites only
            // its own default. Connect gets no default.
            if (args.ContainsKey(Core.IoDirectTokens.INPUT) == false)
                args[Core.IoDirectTokens.INPUT] = Core.IOArgumentType.MOS;
            if (args.ContainsKey(Core.IoDirectTokens.TRIGGER) == false)
                args[Core.IoDirectTokens.TRIGGER] = Core.IOArgumentType.Rising;
            if (args.ContainsKey(Core.IoDirectTokens.CURRENT_TYPE) == false)
                args[Core.IoDirectTokens.CURRENT_TYPE] = Core.IOArgumentType.NORMAL;
            if (args.ContainsKey(Core.IoDirectTokens.INITIAL) == false)
                args[Core.IoDirectTokens.INITIAL] = Core.IOArgumentType.LOW;
            if (args.ContainsKey(Core.IoDirectTokens.BUSY) == false)
                args[Core.IoDirectTokens.BUSY] = Core.IOArgumentType.Rising;
            if (args.ContainsKey(Core.IoDirectTokens.RESISTOR) == false)
                args[Core.IoDirectTokens.RESISTOR] = Core.IOArgumentType.WEAK;


            #endregion Pin

            foreach (var expr in initExpr.Initializers)
            {
                // The parsers are tried in order, and || stops at the first one whose key pattern
                // matches. Each returns true on a key match even when the value is bad. A bad
                // value therefore gets one invalid-value error and not a further unknown-option
                // error.
                if (DIRECTION(expr, pin)
                    || INPUT(expr, args)
                    || TRIGGER(expr, args)
                    || CONNECT(expr, args)
                    || CURRENT_TYPE(expr, args)
                    || INITIAL(expr, args)
                    || BUSY(expr, args))
                {
                    continue;
                }
                ERROR_UNKNOWN_OPTION_NAME(expr);
            }
        }

        private bool DIRECTION(CodeExpression expr, Core.IoPin pin)
        {
            var match = Regex.Match(expr.ToString(), @"^Direction\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                var text = match.Result("${value}");
                // Only Input changes the pin's use type, setting it to GpioInput. Output is
                // accepted but leaves the use type unchanged, and any other value is an error.
                if (IsMatch(text, "Input"))
                {
                    PinManager.SetPin(pin, Core.IOPinUsedType.GpioInput);
                }
                else if (!IsMatch(text, "Output"))
                {
                    ERROR_INVALID_VALUE(expr, Core.IoDirectTokens.DIRECTION);
                }
            }
            return match.Success;
        }

        private bool INPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = Regex.Match(expr.ToString(), @"^InputType\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    // The value is lower-cased and converted by GetValueFromDescription against
                    // IOArgumentType. If that conversion throws, the error is reported and the
                    // dictionary keeps its earlier entry, which is the MOS default set in
                    // ArgumentStatement.
                    var text = match.Result("${value}").ToLower();
                    args[Core.IoDirectTokens.INPUT] = text.GetValueFromDescription(typeof(Core.IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, Core.IoDirectTokens.INPUT);
                }
            }
            return match.Success;
        }

        private bool TRIGGER(CodeExpression expr, Dictionary<string, object> args)
        {
            // Same conversion as INPUT, stored under TRIGGER; a failed value keeps the Rising
            // default.
            var match = Regex.Match(expr.ToString(), @"^Trigger\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var text = match.Result("${value}").ToLower();
                    args[Core.IoDirectTokens.TRIGGER] = text.GetValueFromDescription(typeof(Core.IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, Core.IoDirectTokens.TRIGGER);
                }
            }
            return match.Success;
        }

        private bool CONNECT(CodeExpression expr, Dictionary<string, object> args)
        {
            // Stored under CONNECT, which has no default. A failed value leaves the key absent
            // unless an earlier Connect item in the same list set it.
            var match = Regex.Match(expr.ToString(), @"^Connect\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var text = match.Result("${value}").ToLower();
                    args[Core.IoDirectTokens.CONNECT] = text.GetValueFromDescription(typeof(Core.IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, Core.IoDirectTokens.CONNECT);
                }
            }
            return match.Success;
        }

        private bool CURRENT_TYPE(CodeExpression expr, Dictionary<string, object> args)
        {
            // The source key is Current, stored under CURRENT_TYPE; a failed value keeps the
            // NORMAL default.
            var match = Regex.Match(expr.ToString(), @"^Current\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var text = match.Result("${value}").ToLower();
                    args[Core.IoDirectTokens.CURRENT_TYPE] = text.GetValueFromDescription(typeof(Core.IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, Core.IoDirectTokens.CURRENT_TYPE);
                }
            }
            return match.Success;
        }

        private bool INITIAL(CodeExpression expr, Dictionary<string, object> args)
        {
            // A failed value keeps the LOW default.
            var match = Regex.Match(expr.ToString(), @"^Initial\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var text = match.Result("${value}").ToLower();
                    args[Core.IoDirectTokens.INITIAL] = text.GetValueFromDescription(typeof(Core.IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, Core.IoDirectTokens.INITIAL);
                }
            }
            return match.Success;
        }

        private bool BUSY(CodeExpression expr, Dictionary<string, object> args)
        {
            // A failed value keeps the Rising default.
            var match = Regex.Match(expr.ToString(), @"^Busy\s*:\s*(?<value>(.+))$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var text = match.Result("${value}").ToLower();
                    args[Core.IoDirectTokens.BUSY] = text.GetValueFromDescription(typeof(Core.IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, Core.IoDirectTokens.BUSY);
                }
            }
            return match.Success;
        }

        protected void Resistor(CodeVariableAssignStatement stmt)
        {
            // Expects an array of pairs, each {pin, setting}. The foreach casts each element to an
            // array initializer, so an element of another kind throws. Visit then reports that as
            // one error and the remaining pairs are not read.
            var pinExpressions = stmt.InitExpression as CodeArrayInitializerExpression;
            if (pinExpressions == null)
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }
            foreach (CodeArrayInitializerExpression expr in pinExpressions.Initializers)
            {
                var pinName = expr.Initializers[0].ToString();
                // The setting text is lower-cased before it is matched below.
                var values = expr.Initializers[1].ToString().ToLower();
                Core.IoPin pin;
                if (!Core.IoPin.Create(pinName, out pin))
                {
                    ERROR_INVALID_VALUE(expr, stmt.Name);
                    continue;
                }
                if (PinManager.ContainsPin(pin) == false)
                {
                    ERROR_PIN_NOT_EXIST(expr, pin);
                    continue;
                }
                Dictionary<string, object> args;
                var used = PinManager.GetPin(pin, out args);
                if (args == null)
                {
                    ERROR_PIN_NOT_EXIST(expr, pin);
                    continue;
                }
                // A pin outside the key matrix whose input type is MOS gets an invalid-value
                // error, but the entry is not skipped, and the resistor setting below is still
                // written. Resistor runs after SetDefaultArguments, so a pin with no argument
                // statement carries the MOS default by this point.
                if (used != Core.IOPinUsedType.KeyMatrixInput
                    && used != Core.IOPinUsedType.KeyMatrixOutput
                    && args.ContainsKey(Core.IoDirectTokens.INPUT)
                    && ((Core.IOArgumentType)args[Core.IoDirectTokens.INPUT]) == Core.IOArgumentType.MOS)
                {
                    ERROR_INVALID_VALUE(expr, stmt.Name);
                }
                // "weak" stores WEAK. Any other text stores STRONG, and text other than "strong"
                // is also reported as invalid.
                if (IsMatch(values, "weak"))
                {
                    args[Core.IoDirectTokens.RESISTOR] = Core.IOArgumentType.WEAK;
                }
                else
                {
                    args[Core.IoDirectTokens.RESISTOR] = Core.IOArgumentType.STRONG;
                    if (IsMatch(values, "strong") == false)
                    {

                        ERROR_INVALID_VALUE(expr, stmt.Name);
                    }
                }
            }
        }

        protected void InputVoltage(CodeVariableAssignStatement stmt)
        {
            string text;
            if (GetValue(stmt, out text))
            {
                // CMOS or VIH7_VIL3 selects CMOS, and TTL or VIH5_VIL2 selects TTL. Anything else
                // is reported and leaves the previous setting.
                if (IsMatch(text, "CMOS") || IsMatch(text, "VIH7_VIL3"))
                {
                    ParseInfo.IoPinManager.InputVoltage = Core.VoltageType.CMOS;
                }
                else if (IsMatch(text, "TTL") || IsMatch(text, "VIH5_VIL2"))
                {
                    ParseInfo.IoPinManager.InputVoltage = Core.VoltageType.TTL;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        protected void SetDefaultArguments()
        {
            // Gives each pin in PinManager.IoPins the same defaults that ArgumentStatement sets,
            // so pins with no argument statement, including matrix and touch pins, also end with
            // these keys. Existing entries are never overwritten.
            foreach (var pin in PinManager.IoPins)
            {
                Dictionary<string, object> args;
                var used = PinManager.GetPin(pin, out args);
                if (args.ContainsKey(Core.IoDirectTokens.INPUT) == false)
                    args[Core.IoDirectTokens.INPUT] = Core.IOArgumentType.MOS;
                if (args.ContainsKey(Core.IoDirectTokens.TRIGGER) == false)
                    args[Core.IoDirectTokens.TRIGGER] = Core.IOArgumentType.Rising;
                if (args.ContainsKey(Core.IoDirectTokens.CURRENT_TYPE) == false)
                    args[Core.IoDirectTokens.CURRENT_TYPE] = Core.IOArgumentType.NORMAL;
                if (args.ContainsKey(Core.IoDirectTokens.INITIAL) == false)
                    args[Core.IoDirectTokens.INITIAL] = Core.IOArgumentType.LOW;
                if (args.ContainsKey(Core.IoDirectTokens.BUSY) == false)
                    args[Core.IoDirectTokens.BUSY] = Core.IOArgumentType.Rising;
                if (args.ContainsKey(Core.IoDirectTokens.RESISTOR) == false)
                    args[Core.IoDirectTokens.RESISTOR] = Core.IOArgumentType.WEAK;
            }
        }

        protected override void VisitMethod()
        {
            // This first pass only sorts the statements. Touch groups are processed at once, table
            // tokens are left for Visit, and the rest are queued as pin argument statements.
            // Statements that are not assignments are errors.
            foreach (var stmt in CurrentSection.Statements)
            {
                var as_stmt = stmt as CodeVariableAssignStatement;
                if (as_stmt != null)
                {
                    if (IsMatch(as_stmt, T.TouchGroup))
                    {
                        TouchGroup(as_stmt);
                    }
                    else if (!this.Service.IsMatch(as_stmt))
                    {
                        ArgStatements.Add(as_stmt);
                    }
                }
                else
                {
                    ERROR_INVALID_EXPRESSION(stmt);
                }
            }

            // Matrix must run before the queued pin statements, so matrix pins are already marked
            // used when ArgumentStatement checks them.
            Visit(Matrix, T.Matrix);
            Visit(TouchKey, T.TouchKey);
            Visit(InputVoltage, T.Input_Voltage);

            foreach (var stmt in ArgStatements)
            {
                ArgumentStatement(stmt);
            }

            // デフォルト引数を設定
            SetDefaultArguments();

            // Resistor runs last, after the defaults. Its MOS check therefore sees an INPUT entry
            // even for pins no statement configured, and its RESISTOR value replaces the WEAK
            // default.
            Visit(Resistor, T.Input_Resistor);
        }

        #endregion [- メソッド群 -]
    }
}
