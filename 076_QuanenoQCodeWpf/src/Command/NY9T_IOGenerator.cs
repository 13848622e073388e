/*
 * Generates the NY9T IO section from direct pins only, with no matrix statements. Commands
 * register direct pins, then call CreatResistor to gather resistor settings for the pins that need
 * them. Generate then writes the direct comment, the direct statements and an input-resistor
 * option, with Generate_Args formatting each pin's arguments.
 */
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
    class NY9T_IOGenerator : IOCodeGenerator
    {
        /// <summary>
        /// The order is fixed as direct usage, input, output, connect, current type, initial, busy;
        /// each part is added only when its key holds an IOArgumentType.
        /// </summary>
        protected override string Generate_Args(Dictionary<string, object> args, IOPinUsedType used)
        {
            StringBuilder ret = new StringBuilder();
            ret.Append(Generate_Direct(used));

            //入力
            if (args.ContainsKey(IoDirectTokens.INPUT))
            {
                object o = args[IoDirectTokens.INPUT];
                if (o is IOArgumentType)
                {
                    IOArgumentType input = (IOArgumentType)o;
                    ret.Append(", " + Generate_Input(input));
                }
            }

            //出力
            if (args.ContainsKey(IoDirectTokens.OUTPUT))
            {
                object o = args[IoDirectTokens.OUTPUT];
                if (o is IOArgumentType)
                {
                    IOArgumentType output = (IOArgumentType)o;
                    ret.Append(", " + Generate_Output(output));
                }
            }

            //接続
            if(args.ContainsKey(IoDirectTokens.CONNECT))
            {
                object o = args[IoDirectTokens.CONNECT];
                if (o is IOArgumentType)
                {
                    IOArgumentType connect = (IOArgumentType)o;
                    ret.Append(", " + Generate_Connect(connect));
                }
            }

            //アナログ系電流
            if (args.ContainsKey(IoDirectTokens.CURRENT_TYPE))
            {
                object o = args[IoDirectTokens.CURRENT_TYPE];
                if (o is IOArgumentType)
                {
                    IOArgumentType current_type = (IOArgumentType)o;

                    // CURRENT is read only alongside CURRENT_TYPE: with CURRENT_TYPE X and CURRENT
                    // Y the call gets [X, Y], with only X it gets [X], and a lone CURRENT is
                    // dropped. A missing key becomes null, which fails the type test.
                    object o2 = args.ContainsKey(IoDirectTokens.CURRENT) ? args[IoDirectTokens.CURRENT] : null;
                    if (o2 is IOArgumentType)
                    {
                        IOArgumentType current = (IOArgumentType)o2;
                        ret.Append(", " + Generate_CurrentType(new IOArgumentType[] { current_type, current }));
                    }
                    else
                    {
                        ret.Append(", " + Generate_CurrentType(new IOArgumentType[] { current_type }));
                    }
                }
            }

            //初期値
            if (args.ContainsKey(IoDirectTokens.INITIAL))
            {
                object o = args[IoDirectTokens.INITIAL];
                if (o is IOArgumentType)
                {
                    IOArgumentType initial = (IOArgumentType)o;
                    ret.Append(", " + Generate_Initial(initial));
                }
            }

            //使用中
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

        public void CreatResistor(IoPinManager PinManager)
        {
            // Pins used as analog input or touch are skipped, and every other direct usage reads
            // its RESISTOR entry, defaulting to ActiveLow. Unlike the IxbeZo version, matrix pins
            // are never looked at.
            foreach (KeyValuePair<IoPin, DirectProperty> pin in this.Direct)
            {
                if (pin.Value.Used != IOPinUsedType.UseAnalogInput)
                {
                    if (pin.Value.Used != IOPinUsedType.Touch)
                    {
                        Dictionary<string, object>? port;
                        PinManager.GetPin(pin.Key, out port);
                        // A null pin dictionary throws at ContainsKey, and a RESISTOR value of
                        // another type throws at the cast.
                        Resistors[pin.Key] = port!.ContainsKey(IoDirectTokens.RESISTOR) ? (IOArgumentType)port[IoDirectTokens.RESISTOR] : IOArgumentType.ActiveLow;
                    }
                }
            }
        }

        public void Generate()
        {
            List<CodeStatement> block = new List<CodeStatement>();

            {
                // Only the direct comment and direct statements are written; matrix pins are never
                // emitted.
                block.AddRange(CommentGenerator_IO.CreateDirectComment(this.DirectIn, this.DirectOut, false));
                Generate_Direct(block);
                // When CreatResistor found no qualifying pin, for example when every direct pin is
                // analog or touch, the option line is left out.
                if (Resistors.Count > 0)
                    block.Add(CodeGenerator.CreateOption(INPUT_RESISTOR, Generate_MultiResistor(Resistors)));
                ReplaceIOSection(block);
            }
        }
    }
}
