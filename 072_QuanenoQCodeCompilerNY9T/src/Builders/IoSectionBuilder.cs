/*
 * Turns the statements of an IO setting section into an NY9TIoSetting and stores it on the
 * program. Build creates a fresh mapping and then routes each assignment by its tokens. A MATRIX
 * word goes to buildMatrix and a RESISTOR word goes to buildResistor. Otherwise a pin token sends
 * the statement to buildPinSetting, which parses property pairs and hands each value to a small
 * process method that sets one field of a per-pin setting. Every builder writes into the shared
 * mapping field, so it must exist before any statement is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    /// <summary>
    /// State lives in instance fields and the mapping is replaced at the start of each Build, so
    /// the helpers only ever see the section currently being built.
    /// </summary>
    internal class IoSectionBuilder : NY9TBuilderBase
    {
        /// <summary>
        /// The mapping being filled for the current section. The pin and resistor builders write
        /// into it, and buildResistor also reads it to detect a second RESISTOR statement.
        /// </summary>
        private NY9TIoSetting mapping;

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            // When the program already reports an IO setting section, an error is placed on this
            // section's first name token, but building still goes on.
            if (prog.SectionExists(SectionId.IO_SETTING))
            {
                var firstSection = section.Children.OfType<SectionNameToken>().First();
                context.AddError(firstSection.Location, QCodeErrorId.SectionMustNotDuplicated);
            }

            // A fresh mapping per Build keeps the duplicate RESISTOR check in buildResistor
            // limited to this section.
            mapping = new NY9TIoSetting();
            
            foreach (var statement in section.Statements)
            {
                var assignStmt = statement as ExpressionAssignStatement;

                // op1 is the first reserved word among the statement's children and thirdChild is
                // the first pin token. A statement with neither of them is skipped without any
                // error.
                var op1 = assignStmt.Children.OfType<ReservedWordToken>().FirstOrDefault();
                var thirdChild = assignStmt.Children.OfType<PinToken>().FirstOrDefault();

                // MATRIX and RESISTOR are checked before the pin token, so a statement holding a
                // pin and one of these words is treated as a matrix or resistor statement.
                if (op1 != null && op1.Id == ReservedWordId.MATRIX)
                {
                    buildMatrix(context, prog, assignStmt);
                }
                else if (op1 != null && op1.Id == ReservedWordId.RESISTOR)
                {
                    buildResistor(context, prog, assignStmt);
                }
                else if (thirdChild != null)
                {
                    buildPinSetting(context, thirdChild, assignStmt);
                }
            }

            // Assigned even when errors were reported, so later stages see whatever settings were
            // recorded.
            prog.IOPinMapping = mapping;
        }

        /// <summary>
        /// Expects the right side to be an array of property/value pairs. For example, a TYPE pair
        /// with NORMAL and a DIR pair with OUTPUT give PinMode NORMAL_IO and Direction OUTPUT, and
        /// the result is registered under the pin's name.
        /// </summary>
        private void buildPinSetting(BuildContext context, PinToken targetPin, ExpressionAssignStatement assignStmt)
        {
            var setting = new NY9TPinIOSetting();

            var arrayExpr = assignStmt.Expression as ArrayExpression;

            // A non-array right side aborts before anything is added to the mapping.
            if (arrayExpr == null)
            {
                context.AddError(assignStmt.Location, QCodeErrorId.NotDefined);
                return;
            }

            // Property ids already applied in this statement, used to catch a property given
            // twice.
            var processed = new List<ReservedWordId>();

            foreach (var pairExpr in arrayExpr.Expressions)
            {
                var pair = pairExpr as BinaryOperatorExpression;
                // A malformed element returns from the whole method, so the pin gets no setting at
                // all, not even for pairs parsed before it.
                if (pair == null)
                {
                    context.AddError(pairExpr.Location, QCodeErrorId.NotDefined);
                    return;
                }

                // The property is the first reserved word of the left operand, and the value is
                // the last reserved word of the right operand.
                var op1 = pair.Expressions.First().Children.OfType<ReservedWordToken>().FirstOrDefault();
                var op2 = pair.Expressions.Last().Children.OfType<ReservedWordToken>().LastOrDefault();

                if (op1 == null || op2 == null)
                {
                    context.AddError(pairExpr.Location, QCodeErrorId.NotDefined);
                    return;
                }

                // A repeated property reports DuplicatedPinProperty and is skipped, so the first
                // value wins. With two TYPE pairs giving NORMAL then TOUCH, PinMode stays
                // NORMAL_IO. Processing continues with the next pair.
                if (processed.Contains(op1.Id))
                {
                    context.AddError(op1.Location, QCodeErrorId.DuplicatedPinProperty);
                }
                else
                {
                    switch (op1.Id)
                    {
                        case ReservedWordId.TYPE:

                            // Unrecognised TYPE and DIR values report InvalidPinSetting and still
                            // count as processed, like the other properties.
                            switch (op2.Id)
                            {
                                case ReservedWordId.NORMAL:
                                    setting.PinMode = NY9TPinMode.NORMAL_IO;
                                    break;

                                case ReservedWordId.IO_PWM:
                                    setting.PinMode = NY9TPinMode.PWM_OUTPUT;
                                    break;

                                case ReservedWordId.TOUCH:
                                    setting.PinMode = NY9TPinMode.TOUCH;
                                    break;

                                default:
                                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                                    break;
                            }

                            processed.Add(op1.Id);
                            break;

                        case ReservedWordId.DIR:
                            switch (op2.Id)
                            {
                                case ReservedWordId.INPUT:
                                    setting.Direction = PinDirection.INPUT;
                                    break;

                                case ReservedWordId.OUTPUT:
                                    setting.Direction = PinDirection.OUTPUT;
                                    break;

                                default:
                                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                                    break;
                            }
                            processed.Add(op1.Id);
                            break;

                        // The remaining properties are delegated to helpers below. Each one is
                        // marked processed whether or not its value was valid, so a second
                        // occurrence is reported as a duplicate.
                        case ReservedWordId.INPUTMODE:
                            processInputType(context, targetPin, setting, op1, op2);
                            processed.Add(op1.Id);
                            break;

                        case ReservedWordId.TRIGGER:
                            processTrigger(context, targetPin, setting, op1, op2);
                            processed.Add(op1.Id);
                            break;

                        case ReservedWordId.OUTPUTMODE:
                            processOutputType(context, targetPin, setting, op1, op2);
                            processed.Add(op1.Id);
                            break;

                        case ReservedWordId.CONNECT:
                            processConnect(context, targetPin, setting, op1, op2);
                            processed.Add(op1.Id);
                            break;

                        case ReservedWordId.CURRENT:
                            processCurrent(context, targetPin, setting, op1, op2);
                            processed.Add(op1.Id);
                            break;

                        case ReservedWordId.INITIAL:
                            processInitial(context, targetPin, setting, op1, op2);
                            processed.Add(op1.Id);
                            break;

                        case ReservedWordId.BUSY:
                            processBusy(context, targetPin, setting, op1, op2);
                            processed.Add(op1.Id);
                            break;

                        // Unknown properties are never added to processed, so repeating one
                        // reports UnknownPinProperty each time rather than DuplicatedPinProperty.
                        default:
                            context.AddError(pair.Location, QCodeErrorId.UnknownPinProperty, op1.OriginalText);
                            break;
                    }
                }
            }

            // Reached even when some pairs reported invalid values. Those fields stay as the new
            // setting had them.
            var pinName = PinName.Get(targetPin.Port, targetPin.Feet);

            mapping.AddPinSetting(pinName, setting);
            // The node is keyed by the statement type that the pin name maps to, not by the pin
            // itself.
            mapping.SetStatementNode(pinName.GetIoStatementType(), assignStmt);
        }

        /// <summary>
        /// Every matrix statement reports NotDefined and leaves the mapping unchanged.
        /// </summary>
        private void buildMatrix(BuildContext context, QCodeProgram prog, ExpressionAssignStatement assignStmt)
        {
            context.AddError(assignStmt.Location, QCodeErrorId.NotDefined);
        }


        List<PinName> touchPins = new List<PinName>();
        List<PinName> inputPins = new List<PinName>();
        List<PinName> outputPins = new List<PinName>();
        List<PinName> pwmPins = new List<PinName>();
        
        /// <summary>
        /// Accepts either one reserved word with no pin, or an array of pin/word pairs applied per
        /// pin. In both forms NO selects PullHighR.NONE and R100K selects R100KOHM.
        /// </summary>
        private void buildResistor(BuildContext context, QCodeProgram prog, ExpressionAssignStatement assignStmt)
        {
            // Only one resistor statement per section is accepted. A second one marks both
            // statements and is otherwise ignored.
            if (mapping.GetStatementNodes(NY9TIoStatementType.IO_INPUT_RESISTOR) != null)
            {
                var node = mapping.GetStatementNodes(NY9TIoStatementType.IO_INPUT_RESISTOR);
                context.AddError(assignStmt.Location, QCodeErrorId.StatementMustNotDuplicated);
                context.AddError(node.Location, QCodeErrorId.StatementMustNotDuplicated);
                return;
            }

            if (!(assignStmt.Expression is PrimitiveExpression) &&
                !(assignStmt.Expression is ArrayExpression))
            {
                context.AddError(assignStmt.Expression.Location, QCodeErrorId.NotDefined);
                return;
            }

            if (assignStmt.Expression is PrimitiveExpression)
            {
                //ALL Pins pull-high resistor

                var token = (assignStmt.Expression as PrimitiveExpression).InnerToken;

                if (!(token is ReservedWordToken))
                {
                    context.AddError(token.Location, QCodeErrorId.NotDefined);
                    return;
                }

                // Every path that reaches SetPullHighResistor has replaced this initial value. Any
                // other word returns before that call.
                var pullHighResistor = (PullHighR)(-1);
                switch ((token as ReservedWordToken).Id)
                { 
                    case ReservedWordId.NO:
                        pullHighResistor = PullHighR.NONE;
                        break;
                    case ReservedWordId.R100K:
                        pullHighResistor = PullHighR.R100KOHM;
                        break;
                    default:
                        // Returning here records no statement node, so a later RESISTOR statement
                        // in the section is not reported as a duplicate.
                        context.AddError(token.Location, QCodeErrorId.NotDefined);
                        return;
                }

                mapping.SetPullHighResistor(pullHighResistor);
                mapping.SetStatementNode(NY9TIoStatementType.IO_INPUT_RESISTOR, assignStmt);
            }
            else if (assignStmt.Expression is ArrayExpression)
            {
                var arrayConstExpr = assignStmt.Expression as ArrayExpression;
                // Maps each pin to the location of its latest pair, so a repeat can point back at
                // it.
                var reservedResistors = new Dictionary<PinName, ITextLocation>();

                foreach (var pairExpr in arrayConstExpr.Expressions)
                {
                    // Malformed elements use continue rather than return, so one bad pair only
                    // skips itself and the rest of the array is still applied.
                    if (!(pairExpr is BinaryOperatorExpression))
                    {
                        context.AddError(pairExpr.Location, QCodeErrorId.NotDefined);
                        continue;
                    }

                    var pair = pairExpr as BinaryOperatorExpression;
                    var firstPrimitive = pair.Expressions.First() as PrimitiveExpression;

                    if (firstPrimitive == null)
                    {
                        context.AddError(pair.Location, QCodeErrorId.NotDefined);
                        continue;
                    }
                    var firstToken = firstPrimitive.InnerToken as PinToken;
                    var lastExpr = pair.Expressions.Last();

                    if (firstToken == null)
                    {
                        context.AddError(pair.Location, QCodeErrorId.NotDefined);
                        continue;
                    }

                    if (!(lastExpr is PrimitiveExpression))
                    {
                        context.AddError(lastExpr.Location, QCodeErrorId.NotDefined);
                        continue;
                    }


                    var lastToken = (lastExpr as PrimitiveExpression).InnerToken;

                    if (!(lastToken is ReservedWordToken))
                    {
                        context.AddError(lastToken.Location, QCodeErrorId.NotDefined);
                        continue;
                    }
                    
                    var pinName = PinName.Get(firstToken.Port, firstToken.Feet);

                    // A repeated pin marks its previous and current locations, yet the new value
                    // is still applied, so the last pair wins. With three pairs on one pin giving
                    // NO, R100K, NO, the second pair marks the first and second, the third marks
                    // the second and third, and the pin ends with NONE.
                    if (reservedResistors.ContainsKey(pinName))
                    {
                        context.AddError(reservedResistors[pinName], QCodeErrorId.PinConstantReservedMultipleTimes, pinName);
                        context.AddError(firstToken.Location, QCodeErrorId.PinConstantReservedMultipleTimes, pinName);
                    }

                    switch ((lastToken as ReservedWordToken).Id)
                    {
                        case ReservedWordId.NO:
                            mapping.SetPullHighResistor(pinName, PullHighR.NONE);
                            break;

                        case ReservedWordId.R100K:
                            mapping.SetPullHighResistor(pinName, PullHighR.R100KOHM);
                            break;
                        default:
                            context.AddError(lastToken.Location, QCodeErrorId.NotDefined);
                            // Inside the switch, continue moves on to the next array element and
                            // skips the location update below.
                            continue;
                    }

                    reservedResistors[pinName] = firstToken.Location;

                }

                // Recorded even when some pairs failed, so any later RESISTOR statement is still
                // reported as a duplicate.
                mapping.SetStatementNode(NY9TIoStatementType.IO_INPUT_RESISTOR, assignStmt);
            }
        }

        /// <summary>
        /// Each process method maps the value word to one field of the setting. For any other word
        /// it reports InvalidPinSetting with the property and value text and leaves that field
        /// untouched.
        /// </summary>
        private void processInputType(BuildContext context, PinToken targetPin, NY9TPinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.LVCMOS:
                    setting.InputMode = PinInputMode.CMOS_1_65V;
                    break;
                case ReservedWordId.TTL:
                    setting.InputMode = PinInputMode.TTL_OR_05VCC;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        private void processTrigger(BuildContext context, PinToken targetPin, NY9TPinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.LOW:
                    setting.TriggerType = PinTriggerType.EDGE_TRIGGER;
                    break;

                case ReservedWordId.HIGH:
                    setting.TriggerType = PinTriggerType.HIGH_TRIGGER;
                    break;
                
                default:
                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        private void processOutputType(BuildContext context, PinToken targetPin, NY9TPinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.CMOS:
                    setting.OutputType = PinOutputType.CMOS;
                    break;
                case ReservedWordId.OPENDRAIN:
                    setting.OutputType = PinOutputType.OPEN_DRAIN;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        private void processConnect(BuildContext context, PinToken targetPin, NY9TPinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.DISCONNECT:
                    setting.ConnectType = PinConnectType.DISCONNECT;
                    break;

                case ReservedWordId.CONNECTED:
                    setting.ConnectType = PinConnectType.CONNECT;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        /// <summary>
        /// Several words share one mode: _1MA and _1M both give CURRENT_1_0MA, and _0MA and _0 both
        /// give NONE.
        /// </summary>
        private void processCurrent(BuildContext context, PinToken targetPin, NY9TPinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.A:
                    setting.OutputMode = PinOutputMode.CURRENT_0_5MA;
                    break;

                case ReservedWordId._1MA:
                case ReservedWordId._1M:
                    setting.OutputMode = PinOutputMode.CURRENT_1_0MA;
                    break;

                case ReservedWordId._2MA:
                    setting.OutputMode = PinOutputMode.CURRENT_2_0MA;
                    break;

                case ReservedWordId._3MA:
                    setting.OutputMode = PinOutputMode.CURRENT_3_0MA;
                    break;

                case ReservedWordId._4MA:
                    setting.OutputMode = PinOutputMode.CURRENT_4_0MA;
                    break;

                case ReservedWordId._12MA:
                    setting.OutputMode = PinOutputMode.CURRENT_12MA;
                    break;

                case ReservedWordId.LVL:
                    setting.OutputMode = PinOutputMode.LEVEL_0_5MA;
                    break;

                case ReservedWordId.LVM:
                    setting.OutputMode = PinOutputMode.LEVEL_1MA;
                    break;
                case ReservedWordId._0MA:
                case ReservedWordId._0:
                    setting.OutputMode = PinOutputMode.NONE;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        private void processInitial(BuildContext context, PinToken targetPin, NY9TPinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.LOW:
                    setting.OutputInitState = OutputInitial.LOW;
                    break;

                case ReservedWordId.HIGH:
                    setting.OutputInitState = OutputInitial.HIGH;
                    break;

                default:
                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        private void processBusy(BuildContext context, PinToken targetPin, NY9TPinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.LOW:
                    setting.OutputBusy = PinOutputBusy.LOW_EDGE_TRIGGER;
                    break;

                case ReservedWordId.HIGH:
                    setting.OutputBusy = PinOutputBusy.HIGH_EDGE_TRIGGER;
                    break;

                default:
                    context.AddError(op2.Location, QCodeErrorId.InvalidPinSetting, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        /// <summary>
        /// Resolves a pin token to its PinName, and the VDD and GND words to the fixed supply
        /// names. Anything else reports an error and returns null, so callers must check the
        /// result.
        /// </summary>
        private PinName getPinName(BuildContext context, IElement token)
        {
            if (token is PinToken)
            {
                var pinToken = token as PinToken;
                return PinName.Get(pinToken.Port, pinToken.Feet);
            }
            else if (token is ReservedWordToken)
            {

                switch ((token as ReservedWordToken).Id)
                {
                    case ReservedWordId.VDD:
                        return PinName.VDD;
                    case ReservedWordId.GND:
                        return PinName.GND;

                    default:
                        context.AddError(token.Location, QCodeErrorId.CannotResolveName, token.ToString());
                        return null;
                }
            }
            else
            {
                context.AddError(token.Location, QCodeErrorId.NotDefined);
                return null;
            }
        }
    }
}
