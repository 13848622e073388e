/*
 * A short delay emitted as M_QCI_SDelayByDat with the time unchanged. It sets one SDELAY flag
 * whatever the thread. Its range is checked only for the NY6 chip family.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.CodeGen;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepSystemFunctionSDelay : StepSystemFunction
	{
		public StepSystemFunctionSDelay()
		{
		}
		int time = 0;
		public int Time
		{
			get { return time; }
			set { time = value; }
		}

		public override void collectInformation(IServiceProvider provider)
		{
			var config = provider.GetService<IProgramConfigService>();
			// The flag does not depend on which thread the step runs on, unlike the other delay
			// steps.
			config.Set(ConfigId.SDELAY);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            // Other chip families skip the range check entirely, so any time passes.
            if (provider.GetService<IOptionService>().ChipFamily == Quaneno.Core.ChipFamily.NY6)
            {
                // The error message states the bounds 10 and 4000 as 10us and 4ms, so time is in
                // microseconds.
                if (time < 10 || time > 4000)
                    ec.Add(Location, QCodeErrorId.SDelayOutOfRange, "10us", "4ms");
            }
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_SDelayByDat", CodegenHelper.AsExpression(time));
		}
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
