/*
 * Wraps another step so that it can also start or stop the two background paths before the wrapped
 * step runs. The wrapper takes on the target's Type and forwards path assignments and every
 * pipeline phase to it: resolve, collect, validate, reference counting and code generation. Its
 * own background handling comes first in each phase. A slot holds a path name, "x", "off" or an
 * empty value, and only real path names are looked up, counted and turned into ids. Validation can
 * rewrite Bg1 and Bg2, and the later reference counting and code generation read the rewritten
 * values.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Elements;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepBgDecorator : Step
    {
        /// <summary>
        /// Kept so that errors can be reported at the spec's locations and so that its pair can be
        /// swapped when the names are rearranged.
        /// </summary>
        private readonly BgSpec _bgSpec;

        public StepBgDecorator(Step target, BgSpec bg)
        {
            // Target is assigned first; its setter dereferences the step to copy Type, so a null
            // target throws here.
            this.Target = target;
            this.Bg1 = bg.Bg1;
            this.Bg2 = bg.Bg2;

            this._bgSpec = bg;
        }

        public string Bg1 { get; private set; }
        public string Bg2 { get; private set; }

        private Step targetStep;
        /// <summary>
        /// 包装的Step
        /// </summary>
        public Step Target 
        {
            get { return this.targetStep; }
            set
            {
                this.targetStep = value;
                // Keeps the wrapper's Type equal to the wrapped step's, so code that checks a
                // step's type sees the target's kind.
                this.Type = value.Type;
            }
        }

        public override QCodePath FgPath
        {
            get { return base.FgPath; }
            set
            {
                // A path given to the wrapper is given to the target as well; the null check lets
                // this setter run while no target is set yet.
                base.FgPath = value;
                if (targetStep != null)
                {
                    targetStep.FgPath = value;
                }
            }
        }

        public override QCodeBgPath BgPath
        {
            get
            {
                return base.BgPath;
            }
            set
            {
                // Same forwarding as FgPath, so the wrapper and its target always agree on the
                // background path.
                base.BgPath = value;
                if (targetStep != null)
                {
                    targetStep.BgPath = value;
                }
            }
        }

        public override void resolve(System.IServiceProvider provider)
        {
            // Only the target has anything to resolve; the background names are checked later in
            // validate.
            targetStep.resolve(provider);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var c = provider.GetService<IProgramConfig>();

            // In the foreground, each slot set to "off" marks in the program config that the
            // matching stop is needed, mirroring the StopBg1 and StopBg2 commands emitted by
            // codegen.
            if (!IsBg)
            {
                if (Bg1.Equals("off"))
                {
                    c.hasStopBG1 = true;
                }
                if (Bg2.Equals("off"))
                {
                    c.hasStopBG2 = true;
                }
            }

            // These two checks use the same conditions as the stop commands in codegen, so the
            // config flag is set whenever that command is emitted.
            if (IsBg1 && Bg1.Equals("off"))
            {
                c.hasStopBG2 = true;
            }

            if (IsBg2 && Bg1.Equals("off"))
            {
                c.hasStopBG1 = true;
            }


            // The target collects its own information after the wrapper's flags are set.
            this.Target.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pathSvc = provider.GetService<IPathService>();

            if (IsBg1 && !"".Equals(Bg2))
            {
                ec.Add(_bgSpec.Pair.Location, QCodeErrorId.Bg1NoMore);
            }

            if (IsBg2 && !"".Equals(Bg2))
            {
                ec.Add(_bgSpec.Pair.Location, QCodeErrorId.Bg2NoMore);
            }

            // When only the first slot is filled and that name is a second-background path, the
            // name moves over and the source pair is swapped so that error locations follow it.
            // Example: Bg1 "P" naming only a Bg2 path and Bg2 empty becomes Bg1 "x" and Bg2 "P".
            if (Bg2 == null || "".Equals(Bg2))
            {
                if (Bg1 != null && !"".Equals(Bg1) && pathSvc.ContainsBg2Path(Bg1))
                {
                    this.Bg2 = Bg1;
                    this.Bg1 = "x";
                    _bgSpec.Pair.Swap();
                }
            }

            // Any name other than empty, "x" or "off" must exist among the paths of its own slot.
            if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && !pathSvc.ContainsBg1Path(Bg1))
            {
                ec.Add(_bgSpec.Bg1Location, QCodeErrorId.Bg1PathNameNotExist, Bg1);
            }
            if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && !pathSvc.ContainsBg2Path(Bg2))
            {
                ec.Add(_bgSpec.Bg2Location, QCodeErrorId.Bg2PathNameNotExist, Bg2);
            }

            // A step already inside a background path may not start a path of that same
            // background.
            if (IsBg1 && !"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && pathSvc.ContainsBg1Path(Bg1))
            {
                ec.Add(_bgSpec.Bg1Location, QCodeErrorId.Bg1NotAllowed);
            }

            if (IsBg2 && !"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && pathSvc.ContainsBg2Path(Bg2))
            {
                ec.Add(_bgSpec.Bg2Location, QCodeErrorId.Bg2NotAllowed);
            }

            if (!IsBg)
            {
                // In the foreground, a name found among the other background's paths is reported
                // as belonging to the other slot.
                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1) && pathSvc.ContainsBg2Path(Bg1))
                {
                    ec.Add(_bgSpec.Bg1Location, QCodeErrorId.ShouldUseBg1, Bg1);
                }
                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2) && pathSvc.ContainsBg1Path(Bg2))
                {
                    ec.Add(_bgSpec.Bg2Location, QCodeErrorId.ShouldUseBg2, Bg2);
                }
            }

            this.Target.validate(ec, provider);
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // Base counting runs first and the target's runs last; only real path names add a
            // reference.
            base.calcRefCount(provider);

            var pathSvc = provider.GetService<IPathService>();

            if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1))
            {
                pathSvc.AddRefCount(Bg1, provider);
            }
            if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2))
            {
                pathSvc.AddRefCount(Bg2, provider);
            }

            this.Target.calcRefCount(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var pathSvc = provider.GetService<IPathService>();

            NyasmCodeCollection result = new NyasmCodeCollection();

            // Inside a background path, "off" in the first slot stops the other background:
            // StopBg2 from the first background, StopBg1 from the second.
            if (IsBg1 && "off".Equals(Bg1))
            {
                result.AddCode(
                    new NyasmCommand("StopBg2"));
            }
            if (IsBg2 && "off".Equals(Bg1))
            {
                result.AddCode(
                    new NyasmCommand("StopBg1"));
            }

            // In the foreground, each slot's "off" stops its own background. Stops are emitted
            // before any BG start and before the target's code.
            if (!IsBg && "off".Equals(Bg1))
            {
                result.AddCode(
                    new NyasmCommand("StopBg1"));
            }
            if (!IsBg && "off".Equals(Bg2))
            {
                result.AddCode(
                    new NyasmCommand("StopBg2"));
            }

            // Both branches build the ids the same way. A slot without a real name keeps id 0, and
            // BG is emitted only when at least one id is nonzero, with 0 in the unused position.
            // Example: Bg1 "x" and Bg2 naming a path with id 3 gives BG 0, 3.
            if (!IsBg)
            {
                int pathId1 = 0;
                int pathId2 = 0;

                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1))
                {
                    pathId1 = pathSvc.GetBg1Path(Bg1).Id;
                }
                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2))
                {
                    pathId2 = pathSvc.GetBg2Path(Bg2).Id;
                }

                if (pathId1 != 0 || pathId2 != 0)
                {
                    result.AddCode(
                        new NyasmCommand("BG", pathId1.AsExpression(), pathId2.AsExpression()));
                }
            }
            else
            {
                int pathId1 = 0;
                int pathId2 = 0;

                if (!"".Equals(Bg1) && !"x".Equals(Bg1) && !"off".Equals(Bg1))
                {
                    pathId1 = pathSvc.GetBg1Path(Bg1).Id;
                }
                if (!"".Equals(Bg2) && !"x".Equals(Bg2) && !"off".Equals(Bg2))
                {
                    pathId2 = pathSvc.GetBg2Path(Bg2).Id;
                }

                if (pathId1 != 0 || pathId2 != 0)
                {
                    result.AddCode(
                        new NyasmCommand("BG", pathId1.AsExpression(), pathId2.AsExpression()));
                }
            }

            // The target's code always comes after the background commands, so the paths are
            // started or stopped before the step itself runs.
            result.AddCode(this.Target.codegen(provider));

            return result;
        }
    }
}
