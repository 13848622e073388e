/*
 * Turns a background-path step into one firmware macro call. The macro depends on where the step
 * runs (foreground, BG1 or BG2) and on whether the path service registers the name as a BG1 or a
 * BG2 path. From the foreground the path is started with a Play macro, and from the matching
 * background slot it is entered with a Jump. From the other slot it is played in its own slot, and
 * then the current slot is ended. collectInformation marks foreground path usage and calcRefCount
 * adds a reference for the name; neither affects which macro codegen picks.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepBgPath : Step
    {
        public StepBgPath()
        {
            this.Type = StepType.BG_PATH;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var path_service = provider.GetService<IPathService>();

            // Both lookups are done up front, and every branch below tests has_bg1 before has_bg2,
            // so a name registered as both is treated as a BG1 path.
            var has_bg1 = path_service.ContainsBg1Path(Name);
            var has_bg2 = path_service.ContainsBg2Path(Name);

            var repo = new NyasmCodeCollection();

            // If none of IsFg, IsBg1 or IsBg2 holds, or the name is in neither background set, no
            // branch adds code and the collection is returned empty.
            if(IsFg)
            {
                if(has_bg1)
                {
                    repo.AddCode(
                        new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(Name)))
                    );
                }else if(has_bg2)
                {
                    repo.AddCode(
                        new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(Name)))
                    );
                }
            }else if(IsBg1)
            {
                // A BG1 step targeting a BG1 path stays in its own slot, so it jumps instead of
                // playing.
                if(has_bg1)
                {
                    repo.AddCode(
                        new NyasmCommand("M_QCI_BG1Jump", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(Name)))
                    );
                }else if(has_bg2)
                {
                    // Example: a BG1 step naming a BG2 path emits M_QCI_BG2Play with the path
                    // label, then M_QCI_End with FirmwareApi.BG1. The order starts BG2 before BG1
                    // is ended.
                    repo.AddCode(
                        new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(Name))),
                        new NyasmCommand("M_QCI_End", FirmwareApi.BG1)    
                    );
                }
            }else if(IsBg2)
            {
                if(has_bg2)
                {
                    repo.AddCode(
                        new NyasmCommand("M_QCI_BG2Jump", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(Name)))
                    );
                }else if(has_bg1)
                {
                    // This mirrors the BG1 case: BG1 is started with the path label, then BG2 is
                    // ended.
                    repo.AddCode(
                        new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(RenderFormat.FormatBgPathLabel(Name))),
                        new NyasmCommand("M_QCI_End", FirmwareApi.BG2)
                    );
                }
            }

            return repo;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var pathService = provider.GetService<IPathService>();

            // Foreground path usage is recorded only outside the QW256 family. A call inside an
            // interrupt sets UsedInInterrupt; any other call sets UsedNormally.
            // Recorded on every VALRATRA body (only a body of another family was left out).
            {
                if(pathService.ContainsFgPath(this.Name) && IsFg)
                {
                    var path = pathService.GetFgPath(this.Name);
                    if(InInterrupt)
                    {
                        path.UsedInInterrupt = true;
                    }else
                    {
                        path.UsedNormally = true;
                    }
                }
            }
        }

        /// <summary>
        /// This step adds no errors of its own during validation.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // The base bookkeeping runs first, and then the path service counts one more reference
            // to the named path.
            base.calcRefCount(provider);

            provider.GetService<IPathService>().AddRefCount(this.Name, provider);
        }

        /// <summary>
        /// These six path types are the ones in which this step is not allowed.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths => new PathType[]{
            PathType.BG,
            PathType.BG1,
            PathType.BG2,
            PathType.FG,
            PathType.FG_CALLED,
            PathType.SUBROUTINE
        };

        
    }
}
