/*
 * Turns a delay in milliseconds into a chip-specific counter and emits the delay command for the
 * step's thread. collectInformation computes and stores the counter, so it must run before
 * codegen. On the NY8B062x family, a counter above 255 sets the per-thread DELAY_OVER1S flags.
 * validate accepts 4 to 15000 ms and rejects the step inside an interrupt.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;
using System.Diagnostics.Contracts;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    using CodegenHelper = Quaneno.QCode.Compiler.NY9T.CodegenHelper;
    
    class StepSystemFunctionDelay : StepSystemFunctionDelayBase
    {
        public StepSystemFunctionDelay() : base()
        {
        }

        private int timeInMs;
        /// <summary>
        /// Set by collectInformation from timeInMs and the chip family; codegen emits it unchanged.
        /// </summary>
        private int counter;
        public int TimeInMs
        {
            get { return timeInMs; }
            set { timeInMs = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOptionService option = provider.GetService<IOptionService>();
            
            counter = calcCounter(option.ChipFamily, timeInMs);
            // On NY8B062x, 1000 ms gives 263 (see calcCounter), which is over 255, so the flags
            // are set for each thread that the step or its subroutine runs in.
            if (option.ChipFamily == ChipFamily.NY8B062x && counter > 255)
            {
                if (InSubroutine)
                {
                    if (Subroutine.UsedInFg)
                        config.Set(ConfigId.FG_DELAY_OVER1S);
                    if (Subroutine.UsedInBg1) 
                        config.Set(ConfigId.BG1_DELAY_OVER1S);
                    if (Subroutine.UsedInBg2)
                        config.Set(ConfigId.BG2_DELAY_OVER1S);
                }
                
                if (IsFg)
                    config.Set(ConfigId.FG_DELAY_OVER1S);
                if (IsBg1)
                    config.Set(ConfigId.BG1_DELAY_OVER1S);
                if (IsBg2)
                    config.Set(ConfigId.BG2_DELAY_OVER1S);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            
            if (timeInMs < 4 || timeInMs > 15000)
            {
                ec.Add(Location, QCodeErrorId.Delay_Range_Error);
            }

            if (InInterrupt)
                ec.Add(Location, QCodeErrorId.Cmd_Not_Allowed_In_Interrupt, "Delay(time)");
        }

        /// <summary>
        /// A step in none of FG, BG1 or BG2 produces an empty collection.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            if (IsFg)
                return new NyasmCommand("FG_DELAY", CodegenHelper.AsExpression(counter));
            if (IsBg1)
                return new NyasmCommand("BG1_DELAY", CodegenHelper.AsExpression(counter));
            if (IsBg2)
                return new NyasmCommand("BG2_DELAY", CodegenHelper.AsExpression(counter));
            return new NyasmCodeCollection();
        }

        /// <summary>
        /// The default is ceil(t/4.096); for example, 100 ms gives 25. NY8B08xx uses the
        /// milliseconds directly. NY8B062x adds floor terms to ceil(t/4), so 1000 ms gives 250 + 10
        /// + 2 + 1 + 0 = 263.
        /// </summary>
        private static int calcCounter(ChipFamily family, int timeInMs)
        {
            int result = (int)Math.Ceiling(timeInMs / 4.096f);
            if (family == ChipFamily.NY8B08xx)
            {
                result = timeInMs;
            }
            else if (family == ChipFamily.NY8B062x)
            {
                result = (int)Math.Ceiling(timeInMs / 4.000f)
                    + (int)Math.Floor(timeInMs / 100.0f)
                    + (int)Math.Floor(timeInMs / 400.0f)
                    + (int)Math.Floor(timeInMs / 1000.0f)
                    + (int)Math.Floor(timeInMs / 4000.0f);
            }
            return result;
        }

        /// <summary>
        /// Uses NY8B083x, which takes the default formula; for example, 4 ms gives ceil(0.977) = 1.
        /// </summary>
        internal static void calcArgs(int timeInMs, ref int value)
        {
            value = calcCounter(ChipFamily.NY8B083x, timeInMs);
        }
    }
}
