/*
 * Compiles a step that plays a voice picked at run time from a label held in up to four register
 * operands, with a fixed playback speed and an optional auto-increment flag. collectInformation
 * resolves the operands, sets the R2 play flags for each path the step can run in, and sets a
 * per-channel mixed flag if any voice file was converted with 档位6. validate checks the operands
 * and rejects an empty voice list or any split voice. codegen always emits four page/register
 * pairs for the label, padding unused slots, then the auto-increment flag, the speed and a
 * trailing unused pair.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepSystemFunctionPlayVR2 : StepSystemFunctionPlayVBase
	{
		private Operand op1;
		private Operand op2;
		private Operand op3;
		private Operand op4;
		/// <summary>
		/// Emitted as 1 when set and 0 otherwise.
		/// </summary>
		private bool autoInc;
		/// <summary>
		/// Zero selects the default speed arguments 7, 0. Any other value is truncated to int and
		/// passed through Utility.convertNY6Ph, so 1.9 becomes 1.
		/// </summary>
		private float speed;

		public StepSystemFunctionPlayVR2(bool sMode) : base(sMode) { }

		public Operand Op1
		{
			get { return op1; }
			set { op1 = value; }
		}

		public Operand Op2
		{
			get { return op2; }
			set { op2 = value; }
		}

		public Operand Op3
		{
			get { return op3; }
			set { op3 = value; }
		}

		public Operand Op4
		{
			get { return op4; }
			set { op4 = value; }
		}

		public bool AutoIncrement
		{
			get { return autoInc; }
			set { autoInc = value; }
		}

		public float PlaySpeed
		{
			get { return speed; }
			set { speed = value; }
		}

		public override void collectInformation(IServiceProvider provider)
		{
			var operandService = provider.GetService<IOperandService>();
			var programConfigService = provider.GetService<IProgramConfigService>();
			var voiceFileService = provider.GetService<IVoiceFileService>();
			var results = provider.GetService<IConvertedResultService>();
			base.collectInformation(provider);

			if (op1 != null) operandService.FindOperand(op1);
			if (op2 != null) operandService.FindOperand(op2);
			if (op3 != null) operandService.FindOperand(op3);
			if (op4 != null) operandService.FindOperand(op4);

			// Path order matches the R1 step: BG1, BG2, subroutine (possibly several paths), then
			// foreground.
			if (IsBg1)
			{
				programConfigService.Set(ConfigId.BG1_PLAYV_R2);
				if (SMode) programConfigService.Set(ConfigId.BG1_PLAYVS_R2);
			}
			else if (IsBg2)
			{
				programConfigService.Set(ConfigId.BG2_PLAYV_R2);
				if (SMode) programConfigService.Set(ConfigId.BG2_PLAYVS_R2);
			}
			else if (FgPath is QCodeSubroutine)
			{
				var subr = FgPath as QCodeSubroutine;
				if (subr.UsedInBg1)
				{
					programConfigService.Set(ConfigId.BG1_PLAYV_R2);
					if (SMode) programConfigService.Set(ConfigId.BG1_PLAYVS_R2);
				}
				if (subr.UsedInBg2)
				{
					programConfigService.Set(ConfigId.BG2_PLAYV_R2);
					if (SMode) programConfigService.Set(ConfigId.BG2_PLAYVS_R2);
				}
				if (subr.UsedInFg)
				{
					programConfigService.Set(ConfigId.FG_PLAYV_R2);
					if (SMode) programConfigService.Set(ConfigId.FG_PLAYVS_R2);
				}
			}
			else
			{
				programConfigService.Set(ConfigId.FG_PLAYV_R2);
				if (SMode) programConfigService.Set(ConfigId.FG_PLAYVS_R2);
			}

			// Every known voice file is checked, not one target, because the played label comes
			// from registers at run time.
			if (voiceFileService.Items.Any(o => {
				var convertInfo = results[o];
				if (convertInfo != null)
				{
					if (convertInfo.ConvertedFactor == Quaneno.Core.VoiceEncodingFactor.档位6) return true;
				}
				return false;
			})
			&& Channel != null)
			{
				// Channels outside 0 to 5 set no mixed flag.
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
			var voiceFileService = provider.GetService<IVoiceFileService>();
			base.validate(ec, provider);

			if (op1 != null) operandService.ValidateOperand(op1);
			if (op2 != null) operandService.ValidateOperand(op2);
			if (op3 != null) operandService.ValidateOperand(op3);
			if (op4 != null) operandService.ValidateOperand(op4);

			// Operands must pass the V4/V8 type rule capped at 16 bits by BitsMax. They are passed
			// highest first, and nulls are skipped.
			ParameterRules.Apply(
				ParameterRules.BitsMax(
					ParameterRules.OfType(SymbolType.V4, SymbolType.V8),
					16
				),
				new[] { op4, op3, op2, op1 }.Where(o => o != null)
			).PopulateTo(ec);

			// The step needs at least one voice file, since nothing else supplies labels.
			if (!voiceFileService.Any())
			{
				ec.Add(Location, QCodeErrorId.発声リストファイルが見つかりません_no_音声ファイル情報_404);
			}
			// Split voices are rejected because this codegen emits a single play command with no
			// per-part delays. The macro name is passed to the error.
			if (voiceFileService.Items.Any(o => o.EnableSplit))
			{
				ec.Add(Location, QCodeErrorId.音声ファイル情報_no_音声サイズ情報が正しくありません_発声リストファイル中に分割情報を含みます__403, SMode ? "PlayVS" : "PlayV");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var registers = provider.GetService<IRegisterService>();

			var args = new List<INyasmExpression>();

			// 1. ディスクリスト番号
			args.Add(FBG);
			args.Add(CodegenHelper.AsExpression(Channel.NumberValue));
			args.Add(CodegenHelper.AsExpression(255));				// 音声ポインタ

			// 2-5.	発声ラベル指定
			if (op1 != null && op2 != null && op3 != null && op4 != null)
			{
				var op1_page = registers.GetRegisterByName(op1.RegisterValue);
				var op2_page = registers.GetRegisterByName(op2.RegisterValue);
				var op3_page = registers.GetRegisterByName(op3.RegisterValue);
				var op4_page = registers.GetRegisterByName(op4.RegisterValue);

				args.AddRange(new[] {
					CodegenHelper.AsExpression(op4_page.Page), CodegenHelper.AsExpression(op4.RegisterValue),
					CodegenHelper.AsExpression(op3_page.Page), CodegenHelper.AsExpression(op3.RegisterValue),
					CodegenHelper.AsExpression(op2_page.Page), CodegenHelper.AsExpression(op2.RegisterValue),
					CodegenHelper.AsExpression(op1_page.Page), CodegenHelper.AsExpression(op1.RegisterValue)
				});
			}
			else if (op1 != null && op2 != null && op3 != null)
			{
				var op1_page = registers.GetRegisterByName(op1.RegisterValue);
				var op2_page = registers.GetRegisterByName(op2.RegisterValue);
				var op3_page = registers.GetRegisterByName(op3.RegisterValue);

				args.AddRange(new[] {
					CodegenHelper.AsExpression(op3_page.Page), CodegenHelper.AsExpression(op3.RegisterValue),
					CodegenHelper.AsExpression(op2_page.Page), CodegenHelper.AsExpression(op2.RegisterValue),
					CodegenHelper.AsExpression(op1_page.Page), CodegenHelper.AsExpression(op1.RegisterValue),
					FirmwareApi.RamPageNoUsed,
					FirmwareApi.RamNoUsed
				});
			}
			else if (op1 != null && op2 != null)
			{
				// With two operands, op1's type decides the layout. For V4, each operand is one
				// register, padded with two unused pairs. For V8, each operand splits into L and H
				// registers, which fills all four pairs.
				if (op1.Type == SymbolType.V4)
				{
					var op1_page = registers.GetRegisterByName(op1.RegisterValue);
					var op2_page = registers.GetRegisterByName(op2.RegisterValue);

					args.AddRange(new[] {
						CodegenHelper.AsExpression(op2_page.Page), CodegenHelper.AsExpression(op2.RegisterValue),
						CodegenHelper.AsExpression(op1_page.Page), CodegenHelper.AsExpression(op1.RegisterValue),
						FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
						FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed
					});
				}
				else if (op1.Type == SymbolType.V8)
				{
					var op1_page = registers.GetRegisterByName(op1.RegisterValue + "h");
					var op1_l_page = registers.GetRegisterByName(op1.RegisterValue + "l");
					var op2_page = registers.GetRegisterByName(op2.RegisterValue + "h");
					var op2_l_page = registers.GetRegisterByName(op2.RegisterValue + "l");

					args.AddRange(new[] {
						CodegenHelper.AsExpression(op2_l_page.Page), CodegenHelper.AsExpression(op2.RegisterValue + "L"),
						CodegenHelper.AsExpression(op2_page.Page), CodegenHelper.AsExpression(op2.RegisterValue + "H"),
						CodegenHelper.AsExpression(op1_l_page.Page), CodegenHelper.AsExpression(op1.RegisterValue + "L"),
						CodegenHelper.AsExpression(op1_page.Page), CodegenHelper.AsExpression(op1.RegisterValue + "H")
					});
				}
			}
			else if (op1.Type == SymbolType.V4)
			{
				var op1_page = registers.GetRegisterByName(op1.RegisterValue);
				args.AddRange(new[] {
					CodegenHelper.AsExpression(op1_page.Page), CodegenHelper.AsExpression(op1.RegisterValue),
					FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
					FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
					FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
				});
			}
			else if (op1.Type == SymbolType.V8)
			{
				var op1_page = registers.GetRegisterByName(op1.RegisterValue + "h");
				var op1_l_page = registers.GetRegisterByName(op1.RegisterValue + "l");
				args.AddRange(new[] {
					CodegenHelper.AsExpression(op1_l_page.Page), CodegenHelper.AsExpression(op1.RegisterValue + "L"),
					CodegenHelper.AsExpression(op1_page.Page), CodegenHelper.AsExpression(op1.RegisterValue + "H"),
					FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed,
					FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed
				});
			}


			if (autoInc)
			{
				args.Add(CodegenHelper.AsExpression(1));
			}
			else
			{
				args.Add(CodegenHelper.AsExpression(0));
			}

			if (speed != 0)
			{
				// The converted speed goes into the low slot, with an unused page in front.
				var speedPh = Utility.convertNY6Ph((int)speed);
				args.Add(FirmwareApi.RamPageNoUsed);
				args.Add(CodegenHelper.AsExpression(speedPh));
			}
			else
			{
				args.Add(CodegenHelper.AsExpression(7));
				args.Add(CodegenHelper.AsExpression(0));
			}

			// The last parameter pair is always "not used".
			args.Add(FirmwareApi.RamPageNoUsed);
			args.Add(FirmwareApi.RamNoUsed);

			// SMode alone picks the macro, and both receive the same argument list.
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
