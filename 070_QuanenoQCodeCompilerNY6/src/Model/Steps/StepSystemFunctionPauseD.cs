/*
 * Pauses a thread given by an optional Thread operand. collectInformation enables the pause flag
 * for that thread, or for all three threads when none is given. codegen passes the thread number,
 * or 3 when none is given.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepSystemFunctionPauseD : StepSystemFunction
	{
		public StepSystemFunctionPauseD()
		{
		}

		public Operand Thread { get; set; }

		/// <summary>
		/// 0, 1 and 2 map to FG, BG1 and BG2; any other number sets no flag and is left to
		/// validate's IsThread rule.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var ps = provider.GetService<IProgramConfigService>();
			if (Thread == null)
			{
				ps.Set(ConfigId.PAUSED_FG);
				ps.Set(ConfigId.PAUSED_BG1);
				ps.Set(ConfigId.PAUSED_BG2);
			}
			else
				switch (Thread.NumberValue)
				{
					case 0:
						ps.Set(ConfigId.PAUSED_FG);
						break;
					case 1:
						ps.Set(ConfigId.PAUSED_BG1);
						break;
					case 2:
						ps.Set(ConfigId.PAUSED_BG2);
						break;
				}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			if (Thread != null)
				ParameterRules.Apply(
					ParameterRules.IsThread(),
					Thread).PopulateTo(ec);
		}
		/// <summary>
		/// 3 is emitted for the case where collectInformation enabled all three pause flags.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_PauseD", Thread == null ? CodegenHelper.AsExpression(3) : Thread.NumberValue.AsExpression());
		}

		/// <summary>
		/// Forbidden in the same event paths as the delay steps.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths
		{
			get
			{
				return new PathType[] {
					PathType.OnExpr,
					PathType.OnVar,
					PathType.OnKey,
					PathType.OnResume,
					PathType.OnNoKey,
					PathType.OnClick,
					PathType.OnReturnFrom,
					PathType.OnCall,
				};
			}
		}
	}
}
