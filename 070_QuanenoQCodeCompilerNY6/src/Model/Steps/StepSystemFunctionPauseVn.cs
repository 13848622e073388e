/*
 * Models a system-function step, under four QCode identifiers, that emits one M_QCI_PauseV command
 * for a voice channel. collectInformation runs first and records config flags: the general PAUSEV
 * flag plus either one per-channel flag or all six when no channel is given. validate range-checks
 * an explicit channel and requires that some PlayV flag was set somewhere in the program. codegen
 * outputs just the single command, with the channel number or the constant 6 as its argument.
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
	[QCodeIdentifier ("AnyPauseTypePauseVn", QCodeId.Step, QCodeId.SystemFunctionStep, QCodeId.StepSystemFunctionPauseVn), ]
	[QCodeIdentifier ("PauseVn", QCodeId.Step, QCodeId.SystemFunctionStep, QCodeId.StepSystemFunctionPauseVn), ]
	[QCodeIdentifier ("PauseVnEx1", QCodeId.Step, QCodeId.SystemFunctionStep, QCodeId.StepSystemFunctionPauseVn), ]
	[QCodeIdentifier ("PauseVnExN", QCodeId.Step, QCodeId.SystemFunctionStep, QCodeId.StepSystemFunctionPauseVn), ]
	internal class StepSystemFunctionPauseVn : StepSystemFunction , IChannelStep, IQCodeStep
	{
		public NumberModel Channel { get; set; }

		public override void collectInformation(IServiceProvider provider)
		{
			// PAUSEV is set in every case, before any channel-specific flag.
			var cfgSrv = provider.GetService<IProgramConfigService>();
			cfgSrv.Set(ConfigId.PAUSEV);
			// With no channel, all six flags from CH0 to CH5 are set.
			if (Channel == null) {
				cfgSrv.Set(ConfigId.PAUSEV_CH0);
				cfgSrv.Set(ConfigId.PAUSEV_CH1);
				cfgSrv.Set(ConfigId.PAUSEV_CH2);
				cfgSrv.Set(ConfigId.PAUSEV_CH3);
				cfgSrv.Set(ConfigId.PAUSEV_CH4);
				cfgSrv.Set(ConfigId.PAUSEV_CH5);
			} else {
				// Each matching case sets its one flag and returns. A value outside 0 to 5 matches
				// no case, so for example channel 7 leaves only PAUSEV set; validate's channel
				// rule is what reports such a value.
				switch (Channel.Value) {
					case 0:
						cfgSrv.Set(ConfigId.PAUSEV_CH0);
						return;
					case 1:
						cfgSrv.Set(ConfigId.PAUSEV_CH1);
						return;
					case 2:
						cfgSrv.Set(ConfigId.PAUSEV_CH2);
						return;
					case 3:
						cfgSrv.Set(ConfigId.PAUSEV_CH3);
						return;
					case 4:
						cfgSrv.Set(ConfigId.PAUSEV_CH4);
						return;
					case 5:
						cfgSrv.Set(ConfigId.PAUSEV_CH5);
						return;
				}
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var cfgSrv = provider.GetService<IProgramConfigService>();
			var optSrv = provider.GetService<IOptionService>();

			// An explicit channel is checked against the supported voice channels, and any error
			// points at the channel's own location.
			if (Channel != null) {
				ParameterRules.Apply(
					ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel),
					new Operand(Channel.Value) {
						Location = Channel.Location,
					}
				).PopulateTo(ec);
			}

			// This step sets PAUSEV flags but not PlayV ones, so a PlayV-setting step must also
			// exist in the program or this error is raised.
			if (!cfgSrv.IsAnySet(CompositeConfigId.PLAYV)) {
				ec.Add(Location, QCodeErrorId.ConfigSettingRequiredMessageFormat, "PlayV");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			// Unlike the conditional steps, this emits a bare command with no label and no false
			// path.
			return new NyasmCommand("M_QCI_PauseV", Channel != null ?
				CodegenHelper.AsExpression(Channel.Value) :
				CodegenHelper.AsExpression(6)
			);
		}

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
