/*
 * Shared base for delay steps. collectInformation sets BG1_DELAY, BG2_DELAY or FG_DELAY for each
 * thread check that is true, and validate adds no checks. calcRefCount defers to
 * StepSystemFunction, and ForbiddenInPaths lists the background loop and sleep path types.
 * SupportsNY4plus is virtual here, so subclasses that implement INY4plusStep again can inherit or
 * override it.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal abstract class StepSystemFunctionDelayBase:StepSystemFunction,INY4plusStep
	{
		public StepSystemFunctionDelayBase() 
		{
        }

        /// <summary>
        /// 解決編譯器問題。靜態變數出現Support類型錯誤。
        /// </summary>
        public virtual bool SupportsNY4plus
        {
            get { return true;}
        }

        /// <summary>
        /// Subclasses call this first, so the thread delay flag is set before their own delay data
        /// is recorded.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            if (IsBg1)
                configService.Set(ConfigId.BG1_DELAY);
            if (IsBg2)
                configService.Set(ConfigId.BG2_DELAY);
            if (IsFg)
                configService.Set(ConfigId.FG_DELAY);
        }

        /// <summary>
        /// Adds no rules, so subclasses call it and then apply their own checks.
        /// </summary>
        public override void validate(IServiceProvider provider)
        {
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
        }
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get 
            { 
                return new PathType[]
                {
                    PathType.BG1_LOOP,
                    PathType.BG1_NO_LOOP,
                    PathType.BG2_LOOP,
                    PathType.BG2_NO_LOOP,
                    PathType.BG3_SLEEP,
                    PathType.BG4_SLEEP,
                    PathType.BG5_SLEEP,
                    PathType.BG6_SLEEP,
                    PathType.FG_SLEEP,
                };

            }
        }
	}
}
