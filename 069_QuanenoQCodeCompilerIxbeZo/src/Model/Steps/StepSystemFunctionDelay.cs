/*
 * DELAY step with a literal time: records the delay for the current thread, checks the time, and
 * emits M_QCI_DelayByDat with FBG and the number. collectInformation calls the base first so the
 * thread delay flag is set as well. validate accepts a Number operand from 4 to int.MaxValue.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Delay
    /// DELAY [time]
    /// 
    /// </summary>
	internal class StepSystemFunctionDelay : StepSystemFunctionDelayBase, INY4plusStep
	{
        public StepSystemFunctionDelay(){}

        public Operand Time { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            // Only a numeric time is reported to the delay service, cast to uint. BG1 is checked
            // first, then BG2, and anything else counts as FG.
            if (Time != null && Time.Type == SymbolType.Number)
            {
                IDelayService delayService = provider.GetService<IDelayService>();
                if (IsBg1)
                    delayService.SetUsedTimeInMs(ThreadType.BG1, (uint)Time.NumberValue);
                else if (IsBg2)
                    delayService.SetUsedTimeInMs(ThreadType.BG2, (uint)Time.NumberValue);
                else
                    delayService.SetUsedTimeInMs(ThreadType.FG, (uint)Time.NumberValue);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            base.validate(provider);
            
            // Time is optional here, but codegen reads Time.NumberValue without checking it, so a
            // null Time throws there.
            if (Time != null)
            {
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.Number),
                            4, int.MaxValue, string.Format("4ms ~ {0}ms", int.MaxValue)),Time).PopulateTo(collect);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DelayByDat",
                new NyasmExpressionCollection()
                .Add(FBG,CodegenHelper.AsExpression(Time.NumberValue)));
        }
        /// <summary>
        /// Converts milliseconds to 4 ms units, rounding halves up: 10 ms gives 2.5 + 0.5 = 3, and
        /// 9 ms gives 2.75, which truncates to 2.
        /// </summary>
        internal static void calcArgs(int timeInMs, ref int value)
        {
            value = (int)(timeInMs / 4.0 + 0.5);
        }
	}
}
