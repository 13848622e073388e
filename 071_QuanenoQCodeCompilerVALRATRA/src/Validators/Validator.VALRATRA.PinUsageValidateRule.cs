/*
 * Detects pins given more than one role. Each Apply overload fills usageItems in three passes
 * (reserved special pins, direct pins, matrix pins), and then doValidate reports every pin with
 * two or more recorded roles. The overloads differ in how direct and matrix pins are read:
 * NY7IoPinSetting supplies pin lists, while for NY7IoSetting MatrixVisitor walks the matrix
 * statement's syntax tree. usageItems is never cleared, so one instance serves one Apply call; a
 * second call would record every role again and flag each pin as a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Syntax;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class PinUsageValidateRule : IIoPinValidatorRule, IIoValidatorRule
    {
        /// <summary>
        /// Every role recorded for each pin, with the source location its message will use; a pin
        /// with more than one entry is a duplicate.
        /// </summary>
        private Dictionary<PinName, List<UsageData>> usageItems = new Dictionary<PinName, List<UsageData>>();
        private IServiceProvider provider;

        class UsageData
        {
            public SpecialUsage Usage;
            public ITextLocation Location;
        }

        private class MatrixVisitor : QCodeSyntaxWalker
        {
            public List<PinToken> InputPins = new List<PinToken>();
            public List<PinToken> OutputPins = new List<PinToken>();

            /// <summary>
            /// Each assignment's expression is read as a binary operator whose first operand lists
            /// matrix inputs and whose last operand lists matrix outputs; operands that are not
            /// arrays and items that are not pin tokens are skipped.
            /// </summary>
            public override void AcceptNode(INode node)
            {
                if (node is ExpressionAssignStatement)
                {
                    var expression = (node as ExpressionAssignStatement).Expression;

                    var binaryExpr = expression as BinaryOperatorExpression;
                    var matrixInExpr = binaryExpr.Expressions.First() as ArrayExpression;
                    var matrixOutExpr = binaryExpr.Expressions.Last() as ArrayExpression;

                    if (matrixInExpr != null)
                    {
                        var items = matrixInExpr.Expressions.OfType<PrimitiveExpression>().Select(expr => expr.InnerToken);
                        InputPins.AddRange(items.OfType<PinToken>());
                    }
                    if (matrixOutExpr != null)
                    {
                        var items = matrixOutExpr.Expressions.OfType<PrimitiveExpression>().Select(expr => expr.InnerToken);
                        OutputPins.AddRange(items.OfType<PinToken>());
                    }
                }
            }
        }


        public PinUsageValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Apply(NY7IoSetting setting, IErrorCollect ec)
        {
            collectSpecialPins(setting);
            collectDirectPins(setting);
            collectMatrixPins(setting);
            doValidate(setting, ec);
        }

        public void Apply(NY7IoPinSetting setting, IErrorCollect ec)
        {
            collectSpecialPins(setting);
            collectDirectPins(setting);
            collectMatrixPins(setting);
            doValidate(setting, ec);
        }

        /// <summary>
        /// Each recorded role of a duplicated pin gets its own error, naming the texts of the other
        /// roles, de-duplicated and joined with " / ". For example, a pin recorded as DIRECT_INPUT
        /// and MATRIX_INPUT yields two errors: one at the direct location naming the matrix text,
        /// and one at the matrix location naming the direct text. Entries are told apart by
        /// reference, so two entries with the same role still name each other.
        /// </summary>
        private void doValidate(INY7IoInfo ioinfo, IErrorCollect ec)
        {
            foreach (var item in usageItems.Keys)
            {
                if (usageItems[item].Count() > 1)
                {
                    foreach (var usage in usageItems[item])
                    {
                        var items = new HashSet<string>(
                            usageItems[item].Where(other => other != usage)
                                            .Select(u => NY7SpecialUsageHelper.GetText(u.Usage)));
                        var somethings = String.Join(" / ", items);

                        ec.Add(usage.Location, QCodeErrorId.IO_PIN_Special_Pin_Set_Duplicate, item.ToString(), somethings);
                    }
                }
            }
        }

        #region Collect

        /// <summary>
        /// Reserved pins come as pairs of pin and special usage; the location is taken from the
        /// option that enables that usage.
        /// </summary>
        private void collectSpecialPins(INY7IoInfo ioinfo)
        {
            foreach (var item in ioinfo.ReservedPins)
            {
                safeAddUsage(item.Item2, item.Item1, findOptionLocation(item.Item1) );
            }
        }

        /// <summary>
        /// All direct input and output pins are located at their mode statement, or at
        /// Location.NO_LOCATION when that statement is absent.
        /// </summary>
        private void collectDirectPins(NY7IoPinSetting ioinfo)
        {
            var node = ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_INPUT_MODES);
            foreach (var item in ioinfo.DirectInputPins)
            {
                safeAddUsage(item.Name, NY7SpecialUsage.DIRECT_INPUT, node == null ? Location.NO_LOCATION : node.Location );
            }

            node = ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_OUTPUT_MODES);
            foreach (var item in ioinfo.OutputPins)
            {
                safeAddUsage(item.Name, NY7SpecialUsage.DIRECT_OUTPUT, node == null ? Location.NO_LOCATION : node.Location );
            }
        }

        /// <summary>
        /// A pin's mode decides its role: INPUT counts as direct input and every other mode as
        /// direct output, located at the pin's own statement.
        /// </summary>
        private void collectDirectPins(NY7IoSetting ioinfo)
        {
            foreach (var kv in ioinfo.Settings)
            {
                var pinName = kv.Item1;
                var setting = kv.Item2;
                var idx = ioinfo.GetStatementNodes(NY7IoStatementTypeUtil.GetIoStatementType(pinName));

                if (setting.Mode == PinMode.INPUT)
                {
                    safeAddUsage(pinName, NY7SpecialUsage.DIRECT_INPUT, idx.Location);
                }
                else
                {
                    safeAddUsage(pinName, NY7SpecialUsage.DIRECT_OUTPUT, idx.Location);
                }
            }
        }

        /// <summary>
        /// Each matrix pair is split: its first element is recorded as a matrix output unless it is
        /// GND, and its second as a matrix input. The lists drop repeats, so a pin shared by
        /// several pairs counts once per direction, and every entry points at the matrix statement.
        /// </summary>
        private void collectMatrixPins(NY7IoPinSetting ioinfo)
        {
            var inputPins = new List<PinName>();
            var outputPins = new List<PinName>();

            foreach (var item in ioinfo.MatrixPins)
            {
                var input = item.Item1;
                var output = item.Item2;

                if (input != PinName.GND && !outputPins.Contains(input))
                    outputPins.Add(input);

                if (!inputPins.Contains(output))
                    inputPins.Add(output);
            }

            var node = ioinfo.GetStatementNodes(NY7IoStatementType.IOPIN_MATRIX);
            foreach (var item in inputPins)
            {
                safeAddUsage(item, NY7SpecialUsage.MATRIX_INPUT, node == null ? Location.NO_LOCATION : node.Location);
            }
            foreach (var item in outputPins)
            {
                safeAddUsage(item, NY7SpecialUsage.MATRIX_OUTPUT, node == null ? Location.NO_LOCATION : node.Location);
            }
        }

        /// <summary>
        /// With no matrix statement nothing is recorded. Each pin is recorded once per direction,
        /// at the location of its first token, so a pin listed on both sides gets both roles and is
        /// reported as a duplicate.
        /// </summary>
        private void collectMatrixPins(NY7IoSetting ioinfo)
        {
            var node = ioinfo.GetStatementNodes(NY7IoStatementType.IO_MATRIX);
            if (node == null) return;

            var visitor = new MatrixVisitor();
            node.Accept(visitor);

            var inputSeen = new HashSet<PinName>();
            foreach (var item in visitor.InputPins)
            {
                if (inputSeen.Add(PinName.Get(item.Port, item.Feet)))
                    safeAddUsage(PinName.Get(item.Port, item.Feet), NY7SpecialUsage.MATRIX_INPUT, item.Location);
            }
            var outputSeen = new HashSet<PinName>();
            foreach (var item in visitor.OutputPins)
            {
                if (outputSeen.Add(PinName.Get(item.Port, item.Feet)))
                    safeAddUsage(PinName.Get(item.Port, item.Feet), NY7SpecialUsage.MATRIX_OUTPUT, item.Location);
            }
        }

        /// <summary>
        /// Appends rather than replaces, so repeated calls for one pin build up the list that
        /// doValidate inspects.
        /// </summary>
        private void safeAddUsage(PinName pin, SpecialUsage usage, ITextLocation location)
        {
            if (!usageItems.ContainsKey(pin))
            {
                usageItems[pin] = new List<UsageData>();
            }

            usageItems[pin].Add(new UsageData
            {
                Usage = usage,
                Location = location
            });
        }

        #endregion

        #region Location Find Helper

        /// <summary>
        /// Maps a special usage to the location of the option that selects it. IR_RX falls back to
        /// the IR_TX option when IR_RX is not set, and RESET uses RESET_P54 when set, otherwise
        /// RESET_P53. Every SPI1 or SPI2 pin points at that bus's enable option, and any usage not
        /// listed gives Location.NO_LOCATION.
        /// </summary>
        private ITextLocation findOptionLocation(SpecialUsage usage)
        {
            var optionService = provider.GetService<IOptionService>();

            if (usage == NY7SpecialUsage.IR_RX)
            {
                if (optionService.IsOptionSet(OptionId.IR_RX))
                    return optionService.GetLocation(OptionId.IR_RX);
                else
                    return optionService.GetLocation(OptionId.IR_TX);
            }
            else if (usage == NY7SpecialUsage.IR_TX)
            {
                return optionService.GetLocation(OptionId.IR_TX);
            }
            else if (usage == NY7SpecialUsage.QFID_EN)
            {
                return optionService.GetLocation(OptionId.QFRD_EN);
            }
            else if (usage == NY7SpecialUsage.QFID_RX)
            {
                return optionService.GetLocation(OptionId.QFRD_RX);
            }
            else if (usage == NY7SpecialUsage.QFID_TX)
            {
                return optionService.GetLocation(OptionId.QFRD_TX);
            }
            else if (usage == NY7SpecialUsage.QFID_SLOW)
            {
                return optionService.GetLocation(OptionId.QFRD_SLOW);
            }
            else if (usage == NY7SpecialUsage.RESET)
            {
                if (optionService.IsOptionSet(OptionId.RESET_P54))
                    return optionService.GetLocation(OptionId.RESET_P54);
                return optionService.GetLocation(OptionId.RESET_P53);
            }
            else if (usage == NY7SpecialUsage.RFC_CX)
            {
                return optionService.GetLocation(OptionId.RFC_CX);
            }
            else if (usage == NY7SpecialUsage.RFC_RR)
            {
                return optionService.GetLocation(OptionId.RFC_RR);
            }
            else if (usage == NY7SpecialUsage.RFC_RS)
            {
                return optionService.GetLocation(OptionId.RFC_RS);
            }
            else if (usage == NY7SpecialUsage.SC_IR_DATA || usage == NY7SpecialUsage.SC_SPI_DATA)
            {
                return optionService.GetLocation(OptionId.SC_DATA);
            }
            else if (usage == NY7SpecialUsage.SC_SPI_CLOCK)
            {
                return optionService.GetLocation(OptionId.SC_CLOCK);
            }
            else if (usage == NY7SpecialUsage.SPI1_CLK || usage == NY7SpecialUsage.SPI1_CSB ||
                     usage == NY7SpecialUsage.SPI1_DATA0 || usage == NY7SpecialUsage.SPI1_DATA1)
            {
                return optionService.GetLocation(OptionId.SPI1_EN);
            }
            else if (usage == NY7SpecialUsage.SPI2_CLK || usage == NY7SpecialUsage.SPI2_CSB ||
                     usage == NY7SpecialUsage.SPI2_DATA0 || usage == NY7SpecialUsage.SPI2_DATA1)
            {
                return optionService.GetLocation(OptionId.SPI2_EN);
            }
            return Location.NO_LOCATION;
        }

        #endregion
    }
}
