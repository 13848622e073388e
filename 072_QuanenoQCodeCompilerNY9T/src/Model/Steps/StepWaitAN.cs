/*
 * Wait step with an optional channel operand. collectInformation sets the WAITA_N flag for each
 * thread that the step or its subroutine runs in, and upgrades that thread's play flags that are
 * already set to their S variants. Without a channel it also sets ALL_WAITA_N. validate then reads
 * these shared IProgramConfig flags and requires some thread to have PLAYA set, so the collection
 * pass must have covered the whole program first. codegen picks the thread's WaitAN command and
 * passes the channel number, or 0 when no channel is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    using CodegenHelper = Quaneno.QCode.Compiler.NY9T.CodegenHelper;

    class StepWaitAN : StepSystemFunction
    {
        public StepWaitAN()
            : base()
        {
        }

        /// <summary>
        /// Optional. When present it is checked against 1 to 8. When absent, codegen passes 0 and
        /// collectInformation sets ALL_WAITA_N.
        /// </summary>
        public NY9TOperand Channel { get; set; }

        /// <summary>
        /// Records which runtime wait and play features the calling thread needs. A subroutine
        /// takes the flags of every thread that uses it.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            if (InSubroutine)
            {
                // Only play flags already set when this runs are upgraded. For example, if
                // FG_PLAYV is already set, FG_PLAYVS is added now, but a play flag set after this
                // call is not upgraded by it.
                if (Subroutine.UsedInFg)
                {
                    config.Set(ConfigId.FG_WAITA_N);
                    if (config.IsSet(ConfigId.FG_PLAYV))
                        config.Set(ConfigId.FG_PLAYVS);
                    if (config.IsSet(ConfigId.FG_PLAYM))
                        config.Set(ConfigId.FG_PLAYMS);
                    if (config.IsSet(ConfigId.FG_PLAYT))
                        config.Set(ConfigId.FG_PLAYTS);
                    if (config.IsSet(ConfigId.FG_PLAYA))
                        config.Set(ConfigId.FG_PLAYAS);
                }
                if (Subroutine.UsedInBg1)
                {
                    config.Set(ConfigId.BG1_WAITA_N);
                    if (config.IsSet(ConfigId.BG1_PLAYV))
                        config.Set(ConfigId.BG1_PLAYVS);
                    if (config.IsSet(ConfigId.BG1_PLAYM))
                        config.Set(ConfigId.BG1_PLAYMS);
                    if (config.IsSet(ConfigId.BG1_PLAYT))
                        config.Set(ConfigId.BG1_PLAYTS);
                    if (config.IsSet(ConfigId.BG1_PLAYA))
                        config.Set(ConfigId.BG1_PLAYAS);
                }
                if (Subroutine.UsedInBg2)
                {
                    config.Set(ConfigId.BG2_WAITA_N);
                    if (config.IsSet(ConfigId.BG2_PLAYV))
                        config.Set(ConfigId.BG2_PLAYVS);
                    if (config.IsSet(ConfigId.BG2_PLAYM))
                        config.Set(ConfigId.BG2_PLAYMS);
                    if (config.IsSet(ConfigId.BG2_PLAYT))
                        config.Set(ConfigId.BG2_PLAYTS);
                    if (config.IsSet(ConfigId.BG2_PLAYA))
                        config.Set(ConfigId.BG2_PLAYAS);
                }
            }

            // The step's own thread gets the same flags as a subroutine's using threads above.
            if (IsFg)
            {
                config.Set(ConfigId.FG_WAITA_N);
                if (config.IsSet(ConfigId.FG_PLAYV))
                    config.Set(ConfigId.FG_PLAYVS);
                if (config.IsSet(ConfigId.FG_PLAYM))
                    config.Set(ConfigId.FG_PLAYMS);
                if (config.IsSet(ConfigId.FG_PLAYT))
                    config.Set(ConfigId.FG_PLAYTS);
                if (config.IsSet(ConfigId.FG_PLAYA))
                    config.Set(ConfigId.FG_PLAYAS);
            }
            if (IsBg1)
            {
                config.Set(ConfigId.BG1_WAITA_N);
                if (config.IsSet(ConfigId.BG1_PLAYV))
                    config.Set(ConfigId.BG1_PLAYVS);
                if (config.IsSet(ConfigId.BG1_PLAYM))
                    config.Set(ConfigId.BG1_PLAYMS);
                if (config.IsSet(ConfigId.BG1_PLAYT))
                    config.Set(ConfigId.BG1_PLAYTS);
                if (config.IsSet(ConfigId.BG1_PLAYA))
                    config.Set(ConfigId.BG1_PLAYAS);
            }
            if (IsBg2)
            {
                config.Set(ConfigId.BG2_WAITA_N);
                if (config.IsSet(ConfigId.BG2_PLAYV))
                    config.Set(ConfigId.BG2_PLAYVS);
                if (config.IsSet(ConfigId.BG2_PLAYM))
                    config.Set(ConfigId.BG2_PLAYMS);
                if (config.IsSet(ConfigId.BG2_PLAYT))
                    config.Set(ConfigId.BG2_PLAYTS);
                if (config.IsSet(ConfigId.BG2_PLAYA))
                    config.Set(ConfigId.BG2_PLAYAS);
            }

            // With no channel given, ALL_WAITA_N is set in addition to the thread flags.
            if (Channel == null)
                config.Set(ConfigId.ALL_WAITA_N);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();

            // If no thread has PLAYA set, the error names PlayA and validation stops, so neither
            // the channel check nor the interrupt check runs.
            if (!config.IsSet(ConfigId.FG_PLAYA)
                && !config.IsSet(ConfigId.BG1_PLAYA)
                && !config.IsSet(ConfigId.BG2_PLAYA)
                )
            {
                ec.Add(Location, QCodeErrorId.Missing_Param_0, "PlayA");
                return;
            }

            if (Channel != null)
            {
                // The channel must be one of 1 to 8, and the text "1 ~ 8" is passed along with
                // that range.
                ParameterRules.Apply(NY9TParameterRules.IsChannel(Enumerable.Range(1, 8), "1 ~ 8"), Channel).PopulateTo(ec);
            }

            // The step is not allowed inside an interrupt.
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.Cmd_Not_Allowed_In_Interrupt, "WaitAN");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            int channelCode = Channel == null ? 0 : Channel.NumberValue;
            // BG1 and BG2 each get their own command, and every other step gets FG_WaitAN.
            if (IsBg1)
                return new NyasmCommand("Bg1_WaitAN", CodegenHelper.AsExpression(channelCode));

            if (IsBg2)
                return new NyasmCommand("Bg2_WaitAN", CodegenHelper.AsExpression(channelCode));

            return new NyasmCommand("FG_WaitAN", CodegenHelper.AsExpression(channelCode));
        }

        /// <summary>
        /// Returns five path types to the base class, the same as the conditional steps.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                yield return PathType.BG1;
                yield return PathType.BG2;
                yield return PathType.FG;
                yield return PathType.Macro;
                yield return PathType.Subroutine;
            }
        }
    }

}
