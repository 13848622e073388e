namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;

    /// <summary>
    /// The stepsystem function wait d n.
    /// </summary>
    internal class StepSystemFunctionWaitDN : StepSystemFunction
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepSystemFunctionWaitDN"/> class.
        /// </summary>
        public StepSystemFunctionWaitDN()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Thread.
        /// </summary>
        public Operand Thread { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Collects informations.
        /// </summary>
        /// <param name="provider">provider.
        /// </param>
        public override void collectInformation(IServiceProvider provider)
        {
            // The per-thread flag depends on which thread runs the code that holds this wait.
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            // A subroutine is tested first, because IsBg1 and IsBg2 already answer from its usage
            // and would leave out the foreground of a subroutine that also runs in a background.
            if (this.FgPath is QCodeSubroutine)
            {
                // A subroutine may run in several threads, so it takes the flag of each thread
                // that uses it.
                var temp = this.FgPath as QCodeSubroutine;
                if (temp.UsedInBg1)
                {
                    configService.Set(ConfigId.BG1_WAITD_N);
                }

                if (temp.UsedInBg2)
                {
                    configService.Set(ConfigId.BG2_WAITD_N);
                }
                // FG_WAITD_N is set when the subroutine runs in the foreground, or has no
                // background use.
                if (temp.UsedInFg || !(temp.UsedInBg1 || temp.UsedInBg2))
                {
                    configService.Set(ConfigId.FG_WAITD_N);
                }
            }
            else if (this.IsBg1)
            {
                configService.Set(ConfigId.BG1_WAITD_N);
            }
            else if (this.IsBg2)
            {
                configService.Set(ConfigId.BG2_WAITD_N);
            }
            else
            {
                configService.Set(ConfigId.FG_WAITD_N);
            }

            // A wait with no Thread covers all threads and needs the ALL flag on top of the
            // per-thread flag above.
            if (this.Thread == null)
            {
                configService.Set(ConfigId.ALL_WAITD_N);
            }
        }

        /// <summary>
        /// Validates path.
        /// </summary>
        /// <param name="ec">ec.
        /// </param>
        /// <param name="provider">provider.
        /// </param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // An omitted thread is allowed and means all threads; only a given operand is checked.
            if (Thread != null)
            {
                var exception = ParameterRules.Apply(ParameterRules.IsThread(), Thread);
                exception.PopulateTo(ec);
            }
        }

        /// <summary>
        /// Codegens the text.
        /// </summary>
        /// <param name="provider">provider.
        /// </param>
        /// <returns>
        /// text.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The second argument is the thread number, or 3 when no thread was given, matching
            // the case that sets ALL_WAITD_N.
            return new NyasmCommand("M_QCI_WaitDN", new[] { (INyasmExpression)this.FBG, Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression((int)Thread.NumberValue) });
        }

        #endregion

        /// <summary>
        /// Gets the forbidden in paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Waiting is barred from init, restart, wake and sleep paths and from every
                // interrupt path.
                return new[] { PathType.Init, PathType.Restart, PathType.Wake, PathType.Sleep, PathType.InterruptBg1, PathType.InterruptBg2, PathType.InterruptFg, PathType.InterruptMDA };
            }
        }
    }
}
