/*
 * Shared base for delay steps. collectInformation turns on the delay flag and the matching StopD
 * flag for each thread the step runs on. validate adds no errors, so subclasses calling
 * base.validate only get their own checks. The step is forbidden in event-handler paths.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	abstract class StepSystemFunctionDelayBase : StepSystemFunction
	{
		public StepSystemFunctionDelayBase()
		{
		}
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            if (IsBg1)
            {
                config.Set(ConfigId.BG1_DELAY);
                config.Set(ConfigId.STOPD_BG1);
            }
            if (IsBg2)
            {
                config.Set(ConfigId.BG2_DELAY);
                config.Set(ConfigId.STOPD_BG2);
            }
            if (IsFg)
            {
                config.Set(ConfigId.FG_DELAY);
                config.Set(ConfigId.STOPD_FG);
            }
        }
		/// <summary>
		/// Left empty on purpose; range and operand checks live in the subclasses.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
		public override void calcRefCount(IServiceProvider provider)
		{
			base.calcRefCount(provider);
		}
		/// <summary>
		/// The same eight event path types are forbidden for every delay subclass.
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
