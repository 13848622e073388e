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
    /// Builds the pin map of the IO Pin section, where the script asks for pin counts and the
    /// allocation picks the pins: "direct = 4", "matrix = 3 x 4" (scan lines, then inputs),
    /// "use_gnd", "input_pull_high_r = weak", and per-pin modes in pin order, such as
    /// "input_mode = [p ht, f]" and "output_mode = [ls h, cs l bh]".
    /// </summary>
    internal class IoPinSectionBuilder : NY6BuilderBase
    {
        private NY6IoPinSetting mapping;

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            // A second section of this kind is reported but still built; the later mapping wins.
            if (prog.SectionExists(SectionId.IoPin))
            {
                var name = ((Node)section).Children.OfType<SectionNameToken>().First();
                context.AddError(name.Location, QCodeErrorId.DUPLICATED_MST_SECTION);
            }

            mapping = new NY6IoPinSetting();
            foreach (var stmt in section.Statements)
            {
                var keyword = ((Node)stmt).Children.OfType<ReservedWordToken>().FirstOrDefault();
                var assign = stmt as ExpressionAssignStatement;
                if (keyword == null)
                    continue;
                if (assign == null)
                {
                    // The statement without a value turns on the GND scan line.
                    if (keyword.Id == ReservedWordId.IOPIN_USE_GND)
                    {
                        mapping.EnableMatrixGndScanline();
                        mapping.SetStatementNode(NY6IoStatementType.IOPIN_USEGND, stmt);
                    }
                    continue;
                }

                bool ok;
                switch (keyword.Id)
                {
                    case ReservedWordId.IOPIN_DIRECT: ok = setupDirectInput(assign); break;
                    case ReservedWordId.IOPIN_MATRIX: ok = setupMatrix(assign); break;
                    case ReservedWordId.IOPIN_INPUT_MODE: ok = setupModes(assign, true); break;
                    case ReservedWordId.IOPIN_OUTPUT_MODE: ok = setupModes(assign, false); break;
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
            if (pinCount == null)
                return false;
            mapping.RequestDirectInputPins(pinCount.Value);
            mapping.SetStatementNode(NY6IoStatementType.IOPIN_DIRECT, stmt);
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
            mapping.SetStatementNode(NY6IoStatementType.IOPIN_MATRIX, stmt);
            return true;
        }

        private bool setupPullHighR(ExpressionAssignStatement stmt)
        {
            var keyword = (stmt.Expression as PrimitiveExpression)?.InnerToken as ReservedWordToken;
            if (keyword == null)
                return false;
            switch (keyword.Id)
            {
                case ReservedWordId.IOPIN_WEAK: mapping.PullHighResistor = PullHighR.WEAK; return true;
                case ReservedWordId.IOPIN_STRONG: mapping.PullHighResistor = PullHighR.STRONG; return true;
                default: return false;
            }
        }

        /// <summary>
        /// One setting per array element, in element order; the words of an element set its
        /// fields, a later word winning.
        /// </summary>
        private bool setupModes(ExpressionAssignStatement stmt, bool input)
        {
            var array = stmt.Expression as ArrayExpression;
            if (array == null)
                return false;
            var settings = new List<PinIOSetting>();
            foreach (var element in array.Expressions)
            {
                var setting = new PinIOSetting();
                foreach (var word in element.Descendant().OfType<ReservedWordToken>())
                {
                    set(setting, word.Id);
                }
                settings.Add(setting);
            }
            if (input)
            {
                mapping.AddInputPinSettings(settings);
                mapping.SetStatementNode(NY6IoStatementType.IOPIN_INPUT_MODES, stmt);
            }
            else
            {
                mapping.AddOutputPinSettings(settings);
                mapping.SetStatementNode(NY6IoStatementType.IOPIN_OUTPUT_MODES, stmt);
            }
            return true;
        }

        /// <summary>
        /// The input words (p pull-high, f floating, pf pull-high through the register, cmos), the
        /// triggers (ht, lt), the output drive as the chip profile reads it (ls large sink, cs
        /// constant sink, cmos push-pull, i/o:p pull-high), the initial level (h, l) and the busy
        /// level (bh, bl). Other words are ignored.
        /// </summary>
        private static void set(PinIOSetting setting, ReservedWordId word)
        {
            switch (word)
            {
                case ReservedWordId.IOPIN_P: setting.InputMode = PinInputMode.Pull; break;
                case ReservedWordId.IOPIN_F: setting.InputMode = PinInputMode.DefaultFloating; break;
                case ReservedWordId.IOPIN_PF: setting.InputMode = PinInputMode.ShareRegPull; break;
                case ReservedWordId.IOPIN_CMOS: setting.InputMode = PinInputMode.CMOS; setting.OutputMode = PinOutputMode.PushPull; break;
                case ReservedWordId.IOPIN_HIGHTRIGGER: setting.TriggerType = PinTriggerType.High; break;
                case ReservedWordId.IOPIN_LOWTRIGGER: setting.TriggerType = PinTriggerType.LOW_TRIGGER; break;
                case ReservedWordId.IOPIN_LS:
                case ReservedWordId.IOPIN_LS_33:
                case ReservedWordId.IOPIN_LS_50:
                case ReservedWordId.IOPIN_LS_83:
                case ReservedWordId.IOPIN_LS_100: setting.OutputMode = PinOutputMode.LargeDriving; break;
                case ReservedWordId.IOPIN_CS:
                case ReservedWordId.IOPIN_CS_33:
                case ReservedWordId.IOPIN_CS_50:
                case ReservedWordId.IOPIN_CS_83:
                case ReservedWordId.IOPIN_CS_100: setting.OutputMode = PinOutputMode.DryContactPDout_CMOSout; break;
                case ReservedWordId.IOPIN_IO_P: setting.OutputMode = PinOutputMode.PullHigh; break;
                case ReservedWordId.IOPIN_HIGH: setting.OutputInitState = OutputInitial.High; break;
                case ReservedWordId.IOPIN_LOW: setting.OutputInitState = OutputInitial.Low; break;
                case ReservedWordId.IOPIN_BUSYHIGH: setting.OutputBusy = PinOutputBusy.Hi; break;
                case ReservedWordId.IOPIN_BUSYLOW: setting.OutputBusy = PinOutputBusy.Low; break;
            }
        }
    }
}
