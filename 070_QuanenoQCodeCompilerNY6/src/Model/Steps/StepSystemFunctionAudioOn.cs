namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;

    /// <summary>
    /// The stepsystem function audio on.
    /// </summary>
    internal class StepSystemFunctionAudioOn : StepSystemFunction
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepSystemFunctionAudioOn"/> class.
        /// </summary>
        public StepSystemFunctionAudioOn()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Collect information
        /// </summary>
        /// <param name="provider"> provider</param>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        /// Validate path.
        /// </summary>
        /// <param name="ec">
        /// The ec.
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
        /// <param name="provider">
        /// provider.
        /// </param>
        /// <returns>
        /// The text.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The macro takes no arguments and needs no config flag, so collectInformation and
            // validate have nothing to do.
            return new NyasmCommand("M_QCI_AudioOn");
        }

        #endregion

        /// <summary>
        /// Gets the forbidden in paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Switching audio on is barred from init, restart, wake and sleep paths and from
                // every interrupt path.
                return new[] { PathType.Init, PathType.Restart, PathType.Wake, PathType.Sleep, PathType.InterruptBg1, PathType.InterruptBg2, PathType.InterruptFg, PathType.InterruptMDA };
            }
        }
    }
}
