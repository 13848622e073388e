/*
 * Handles a call to a named subroutine. collectInformation records which threads the subroutine is
 * used in, validate reports a name the subroutine service does not know, and codegen emits the
 * thread-specific call command with the subroutine's label. A subroutine called from inside
 * another subroutine takes on every usage flag the caller has when this step is processed. The
 * label suffixes _BG1 and _BG2 select the per-thread copy.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSubroutine : StepSystemFunction
    {
        public StepSubroutine()
        {
            this.Type = StepType.SUBROUTINE;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            ISubroutineService ss = provider.GetService<ISubroutineService>();

            QCodeSubroutine s = ss.Get(Name);
            if (this.IsBg1)
            {
                s.UsedInBg1 = true;
            }
            else if (this.IsBg2)
            {
                s.UsedInBg2 = true;
            }
            else if (this.FgPath is QCodeSubroutine)
            {
                QCodeSubroutine callerSub = FgPath as QCodeSubroutine;
                if (callerSub.UsedInFg) s.UsedInFg = true;
                if (callerSub.UsedInBg1) s.UsedInBg1 = true;
                if (callerSub.UsedInBg2) s.UsedInBg2 = true;
            }
            else if (this.FgPath != null)
            {
                s.UsedInFg = true;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ISubroutineService ss = provider.GetService<ISubroutineService>();

            if (!ss.Exists(this.Name))
            {
                ec.Add(this.Location, QCodeErrorId.QCE_SUBROUTINE_NOT_FOUND, new object[] { this.Name });
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            ISubroutineService ss = provider.GetService<ISubroutineService>();

            NyasmCodeCollection nc = new NyasmCodeCollection();

            QCodeSubroutine m = ss.Get(Name);
            // For a subroutine Foo, a call from BG1 produces the prefix plus Foo_BG1, and a call
            // from FG produces the prefix plus Foo with no suffix.
            if (IsBg1)
            {
                nc.AddCode(new NyasmCommand(CodegenCommand.Bg1CallMacroName, (RenderFormat.SUBROUTINE_PREFIX + Name + "_BG1").AsExpression()));
            }
            else if (IsBg2)
            {
                nc.AddCode(new NyasmCommand(CodegenCommand.Bg2CallMacroName, (RenderFormat.SUBROUTINE_PREFIX + Name + "_BG2").AsExpression()));
            }
            else
            {
                nc.AddCode(new NyasmCommand(CodegenCommand.FgCallMacroName, (RenderFormat.SUBROUTINE_PREFIX + Name).AsExpression()));
            }

            return nc;
        }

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
