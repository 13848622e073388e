/*
 * Remaps the channel number passed to mute_on and mute_off calls through a setting, matching those
 * names case-insensitively.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class MidiChannelTransform : SyntaxTransformRule
    {
        private IMidiChannelTransformSetting setting;

        public MidiChannelTransform(IMidiChannelTransformSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterCmd_func_call(QCodeParser.Cmd_func_callContext context)
        {
            var funcName = context.ID().GetText();

            if (string.Compare(funcName, "mute_on", ignoreCase: true) == 0 ||
                string.Compare(funcName, "mute_off", ignoreCase: true) == 0)
            {
                transformMute(context);
            }
        }

        private void transformMute(QCodeParser.Cmd_func_callContext context)
        {
            // Only the first argument is considered, and only when it is a signed number literal.
            var arg = context.cmd_arg().First();

            if (arg.signed_number() != null)
            {
                int value;

                // If parsing fails, value stays 0 and 0 is what gets remapped.
                int.TryParse(arg.signed_number().GetText(), out value);

                int newChannel = setting.Remap(value);

                // The literal is replaced with the remapped channel written in decimal.
                this.Rewriter.Replace(arg.Start, arg.Stop, string.Format("{0}", newChannel));
            }
        }
    }
}
