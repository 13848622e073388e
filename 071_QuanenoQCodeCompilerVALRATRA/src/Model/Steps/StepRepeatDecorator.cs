/*
 * Wraps another step so that it runs a set number of times. Path, background path and macro are
 * forwarded to the wrapped step, and visiting, reference counting, resolving, information
 * collection and validation are passed down to it too. Code comes out in one of three forms: the
 * wrapped step's sentence code copied repeat times; an M_QCI_MidRptOn before a PlayM-type
 * function; or an M_QCI_PlayRptOn, label and M_QCI_PlayRptEnd bracket around any other step.
 * collectInformation sets repeat config flags only when the count exceeds 1.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using System;

    internal class StepRepeatDecorator : Step
    {
        private int repeat;
        private Step targetStep;

        public StepRepeatDecorator(Step target, int repeat)
        {
            targetStep = target;
            this.repeat = repeat;
        }

        public Step TargetStep
        {
            get
            {
                return targetStep;
            }
        }

        /// <summary>
        /// Reads come from the wrapped step when there is one. Writes go to both the wrapped step
        /// and this decorator, so both hold the same value.
        /// </summary>
        public override QCodeBgPath BgPath
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.BgPath;
                }
                return base.BgPath;
            }
            set
            {
                if (targetStep != null)
                {
                    targetStep.BgPath = value;
                }

                base.BgPath = value;
            }
        }

        public override QCodePath FgPath
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.FgPath;
                }
                return base.FgPath;
            }
            set
            {
                if (targetStep != null)
                {
                    targetStep.FgPath = value;
                }

                base.FgPath = value;
            }
        }

        public override QCodeMacro Macro
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.Macro;
                }
                return base.Macro;
            }
            set
            {
                if (targetStep != null)
                {
                    targetStep.Macro = value;
                }

                base.Macro = value;
            }
        }

        // see PlayRPT(Repeat=1~15){ }
        public override bool SupportsSentence
        {
            get { return true; }
        }

        /// <summary>
        /// Visits the decorator first and then the wrapped step, so a visitor reaches both.
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);

            if (targetStep != null)
            {
                targetStep.Accept(visitor);
            }
        }

        /// <summary>
        /// The decorator's own count is taken first, then the wrapped step's.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            if (targetStep != null)
            {
                targetStep.calcRefCount(provider);
            }
        }

        /// <summary>
        /// Example: repeat 3 over a step whose sentence code is X gives X X X. A repeat of 0 gives
        /// an empty collection.
        /// </summary>
        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            // PlayRPT(Repeat=1~15){ }
            // simply repeating N times
            var nc = new NyasmCodeCollection();
            for (int i = 0; i < repeat; ++i)
            {
                nc.AddCode(targetStep.codegenForSentence(provider));
            }

            return nc;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var nc = new NyasmCodeCollection();

            // A PlayM-type function carries its own repeat, so only one M_QCI_MidRptOn with the
            // count comes before the function's code, and no label is made.
            if (targetStep is StepSystemFunctionPlayMBase)
            {
                // ファンクションのリピート機能を使用する
                nc.AddCode(
                    new NyasmCommand("M_QCI_MidRptOn",
                        new NyasmNumberExpression(repeat, 16, 4)
                    ));
                nc.AddCode(targetStep.codegen(provider));
            }
            else
            {
                // A fresh id keeps each label unique when several repeat blocks appear, for
                // example id 7 gives L_QC_PlayRpt7.
                int pos = StepIdCounter.GetId();

                var labelEnd = string.Format("L_QC_PlayRpt{0}", pos);

                nc.AddCode(
                    new NyasmCommand("M_QCI_PlayRptOn",
                        FBG,
                        new NyasmNumberExpression(repeat, 16, 4)
                    ));
                // The label is placed right before the wrapped code, and M_QCI_PlayRptEnd refers
                // back to it by name.
                nc.AddCode(new NyasmLabel(labelEnd));
                nc.AddCode(targetStep.codegen(provider));
                nc.AddCode(
                    new NyasmCommand("M_QCI_PlayRptEnd",
                        FBG,
                        new NyasmIdentifierExpression(labelEnd)
                    ));
                return nc;
            }

            return nc;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // check if the RPT command is used.
            var pc = provider.GetService<IProgramConfig>();
            var os = provider.GetService<IOptionService>();

            // A count of 1 or less sets no repeat flag, but the wrapped step still collects its
            // own information below.
            if (repeat > 1)
            {
                if (targetStep is StepSystemFunctionPlayMBase)
                {
                    // ~~ファンクションではRPTコマンド
                    pc.Set(ConfigId.PLAYM_REPEAT);
                }
                else
                {
                    // その他では PlayRPT/StopRPT
                    if (IsBg1)
                    {
                        pc.Set(ConfigId.BG1_PLAY_REPEAT);
                    }
                    if (IsBg2)
                    {
                        pc.Set(ConfigId.BG2_PLAY_REPEAT);
                    }
                    if (IsFg)
                    {
                        pc.Set(ConfigId.FG_PLAY_REPEAT);
                    }
                }
            }

            targetStep.collectInformation(provider);
        }

        /// <summary>
        /// Resolve only forwards to the wrapped step; the base Resolve is not called.
        /// </summary>
        public override void Resolve(IServiceProvider provider)
        {
            if (targetStep != null)
            {
                targetStep.Resolve(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Counts outside 1 to 15 report NumPlayIs15. The wrapped step is validated either way.
            if (repeat > 15 || repeat <= 0)
            {
                ec.Add(Location, QCodeErrorId.NumPlayIs15);
            }

            targetStep.validate(ec, provider);
        }
    }
}
