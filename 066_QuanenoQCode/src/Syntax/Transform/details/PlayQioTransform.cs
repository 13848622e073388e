/*
 * Rewrites voice commands aimed at QIO outputs into calls to named macros and records the needed
 * play macros in the set passed in. PlayV and PlayVS with an alias become one macro name. With
 * registers they become switch code from MultiRegisterSwitchCodegen, whose cases each name a play
 * macro. A call named after an output state gets an assignment of its 1-based index appended.
 * StopV, PauseV and ResumeV become the per-channel macro names for that channel, or for every used
 * channel when none is given.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime.Tree;
using Quaneno.Core;
using Quaneno.QCode.Syntax.Transform.details;
using System.Text.RegularExpressions;
using System.Text;
using Antlr4.Runtime;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

	internal class PlayQioTransform : SyntaxTransformRule
	{
        #region enums

        enum VoiceCtrl
        {
            StopV,
            PauseV,
            ResumeV
        }

        #endregion

        private ISet<PlayQioMacro> macros;
        private IQioTransformSetting qio;
        private ISymbolBitWidthService symbolWidth;
        private IUniqueQCodePathService uniquePath;
		private readonly Regex regex_PlayV = new Regex("^playv(s)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private IPlayVTransformSetting voiceSetting;

		public PlayQioTransform(IQioTransformSetting qio,
			IPlayVTransformSetting voiceSetting,
            IUniqueQCodePathService uniquePath, 
			ISymbolBitWidthService symbolWidth,
		    ISet<PlayQioMacro> macros)
		{
			this.qio = qio;
			this.voiceSetting = voiceSetting;
            this.uniquePath = uniquePath;
		    this.symbolWidth = symbolWidth;
		    this.macros = macros;
		}

		public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
		{
			var name = context.ID().GetText();

			//  PlayV[S]
            Match m;
            int index;
			if ((m = regex_PlayV.Match(name)).Success)
			{
                var sModeFunctionName = m.Groups[1].Success;

				var channel = SyntaxTreeUtility.GetChannelFromPlayCmd(context);
				// A result of -1 means no channel was found; the call is left unchanged.
				if (channel == -1)
					return;

			    // An alias is checked before registers. A second argument that is neither leaves
			    // the call unchanged.
			    var playAlias = GetPlayAlias(context);
                if (playAlias != null)
                {
                    ReplacePlayV_WithMacro(context, channel, playAlias, sModeFunctionName);
                    return;
                }

                var regList = GetPlayRegList(context);
                if (regList.Count > 0)
                {
                    ReplacePlay_WithSwitch(context, channel, regList, sModeFunctionName);
                    return;
                }
			}
	        //  OutputState
	        else if (context.LQUOTE() == null && qio.TryGetOutputStateIndex(name, out index))
	        {
	            var replace = string.Format(", {0}={1}", qio.VarNameOutputStateIndex, index + 1);
	            Rewriter.InsertAfter(context.Stop, replace);

	            return;
            }
	        //  Stop, Pause, Resume
	        else if (name.Equals("StopV", StringComparison.OrdinalIgnoreCase))
	        {
	            ReplaceVoiceControlWithMacro(context, VoiceCtrl.StopV);
	        }
	        else if (name.Equals("PauseV", StringComparison.OrdinalIgnoreCase))
	        {
	            ReplaceVoiceControlWithMacro(context, VoiceCtrl.PauseV);
	        }
	        else if (name.Equals("ResumeV", StringComparison.OrdinalIgnoreCase))
	        {
	            ReplaceVoiceControlWithMacro(context, VoiceCtrl.ResumeV);
	        }
		}

        private string GetMacroNameByCtrlType(VoiceCtrl ctrl, int channel)
        {
            switch (ctrl)
            {
                case VoiceCtrl.StopV:
                    return qio.GetVoiceStopMacroName(channel);
                case VoiceCtrl.PauseV:
                    return qio.GetVoicePauseMacroName(channel);
                case VoiceCtrl.ResumeV:
                    return qio.GetVoiceResumeMacroName(channel);
            }
            return qio.GetVoiceStopMacroName(channel);
        }

        /// <summary>
        /// Reads the second argument; the first is the channel.
        /// </summary>
        private ITerminalNode GetPlayAlias(QCodeParser.Cmd_func_callContext context)
        {
            var args = context.cmd_arg(1);
            var cmd_arg_token = args.cmd_arg_token();

            if (cmd_arg_token == null)
                return null;

            return cmd_arg_token.ALIAS();
        }

        private List<string> GetPlayRegList(QCodeParser.Cmd_func_callContext context)
	    {
	        var regList = new List<string>();

            var args = context.cmd_arg(1);
            var reg = args.cmd_arg_register();
	        
            if (reg == null)
                return regList;

            var ids = reg.ID();
	        foreach (var id in ids)
	        {
	            regList.Add(id.GetText());
	        }
            return regList;
	    }

        /// <summary>
        /// The case generator is given the macro set, channel and mode, and the switch covers
        /// voiceSetting.Count cases over the listed registers. The comma and whitespace after the
        /// call are removed through the helper before the call's own tokens are replaced with the
        /// generated text.
        /// </summary>
        private void ReplacePlay_WithSwitch(QCodeParser.Cmd_func_callContext context, int channel, List<string> registerList, bool sMode)
	    {
            var codegen = new MultiRegisterSwitchCodegen(
                new MySwitchCaseCodegen(macros, qio, channel, sMode),
                uniquePath,
                symbolWidth,
                registerList,
                voiceSetting.Count);

            var text = codegen.Codegen();

            MultiRegisterSwitchCodegen.RemoveNextCommaAndWhiteSpace(context.Stop, Tokens, Rewriter);

	        Rewriter.Replace(context.Start, context.Stop, text);
	    }

        /// <summary>
        /// The alias is resolved to a voice index, the matching macro is recorded in the shared
        /// set, and the whole call becomes the macro name.
        /// </summary>
        private void ReplacePlayV_WithMacro(QCodeParser.Cmd_func_callContext context, int channel, ITerminalNode alias, bool sMode)
        {
            var voiceIndex = voiceSetting.GetVoiceIndexByName(alias.GetText());
            var macroname = qio.GetVoicePlayMacroName(voiceIndex, channel, sMode);

            macros.Add(new PlayQioMacro(voiceIndex, channel, sMode));
            Rewriter.Replace(context.Start, context.Stop, macroname);
        }

        /// <summary>
        /// Without a channel, the call becomes the macro names for every channel the voice setting
        /// reports as used, joined by ", ". If no channel is used, the call is replaced by empty
        /// text.
        /// </summary>
        private void ReplaceVoiceControlWithMacro(QCodeParser.Cmd_func_callContext context, VoiceCtrl ctrl)
        {

            var channel = SyntaxTreeUtility.GetChannelFromPlayCmd(context);

            if (channel == -1)
            {
                var s = new StringBuilder();
                var channels = voiceSetting.GetPlayVChannelHasUsed();
                foreach (var ch in channels)
                {
                    var m = GetMacroNameByCtrlType(ctrl, ch);
                    s.AppendFormat("{0}, ", m);
                }
                if (s.Length >= 2)
                    s.Remove(s.Length - 2, 2);
                Rewriter.Replace(context.Start, context.Stop, s.ToString());
            }
            else
            {
                Rewriter.Replace(context.Start, context.Stop, GetMacroNameByCtrlType(ctrl, channel));
            }
        }

	    #region Nested type: MySwitchCaseCodegen
	    /// <summary>
	    /// Switch case generator that treats each case index as a voice index. It records a play
	    /// macro for that voice on this channel and mode and returns the macro's name as the case
	    /// body.
	    /// </summary>
	    private class MySwitchCaseCodegen : MultiRegisterSwitchCodegen.ISwitchCaseCodegen
	    {
	        private int channel;
	        private ISet<PlayQioMacro> macros;
	        private IQioTransformSetting qio;
	        private bool sMode;

	        public MySwitchCaseCodegen(ISet<PlayQioMacro> macros, IQioTransformSetting qio, int channel, bool sMode)
	        {
	            this.macros = macros;
	            this.qio = qio;
	            this.channel = channel;
	            this.sMode = sMode;
	        }

	        #region Interface Implementations

	        #region ISwitchCaseCodegen

	        public string CodegenForCase(int caseIndex)
	        {
	            var name = qio.GetVoicePlayMacroName(caseIndex, channel, sMode);
                macros.Add(new PlayQioMacro(caseIndex, channel, sMode));

                return name;
	        }

	        #endregion

	        #endregion
	    }
	    #endregion
	}
}
