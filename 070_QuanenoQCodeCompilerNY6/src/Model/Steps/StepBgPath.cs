/*
 * Turns a step that names a background path into the NY6 assembly that starts or jumps to it. The
 * command depends on which thread the step runs in (IsFg, IsBg1, IsBg2) and on which thread the
 * path service lists the name under. BG1 is checked before BG2 in every branch, so a name defined
 * for both threads is treated as a BG1 path. calcRefCount uses that same BG1-first order to add a
 * reference to the target path. collectInformation and validate add nothing of their own, and
 * ForbiddenInPaths lists the path types this step may not appear in.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepBgPath : Step
    {
        public StepBgPath()
        {
            this.Type = StepType.BG_PATH;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IPathService ps = provider.GetService<IPathService>();

            // Both lookups are done up front. If neither finds the name, no branch below adds code
            // and an empty collection is returned.
            bool isBg1 = ps.Exists(this.Name, ThreadType.BG1);
            bool isBg2 = ps.Exists(this.Name, ThreadType.BG2);

            NyasmCodeCollection operation = new NyasmCodeCollection();
            if (this.IsFg)
            {
                // From the foreground the path is played, not jumped to, in whichever background
                // thread owns it.
                if (isBg1)
                {
                    operation.AddCode(new NyasmCommand("M_QCI_BG1Play", RenderFormat.FormatBgPathLabel(Name).AsExpression()));
                }
                else if (isBg2)
                {
                    operation.AddCode(new NyasmCommand("M_QCI_BG2Play", RenderFormat.FormatBgPathLabel(Name).AsExpression()));
                }
            }
            else if (this.IsBg1)
            {
                // Within its own thread a jump to the path label is emitted.
                if (isBg1)
                {
                    operation.AddCode(new NyasmCommand("M_QCI_BG1Jump", RenderFormat.FormatBgPathLabel(Name).AsExpression()));
                }
                else if (isBg2)
                {
                    // Across threads no jump is emitted: the BG2 path is played, and M_QCI_End
                    // with FirmwareApi.BG1 follows it. The BG2 branch below mirrors this with the
                    // threads swapped.
                    operation.AddCode(new NyasmCommand("M_QCI_BG2Play", RenderFormat.FormatBgPathLabel(Name).AsExpression()));
                    operation.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1));
                }
            }
            else if (this.IsBg2)
            {
                if (isBg2)
                {
                    operation.AddCode(new NyasmCommand("M_QCI_BG2Jump", RenderFormat.FormatBgPathLabel(Name).AsExpression()));
                }
                else if (isBg1)
                {
                    operation.AddCode(new NyasmCommand("M_QCI_BG1Play", RenderFormat.FormatBgPathLabel(Name).AsExpression()));
                    operation.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2));
                }
            }

            return operation;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // do nothing
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // No op.
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            IPathService ps = provider.GetService<IPathService>();
            // Same BG1-before-BG2 order as codegen, so the counted path is the one whose label is
            // emitted. A name found in neither thread counts nothing.
            if (ps.Exists(this.Name, ThreadType.BG1))
            {
                ((QCodeBgPath1)ps.Get(this.Name, ThreadType.BG1)).AddRefCount(provider);
            }
            else if (ps.Exists(this.Name, ThreadType.BG2))
            {
                ((QCodeBgPath2)ps.Get(this.Name, ThreadType.BG2)).AddRefCount(provider);
            }
        }

        /// <summary>
        /// Builds a new array on each read, naming eight path types: both background threads' paths
        /// and macros, plus the foreground normal paths, macros and background subroutines.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { 
                PathType.BG1_MACRO,
                PathType.BG1_PATH,
                PathType.BG2_MACRO,
                PathType.BG2_PATH,
                PathType.FG_NORMAL_MACRO,
                PathType.FG_NORMAL_PATH,
                PathType.FG_SUBROUTINE_BG1,
                PathType.FG_SUBROUTINE_BG2
            };
            }
        }
    }
}
