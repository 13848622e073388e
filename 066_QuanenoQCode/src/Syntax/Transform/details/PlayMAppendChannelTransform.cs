/*
 * Gives PlayM and PlayMS calls a channel argument when they lack one. For each function call named
 * PlayM or PlayMS (ignoring case) that has at least one argument, the arguments are searched for a
 * CH token. If none has one, the default channel from IMidiTransformSetting is inserted before the
 * first argument.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details {
    class PlayMAppendChannelTransform : SyntaxTransformRule {

        IMidiTransformSetting service;

        public PlayMAppendChannelTransform(IMidiTransformSetting service):base() {
            this.service = service;
        }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context) {
            var cmd = context.ID().GetText();
            if(cmd.Equals("PlayM", StringComparison.OrdinalIgnoreCase) ||
                cmd.Equals("PlayMS", StringComparison.OrdinalIgnoreCase)) {
                var args = context.cmd_arg();
                // Calls without arguments are left untouched, since there is no token to insert
                // before.
                if (args == null || args.Length == 0)
                    return;
                if (!HasChannelToken(args)) {
                    // Example: with the default channel c, "PlayM(x)" becomes "PlayM(c, x)".
                    AppendChannelBefore(args[0]);
                }
            }
        }

        void AppendChannelBefore(QCodeParser.Cmd_argContext context) {
            Rewriter.InsertBefore(context.Start, service.PlayM_DefaultChannel + ", ");
        }

        bool HasChannelToken(QCodeParser.Cmd_argContext[] args) {
            foreach(var arg in args) {
                // Only a token argument that carries CH counts, at any position. A register
                // argument never does.
                if (arg.cmd_arg_token() != null && arg.cmd_arg_token().CH() != null)
                    return true;
            }
            return false;
        }

    }
}
