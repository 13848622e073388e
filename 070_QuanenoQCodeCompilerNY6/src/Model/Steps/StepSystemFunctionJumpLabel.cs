/*
 * Compiles a jump to a named label into firmware commands. The command is chosen by two things:
 * which kind of path owns the label, and which thread the jumping step runs in. validate checks
 * through the label service that the label exists, and codegen looks the label up again to read
 * its ParentPath. Staying in the same thread gives a single jump command. Crossing to another
 * thread starts the target path there with a Play command and then ends the current thread.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using System;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;

    /// <summary>
    /// The stepsystem function jump label.
    /// </summary>
    internal class StepSystemFunctionJumpLabel : StepSystemFunction
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepSystemFunctionJumpLabel"/> class.
        /// </summary>
        public StepSystemFunctionJumpLabel()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Collect informations.
        /// </summary>
        /// <param name="provider"> provider.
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
            ILabelService labelService = provider.GetService<ILabelService>();
            // The existence check uses the lowercased name, and a missing label is reported with
            // the name as written.
            if (!labelService.Exists(this.Name.ToLower()))
            {
                ec.Add(this.Location, QCodeErrorId.InvalidLabel, this.Name);
            }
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
            ILabelService labelService = provider.GetService<ILabelService>();
            // Here the name is passed without lowering, and the emitted target is LABEL_PREFIX
            // followed by the name as written.
            QCodeLabel label = labelService.Get(this.Name);
            NyasmCodeCollection result = new NyasmCodeCollection();

            // QCodePath is handled as the foreground owner. For example, a step in BG1 jumping to
            // a foreground label yields FGPlay on that label followed by End for BG1.
            if (label.ParentPath is QCodePath)
            {
                if (this.IsFg)
                {
                    // A same-thread foreground jump uses FgJump with no End afterwards.
                    result.AddCode(new NyasmCommand("M_QCI_FgJump", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)));
                }
                else if (this.IsBg1)
                {
                    result.AddCode(new NyasmCommand("M_QCI_FGPlay", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)))
                          .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1));
                }
                else if (this.IsBg2)
                {
                    result.AddCode(new NyasmCommand("M_QCI_FGPlay", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)))
                          .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2));
                }
            }
            else if (label.ParentPath is QCodeBgPath1)
            {
                // Jumping from another thread to a BG1 label starts BG1 at the label, then ends
                // the thread the step runs in, FG or BG2.
                if (this.IsFg)
                {
                    result.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)))
                          .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG));
                }
                else if (this.IsBg1)
                {
                    result.AddCode(new NyasmCommand("M_QCI_BG1Jump", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)));
                }
                else if (this.IsBg2)
                {
                    result.AddCode(new NyasmCommand("M_QCI_BG1Play", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)))
                          .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2));
                }
            }
            else if (label.ParentPath is QCodeBgPath2)
            {
                // This mirrors the BG1 case: BG2Jump when already in BG2, otherwise BG2Play
                // followed by End for the calling thread.
                if (this.IsFg)
                {
                    result.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)))
                          .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG));
                }
                else if (this.IsBg1)
                {
                    result.AddCode(new NyasmCommand("M_QCI_BG2Play", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)))
                          .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1));
                }
                else if (this.IsBg2)
                {
                    result.AddCode(new NyasmCommand("M_QCI_BG2Jump", CodegenHelper.AsExpression(RenderFormat.LABEL_PREFIX + this.Name)));
                }
            }

            // If the owner is none of these three path types, or no thread flag is set, the
            // collection is returned empty.
            return result;
        }

        #endregion
    }
}
