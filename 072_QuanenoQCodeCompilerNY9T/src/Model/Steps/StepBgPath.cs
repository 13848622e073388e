/*
 * Handles a step that starts a background path by name. calcRefCount counts one more reference to
 * that path. collectInformation marks a matching foreground path as used, except on the ny9t64
 * chip family. validate rejects the step inside an interrupt. codegen emits either a jump or a BG
 * command, depending on which thread the step runs in and which background set holds the name.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepBgPath : Step
    {
        /// <summary>
        /// Exposed through Steps; none of the methods in this class read or write it.
        /// </summary>
        private List<Step> steps = new List<Step>();

        #region constructor

        public StepBgPath()
        {
            Type = StepType.BG_PATH;
        }
        #endregion

        #region override statement

        public List<Step> Steps
        {
            get { return steps; }
        }

        /// <summary>
        /// The base bookkeeping runs first, then the path service records one more reference to the
        /// path named by Name.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            var ps = provider.GetService<IPathService>();
            ps.AddRefCount(this.Name, provider);
        }
        /// <summary>
        /// When the step already runs in a background thread, it jumps straight to the path's
        /// label. Otherwise it emits BG with the path id in the operand for its set and 0 in the
        /// other. For example, a BG1 path with Id 3 gives BG 3, 0, and a BG2 path with Id 3 gives
        /// BG 0, 3.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var service = provider.GetService<IPathService>();
            if (IsBg1 || IsBg2)
            {
                return new NyasmCommand(AsmCommand.XJMP,
                    CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(Name))
                );
            }
            else if (service.ContainsBg1Path(Name))
            {
                return new NyasmCommand("BG",
                        CodegenHelper.AsExpression(service.GetBg1Path(Name).Id),
                        CodegenHelper.AsExpression(0)
                    );
            }
            else if (service.ContainsBg2Path(Name))
            {
                return new NyasmCommand("BG",
                    CodegenHelper.AsExpression(0),
                    CodegenHelper.AsExpression(service.GetBg2Path(Name).Id)
                    );
            }
            else
            {
                // Reached when Name is in neither the BG1 nor the BG2 set of the path service.
                throw new ArgumentException("should not reach here");
            }
        }

        /// <summary>
        /// Only a name that is a foreground path, used from a foreground step, gets a usage flag.
        /// The flag is UsedInInterrupt or UsedNormally, chosen by the step's interrupt context.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();

            if(option.ChipFamily!=ChipFamily.ny9t64)
            {
                var pathService = provider.GetService<IPathService>();
                if (pathService.ContainsFgPath(Name) && IsFg)
                {
                    var fg = pathService.GetFgPath(Name);
                    if (InInterrupt)
                    {
                        fg.UsedInInterrupt = true;
                    }
                    else
                    {
                        fg.UsedNormally = true;
                    }
                }
            }
           
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The feature name "background path" is passed as the error argument.
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Feature_NotSupport_In_Interrupt, "background path");
            }
        }
        #endregion

        /// <summary>
        /// Builds a new array on each read: the display and sound path types plus three subroutine
        /// path types.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[]
                {
                    PathType.DISPLAY_PATH,
                    PathType.SOUND_PATH,
                    PathType.SUBROUTINE_MAIN_PATH,
                    PathType.SUBROUTINE_SUB_PATH,
                    PathType.SUBROUTINE_SHALLOW_PATH,
                };
            }
        }
    }
}
