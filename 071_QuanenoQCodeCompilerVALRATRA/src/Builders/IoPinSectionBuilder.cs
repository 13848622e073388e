using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Builds the pin map of the [I/O Pin] section, where the script asks for pin counts and the
    /// allocation picks the pins: "direct = 4", "matrix = 3 x 4" (scan lines, then inputs),
    /// "use_gnd", "input_pull_high_r = w", and the modes of the allocated pins in pin order, such
    /// as "input_mode = [p:lt, f:ht, pf:lt]" and "output_mode = [n:h:bl, ls:l, cs:h]".
    /// </summary>
    internal class IoPinSectionBuilder : Ny7BuilderBase
    {
        private NY7IoPinSetting mapping;

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            // A second section of this kind is reported but still built; the later mapping wins.
            if (prog.SectionExists(SectionId.IOPin))
            {
                var name = ((Node)section).Children.OfType<SectionNameToken>().First();
                context.AddError(name.Location, QCodeErrorId.DUPLICATED_MST_SECTION);
            }

            mapping = new NY7IoPinSetting();
            foreach (var stmt in section.Statements)
            {
                var keyword = ((Node)stmt).Children.OfType<ReservedWordToken>().FirstOrDefault();
                var assign = stmt as ExpressionAssignStatement;
                if (keyword == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.ILLEGAL_PIN_SETTING);
                    continue;
                }
                if (assign == null)
                {
                    // The statement without a value turns on the GND scan line.
                    if (keyword.Id == ReservedWordId.IOPIN_USE_GND)
                    {
                        mapping.EnableMatrixGndScanline();
                        mapping.SetStatementNode(NY7IoStatementType.IOPIN_USEGND, stmt);
                    }
                    else
                    {
                        context.AddError(stmt.Location, QCodeErrorId.ILLEGAL_PIN_SETTING);
                    }
                    continue;
                }

                bool ok;
                switch (keyword.Id)
                {
                    case ReservedWordId.IOPIN_DIRECT: ok = setupDirectInput(assign); break;
                    case ReservedWordId.IOPIN_MATRIX: ok = setupMatrix(assign); break;
                    case ReservedWordId.IOPIN_INPUT_MODE: ok = setupModes(context, assign, true); break;
                    case ReservedWordId.IOPIN_OUTPUT_MODE: ok = setupModes(context, assign, false); break;
                    case ReservedWordId.IOPIN_INPUT_PH_R: ok = setupPullHighR(assign); break;
                    default: ok = false; break;
                }
                if (!ok)
                    context.AddError(assign.Location, QCodeErrorId.ILLEGAL_PIN_SETTING);
            }

            prog.IOPinMapping = mapping;
        }

        private bool setupDirectInput(ExpressionAssignStatement stmt)
        {
            var pinCount = (stmt.Expression as PrimitiveExpression)?.InnerToken as INumberToken;
            if (pinCount == null || pinCount.Value < 0)
                return false;
            mapping.RequestDirectInputPins(pinCount.Value);
            mapping.SetStatementNode(NY7IoStatementType.IOPIN_DIRECT, stmt);
            return true;
        }

        /// <summary>
        /// "input_pull_high_r = w | s", the weak or strong pull-high resistor of all pins.
        /// </summary>
        private bool setupPullHighR(ExpressionAssignStatement stmt)
        {
            var keyword = (stmt.Expression as PrimitiveExpression)?.InnerToken as ReservedWordToken;
            if (keyword == null)
                return false;
            switch (keyword.Id)
            {
                case ReservedWordId.IOPIN_WEAK: mapping.PullHighResistor = PullHighR.WEAK; break;
                case ReservedWordId.IOPIN_STRONG: mapping.PullHighResistor = PullHighR.STRONG; break;
                default: return false;
            }
            mapping.SetStatementNode(NY7IoStatementType.IOPIN_PULL_HIGH_R, stmt);
            return true;
        }

        /// <summary>
        /// Two numbers, the scan lines first and the matrix inputs second.
        /// </summary>
        private bool setupMatrix(ExpressionAssignStatement stmt)
        {
            var expr = stmt.Expression as BinaryOperatorExpression;
            var args = expr == null ? new List<PrimitiveExpression>() : expr.Expressions.OfType<PrimitiveExpression>().ToList();
            if (args.Count != 2)
                return false;
            var scanlines = args[0].InnerToken as INumberToken;
            var inputs = args[1].InnerToken as INumberToken;
            if (scanlines == null || inputs == null)
                return false;
            mapping.RequestMatrixPins(inputs.Value, scanlines.Value);
            mapping.SetStatementNode(NY7IoStatementType.IOPIN_MATRIX, stmt);
            return true;
        }

        /// <summary>
        /// One setting per array element, in element order; the words of an element set its
        /// fields, a later word winning. A word the pin kind does not take is reported.
        /// </summary>
        private bool setupModes(BuildContext context, ExpressionAssignStatement stmt, bool input)
        {
            var array = stmt.Expression as ArrayExpression;
            if (array == null)
                return false;
            var settings = new List<PinIOSetting>();
            foreach (var element in array.Expressions)
            {
                var setting = new PinIOSetting { Mode = input ? PinMode.Input : PinMode.Output };
                foreach (var word in element.Descendant().OfType<ReservedWordToken>())
                {
                    if (!(input ? setInput(setting, word.Id) : setOutput(setting, word.Id)))
                        context.AddError(word.Location, QCodeErrorId.IoOptionNotSupported, word.OriginalText);
                }
                settings.Add(setting);
            }
            if (input)
            {
                mapping.AddInputPinSettings(settings);
                mapping.SetStatementNode(NY7IoStatementType.IOPIN_INPUT_MODES, stmt);
            }
            else
            {
                mapping.AddOutputPinSettings(settings);
                mapping.SetStatementNode(NY7IoStatementType.IOPIN_OUTPUT_MODES, stmt);
            }
            return true;
        }

        /// <summary>
        /// p pull-up input, f high impedance input, pf fast pull-up input; lt falling and ht rising
        /// trigger.
        /// </summary>
        private static bool setInput(PinIOSetting setting, ReservedWordId word)
        {
            switch (word)
            {
                case ReservedWordId.IOPIN_P: setting.InputMode = PinInputMode.PULLUP_INPUT; return true;
                case ReservedWordId.IOPIN_F: setting.InputMode = PinInputMode.HIGH_IMPEDANCE_INPUT; return true;
                case ReservedWordId.IOPIN_PF: setting.InputMode = PinInputMode.PULLHIGH_RC; return true;
                case ReservedWordId.IOPIN_HIGHTRIGGER: setting.TriggerType = PinTriggerType.RISING; return true;
                case ReservedWordId.IOPIN_LOWTRIGGER: setting.TriggerType = PinTriggerType.FALLING; return true;
                default: return false;
            }
        }

        /// <summary>
        /// n normal, ls large sink and cs constant sink output; h and l the initial level, bh and bl
        /// the busy level.
        /// </summary>
        private static bool setOutput(PinIOSetting setting, ReservedWordId word)
        {
            switch (word)
            {
                case ReservedWordId.IOPIN_N: setting.OutputMode = PinOutputMode.NORMAL; return true;
                case ReservedWordId.IOPIN_LS: setting.OutputMode = PinOutputMode.LARGE_SINK; return true;
                case ReservedWordId.IOPIN_CS: setting.OutputMode = PinOutputMode.CONST_SINK; return true;
                case ReservedWordId.IOPIN_HIGH: setting.OutputInitState = OutputInitial.HIGH; return true;
                case ReservedWordId.IOPIN_LOW: setting.OutputInitState = OutputInitial.LOW; return true;
                case ReservedWordId.IOPIN_BUSYHIGH: setting.OutputBusy = PinOutputBusy.HIGH; return true;
                case ReservedWordId.IOPIN_BUSYLOW: setting.OutputBusy = PinOutputBusy.LOW; return true;
                default: return false;
            }
        }
    }
}
