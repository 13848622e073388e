/*
 * Turns the assignments of one IO-expander section into settings on ParseInfo.IoExpander: the
 * shared SDA/SCL pins, the four chips EXP0 to EXP3, and each chip's individual pins. VisitMethod
 * first sorts the statements. Assignments whose names the Service knows are setting tokens, and
 * every other assignment is deferred as a pin definition. Each setting token is then handed to its
 * handler through Visit in a fixed order. The deferred pin statements are routed to a chip by port
 * and given their options in Args, and SetDefaultArguments finally fills in any pin option left
 * unset. Problems are reported through the ERROR_ helpers and Visitor.ERROR, attached to the
 * offending statement or expression.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;

using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.IOExpander
{
    /// <summary>
    /// Visitor for the NX1 IO-expander section. It works on members of IOSectionVisitor
    /// (CurrentSection, ParseInfo, PinManager, GetValue, IsMatch and the ERROR_ helpers) and keeps
    /// its own state in PinStatements and Service.
    /// </summary>
    class IOExpanderVisitor_NX1 : IOSectionVisitor
    {
        /// <summary>
        /// Assignments whose names are not in the token table, kept in section order. They are
        /// handled by Pin only after every setting handler has run, because Pin reads each chip's
        /// Enable flag, which those handlers set.
        /// </summary>
        internal List<CodeVariableAssignStatement> PinStatements { get; } = new List<CodeVariableAssignStatement>();

        public IOExpanderVisitor_NX1(QCodeCodeVisitor visitor) : base(visitor)
        {
            // Names in this table are kept out of PinStatements by VisitMethod. Visit later asks
            // the service for the statement stored under one of these names.
            this.Service = new CodeVariableAssignStmtService()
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
                    "IO_Expander_Matrix_Debounce",
                    "IO_Expander_Matrix_PowerOnTrigger",
                    "IO_Expander0",
                    "IO_Expander0_Direct_PowerOnTrigger",
                    "IO_Expander0_HW_PWM_FrameRate",
                    "IO_Expander0_Matrix",
                    "IO_Expander1",
                    "IO_Expander1_Direct_PowerOnTrigger",
                    "IO_Expander1_HW_PWM_FrameRate",
                    "IO_Expander1_Matrix",
                    "IO_Expander2",
                    "IO_Expander2_Direct_PowerOnTrigger",
                    "IO_Expander2_HW_PWM_FrameRate",
                    "IO_Expander2_Matrix",
                    "IO_Expander3",
                    "IO_Expander3_Direct_PowerOnTrigger",
                    "IO_Expander3_HW_PWM_FrameRate",
                    "IO_Expander3_Matrix"
                }
            };
        }

        /// <summary>
        /// Shared by the sorting loop in VisitMethod, through IsMatch, and by Visit, through
        /// GetStatement. It therefore decides both what counts as a setting and which statement a
        /// handler receives.
        /// </summary>
        internal CodeVariableAssignStmtService Service { get; }

        #region override
        /// <summary>
        /// The steps must run in this order: sort statements, apply settings, route pins, then fill
        /// defaults. Pin needs the Enable flags, and SetDefaultArguments must not overwrite options
        /// that Args set from the source.
        /// </summary>
        protected override void VisitMethod()
        {
            // Every statement in this section must be an assignment. Anything else gets an
            // invalid-expression error and is otherwise ignored.
            foreach (var stmt in this.CurrentSection.Statements)
            {
                var assign = stmt as CodeVariableAssignStatement;
                
                if (assign != null)
                {
                    // A name outside the token table is treated as a pin name such as a port and
                    // foot, and is parsed later by Pin.
                    if (!this.Service.IsMatch(assign))
                    {
                        this.PinStatements.Add(assign);
                    }
                }
                else
                {
                    // The loop continues after this report, so one bad statement does not hide
                    // errors in the statements after it.
                    ERROR_INVALID_EXPRESSION(stmt);
                }
            }

            // Handlers run in this order whatever order the source uses. When a token is absent,
            // Visit skips its handler and the chip keeps its previous value.
            Visit(this.SDA, "IO_Expander_SDA");
            Visit(this.SCL, "IO_Expander_SCL");
            // The three shared tokens (direct debounce, matrix debounce and matrix power-on
            // trigger) are stored by their handlers on EXP0's settings only.
            Visit(this.EXP0_Debounce, "IO_Expander_Direct_Debounce");
            Visit(this.EXP0_Matrix_Debounce, "IO_Expander_Matrix_Debounce");
            Visit(this.EXP0_Matrix_PowerOn, "IO_Expander_Matrix_PowerOnTrigger");
            // Each chip's Matrix handler runs here, before any pin statement. Its SetPin claims
            // are therefore already in place when Args checks GetPin for the same pins.
            Visit(this.EXP0, "IO_Expander0");
            Visit(this.EXP0_PowerOn, "IO_Expander0_Direct_PowerOnTrigger");
            Visit(this.EXP0_FrameRate, "IO_Expander0_HW_PWM_FrameRate");
            Visit(this.EXP0_Matrix, "IO_Expander0_Matrix");
            Visit(this.EXP1, "IO_Expander1");
            Visit(this.EXP1_PowerOn, "IO_Expander1_Direct_PowerOnTrigger");
            Visit(this.EXP1_FrameRate, "IO_Expander1_HW_PWM_FrameRate");
            Visit(this.EXP1_Matrix, "IO_Expander1_Matrix");
            Visit(this.EXP2, "IO_Expander2");
            Visit(this.EXP2_PowerOn, "IO_Expander2_Direct_PowerOnTrigger");
            Visit(this.EXP2_FrameRate, "IO_Expander2_HW_PWM_FrameRate");
            Visit(this.EXP2_Matrix, "IO_Expander2_Matrix");
            Visit(this.EXP3, "IO_Expander3");
            Visit(this.EXP3_PowerOn, "IO_Expander3_Direct_PowerOnTrigger");
            Visit(this.EXP3_FrameRate, "IO_Expander3_HW_PWM_FrameRate");
            Visit(this.EXP3_Matrix, "IO_Expander3_Matrix");


            // Deferred pin statements are processed only now, once all four Enable tokens have
            // been applied, so Pin's routing can test them.
            foreach(var stmt in this.PinStatements)
            {
                Pin(stmt);
            }

            // Defaults come last so they only fill keys that Args left empty. Chips that are not
            // enabled are skipped inside SetDefaultArguments.
            SetDefaultArguments(ParseInfo.IoExpander.EXP0);
            SetDefaultArguments(ParseInfo.IoExpander.EXP1);
            SetDefaultArguments(ParseInfo.IoExpander.EXP2);
            SetDefaultArguments(ParseInfo.IoExpander.EXP3);
        }
        #endregion

        #region visit        
        /// <summary>
        /// Looks up the statement for one token and runs the handler on it. If the token was not in
        /// the section, the handler is never called. Any exception a handler throws is turned into
        /// an error carrying the exception's message on that statement, so the remaining Visit
        /// calls in VisitMethod still run.
        /// </summary>
        internal void Visit(Action<CodeVariableAssignStatement> method, string token)
        {
            CodeVariableAssignStatement stmt;
            if (this.Service.GetStatement(token, out stmt))
            {
                try
                {
                    method(stmt);
                }
                catch (Exception ex)
                {
                    this.Visitor.ERROR(ex.Message, stmt);
                }
            }
        }

        /// <summary>
        /// Reads the value as a pin and refuses it if PinManager already reports any use for it.
        /// Otherwise the pin is registered as I2C data and recorded as the expander bus data pin.
        /// </summary>
        void SDA(CodeVariableAssignStatement stmt)
        {
            IoPin value;
            if (GetValue(stmt, out value))
            {
                Dictionary<string, object> args;
                IOPinUsedType used = PinManager.GetPin(value, out args);

                if (used != IOPinUsedType.None)
                {
                    // Returning here leaves ParseInfo.IoExpander.SDA unchanged when the pin is
                    // already taken.
                    ERROR_PIN_HAS_USED(stmt, value);
                    return;
                }

                if(!ParseInfo.IoPinManager.SetPin(value, IOPinUsedType.I2C_Data, false))
                {
                    ERROR_PIN_NOT_SUPPORT(stmt, value, "SDA");
                }

                ParseInfo.IoExpander.SDA = value;
            }
        }
        /// <summary>
        /// Same steps as SDA, but the pin is registered as the I2C clock and stored in
        /// ParseInfo.IoExpander.SCL.
        /// </summary>
        void SCL(CodeVariableAssignStatement stmt)
        {
            IoPin value;
            if (GetValue(stmt, out value))
            {
                Dictionary<string, object> args;
                IOPinUsedType used = PinManager.GetPin(value, out args);

                if (used != IOPinUsedType.None)
                {
                    ERROR_PIN_HAS_USED(stmt, value);
                    return;
                }

                if (!PinManager.SetPin(value, IOPinUsedType.I2C_Clock, false))
                {
                    ERROR_PIN_NOT_SUPPORT(stmt, value, "SCL");
                }

                ParseInfo.IoExpander.SCL = value;
            }
        }
        /// <summary>
        /// The value must match Enable or Disable; any other text is an invalid value. When
        /// GetValue itself fails, this method sets nothing and reports nothing.
        /// </summary>
        void EXP0(CodeVariableAssignStatement stmt)
        {
            string value;
            if(GetValue(stmt, out value))
            {
                if(IsMatch(value, "Enable"))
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
        /// Same Enable/Disable rule as EXP0, stored as EXP0's direct power-on trigger flag.
        /// </summary>
        void EXP0_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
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
        /// Accepts a millisecond value from 20 to 1000 that is a multiple of 4. For example, 100 is
        /// stored as 100, 50 fails because 50 % 4 is 2, and 1004 fails the upper bound. A value
        /// that cannot be read also ends in the invalid-value error.
        /// </summary>
        void EXP0_Debounce(CodeVariableAssignStatement stmt)
        {
            float value;
            // The % 4 test on the float also rejects fractions, so the int cast never truncates.
            // For example, 24.5 % 4 is 0.5 and is rejected.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && value >= 20 && value <= 1000 && (value % 4) == 0)
            {
                ParseInfo.IoExpander.EXP0.Debounce = (int)value;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Enable/Disable flag for the shared matrix power-on trigger token, stored on EXP0.
        /// </summary>
        void EXP0_Matrix_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.IoExpander.EXP0.Matrix_PowerOnTrigger = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoExpander.EXP0.Matrix_PowerOnTrigger = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Same 20 to 1000, multiple-of-4 rule as the direct debounce, stored as EXP0's matrix
        /// debounce.
        /// </summary>
        void EXP0_Matrix_Debounce(CodeVariableAssignStatement stmt)
        {
            float value;
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && value >= 20 && value <= 1000 && (value % 4) == 0)
            {
                ParseInfo.IoExpander.EXP0.Matrix_Debounce = (int)value;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Only the three listed numbers are accepted; for example, 7812 is stored and 8000 is
        /// rejected. A value GetValue cannot read falls through the switch to the same error.
        /// </summary>
        void EXP0_FrameRate(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                switch (value)
                {
                    case 3906:
                    case 7812:
                    case 62500:
                        {
                            ParseInfo.IoExpander.EXP0.HW_PWM_FrameRate = value;
                            return;
                        }
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Expects a nested initializer of the form {{inputs...}, {outputs...}}. Only the first two
        /// entries are read and any further entries are ignored. If the outer value or either entry
        /// is not an array initializer, an invalid-value error is reported and no pin is claimed.
        /// Exceptions raised here are caught by Visit.
        /// </summary>
        void EXP0_Matrix(CodeVariableAssignStatement stmt)
        {
            var pinLists = stmt.InitExpression as CodeArrayInitializerExpression;
            CodeArrayInitializerExpression inputExpression, outputExpression;
            if (pinLists != null &&
                (inputExpression = pinLists.Initializers[0] as CodeArrayInitializerExpression) != null &&
                (outputExpression = pinLists.Initializers[1] as CodeArrayInitializerExpression) != null)
            {
                Matrix(inputExpression, outputExpression, ParseInfo.IoExpander.EXP0);
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Claims the listed pins on the given chip as key-matrix inputs and outputs. Entries are
        /// handled one by one: a bad entry is reported and skipped, and the rest are still added in
        /// their listed order.
        /// </summary>
        void Matrix(CodeArrayInitializerExpression inputs, CodeArrayInitializerExpression outputs, IOExpanderChip EXP)
        {
            for (int i = 0; i < inputs.Initializers.Count; i++)
            {
                var expr = inputs.Initializers[i];

                IoPin pin;
                // An input must both parse as a pin and be accepted by the chip's SetPin as a
                // matrix input. The && short-circuits, so SetPin is only tried on text that
                // parsed.
                if (IoPin.Create(expr.ToString(), out pin) && EXP.SetPin(pin, IOPinUsedType.KeyMatrixInput, false))
                {
                    EXP.MatirxInputs.Add(pin);
                }
                else
                {
                    ERROR_INVALID_MATRIX_VALUE(expr);
                }
            }

            for (int i = 0; i < outputs.Initializers.Count; i++)
            {
                var expr = outputs.Initializers[i];

                IoPin pin;
                if (IoPin.Create(expr.ToString(), out pin))
                {
                    // GND is added to the outputs without being claimed through SetPin, so it can
                    // appear several times. For example, {GND, GND} adds two entries.
                    if (pin == IoPin.GND)
                    {
                        EXP.MatirxOutputs.Add(pin);
                        continue;
                    }

                    if (EXP.SetPin(pin, IOPinUsedType.KeyMatrixOutput, false))
                    {
                        EXP.MatirxOutputs.Add(pin);
                        continue;
                    }
                }

                // Reached when the text does not parse as a pin, or when the chip's SetPin refuses
                // it as a matrix output.
                ERROR_INVALID_MATRIX_VALUE(expr);
            }
        }

        /// <summary>
        /// EXP1 handlers mirror EXP0's Enable, power-on, frame-rate and matrix rules, writing to
        /// ParseInfo.IoExpander.EXP1. Debounce has no per-chip handler.
        /// </summary>
        void EXP1(CodeVariableAssignStatement stmt)
        {
            string value;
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
        /// Enable/Disable flag for EXP1's direct power-on trigger; other text is an invalid value.
        /// </summary>
        void EXP1_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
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
        /// Same three accepted frame rates as EXP0; any other number, or an unreadable value, is an
        /// invalid value.
        /// </summary>
        void EXP1_FrameRate(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                switch (value)
                {
                    case 3906:
                    case 7812:
                    case 62500:
                        {
                            ParseInfo.IoExpander.EXP1.HW_PWM_FrameRate = value;
                            return;
                        }
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Same two-list matrix form as EXP0_Matrix, applied to EXP1's pins.
        /// </summary>
        void EXP1_Matrix(CodeVariableAssignStatement stmt)
        {
            var pinLists = stmt.InitExpression as CodeArrayInitializerExpression;
            CodeArrayInitializerExpression inputExpression, outputExpression;
            if (pinLists != null &&
                (inputExpression = pinLists.Initializers[0] as CodeArrayInitializerExpression) != null &&
                (outputExpression = pinLists.Initializers[1] as CodeArrayInitializerExpression) != null)
            {
                Matrix(inputExpression, outputExpression, ParseInfo.IoExpander.EXP1);
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Enable flag for EXP2. Pin routes ports Micron6 and Micron7 to this chip only when it is
        /// set.
        /// </summary>
        void EXP2(CodeVariableAssignStatement stmt)
        {
            string value;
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
        /// Enable/Disable flag for EXP2's direct power-on trigger.
        /// </summary>
        void EXP2_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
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
        /// Frame rate for EXP2, limited to the same three values.
        /// </summary>
        void EXP2_FrameRate(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                switch (value)
                {
                    case 3906:
                    case 7812:
                    case 62500:
                        {
                            ParseInfo.IoExpander.EXP2.HW_PWM_FrameRate = value;
                            return;
                        }
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Same two-list matrix form, applied to EXP2's pins.
        /// </summary>
        void EXP2_Matrix(CodeVariableAssignStatement stmt)
        {
            var pinLists = stmt.InitExpression as CodeArrayInitializerExpression;
            CodeArrayInitializerExpression inputExpression, outputExpression;
            if (pinLists != null &&
                (inputExpression = pinLists.Initializers[0] as CodeArrayInitializerExpression) != null &&
                (outputExpression = pinLists.Initializers[1] as CodeArrayInitializerExpression) != null)
            {
                Matrix(inputExpression, outputExpression, ParseInfo.IoExpander.EXP2);
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Enable flag for EXP3. Pin routes ports Micron8 and Micron9 to this chip only when it is
        /// set.
        /// </summary>
        void EXP3(CodeVariableAssignStatement stmt)
        {
            string value;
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
        /// Enable/Disable flag for EXP3's direct power-on trigger.
        /// </summary>
        void EXP3_PowerOn(CodeVariableAssignStatement stmt)
        {
            string value;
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
        /// Frame rate for EXP3, limited to the same three values.
        /// </summary>
        void EXP3_FrameRate(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                switch (value)
                {
                    case 3906:
                    case 7812:
                    case 62500:
                        {
                            ParseInfo.IoExpander.EXP3.HW_PWM_FrameRate = value;
                            return;
                        }
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Same two-list matrix form, applied to EXP3's pins.
        /// </summary>
        void EXP3_Matrix(CodeVariableAssignStatement stmt)
        {
            var pinLists = stmt.InitExpression as CodeArrayInitializerExpression;
            CodeArrayInitializerExpression inputExpression, outputExpression;
            if (pinLists != null &&
                (inputExpression = pinLists.Initializers[0] as CodeArrayInitializerExpression) != null &&
                (outputExpression = pinLists.Initializers[1] as CodeArrayInitializerExpression) != null)
            {
                Matrix(inputExpression, outputExpression, ParseInfo.IoExpander.EXP3);
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// For an enabled chip, fills any missing option key in each pin's argument dictionary.
        /// INPUT gets normal-open, TRIGGER and BUSY get the 100 ms scan value, and INITIAL gets
        /// idle. Keys already set from the source are kept, because each write is guarded by
        /// ContainsKey.
        /// </summary>
        void SetDefaultArguments(IOExpanderChip EXP)
        {
            if (EXP.Enable)
            {
                foreach(var pin in EXP.IoPins)
                {
                    Dictionary<string, object> args;
                    EXP.GetPin(pin, out args);

                    if (!args.ContainsKey(IoDirectTokens.INPUT))
                        args[IoDirectTokens.INPUT] = IOArgumentType.KEY_INPUT_NORMAL_OPEN;

                    if (!args.ContainsKey(IoDirectTokens.TRIGGER))
                        args[IoDirectTokens.TRIGGER] = IOArgumentType.KEY_SCAN_100MS;

                    if (!args.ContainsKey(IoDirectTokens.INITIAL))
                        args[IoDirectTokens.INITIAL] = IOArgumentType.KEY_IDLE;

                    if (!args.ContainsKey(IoDirectTokens.BUSY))
                        args[IoDirectTokens.BUSY] = IOArgumentType.KEY_SCAN_100MS;
                }
            }
        }
        #endregion

        /// <summary>
        /// Routes a deferred pin statement to a chip by the port parsed from its name: Micron2/3 go
        /// to EXP0, 4/5 to EXP1, 6/7 to EXP2 and 8/9 to EXP3, each only when that chip is enabled.
        /// For example, a Micron5 pin goes to EXP1 only if EXP1.Enable is true.
        /// </summary>
        void Pin(CodeVariableAssignStatement stmt)
        {
            IoPin pin;

            //IoPin
            if(IoPin.Create(stmt.Name, out pin))
            {
                switch(pin.Port)
                {
                    case MicronPort.Micron2:
                    case MicronPort.Micron3:
                        {
                            if (ParseInfo.IoExpander.EXP0.Enable)
                            {
                                Args(stmt, pin, ParseInfo.IoExpander.EXP0);
                                return;
                            }
                        }
                        // A disabled chip breaks out of the switch, so the statement ends in the
                        // invalid-expression error below.
                        break;
                    case MicronPort.Micron4:
                    case MicronPort.Micron5:
                        {
                            if (ParseInfo.IoExpander.EXP1.Enable)
                            {
                                Args(stmt, pin, ParseInfo.IoExpander.EXP1);
                                return;
                            }
                        }
                        break;
                    case MicronPort.Micron6:
                    case MicronPort.Micron7:
                        {
                            if (ParseInfo.IoExpander.EXP2.Enable)
                            {
                                Args(stmt, pin, ParseInfo.IoExpander.EXP2);
                                return;
                            }
                        }
                        break;
                    case MicronPort.Micron8:
                    case MicronPort.Micron9:
                        {
                            if (ParseInfo.IoExpander.EXP3.Enable)
                            {
                                Args(stmt, pin, ParseInfo.IoExpander.EXP3);
                                return;
                            }
                        }
                        break;
                }
            }

            // Reached for a name that does not parse as a pin, a port outside Micron2 to Micron9,
            // or a pin whose chip is disabled.
            ERROR_INVALID_EXPRESSION(stmt);
        }
        /// <summary>
        /// Checks a routed pin and applies its options. The foot must be 0 to 5, so for example
        /// foot 6 is rejected. The pin must not already be in use, for instance by a matrix, and
        /// must not already have options from an earlier statement.
        /// </summary>
        void Args(CodeVariableAssignStatement stmt, IoPin pin, IOExpanderChip EXP)
        {
            int feet = pin.Feet;
            if(feet < 0 || feet > 5)
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }

            Dictionary<string, object> args;
            var used = EXP.GetPin(pin, out args);
            // A pin that a matrix handler or an earlier Direction option registered on this chip
            // is refused here.
            if (used != IOPinUsedType.None)
            {
                ERROR_PIN_HAS_USED(stmt, pin);
                return;
            }

            // The null-conditional treats a null dictionary as having no options, so only a
            // non-empty one counts as a duplicate definition.
            if(args?.Count > 0)
            {
                ERROR_PIN_HAS_DEFINE(stmt, pin);
                return;
            }

            // When the value is not an array initializer, no option is applied and the pin gets no
            // direction here.
            CodeArrayInitializerExpression pinOptions = stmt.InitExpression as CodeArrayInitializerExpression;
            if (pinOptions != null)
            {
                foreach (CodeExpression expr in pinOptions.Initializers)
                {
                    IOPinUsedType value;

                    // Each option is offered to the parsers in this order, and the first whose
                    // prefix matches consumes it. A matched prefix with a bad value still counts
                    // as handled, because each parser reports its own error and returns true. Only
                    // text that matches none of them gets the unknown-option error.
                    if (DIRECTION(expr, out value))
                    {
                        // The result of SetPin is not checked here.
                        EXP.SetPin(pin, value, false);
                    }
                    else if(
                        INPUT(expr, args) ||
                        TRIGGER(expr, args) ||
                        INITIAL(expr, args) ||
                        BUSY(expr, args)
                    ){
                        continue;
                    }
                    else
                    {
                        ERROR_UNKNOWN_OPTION_NAME(expr);
                    }
                }
            }
        }

        /// <summary>
        /// Matches "Direction : value" case-insensitively. The out value is preset to GpioOutput,
        /// so "Output" keeps it and "Input" switches it to GpioInput. Any other value reports an
        /// error but still returns true, so Args calls SetPin with GpioOutput. For example,
        /// "direction: input" gives GpioInput.
        /// </summary>
        bool DIRECTION(CodeExpression expr, out IOPinUsedType used)
        {
            used = IOPinUsedType.GpioOutput;
            var match = System.Text.RegularExpressions.Regex.Match(expr.ToString(), @"^Direction\s*:\s*(?<value>(.+))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success)
            {
                var value = match.Result("${value}");

                if (IsMatch(value, "Input"))
                {
                    used = IOPinUsedType.GpioInput;
                }
                else if (!IsMatch(value, "Output"))
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.DIRECTION);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Matches "InputType : value" case-insensitively. The captured text is lowercased, so
        /// "ABC" is looked up as "abc", and is then resolved against the descriptions of
        /// IOArgumentType. The result replaces any INPUT value set earlier in the same list. If the
        /// lookup throws, an invalid-value error is reported and the key is left as it was.
        /// </summary>
        bool INPUT(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = System.Text.RegularExpressions.Regex.Match(expr.ToString(), @"^InputType\s*:\s*(?<value>(.+))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var value = match.Result("${value}").ToLower();
                    args[IoDirectTokens.INPUT] = Quaneno.Util.EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch(Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.INPUT);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Same pattern for the "Trigger" prefix, stored under the TRIGGER key. A later Trigger
        /// option in the same list overrides an earlier one.
        /// </summary>
        bool TRIGGER(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = System.Text.RegularExpressions.Regex.Match(expr.ToString(), @"^Trigger\s*:\s*(?<value>(.+))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var value = match.Result("${value}").ToLower();
                    args[IoDirectTokens.TRIGGER] = Quaneno.Util.EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.TRIGGER);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Same pattern for the "Initial" prefix, stored under the INITIAL key. A lookup failure
        /// reports an error against INITIAL.
        /// </summary>
        bool INITIAL(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = System.Text.RegularExpressions.Regex.Match(expr.ToString(), @"^Initial\s*:\s*(?<value>(.+))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var value = match.Result("${value}").ToLower();
                    args[IoDirectTokens.INITIAL] = Quaneno.Util.EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.INITIAL);
                }
            }

            return match.Success;
        }
        /// <summary>
        /// Same pattern for the "Busy" prefix, stored under the BUSY key. A key left unset here
        /// gets its value from SetDefaultArguments.
        /// </summary>
        bool BUSY(CodeExpression expr, Dictionary<string, object> args)
        {
            var match = System.Text.RegularExpressions.Regex.Match(expr.ToString(), @"^Busy\s*:\s*(?<value>(.+))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    var value = match.Result("${value}").ToLower();
                    args[IoDirectTokens.BUSY] = Quaneno.Util.EnumEx.GetValueFromDescription(value, typeof(IOArgumentType));
                }
                catch (Exception)
                {
                    ERROR_INVALID_VALUE(expr, IoDirectTokens.BUSY);
                }
            }

            return match.Success;
        }
    }
}
