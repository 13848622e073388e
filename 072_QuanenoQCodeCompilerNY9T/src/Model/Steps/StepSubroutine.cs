/*
 * Models a call to a named subroutine from foreground or background code. collectInformation marks
 * on the shared subroutine record which threads call it. validate reports calls made in interrupt
 * context and calls to names the subroutine service does not contain. codegen emits a
 * thread-specific call macro whose operand is the thread-specific subroutine label. The step also
 * supplies the path types it lists as forbidden.
 */
using System;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
    class StepSubroutine : StepSystemFunction{

        public StepSubroutine() {
            this.Type = StepType.SUBROUTINE;
        }

        public override void collectInformation(IServiceProvider provider) {
            ISubroutineService subroutineService = provider.GetService<ISubroutineService>();
            QCodeSubroutine subroutine = subroutineService.GetSubroutine(this.Name);
            // The three flags are set independently, so a step flagged for several threads marks
            // each of them, and flags already set are never cleared here.
            if(this.IsFg){
                subroutine.UsedInFg = true;
            }
            if(this.IsBg1){
                subroutine.UsedInBg1 = true;
            }
            if(this.IsBg2){
                subroutine.UsedInBg2 = true;
            }
        }

        public override void validate(IErrorCollect ec,IServiceProvider provider) {
            ISubroutineService subroutineService = provider.GetService<ISubroutineService>();
            IOptionService optionService = provider.GetService<IOptionService>();
            // This error does not end validation, so an interrupt call to an undeclared name
            // yields two errors.
            if(this.InInterrupt){
                ec.Add(
                        this.Location,
                        QCodeErrorId.COMPILER_PROJ_RESTRICT_USE_SYSTEM_FUNCTION,
                        "subroutine"
                    );
            }
            // The name is lowercased for this lookup, so a call written as Beep is checked as
            // beep.
            if(!subroutineService.Contains(this.Name.ToLower())){
                ec.Add(
                    this.Location,
                    QCodeErrorId.COMPILER_UNDECLARED_SUBROUTINE,
                    this.Name
                );
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            NyasmCodeCollection result = new NyasmCodeCollection();
            ISubroutineService subroutineService = provider.GetService<ISubroutineService>();
            QCodeSubroutine subroutine = subroutineService.GetSubroutine(this.Name);
            // The foreground call does not depend on the background ones, while BG1 wins over BG2
            // through else-if: a step flagged FG and BG1 gives two calls, one flagged BG1 and BG2
            // gives only the BG1 call.
            if(this.IsFg){
                result.AddCode(new NyasmCommand(CodegenCommand.FgCallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX(this.Name, QCodeThread.FG))));
            }
            if(this.IsBg1){
                result.AddCode(new NyasmCommand(CodegenCommand.Bg1CallMacroName,CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX(this.Name,QCodeThread.BG1))));
            }else if(this.IsBg2) {
                result.AddCode(new NyasmCommand(CodegenCommand.Bg2CallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX(this.Name, QCodeThread.BG2))));
            }
                // When no thread flag is set, the collection is returned empty.
                return result;
        }

        /// <summary>
        /// Builds a new array of five path types on every read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths {
            get {
                return new PathType[]{
                    PathType.INIT,PathType.SUB,PathType.EN,PathType.HG,PathType.IN
                };
            }
        }
    }//!StepSubroutine
}
