/*
 * Repeats a wrapped step a set number of times. Normal codegen either prefixes a PlayM step with a
 * repeat count or wraps other steps in a labelled repeat loop. Sentence codegen unrolls the target
 * instead. The properties forward to the wrapped step, and each pass also visits it.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Parse;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepRepeatDecorator : Step
	{
		/// <summary>
		/// The count is checked to be 1 to 15 only in validate; the codegen methods use it as
		/// given.
		/// </summary>
		private int repeat;
		private Step targetStep;

		public StepRepeatDecorator(Step target, int repeat)
		{
			targetStep = target;
			this.repeat = repeat;
		}
		public Step TargetStep
		{
			get { return targetStep; }
		}
		public override QCodeBgPath BgPath
		{
			get
			{
				return targetStep != null ? targetStep.BgPath : base.BgPath;
			}
			set
			{
				if (targetStep != null)
					targetStep.BgPath = value;
				base.BgPath = value;
			}
		}
		public override QCodePath FgPath
		{
			get
			{
				return targetStep != null ? targetStep.FgPath : base.FgPath;
			}
			set
			{
				if (targetStep != null)
					targetStep.FgPath = value;
				base.FgPath = value;
			}
		}
		public override QCodeMacro Macro
		{
			get
			{
				return targetStep != null ? targetStep.Macro : base.Macro;
			}
			set
			{
				if (targetStep != null)
					targetStep.Macro = value;
				base.Macro = value;
			}
		}
		public override bool SupportsSentence
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Unrolls instead of looping: with repeat 3, the target's sentence code appears three
		/// times in a row.
		/// </summary>
		public override INyasmCode codegenForSentence(IServiceProvider provider)
		{
			NyasmCodeCollection col = new NyasmCodeCollection();
			for (int i = 0; i < repeat; i++)
				col.AddCode(targetStep.codegenForSentence(provider));
			return col;
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
            var col = new NyasmCodeCollection();
			// PlayM targets take one M_QCI_MidRptOn prefix and need no loop label.
			if (targetStep is StepSystemFunctionPlayMBase)
			{
				col.AddCode(new NyasmCommand("M_QCI_MidRptOn", CodegenHelper.AsExpression(repeat)));
				col.AddCode(targetStep.codegen(provider));
			}
			else
            {
				// Each loop gets a label numbered by StepIdCounter, for example L_QC_PlayRpt7, and
				// M_QCI_PlayRptEnd refers back to it to close the loop.
				int index = StepIdCounter.GetId();
				var label = string.Format("L_QC_PlayRpt{0}", index);
				col.AddCode(new NyasmCommand("M_QCI_PlayRptOn", FBG, CodegenHelper.AsExpression(repeat)));
				col.AddCode(new NyasmLabel(label));
				col.AddCode(targetStep.codegen(provider));
				col.AddCode(new NyasmCommand("M_QCI_PlayRptEnd", FBG, CodegenHelper.AsExpression(label)));
			}
			return col;
		}
		public override void calcRefCount(IServiceProvider provider)
		{
			base.calcRefCount(provider);
			if (targetStep != null)
				targetStep.calcRefCount(provider);
		}
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // Repeat support flags are set only for a positive count, and the flag is chosen by
            // target kind and thread.
            if (repeat > 0)
            {
                if (targetStep is StepSystemFunctionPlayMBase)
                    config.Set(ConfigId.PLAYM_REPEAT);
                else
                {
                    if (IsBg1)
                        config.Set(ConfigId.BG1_PLAY_REPEAT);
                    if (IsBg2)
                        config.Set(ConfigId.BG2_PLAY_REPEAT);
                    if (IsFg)
                        config.Set(ConfigId.FG_PLAY_REPEAT);
                }
            }
            targetStep.collectInformation(provider);
        }
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			// Both ends are enforced: 0 and 16 are rejected, while 1 and 15 pass.
			if (repeat > 15 || repeat <= 0)
				ec.Add(Location, QCodeErrorId.PlayRepeatBetween1And15, new object[] { });
			targetStep.validate(ec, provider);
		}
		/// <summary>
		/// The visitor sees the decorator first and then its target.
		/// </summary>
		public override void Accept(IStepVisitor visitor)
		{
			base.Accept(visitor);
			if (targetStep != null) targetStep.Accept(visitor);
		}
	}
}
