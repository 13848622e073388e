/*
 * Models the wait-for-voice step with an optional channel. collectInformation sets the WAITV_N
 * flag for one layer, or, when the step sits in a subroutine, for every layer that uses that
 * subroutine. validate checks the channel against the hardware body and the supported voice
 * channels, and requires a PlayV command. codegen passes the channel to M_QCI_WaitVN, or 8 when no
 * channel is given, the same value the channel-less step uses.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepSystemFunctionWaitVNData : StepSystemFunction, IChannelStep
	{
		public StepSystemFunctionWaitVNData()
		{
		}

		public NumberModel Channel
		{
			get;
			set;
		}

		public override void collectInformation(System.IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>();
			// Because of the early returns, a step marked for both background layers sets only the
			// BG1 flag.
			if(IsBg1)
			{
				config.Set(ConfigId.BG1_WAITV_N);
				return;
			}
			if(IsBg2)
			{
				config.Set(ConfigId.BG2_WAITV_N);
				return;
			}
			// A subroutine's layers come from its usage flags, so one called from both backgrounds
			// sets both flags, and one with no usage flags sets nothing.
			if(FgPath is QCodeSubroutine)
			{
				QCodeSubroutine subr = FgPath as QCodeSubroutine;
				if(subr.UsedInBg1) config.Set(ConfigId.BG1_WAITV_N);
				if(subr.UsedInBg2) config.Set(ConfigId.BG2_WAITV_N);
				if(subr.UsedInFg) { config.Set(ConfigId.FG_WAITV_N); return;}
				return;
			}
			config.Set(ConfigId.FG_WAITV_N);
		}

		public override void validate(IErrorCollect ec, System.IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>();
			IOptionService option = provider.GetService<IOptionService>();
			// On bodies without this hardware function, the channel argument is reported as
			// unsupported.
			if(Channel != null && !option.Body.Supports(Quaneno.Core.HardwareFunction.PC98_EACH_CH_FADEOUT_PROCESS))
				ec.Add(this.GetChannelArgLocation(), QCodeErrorId.UNSUPPORTED_ARG, new object[0]);
			// This runs whatever the hardware check above found, so one channel argument can
			// produce both an unsupported-argument error and a range error.
			if(Channel != null)
			{
				Quaneno.QCode.Compiler.Validators.ParameterRules.Apply(Quaneno.QCode.Compiler.Validators.ParameterRules.IsChannel(Info.SupportedVoiceChannels, Info.VoiceChannelsText_NumberOrChannel),
					new Operand[] { new Operand(Channel.Value) { Location=Channel.Location } })
					.PopulateTo(ec);
			}
			if(!config.IsAnySet(CompositeConfigId.PLAYV))
				ec.Add(Location, QCodeErrorId.NO_PREREQUISITE_COMMAND, "PlayV");
		}

		public override INyasmCode codegen(System.IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_WaitVN", FBG, new NyasmNumberExpression(Channel == null ? 8 : Channel.Value, 16, 4));
		}

		protected override IEnumerable<PathType> ForbiddenInPaths
		{
			get	{
                return new PathType[] { 
                    PathType.FGSUBr ,
                    PathType.FGSUBz ,
                    PathType.MJPS   ,
                    PathType.FGSUBs ,
                    PathType.FGSUBi ,
                    PathType.INTRPT
                };
			}
		}
	}
}
