namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;

    /// <summary>
    /// The stepsystem function debounce time.
    /// </summary>
    internal class StepDebounceTime : StepSystemFunction, IStepDebounceTime
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepDebounceTime"/> class.
        /// </summary>
        public StepDebounceTime()
        {
        }

        #endregion

        /// <summary>
        /// Gets a time.
        /// </summary>
        public int Time { get; set; }

        /// <summary>
        /// Gets the forbidden in paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Setting debounce time is barred from init, restart, wake and sleep paths and
                // from every interrupt path.
                return new[] { PathType.Init, PathType.Restart, PathType.Wake, PathType.Sleep, PathType.InterruptBg1, PathType.InterruptBg2, PathType.InterruptFg, PathType.InterruptMDA };
            }
        }

        /// <summary>
        /// Collects information.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            // This step sets both the direct and the matrix key debounce, so it needs both
            // firmware features.
            configService.Set(ConfigId.MATRIX_DEBOUNCE);
            configService.Set(ConfigId.DIRECT_DEBOUNCE);
        }

        /// <summary>
        /// Validates the path.
        /// </summary>
        /// <param name="ec">
        /// The errors.
        /// </param>
        /// <param name="provider">
        /// The service provider.
        /// </param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            // Time may be at most 1000000. Larger values are reported and not clamped, and codegen
            // still runs on the raw value.
            if (this.Time > 1000000)
            {
                ec.Add(this.Location, QCodeErrorId.TimeParamTooLarge);
            }
        }

        /// <summary>
        /// Codegens the text.
        /// </summary>
        /// <param name="serviceProvider">
        /// The service provider.
        /// </param>
        /// <returns>
        /// Return text.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // Time is divided by 1000 with integer division, which truncates; for example 25999
            // gives 25. The same value goes to the direct key macro first and then to the matrix
            // key macro.
            return new NyasmCodeCollection()
                .AddCode(new NyasmCommand(
                    "M_QCI_SetDKeyDb",
                    CodegenHelper.AsExpression(this.Time / 1000)
                    ))
                .AddCode(new NyasmCommand(
                    "M_QCI_SetMKeyDb",
                    CodegenHelper.AsExpression(this.Time / 1000)
                    ));
        }
    }
}
