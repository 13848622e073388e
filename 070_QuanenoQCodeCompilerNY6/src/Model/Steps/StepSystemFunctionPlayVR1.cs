/*
 * Compiles a step that plays one named voice, using speed values held in registers.
 * collectInformation resolves the speed operands and looks up the voice, keeping it in
 * targetVoice. It then sets program config flags for every path the step can run in, adding delay
 * and stop flags for split voices and a per-channel mixed flag for 档位6 conversions. validate
 * checks the operands and reports a missing voice, and it reads targetVoice, so collectInformation
 * must run first. codegen builds the firmware argument list with prepareCodegenParameters and
 * wraps it in M_QCI_PlayV or M_QCI_PlayVS, emitting one command per split part when the voice is
 * split.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepSystemFunctionPlayVR1 : StepSystemFunctionPlayVBase
	{
		/// <summary>
		/// Speed operands. All four are resolved and validated when non-null, but codegen reads
		/// only speedOp1 and speedOp2.
		/// </summary>
		private Operand speedOp1 = null;
		private Operand speedOp2 = null;
		private Operand speedOp3 = null;
		private Operand speedOp4 = null;
		private string voiceName = "";
		/// <summary>
		/// Filled only by collectInformation. It stays null when the voice name is not found, and
		/// codegen reads it with no null check.
		/// </summary>
		private IQCodeVoiceFile targetVoice = null;

		public StepSystemFunctionPlayVR1(bool sMode) : base(sMode) { }

		public string VoiceName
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

		public override void collectInformation(IServiceProvider provider)
		{
			var operandService = provider.GetService<IOperandService>();
			var programConfigService = provider.GetService<IProgramConfigService>();
			var voiceFileService = provider.GetService<IVoiceFileService>();
			var convertedResultService = provider.GetService<IConvertedResultService>();
			base.collectInformation(provider);

			if (speedOp1 != null) operandService.FindOperand(speedOp1);
			if (speedOp2 != null) operandService.FindOperand(speedOp2);
			if (speedOp3 != null) operandService.FindOperand(speedOp3);
			if (speedOp4 != null) operandService.FindOperand(speedOp4);

			// validate treats a null targetVoice after this lookup as "voice not found".
			voiceFileService.TryGet(voiceName, out targetVoice);

			bool isEnableSplit = false;
			bool isMixType = false;
			if (targetVoice != null)
			{
				if (targetVoice.EnableSplit) isEnableSplit = true;
				// The converted result may be null, and then no mixed-channel flag is set.
				var convertInfo = convertedResultService[targetVoice];
				if (convertInfo != null)
				{
					if (convertInfo.ConvertedFactor == Quaneno.Core.VoiceEncodingFactor.档位6)
					{
						isMixType = true;
					}
				}
			}

			// The branches are tried in order: BG1, then BG2, then subroutine, then plain
			// foreground. A subroutine can set flags for several paths at once, one for each
			// context it is used in. The DELAY and STOPD flags go with split voices because split
			// codegen emits M_QCI_DelayByDat for mute parts.
			if (IsBg1)
			{
				programConfigService.Set(ConfigId.BG1_PLAYV_R1);
				if (SMode) programConfigService.Set(ConfigId.BG1_PLAYVS_R1);
				if (isEnableSplit)
				{
					programConfigService.Set(ConfigId.BG1_DELAY);
					programConfigService.Set(ConfigId.STOPD_BG1);
				}
			}
			else if (IsBg2)
			{
				programConfigService.Set(ConfigId.BG2_PLAYV_R1);
				if (SMode) programConfigService.Set(ConfigId.BG2_PLAYVS_R1);
				if (isEnableSplit)
				{
					programConfigService.Set(ConfigId.BG2_DELAY);
					programConfigService.Set(ConfigId.STOPD_BG2);
				}
			}
			else if (FgPath is QCodeSubroutine)
			{
				var subr = FgPath as QCodeSubroutine;

				if (subr.UsedInBg1)
				{
					programConfigService.Set(ConfigId.BG1_PLAYV_R1);
					if (SMode) programConfigService.Set(ConfigId.BG1_PLAYVS_R1);
					if (isEnableSplit)
					{
						programConfigService.Set(ConfigId.BG1_DELAY);
						programConfigService.Set(ConfigId.STOPD_BG1);
					}
				}
				if (subr.UsedInBg2)
				{
					programConfigService.Set(ConfigId.BG2_PLAYV_R1);
					if (SMode) programConfigService.Set(ConfigId.BG2_PLAYVS_R1);
					if (isEnableSplit)
					{
						programConfigService.Set(ConfigId.BG2_DELAY);
						programConfigService.Set(ConfigId.STOPD_BG2);
					}
				}
				if (subr.UsedInFg)
				{
					programConfigService.Set(ConfigId.FG_PLAYV_R1);
					if (SMode) programConfigService.Set(ConfigId.FG_PLAYVS_R1);
					if (isEnableSplit)
					{
						programConfigService.Set(ConfigId.FG_DELAY);
						programConfigService.Set(ConfigId.STOPD_FG);
					}
				}
			}
			else
			{
				programConfigService.Set(ConfigId.FG_PLAYV_R1);
				if (SMode) programConfigService.Set(ConfigId.FG_PLAYVS_R1);
				if (isEnableSplit)
				{
					programConfigService.Set(ConfigId.FG_DELAY);
					programConfigService.Set(ConfigId.STOPD_FG);
				}
			}

			// Only channel numbers 0 to 5 map to a flag. Any other number sets nothing.
			if (isMixType && Channel != null)
			{
				switch (Channel.NumberValue)
				{
					case 0:
						programConfigService.Set(ConfigId.VOICE_MIXED_CH0);
						break;
					case 1:
						programConfigService.Set(ConfigId.VOICE_MIXED_CH1);
						break;
					case 2:
						programConfigService.Set(ConfigId.VOICE_MIXED_CH2);
						break;
					case 3:
						programConfigService.Set(ConfigId.VOICE_MIXED_CH3);
						break;
					case 4:
						programConfigService.Set(ConfigId.VOICE_MIXED_CH4);
						break;
					case 5:
						programConfigService.Set(ConfigId.VOICE_MIXED_CH5);
						break;
				}
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var operandService = provider.GetService<IOperandService>();
			base.validate(ec, provider);

			if (speedOp1 != null) operandService.ValidateOperand(speedOp1);
			if (speedOp2 != null) operandService.ValidateOperand(speedOp2);
			if (speedOp3 != null) operandService.ValidateOperand(speedOp3);
			if (speedOp4 != null) operandService.ValidateOperand(speedOp4);

			// Each non-null speed operand must pass the V4/V8 type rule under Bitwidth 8. They are
			// passed highest first, and null entries are dropped.
			ParameterRules.Apply(
				ParameterRules.Bitwidth(
					ParameterRules.OfType(SymbolType.V4, SymbolType.V8), 8
				),
				new[] { speedOp4, speedOp3, speedOp2, speedOp1 }.Where(o => o != null)
			).PopulateTo(ec);

			// The error carries voiceName, so the message names the file that could not be
			// matched.
			if (targetVoice == null)
			{
				ec.Add(Location, QCodeErrorId.音声ファイルが見つかりません_ファイル名__553, voiceName);
			}
		}

		/// <summary>
		/// The list is positional and must match the firmware macro's parameter order. voicename is
		/// used only for a split voice; otherwise targetVoice.Label is formatted. For example, part
		/// 2 of a split voice labelled A gives A_2.
		/// </summary>
		private IEnumerable<INyasmExpression> prepareCodegenParameters(IRegisterService registers, string voicename)
		{
			var parameters = new List<INyasmExpression>();

			// 1.	ターゲットチャンネル
			parameters.Add(FBG);
			// 2.	ディスクリスト番号
			parameters.Add(CodegenHelper.AsExpression(Channel.NumberValue));
			// 3.	発声ID
			parameters.Add(CodegenHelper.AsExpression(255));
			// 4.	発声エンコード長格納先 - p15 (RamPageNoUsed)
			parameters.Add(FirmwareApi.RamPageNoUsed);
			// 5.	発声ラベル or 発声ラベル番号 指定
			parameters.Add(CodegenHelper.AsExpression(RenderFormat.FormatVoiceLabel(targetVoice.EnableSplit ? voicename : targetVoice.Label)));

			// 6.	発声先頭スタックNo格納先 - p15 (RamPageNoUsed)
			//		発声先頭スタックNo格納先 - $01 (RamNoUsed)
			parameters.Add(FirmwareApi.RamPageNoUsed);
			// Each of the next three page/RAM pairs is filled with the "not used" markers, so the
			// firmware stores nothing.
			parameters.Add(FirmwareApi.RamNoUsed);

			// 8.	発声最終スタックNo格納先 - p15 (RamPageNoUsed)
			//		発声最終スタックNo格納先 - $01 (RamNoUsed)
			parameters.Add(FirmwareApi.RamPageNoUsed);
			parameters.Add(FirmwareApi.RamNoUsed);

			parameters.Add(FirmwareApi.RamPageNoUsed);
			parameters.Add(FirmwareApi.RamNoUsed);

			// 先頭/最終スタックNo格納指示 - 0 == なし
			parameters.Add(CodegenHelper.AsExpression(0));

			// 速度PH指定

			if (speedOp2 == null)
			{
				// 速度指定格納レジスタが親に１つ
				var speedOp1_page = registers.GetRegisterByName(speedOp1.RegisterValue + "h");
				// With a single speed operand, speedOp1 is treated as a high/low register pair,
				// and speedOp1 must be set here. For RegisterValue R0 the code looks up R0h and
				// R0l and emits the low half (R0L) before the high half (R0H), each after its
				// page.
				var speedOp1_l_page = registers.GetRegisterByName(speedOp1.RegisterValue + "l");

				parameters.Add(CodegenHelper.AsExpression(speedOp1_l_page.Page));
				parameters.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "L"));

				parameters.Add(CodegenHelper.AsExpression(speedOp1_page.Page));
				parameters.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue + "H"));
			}
			else
			{
				// With two operands, each names one register: speedOp2 fills the low slot and
				// speedOp1 the high slot.
				var speedOp1_page = registers.GetRegisterByName(speedOp1.RegisterValue);
				var speedOp2_page = registers.GetRegisterByName(speedOp2.RegisterValue);

				parameters.Add(CodegenHelper.AsExpression(speedOp2_page.Page));
				parameters.Add(CodegenHelper.AsExpression(speedOp2.RegisterValue));

				parameters.Add(CodegenHelper.AsExpression(speedOp1_page.Page));
				parameters.Add(CodegenHelper.AsExpression(speedOp1.RegisterValue));
			}

			return parameters;
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var registers = provider.GetService<IRegisterService>();
			var convertedResultService = provider.GetService<IConvertedResultService>();
			// For a split voice, the converted result must be a MultipleTargetVoiceInfo, and its
			// parts are emitted in order.
			if (targetVoice.EnableSplit)
			{
				var partlist = (convertedResultService[targetVoice] as MultipleTargetVoiceInfo).SplitParts;

				NyasmCodeCollection codes = new NyasmCodeCollection();
				for (int i = 0; i < partlist.Count(); i++)
				{
					var part = partlist.ElementAt(i);
					try
					{
						if (part.Type == VoiceSplitPartType.MUTE)
						{
							// Mute length is divided by 1000 to turn microseconds into the delay
							// macro's milliseconds.
							codes.AddCode(new NyasmCommand("M_QCI_DelayByDat", FBG, CodegenHelper.AsExpression(part.MuteTimeInUs / 1000)));
						}
						else if (part.Type == VoiceSplitPartType.SPEAK)
						{
							// Each SPEAK part plays its own label, the voice label plus the part
							// index, as VoiceFileCollector names the parts.
							codes.AddCode((codegenPlayBody(prepareCodegenParameters(registers, targetVoice.Label + "_" + i))));
						}
						else if (part.Type == VoiceSplitPartType.REPEAT)
						{
							// A repeat plays the part it repeats, so it takes that part's index.
							var checking = part.Repeat.Index;
							codes.AddCode(codegenPlayBody(prepareCodegenParameters(registers, targetVoice.Label + "_" + checking)));
						}
					}
					catch (Exception e)
					{
						// The message is logged, and throw rethrows the same exception with its
						// stack trace intact.
						Console.WriteLine(e.Message);
						throw;
					}
				}
				return codes;
			}

			// Here EnableSplit is false, so the voiceName argument is ignored and the voice's own
			// Label is formatted.
			return codegenPlayBody(prepareCodegenParameters(registers, voiceName));
		}

		private INyasmCode codegenPlayBody(IEnumerable<INyasmExpression> args)
		{
			// SMode alone picks between the two macros, and both take the same arguments.
			if (SMode)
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
