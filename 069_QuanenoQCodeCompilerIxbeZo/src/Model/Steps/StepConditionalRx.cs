using System;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Conditional step that compares the received IR code with a constant value.
    /// </summary>
    internal class StepConditionalRx : StepConditionalBase
    {
        public int Value
        {
            get;
            set;
        }

        public ConditionalOpType OpType
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            provider.GetService<IProgramConfigService>().Set(ConfigId.IR_RX);
        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            base.validate(provider);
            var options = provider.GetService<IOptionService>();

            // The compared code must fit the configured IR resolution, as for IR receive paths.
            var max = -1;
            if (IrBit.Bits4.Equals(options.GetValue(OptionId.IR_RESOLUTION))) max = 15;
            else if (IrBit.Bits8.Equals(options.GetValue(OptionId.IR_RESOLUTION))) max = 255;
            else if (IrBit.Bits12.Equals(options.GetValue(OptionId.IR_RESOLUTION))) max = 4095;
            else if (IrBit.Bits16.Equals(options.GetValue(OptionId.IR_RESOLUTION))) max = 65535;
            if (max >= 0 && (Value < 0 || Value > max))
            {
                ec.Add(Location, QCodeErrorId.InvalidIrCode, max.ToString());
            }

            // Receiving needs IR receive to be enabled.
            if (QCode.IR.Unused.Equals(options.GetValue(OptionId.IR)) || QCode.IR.PlayOnly.Equals(options.GetValue(OptionId.IR)))
            {
                ec.Add(Location, QCodeErrorId.RequiresReceiveEnabled);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var code = new NyasmCodeCollection();
            if (OpType == ConditionalOpType.Equal)
            {
                //M_QCI_JmpRxEquDat FBG, value, true_path_label
                code.AddCode(new NyasmCommand("M_QCI_JmpRxEquDat",
                    new NyasmExpressionCollection()
                        .Add(FBG, CodegenHelper.AsExpression(Value))
                        .Add(TruePathLabel(provider, TruePath.Text))));
            }
            else if (OpType == ConditionalOpType.NotEqual)
            {
                //M_QCI_JmpRxNeqDat FBG, value, true_path_label
                code.AddCode(new NyasmCommand("M_QCI_JmpRxNeqDat",
                    new NyasmExpressionCollection()
                        .Add(FBG, CodegenHelper.AsExpression(Value))
                        .Add(TruePathLabel(provider, TruePath.Text))));
            }
            // The false path follows the jump, so it runs when the jump is not taken.
            codegenFalsePath(code, provider);
            return code;
        }
    }
}
