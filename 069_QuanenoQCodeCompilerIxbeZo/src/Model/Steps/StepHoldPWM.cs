/*
 * Emits the M_QCI_HoldPWM command for one channel, or with FirmwareApi.AllPio when no channel is
 * given. Collection marks the HOLDPWM program configuration. Validation checks the channel against
 * the supported PlayPWM channels and requires a PlayPWM configuration.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepHoldPWM : Step
	{
		public Operand Channel
		{
			get;
			set;
		}

		public bool AllPio
		{
			get;
			set;
		}

		public override void collectInformation(IServiceProvider provider) {
			var pcs = provider.GetService<IProgramConfigService>();
			pcs.Set(ConfigId.HOLDPWM);
		}

		public override void validate(IServiceProvider provider) {
			var errors = provider.GetService<IErrorCollect>();
			var pcs = provider.GetService<IProgramConfigService>();
			if (this.Channel != null) {
				ParameterRules.Apply(
					ParameterRules.IsChannel(Info.SupportedPlayPwmChannels, Info.PlayPwmChannelsText),
					this.Channel
				).PopulateTo(errors);
			}
			// Reports NotConfigured unless at least one PWMPLAY configuration is set.
			if (!pcs.IsAnySet(CompositeConfigId.PWMPLAY))
				errors.Add(Location, QCodeErrorId.NotConfigured, "PlayPWM");
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var expList = new List<INyasmExpression>();
			// The channel is passed one lower, so channel 1 becomes 0 and channel 3 becomes 2.
			if (this.Channel != null)
				expList.Add(CodegenHelper.AsExpression(this.Channel.NumberValue - 1));
			else
				expList.Add(FirmwareApi.AllPio);

			return new NyasmCommand("M_QCI_HoldPWM", expList);
		}

		/// <summary>
		/// Path types in which this step may not appear.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths
		{
			get
			{
				return new PathType[]
				{
					PathType.SyscallCase,
					PathType.SyscallDefault,
					PathType.SyscallWait,
					PathType.SyscallLetLoop,
					PathType.SubroutineCase  ,
					PathType.SubroutineDefault ,
					PathType.SubroutineLoop,
					PathType.SubroutineMainLoop ,
					PathType.SubroutineSub  ,
				};
			}
		}
	}
}
