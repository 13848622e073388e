/*
 * Turns a background-path step into NY45 assembly. When the step itself is background, it emits a
 * jump to the named path's label; otherwise it emits a BG command carrying the bg1 or bg2 path id.
 * Before code generation, collectInformation flags how an fg path of the same name is used, and
 * calcRefCount adds a reference to that name through the path service.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal class StepBgPath : Step, IUsageRestrictedStep
    {
        #region Constructors

        public StepBgPath()
        {
            Type = StepType.TYPE_BG_PATH;
        }

        #endregion

        public override INyasmCode codegen(IServiceProvider provider)
        {
			var pathSrv = provider.GetService<IPathService>();
			if(IsBg)
			{
				return new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name)));
			}
			// Bg1 is checked before bg2, so a name present in both emits the bg1 form; the unused
			// operand is 0, e.g. bg1 id 5 gives BG 5, 0.
			if(pathSrv.ContainsBg1Path(Name))
			{
				return new NyasmCommand("BG", CodegenHelper.AsExpression(pathSrv.GetBg1Path(Name).Id), CodegenHelper.AsExpression(0));
			}
			if(pathSrv.ContainsBg2Path(Name))
			{
				return new NyasmCommand("BG", CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(pathSrv.GetBg2Path(Name).Id));
			}
			// Reached when the step is not background and the name is in neither bg table.
			throw new ArgumentException("should not reach here");
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var optionSrv = provider.GetService<IOptionService>();
            var pathSrv = provider.GetService<IPathService>();

            // Skipped for the MHeroX family and for background steps.
            if(optionSrv.ChipFamily != ChipFamily.MHeroX && pathSrv.ContainsFgPath(Name) && !IsBg)
            {
                // the step refers to a fg path; mark whether it is used from an interrupt handler
                var path = pathSrv.GetFgPath(Name);
                if("interrupt".Equals(FgPath.Name.ToLower().Trim()))
                {
                    path.UsedInInterrupt = true;
                }
                else
                {
                    path.UsedNormally = true;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            provider.GetService<IPathService>().AddRefCount(Name, provider);
        }

        /// <summary>
        /// Lists the two path types this step is restricted from.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths => new [] { PathType.Always, PathType.Bg1SoundBgm };
    }
}
