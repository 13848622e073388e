/*
 * Builds the IxbeZoIoSetting that becomes the program's IO pin mapping from the IO section's
 * assignments. Build resets the mapping and the list of input pins, then routes each statement by
 * its keyword or target pin to the matrix, input resistor or per-pin builders, which all write
 * into that shared mapping. At the end it hands over the sorted direct inputs and stores the
 * mapping on the program. Statements are handled in script order, and that order matters. The
 * default input resistor only reaches pin statements written after it, and the duplicate check of
 * a pin only sees matrix pins and pin settings already recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Builds the pin map of the IO section, where the script names the pins: the key matrix
    /// ("Matrix = [inputs] * [scan outputs]", GND may scan), the per-pin pull-high resistors
    /// ("Input_Resistor = [PA0: Strong, PB1: Weak]") and one statement per pin such as
    /// "PA0 = [Direction: Input, InputType: Pull-High, Trigger: Low]". The pins set as input
    /// become the direct inputs; the allocation later makes every unused pin an output.
    /// </summary>
    internal class IoSectionBuilder : IxbeZoBuilderBase
    {
        /// <summary>
        /// Pins whose Direction is Input, gathered by buildPinSetting during one Build and cleared
        /// at its start.
        /// </summary>
        private readonly List<PinName> inputPins = new List<PinName>();

        /// <summary>
        /// The mapping filled by the current Build; the helper methods write into it, so they are
        /// only meaningful while Build runs.
        /// </summary>
        private IxbeZoIoSetting mapping;

        public IoSectionBuilder(IServiceProvider provider) : base(provider) { }

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            // A second IO section is reported but still built, and its mapping replaces the first.
            if (prog.SectionExists(SectionId.IO))
            {
                // The error is placed on the section's name token when it has one, otherwise on
                // the whole section.
                var name = ((Node)section).Children.OfType<SectionNameToken>().FirstOrDefault();
                context.AddError(name != null ? name.Location : section.Location, QCodeErrorId.ERR_MULTIPLE_IO_SECTION_EXISTS);
            }

            this.mapping = new IxbeZoIoSetting();
            this.inputPins.Clear();

            foreach (var stmt in section.Statements)
            {
                var assign = stmt as ExpressionAssignStatement;
                if (assign == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                // A keyword among the direct children selects matrix or resistor handling first;
                // the pin target is only used when neither keyword is present.
                var keyword = assign.Children.OfType<ReservedWordToken>().FirstOrDefault();
                var pin = assign.Children.OfType<PinToken>().FirstOrDefault();
                if (keyword != null && keyword.Id == ReservedWordId.IO_MATRIX)
                    buildMatrix(context, assign);
                else if (keyword != null && keyword.Id == ReservedWordId.INPUT_RESISTOR)
                    buildPullHighR(context, assign);
                else if (pin != null)
                    buildPinSetting(context, pin, assign);
                else
                    context.AddError(assign.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
            }

            // Direct inputs reach the mapping in pin order, whatever order the script used.
            this.inputPins.Sort((a, b) => a.Port != b.Port ? a.Port.CompareTo(b.Port) : a.Feet.CompareTo(b.Feet));
            // Pins of one port are ordered by Feet, and ports by their own comparison. For
            // example, inputs collected as PB0, PA3, PA1 reach the mapping as PA1, PA3, PB0 when
            // port A sorts before port B.
            this.mapping.SetDirectInputPins(this.inputPins);

            prog.IOPinMapping = this.mapping;
        }

        /// <summary>
        /// Per pin: "Input_Resistor = [PA0: Strong, PA1: Weak]". A single word ("Input_Resistor =
        /// Weak") sets the resistor of every pin the later pin statements name.
        /// </summary>
        private void buildPullHighR(BuildContext context, ExpressionAssignStatement stmt)
        {
            // The statement node is recorded before the value is checked, so it is kept even when
            // the value is then reported as invalid.
            mapping.SetStatementNode(IxbeZoIoStatementType.IO_RESISTOR, stmt);

            var cells = stmt.Expression as ArrayExpression;
            if (cells == null)
            {
                // The single-word form must be a primitive holding the Weak or Strong word;
                // anything else is reported with the option name and the expression.
                var word = (stmt.Expression as PrimitiveExpression)?.InnerToken as ReservedWordToken;
                PullHighR all;
                if (word == null || !tryResistor(word.Id, out all))
                {
                    context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, "Input_Resistor", stmt.Expression);
                    return;
                }
                // Only the default is stored here. It is applied later in buildPinSetting, to pin
                // statements after this one that set no Resistor of their own.
                defaultResistor = all;
                return;
            }

            foreach (var cell in cells.Expressions)
            {
                var pair = cell as BinaryOperatorExpression;
                // In each "pin: value" cell, the pin is the first pin token on the left and the
                // value is the last reserved word on the right. A bad cell is reported and
                // skipped, while the other cells still apply.
                var pinToken = pair == null ? null : pair.Expressions.First().Descendant().OfType<PinToken>().FirstOrDefault();
                var value = pair == null ? null : pair.Expressions.Last().Descendant().OfType<ReservedWordToken>().LastOrDefault();
                PullHighR r;
                if (pinToken == null || value == null || !tryResistor(value.Id, out r))
                {
                    context.AddError(cell.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                mapping.SetPullHighResistor(PinName.Get(pinToken.Port, pinToken.Feet), r);
            }
        }

        /// <summary>
        /// Set by the single-word Input_Resistor form; null means no default was given.
        /// </summary>
        private PullHighR? defaultResistor;

        private static bool tryResistor(ReservedWordId id, out PullHighR r)
        {
            // Only Weak and Strong are resistor values. UNKNOWN is written on failure so the out
            // value is always assigned.
            switch (id)
            {
                case ReservedWordId.WEAK: r = PullHighR.WEAK; return true;
                case ReservedWordId.STRONG: r = PullHighR.STRONG; return true;
                default: r = PullHighR.UNKNOWN; return false;
            }
        }

        /// <summary>
        /// "Matrix = [inputs] * [scan outputs]"; a pin listed twice is kept once, at its first
        /// place. GND may scan the matrix.
        /// </summary>
        private void buildMatrix(BuildContext context, ExpressionAssignStatement stmt)
        {
            var expr = stmt.Expression as BinaryOperatorExpression;
            var arrays = expr == null ? new List<ArrayExpression>() : expr.Expressions.OfType<ArrayExpression>().ToList();
            if (arrays.Count != 2)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            // One set is shared by both arrays, so a pin already among the inputs is left out of
            // the scan outputs. "[PA0, PA1] * [PA1, PB0]" gives inputs PA0, PA1 and outputs PB0,
            // with no error for the repeat.
            var seen = new HashSet<PinName>();
            mapping.SetMatrixInputPins(getPins(context, arrays[0], seen));
            mapping.SetMatrixOutputPins(getPins(context, arrays[1], seen));
            // The statement node is recorded only when both arrays were found; a shape error
            // returns before this line.
            mapping.SetStatementNode(IxbeZoIoStatementType.IO_MATRIX, stmt);
        }

        private static List<PinName> getPins(BuildContext context, ArrayExpression array, HashSet<PinName> seen)
        {
            var pins = new List<PinName>();
            foreach (var e in array.Expressions)
            {
                var primitive = e as PrimitiveExpression;
                // Entries must be plain primitives; any other expression, such as a tuple or an
                // operation, is reported and skipped.
                if (primitive == null)
                {
                    context.AddError(e.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                var pin = getPinName(context, primitive.InnerToken);
                // A null pin has already been reported by getPinName, so here it is only skipped.
                if (pin != null && seen.Add(pin))
                    pins.Add(pin);
            }
            return pins;
        }

        /// <summary>
        /// A pin token, or the GND and VDD words; anything else is reported and gives null.
        /// </summary>
        private static PinName getPinName(BuildContext context, IElement token)
        {
            var pin = token as PinToken;
            if (pin != null)
                return PinName.Get(pin.Port, pin.Feet);
            var word = token as ReservedWordToken;
            // The matrix-specific GND and VDD words are accepted as well as the general and
            // IO-prefixed ones, and all give the same supply names.
            if (word != null && (word.Id == ReservedWordId.IO_GND || word.Id == ReservedWordId.IO_MATRIX_GND || word.Id == ReservedWordId.GND))
                return PinName.GND;
            if (word != null && (word.Id == ReservedWordId.IO_VDD || word.Id == ReservedWordId.IO_MATRIX_VDD || word.Id == ReservedWordId.VDD))
                return PinName.VDD;
            context.AddError(token.Location, QCodeErrorId.ERR_INVALID_PORT_FORMAT, token.ToString());
            return null;
        }

        /// <summary>
        /// Each cell is "key: value". A malformed cell drops the whole statement; a pin set
        /// twice, or also in the matrix, is reported and keeps its first setting.
        /// </summary>
        private void buildPinSetting(BuildContext context, PinToken targetPin, ExpressionAssignStatement stmt)
        {
            var cells = stmt.Expression as ArrayExpression;
            if (cells == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            var pin = PinName.Get(targetPin.Port, targetPin.Feet);
            var setting = new PinIOSetting();
            var isInput = false;
            // Cells are applied in order, so a key written twice in one statement keeps its last
            // value.
            foreach (var o in cells.Expressions)
            {
                var cell = o as BinaryOperatorExpression;
                var key = cell == null ? null : cell.Expressions.First().Descendant().OfType<ReservedWordToken>().FirstOrDefault();
                var value = cell == null ? null : cell.Expressions.Last().Descendant().OfType<ReservedWordToken>().LastOrDefault();
                if (key == null || value == null)
                {
                    // Unlike a bad value, a malformed cell abandons the whole statement: nothing
                    // is added to the mapping and no statement node is recorded.
                    context.AddError(o.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    return;
                }

                bool ok;
                switch (key.Id)
                {
                    case ReservedWordId.IO_DIRECTION:
                        ok = value.Id == ReservedWordId.INPUT || value.Id == ReservedWordId.OUTPUT;
                        // isInput is true only for the Input value; any other value leaves the pin
                        // out of the direct inputs.
                        isInput = value.Id == ReservedWordId.INPUT;
                        setting.Mode = isInput ? PinMode.Input : PinMode.Output;
                        break;
                    case ReservedWordId.INPUT_TYPE:
                        ok = setInputType(setting, value.Id);
                        break;
                    case ReservedWordId.TRIGGER:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        // Only High gives PinTriggerType.High; every other value gives
                        // LOW_TRIGGER.
                        setting.TriggerType = value.Id == ReservedWordId.HIGH ? PinTriggerType.High : PinTriggerType.LOW_TRIGGER;
                        break;
                    case ReservedWordId.CURRENT:
                    case ReservedWordId.OUTPUT_TYPE:
                        ok = setCurrent(setting, value.Id);
                        break;
                    case ReservedWordId.INITIAL:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        setting.OutputInitState = value.Id == ReservedWordId.HIGH ? OutputInitial.High : OutputInitial.Low;
                        break;
                    case ReservedWordId.BUSY:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        setting.OutputBusy = value.Id == ReservedWordId.HIGH ? PinOutputBusy.Hi : PinOutputBusy.Low;
                        break;
                    case ReservedWordId.RESISTOR:
                        PullHighR r;
                        ok = tryResistor(value.Id, out r);
                        // The resistor is written only when its value is valid. An invalid value
                        // therefore leaves the setting without a resistor, and the default below
                        // can still fill it.
                        if (ok) setting.PullHighResist = r;
                        break;
                    default:
                        // An unknown key is reported with its text and skips the value check, so
                        // it does not also raise an invalid-value error.
                        context.AddError(o.Location, QCodeErrorId.ERR_INVALID_SYMBOL, key.OriginalText);
                        continue;
                }
                if (!ok)
                    context.AddError(value.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, key.OriginalText, value.OriginalText);
            }

            // Example: after "Input_Resistor = Weak", a later "PA0 = [Direction: Input]" gets the
            // weak resistor, while "PA1 = [Direction: Input, Resistor: Strong]" keeps its strong
            // one.
            if (defaultResistor.HasValue && !setting.PullHighResistSetted)
            {
                setting.PullHighResist = defaultResistor.Value;
            }

            // A pin that is already set, or that appears on either side of a recorded matrix pair,
            // is reported at its target and its new setting is dropped. A matrix statement written
            // later is not yet in the mapping when this check runs.
            if (mapping.IsPinSet(pin) || mapping.MatrixPins.Any(o => o.Item1 == pin || o.Item2 == pin))
            {
                context.AddError(targetPin.Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
            }
            else
            {
                mapping.AddPinSetting(pin, setting);
                if (isInput)
                    inputPins.Add(pin);
            }
            // The statement node is recorded for the pin's statement type in both branches,
            // including for a duplicate.
            mapping.SetStatementNode(pin.GetIoStatementType(), stmt);
        }

        /// <summary>
        /// CMOS, pull-high (also through the register), pull-low or floating input.
        /// </summary>
        private static bool setInputType(PinIOSetting setting, ReservedWordId value)
        {
            switch (value)
            {
                case ReservedWordId.CMOS: setting.InputMode = PinInputMode.CMOS; return true;
                case ReservedWordId.PULL_HIGH: setting.InputMode = PinInputMode.PULLHIGH; return true;
                case ReservedWordId.REGISTERPH: setting.InputMode = PinInputMode.PULLHIGH_RC; return true;
                case ReservedWordId.FLOATING: setting.InputMode = PinInputMode.FLOATING; return true;
                case ReservedWordId.PULL_LOW: setting.InputMode = PinInputMode.PULL_LOW; return true;
                default: return false;
            }
        }

        /// <summary>
        /// The output drive, as the chip profile reads it: large sink (by its share) or the
        /// direct (normal) output.
        /// </summary>
        private static bool setCurrent(PinIOSetting setting, ReservedWordId value)
        {
            switch (value)
            {
                case ReservedWordId.LARGE:
                // LARGE alone means the full large sink, the same as LARGE_100.
                case ReservedWordId.LARGE_100: setting.OutputMode = PinOutputMode.LARGE_SINK; return true;
                case ReservedWordId.LARGE_33: setting.OutputMode = PinOutputMode.LARGE_SINK_33; return true;
                case ReservedWordId.LARGE_50: setting.OutputMode = PinOutputMode.LARGE_SINK_50; return true;
                case ReservedWordId.LARGE_83: setting.OutputMode = PinOutputMode.LARGE_SINK_80; return true;
                case ReservedWordId.CMOS:
                case ReservedWordId.NORMAL:
                // CMOS, Normal and Constant all give the direct IO output mode.
                case ReservedWordId.CONSTANT: setting.OutputMode = PinOutputMode.DirectIO; return true;
                default: return false;
            }
        }
    }
}
