/*
 * Defines a conditional step, reachable under four QCode identifiers, that emits the
 * M_QCI_JmpSphPauseCh macro with the true-path label as its jump target and then appends the
 * false-path code. validate checks the optional voice channel against the supported channel list
 * and reports an error unless some PlayV config flag is set in the program config service. codegen
 * builds one command whose arguments are FBG, the channel expression and the true-path label, and
 * then lets codegenFalsePath add the code that follows when the jump is not taken.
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
	[QCodeIdentifier("AnyPauseType", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalPauseV), ]
	[QCodeIdentifier("AnyPauseTypeEx1", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalPauseV), ]
	[QCodeIdentifier("AnyPauseTypeExN", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalPauseV), ]
	[QCodeIdentifier("JumpIfPauseKey", QCodeId.Step, QCodeId.ConditionalStep, QCodeId.StepConditionalPauseV), ]

	internal class StepConditionalPauseV
		: StepConditionalBase, IChannelStep, IQCodeStep
	{
		public NumberModel Channel { get; set; }

		/// <summary>
		/// Records no config flags, so the PlayV check in validate relies entirely on flags set by
		/// other steps in the same program.
		/// </summary>
		public override void collectInformation (IServiceProvider provider)
		{
			
		}

		public override void validate (IErrorCollect ec, IServiceProvider provider)
		{
			// Base validation runs first, so its errors come before the channel and PlayV errors
			// in the collector.
			base.validate (ec, provider);

			var cfgSrv = provider.GetService<IProgramConfigService> ();

			// A missing Channel is allowed and skips the range check; codegen then substitutes a
			// fixed channel argument.
			if (Channel != null) {
				ParameterRules.Apply (
					ParameterRules.IsChannel (Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel),
					new Operand (Channel.Value) {
						Location = Channel.Location,
					}
				).PopulateTo (ec);
			}

			// The error is attached to the step's own location, not to the channel's.
			if (!cfgSrv.IsAnySet (CompositeConfigId.PLAYV)) {
				ec.Add (Location, QCodeErrorId.ConfigSettingRequiredMessageFormat, "PlayV");
			}
		}

		public override INyasmCode codegen (IServiceProvider provider)
		{
			var code = new NyasmCodeCollection ();

			// The channel argument is the constant 6 when no Channel was given; otherwise the
			// parsed channel number is passed as is.
			code.AddCode (
				new NyasmCommand (
					"M_QCI_JmpSphPauseCh",
					new NyasmExpressionCollection ()
						.Add (
							FBG,
							Channel == null ? CodegenHelper.AsExpression (6) : CodegenHelper.AsExpression (Channel.Value)
						)
						.Add(
							TruePathLabel(provider, TruePath.Text)
						)
				)
			);

			codegenFalsePath (code, provider);

			return code;
		}

		/// <summary>
		/// This step is rejected when it appears inside any of these eight path types.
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
