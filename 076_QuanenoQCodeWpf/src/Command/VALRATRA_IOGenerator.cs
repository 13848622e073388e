/*
 * Generates the VALRATRA IO section: matrix and direct statements plus a single global
 * input-resistor option. Generate_Args formats each direct pin's argument list. ReplaceSection
 * assembles the comments and statements and passes them to ReplaceIOSection.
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
    class VALRATRA_IOGenerator : IOCodeGenerator
    {
        /// <summary>
        /// Uses the same fixed order as the IxbeZo generator: direct usage, input, trigger, current
        /// type, initial, busy. Each part is added only when its key holds an IOArgumentType, and
        /// OUTPUT and CONNECT keys are never read.
        /// </summary>
        protected override string Generate_Args(Dictionary<string, object> args, IOPinUsedType used)
        {
            StringBuilder ret = new StringBuilder();
            ret.Append(Generate_Direct(used));

            //入力信号
            if (args.ContainsKey(IoDirectTokens.INPUT))
            {
                object o = args[IoDirectTokens.INPUT];
                if (o is IOArgumentType)
                {
                    IOArgumentType input = (IOArgumentType)o;
                    ret.Append(", " + Generate_Input(input));
                }
            }

            //トリガー
            if (args.ContainsKey(IoDirectTokens.TRIGGER))
            {
                object o = args[IoDirectTokens.TRIGGER];
                if (o is IOArgumentType)
                {
                    IOArgumentType trigger = (IOArgumentType)o;
                    ret.Append(", " + Generate_Trigger(trigger));
                }
            }


            //電流種別
            if (args.ContainsKey(IoDirectTokens.CURRENT_TYPE))
            {
                object o = args[IoDirectTokens.CURRENT_TYPE];
                if (o is IOArgumentType)
                {
                    IOArgumentType current_type = (IOArgumentType)o;
                    // Only the type is passed; any CURRENT entry is ignored here.
                    ret.Append(", " + Generate_CurrentType(new IOArgumentType[] { current_type }));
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

            // Example: args holding only INITIAL give the direct text, then ", ", then the initial
            // text, all inside brackets.
            return string.Format("[{0}]", ret);
        }



        /// <summary>
        /// マトリクス、ダイレクト、オプションをIOセクションの直下に生成する
        /// </summary>
        public void ReplaceSection()
        {
            List<CodeStatement> block = new List<CodeStatement>();

            {
                // Both comment blocks come before the statements they describe.
                block.AddRange(CommentGenerator_IO.CreateMatrixComment(this.MatrixIn, this.MatrixOut));
                block.AddRange(CommentGenerator_IO.CreateDirectComment(this.DirectIn, this.DirectOut, false));
                Generate_Matrix(block);
                Generate_Direct(block);
                // Unlike IxbeZo, the option is written on every call from InputResistor, and
                // Resistors is not consulted.
                block.Add(CodeGenerator.CreateOption(INPUT_RESISTOR, this.InputResistor.GetDescription()));
                ReplaceIOSection(block);
            }
        }
    }
}
