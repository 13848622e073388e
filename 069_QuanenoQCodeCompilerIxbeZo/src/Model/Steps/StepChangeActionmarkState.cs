/*
 * Step that emits the mark-state command carrying the numeric id that the action-mark-state
 * service holds for this step's Name. It does no collection or validation. It reports NY4plus
 * support and declares itself forbidden in the real-time, delayable and timer paths.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepChangeActionmarkState : Step, INY4plusStep
    {
        /// <summary>
        /// Constant true, so this step is always reported as supported under NY4plus.
        /// </summary>
        public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The state is looked up by this step's Name, and only its Id goes into the command.
            var s = provider.GetService<IActionMarkStateService>().Get(this.Name);
            return new NyasmCommand("M_QCI_VioMarkState", s.Id.AsExpression());
        }

        /// <summary>
        /// Nine forbidden path types: the three real-time paths, the delayable path and the five
        /// timer paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.PathRealTimeSlow,
                    PathType.PathRealTimeMid,
                    PathType.PathRealTimeFast,
                    PathType.PathDelayable,
                    PathType.PathTimer1ms,
                    PathType.PathTimer100ms,
                    PathType.PathTimer1s,
                    PathType.PathTimer5s,
                    PathType.PathTimer60s,
                };
            }
        }
    }
}
