/*
 * Finds pins claimed by more than one use. Apply first collects usages from three sources into a
 * per-pin list: reserved special-function pins, each pin's direct input or output setting, and the
 * input and output arrays of the Matrix statement. doValidate then reports PinDuplicatedUsage once
 * for every usage of any pin with two or more entries, and names the pin's other usages. The map
 * is instance state that is never cleared, so each instance is meant for a single Apply.
 */
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators {
    /// <summary>
    /// 檢查是否有「使用了特殊功能腳位」的腳位重複設定
    /// </summary>
    internal class PinUsageValidateRule : IIoValidatorRule {
        private class UsageData {
            public SpecialUsage Usage;
            public Quaneno.Core.ITextLocation Location;
        }

        /// <summary>
        /// Keyed by PinName, so two usages reach the same list only when their PinName keys are
        /// equal. The same usage kind recorded twice still counts as a duplicate.
        /// </summary>
        Dictionary<PinName, List<UsageData>> usageItems = new Dictionary<PinName, List<UsageData>>();

        /// <summary>
        /// Matrix語法掃描器
        /// </summary>
        /// <remarks>
        /// 此類別將掃描ExpressionAssignStatement Node
        /// 找到以下的Matrix語句後將Input/Output兩個陣列內的
        /// 腳位找出分別存入InputPins與OutputPins兩個陣列內
        /// 匹配的語句如下：
        /// Matrix = {[PA,PA1]:[PA2,PA]}
        /// </remarks>
        private class MatrixVisitor : QCodeSyntaxWalker {
            public List<PinToken> InputPins = new List<PinToken>();
            public List<PinToken> OutputPins = new List<PinToken>();

            /// <summary>
            /// Every ExpressionAssignStatement visited is read as a binary expression. Its first
            /// operand is taken as the input array and its last as the output array.
            /// </summary>
            public override void AcceptNode(INode node) {
                if (node is ExpressionAssignStatement) {
                    var assign = node as ExpressionAssignStatement;
                    var expression = assign.Expression as BinaryOperatorExpression;
                    var inputArray = expression.Expressions.First() as ArrayExpression;
                    var outputArray = expression.Expressions.Last() as ArrayExpression;
                    if (inputArray != null) {
                        // Only primitive array elements whose inner token is a PinToken are kept.
                        // Any other element is dropped without an error.
                        var inputElements = inputArray.Expressions.OfType<PrimitiveExpression>().Select(expr => (IElement)expr.InnerToken);
                        this.InputPins.AddRange(inputElements.OfType<PinToken>());
                    }

                    if (outputArray != null) {
                        var outputElements = outputArray.Expressions.OfType<PrimitiveExpression>().Select(expr => (IElement)expr.InnerToken);
                        this.OutputPins.AddRange(outputElements.OfType<PinToken>());
                    }
                }
            }
        }

        #region IIoValidatorRule 成員
        public void Apply(IxbeZoIoSetting setting, IErrorCollect ec, IServiceProvider provider) {
            var ioInfo = setting;
            // All three collect steps must run before doValidate, because it reads the finished
            // map. Their order only decides the order of entries in each pin's list.
            collectSpecialPins(setting, provider);
            collectDirectPins(setting, provider);
            collectMatrixPins(setting, provider);
            doValidate(ioInfo, ec);
        }
        #endregion

        void doValidate(IIxbeZoIoInfo ioinfo, IErrorCollect ec) {
            foreach (var pin in usageItems.Keys) {
                // Example: a pin with DIRECT_INPUT and two MATRIX_INPUT entries gives three
                // errors. The DIRECT_INPUT error lists the matrix-input text once, because the
                // HashSet removes repeats. Each MATRIX_INPUT error lists both texts, because only
                // that exact entry is excluded by reference, not every entry of the same kind.
                if (usageItems[pin].Count() > 1) {
                    foreach (var usage in usageItems[pin]) {
                        var other = new HashSet<string>(usageItems[pin].Where(item => (item != usage)).Select(u => IxbeZoSpecialUsageHelper.GetText(u.Usage)));
                        var message = String.Join(" / ", other);
                        ec.Add(usage.Location, QCodeErrorId.PinDuplicatedUsage, pin.ToString(), message);
                    }
                }
            }
        }

        /// <summary>
        /// 先找出被特殊功能使用的pin
        /// </summary>
        /// <query>audio_processing_mode 開頭的語句</query>
        /// <remarks>
        /// 此規則有依賴audio_processing_mode語句有轉換為Code Option (OPT_TYPE_SPEECH_...)
        /// 因此，CodeOptionValidateRule 必須在此規則之前驗證
        /// PinUsageValidateRule > ProcessingModeValidateRule > CodeOptionValidateRule
        /// </remarks>
        /// <remarks>
        /// 此函數主要取得IR, RESET, RFC 這3種功能被使用到哪些腳位，
        /// 當有語法錯誤時（如從未啟用IR這個功能時）這函數仍可以正常工作
        /// 但DeadCodeValidatorRule會幫你檢查出來有dead code
        /// </remarks>
        void collectSpecialPins(IIxbeZoIoInfo ioinfo, IServiceProvider provider) {
            foreach (var tuple in ioinfo.ReservedPins) {
                // Item1 of each reserved tuple is the usage and Item2 is the pin. The error
                // location is the option that set up that function, not the pin.
                safeAddUsage(tuple.Item2, tuple.Item1, findOptionLocation(tuple.Item1, provider));
            }
        }

        void collectDirectPins(IxbeZoIoSetting ioinfo, IServiceProvider provider) {
            foreach (var tuple in ioinfo.Settings) {
                var pin = tuple.Item1;
                var setting = tuple.Item2;
                // The error location for a direct setting is the pin's own IO statement node.
                var node = ioinfo.GetStatementNodes(NY6IoStatementTypeUtil.GetIoStatementType(pin));
                // Any mode other than INPUT is recorded as DIRECT_OUTPUT.
                if (setting.Mode == Quaneno.QCode.PinMode.INPUT) {
                    safeAddUsage(pin, IxbeZoSpecialUsage.DIRECT_INPUT, node.Location);
                } else {
                    safeAddUsage(pin, IxbeZoSpecialUsage.DIRECT_OUTPUT, node.Location);
                }
            }
        }

        private void collectMatrixPins(IxbeZoIoSetting ioinfo, IServiceProvider provider) {
            // 先找到Matrix語句
            var element = ioinfo.GetStatementNodes(IxbeZoIoStatementType.IO_MATRIX);
            
            // 無Matrix語句，跳出
            if(element == null)
                return;
            
            // 用掃描器掃描Matrix語句
            var visitor = new MatrixVisitor();
            element.Accept(visitor);
            
            // 將掃描結果取出
            foreach (var pin in visitor.InputPins) {
                // Each matrix usage keeps its token's own location, so errors point at the pin
                // inside the array. A pin listed in both arrays, or twice in one array, becomes a
                // duplicate.
                safeAddUsage(PinName.Get(pin.Port, pin.Feet), IxbeZoSpecialUsage.MATRIX_INPUT, pin.Location);
            }

            foreach (var pin in visitor.OutputPins) {
                safeAddUsage(PinName.Get(pin.Port, pin.Feet), IxbeZoSpecialUsage.MATRIX_OUTPUT, pin.Location);
            }
        }

        private void safeAddUsage(PinName pin, SpecialUsage usage, Quaneno.Core.ITextLocation location) {
            // The list for a pin is created on its first usage.
            if (!usageItems.ContainsKey(pin)) {
                usageItems[pin] = new List<UsageData>();
            }

            usageItems[pin].Add(new UsageData() { Usage = usage, Location = location });
        }

        /// <summary>
        /// Maps a special usage to the option whose source location should carry the error. IR_RX,
        /// RESET and QFID_TX use their first option if it is set and fall back to a related option
        /// otherwise. For example, IR_RX without PIN_IR_RX set points at PIN_IR_TX.
        /// </summary>
        private Quaneno.Core.ITextLocation findOptionLocation(SpecialUsage usage, IServiceProvider provider) {
            var option = provider.GetService<IOptionService>();
            if (usage == IxbeZoSpecialUsage.IR_RX) {
                if (option.IsOptionSet(OptionId.PIN_IR_RX)) {
                    return option.GetLocation(OptionId.PIN_IR_RX);
                } else {
                    return option.GetLocation(OptionId.PIN_IR_TX);
                }
            } else if (usage == IxbeZoSpecialUsage.IR_TX) {
                return option.GetLocation(OptionId.PIN_IR_TX);
            } else if (usage == IxbeZoSpecialUsage.RESET) {
                if (option.IsOptionSet(OptionId.PIN_RESET_P21)) {
                    return option.GetLocation(OptionId.PIN_RESET_P21);
                } else {
                    return option.GetLocation(OptionId.PIN_RESET_P15);
                }
            } else if (usage == IxbeZoSpecialUsage.RFC_CX) {
                return option.GetLocation(OptionId.PIN_RFC_CX);
            } else if (usage == IxbeZoSpecialUsage.RFC_RR) {
                return option.GetLocation(OptionId.PIN_RFC_RR);
            } else if (usage == IxbeZoSpecialUsage.RFC_RS) {
                return option.GetLocation(OptionId.PIN_RFC_RS);
            } else if (usage == IxbeZoSpecialUsage.SC_IR_DATA || usage == IxbeZoSpecialUsage.SC_SPI_DATA) {
                return option.GetLocation(OptionId.PIN_SC_SPI_DATA);
            } else if (usage == IxbeZoSpecialUsage.SC_SPI_CLOCK) {
                return option.GetLocation(OptionId.PIN_SC_CLOCK);
            } else if ((usage == IxbeZoSpecialUsage.SPI_CLK) || (usage == IxbeZoSpecialUsage.SPI_CSB) || (usage == IxbeZoSpecialUsage.SPI_DATA0) || (usage == IxbeZoSpecialUsage.SPI_DATA1)) {
                return option.GetLocation(OptionId.PIN_EXT_SPI_CLK);
            } else if (usage == IxbeZoSpecialUsage.I2C_DATA) {
                return option.GetLocation(OptionId.PIN_EXT_I2C_SDA);
            } else if (usage == IxbeZoSpecialUsage.I2C_CLOCK) {
                return option.GetLocation(OptionId.PIN_EXT_I2C_SCL);
            } else if (usage == IxbeZoSpecialUsage.UART_RX) {
                return option.GetLocation(OptionId.PIN_EXT_UART_RX);
            } else if (usage == IxbeZoSpecialUsage.UART_TX) {
                return option.GetLocation(OptionId.PIN_EXT_UART_TX);
            } else if (usage == IxbeZoSpecialUsage.QFID_EN) {
                return option.GetLocation(OptionId.PIN_QFID_EN);
            } else if (usage == IxbeZoSpecialUsage.QFID_RX) {
                return option.GetLocation(OptionId.PIN_QFID_RX);
            } else if (usage == IxbeZoSpecialUsage.QFID_SLOW) {
                return option.GetLocation(OptionId.PIN_QFID_SLOW);
            } else if (usage == IxbeZoSpecialUsage.QFID_TX) {
                if (option.IsOptionSet(OptionId.PIN_QFID_TX)) {
                    return option.GetLocation(OptionId.PIN_QFID_TX);
                } else {
                    return option.GetLocation(OptionId.PIN_QFID_DATA);
                }
            } else {
                // A usage not listed above gets NO_LOCATION, so its duplicate error has no place
                // in the source.
                return Location.NO_LOCATION;
            }
        }
    }
}
