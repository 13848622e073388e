/*
 * Resumes a thread given by an optional Thread operand, mirroring the pause step with the RESUMED
 * flags and M_QCI_ResumeD. Without an operand, all three resume flags are enabled and 3 is
 * emitted.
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
	class StepSystemFunctionResumeD : StepSystemFunction
	{
		public StepSystemFunctionResumeD()
		{
		}

		public Operand Thread { get; set; }

		/// <summary>
		/// A null Thread sets every resume flag; 0, 1 and 2 set only FG, BG1 or BG2, and other
		/// numbers set none.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var ps = provider.GetService<IProgramConfigService>();
            if (Thread == null)
            {
                ps.Set(ConfigId.RESUMED_FG);
                ps.Set(ConfigId.RESUMED_BG1);
                ps.Set(ConfigId.RESUMED_BG2);
            }
            else
                switch (Thread.NumberValue)
                {
                    case 0:
                        ps.Set(ConfigId.RESUMED_FG);
                        break;
                    case 1:
                        ps.Set(ConfigId.RESUMED_BG1);
                        break;
                    case 2:
                        ps.Set(ConfigId.RESUMED_BG2);
                        break;
                }
		}

		/// <summary>
		/// Only the thread number's validity is checked; a missing operand is allowed.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			if (Thread != null)
				ParameterRules.Apply(
					ParameterRules.IsThread(),
					Thread).PopulateTo(ec);
		}
		/// <summary>
		/// Thread.NumberValue is emitted directly, so an out-of-range value only shows up in
		/// validate's errors.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_ResumeD", Thread == null ? CodegenHelper.AsExpression(3) : Thread.NumberValue.AsExpression());
		}
		/// <summary>
		/// Kept identical to the pause step's list, so a pause and its resume are allowed in the
		/// same paths.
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
