/*
 * Represents a call to a named subroutine. collectInformation records in the subroutine service
 * which contexts (foreground, BG1, BG2) reach the subroutine. validate reports names the service
 * does not contain, and codegen emits the call macro for the current context. Background calls
 * target separate labels that end in _BG1 or _BG2.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepSubroutine : StepSystemFunction
    {
        public StepSubroutine()
        {
            this.Type = StepType.SUBROUTINE;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var sub_service = provider.GetService<ISubroutineService>();
            var sub = sub_service.GetSubroutine(Name);
            
            if(IsBg1)
            {
                sub.UsedInBg1 = true;
            }else if(IsBg2)
            {
                sub.UsedInBg2 = true;
            }else
            {
                // When the call sits inside another subroutine, the caller's usage flags are
                // copied onto the callee. For example, a caller used only from BG2 marks its
                // callee UsedInBg2, and the callee is not marked as used in the foreground.
                if(FgPath is QCodeSubroutine)
                {
                    var fs = FgPath as QCodeSubroutine;
                    if(fs.UsedInFg)
                    {
                        sub.UsedInFg = true;
                    }
                    if(fs.UsedInBg1)
                    {
                        sub.UsedInBg1 = true;
                    }
                    if(fs.UsedInBg2)
                    {
                        sub.UsedInBg2 = true;
                    }
                }else if(FgPath != null)
                {
                    sub.UsedInFg = true;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var sub_service = provider.GetService<ISubroutineService>();

            if(  !sub_service.Contains(this.Name) )
                ec.Add(Location,QCodeErrorId.ERR_SUBROUTINE_NOT_DEF,this.Name);

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var subroutine_service = provider.GetService<ISubroutineService>();

            var subroutine = subroutine_service.GetSubroutine(Name);

            var repo = new NyasmCodeCollection();
            // Example: a subroutine named X called from BG1 targets SUBROUTINE_PREFIX + "X_BG1",
            // while a foreground call targets SUBROUTINE_PREFIX + "X".
            if(IsBg1)
            {
                repo.AddCode(new NyasmCommand(CodegenCommand.Bg1CallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX + subroutine.Name + "_BG1")));
            }else if(IsBg2)
            {
                repo.AddCode(new NyasmCommand(CodegenCommand.Bg2CallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX + subroutine.Name + "_BG2")));
            }else{
                repo.AddCode(new NyasmCommand(CodegenCommand.FgCallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX + subroutine.Name)));
            }
            
            return repo;
        }

        /// <summary>
        /// The step may not appear in any of these six path types.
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
