/*
 * Compiles a step that starts one of four timers with a time value in microseconds.
 * collectInformation maps the timer name to a timer enum and marks the matching timer
 * configuration as used. validate reports unknown timer names and requires the time to be a single
 * constant between 64 and 256. codegen turns the stored enum into an index from 0 to 3 and emits
 * M_QCI_TmrEn with that index and the time. TimerValue is set only in collectInformation, so that
 * call must come before codegen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Syntax = Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Timer x on timer-value us
    /// TmrOn x timer-value Step-Header
    /// </summary>
    class StepSystemFunctionTmrOn : StepSystemFunction
    {

        public NameModel Timer { get; set; }

        /// <summary>
        /// Set by collectInformation from Timer's text; left unchanged when Timer is null or the
        /// name is not TMR0 to TMR3.
        /// </summary>
        private QCode.Timer TimerValue;

        public NumberModel TimeInUs { get; set; }

        #region ICodeGenStep 成员

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService pcs = provider.GetService<IProgramConfigService>();
            IOperandService os = provider.GetService<IOperandService>();
            if (Timer != null)
            {
                // ToUpper makes the match case-insensitive: "tmr2" selects Timer.Two and sets the
                // TIMER2 configuration; any other name sets nothing here and is reported by
                // validate.
                switch (Timer.Text.ToUpper())
                {
                    case "TMR0":
                        this.TimerValue = QCode.Timer.Zero;
                        pcs.Set(ConfigId.TIMER0);
                        break;
                    case "TMR1":
                        this.TimerValue = QCode.Timer.One;
                        pcs.Set(ConfigId.TIMER1);
                        break;
                    case "TMR2":
                        this.TimerValue = QCode.Timer.Two;
                        pcs.Set(ConfigId.TIMER2);
                        break;
                    case "TMR3":
                        this.TimerValue = QCode.Timer.Three;
                        pcs.Set(ConfigId.TIMER3);
                        break;
                }
            }
        }
        #endregion



        public override void validate(IServiceProvider provider)
        {
            IErrorCollect ec = provider.GetService<IErrorCollect>();
            IOptionService os = provider.GetService<IOptionService>();
            IProgramConfigService pcs = provider.GetService<IProgramConfigService>();
            if (Timer != null)
            {
                switch (Timer.Text.ToUpper())
                {
                    case "TMR0":
                    case "TMR1":
                    case "TMR2":
                    case "TMR3":
                        break;
                    default:
                        if (Timer != null)
                        {
                            ec.Add(Timer.Location, QCodeErrorId.INVALID_TIMER, Timer.Text);
                        }
                        break;
                }
            }
            // The time is wrapped in a new Operand carrying TimeInUs's location, so errors from
            // the rule chain point at the number in the source; PopulateTo then copies the
            // collected errors into the collector.
            var pcm = ParameterRules.Apply(
                /*条件3,应该在64-256us的范围内*/
                ParameterRules.Range(
                    /*条件1，必须是一个单个值的参数*/
                    ParameterRules.ExactOne(
                        /*条件2,必须是一个数字*/
                        ParameterRules.OfType(SymbolType.Constant)
                        ),
                    64, 256, "64us ~ 256us"),
                new Operand[] { new Operand(TimeInUs.Value) { Location = TimeInUs.Location } }
                );
            pcm.PopulateTo(ec);

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Example: Timer.Two yields 2; if no case matches, 0 is emitted.
            int timerValue = 0;
            switch (this.TimerValue)
            {
                case QCode.Timer.Zero:
                    timerValue = 0;
                    break;
                case QCode.Timer.One:
                    timerValue = 1;
                    break;
                case QCode.Timer.Two:
                    timerValue = 2;
                    break;
                case QCode.Timer.Three:
                    timerValue = 3;
                    break;
            }
            // Arguments are the timer index followed by the raw microsecond value.
            return new NyasmCommand("M_QCI_TmrEn", new INyasmExpression[] {   CodegenHelper.AsExpression(timerValue), CodegenHelper.AsExpression(TimeInUs.Value) });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.STEP_32k, PathType.STEP_1K, PathType.STEP_16K, PathType.STEP_2K, PathType.PERIODIC,  PathType.STEP_2K_LCD, PathType.STEP_1K_LCD, PathType.STEP_16K_LCD, PathType.PERIODIC_LCD };
            }
        }
    }
}
