/*
 * Compiles a jump to a named label, choosing commands by which path holds the label (foreground
 * QCodePath, QCodeBgPath1 or QCodeBgPath2) and which path the step runs in. validate checks the
 * label service for the name, and codegen fetches the label to learn its parent path.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Linq;

    using Quaneno.QCode.Compiler.CodeGen.Nyasm;


    using Services;

    using Model;
    using Model.Paths;

    using Validators;


    internal class StepSystemFunctionJumpLabel : StepSystemFunction {
        public StepSystemFunctionJumpLabel() {
        }
        public override void collectInformation(IServiceProvider provider) {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            ILabelService service = provider.GetService<ILabelService>();
            // The name is looked up in lower case, the form in which StepSystemFunctionLabel
            // stores its label.
            if (!service.Contains(this.Name.ToLower())) {
                ec.Add(this.Location, QCodeErrorId.J_LABEL_MISSING, this.Name);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider) {
            ILabelService labelService = provider.GetService<ILabelService>();
            Quaneno.QCode.Compiler.Model.QCodeLabel label = labelService.GetLabel(this.Name);
            String labelName = RenderFormat.LABEL_PREFIX + this.Name;
            NyasmCodeCollection codes = new NyasmCodeCollection();
            // Within the same path a direct Jump is emitted; across paths the target is started
            // with Play and M_QCI_End then ends the current path, numbered 0 for foreground, 1 for
            // BG1 and 2 for BG2. Example: a step in BG2 jumping to a foreground label emits FgPlay
            // then End 2.
            if (label.ParentPath is QCodePath) {
                if (this.IsFg) {
                    codes.AddCode(new NyasmCommand("M_QCI_FgJump", new NyasmIdentifierExpression(labelName)));
                }else if (this.IsBg1) {
                    codes.AddCode(new NyasmCommand("M_QCI_FgPlay", new NyasmIdentifierExpression(labelName)));
                    codes.AddCode(new NyasmCommand("M_QCI_End", new NyasmNumberExpression(1)));
                }else if (this.IsBg2) {
                    codes.AddCode(new NyasmCommand("M_QCI_FgPlay", new NyasmIdentifierExpression(labelName)));
                    codes.AddCode(new NyasmCommand("M_QCI_End", new NyasmNumberExpression(2)));
                }
            }else if (label.ParentPath is QCodeBgPath1) {
                if (this.IsFg) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(labelName)));
                    codes.AddCode(new NyasmCommand("M_QCI_End", new NyasmNumberExpression(0)));
                }else if (this.IsBg1) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Jump", new NyasmIdentifierExpression(labelName)));
                }else if (this.IsBg2) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG1Play", new NyasmIdentifierExpression(labelName)));
                    codes.AddCode(new NyasmCommand("M_QCI_End", new NyasmNumberExpression(2)));
                }
            }else if (label.ParentPath is QCodeBgPath2) {
                if (this.IsFg) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(labelName)));
                    codes.AddCode(new NyasmCommand("M_QCI_End", new NyasmNumberExpression(0)));
                }else if (this.IsBg1) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Play", new NyasmIdentifierExpression(labelName)));
                    codes.AddCode(new NyasmCommand("M_QCI_End", new NyasmNumberExpression(1)));
                }else if (this.IsBg2) {
                    codes.AddCode(new NyasmCommand("M_QCI_BG2Jump", new NyasmIdentifierExpression(labelName)));
                }
            }
            // If the parent path is none of the three types, or the step runs in none of the three
            // paths, the collection is returned empty.
            return codes;
        }
    }
}
