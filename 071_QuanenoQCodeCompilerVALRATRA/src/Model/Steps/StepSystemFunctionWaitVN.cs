/*
 * Models the wait-for-voice step that takes no channel. collectInformation sets the general
 * WAITV_N flag and the WAITV_N flag of each layer the step runs in. For each such layer it also
 * adds the S variant of whichever PLAYV, PLAYM and PLAYA flags are already set. validate requires
 * a PlayV command somewhere in the program, and codegen emits M_QCI_WaitVN with FBG and the
 * constant 8.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	class StepSystemFunctionWaitVN : StepSystemFunction
	{
		public StepSystemFunctionWaitVN()
		{
		}

		public override void collectInformation(System.IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>();
			config.Set(ConfigId.ALL_WAITV_N);
			if(IsBg1)
			{
				config.Set(ConfigId.BG1_WAITV_N);
				// IsAnySet reads the flags as they stand when this step collects, so a play flag
				// set later gets no S variant from here.
				if(config.IsAnySet(ConfigId.BG1_PLAYV)) config.Set(ConfigId.BG1_PLAYVS);
				if(config.IsAnySet(ConfigId.BG1_PLAYM)) config.Set(ConfigId.BG1_PLAYMS);
				if(config.IsAnySet(ConfigId.BG1_PLAYA)) config.Set(ConfigId.BG1_PLAYAS);
			}
			if(IsBg2)
			{
				config.Set(ConfigId.BG2_WAITV_N);
				if(config.IsAnySet(ConfigId.BG2_PLAYV)) config.Set(ConfigId.BG2_PLAYVS);
				if(config.IsAnySet(ConfigId.BG2_PLAYM)) config.Set(ConfigId.BG2_PLAYMS);
				if(config.IsAnySet(ConfigId.BG2_PLAYA)) config.Set(ConfigId.BG2_PLAYAS);
			}
			if(IsFg)
			{
				config.Set(ConfigId.FG_WAITV_N);
				if(config.IsAnySet(ConfigId.FG_PLAYV)) config.Set(ConfigId.FG_PLAYVS);
				if(config.IsAnySet(ConfigId.FG_PLAYM)) config.Set(ConfigId.FG_PLAYMS);
				if(config.IsAnySet(ConfigId.FG_PLAYA)) config.Set(ConfigId.FG_PLAYAS);
			}
		}

		public override void validate(IErrorCollect ec, System.IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>();
			if(!config.IsAnySet(CompositeConfigId.PLAYV))
				ec.Add(Location, QCodeErrorId.NO_PREREQUISITE_COMMAND, "PlayV");
		}

		public override INyasmCode codegen(System.IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_WaitVN", FBG, 8.AsExpression());
		}

		/// <summary>
		/// A new array is built on each read; StepSystemFunctionWaitVNData lists the same six path
		/// types.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths
		{
			get
			{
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
