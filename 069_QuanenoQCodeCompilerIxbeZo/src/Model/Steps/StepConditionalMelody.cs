using System;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
    /// <summary>
    /// PlayM再生中に分岐する文の条件分岐を表現したクラス
    /// </summary>
    internal class StepConditionalMelody : StepConditionalBase {

        public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();

            base.validate(provider);

            // The test reads PlayM state, so some PlayM configuration must be enabled.
            var config = provider.GetService<IProgramConfigService>();
            if (!config.IsAnySet(CompositeConfigId.PLAYM)) {
                errors.Add(
                    this.Location,
                    QCodeErrorId.CommandRequiredConfiguration_0_1,
                    "PlayM"
                );
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            var code = new NyasmCodeCollection();
            code.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpMidPlay",
                    new NyasmExpressionCollection()
                        .Add(FBG)
                        .Add(TruePathLabel(provider, TruePath.Text))
                )
            );
            // The false path follows the jump, so it runs when the jump is not taken.
            codegenFalsePath(code, provider);
            return code;
        }
    }
}
