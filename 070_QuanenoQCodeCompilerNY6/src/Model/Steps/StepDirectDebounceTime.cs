namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;

    /// <summary>
    /// The stepsystem function direct debounce time.
    /// </summary>
    internal class StepDirectDebounceTime : StepSystemFunction, IStepDebounceTime
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepDirectDebounceTime"/> class.
        /// </summary>
        public StepDirectDebounceTime()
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
                // Setting direct debounce time is barred from init, restart, wake and sleep paths
                // and from every interrupt path.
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
            // Only the direct key debounce feature is needed, unlike the combined debounce step.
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
            // Time may be at most 1000000. Larger values are reported but not clamped.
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
            // Integer division truncates, so for example 1500 gives 1, and any Time below 1000
            // gives 0.
            return new NyasmCommand("M_QCI_SetDKeyDb", new[] { CodegenHelper.AsExpression(this.Time / 1000) });
        }
    }
}
