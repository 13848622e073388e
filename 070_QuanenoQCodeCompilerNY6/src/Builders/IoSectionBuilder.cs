/*
 * Turns the IO section's assignment statements into an NY6IoSetting and stores it as the program's
 * pin mapping. Build starts a fresh mapping and input list. It then sends each statement, by its
 * first reserved word or its pin token, to the matrix, pull-high resistor or per-pin handler, and
 * each of these writes into that shared mapping. Errors go to the build context and the loop moves
 * on to the next statement. Pins declared as inputs are gathered during the loop and handed to the
 * mapping only once, after every statement has been read.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    /// <summary>
    /// Builds the pin map of the IO section, where the script names the pins: the key matrix, the
    /// pull-high resistor of all pins, and one statement per pin such as "PA0 = [Direction: Input,
    /// InputType: Pull-High, Trigger: Low]". The pins set as input become the direct inputs; the
    /// allocation later makes every unused pin an output.
    /// </summary>
    internal class IoSectionBuilder : NY6BuilderBase
    {
        /// <summary>
        /// Filled by buildPinSetting with each accepted pin whose last Direction cell was Input. It
        /// is cleared on every Build, so a second IO section does not inherit the first section's
        /// inputs.
        /// </summary>
        private readonly List<PinName> inputPins = new List<PinName>();

        /// <summary>
        /// The setting being built, created anew on each Build. The helper methods write into it
        /// and are meaningful only while Build runs.
        /// </summary>
        private NY6IoSetting mapping;

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            // A second IO section is reported but still built, and its mapping replaces the first.
            if (prog.SectionExists(SectionId.Io))
            {
                // The section name token is used only to place the error. First throws if the
                // section node has no such token.
                var name = ((Node)section).Children.OfType<SectionNameToken>().First();
                context.AddError(name.Location, QCodeErrorId.ERR_MULTIPLE_IO_SECTION_EXISTS);
            }

            // A second IO section starts from an empty setting, so nothing from the first section
            // survives into the result.
            this.mapping = new NY6IoSetting();
            this.inputPins.Clear();

            foreach (var stmt in section.Statements)
            {
                var assign = stmt as ExpressionAssignStatement;
                if (assign == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                // Only the first reserved word picks the handler. A pin statement whose first
                // reserved word is something else, such as Direction inside its cells, still
                // reaches the pin branch.
                var keyword = ((Node)assign).Children.OfType<ReservedWordToken>().FirstOrDefault();
                var pin = ((Node)assign).Children.OfType<PinToken>().FirstOrDefault();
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
            this.inputPins.Sort(new PinNameComparer());
            // Direct inputs are set once, from the sorted list. For example, inputs declared as
            // PB1 then PA0 arrive as PA0, PB1.
            this.mapping.SetDirectInputPins(this.inputPins);

            prog.IOPinMapping = this.mapping;
        }

        /// <summary>
        /// "Input_Resistor = Weak" or "Strong", one setting for all pins.
        /// </summary>
        private void buildPullHighR(BuildContext context, ExpressionAssignStatement stmt)
        {
            // Anything other than a single reserved word, such as a number or a list, leaves value
            // null and is reported as an invalid option.
            var value = (stmt.Expression as PrimitiveExpression)?.InnerToken as ReservedWordToken;
            if (value != null && value.Id == ReservedWordId.WEAK)
                mapping.PullHighResistor = PullHighR.WEAK;
            else if (value != null && value.Id == ReservedWordId.STRONG)
                mapping.PullHighResistor = PullHighR.STRONG;
            else
                context.AddError(((IElement)stmt.Expression).Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, "Input_Resistor", stmt.Expression);
            // The statement node is recorded even when the value was rejected, so later steps can
            // still locate this line.
            mapping.SetStatementNode(NY6IoStatementType.IO_RESISTOR, stmt);
        }

        /// <summary>
        /// "Matrix = [inputs] x [scan outputs]"; a pin listed twice is kept once, at its first
        /// place. GND may scan the matrix.
        /// </summary>
        private void buildMatrix(BuildContext context, ExpressionAssignStatement stmt)
        {
            var expr = stmt.Expression as BinaryOperatorExpression;
            // An expression that is not a binary operator yields an empty list. The count check
            // then reports it, just as it does for a shape with one side missing.
            var arrays = expr == null ? new List<ArrayExpression>() : expr.Expressions.OfType<ArrayExpression>().ToList();
            if (arrays.Count != 2)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            // One set spans both lists, so a pin keeps only its first place. "[PA0,PA1] x
            // [PA1,PB0]" gives inputs PA0, PA1 and outputs PB0, and the repeat of PA1 is dropped
            // without any error.
            var seen = new HashSet<PinName>();
            var inputs = getPins(context, arrays[0], seen);
            var outputs = getPins(context, arrays[1], seen);
            mapping.SetMatrixInputPins(inputs);
            mapping.SetMatrixOutputPins(outputs);
            mapping.SetStatementNode(NY6IoStatementType.IO_MATRIX, stmt);
        }

        private List<PinName> getPins(BuildContext context, ArrayExpression array, HashSet<PinName> seen)
        {
            var pins = new List<PinName>();
            foreach (var e in array.Expressions)
            {
                var primitive = e as PrimitiveExpression;
                if (primitive == null)
                {
                    context.AddError(e.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                var pin = getPinName(context, primitive.InnerToken);
                // A null pin has already been reported by getPinName. A false result from Add
                // means the pin was seen before and is silently skipped.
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
            // The IO_ and plain spellings of GND and VDD give the same pin.
            if (word != null && (word.Id == ReservedWordId.IO_GND || word.Id == ReservedWordId.GND))
                return PinName.GND;
            if (word != null && (word.Id == ReservedWordId.IO_VDD || word.Id == ReservedWordId.VDD))
                return PinName.VDD;
            context.AddError(token.Location, QCodeErrorId.ERR_INVALID_PORT_FORMAT, token.ToString());
            return null;
        }

        /// <summary>
        /// Each cell is "key: value". A malformed cell drops the whole statement; a pin set twice,
        /// or also in the matrix, is reported and keeps its first setting.
        /// </summary>
        private void buildPinSetting(BuildContext context, PinToken targetPin, ExpressionAssignStatement stmt)
        {
            var array = stmt.Expression as ArrayExpression;
            if (array == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            var pin = PinName.Get(targetPin.Port, targetPin.Feet);
            var setting = new PinIOSetting();
            var isInput = false;
            foreach (var o in array.Expressions)
            {
                var cell = o as BinaryOperatorExpression;
                // The key is the first reserved word of the cell's left side and the value is the
                // last reserved word of its right side. A cell that is not a binary expression
                // gets neither.
                var key = cell == null ? null : cell.Expressions.First().Children.OfType<ReservedWordToken>().FirstOrDefault();
                var value = cell == null ? null : cell.Expressions.Last().Children.OfType<ReservedWordToken>().LastOrDefault();
                if (key == null || value == null)
                {
                    context.AddError(o.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    // Returning here discards the cells already parsed for this statement. The pin
                    // is not added, the duplicate check is skipped and no statement node is
                    // recorded.
                    return;
                }

                bool ok;
                switch (key.Id)
                {
                    case ReservedWordId.IO_DIRECTION:
                        ok = value.Id == ReservedWordId.INPUT || value.Id == ReservedWordId.OUTPUT;
                        // A later Direction cell overrides an earlier one. An invalid value counts
                        // as not input.
                        isInput = value.Id == ReservedWordId.INPUT;
                        break;
                    case ReservedWordId.INPUT_TYPE:
                        ok = setInputType(setting, value.Id);
                        break;
                    case ReservedWordId.TRIGGER:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        // Any value other than High sets the low trigger, even a rejected one. The
                        // error below is reported but the setting keeps that value.
                        setting.TriggerType = value.Id == ReservedWordId.HIGH ? PinTriggerType.High : PinTriggerType.LOW_TRIGGER;
                        break;
                    case ReservedWordId.CURRENT:
                        ok = setCurrent(setting, value.Id);
                        break;
                    case ReservedWordId.INITIAL:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        // As with Trigger, a rejected value still leaves OutputInitState set to
                        // Low.
                        setting.OutputInitState = value.Id == ReservedWordId.HIGH ? OutputInitial.High : OutputInitial.Low;
                        break;
                    case ReservedWordId.BUSY:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        setting.OutputBusy = value.Id == ReservedWordId.HIGH ? PinOutputBusy.Hi : PinOutputBusy.Low;
                        break;
                    default:
                        context.AddError(o.Location, QCodeErrorId.ERR_INVALID_SYMBOL, key.OriginalText);
                        // The continue skips the option-value check, so an unknown key gives only
                        // the symbol error.
                        continue;
                }
                if (!ok)
                    context.AddError(value.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, key.OriginalText, value.OriginalText);
            }

            // The matrix check sees only a Matrix statement that came earlier in the section. A
            // Matrix line written after this pin statement is not compared against it.
            if (mapping.IsPinSet(pin) || mapping.MatrixPins.Any(o => o.Item1 == pin || o.Item2 == pin))
            {
                // The first setting for the pin stays, and this pin is not added to the inputs
                // even if it says Input.
                context.AddError(targetPin.Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
            }
            else
            {
                mapping.AddPinSetting(pin, setting);
                if (isInput)
                    inputPins.Add(pin);
            }
            // The node is recorded for kept pins and for rejected duplicates alike.
            mapping.SetStatementNode(pin.GetIoStatementType(), stmt);
        }

        /// <summary>
        /// CMOS, a pull-high (also through the register), or floating input.
        /// </summary>
        private static bool setInputType(PinIOSetting setting, ReservedWordId value)
        {
            switch (value)
            {
                // An unlisted value returns false and leaves InputMode unchanged, so the caller
                // can report it.
                case ReservedWordId.CMOS: setting.InputMode = PinInputMode.CMOS; return true;
                case ReservedWordId.PULL_HIGH: setting.InputMode = PinInputMode.Pull; return true;
                case ReservedWordId.REGISTERPH: setting.InputMode = PinInputMode.ShareRegPull; return true;
                case ReservedWordId.FLOATING: setting.InputMode = PinInputMode.DefaultFloating; return true;
                case ReservedWordId.PULL_LOW: setting.InputMode = PinInputMode.DefaultPullDown; return true;
                default: return false;
            }
        }

        /// <summary>
        /// The output drive, as the chip profile reads it: large sink, push-pull or pull-high with
        /// no sink, or the constant (normal) sink.
        /// </summary>
        private static bool setCurrent(PinIOSetting setting, ReservedWordId value)
        {
            switch (value)
            {
                case ReservedWordId.LARGE: setting.OutputMode = PinOutputMode.LargeDriving; return true;
                case ReservedWordId.CMOS: setting.OutputMode = PinOutputMode.PushPull; return true;
                case ReservedWordId.IO_PULL_HIGH: setting.OutputMode = PinOutputMode.PullHigh; return true;
                case ReservedWordId.NORMAL:
                // NORMAL and CONSTANT are two spellings of the same drive mode.
                case ReservedWordId.CONSTANT: setting.OutputMode = PinOutputMode.DryContactPDout_CMOSout; return true;
                default: return false;
            }
        }
    }
}
