/*
 * Generates code for a repeated block of child steps and forwards each compiler pass to those
 * children. The visitor, reference-count, information, resolve and validate passes all recurse
 * into the steps list. codegen picks one of three forms from Repeat and InMacro: nothing for 0, a
 * single copy for 1, an unrolled copy inside a macro, and otherwise a counted loop. The loop uses
 * the FG, BG1 or BG2 loop counter, chosen by the step's path. collectInformation sets config flags
 * for those counters and passes this step's path to each child before that child runs its own
 * pass. Validation accepts Repeat values from 1 to 15.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using System.Collections.Generic;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSetMacro : Step
    {
        /// <summary>
        /// Number of times the child steps run; validate only accepts 1 through 15.
        /// </summary>
        private int repeat = 1;
        private List<Step> steps = new List<Step>();
        public StepSetMacro()
            : base()
        {
            this.Type = StepType.STEP_COLLECTION;
        }

        public int Repeat
        {
            get { return repeat; }
            set { repeat = value; }
        }

        public List<Step> Steps
        {
            get { return this.steps; }
        }

        /// <summary>
        /// Visits this step first, then each child in list order (pre-order).
        /// </summary>
        public override void Accept(IQCodeModelVisitor visitor)
        {
            base.Accept(visitor);
            foreach (Step step in this.Steps)
                step.Accept(visitor);
        }



        #region QCodeStep Members

        /// <summary>
        /// Tuottaa NY9-Bin koodin lohkosarjalle.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection code = new NyasmCodeCollection();
            IOptionService options = provider.GetService<IOptionService>();

            // A repeat of 0 yields an empty collection; validate reports it, but codegen still
            // returns cleanly.
            if (this.Repeat == 0)
                return code;

            // A single run needs no counter or label, so the children are emitted once, inline.
            if (this.Repeat == 1)
            {
                foreach (Step step in steps)
                    code.AddCode(step.codegen(provider));

                return code;
            }

            // Inside a macro the body is unrolled rather than looped; for example, Repeat 3 with
            // two child steps emits six child blocks one after another.
            if (this.InMacro)
            {

                for (int i = 0; i < Repeat; i++)
                    foreach (Step step in this.steps)
                        code.AddCode(step.codegen(provider));

                return code;

            }

            // The numeric suffix from StepIdCounter keeps each macro loop label distinct within
            // the output.
            String label = "MACRO_LOOP" + StepIdCounter.GetId();

            // Background and foreground steps format their labels differently, so a background
            // loop label is built by FormatBgPathLabel.
            if (this.IsBg1 || this.IsBg2)
                label = RenderFormat.FormatBgPathLabel(label);
            else
                label = RenderFormat.FormatPathLabel(label);

            // decl counter
            if (this.IsBg1)
                code.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.BG1_LOOP_PAGE.ToString())))
                    .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(CodegenHelper.AsExpression(this.Repeat))))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.BG1_LOOP.ToString())))
                    .AddCode(NyasmLineSeparator.Instance)
                    .AddCode(new NyasmLabel(label));
            else if (this.IsBg2)
                code.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.BG2_LOOP_PAGE.ToString())))
                    .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(CodegenHelper.AsExpression(this.Repeat))))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression("BG2_LOOP")))
                    .AddCode(NyasmLineSeparator.Instance)
                    .AddCode(new NyasmLabel(label));
            else
                code.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.FG_LOOP_PAGE.ToString())))
                    .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(CodegenHelper.AsExpression(this.Repeat))))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression("FG_LOOP")))
                    .AddCode(NyasmLineSeparator.Instance)
                    .AddCode(new NyasmLabel(label));

            // The body is emitted only once in the looped form, whatever Repeat is.
            foreach (Step step in steps)
                code.AddCode(step.codegen(provider));

            // Loop epilogue: reselect the counter page, decrement the counter, load it into the
            // accumulator and CAJNE against 0 back to the label, so the body repeats until the
            // counter reaches 0.
            if (this.IsBg1)
                code.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.BG1_LOOP_PAGE.ToString())))
                    .AddCode(new NyasmCommand(AsmCommand.DECM, CodegenHelper.AsExpression(RegisterName.BG1_LOOP.ToString())))
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression("BG1_LOOP")))
                    .AddCode(new NyasmCommand(AsmCommand.CAJNE, CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(label)));
            else if (this.IsBg2)
                code.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.BG2_LOOP_PAGE.ToString())))
                    .AddCode(new NyasmCommand(AsmCommand.DECM, CodegenHelper.AsExpression("BG2_LOOP")))
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression("BG2_LOOP")))
                    .AddCode(new NyasmCommand(AsmCommand.CAJNE, CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(label)));
            else
                code.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.FG_LOOP_PAGE.ToString())))
                    .AddCode(new NyasmCommand(AsmCommand.DECM, CodegenHelper.AsExpression("FG_LOOP")))
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression("FG_LOOP")))
                    .AddCode(new NyasmCommand(AsmCommand.CAJNE, CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(label)));

            return code;
        }

        /// <summary>
        /// The base count is taken first, then each child's, so the steps inside the macro are
        /// counted as well.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            foreach (Step step in this.steps)
                step.calcRefCount(provider);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IProgramConfig config = provider.GetService<IProgramConfig>();

            // A subroutine can run on any path, so every path that uses it needs its loop counter
            // declared.
            if (this.InSubroutine)
            {
                if (this.Subroutine.UsedInFg)
                    config.Set(ConfigId.FG_LOOP);

                if (this.Subroutine.UsedInBg1)
                    config.Set(ConfigId.BG1_LOOP);

                if (this.Subroutine.UsedInBg2)
                    config.Set(ConfigId.BG2_LOOP);
            }

            // The step's own path also flags its counter, so codegen's later writes to FG_LOOP,
            // BG1_LOOP or BG2_LOOP refer to declared counters.
            if (this.IsFg)
                config.Set(ConfigId.FG_LOOP);

            if (this.IsBg1)
                config.Set(ConfigId.BG1_LOOP);

            if (this.IsBg2)
                config.Set(ConfigId.BG2_LOOP);


            foreach (Step step in this.steps)
            {
                // Each child takes this step's path before its own collectInformation runs. A
                // background macro clears FgPath and a foreground one clears BgPath. With neither
                // set, children keep the paths they already had.
                if (this.IsBg1 || this.IsBg2)
                {
                    step.FgPath = null;
                    step.BgPath = this.BgPath;
                }
                else if (this.IsFg)
                {
                    step.FgPath = this.FgPath;
                    step.BgPath = null;
                }

                step.collectInformation(provider);

                // After the child has collected its information, a PATH child in a foreground
                // macro on any chip family other than NY5D marks the named foreground path as used
                // in an interrupt or used normally.
                if (step.Type == StepType.PATH)
                {
                    StepPath stepPath = step as StepPath;

                    if (options.ChipFamily != Quaneno.Core.ChipFamily.NY5D)
                    {
                        IPathService ps = provider.GetService<IPathService>();

                        if (ps.ContainsFgPath(stepPath.Name) && this.IsFg)
                        {
                            NY9TQCodePath path = ps.GetFgPath(stepPath.Name);

                            if (this.InInterrupt)
                                path.UsedInInterrupt = true;
                            else
                                path.UsedNormally = true;
                        }
                    }
                }
            }
        }

        public override void Resolve(IServiceProvider provider)
        {
            foreach (var step in this.steps)
                step.Resolve(provider);
        }

        /// <summary>
        /// Lähettää virheilmoituksia virheiden sattuessa.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Both ends are inclusive: 1 and 15 pass, while 0 and 16 report REPEAT_RANGE. Children
            // are validated either way.
            if (this.repeat > 15 || this.repeat < 1)
                ec.Add(Location, Quaneno.QCode.Compiler.QCodeErrorId.REPEAT_RANGE);

            foreach (Step step in steps)
                step.validate(ec, provider);
        }
        #endregion SignalStep Members



    }
}
