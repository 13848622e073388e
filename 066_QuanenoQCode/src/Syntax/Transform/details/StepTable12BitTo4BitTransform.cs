/*
 * Splits a Table call whose trailing arguments are registers into separate TableH, TableM and
 * TableL calls. Each new call repeats the first three arguments and takes one register. The name
 * match uses plain Equals, so it is case-sensitive, unlike the play rules. Calls of any other
 * shape are left as written.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class StepTable12BitTo4BitTransform : SyntaxTransformRule
    {
        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            //check start
            //Table分割マクロ対応
            if (context.ID().GetText().Equals("Table") )
            {
                var args = context.cmd_arg();
                if (args != null)
                {
                    // With six arguments, registers must sit at positions 3, 4 and 5. For example,
                    // Table(a, b, c, r1, r2, r3) becomes TableH(a, b, c, r1), TableM(a, b, c, r2),
                    // TableL(a, b, c, r3).
                    if (args.Length == 6)//Table(waveacc, ch0, 0, , , )
                    {
                        var reg1 = args[3].cmd_arg_register();
                        var reg2 = args[4].cmd_arg_register();
                        var reg3 = args[5].cmd_arg_register();
                        if (reg1 != null && reg2 != null && reg3 != null)
                        {
                            var sb = new StringBuilder();
                            var a1 = args[0].GetText();
                            var a2 = args[1].GetText();
                            var a3 = args[2].GetText();
                            sb.AppendFormat("TableH({0}, {1}, {2}, {3}), ", a1, a2, a3, reg1.GetText());
                            sb.AppendFormat("TableM({0}, {1}, {2}, {3}), ", a1, a2, a3, reg2.GetText());
                            sb.AppendFormat("TableL({0}, {1}, {2}, {3})", a1, a2, a3, reg3.GetText());
                            Rewriter.Replace(context.Start, context.Stop, sb.ToString());
                            // Stops further checks once the call has been replaced.
                            return;
                        }
                    }
                    // With five arguments and registers at positions 3 and 4, only a TableH and a
                    // TableL call are produced, with no TableM. If any required position is not a
                    // register, the call stays unchanged.
                    if (args.Length == 5)//Table(charstore, , ch0, , )
                    {
                        var reg1 = args[3].cmd_arg_register();
                        var reg3 = args[4].cmd_arg_register();
                        if (reg1 != null && reg3 != null)
                        {
                            var sb = new StringBuilder();
                            var a1 = args[0].GetText();
                            var a2 = args[1].GetText();
                            var a3 = args[2].GetText();
                            sb.AppendFormat("TableH({0}, {1}, {2}, {3}), ", a1, a2, a3, reg1.GetText());
                            sb.AppendFormat("TableL({0}, {1}, {2}, {3})", a1, a2, a3, reg3.GetText());
                            // The last generated call has no trailing separator, so the original
                            // separators around the call still apply.
                            Rewriter.Replace(context.Start, context.Stop, sb.ToString());
                        }
                    }
                }

            }
            //check end
        }

    }
}
