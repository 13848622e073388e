/*
 * Reads the statements of a pin section into one pin mapping object and stores it on the program.
 * Build walks the statements, skips any without a reserved word, and sends each assignment to a
 * helper chosen by that word. Each helper checks the shape of the right side, writes into the
 * shared mapping field and records the statement under its type. A helper that returns false, or a
 * keyword that has no helper, adds an illegal-pin-setting error at the statement. The input and
 * output mode helpers use a nested walker that turns each array element into one pin setting
 * through a fresh collector.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    /// <summary>
    /// Builds the pin allocation of an [I/O Pin] section: the number of direct inputs, the matrix
    /// size, the GND scan line, the input and output modes and the pull-high resistor.
    /// </summary>
    internal class IoPinSectionBuilder : Ny45BuilderBase
    {
        /// <summary>
        /// Shared by Build and the setup helpers. It is replaced at the start of every Build, so
        /// the helpers only work on it while Build runs.
        /// </summary>
        private NY45IoPinSetting mapping;

        protected override void Build(BuildContext context, QCodeProgramOld prog, Section section)
        {
            // A second section is reported but still built, so its mapping replaces the first.
            if (prog.SectionExists(SectionId.IO_PIN_SECTION))
            {
                var token = ((Node)section).Children.OfType<SectionNameToken>().First();
                context.AddError(token.Location, QCodeErrorId.ERR_MULTIPLE_IO_SECTION_EXISTS);
            }

            this.mapping = new NY45IoPinSetting();

            // Statements are handled in source order, so a later statement of the same kind
            // reaches the mapping after an earlier one.
            foreach (var stmt in section.Statements)
            {
                // Only the first reserved word among the statement's direct children picks the
                // handler; a statement with none is skipped without an error.
                var reserved = ((Node)stmt).Children.OfType<ReservedWordToken>().FirstOrDefault();
                if (reserved == null)
                    continue;

                var assign = stmt as ExpressionAssignStatement;
                if (assign == null)
                {
                    // Among statements that are not assignments, only the GND keyword has an
                    // effect; any other is skipped without an error.
                    if (reserved.Id == ReservedWordId.IOPIN_USE_GND)
                    {
                        this.mapping.EnableMatrixGndScanline();
                        this.mapping.SetStatementNode(NY45IoStatementType.IOPIN_USEGND, stmt);
                    }
                    continue;
                }

                bool isSuccess = false;
                // A reserved word with no case here leaves isSuccess false, so the statement is
                // reported as illegal.
                switch (reserved.Id)
                {
                    case ReservedWordId.IOPIN_DIRECT: isSuccess = this.setupDirectInput(assign); break;
                    case ReservedWordId.IOPIN_MATRIX: isSuccess = this.setupMatrix(assign); break;
                    case ReservedWordId.IOPIN_INPUT_MODE: isSuccess = this.setupInputMode(assign); break;
                    case ReservedWordId.IOPIN_OUTPUT_MODE: isSuccess = this.setupOutputMode(assign); break;
                    case ReservedWordId.IOPIN_INPUT_PH_R: isSuccess = this.setupPullHighR(assign); break;
                }

                if (!isSuccess)
                    context.AddError(stmt.Location, QCodeErrorId.ILLEGAL_PIN_SETTING);
            }

            // The mapping is stored even when errors were added above.
            prog.IOPinMapping = this.mapping;
        }

        private bool setupDirectInput(ExpressionAssignStatement stmt)
        {
            // The right side must be a single number, as in direct = 4, which requests 4 direct
            // input pins; any other shape returns false and leaves the mapping unchanged.
            var pinCountToken = (stmt.Expression as PrimitiveExpression)?.InnerToken as INumberToken;
            if (pinCountToken == null)
                return false;

            this.mapping.RequestDirectInputPins(pinCountToken.Value);
            this.mapping.SetStatementNode(NY45IoStatementType.IOPIN_DIRECT, stmt);
            return true;
        }

        /// <summary>
        /// Two numbers: the input (return) lines first, the output (scan) lines second.
        /// </summary>
        private bool setupMatrix(ExpressionAssignStatement stmt)
        {
            // The operator's kind is never checked, only that it has two numeric primitive
            // operands; with 4 and 3 the mapping gets 4 input lines and 3 output lines.
            var expr = stmt.Expression as BinaryOperatorExpression;
            if (expr == null)
                return false;

            var args = expr.Expressions.OfType<PrimitiveExpression>().ToList();
            if (args.Count != 2)
                return false;

            var inputs = args[0].InnerToken as INumberToken;
            var outputs = args[1].InnerToken as INumberToken;
            if (inputs == null || outputs == null)
                return false;

            this.mapping.RequestMatrixPins(inputs.Value, outputs.Value);
            this.mapping.SetStatementNode(NY45IoStatementType.IOPIN_MATRIX, stmt);
            return true;
        }

        private bool setupInputMode(ExpressionAssignStatement stmt)
        {
            var walker = new PinSettingSyntaxWalker();
            // The walker gathers one setting for each array element found anywhere in the
            // statement.
            stmt.Accept(walker);
            // Every setting becomes an input whatever mode its keywords set, PWM included.
            foreach (var setting in walker.Settings)
                setting.Mode = PinMode.Input;

            // Always succeeds, even when no array was found and the list is empty.
            this.mapping.AddInputPinSettings(walker.Settings);
            this.mapping.SetStatementNode(NY45IoStatementType.IOPIN_INPUT_MODES, stmt);
            return true;
        }

        private bool setupOutputMode(ExpressionAssignStatement stmt)
        {
            var walker = new PinSettingSyntaxWalker();
            stmt.Accept(walker);
            // Settings that their keywords marked as PWM keep that mode; all others become plain
            // outputs.
            foreach (var setting in walker.Settings.Where(o => o.Mode != PinMode.PWM_OUTPUT))
                setting.Mode = PinMode.Output;

            this.mapping.AddOutputPinSettings(walker.Settings);
            this.mapping.SetStatementNode(NY45IoStatementType.IOPIN_OUTPUT_MODES, stmt);
            return true;
        }

        private bool setupPullHighR(ExpressionAssignStatement stmt)
        {
            var keyword = (stmt.Expression as PrimitiveExpression)?.InnerToken as ReservedWordToken;
            if (keyword == null)
                return false;

            // Only the strong and weak keywords are accepted; any other reserved word returns
            // false without changing the mapping.
            switch (keyword.Id)
            {
                case ReservedWordId.IOPIN_STRONG: this.mapping.SetPullHighResistor(PullHighR.STRONG); break;
                case ReservedWordId.IOPIN_WEAK: this.mapping.SetPullHighResistor(PullHighR.WEAK); break;
                default: return false;
            }
            this.mapping.SetStatementNode(NY45IoStatementType.IOPIN_PULL_HIGH_R, stmt);
            return true;
        }

        /// <summary>
        /// One pin setting from the keywords under one array element; a later keyword that sets
        /// the same field wins.
        /// </summary>
        private class PinSettingCollector : QCodeSyntaxWalker
        {
            /// <summary>
            /// Starts with the defaults of PinIOSetting, and fields that no keyword touches keep
            /// them.
            /// </summary>
            public PinIOSetting Setting { get; } = new PinIOSetting();

            public override void AcceptToken(IToken token)
            {
                var reserved = token as ReservedWordToken;
                if (reserved != null)
                    set(reserved.Id);
                // The token is still handed to the base walker after it has been read.
                base.AcceptToken(token);
            }

            private void set(ReservedWordId keyword)
            {
                // Keywords that set no pin field are ignored, so unrelated tokens in an element
                // leave the setting as it was.
                switch (keyword)
                {
                    case ReservedWordId.IOPIN_P: this.Setting.InputMode = PinInputMode.PULLHIGH; break;
                    case ReservedWordId.IOPIN_F: this.Setting.InputMode = PinInputMode.FLOATING; break;
                    case ReservedWordId.IOPIN_PF: this.Setting.InputMode = PinInputMode.PULLHIGH_RC; break;
                    case ReservedWordId.IOPIN_IO_OD: this.Setting.InputMode = PinInputMode.BIDIR_OD; break;
                    case ReservedWordId.IOPIN_IO_P: this.Setting.InputMode = PinInputMode.BIDIR_PULLHIGH; break;
                    case ReservedWordId.IOPIN_HIGHTRIGGER: this.Setting.HighTrigger = true; break;
                    case ReservedWordId.IOPIN_LOWTRIGGER: this.Setting.HighTrigger = false; break;

                    case ReservedWordId.IOPIN_PWM: this.Setting.Mode = PinMode.PWM_OUTPUT; break;
                    case ReservedWordId.IOPIN_N: this.Setting.OutputMode = PinOutputMode.NORMAL; break;
                    case ReservedWordId.IOPIN_OD: this.Setting.OutputMode = PinOutputMode.OD; break;
                    case ReservedWordId.IOPIN_CMOS: this.Setting.OutputMode = PinOutputMode.CMOS; break;
                    case ReservedWordId.IOPIN_DRIVE: this.Setting.OutputMode = PinOutputMode.DRIVE; break;
                    case ReservedWordId.IOPIN_CONST_DRIVE: this.Setting.OutputMode = PinOutputMode.CONST_DRIVE; break;
                    // The plain and 100 forms map to the same mode.
                    case ReservedWordId.IOPIN_LS:
                    case ReservedWordId.IOPIN_LS_100: this.Setting.OutputMode = PinOutputMode.LARGE_SINK; break;
                    case ReservedWordId.IOPIN_LS_33: this.Setting.OutputMode = PinOutputMode.LARGE_SINK_33; break;
                    case ReservedWordId.IOPIN_LS_50: this.Setting.OutputMode = PinOutputMode.LARGE_SINK_50; break;
                    case ReservedWordId.IOPIN_LS_83: this.Setting.OutputMode = PinOutputMode.LARGE_SINK_80; break;
                    // The plain and 100 forms map to the same mode.
                    case ReservedWordId.IOPIN_CS:
                    case ReservedWordId.IOPIN_CS_100: this.Setting.OutputMode = PinOutputMode.CONST_SINK; break;
                    case ReservedWordId.IOPIN_CS_33: this.Setting.OutputMode = PinOutputMode.CONST_SINK_33; break;
                    case ReservedWordId.IOPIN_CS_50: this.Setting.OutputMode = PinOutputMode.CONST_SINK_50; break;
                    case ReservedWordId.IOPIN_CS_83: this.Setting.OutputMode = PinOutputMode.CONST_SINK_80; break;

                    case ReservedWordId.IOPIN_HIGH: this.Setting.OutputInitState = OutputInitial.HIGH; break;
                    case ReservedWordId.IOPIN_LOW: this.Setting.OutputInitState = OutputInitial.LOW; break;
                    // Busy-high and busy-low write the same flag with opposite values.
                    case ReservedWordId.IOPIN_BUSYHIGH: this.Setting.OutputBusyLow = false; break;
                    case ReservedWordId.IOPIN_BUSYLOW: this.Setting.OutputBusyLow = true; break;

                    case ReservedWordId.IOPIN_STRONG: this.Setting.PullHighResist = PullHighR.STRONG; break;
                    case ReservedWordId.IOPIN_WEAK: this.Setting.PullHighResist = PullHighR.WEAK; break;
                }
            }
        }

        /// <summary>
        /// One setting per element of each array found, in element order.
        /// </summary>
        private class PinSettingSyntaxWalker : QCodeSyntaxWalker
        {
            /// <summary>
            /// One entry per element, filled in element order across every array visited.
            /// </summary>
            public List<PinIOSetting> Settings { get; } = new List<PinIOSetting>();

            public override void AcceptNode(Syntax.INode node)
            {
                var arrayExpr = node as ArrayExpression;
                if (arrayExpr == null)
                {
                    // Nodes other than arrays are handed to the base walker.
                    base.AcceptNode(node);
                    return;
                }

                // An array's elements go only to collectors and never to this walker's base visit,
                // so each element yields exactly one setting.
                foreach (var expr in arrayExpr.Expressions)
                {
                    // A new collector for each element keeps the keywords of one element out of
                    // the next; an array with the elements P and F gives two settings, pull-high
                    // and then floating.
                    var collector = new PinSettingCollector();
                    expr.Accept(collector);
                    this.Settings.Add(collector.Setting);
                }
            }
        }
    }
}
