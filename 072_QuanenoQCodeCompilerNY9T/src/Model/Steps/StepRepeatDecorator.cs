/*
 * Wraps a step so that its code runs a given number of times. The path, macro and subroutine
 * properties forward to the wrapped step, and every pass hands on to the target. codegen picks one
 * of three forms: the target's code unchanged for a single pass, repeated copies inside a macro,
 * or a counted loop on the thread's own loop register. collectInformation sets the matching loop
 * flag whenever more than one pass is asked for, and validate keeps the count between 1 and 15.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    using CodegenHelper = Quaneno.QCode.Compiler.NY9T.CodegenHelper;
    
    class StepRepeatDecorator : Step
    {
        /// <summary>
        /// Number of passes; validate accepts 1 to 15.
        /// </summary>
        private int repeat;
        private Step targetStep;
        
        public StepRepeatDecorator(Step targetStep, int repeat)
        {
            this.targetStep = targetStep;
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
        /// Reads come from the target, and writes go to both the target and the base, so both
        /// report the same path. FgPath and Macro follow the same pattern, and Subroutine is
        /// read-only.
        /// </summary>
        public override NY9TQCodeBgPath BgPath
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


        public override NY9TQCodePath FgPath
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

        public override QCodeSubroutine Subroutine
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.Subroutine;
                }
                return base.Subroutine;
            }
        }

        /// <summary>
        /// The visitor sees the decorator first, then the wrapped step.
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);
            
            if (targetStep != null)
            {
                targetStep.Accept(visitor);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // With a single pass no loop register is used. This matches collectInformation, which
            // sets loop flags only for repeat > 1.
            if (repeat == 1)
            {
                return targetStep.codegen(provider);
            }


            NyasmCodeCollection codeColl = new NyasmCodeCollection();
            // Inside a macro the body is unrolled instead of looped. For example, repeat=3 adds
            // three copies of the target's code and touches no loop register.
            if (InMacro)
            {
                for (int i = 0; i < repeat; i++)
                {
                    codeColl.AddCode(targetStep.codegen(provider));
                }
                return codeColl;
            }

            // repeat variables
            RegisterPage pageLocal = null;
            RegisterName varLocal = null;
            // Each thread has its own page and counter register, so loops in different threads
            // keep separate counters. A step outside a macro is expected to be in FG, BG1 or BG2,
            // because otherwise pageLocal and varLocal stay null and are then used below.
            if (IsFg)
            {
                pageLocal = RegisterPage.FG_LOOP_PAGE;
                varLocal = RegisterName.FG_LOOP;
            }
            else if (IsBg1)
            {
                pageLocal = RegisterPage.BG1_LOOP_PAGE;
                varLocal = RegisterName.BG1_LOOP;
            }
            else if (IsBg2)
            {
                pageLocal = RegisterPage.BG2_LOOP_PAGE;
                varLocal = RegisterName.BG2_LOOP;
            }

            // repeat step
            int id = StepIdCounter.GetId();
            // This label is the target of the backward jump at the end of the loop and is built
            // from the id taken above.
            string l_loop = RenderFormat.FormatPathLabel("STEP_LOOP" + id);
            // The counter is loaded from the low part of repeat, which is why the value is capped
            // at 15. The page is selected again after the body because the body may switch pages.
            // The counter is decremented and read back, and the loop jumps back while it is not 0.
            // For example, repeat=3 runs the body three times.
            codeColl
            .AddCode(new NyasmComment("repeat=" + repeat))
            .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(pageLocal.ToString())))
            .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(CodegenHelper.AsExpression(repeat))))
            .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(varLocal.ToString())))
            .AddCode(new NyasmLabel(l_loop))
            .AddCode(targetStep.codegen(provider))
            .AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(pageLocal.ToString())))
            .AddCode(new NyasmCommand(AsmCommand.DECM, CodegenHelper.AsExpression(varLocal.ToString())))
            .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(varLocal.ToString())))
            .AddCode(new NyasmCommand(AsmCommand.CAJNE, CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(l_loop)))
            .AddCode(NyasmLineSeparator.Instance);
            return codeColl;
        }

        /// <summary>
        /// After the base count, the target is counted. The decorator adds no path references of
        /// its own.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            if (targetStep != null)
            {
                targetStep.calcRefCount(provider);
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            // Flags are set for each thread that the step or its subroutine runs in. For example,
            // a subroutine used in FG and BG1 with repeat=4 sets both FG_LOOP and BG1_LOOP.
            if (repeat > 1)
            {
                if (InSubroutine)
                {
                    if (Subroutine.UsedInFg)
                        config.Set(ConfigId.FG_LOOP);
                    if (Subroutine.UsedInBg1)
                        config.Set(ConfigId.BG1_LOOP);
                    if (Subroutine.UsedInBg2)
                        config.Set(ConfigId.BG2_LOOP);
                }
                if (IsBg1)
                    config.Set(ConfigId.BG1_LOOP);
                if (IsBg2)
                    config.Set(ConfigId.BG2_LOOP);
                if (IsFg)
                    config.Set(ConfigId.FG_LOOP);
            }
            
            targetStep.collectInformation(provider);
        }

        /// <summary>
        /// Only the target is resolved.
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
            // Counts above 15 or below 1, such as 16 or 0, are reported. The target is still
            // validated in either case.
            if (repeat > 15 || repeat <= 0)
            {
                ec.Add(Location, QCodeErrorId.Times_Out_Of_Range);
            }

            targetStep.validate(ec, provider);
        }

    }

}
