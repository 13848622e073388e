/*
 * Represents a block of steps repeated a fixed number of times. It wraps its children's code in a
 * counted loop, either as QCode instructions (codegen) or as sentence code (codegenForSentence).
 * collectInformation turns on the loop configuration for each thread the block runs in, and gives
 * that thread's path to every child before the child collects its own information. validate
 * enforces the repeat range and rejects conditional children that contain composite expressions.
 * calcRefCount forwards to every child after the base count.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepRepeatSet : Step
    {
        public StepRepeatSet()
        {
            this.Type = StepType.MACRO;
        }

        /// <summary>
        /// Defaults to 1; validate accepts only 1 through 15.
        /// </summary>
        private int repeat = 1;
        public int Repeat
        {
            get { return this.repeat; }
            set { this.repeat = value; }
        }

        private List<Step> steps = new List<Step>();
        public List<Step> Steps
        {
            get { return this.steps; }
        }

        public override bool SupportsSentence
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Emits a start with the count, a loop label made unique by the step id, the children's
        /// sentence code, and an end naming the label. For example, Repeat 3 with id 12 yields
        /// M_STC_SecStart 3, L_STC_SecLoop12, the body, then M_STC_SecEnd L_STC_SecLoop12.
        /// </summary>
        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            int id = StepIdCounter.GetId();
            string label = "L_STC_SecLoop" + id;

            NyasmCodeCollection nc = new NyasmCodeCollection();

            nc.AddCode(new NyasmCommand("M_STC_SecStart", repeat.AsExpression()));
            nc.AddCode(new NyasmLabel(label));
            foreach (Step s in this.steps)
            {
                nc.AddCode(s.codegenForSentence(provider));
            }
            nc.AddCode(new NyasmCommand("M_STC_SecEnd", label.AsExpression()));

            return nc;
        }

        /// <summary>
        /// Same shape as the sentence form, but it uses the M_QCI_SecRpt commands, which also take
        /// FBG, and an L_QC_SecRpt label. Children use their own codegen.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            int id = StepIdCounter.GetId();
            string label = "L_QC_SecRpt" + id; 

            NyasmCodeCollection nc = new NyasmCodeCollection();
            nc.AddCode(new NyasmCommand("M_QCI_SecRptOn", FBG, repeat.AsExpression()));
            nc.AddCode(new NyasmLabel(label));
            foreach (Step s in this.steps)
            {
                nc.AddCode(s.codegen(provider));
            }
            nc.AddCode(new NyasmCommand("M_QCI_SecRptEnd", FBG, label.AsExpression()));

            return nc;
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            foreach (Step s in this.steps)
            {
                s.calcRefCount(provider);
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService pcs = provider.GetService<IProgramConfigService>();
            IOptionService os = provider.GetService<IOptionService>();
            IPathService ps = provider.GetService<IPathService>();

            // These are three separate checks, not else-if, so a flag is set for every thread the
            // step reports.
            if (this.IsFg)
            {
                pcs.Set(ConfigId.FG_LOOP);
            }
            if (this.IsBg1)
            {
                pcs.Set(ConfigId.BG1_LOOP);
            }
            if (this.IsBg2)
            {
                pcs.Set(ConfigId.BG2_LOOP);
            }

            // Children inherit this block's path before collecting, so nested steps see the right
            // thread. A step that is in no thread keeps its paths unchanged.
            foreach (Step s in this.steps)
            {
                if (this.IsBg1 || this.IsBg2)
                {
                    s.BgPath = this.BgPath;
                    s.FgPath = null;
                }
                else if (this.IsFg)
                {
                    s.FgPath = this.FgPath;
                    s.BgPath = null;
                }

                s.collectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // A repeat such as 0 or 16 is reported, but the children are still validated below.
            if (this.repeat > 15 || this.repeat <= 0)
            {
                ec.Add(this.Location, QCodeErrorId.QCE_REPEAT_APPLY_OUT_OF_RANGE);
            }

            foreach (Step s in this.steps)
            {
                s.validate(ec, provider);
                // Each child is validated first. A conditional child with ContainsComposite set
                // also gets a duplicate-expression error inside a repeat block.
                if (s as StepConditionalBase != null)
                {
                    StepConditionalBase cs = s as StepConditionalBase;
                    if (cs.ContainsComposite)
                    {
                        ec.Add(cs.Location, QCodeErrorId.QCE_DUPLICATE_EXPRESSION);
                    }
                }
            }
        }
    }
}
