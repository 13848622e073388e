namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;
    using Quaneno.QCode.Compiler.NY6.Services;

    /// <summary>
    /// The stepsystem function break fg.
    /// </summary>
    internal class StepSystemFunctionBreakFG : StepSystemFunction
    {
        #region Public Methods and Operators

        /// <summary>
        /// Collects information.
        /// </summary>
        /// <param name="provider">
        /// provider.
        /// </param>
        public override void collectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // Every break needs the break feature and the stop routine of the thread running it.
            configService.Set(ConfigId.BREAK_FG);
            if (this.IsBg1)
            {
                configService.Set(ConfigId.STOPD_BG1);
            }
            else if (this.IsBg2)
            {
                configService.Set(ConfigId.STOPD_BG2);
            }
            else
            {
                configService.Set(ConfigId.STOPD_FG);
            }
        }

        /// <summary>
        /// Validates path.
        /// </summary>
        /// <param name="ec">
        /// ec.
        /// </param>
        /// <param name="provider">
        /// provider.
        /// </param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // A break is reported inside interrupts, and also when the step runs in the
            // foreground.
            if (this.InInterrupt)
            {
                ec.Add(this.Location, QCodeErrorId.InInterrupt, "Break");
            }

            if (this.IsFg)
            {
                ec.Add(this.Location, QCodeErrorId.BreakFGInBG, this.Name);
            }
        }

        /// <summary>
        /// Codegens the text.
        /// </summary>
        /// <param name="provider">
        /// provider.
        /// </param>
        /// <returns>
        /// nyasm code.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The macro takes no arguments. No forbidden-path list is overridden here, so
            // placement rests on the checks in validate.
            return new NyasmCommand("M_QCI_Break");
        }

        #endregion
    }
}
