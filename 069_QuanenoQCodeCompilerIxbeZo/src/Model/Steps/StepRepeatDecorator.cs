/*
 * Wraps a step so its code repeats a given number of times. codegenForSentence unrolls the
 * target's sentence code repeat times. codegen instead uses firmware repeat macros: a MIDI form
 * for StepSystemFunctionPlayMBase targets and a labelled loop for everything else.
 * collectInformation sets the matching repeat config flag, and validate limits the count to 1
 * through 15. codegen, collectInformation and validate copy ParentPath onto the target before
 * passing the call on.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepRepeatDecorator : Step,INY4plusStep
	{
        /// <summary>
        /// The count as written. validate accepts only 1 through 15.
        /// </summary>
        private int repeat;
        private Step targetStep;

        public StepRepeatDecorator(Step target, int repeat)
        {
            targetStep = target;
            this.repeat = repeat;
        }

        public bool SupportsNY4plus { get { return true; } }

        public Step TargetStep
        {
            get { return targetStep; }
        }
        public override QCodeMacro Macro
        {
            get
            {
                if (targetStep != null)
                {
                    return targetStep.Macro;
                }
                else
                {
                    return base.Macro;
                }
            }
        }
        /// <summary>
        /// Unrolls the repeat: a count of 3 emits the target's sentence code three times, and 0 or
        /// a negative count gives an empty collection.
        /// </summary>
        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            NyasmCodeCollection content = new NyasmCodeCollection();

            for (int i = 0; i < repeat; i++)
            {
                content.AddCode(targetStep.codegenForSentence(provider));
            }
            return content;
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            targetStep.ParentPath = ParentPath;
            NyasmCodeCollection collection = new NyasmCodeCollection();
            // MIDI play targets get M_QCI_MidRptOn with the count placed before their code, and no
            // label is used.
            if (targetStep is StepSystemFunctionPlayMBase)
            {
                //MIDI播放器中件重複調用。
                collection.AddCode(new NyasmCommand("M_QCI_MidRptOn", CodegenHelper.AsExpression(repeat)));
                collection.AddCode(targetStep.codegen(provider));
            }
            else
            {
                // The label takes its number from StepIdCounter.GetNextId for this type, so an id
                // of 4 gives "L_QC_PlayRpt4".
                int id = StepIdCounter.GetNextId(this.GetType());
                string rptLabel =string.Format("L_QC_PlayRpt{0}",id);
                // Order: PlayRptOn with FBG and the count, the label, the target code, then
                // PlayRptEnd with FBG and the same label.
                collection.AddCode(new NyasmCommand("M_QCI_PlayRptOn", FBG, CodegenHelper.AsExpression(repeat)));
                collection.AddCode(new NyasmLabel(rptLabel));
                collection.AddCode(targetStep.codegen(provider));
                collection.AddCode(new NyasmCommand("M_QCI_PlayRptEnd", FBG, CodegenHelper.AsExpression(rptLabel)));
            }
            return collection;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService programConfigService = provider.GetService<IProgramConfigService>();
            // Flags are set only for a positive count: MIDI_REPEAT for MIDI targets, otherwise one
            // flag for each of the thread checks that is true.
            if (repeat > 0)
            {
                if (targetStep is StepSystemFunctionPlayMBase)
                {
                    programConfigService.Set(ConfigId.MIDI_REPEAT);
                }
                else
                {
                    if (IsBg1)
                        programConfigService.Set(ConfigId.BG1_PLAY_REPEAT);
                    if (IsBg2)
                        programConfigService.Set(ConfigId.BG2_PLAY_REPEAT);
                    if (IsFg)
                        programConfigService.Set(ConfigId.FG_PLAY_REPEAT);
                }
            }
            targetStep.ParentPath = ParentPath;
            targetStep.collectInformation(provider);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            // 0, negative counts and counts over 15 report BAD_REPEAT, and the target is still
            // validated afterwards.
            if ((repeat > 15 || repeat <= 0))
            {
                collect.Add(Location, QCodeErrorId.BAD_REPEAT);
            }
            targetStep.ParentPath = ParentPath;
            targetStep.validate(provider);
        }
	}
}
