/*
 * Configures and generates the play-voice step when the play speed comes from one or two RAM
 * registers. collectInformation resolves the speed operands and matches the voice name against the
 * voice-file service. It then sets firmware config flags for each execution context the step can
 * run in, adding delay and stop flags for split voices. validate checks the operands and reports
 * error 553 when no voice file matches. codegen emits one PlayV or PlayVS command for an unsplit
 * voice, or one command per split part, with delays between them.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Quaneno.Core;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Compiler.Validators;

    using Vector = Quaneno.QCode.Compiler.Validators.ParameterRules;

    internal class StepSystemFunctionPlayVR1 : StepSystemFunctionPlayVBase
    {
        /// <summary>
        /// Speed operands. Without speedOp2, speedOp1 names a register pair read as low and high
        /// halves. With speedOp2, speedOp1 is the high byte and speedOp2 the low byte.
        /// </summary>
        private Operand speedOp1=null;
        private Operand speedOp2=null;
        private Operand speedOp3=null;
        private Operand speedOp4=null;

        /// <summary>
        /// Holds the name as written until a file-name match replaces it with the voice file's
        /// label.
        /// </summary>
        private String voiceName = "";

        public StepSystemFunctionPlayVR1(Boolean sMode)
            : base(sMode)
        {
        }

        public String VoiceName
        {
            get { return voiceName; }
            set { voiceName = value; }
        }
        
        public Operand PlaySpeedOp1
        {
            get { return speedOp1; }
            set { speedOp1 = value; }
        }

        public Operand PlaySpeedOp2
        {
            get { return speedOp2; }
            set { speedOp2 = value; }
        }

        public Operand PlaySpeedOp3
        {
            get { return speedOp3; }
            set { speedOp3 = value; }
        }

        public Operand PlaySpeedOp4
        {
            get { return speedOp4; }
            set { speedOp4 = value; }
        }

        /// <summary>
        /// Resolves the speed operands, normalises the voice name, and raises the config flags that
        /// codegen's firmware commands depend on. It must run before codegen, because codegen looks
        /// the voice up by the rewritten name.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var operandService = provider.GetService<IOperandService>();
            var config = provider.GetService<IProgramConfig>();
            var serviceVQCodeFile = provider.GetService<IVoiceFileService>();

            // Each speed operand is resolved before its Type is read below. A null operand is
            // skipped.
            if (this.speedOp1 != null) { operandService.findOperand(this.speedOp1); }
            if (this.speedOp2 != null) { operandService.findOperand(this.speedOp2); }
            if (this.speedOp3 != null) { operandService.findOperand(this.speedOp3); }
            if (this.speedOp4 != null) { operandService.findOperand(this.speedOp4); }

            int speedSpaceChreated = 0;
            if (this.speedOp1 != null)
            {
                if (this.speedOp1.Type == SymbolType.SYM_REG_8_RAM)
                {
                    speedSpaceChreated += 4;
                }
                else if (this.speedOp1.Type == SymbolType.SYM_REG_16_RAM)
                {
                    speedSpaceChreated += 8;
                }
            }

            if (this.speedOp2 != null)
            {
                if (this.speedOp2.Type == SymbolType.SYM_REG_8_RAM)
                {
                    speedSpaceChreated += 4;
                }
                else if (this.speedOp2.Type == SymbolType.SYM_REG_16_RAM)
                {
                    speedSpaceChreated += 8;
                }
            }

            if (this.speedOp3 != null)
            {
                if (this.speedOp3.Type == SymbolType.SYM_REG_8_RAM)
                {
                    speedSpaceChreated += 4;
                }
                else if (this.speedOp3.Type == SymbolType.SYM_REG_16_RAM)
                {
                    speedSpaceChreated += 8;
                }
            }

            if (this.speedOp4 != null)
            {
                if (this.speedOp4.Type == SymbolType.SYM_REG_8_RAM)
                {
                    speedSpaceChreated += 4;
                }
                else if (this.speedOp4.Type == SymbolType.SYM_REG_16_RAM)
                {
                    speedSpaceChreated += 8;
                }
            }

            // Records whether the matched voice file is split, so that delay and stop support is
            // enabled for the context.
            Boolean enableVoiceSplit = false;
            // When the name is not a known voice, it is treated as a file name. The first file
            // whose bare name matches, ignoring case, wins. If nothing matches, the name is
            // unchanged and the split flag stays false.
            if (!serviceVQCodeFile.Contains(this.voiceName))
            {
                foreach (IQCodeVoiceFile QVFile in serviceVQCodeFile.AllVoiceFile)
                {
                    // The greedy regex strips everything up to the last slash or backslash. For
                    // example, "sounds\intro.wav" becomes "intro.wav", which is then compared
                    // case-insensitively.
                    if (new Regex(@".*[\\/]").Replace(QVFile.FileName.Text, "").ToLower().Equals(this.voiceName.ToLower()))
                    {
                        // Rewrites the name to the file's label so that later lookups by label
                        // succeed.
                        this.voiceName = QVFile.Label;
                        if (QVFile.EnableSplit)
                        {
                            enableVoiceSplit = true;
                            break;
                        }
                        break;
                    }
                }
            }
            else
            {
                // The name is already a known voice, so only its split setting is read.
                var vf = serviceVQCodeFile.GetVoice(this.voiceName);
                if (vf.EnableSplit)
                {
                    enableVoiceSplit = true;
                }
            }

            // Background 1 and background 2 steps set flags only for their own context. SMode
            // additionally enables the PlayVS variant of the flag.
            if (this.IsBg1)
            {

                config.Set(ConfigId.BG1_PLAYV_R1);
                if (this.SMode)
                {
                    config.Set(ConfigId.BG1_PLAYVS_R1);
                }

                if (enableVoiceSplit)
                {
                    config.Set(ConfigId.BG1_DELAY);
                    config.Set(ConfigId.STOPD_BG1);
                }
            }
            else if (this.IsBg2)
            {
                config.Set(ConfigId.BG2_PLAYV_R1);
                if (this.SMode)
                {
                    config.Set(ConfigId.BG2_PLAYVS_R1);
                }

                if (enableVoiceSplit)
                {
                    config.Set(ConfigId.BG2_DELAY);
                    config.Set(ConfigId.STOPD_BG2);
                }
            }
            else
            {
                // A foreground step inside a subroutine can execute from any context that calls
                // it. Flags are therefore set for every context the subroutine is used in, and
                // several may apply at once.
                if (this.FgPath is QCodeSubroutine)
                {
                    QCodeSubroutine fgSubr = this.FgPath as QCodeSubroutine;
                    if (fgSubr.UsedInBg1)
                    {
                        config.Set(ConfigId.BG1_PLAYV_R1);
                        if (this.SMode)
                        {
                            config.Set(ConfigId.BG1_PLAYVS_R1);
                        }

                        if (enableVoiceSplit)
                        {
                            config.Set(ConfigId.BG1_DELAY);
                            config.Set(ConfigId.STOPD_BG1);
                        }
                    }
                    
                    if (fgSubr.UsedInBg2)
                    {
                        config.Set(ConfigId.BG2_PLAYV_R1);
                        if (this.SMode)
                        {
                            config.Set(ConfigId.BG2_PLAYVS_R1);
                        }

                        if (enableVoiceSplit)
                        {
                            config.Set(ConfigId.BG2_DELAY);
                            config.Set(ConfigId.STOPD_BG2);
                        }
                    }

                    if (fgSubr.UsedInFg)
                    {
                        config.Set(ConfigId.FG_PLAYV_R1);
                        if (this.SMode)
                        {
                            config.Set(ConfigId.FG_PLAYVS_R1);
                        }

                        if (enableVoiceSplit)
                        {
                            config.Set(ConfigId.FG_DELAY);
                            config.Set(ConfigId.STOPD_FG);
                        }
                    }
                }
                else
                {
                    config.Set(ConfigId.FG_PLAYV_R1);
                    if (this.SMode)
                    {
                        config.Set(ConfigId.FG_PLAYVS_R1);
                    }

                    if (enableVoiceSplit)
                    {
                        config.Set(ConfigId.FG_DELAY);
                        config.Set(ConfigId.STOPD_FG);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the speed operands and reports error 553 when no voice file matches the name.
        /// It rewrites voiceName to the label on a file-name match.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var serviceVQCodeFile = provider.GetService<IVoiceFileService>();
            var operandService = provider.GetService<IOperandService>();

            base.validate(ec, provider);

            // Each non-null operand is validated individually before the shared type and width
            // rule is applied.
            if (this.speedOp1 != null) { operandService.validateOperand(ec, this.speedOp1); }
            if (this.speedOp2 != null) { operandService.validateOperand(ec, this.speedOp2); }
            if (this.speedOp3 != null) { operandService.validateOperand(ec, this.speedOp3); }
            if (this.speedOp4 != null) { operandService.validateOperand(ec, this.speedOp4); }

            // Builds a rule from the two allowed register types and a width of 8, applies it to
            // every non-null speed operand, and adds each failure to ec.
            Vector.Apply(Vector.Bitwidth(Vector.OfType(
                                    SymbolType.SYM_REG_8_RAM,
                                    SymbolType.SYM_REG_16_RAM 
                                    ), 8),
                          (new[] { this.speedOp1 ,this.speedOp2 ,this.speedOp3 ,this.speedOp4 }).Where(o => o != null)
                         ).PopulateTo(ec);

            // A label match is tried first, ignoring case, and leaves the name as it is. For each
            // file, a bare file-name match is tried second and rewrites the name to the file's
            // label.
            Boolean found = false;
            foreach (IQCodeVoiceFile QVFile in serviceVQCodeFile.AllVoiceFile)
            {
                if (QVFile.Label.Equals(this.voiceName, StringComparison.OrdinalIgnoreCase))
                {
                    found = true;
                    break;
                }

                if (new Regex(@".*[\\/]").Replace(QVFile.FileName.Text, "").ToLower().Equals(this.voiceName.ToLower()))
                {
                    found = true;
                    this.voiceName = QVFile.Label;
                    break;
                }
            }
            if (!found)
            {
                ec.Add(this.Location, QCodeErrorId.ERROR_553, new object[] { this.voiceName });
            }
        }

        /// <summary>
        /// Builds the fixed argument list for one PlayV or PlayVS command. The list holds the
        /// background label, channel, interval 0xFF, the unused length page, the voice label, and
        /// three unused page/address pairs. These are followed by volume 0 and then the low and
        /// high speed halves, each preceded by its register page. speedOp1 must be non-null.
        /// </summary>
        private IEnumerable<INyasmExpression> prepareCodegenParametersVALRATRA(IServiceProvider provider, String voicename)
        {
            IOptionService options = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();
            
            List<INyasmExpression> args = new List<INyasmExpression>();
            args.Add(FBG); // BGLabel
            args.Add(CodegenHelper.AsExpression(this.Channel.NumberValue)); // Channel Label

            args.Add(CodegenHelper.AsExpression(0xFF)); // Interval
            args.Add(FirmwareApi.RamPageNoUsed); // Length Page (8)   
            // The voice name is formatted into the assembler voice label. For split parts, this is
            // the voice name with a "_index" suffix.
            args.Add(CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(voicename))); // voice label;
            args.Add(FirmwareApi.RamPageNoUsed);    // Start Address(8)
            args.Add(FirmwareApi.RamNoUsed); 
            args.Add(FirmwareApi.RamPageNoUsed);    //in addr(8)
            args.Add(FirmwareApi.RamNoUsed); 
            args.Add(FirmwareApi.RamPageNoUsed);    //out addr(8)
            args.Add(FirmwareApi.RamNoUsed);

            args.Add(CodegenHelper.AsExpression(0)); // volume 

            // Single-operand form. For register "R0", the pages are looked up under "R0l" and
            // "R0h", while the emitted values are "R0L" and "R0H".
            if (this.speedOp2 == null) 
            {
                var playSpeedH = registerService.GetRegisterByName(this.speedOp1.RegisterValue + "h");
                var playSpeedL = registerService.GetRegisterByName(this.speedOp1.RegisterValue + "l");
                args.Add(CodegenHelper.AsExpression(playSpeedL.Page));
                args.Add(CodegenHelper.AsExpression(this.speedOp1.RegisterValue + "L")); // speed L
                args.Add(CodegenHelper.AsExpression(playSpeedH.Page));
                args.Add(CodegenHelper.AsExpression(this.speedOp1.RegisterValue + "H")); // speed H
            }
            else 
            {
                // Two-operand form. Each register's own page is looked up by its plain name.
                var playSpeedH = registerService.GetRegisterByName(this.speedOp1.RegisterValue);
                var playSpeedL = registerService.GetRegisterByName(this.speedOp2.RegisterValue);
                args.Add(CodegenHelper.AsExpression(playSpeedL.Page));
                args.Add(CodegenHelper.AsExpression(this.speedOp2.RegisterValue)); // speed L
                args.Add(CodegenHelper.AsExpression(playSpeedH.Page));
                args.Add(CodegenHelper.AsExpression(this.speedOp1.RegisterValue)); // speed H
            }

            return args;
        }

        /// <summary>
        /// Emits the play command or commands. A split voice must be a QCodeWavFile. Its parts are
        /// walked in order: a silence part becomes a delay, and each wav part becomes a play of its
        /// own sub-voice.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var serviceVQCodeFile = provider.GetService<IVoiceFileService>();
            
            // The lookup uses voiceName, which collectInformation and validate replace with the
            // label when the name was given as a file name.
            if (serviceVQCodeFile.GetVoice(this.voiceName).EnableSplit)
            {
                var wavfile = serviceVQCodeFile.GetVoice(this.voiceName);
                var code = new NyasmCodeCollection();

                List<VoiceSplitPart> splitList;
                if (wavfile is QCodeWavFile)
                {
                    splitList = (wavfile as QCodeWavFile).SplitList;
                }
                else
                {
                    throw new ArgumentException("should not reach here");
                }

                // i counts every part, including silences. So the third part of voice "V" plays
                // "V_2" even if the second part was a silence.
                for(int i =0;i< splitList.Count ; i++)
                {
                    var vsp = splitList[i];
                    try{

                    if (vsp.Type == VoiceSplitPartType.Silence)
                    {
                        // The mute time is given in microseconds and divided by 1000 for the delay
                        // command. For example, 5000 gives 5.
                        code.AddCode(new NyasmCommand("M_QCI_DelayByDat", FBG, CodegenHelper.AsExpression(vsp.MuteTimeInUs / 1000)));
                    }
                    else if (vsp.Type == VoiceSplitPartType.Wav)
                    {
                        code.AddCode(codegenPlayBody(prepareCodegenParametersVALRATRA(provider, this.voiceName +"_"+ i.ToString())));
                    }
                    else if (vsp.Type == VoiceSplitPartType.WavNR)
                    {
                        var index = vsp.Repeat.Index;
                    
                        // WavNR parts produce the same play command as Wav parts, keyed by index.
                        code.AddCode(codegenPlayBody(prepareCodegenParametersVALRATRA(provider, this.voiceName +"_"+ i.ToString())));
                    }
                    }catch(Exception e)
                    {
                        // Writes the exception message to the console and rethrows the original
                        // exception.
                        Console.WriteLine( e.Message);
                        throw;
                    }
                }

                return code;
            }
            else //fallback
            {
                // An unsplit voice plays directly under its own name.
                return codegenPlayBody(prepareCodegenParametersVALRATRA(provider, this.voiceName));
            }
        }

        /// <summary>
        /// SMode selects the PlayVS command. Otherwise the PlayV command is used.
        /// </summary>
        INyasmCode codegenPlayBody(IEnumerable<INyasmExpression> args)
        {
            if (this.SMode)
            {
                return new NyasmCommand("M_QCI_PlayVS", args);
            }
            else
            {
                return new NyasmCommand("M_QCI_PlayV", args);
            }
        }
    }
}
