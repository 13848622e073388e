/*
 * Models a ResumeA statement with an optional channel. collectInformation marks a channel of 1 to
 * 8 in the program config. validate requires that a plain PlayA flag was recorded for FG, BG1 or
 * BG2 before it checks the channel and interrupt use. codegen emits one ResumeA command whose
 * single operand is the channel, or 0 when none is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepResumeA : StepSystemFunction
    {
        public StepResumeA()
        {
        }

        public NY9TOperand Channel
        {
            get;
            set;
        }

        /// <summary>
        /// Only channels 1 to 8 set an ACTION_MARK flag, the same flags StepPlayA sets; other
        /// numbers set nothing here.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();

            if (this.Channel != null)
            {
                switch (Channel.NumberValue)
                {
                    case 1:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH1);
                        }
                        break;
                    case 2:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH2);
                        }
                        break;
                    case 3:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH3);
                        }
                        break;
                    case 4:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH4);
                        }
                        break;
                    case 5:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH5);
                        }
                        break;
                    case 6:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH6);
                        }
                        break;
                    case 7:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH7);
                        }
                        break;
                    case 8:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH8);
                        }
                        break;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();

            // StepPlayA.collectInformation sets these flags only in plain PlayA mode, not for
            // PlayAS. This check sees them only after that collection pass has run.
            if (!config.IsSet(ConfigId.FG_PLAYA) &&
                !config.IsSet(ConfigId.BG1_PLAYA) &&
                !config.IsSet(ConfigId.BG2_PLAYA))
            {
                ec.Add(this.Location, QCodeErrorId.UseResumeAWithoutPlayA, "PlayA");
                // Returning early skips the channel and interrupt checks, so a step that fails
                // here reports only this one error.
                return;
            }

            if (this.Channel != null)
            {
                ParameterRules.Apply(NY9TParameterRules.IsChannel(Enumerable.Range(1, 8), "1 ~ 8"), Channel).PopulateTo(ec);
            }

            if (this.InInterrupt)
            {
                ec.Add(this.Location, QCodeErrorId.InterruptFobiddenStatement, "ResumeA");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A missing channel is emitted as 0; a given channel is emitted as its number
            // unchanged.
            return new NyasmCommand("ResumeA", new INyasmExpression[] { 
                        this.Channel == null ? 
                                ((int)0).AsExpression() : this.Channel.NumberValue.AsExpression()
            });
        }

        /// <summary>
        /// The same five forbidden path kinds as StepPlayA, built as a new array on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new PathType[] { PathType.AbnormalMonitor, PathType.FgRoutine, PathType.BgRoutine_1, PathType.BgRoutine_2, PathType.MonitorRoutine }; }
        }
    }
}
