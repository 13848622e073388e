namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Validators;

    /// <summary>
    /// The stepsystem function stop d.
    /// </summary>
    internal class StepSystemFunctionStopD : StepSystemFunction
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepSystemFunctionStopD"/> class.
        /// </summary>
        public StepSystemFunctionStopD()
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
        /// <param name="provider"> provider.
        /// </param>
        public override void collectInformation(IServiceProvider provider)
        {
            // Records which firmware stop routines the program needs. A null Thread means every
            // thread may be stopped, so all three flags are set.
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            if (Thread == null)
            {
                configService.Set(ConfigId.STOPD_FG);
                configService.Set(ConfigId.STOPD_BG1);
                configService.Set(ConfigId.STOPD_BG2);
            }
            else
            {
                // The thread number is truncated to int. 0 selects the foreground flag, and 1 and
                // 2 select the background flags. Any other value sets no flag here; validate
                // reports it.
                switch ((int)Thread.NumberValue)
                {
                    case 0:
                        configService.Set(ConfigId.STOPD_FG);
                        break;
                    case 1:
                        configService.Set(ConfigId.STOPD_BG1);
                        break;
                    case 2:
                        configService.Set(ConfigId.STOPD_BG2);
                        break;
                }
            }
        }

        /// <summary>
        /// Validates path.
        /// </summary>
        /// <param name="ec"> ec.
        /// </param>
        /// <param name="provider"> provider.
        /// </param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // An omitted thread is allowed and stands for all threads, so only a given operand is
            // checked against the thread rule.
            if (Thread != null)
            {
                var exception = ParameterRules.Apply(ParameterRules.IsThread(), Thread);
                exception.PopulateTo(ec);
            }
        }

        /// <summary>
        /// Codegens the text.
        /// </summary>
        /// <param name="provider"> provider.
        /// </param>
        /// <returns>
        /// text.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The second argument is the thread number, or 3 when no thread was given. That is the
            // same case in which collectInformation sets all three stop flags.
            return new NyasmCommand("M_QCI_StopD", new[] { (INyasmExpression)this.FBG, Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression((int)Thread.NumberValue) });
        }

        #endregion

        /// <summary>
        /// Gets the forbidden in paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // The step is barred from init, restart, wake and sleep paths and from every
                // interrupt path.
                return new[] { PathType.Init, PathType.Restart, PathType.Wake, PathType.Sleep, PathType.InterruptBg1, PathType.InterruptBg2, PathType.InterruptFg, PathType.InterruptMDA };
            }
        }
    }
}
