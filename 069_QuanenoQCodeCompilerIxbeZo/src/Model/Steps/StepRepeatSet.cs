/*
 * Models a section of steps that runs a fixed number of times. codegen wraps the nested steps
 * between a SecRptOn command, carrying the thread selector and the repeat count, and a SecRptEnd
 * command that carries a label emitted right after SecRptOn. collectInformation sets the loop
 * configuration flag for the current thread and passes the pass on to the nested steps after
 * giving them this step's parent path. validate checks the count and then each nested step.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using CG = Quaneno.QCode.Compiler.IxbeZo.CodeGen.IxbeZoCodegenHelper;


namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepRepeatSet : Step, INY4plusStep
    {
        public StepRepeatSet()
        {
            Type = StepType.MACRO;
        }
        public bool SupportsNY4plus
        {
            get { return true; }
        }


        #region properties

        /// <summary>
        /// Defaults to one repetition; validate accepts only values from 1 through 15.
        /// </summary>
        private int repeat = 1;
        public int Repeat
        {
            get { return repeat; }
            set { repeat = value; }
        }

        /// <summary>
        /// The getter returns this same list, so callers add nested steps to it directly.
        /// </summary>
        private List<Step> steps = new List<Step>();
        /// <summary>
        /// collection of steps
        /// </summary>
        public List<Step> Steps
        {
            get { return steps; }
        }

        #endregion

        #region method

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // An id from the per-type counter keeps the label distinct; for example, id 7 gives
            // L_QC_SecRpt7.
            var unique_id = StepIdCounter.GetNextId(GetType());
            var label = "L_QC_SecRpt" + unique_id;

            var code = new NyasmCodeCollection();
            code.AddCode(new NyasmCommand("M_QCI_SecRptOn", new INyasmExpression[] { FBG, CodegenHelper.AsExpression(repeat) }));
            // The label follows SecRptOn, so the address given to SecRptEnd is the start of the
            // body rather than the setup command.
            code.AddCode(new NyasmLabel(label));
            foreach (Step step in steps)
            {
                code.AddCode(step.codegen(provider));
            }
            code.AddCode(new NyasmCommand("M_QCI_SecRptEnd", new INyasmExpression[] { FBG, CodegenHelper.AsExpression(label) }));
            return code;
        }


        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var optionService = provider.GetService<IOptionService>();
            var pathService = provider.GetService<IPathService>();

            // Each thread test sets its own loop flag in the shared program config.
            if (IsFg)
                config.Set(ConfigId.FG_LOOP);

            if (IsBg1)
                config.Set(ConfigId.BG1_LOOP);

            if (IsBg2)
                config.Set(ConfigId.BG2_LOOP);

            foreach (Step step in steps)
            {
                // Nested steps take this step's parent path before their own pass runs, so they
                // are treated as belonging to the same path.
                step.ParentPath = ParentPath;
                step.collectInformation(provider);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errorCollector = provider.GetService<IErrorCollect>();
            // For example, 0 and 16 are reported, while 1 and 15 pass.
            if (repeat > 15 || repeat <= 0)
            {
                // 15 is max of 1 nibble value
                errorCollector.Add(this.Location, QCodeErrorId.RepeatAmountOutOfRange);
            }

            foreach (Step step in steps)
            {
                step.validate(provider);
                // A conditional step inside a repeat section may not contain a composite
                // condition; each one that does adds its own error at its own location.
                if (step is StepConditionalBase)
                {
                    var condStep = step as StepConditionalBase;
                    if (condStep.ContainsComposite)
                    {
                        errorCollector.Add(condStep.Location, QCodeErrorId.NotSupportedCompsiteInCondition);
                    }
                }
            }
        }
        #endregion
    }

}
