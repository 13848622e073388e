/*
 * Turns a voice-play step into assembler commands for the foreground or one of two background
 * paths, with the playback speed read from registers. collectInformation resolves the speed
 * operands. It rewrites voiceName from a file name to the matching voice label. It also sets the
 * config flags for the play, delay and stop routines the program will need. validate checks that
 * the speed operands are 8-bit registers and that the voice exists, and it normalizes voiceName
 * the same way. codegen looks the voice up by voiceName, so it relies on one of those earlier
 * calls having turned a file name into a label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Interfaces;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;



namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepSystemFunctionPlayVR1: StepSystemFunctionPlayV
	{
		/// <summary>
		/// Holds either a voice label or a file name until collectInformation or validate replaces
		/// a matching file name with the lower-cased label.
		/// </summary>
		private string voiceName="";
		/// <summary>
		/// With speedOp2 unset, this names a register whose "h" and "l" halves carry the speed;
		/// otherwise it is the first of two separate registers.
		/// </summary>
		private Operand speedOp1;
		private Operand speedOp2;
		
		
		public StepSystemFunctionPlayVR1(bool sMode) : base(sMode) {
		}
		
		public string VoiceName {
			get {
				return voiceName;
			}
			set {
				voiceName = value;
			}
		}
		
		public Operand PlaySpeedOp1 {
			get {
				return speedOp1;
			}
			set {
				speedOp1 = value;
			}
		}
		
		public Operand PlaySpeedOp2 {
			get {
				return speedOp2;
			}
			set {
				speedOp2 = value;
			}
		}
		
		public override void collectInformation(IServiceProvider provider){
			base.collectInformation(provider);
						
			IProgramConfig config = provider.GetService<IProgramConfig>();
			IOperandService opService = provider.GetService<IOperandService>();
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
			
			if (speedOp1 != null) {
				opService.findOperand(speedOp1);
			}
			if (speedOp2 != null) {
				opService.findOperand(speedOp2);
			}
			bool bFound =false;
			
			// When voiceName is not a known label, it is compared case-insensitively with each
			// file's base name. The regex strips everything up to the last slash or backslash, so
			// "snd\Hello.wav" matches "hello.wav". bFound ends up true only when the matched voice
			// is split.
			if (!vfs.Contains(voiceName)) {
				foreach (var i in vfs.AllVoiceFile) {
					var s = new Regex(".*[\\\\/]").Replace(i.FileName.Text,"");
					
					if (s.ToLower().Equals(voiceName.ToLower())) {
						voiceName = i.Label.ToLower();
						
						if(!i.EnableSplit){
							break;
						}else{
							bFound=true;
							break;
						}

					}
				}
				
				
			} else { 
				if(vfs.GetVoice(voiceName).EnableSplit){
					bFound = true;
				}
			}

			
			// Each path that can run this step gets its own flags. SMode additionally requests the
			// VS routine, and a split voice also requests that path's delay and stop routines.
			if(IsBg1){
				config.hasBg1PlayVR1 = true;
				if(SMode){
				config.hasBg1PlayVSR1 = true;
				}
				if(bFound){
					config.hasBg1Delay = true;
					config.hasStopD2 = true;
				}

			}else if(IsBg2){
				config.hasBg2PlayVR1 = true;
				if(SMode){
				config.hasBg2PlayVSR1 = true;
				}
				if(bFound){
					config.hasBg2Delay = true;
					config.hasStopD3 = true;
				}
			}else if(FgPath is QCodeSubroutine){
				QCodeSubroutine sub = FgPath as QCodeSubroutine;
				if(sub.UsedInBg1){
					config.hasBg1PlayVR1 = true;
					if(SMode){
						config.hasBg1PlayVSR1 = true;
					}
					if(bFound){
						config.hasBg1Delay = true;
						config.hasStopD2 = true;
					}
				}
				if(sub.UsedInBg2){
					config.hasBg2PlayVR1 = true;
					if(SMode){
						config.hasBg2PlayVSR1 = true;
					}
					if(bFound){
						config.hasBg2Delay = true;
						config.hasStopD3 = true;
					}
				}
				if(sub.UsedInFg){
					config.hasFgPlayVR1 = true;
					if(SMode){
						config.hasFgPlayVSR1 = true;
					}
					if(bFound){
						config.hasFgDelay = true;
						config.hasStopD1 = true;
					}
				}
				
			}else{
				config.hasFgPlayVR1 = true;
				if(SMode){
					config.hasFgPlayVSR1 = true;
				}
				if(bFound){
					config.hasFgDelay = true;
					config.hasStopD1 = true;
				}
			}
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider){
			//Prepare
			base.validate(ec, provider);
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
	
			//Validate Parameters
			ParameterRules.Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Register, SymbolType.Register8) ,8),
				new [] {speedOp1, speedOp2}.Where(o => o != null)
			).PopulateTo(ec);
			
						
			// Check args
			bool bFound =false;

			// A case-insensitive label match is tried first. Failing that, a file base-name match
			// is accepted and voiceName is rewritten to the label. If neither matches, error
			// 500553 is reported.
			foreach (var i in vfs.AllVoiceFile) {
				
				if (i.Label.Equals(voiceName, StringComparison.OrdinalIgnoreCase)) {
					bFound = true;
					break;
				} else {
					var s = new Regex(".*[\\\\/]").Replace(i.FileName.Text,"");
					

					if(s.ToLower().Equals(voiceName.ToLower())){
						bFound=true;
						voiceName = i.Label.ToLower();
						break;
					}
				}
			}
			
			if(!bFound){
				ec.Add(Location, QCodeErrorId.QCodeError500553, voiceName);
			}
		}
		
		public override INyasmCode codegen(IServiceProvider provider){
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
			NyasmCodeCollection ret = new NyasmCodeCollection();
			
			if(vfs.GetVoice(voiceName).EnableSplit){
				
				IQCodeVoiceFile voice = vfs.GetVoice(voiceName);
				List<VoiceSplitPart> parts = null;
				if(voice is QCodeNywFile){
				parts = (voice as QCodeNywFile).SplitList;
				}else if(voice is QCodeWavFile){
				parts = (voice as QCodeWavFile).SplitList;
				}else{
					// A split voice of any other file type produces an empty command collection.
					return ret;
				}
				
				for(int i = 0; i < parts.Count ; i++){
					VoiceSplitPart part = parts[i];
					try{
						if(part.Type == VoiceSplitPartType.Mute){
							
							
							// Passed by reference; calcArgs overwrites it with the delay argument.
							// Integer division drops sub-millisecond time, so 1500 µs becomes 1.
							int t = 15;
							// The mute time is given to calcArgs in milliseconds, so for example
							// 250000 µs becomes 250.
							StepSystemFunctionDelay.calcArgs(part.MuteTimeInUs/1000, ref t);
							
							if (IsBg1) {
								ret.AddCode(new NyasmCommand("BG1_Delay", CodegenHelper.AsExpression(t)));
							} else if(IsBg2){
								ret.AddCode(new NyasmCommand("BG2_DELAY", CodegenHelper.AsExpression(t)));
							}else {
								ret.AddCode(new NyasmCommand("FG_DELAY", CodegenHelper.AsExpression(t)));
							}
						}else if(part.Type == VoiceSplitPartType.Play){
							
							if (IsBg1) {
								// Each Play part plays its own label, suffixed with its index in
								// the split list, for example "voice_2".
								ret.AddCode(new NyasmCommand("BG1_PlayV_R1",prepareCodegenParameters(provider, voiceName + "_"+i)));
							} else if(IsBg2){
								ret.AddCode(new NyasmCommand("BG2_PlayV_R1",prepareCodegenParameters(provider, voiceName + "_"+i)));
							}else {
								ret.AddCode(new NyasmCommand("FG_PlayV_R1",prepareCodegenParameters(provider, voiceName + "_"+i)));
							}
							
						}else if(part.Type == VoiceSplitPartType.Repeat){
							// A Repeat part replays an earlier part by reusing that part's index
							// suffix rather than its own.
							int j = part.Repeat.Index;	
							if (IsBg1) {
								ret.AddCode(new NyasmCommand("BG1_PlayV_R1",prepareCodegenParameters(provider, voiceName + "_"+j)));
							} else if(IsBg2){
								ret.AddCode(new NyasmCommand("BG2_PlayV_R1",prepareCodegenParameters(provider, voiceName + "_"+j)));
							}else {
								ret.AddCode(new NyasmCommand("FG_PlayV_R1",prepareCodegenParameters(provider, voiceName+"_"+j)));
							}
						}
					}catch(Exception e){
						Console.WriteLine(e.Message);
					}
					
				}
			}else{
				ret.AddCode(codegenPlayBody(prepareCodegenParameters(provider, voiceName)));
			}
			return ret;
		}
		
		
		/// <summary>
		/// Builds the arguments in this order: an optional channel, the formatted voice label, then
		/// page and name of the high speed register, then page and name of the low speed register.
		/// </summary>
		private IEnumerable<INyasmExpression> prepareCodegenParameters(IServiceProvider provider, String voicename){
			IRegisterService rs = provider.GetService<IRegisterService>();
			IOptionService options = provider.GetService<IOptionService>();
		
			var parameters = new List<INyasmExpression>();
			
			if(options.Body.Supports(HardwareFunction.MultiChannelVoiceSupport)){
				// Stays -1 when Channel is null or its value is outside 0 to 3.
				int chanel = -1;
				if (Channel != null) {
					switch (Channel.NumberValue) {
						case 0:
							chanel = 0;
							break;
						case 1:
							chanel = 1;
							break;
						case 2:
							chanel = 2;
							break;
						case 3:
							chanel = 3;
							break;
					}
				}
				
				parameters.Add(CodegenHelper.AsExpression(chanel));
			}

			parameters.Add(CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(voicename)));
			
			// speedOp1 must be set here. For operand "R0", the pages come from registers "R0h" and
			// "R0l", while the emitted names are "R0H" and "R0L".
			if (speedOp2 == null) {                                                         
				Register r1 = rs.GetRegisterByName(speedOp1.RegisterValue + "h");
				Register r2 = rs.GetRegisterByName(speedOp1.RegisterValue + "l");
				
				parameters.Add(CodegenHelper.AsPageExpression(r1.Page));
				parameters.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "H"));
				parameters.Add(CodegenHelper.AsPageExpression(r2.Page));                            
				parameters.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "L"));
			} else {
				Register r1 = rs.GetRegisterByName(speedOp1.RegisterValue);
				Register r2 = rs.GetRegisterByName(speedOp2.RegisterValue);

				
				parameters.Add(CodegenHelper.AsPageExpression(r1.Page));
				parameters.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue));
				parameters.Add(CodegenHelper.AsPageExpression(r2.Page));
				parameters.Add(CodegenHelper.AsExpression(speedOp2.RegisterValue));
			}
			
			return parameters;
		}
		
		
		/// <summary>
		/// Picks the PlayVS variant in SMode; the split path in codegen always emits PlayV_R1
		/// whatever SMode is.
		/// </summary>
		private INyasmCode codegenPlayBody(IEnumerable<INyasmExpression> args){
			if (IsBg1) {
				if (SMode) {
					return new NyasmCommand("BG1_PlayVS_R1",args);
				}
				return new NyasmCommand("BG1_PlayV_R1", args);
			} else if(IsBg2){
				if (SMode) {
					return new NyasmCommand("BG2_PlayVS_R1", args);
				}
				return new NyasmCommand("BG2_PlayV_R1", args);
			}else{
				if (SMode) {
					return new NyasmCommand("FG_PlayVS_R1",args);
				}
				return new NyasmCommand("FG_PlayV_R1", args);
			}
		}
	}
}
