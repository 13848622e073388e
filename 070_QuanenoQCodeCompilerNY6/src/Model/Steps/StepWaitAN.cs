/*
 * Emits M_QCI_WaitAN with FBG and a zero-based channel, or 8 when no channel is given. Collection
 * sets a WAITA_N flag for each group the step belongs to. For each such group it also upgrades
 * PLAYV, PLAYM and PLAYA flags already in the shared config to their S variants. Validation checks
 * the channel against the supported action channels and requires a PlayA somewhere in the program.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
	class StepWaitAN : StepSystemFunction {
		public Operand Channel { get; set; }

		public StepWaitAN() {}

		public override void collectInformation(IServiceProvider provider) {
			IProgramConfigService constants = provider.GetService<IProgramConfigService>();

			// IsBg1, IsBg2 and IsFg are tested independently, so several groups can be marked.
			// Only flags already set when this step collects are upgraded.
			if (IsBg1) {
				constants.Set(ConfigId.BG1_WAITA_N);
				if (constants.IsAnySet(ConfigId.BG1_PLAYV)) constants.Set(ConfigId.BG1_PLAYVS);
				if (constants.IsAnySet(ConfigId.BG1_PLAYM)) constants.Set(ConfigId.BG1_PLAYMS);
				if (constants.IsAnySet(ConfigId.BG1_PLAYA)) constants.Set(ConfigId.BG1_PLAYAS); 
			} 
			if (IsBg2) {
				constants.Set(ConfigId.BG2_WAITA_N);

				if (constants.IsAnySet(ConfigId.BG2_PLAYV)) constants.Set(ConfigId.BG2_PLAYVS);
				if (constants.IsAnySet(ConfigId.BG2_PLAYM)) constants.Set(ConfigId.BG2_PLAYMS);
				if (constants.IsAnySet(ConfigId.BG2_PLAYA)) constants.Set(ConfigId.BG2_PLAYAS);
			} 
			if (IsFg) {
				constants.Set(ConfigId.FG_WAITA_N);
				
				if (constants.IsAnySet(ConfigId.FG_PLAYV)) constants.Set(ConfigId.FG_PLAYVS);
				if (constants.IsAnySet(ConfigId.FG_PLAYM)) constants.Set(ConfigId.FG_PLAYMS);
				if (constants.IsAnySet(ConfigId.FG_PLAYA)) constants.Set(ConfigId.FG_PLAYAS);
			} 
			// A missing channel also records the all-channels wait flag.
			if (Channel == null) constants.Set(ConfigId.ALL_WAITA_N);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			IProgramConfigService constants = provider.GetService<IProgramConfigService>();

			if (Channel != null) {
				// The channel rule runs only when a channel is given.
				ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel).PopulateTo(ec);
			}

			// The step is rejected unless some PLAYA composite flag is set in the shared config.
			if (!constants.IsAnySet(CompositeConfigId.PLAYA)) {
				ec.Add(this.Location, QCodeErrorId.STEP_USE_WITHOUT_OTHER, "PlayA");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			// User channels count from 1, so channel 3 emits 2; no channel emits 8.
			return new NyasmCommand("M_QCI_WaitAN", FBG, Channel == null ? 8.AsExpression() : (Channel.NumberValue-1).AsExpression());
		}

		/// <summary>
		/// This uses the same eight forbidden path types as the comparator and counter steps.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get { 
				return new[] { PathType.COUNTER, PathType.KEYPADINTERRUPT, PathType.TIMER, PathType.COMPARATOR, PathType.SYNC1, PathType.SYNC2, PathType.EFFECT1, PathType.EFFECT2 };
			}
		}
	}
}
