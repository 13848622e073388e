/*
 * Defines a conditional step, reachable under five QCode identifiers, that emits the
 * M_QCI_JmpSphPlayCh macro for a voice channel and jumps to the true-path label, followed by the
 * false-path code. It has the same flow as the pause-conditional step. validate runs base checks,
 * range-checks an explicit channel, and requires some PlayV config flag. codegen builds a single
 * command from FBG, the channel expression and the label, then appends codegenFalsePath output.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	[QCodeIdentifier ("AnyVoiceType", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalVoice), ]
	[QCodeIdentifier ("Voice", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalVoice), ]
	[QCodeIdentifier ("VoiceEx1", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalVoice), ]
	[QCodeIdentifier ("VoiceExN", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalVoice), ]
	[QCodeIdentifier ("JumpIfSphPlay", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalVoice), ]
	
	internal class StepConditionalVoice
		: StepConditionalBase, IChannelStep, IQCodeStep
	{
		public NumberModel Channel { get; set; }

		/// <summary>
		/// Sets no config flags, so the PlayV requirement checked in validate must be met by flags
		/// that other steps record.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			// The config service is fetched before base validation, but only read after it, so the
			// error order stays base errors first.
			var cfgSrv = provider.GetService<IProgramConfigService>();

			base.validate(ec, provider);

			// With no Channel the range rule is skipped entirely and no channel error can arise.
			if (Channel != null) {
				ParameterRules.Apply(
					ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel),
					new Operand(Channel.Value) {
						Location = Channel.Location,
					}
				).PopulateTo(ec);
			}

			// The message argument "PlayV" names the missing setting in the formatted error text.
			if (!cfgSrv.IsAnySet(CompositeConfigId.PLAYV)) {
				ec.Add(Location, QCodeErrorId.ConfigSettingRequiredMessageFormat, "PlayV");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var code = new NyasmCodeCollection();

			// Channel defaults to the constant 6 when omitted; the true-path label is resolved
			// through the provider from TruePath's text.
			code.AddCode(
				new NyasmCommand("M_QCI_JmpSphPlayCh", new NyasmExpressionCollection()
					.Add(
						FBG,
						Channel == null ? CodegenHelper.AsExpression(6) : CodegenHelper.AsExpression(Channel.Value)
					)
					.Add(
						TruePathLabel(provider, TruePath.Text)
					)
				)
			);

			codegenFalsePath(code, provider);

			return code;
		}

		/// <summary>
		/// Placing this step in any of these eight path types is reported as an error by the base
		/// class.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return new[] {
					PathType.Call,
					PathType.Switch,
					PathType.Once,
					PathType.ResetSingles,
					PathType.If,
					PathType.Else,
					PathType.ElseIf,
					PathType.End,
				};
			}
		}

	}
}
