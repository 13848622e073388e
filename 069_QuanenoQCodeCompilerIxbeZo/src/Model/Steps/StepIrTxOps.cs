using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Sends an infrared code. A number goes out through M_QCI_TxByDat FBG, value; otherwise the
    /// variable registers are passed to M_QCI_TxByVar FBG, regs..., low register first.
    /// </summary>
    internal class StepIrTxOps : StepSystemFunction
    {
        private readonly List<Operand> ops = new List<Operand>();

        public StepIrTxOps Add(Operand op) { ops.Add(op); return this; }

        public IEnumerable<Operand> Operands { get { return ops; } }

        /// <summary>
        /// Marks IR transmit for every thread the step may run in; a subroutine marks each thread
        /// that uses it.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var operand = provider.GetService<IOperandService>();
            var pc = provider.GetService<IProgramConfigService>();
            ops.ForEach(o => operand.FindOperand(o));

            if (ParentPath is QCodeSubroutine)
            {
                var f = (QCodeSubroutine)ParentPath;
                if (f.UsedInBg1) pc.Set(ConfigId.IR_TX_BG1);
                if (f.UsedInBg2) pc.Set(ConfigId.IR_TX_BG2);
                if (f.UsedInFg) pc.Set(ConfigId.IR_TX_FG);
            }
            else if (IsBg1) pc.Set(ConfigId.IR_TX_BG1);
            else if (IsBg2) pc.Set(ConfigId.IR_TX_BG2);
            else pc.Set(ConfigId.IR_TX_FG);
        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            var option = provider.GetService<IOptionService>();
            var operands = provider.GetService<IOperandService>();

            ops.ForEach(o => operands.ValidateOperand(provider, o));

            // Transmit needs the IR option set to a transmitting mode.
            var ir = option.IsOptionSet(OptionId.IR) ? option.GetValue(OptionId.IR) : null;
            if (ir == null || !(IR.Transmit.Equals(ir) || IR.Both.Equals(ir)))
            {
                ec.Add(Location, QCodeErrorId.DISABLED_IR_TX_BECAUSE_OF_IR_OPTION);
            }

            // When the resolution is unset, the limits default to 16 bits, up to 65535.
            int max = 65535; int bits = 16;
            if (IrBit.Bits4.Equals(option.GetValue(OptionId.IR_RESOLUTION))) { max = 15; bits = 4; }
            else if (IrBit.Bits8.Equals(option.GetValue(OptionId.IR_RESOLUTION))) { max = 255; bits = 8; }
            else if (IrBit.Bits12.Equals(option.GetValue(OptionId.IR_RESOLUTION))) { max = 4095; bits = 12; }

            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(
                        ParameterRules.Or(ParameterRules.Range(ParameterRules.OfType(SymbolType.Number), 0, max)),
                        SymbolType.Variable, SymbolType.BitArray), bits),
                ops).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A numeric operand wins: only the first number is sent.
            var number = ops.FirstOrDefault(o => o.Type == SymbolType.Number);
            if (number != null)
            {
                return new NyasmCommand(FirmwareApi.IrTxEquData,
                    new NyasmExpressionCollection().Add(FBG, CodegenHelper.AsExpression(number.NumberValue)));
            }

            // Operands are written lowest first (the source lists them high to low).
            var args = new NyasmExpressionCollection().Add(FBG);
            foreach (var o in ops.AsEnumerable().Reverse())
            {
                if (o.Type == SymbolType.BitArray)
                {
                    args.Add(CodegenHelper.AsExpression(o.RegisterValue + "l"));
                    args.Add(CodegenHelper.AsExpression(o.RegisterValue + "h"));
                }
                else
                {
                    args.Add(CodegenHelper.AsExpression(o.RegisterValue));
                }
            }
            return new NyasmCommand(FirmwareApi.IrTxEquVar, args);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return forbiddenPathFor.Stop; }
        }
    }
}
