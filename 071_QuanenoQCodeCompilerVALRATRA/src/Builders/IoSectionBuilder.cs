using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Builds the pin map of the [I/O] section, where the script names the pins:
    /// "Matrix = [inputs] x [scan lines]", "Direct_Input = [pins]", "Input_Resistor = Weak" (or
    /// Strong, one resistor for the chip), "Input_Resistor = [pin: Enable, pin: Disable]" (pin by
    /// pin) and one statement per pin such as
    /// "P00.0 = [Direction: Input, InputType: Pull-High, Trigger: Low]" or
    /// "P01.2 = [Direction: Output, Current: Large, Initial: High, Busy: Low]". The pins set as input become direct
    /// inputs; the allocation later makes every unused pin an output.
    /// </summary>
    internal class IoSectionBuilder : Ny7BuilderBase
    {
        private readonly List<PinName> inputPins = new List<PinName>();

        /// <summary>
        /// Pull-high choices of "Input_Resistor = [...]", applied to the pin settings once all
        /// statements are read.
        /// </summary>
        private readonly Dictionary<PinName, PullHighR> pullHighs = new Dictionary<PinName, PullHighR>();

        private NY7IoSetting mapping;

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            // A second IO section is reported but still built, and its mapping replaces the first.
            if (prog.SectionExists(SectionId.IO))
            {
                var name = ((Node)section).Children.OfType<SectionNameToken>().First();
                context.AddError(name.Location, QCodeErrorId.ERR_MULTIPLE_IO_SECTION_EXISTS);
            }

            this.mapping = new NY7IoSetting();
            this.inputPins.Clear();
            this.pullHighs.Clear();

            foreach (var stmt in section.Statements)
            {
                var assign = stmt as ExpressionAssignStatement;
                if (assign == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                var keyword = ((Node)assign).Children.OfType<ReservedWordToken>().FirstOrDefault();
                var pin = ((Node)assign).Children.OfType<PinToken>().FirstOrDefault();
                if (keyword != null && keyword.Id == ReservedWordId.IO_MATRIX)
                    buildMatrix(context, assign);
                else if (keyword != null && keyword.Id == ReservedWordId.IO_DIRECT_INPUT)
                    buildDirectInput(context, assign);
                else if (keyword != null && keyword.Id == ReservedWordId.INPUT_RESISTOR)
                    buildPullHighR(context, assign);
                else if (pin != null)
                    buildPinSetting(context, pin, assign);
                else
                    context.AddError(assign.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
            }

            // A per-pin pull-high choice lands on the pin's own setting, made here when the pin
            // had no statement.
            foreach (var pair in pullHighs)
            {
                var setting = mapping.Settings.Where(o => o.Item1 == pair.Key).Select(o => o.Item2).FirstOrDefault();
                if (setting == null)
                {
                    setting = new PinIOSetting { Mode = PinMode.Input };
                    mapping.AddPinSetting(pair.Key, setting);
                }
                setting.PullHighResist = pair.Value;
            }

            // Direct inputs reach the mapping in pin order, whatever order the script used.
            this.inputPins.Sort(new PinNameComparer());
            this.mapping.SetDirectInputPins(this.inputPins.Distinct().ToList());

            prog.IOPinMapping = this.mapping;
        }

        /// <summary>
        /// "Matrix = [inputs] x [scan lines]"; a pin listed twice is kept once, at its first place.
        /// GND may scan the matrix.
        /// </summary>
        private void buildMatrix(BuildContext context, ExpressionAssignStatement stmt)
        {
            if (mapping.GetStatementNodes(NY7IoStatementType.IO_MATRIX) != null)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
                return;
            }

            var expr = stmt.Expression as BinaryOperatorExpression;
            var arrays = expr == null ? new List<ArrayExpression>() : expr.Expressions.OfType<ArrayExpression>().ToList();
            if (arrays.Count != 2)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            var seen = new HashSet<PinName>();
            var inputs = getPins(context, arrays[0], seen);
            var outputs = getPins(context, arrays[1], seen);
            mapping.SetMatrixInputPins(inputs);
            mapping.SetMatrixOutputPins(outputs);
            mapping.SetStatementNode(NY7IoStatementType.IO_MATRIX, stmt);
        }

        /// <summary>
        /// "Direct_Input = [pins]": the pins become direct inputs with the input defaults, unless
        /// a pin statement sets them.
        /// </summary>
        private void buildDirectInput(BuildContext context, ExpressionAssignStatement stmt)
        {
            var array = stmt.Expression as ArrayExpression;
            if (array == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }
            foreach (var pin in getPins(context, array, new HashSet<PinName>()))
            {
                if (pin == PinName.GND || pin == PinName.VDD)
                {
                    context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_PORT_FORMAT, pin.ToString());
                    continue;
                }
                inputPins.Add(pin);
            }
            mapping.SetStatementNode(NY7IoStatementType.IO_DIRECT, stmt);
        }

        /// <summary>
        /// "Input_Resistor = Weak | Strong" (or Enable | Disable) for all pins, or
        /// "Input_Resistor = [pin: Enable | Disable, ...]" pin by pin; one statement per section.
        /// </summary>
        private void buildPullHighR(BuildContext context, ExpressionAssignStatement stmt)
        {
            var earlier = mapping.GetStatementNodes(NY7IoStatementType.IO_RESISTOR);
            if (earlier != null)
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
                context.AddError(earlier.Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
                return;
            }

            var primitive = stmt.Expression as PrimitiveExpression;
            var array = stmt.Expression as ArrayExpression;
            var strength = primitive == null ? null : primitive.InnerToken as ReservedWordToken;
            if (strength != null && (strength.Id == ReservedWordId.WEAK || strength.Id == ReservedWordId.STRONG))
            {
                mapping.PullHighResistor = strength.Id == ReservedWordId.WEAK ? PullHighR.WEAK : PullHighR.STRONG;
            }
            else if (primitive != null)
            {
                PullHighR value;
                if (tryGetPullHigh(primitive.InnerToken as ReservedWordToken, out value))
                    mapping.PullHighResistor = value;
                else
                    context.AddError(primitive.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, "Input_Resistor", primitive.InnerToken);
            }
            else if (array != null)
            {
                var places = new Dictionary<PinName, ITextLocation>();
                foreach (var cell in array.Expressions)
                {
                    var binary = cell as BinaryOperatorExpression;
                    var pinToken = binary == null ? null : (binary.Expressions.First() as PrimitiveExpression)?.InnerToken as PinToken;
                    var word = binary == null ? null : (binary.Expressions.Last() as PrimitiveExpression)?.InnerToken as ReservedWordToken;
                    PullHighR value;
                    if (pinToken == null || !tryGetPullHigh(word, out value))
                    {
                        context.AddError(cell.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                        continue;
                    }
                    var pin = PinName.Get(pinToken.Port, pinToken.Feet);
                    // A pin given twice is reported at both places; the later choice wins.
                    if (places.ContainsKey(pin))
                    {
                        context.AddError(places[pin], QCodeErrorId.ERR_DUPLICATED_PIN, pin);
                        context.AddError(pinToken.Location, QCodeErrorId.ERR_DUPLICATED_PIN, pin);
                    }
                    places[pin] = pinToken.Location;
                    pullHighs[pin] = value;
                }
            }
            else
            {
                context.AddError(stmt.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }
            mapping.SetStatementNode(NY7IoStatementType.IO_RESISTOR, stmt);
        }

        private static bool tryGetPullHigh(ReservedWordToken word, out PullHighR value)
        {
            value = PullHighR.Enable;
            if (word == null)
                return false;
            switch (word.Id)
            {
                case ReservedWordId.ENABLE:
                case ReservedWordId.PULL_HIGH:
                    value = PullHighR.Enable;
                    return true;
                case ReservedWordId.DISABLE:
                case ReservedWordId.OFF:
                case ReservedWordId.FLOATING:
                    value = PullHighR.Disable;
                    return true;
                default:
                    return false;
            }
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
            if (word != null && (word.Id == ReservedWordId.IO_GND || word.Id == ReservedWordId.GND))
                return PinName.GND;
            if (word != null && (word.Id == ReservedWordId.IO_VDD || word.Id == ReservedWordId.VDD))
                return PinName.VDD;
            context.AddError(token.Location, QCodeErrorId.ERR_INVALID_PORT_FORMAT, token.ToString());
            return null;
        }

        /// <summary>
        /// Each cell is "key: value". A malformed cell drops the whole statement; a pin set twice,
        /// or also in the matrix, is reported and keeps its first setting. The values follow the
        /// pin options of the NY7 bodies: input Floating (high impedance) or Pull-High, trigger
        /// High (rising) or Low (falling), initial High or Low, busy High or Low.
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
            var setting = new PinIOSetting { Mode = PinMode.Output };
            var isInput = false;
            foreach (var o in array.Expressions)
            {
                var cell = o as BinaryOperatorExpression;
                var key = cell == null ? null : cell.Expressions.First().Children.OfType<ReservedWordToken>().FirstOrDefault();
                var value = cell == null ? null : cell.Expressions.Last().Children.OfType<ReservedWordToken>().LastOrDefault();
                if (key == null || value == null)
                {
                    context.AddError(o.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    return;
                }

                bool ok;
                switch (key.Id)
                {
                    case ReservedWordId.IO_DIRECTION:
                    case ReservedWordId.IO_MODE:
                        ok = value.Id == ReservedWordId.INPUT || value.Id == ReservedWordId.OUTPUT;
                        isInput = value.Id == ReservedWordId.INPUT;
                        setting.Mode = isInput ? PinMode.Input : PinMode.Output;
                        break;
                    case ReservedWordId.INPUT_TYPE:
                        ok = setInputType(setting, value.Id);
                        break;
                    case ReservedWordId.TRIGGER:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        setting.TriggerType = value.Id == ReservedWordId.HIGH ? PinTriggerType.RISING : PinTriggerType.FALLING;
                        break;
                    case ReservedWordId.CURRENT:
                        ok = setCurrent(setting, value.Id);
                        break;
                    case ReservedWordId.INITIAL:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        setting.OutputInitState = value.Id == ReservedWordId.HIGH ? OutputInitial.HIGH : OutputInitial.LOW;
                        break;
                    case ReservedWordId.BUSY:
                        ok = value.Id == ReservedWordId.HIGH || value.Id == ReservedWordId.LOW;
                        setting.OutputBusy = value.Id == ReservedWordId.HIGH ? PinOutputBusy.HIGH : PinOutputBusy.LOW;
                        break;
                    default:
                        context.AddError(o.Location, QCodeErrorId.ERR_INVALID_SYMBOL, key.OriginalText);
                        continue;
                }
                if (!ok)
                    context.AddError(value.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, key.OriginalText, value.OriginalText);
            }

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
            try
            {
                mapping.SetStatementNode(pin.GetIoStatementType(), stmt);
            }
            catch (System.ArgumentException)
            {
                // A pin outside the NY7 ports P00 to P07 has no statement slot.
                context.AddError(targetPin.Location, QCodeErrorId.ERR_INVALID_PORT_FORMAT, pin.ToString());
            }
        }

        /// <summary>
        /// The output drive: Normal, Large (large sink) or Constant (constant sink).
        /// </summary>
        private static bool setCurrent(PinIOSetting setting, ReservedWordId value)
        {
            switch (value)
            {
                case ReservedWordId.NORMAL:
                    setting.OutputMode = PinOutputMode.NORMAL;
                    return true;
                case ReservedWordId.LARGE:
                    setting.OutputMode = PinOutputMode.LARGE_SINK;
                    return true;
                case ReservedWordId.CONSTANT:
                    setting.OutputMode = PinOutputMode.CONST_SINK;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Floating is the high impedance input, Pull-High the pull-up input, CMOS the plain CMOS
        /// input.
        /// </summary>
        private static bool setInputType(PinIOSetting setting, ReservedWordId value)
        {
            switch (value)
            {
                case ReservedWordId.FLOATING:
                    setting.InputMode = PinInputMode.HIGH_IMPEDANCE_INPUT;
                    return true;
                case ReservedWordId.PULL_HIGH:
                    setting.InputMode = PinInputMode.PULLUP_INPUT;
                    return true;
                case ReservedWordId.CMOS:
                    setting.InputMode = PinInputMode.CMOS;
                    return true;
                default:
                    return false;
            }
        }
    }
}
