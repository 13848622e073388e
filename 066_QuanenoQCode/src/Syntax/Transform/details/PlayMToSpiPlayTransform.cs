/*
 * Rewrites PlayM and PlayMS calls that take a channel and a target into SPIPlay or SPIPlayS. For
 * an alias target, the alias is replaced with its SPI flash index and the function is renamed. For
 * a register target, the call is replaced with a nested switch built by MultiRegisterSwitchCodegen
 * over midiSetting.MidiCount cases, where MySwitchCaseCodegen maps each case index to an SPI flash
 * index. The S variants keep their S suffix.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.Core;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Syntax.Transform.details {
    using IToken = Antlr4.Runtime.IToken;

    class PlayMToSpiPlayTransform : SyntaxTransformRule {
        IMidiTransformSetting midiSetting;
        ISymbolBitWidthService symbolWidth;
        IUniqueQCodePathService uniquePathService;

        public PlayMToSpiPlayTransform(IMidiTransformSetting midiSetting, IUniqueQCodePathService uniquePathService,
            ISymbolBitWidthService symbolWidth) 
            :base() {
            this.midiSetting = midiSetting;
            this.uniquePathService = uniquePathService;
            this.symbolWidth = symbolWidth;
        }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context) {
            string currentFunc = context.ID().GetText();
            if (currentFunc.Equals("PlayM", StringComparison.OrdinalIgnoreCase)) {
                ReplacePlayM(context, false);

            }else if (currentFunc.Equals("PlayMS", StringComparison.OrdinalIgnoreCase)) {
                ReplacePlayM(context, true);
            }
        }

        void ReplacePlayM(QCodeParser.Cmd_func_callContext context, bool sMode) {
            var args = context.cmd_arg();
            QCodeParser.Cmd_argContext playTarget;
            string channelStr = midiSetting.PlayM_DefaultChannel;
            // Only the two-argument form whose first argument is a CH token is rewritten. Any
            // other form returns without change, so the default assigned to channelStr just above
            // is never used.
            if(args.Length == 2 && args[0].cmd_arg_token() != null && args[0].cmd_arg_token().CH() != null) {
                channelStr = args[0].GetText();
                playTarget = args[1];
            } else {
                return;
            }
            // An alias target takes precedence. Targets that are neither an alias nor a register
            // are left unchanged.
            if (playTarget.cmd_arg_token() != null && playTarget.cmd_arg_token().ALIAS() != null) {
                ReplacePlayMAlias(context, sMode, playTarget);
                return;
            }
            if (playTarget.cmd_arg_register() != null) {
                ReplacePlayMReg(context, sMode, playTarget.cmd_arg_register(), channelStr);
                return;
            }
        }

        void ReplacePlayMAlias(QCodeParser.Cmd_func_callContext context, bool sMode, QCodeParser.Cmd_argContext playTarget) {
            var aliasNode = playTarget.cmd_arg_token().ALIAS();
            // The flash index is looked up by the alias text and written in decimal in place of
            // the alias.
            int index = midiSetting.GetSpiFlashIndexByMidiName(aliasNode.GetText());
            Rewriter.Replace(aliasNode.Symbol, index.ToString());

            if (sMode) {
                Rewriter.Replace(context.ID().Symbol, "SPIPlayS");
            }
            else {
                Rewriter.Replace(context.ID().Symbol, "SPIPlay");
            }
        }

        void ReplacePlayMReg(QCodeParser.Cmd_func_callContext context, bool sMode, QCodeParser.Cmd_arg_registerContext playTarget,
            string channelStr) {
            string newFunc = "SPIPlay";
            if (sMode) {
                newFunc = "SPIPlayS";
            }
            var registerList = new List<string>();

            // The register order is kept, so the first register written selects the most
            // significant part of the MIDI index.
            foreach (var i in playTarget.ID()) {
                registerList.Add(i.GetText());
            }

            var codegen = new MultiRegisterSwitchCodegen(new MySwitchCaseCodegen(midiSetting, newFunc, channelStr), 
                uniquePathService, symbolWidth, registerList, midiSetting.MidiCount);
            var switchStr = codegen.Codegen();

            // clean possible tailing comma and whitespaces. This one is for QCode writer.
            MultiRegisterSwitchCodegen.RemoveNextCommaAndWhiteSpace(context.Stop, Tokens, Rewriter);

            // The whole call, from the function name to its last token, becomes the switch text.
            // That text ends with the exit label, so the following code comes right after the
            // label.
            Rewriter.Replace(context.Start, context.Stop, switchStr);
        }

        /// <summary>
        /// Builds one case body: the switch case index is used as a MIDI index and converted to its
        /// SPI flash index.
        /// </summary>
        class MySwitchCaseCodegen : MultiRegisterSwitchCodegen.ISwitchCaseCodegen {

            string playCmd;
            string channel;
            IMidiTransformSetting midiSetting;

            public MySwitchCaseCodegen(IMidiTransformSetting midiSetting, string playCmd, string channel) {
                this.midiSetting = midiSetting;
                this.playCmd = playCmd;
                this.channel = channel;
            }

            public string CodegenForCase(int caseIndex) {
                int spiIndex = midiSetting.GetSpiFlashIndexByMidiIndex(caseIndex);
                // Example: with the channel text c and a flash index of 5, this yields "SPIPlay(c,
                // 5)".
                return $"{playCmd}({channel}, {spiIndex})";
            }
        }
    }
}
