namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;

    /// <summary>
    /// The stepsystem function label.
    /// </summary>
    internal class StepSystemFunctionLabel : StepSystemFunction
    {
        #region Fields

        /// <summary>
        /// 标签.
        /// </summary>
        private string label = "";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepSystemFunctionLabel"/> class.
        /// </summary>
        public StepSystemFunctionLabel()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 标签.
        /// </summary>
        /// <value>The label.
        /// </value>
        public string Label
        {
            get
            {
                return this.label;
            }

            set
            {
                // The label is stored lower-cased, so "Loop" and "LOOP" name the same label. A
                // null value throws here.
                this.label = value.ToLower();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Collect information.
        /// </summary>
        /// <param name="provider"> service provider
        /// </param>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        /// Validate path.
        /// </summary>
        /// <param name="ec">
        /// ec.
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
        /// nyasm code.
        /// </returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The prefix keeps generated labels apart from other assembly names. The label is
            // emitted in the same lower case as it was stored.
            return new NyasmLabel(RenderFormat.LABEL_PREFIX + this.label);
        }

        #endregion
    }
}
