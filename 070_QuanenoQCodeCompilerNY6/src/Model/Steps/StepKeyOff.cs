namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;
    using Quaneno.QCode.Compiler.NY6.Services;

    /// <summary>
    /// The stepsystem function key off.
    /// </summary>
    internal class StepKeyOff : Step
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepKeyOff"/> class.
        /// </summary>
        public StepKeyOff()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Collect information.
        /// </summary>
        /// <param name="provider"> provider.
        /// </param>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService programConfigService = provider.GetService<IProgramConfigService>();
            // Key-off records the same KEY_ON config flag as the key-on step.
            programConfigService.Set(ConfigId.KEY_ON);
        }

        /// <summary>
        /// Validate path.
        /// </summary>
        /// <param name="ec"> ec.
        /// </param>
        /// <param name="provider">
        /// provider.
        /// </param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Codegen the text.
        /// </summary>
        /// <param name="provider"> provider.
        /// </param>
        /// <returns>
        /// nyasm code.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The macro takes no arguments.
            return new NyasmCommand("M_QCI_KeyOff");
        }

        #endregion

        /// <summary>
        /// Gets the forbidden in paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Turning keys off is barred from init, restart, wake and sleep paths and from
                // every interrupt path.
                return new[] { PathType.Init, PathType.Restart, PathType.Wake, PathType.Sleep, PathType.InterruptBg1, PathType.InterruptBg2, PathType.InterruptFg, PathType.InterruptMDA };
            }
        }
    }
}
