/*
 * Generates macro definitions for the play macros in the set passed to the constructor and inserts
 * them into the file. EnterMacro_section remembers the last token of an existing macro section.
 * ExitFile then inserts the generated text after that token, or adds a new "[Macro]" section
 * before end of file. For each macro it emits a play macro line. For each channel, the first time
 * it appears, it also emits stop, pause and resume macros. These wrap action commands in nested
 * conditions of the form "var=value?{...}" keyed on the QIO channel and output state. The output
 * state list is read once per generation run and shared by all the line builders.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.Core;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

	internal class PlayQioMacroTransform : SyntaxTransformRule
	{
	    #region enums

	    enum VoiceCtrl
	    {
	        StopV,
	        PauseV,
	        ResumeV
	    }

	    #endregion

	    /// <summary>
	    /// Stays null when the file has no macro section; ExitFile uses this to choose between
	    /// appending to that section and creating one.
	    /// </summary>
	    private IToken macroInsertPoint = null;

	    private ISet<PlayQioMacro> macros;
	    private List<IOutputStateQioInfo> outputStates;
	    private IQioTransformSetting qio;
	    /// <summary>
	    /// Channels whose stop/pause/resume macros have already been emitted, so each channel gets
	    /// them once per instance.
	    /// </summary>
	    private SortedSet<int> channelHasMacro = new SortedSet<int>();
        private bool variableAdded = false;
        private VariableContainer variableContainer;
	    private IPlayVTransformSetting voiceSetting;
        private IWavemarkSetting wavemarkSetting;
        private IPinRemappingService pinRemapping;

        public PlayQioMacroTransform(ISet<PlayQioMacro> macros,
	        VariableContainer variableContainer,
            IQioTransformSetting qio,
            IPlayVTransformSetting voiceSetting,
            IWavemarkSetting wavemarkSetting,
            IPinRemappingService pinRemapping)
        {
            this.macros = macros;
            this.variableContainer = variableContainer;
            this.qio = qio;
            this.voiceSetting = voiceSetting;
            this.wavemarkSetting = wavemarkSetting;
            this.pinRemapping = pinRemapping;
        }

        public override void EnterMacro_section([NotNull] QCodeParser.Macro_sectionContext context)
        {
            macroInsertPoint = context.Stop;
        }

        public override void ExitFile([NotNull] QCodeParser.FileContext context)
        {
            var macroCode = CodegenMacros();
            // No macros means no text, so no empty "[Macro]" header is added.
            if (string.IsNullOrEmpty(macroCode))
                return;
            if (macroInsertPoint == null)
                Rewriter.InsertBefore(context.Eof().Symbol, Environment.NewLine + "[Macro]" + Environment.NewLine + macroCode);
            else
                Rewriter.InsertAfter(macroInsertPoint, Environment.NewLine + macroCode);
        }

        private string CodegenMacros()
        {
            var sb = new StringBuilder();
            // Must run before the per-macro builders, which all read outputStates.Count.
            outputStates = qio.GetOutputStateList();

            foreach (var m in macros)
            {
                sb.Append(CodegenMacros(m));
            }

            return sb.ToString();
        }

        private string CodegenMacros(PlayQioMacro macro)
        {
            var sb = new StringBuilder();
            //  Play
            MacroPlay(sb, macro);
            //  StopA, PauseA, ResumeA
            if (!channelHasMacro.Contains(macro.Channel))
            {
                channelHasMacro.Add(macro.Channel);
                MacroActionAndVoiceControl(sb, macro.Channel, VoiceCtrl.StopV);
                MacroActionAndVoiceControl(sb, macro.Channel, VoiceCtrl.PauseV);
                MacroActionAndVoiceControl(sb, macro.Channel, VoiceCtrl.ResumeV);
            }
            DefineVariable();
            return sb.ToString();
        }

        /// <summary>
        /// For each pin of the output state that has a remapping, an action channel is allocated by
        /// pin index and "cmd(n)" is appended with a trailing ", ". Pins without a remapping, or
        /// whose allocation returns -1, are skipped. If anything was written, the last ", " is
        /// removed. For example, two mapped pins given channels 2 and 3 with "StopA" yield
        /// "StopA(2), StopA(3)". If nothing is written, the text is empty.
        /// </summary>
        private void CommandActionCtrl(StringBuilder sb, IOutputStateQioInfo state, string cmd)
	    {
	        var hasMatch = false;
	        var pinCount = state.QioPinCountInOutputState;

	        for (var pinIndex = 0; pinIndex < pinCount; pinIndex++)
	        {
	            var pin = state.GetQioPin(pinIndex);

	            if (IsTheOriginalPinHasMappingToAnotherPin(pin))
	            {
	                int cIndex = qio.AllocateActionChannel(pinIndex);
	                if (cIndex != -1)
	                {
	                    sb.AppendFormat("{0}({1}), ", cmd, cIndex);
	                    hasMatch = true;
                    }
	            }
	        }

	        if (hasMatch)
				sb.Remove(sb.Length - 2, 2);
	    }

        /// <summary>
        /// True when the remapping service returns a non-null pin for the given pin.
        /// </summary>
        private bool IsTheOriginalPinHasMappingToAnotherPin(PinName pin)
        {
            return pinRemapping.GetRemappingPin(pin) != null;
        }

	    /// <summary>
	    /// When wavemark is enabled, the mark count is first set to the pin count and the current
	    /// mark to 0. That counts as a match, so its trailing ", " is stripped when no pin follows.
	    /// Then each remapped pin that has a sentence index of at least 0 for this voice and an
	    /// allocated channel adds "SPIPlayS(chN, sentence, pin)".
	    /// </summary>
	    private void CommandPlayAS(StringBuilder sb, PlayQioMacro macro, IOutputStateQioInfo state)
	    {
	        bool hasMatchPin = false;
	        var pinCount = state.QioPinCountInOutputState;

	        if (wavemarkSetting.Enabled)
	        {
	            sb.Append(
	                string.Format(
	                    "{0} = {1},{2} = 0, ",
	                    wavemarkSetting.ActionMarkCountName,
	                    pinCount,
                        wavemarkSetting.CurrentActionMarkName));
	            hasMatchPin = true;
	        }

	        for (int pinIndex = 0; pinIndex < pinCount; pinIndex++)
	        {
	            var pin = state.GetQioPin(pinIndex);
	            if (IsTheOriginalPinHasMappingToAnotherPin(pin))
	            {

	                int sentenceIndex = qio.GetSentenceIndexOfAction(macro.VoiceIndex, pin);

	                if (pin != null &&
	                    sentenceIndex >= 0)
	                {
	                    int cIndex;
	                    if ((cIndex = qio.AllocateActionChannel(pinIndex)) != -1)
	                    {
	                        sb.AppendFormat("SPIPlayS(ch{0}, {1}, {2}), ",
	                            cIndex,
	                            sentenceIndex,
	                            pin);
	                        hasMatchPin = true;
	                    }
	                }
	            }
	        }

	        //  Remove last comma
	        if (hasMatchPin)
				sb.Remove(sb.Length - 2, 2);

	    }

	    /// <summary>
	    /// Declares the output state index register (start 0) and the QIO channel register (start
	    /// 255) only once, however many macros are generated.
	    /// </summary>
	    private void DefineVariable()
	    {
	        if (!variableAdded)
	        {
	            variableAdded = true;
	            variableContainer.AddVariable(VarType.RegisterInt, qio.VarNameOutputStateIndex, 0);
	            variableContainer.AddVariable(VarType.RegisterInt, qio.VarNameQioChannel, 255);
	        }
	    }


        /// <summary>
        /// Builds one line of the form "name: Q=C?{O=1?{...}, O=2?{...} }, SPIStop(chC)". Here Q is
        /// the QIO channel variable, O is the output state variable, and each inner block holds the
        /// matching StopA, PauseA or ResumeA commands.
        /// </summary>
        private void MacroActionAndVoiceControl(StringBuilder sb, int channel, VoiceCtrl ctrl)
        {
            string macroName = "macroname", cmd = "cmd", voiceCtrl = "cmd";
            switch (ctrl)
            {
                case VoiceCtrl.StopV:
                    macroName = qio.GetVoiceStopMacroName(channel);
                    cmd = "StopA";
                    voiceCtrl = "SPIStop";
                    break;
                case VoiceCtrl.PauseV:
                    macroName = qio.GetVoicePauseMacroName(channel);
                    cmd = "PauseA";
                    voiceCtrl = "SPIPause";
                    break;
                case VoiceCtrl.ResumeV:
                    macroName = qio.GetVoiceResumeMacroName(channel);
                    cmd = "ResumeA";
                    voiceCtrl = "SPIResume";
                    break;
            }
            sb.AppendFormat("{0}: ", macroName);
            // With no output states, the line is only the macro name and the SPI voice control
            // call.
            if (outputStates.Count > 0)
            {
                sb.AppendFormat("{0}={1}?{{", qio.VarNameQioChannel, channel);
                for (int i = 0; i < outputStates.Count; i++)
                {
                    var stat = outputStates[i];
                    sb.AppendFormat("{0}={1}?{{", qio.VarNameOutputStateIndex, i + 1);
                    CommandActionCtrl(sb, stat, cmd);
                    sb.Append("}, ");
                };

                // Removes only the comma of the last "}, ", then appends "}, " to close the
                // channel block. With one state this gives "Q=3?{O=1?{StopA(2)} }, SPIStop(ch3)".
                sb.Remove(sb.Length - 2, 1);
                sb.Append("}, ");
            }
            sb.AppendFormat("{0}(ch{1})", voiceCtrl, channel);
            sb.AppendLine();
        }

        /// <summary>
        /// Builds the play macro line. A voice with QIO mapping gets a plain "Q=C, " assignment
        /// followed by one "O=i?{...}, " block per state holding SPIPlayS action commands. Other
        /// voices get those state blocks wrapped in "Q=C?{ ... }", holding StopA commands. Either
        /// way the line ends with SPIPlay or SPIPlayS on the voice's flash index.
        /// </summary>
        private void MacroPlay(StringBuilder sb, PlayQioMacro macro)
        {
            var hasVoiceQioMapping = qio.IsVoiceIndexHasQio(macro.VoiceIndex);
            var macroname = qio.GetVoicePlayMacroName(macro.VoiceIndex, macro.Channel, macro.SMode);
            sb.AppendFormat("{0}: ", macroname);
            if (hasVoiceQioMapping)
            {
                sb.AppendFormat("{0}={1}, ", qio.VarNameQioChannel, macro.Channel);
            }
            else if (outputStates.Count > 0)
            {
                sb.AppendFormat("{0}={1}?{{",qio.VarNameQioChannel, macro.Channel);
            }

            // Output state numbers in the generated conditions start at 1, matching the "index +
            // 1" written where output state commands are rewritten.
            for (int i = 0; i < outputStates.Count; i++)
            {
                var stat = outputStates[i];
                sb.AppendFormat("{0}={1}?{{", qio.VarNameOutputStateIndex, i + 1 );

                    if (hasVoiceQioMapping)
                    {
                        CommandPlayAS(sb, macro, stat);
                    }
                    else
                    {
                        CommandActionCtrl(sb, stat, "StopA");
                    }

                sb.Append("}, ");
            }
            // Closes the wrapper opened for unmapped voices, using the same comma-trimming step as
            // the voice control macros.
            if (!hasVoiceQioMapping && outputStates.Count > 0)
            {
                sb.Remove(sb.Length - 2, 1);
                sb.Append("}, ");
            }
            //  Codegen Play()
            var vindex = voiceSetting.GetSpiFlashIndexByVoiceIndex(macro.VoiceIndex);
            sb.AppendFormat("SPIPlay{0}(ch{1}, {2})", 
                macro.SMode ? "S" : "",
                macro.Channel, 
                vindex);
            sb.AppendLine();
        }
    }
}
