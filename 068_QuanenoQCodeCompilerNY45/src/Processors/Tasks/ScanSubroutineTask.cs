/*
 * Marks subroutines with call-level flags by walking program steps twice, with Program set first.
 * The first visitor walks the steps of the main paths, both background path sets, the IR receive
 * paths and the sentences, and sets UseLevel4 on each routine it passes to ProcessRoutine. The
 * second visitor walks only the subroutine bodies and sets UseLevel5. A routine reached from both
 * kinds of steps ends with both flags set.
 */
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.Resources;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class ScanSubroutineTask
    {
        public QCodeProgramOld Program { get; set; }

        public void Execute()
        {
            var visitor1 = new SubroutineVisitor() { ServiceProvider = Program.Context.ServiceProvider, ProcessRoutine = r => r.UseLevel4 = true };
            visitor1.Visit(
                Program.Paths.SelectMany(o => o.Value.StepsImpl)
                .Concat(Program.Bg1PathsImpl.SelectMany(o => o.Value.StepsImpl))
                .Concat(Program.Bg2PathsImpl.SelectMany(o => o.Value.StepsImpl))
                .Concat(Program.IrReceivePaths.SelectMany(o => o.Value.StepsImpl))
                .Concat(Program.Sentences.SelectMany(o => o.Value.StepsImpl)));

            var visitor2 = new SubroutineVisitor() { ServiceProvider = Program.Context.ServiceProvider, ProcessRoutine = r => r.UseLevel5 = true };
            visitor2.Visit(Program.Subroutines.SelectMany(o => o.Value.StepsImpl));
        }
    }
}
