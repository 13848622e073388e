/*
 * Builds firmware commands for a pair of background path names, choosing to stop, play or jump
 * each background according to which thread the step runs in. The names "x" and "off" are handled
 * specially: "x" produces no command and "off" stops that background and sets a stop flag.
 * collectInformation may swap the pair in place, and validate, calcRefCount and codegen all read
 * the names through the shared pair, so what they see depends on whether that swap has already
 * run. codegen compares "x" and "off" without regard to case, while the other methods use
 * case-sensitive Equals.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    ///     Compiler step for system function background
    /// </summary>
    internal class StepSystemFunctionBackground : StepSystemFunction, INY4plusStep
    {
        /// <summary>
        /// The pair is shared by every method and can be swapped in place; BgPath1 and BgPath2 read
        /// through it on each access, so they reflect any swap.
        /// </summary>
        private readonly BgSpecPair _bgSpec;

        /// <summary>
        ///     Initialize a step
        /// </summary>
        /// <param name="bgSpec">specification for two background pathes</param>
        public StepSystemFunctionBackground(BgSpecPair bgSpec)
        {
            _bgSpec = bgSpec;
        }

        /// <summary>
        ///     Flag of If the step supports NY4+ program header
        /// </summary>
        public bool SupportsNY4plus => true;

        /// <summary>
        ///     First background path
        /// </summary>
        public string BgPath1 => _bgSpec.Bg1.Name;

        /// <summary>
        ///     Second background path
        /// </summary>
        public string BgPath2 => _bgSpec.Bg2.Name;

        /// <summary>
        ///     Code generation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A jump is needed only when the step runs in the BG1 thread and the first name is a
            // real path; it is computed up front and emitted last, after any BG2 command.
            var hasJump = IsBg1 && !string.IsNullOrEmpty(BgPath1) && !"x".Equals(BgPath1, StringComparison.OrdinalIgnoreCase) && !"off".Equals(BgPath1, StringComparison.OrdinalIgnoreCase);
            var buildStep = new NyasmCodeCollection();

            // An empty or "x" first name produces nothing. "off" stops BG1 in any thread. Any
            // other name plays BG1 from FG or BG2; in BG1 nothing is added here, because the jump
            // at the end covers it.
            if (!string.IsNullOrEmpty(BgPath1) && string.Compare("x", BgPath1, true) != 0)
            {
                if (string.Compare("off", BgPath1, true) == 0)
                    buildStep.AddCode(new NyasmCommand("M_QCI_Stop", FBG, FirmwareApi.BG1));
                else
                    if (IsFg)
                    buildStep.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(BgPath1))));
                else if (IsBg2)
                    buildStep.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(BgPath1))));
            }

            // The second name follows the same rules, but a name that is not a keyword plays BG2
            // from FG or BG1 and jumps to it from BG2.
            if (!string.IsNullOrEmpty(BgPath2) && string.Compare("x", BgPath2, true) != 0)
            {
                if (string.Compare("off", BgPath2, true) == 0)
                    buildStep.AddCode(new NyasmCommand("M_QCI_Stop", FBG, FirmwareApi.BG2));
                else
                    if (IsFg)
                    buildStep.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(BgPath2))));
                else if (IsBg1)
                    buildStep.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(BgPath2))));
                else if (IsBg2)
                    buildStep.AddCode(new NyasmCommand("M_QCI_BG2Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(BgPath2))));
            }

            if (hasJump)
            {
                // Example: in the BG1 thread with names "a" and "b", the result is BG2Play for b
                // followed by BG1Jump for a.
                buildStep.AddCode(new NyasmCommand("M_QCI_BG1Jump", CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(BgPath1))));
            }

            // The collection is empty when both names are empty or "x", or when the thread is none
            // of FG, BG1 and BG2.
            return buildStep;
        }

        /// <summary>
        ///     Information collection
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
            var cfgService = provider.GetService<IProgramConfigService>();
            var pathService = provider.GetService<IPathService>();

            // Only an empty second name is examined; a first name that exists as a BG2 path is
            // then moved by swapping the pair, so later checks treat it as the second background.
            if ((string.IsNullOrEmpty(BgPath2)) && pathService.Exists(BgPath1, ThreadType.BG2))
            {
                _bgSpec.Swap();
            }

            // Only the exact lowercase "off" sets these flags, and each side is tested
            // independently, so both STOP_BG1 and STOP_BG2 can be set.
            if (!string.IsNullOrEmpty(BgPath1) && BgPath1.Equals("off"))
                cfgService.Set(ConfigId.STOP_BG1);

            if (!string.IsNullOrEmpty(BgPath2) && BgPath2.Equals("off"))
                cfgService.Set(ConfigId.STOP_BG2);
        }

        /// <summary>
        ///     Validation
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void validate(IServiceProvider provider)
        {
            IErrorCollect msg = provider.GetService<IErrorCollect>();
            var pathService = provider.GetService<IPathService>();

            // Each real name must exist in its own thread type. A missing BG1 path is reported as
            // CS0535 at the first name's location, and a missing BG2 path as CS0536 at the second
            // name's location.
            if (!string.IsNullOrEmpty(BgPath1) && !BgPath1.Equals("x") && !BgPath1.Equals("off"))
                if (!pathService.Exists(BgPath1, ThreadType.BG1))
                    msg.Add(_bgSpec.Bg1.Location, QCodeErrorId.CS0535, BgPath1);

            if (!string.IsNullOrEmpty(BgPath2) && !BgPath2.Equals("x") && !BgPath2.Equals("off"))
                if (!pathService.Exists(BgPath2, ThreadType.BG2))
                    msg.Add(_bgSpec.Bg2.Location, QCodeErrorId.CS0536, BgPath2);

        }

        /// <summary>
        ///     Calculate reference counter
        /// </summary>
        /// <param name="provider">Service provider</param>
        public override void calcRefCount(IServiceProvider provider)
        {
            // The base count runs first. Each real name that exists is then fetched; Get's result
            // is discarded, so the call is made only for its effect inside the path service.
            // Missing paths are skipped here, since validate reports them.
            base.calcRefCount(provider);
            var path = provider.GetService<IPathService>();

            if (!string.IsNullOrEmpty(BgPath1) && !"x".Equals(BgPath1) && !"off".Equals(BgPath1))
                if (path.Exists(BgPath1, ThreadType.BG1))
                    path.Get(BgPath1, ThreadType.BG1);

            if (!string.IsNullOrEmpty(BgPath2) && !"x".Equals(BgPath2) && !"off".Equals(BgPath2))
                if (path.Exists(BgPath2, ThreadType.BG2))
                    path.Get(BgPath2, ThreadType.BG2);
        }

        /// <summary>
        /// Forbidden in paths
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new List<PathType>()
        {
            PathType.FG, PathType.BG1, PathType.BG2, PathType.System, PathType.SFX1,
            PathType.SFX2, PathType.SFX3, PathType.SFX4, PathType.SFX5
        };
    }
}
