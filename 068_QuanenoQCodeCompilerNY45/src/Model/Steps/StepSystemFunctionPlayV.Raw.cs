/*
 * Turns a voice-play step with a fixed numeric speed into assembler commands. collectInformation
 * rewrites voiceName from a file name to its voice label. For split voices only, it sets delay and
 * stop flags, and it reports error 500405 when a split voice named by label is used in S mode.
 * validate confirms the voice exists, detects a QIO table file next to it, takes the speed from
 * .v5x files and range-checks the speed. codegen builds the argument list, may emit a QIO table
 * load, and hands the arguments to codegenPlayPart for a single command or one command per split
 * part.
 */
using System;
using System.Collections.Generic;
using System.IO;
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


namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepSystemFunctionPlayVRaw: StepSystemFunctionPlayV
	{
		/// <summary>
		/// Has no initial value, and collectInformation calls ToLower on it, so it must be assigned
		/// first.
		/// </summary>
		private string voiceName;
		/// <summary>
		/// Zero means the voice file's sample rate is used instead.
		/// </summary>
		private int speed;
		/// <summary>
		/// Set only by validate and read by codegen to decide whether a QIO table load is emitted.
		/// </summary>
		private bool hasQIO;
		
		public StepSystemFunctionPlayVRaw(bool sMode) : base(sMode){
		}
		
		public string VoiceName {
			get {
				return voiceName;
			}
			set {
				voiceName = value;
			}
		}
		
		public int Speed {
			get {
				return speed;
			}
			set {
				speed = value;
			}
		}
		
		public bool HasQIO{
			get {
				return hasQIO;
			}
		}
					
		public override void collectInformation(IServiceProvider provider){
			base.collectInformation(provider);

			IProgramConfig config = provider.GetService<IProgramConfig>();
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
			IErrorCollect errorCollect = provider.GetService<IErrorCollect>();

			
			
			bool bFound=false;
			
			// The lookup uses the lower-cased name, and a file base-name match replaces voiceName
			// with the lower-cased label.
			if (!vfs.Contains(voiceName.ToLower())) {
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
					if (SMode) {
						errorCollect.Add(Location,QCodeErrorId.QCodeError500405);
					}
				}
			}

			// Unlike the register-speed form, only delay and stop flags are set, and only for
			// split voices.
			if(IsBg1){
				if(bFound){
					config.hasBg1Delay = true;
					config.hasStopD2 = true;
				}
			}else if(IsBg2){
				if(bFound){
					config.hasBg2Delay = true;
					config.hasStopD3 = true;
				}
			}else if(FgPath is QCodeSubroutine){
				QCodeSubroutine sub = FgPath as QCodeSubroutine;
				if(sub.UsedInBg1){
					if(bFound){
						config.hasBg1Delay = true;
						config.hasStopD2 = true;
					}
				}
				if(sub.UsedInBg2){
					if(bFound){
						config.hasBg2Delay = true;
						config.hasStopD3 = true;
					}
				}
				if(sub.UsedInFg){
					if(bFound){
						config.hasFgDelay = true;
						config.hasStopD1 = true;
					}
				}

			}else{
				if(bFound){
					config.hasFgDelay = true;
					config.hasStopD1 = true;
				}
			}


			var voice = vfs.GetVoice(voiceName);

			if (voice != null) {
				var ft = voice.FileType;
			}
		}
		
		public override void validate(IErrorCollect ec, IServiceProvider provider){
			//Prepare
			base.validate(ec, provider);
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
			
			// Check args
			bool bFound =false;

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
			
			if(bFound){
				IQCodeVoiceFile voice = vfs.GetVoice(voiceName);
				if(voice.SupportQIO || voice.SupportWavemark){
					ICompileConfig config = provider.GetService<ICompileConfig>();
					// The table path swaps the internal file's extension for "_qm.tbl", so
					// "a/b.nyw" becomes "a/b_qm.tbl".
					if(!string.IsNullOrEmpty(voice.InternalFileName) && File.Exists(voice.InternalFileName.Replace(Path.GetExtension(voice.InternalFileName), "_qm.tbl"))){
						hasQIO = true;
					}
				}
			}
			if(bFound){
			// A .v5x voice with no given speed takes its sample rate; a sample rate of zero
			// reports error 500400 instead.
			if((vfs.GetVoice(voiceName).FileName.Text.ToLower().EndsWith(".v5x") && speed == 0)){
				if(vfs.GetVoice(voiceName).SampleRate==0){
					ec.Add(Location, QCodeErrorId.QCodeError500400);
				}else{
					speed = vfs.GetVoice(voiceName).SampleRate;
				}
			}
			}
			//Validate Parameters
			if (speed != 0) {
				// Bounds are inclusive. A speed of zero skips this check and is filled in by
				// codegen.
				if (speed > 44100 || speed < 4000) {
					ec.Add(Location, QCodeErrorId.QCodeError500390);
				}
			}
		}
		
		
		/// <summary>
		/// Counts this step as one reference to its voice file; unknown voices are skipped.
		/// </summary>
		public override void calcRefCount(IServiceProvider provider){
			base.calcRefCount(provider);
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
			IQCodeVoiceFile v = vfs.GetVoice(VoiceName);
			if (v != null) { 
				((IReferenceable)v).AddRefCount();
			}
		}
		
		public override INyasmCode codegen(IServiceProvider provider){
			IOptionService options = provider.GetService<IOptionService>();
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
			
			
			List<INyasmExpression> parameters = new List<INyasmExpression>();
			
			if(options.Body.Supports(HardwareFunction.MultiChannelVoiceSupport)){
				parameters.Add(CodegenHelper.AsExpression(Channel.NumberValue));
			}
			
			parameters.Add(CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(voiceName)));
			
			
			// Writes the sample rate back into the field, so later calls reuse it.
			if (speed == 0) {
				speed =  vfs.GetVoice(voiceName).SampleRate;
			}
									
			
			int clock = Utility.convertSampleRate(speed);
			parameters.Add(CodegenHelper.AsExpression(clock));
			
			
			NyasmCodeCollection ret = new NyasmCodeCollection();
			// The QIO table load is emitted before the play command.
			if (hasQIO) {
				ret.AddCode(new NyasmCommand("Load_QIO_Table",CodegenHelper.AsExpression(RenderFormat.FormatVoiceQioLabel(voiceName))));
			}
			ret.AddCode(codegenPlayPart(parameters, provider));
			return ret;
		}

		/// <summary>
		/// A non-split voice yields one command, using the VS variant in SMode. Split voices emit
		/// PlayV commands only and are expanded only for QCodeNywFile; other types yield an empty
		/// collection.
		/// </summary>
		private INyasmCode codegenPlayPart(IEnumerable<INyasmExpression> args, IServiceProvider provider){
			IOptionService options = provider.GetService<IOptionService>();
			IVoiceFileService vfs = provider.GetService<IVoiceFileService>();
			IQCodeVoiceFile voice = vfs.GetVoice(voiceName);
			
			if(!voice.EnableSplit){
				if (IsBg1) {
					if (SMode) {
						return new NyasmCommand("BG1_PlayVS", args);
					}
					return new NyasmCommand("BG1_PlayV", args);
				} else if(IsBg2){
					if (SMode) {
						return new NyasmCommand("BG2_PlayVS", args);
					}
					return new NyasmCommand("BG2_PlayV", args);
				}else {
					if (SMode) {
						return new NyasmCommand("FG_PlayVS", args);
					}
					return new NyasmCommand("FG_PlayV", args);
				}
			}
			
			NyasmCodeCollection ret = new NyasmCodeCollection();
			
			if(voice is QCodeNywFile){
				List<VoiceSplitPart> parts = (voice as QCodeNywFile).SplitList;
				
				for(int i = 0; i < parts.Count ; i++){
					VoiceSplitPart part = parts[i];
					try{
						if(part.Type == VoiceSplitPartType.Mute){
							
							
							int t = 15;
							StepSystemFunctionDelay.calcArgs(part.MuteTimeInUs/1000, ref t);
							
							if (IsBg1) {
								ret.AddCode(new NyasmCommand("BG1_Delay", CodegenHelper.AsExpression(t)));
							} else if(IsBg2){
								ret.AddCode(new NyasmCommand("BG2_DELAY", CodegenHelper.AsExpression(t)));
							}else {
								ret.AddCode(new NyasmCommand("FG_DELAY", CodegenHelper.AsExpression(t)));
							}
						}else if(part.Type == VoiceSplitPartType.Play){
							
							// Copies the shared arguments so that each part changes only its own
							// voice label.
							List<INyasmExpression> l = new List<INyasmExpression>(args);
							
							// The label sits at index 0 for the Cx0x group or the CX0030 family
							// and at index 1 otherwise. The label text gets the part's index
							// appended, for example "voice_3".
							if(options.ChipGroup == ChipGroup.Cx0x || options.ChipFamily == ChipFamily.CX0030){
								l[0] = CodegenHelper.AsExpression(args.First().ToString() + "_" + i);
							}else{
								l[1] = CodegenHelper.AsExpression(args.ToList()[1].ToString() + "_" + i);
							}
							
							
							
							if (IsBg1) {
								ret.AddCode(new NyasmCommand("BG1_PlayV", l));
							} else if(IsBg2){
								ret.AddCode(new NyasmCommand("BG2_PlayV", l));								
							}else {

								ret.AddCode(new NyasmCommand("FG_PlayV", l));
							}
							
						}else if(part.Type == VoiceSplitPartType.Repeat){
							// A Repeat part points back to an earlier part and reuses that part's
							// suffix.
							int j = part.Repeat.Index;
							
							List<INyasmExpression> l = new List<INyasmExpression>(args);
							
							if(options.ChipGroup == ChipGroup.Cx0x || options.ChipFamily == ChipFamily.CX0030){								
								l[0] = CodegenHelper.AsExpression(args.ToList()[0].ToString() + "_" + j);
							}else{
								l[1] = CodegenHelper.AsExpression(args.ToList()[1].ToString() + "_" + j);
							}
							
							if (IsBg1) {
								ret.AddCode(new NyasmCommand("BG1_PlayV", l));
							} else if(IsBg2){
								ret.AddCode(new NyasmCommand("BG2_PlayV", l));								
							}else {
								ret.AddCode(new NyasmCommand("FG_PlayV", l));
							}

							
						}
					}catch(Exception e){
						Console.WriteLine(e.Message);
					}
					
				}
			}
			
			
			
			return ret;
		}
	}
}
