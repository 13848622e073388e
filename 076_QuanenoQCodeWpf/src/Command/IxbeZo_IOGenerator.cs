/*
 * Generates the IxbeZo IO section: matrix and direct pin statements plus a per-pin input-resistor
 * option. Commands register direct pins, call CreatResistor to fill Resistors from the pin
 * manager, then call ReplaceSection. ReplaceSection emits the comments, the matrix and direct
 * statements and, when any resistor was collected, the option line. Generate_Args supplies each
 * direct pin's bracketed argument text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.ViewModel.DirectKey;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class IxbeZo_IOGenerator : IOCodeGenerator
    {
        /// <summary>
        /// Builds the direct usage, input, trigger, current type, initial and busy parts in that
        /// fixed order, whatever the dictionary order. Each part after the first appears only if
        /// its key is present and holds an IOArgumentType. Example: args holding TRIGGER and INPUT
        /// give the direct text, then the input text, then the trigger text.
        /// </summary>
        protected override string Generate_Args(Dictionary<string, object> args, IOPinUsedType used)
        {
            StringBuilder ret = new StringBuilder();
            ret.Append(Generate_Direct(used));

            // 入力信号
            if (args.ContainsKey(IoDirectTokens.INPUT))
            {
                object o = args[IoDirectTokens.INPUT];
                if (o is IOArgumentType)
                {
                    IOArgumentType input = (IOArgumentType)o;
                    ret.Append(", " + Generate_Input(input));
                }
            }

            // トリガー
            if (args.ContainsKey(IoDirectTokens.TRIGGER))
            {
                object o = args[IoDirectTokens.TRIGGER];
                if (o is IOArgumentType)
                {
                    IOArgumentType trigger = (IOArgumentType)o;
                    ret.Append(", " + Generate_Trigger(trigger));
                }
            }

            // 電流種別
            if (args.ContainsKey(IoDirectTokens.CURRENT_TYPE))
            {
                object o = args[IoDirectTokens.CURRENT_TYPE];
                if (o is IOArgumentType)
                {
                    IOArgumentType current_type = (IOArgumentType)o;
                    // The current type goes in as a one-element array; this generator never pairs
                    // it with a CURRENT value.
                    ret.Append(", " + Generate_CurrentType(new IOArgumentType[] { current_type }));
                }
            }

            // 初期値
            if (args.ContainsKey(IoDirectTokens.INITIAL))
            {
                object o = args[IoDirectTokens.INITIAL];
                if (o is IOArgumentType)
                {
                    IOArgumentType initial = (IOArgumentType)o;
                    ret.Append(", " + Generate_Initial(initial));
                }
            }

            // 使用中
            if (args.ContainsKey(IoDirectTokens.BUSY))
            {
                object o = args[IoDirectTokens.BUSY];
                if (o is IOArgumentType)
                {
                    IOArgumentType busy = (IOArgumentType)o;
                    ret.Append(", " + Generate_Busy(busy));
                }
            }

            return string.Format("[{0}]", ret);
        }

        /// <summary>
        /// マトリクス、ダイレクト、オプションをIOセクションの直下に生成する
        /// </summary>
        public void ReplaceSection()
        {
            List<CodeStatement> block = new List<CodeStatement>();

            {
                // Statements are appended in output order: both comment blocks, then matrix
                // statements, then direct statements, then the option.
                block.AddRange(CommentGenerator_IO.CreateMatrixComment(this.MatrixIn, this.MatrixOut));
                block.AddRange(CommentGenerator_IO.CreateDirectComment(this.DirectIn, this.DirectOut, false));
                Generate_Matrix(block);
                Generate_Direct(block);
                // With no collected resistors, the option line is left out entirely.
                if (Resistors.Count > 0)
                    block.Add(CodeGenerator.CreateOption(INPUT_RESISTOR, Generate_MultiResistor(Resistors)));
                ReplaceIOSection(block);
            }
        }

        public void CreatResistor(IoPinManager PinManager)
        {
            // Matrix pins default to ActiveLow when the pin manager holds no RESISTOR entry; a
            // RESISTOR value of another type makes the cast throw.
            foreach (IoPin pin in this.MatrixIn)
            {
                Dictionary<string, object>? port;
                PinManager.GetPin(pin, out port);
                Resistors[pin] = port!.ContainsKey(IoDirectTokens.RESISTOR) ? (IOArgumentType)port[IoDirectTokens.RESISTOR] : IOArgumentType.ActiveLow;
            }

            foreach (IoPin pin in this.MatrixOut)
            {
                // GND among the matrix outputs gets no resistor entry.
                if (pin.Equals(IoPin.GND))
                    continue;

                Dictionary<string, object>? port;
                PinManager.GetPin(pin, out port);
                Resistors[pin] = port!.ContainsKey(IoDirectTokens.RESISTOR) ? (IOArgumentType)port[IoDirectTokens.RESISTOR] : IOArgumentType.ActiveLow;
            }

            // Only direct inputs that are not analog get a resistor, and a pin with no INPUT key
            // counts as non-analog. Entries are assigned by key, so a pin that is both a matrix
            // pin and a direct pin ends up with one entry.
            foreach (KeyValuePair<IoPin, DirectProperty> pin in this.Direct)
            {
                if (pin.Value.Used == IOPinUsedType.UseDirectInput)
                {
                    if (!(pin.Value.Args.ContainsKey(IoDirectTokens.INPUT) && (IOArgumentType)pin.Value.Args[IoDirectTokens.INPUT] == IOArgumentType.AnalogInput))
                    {
                        Dictionary<string, object>? port;
                        PinManager.GetPin(pin.Key, out port);
                        Resistors[pin.Key] = port!.ContainsKey(IoDirectTokens.RESISTOR) ? (IOArgumentType)port[IoDirectTokens.RESISTOR] : IOArgumentType.ActiveLow;
                    }
                }
            }
        }
    }
}
