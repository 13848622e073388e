using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Reads the received infrared code into up to four targets (ReadRx / IrRx). Null operands
    /// are skipped. Each target is an 8-bit variable, or a bit array whose l and h registers take
    /// two slots, low first; the list is padded with unused markers up to four entries, as for the
    /// serial receive step (M_QCI_ReadRx op0L, op0H, ...).
    /// </summary>
    internal class StepSystemFunctionReadRx : StepSystemFunction
    {
        public Operand TargetOp0 { get; set; }
        public Operand TargetOp1 { get; set; }
        public Operand TargetOp2 { get; set; }
        public Operand TargetOp3 { get; set; }

        private IEnumerable<Operand> Targets
        {
            get { return new[] { TargetOp0, TargetOp1, TargetOp2, TargetOp3 }.Where(o => o != null); }
        }

        /// <summary>
        /// Registers the operands and marks IR receive as used, even when validation later
        /// rejects the step.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var ops = provider.GetService<IOperandService>();
            foreach (var op in Targets) ops.FindOperand(op);
            provider.GetService<IProgramConfigService>().Set(ConfigId.IR_RX);
        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            var os = provider.GetService<IOptionService>();
            var ops = provider.GetService<IOperandService>();

            foreach (var op in Targets) ops.ValidateOperand(provider, op);

            // Receiving needs the IR option set to a receiving mode.
            var ir = os.IsOptionSet(OptionId.IR) ? os.GetValue(OptionId.IR) : null;
            if (ir == null || !(IR.Receive.Equals(ir) || IR.Both.Equals(ir)))
            {
                ec.Add(Location, QCodeErrorId.RequiresReceiveEnabled);
            }

            // The received code is at most 16 bits wide, less with a smaller IR resolution.
            int szmax = 16;
            if (IrBit.Bits4.Equals(os.GetValue(OptionId.IR_RESOLUTION))) szmax = 4;
            else if (IrBit.Bits8.Equals(os.GetValue(OptionId.IR_RESOLUTION))) szmax = 8;
            else if (IrBit.Bits12.Equals(os.GetValue(OptionId.IR_RESOLUTION))) szmax = 12;

            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(SymbolType.Variable, SymbolType.BitArray), szmax),
                Targets).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var arguments = new List<INyasmExpression>();
            foreach (var op in Targets)
            {
                if (op.Type == SymbolType.BitArray)
                {
                    arguments.Add(CodegenHelper.AsExpression(op.RegisterValue + "l"));
                    arguments.Add(CodegenHelper.AsExpression(op.RegisterValue + "h"));
                }
                else
                {
                    arguments.Add(CodegenHelper.AsExpression(op.RegisterValue));
                }
            }
            while (arguments.Count < 4)
            {
                arguments.Add(FirmwareApi.RamNoUsed);
            }
            return new NyasmCommand(FirmwareApi.ReadIrRx, arguments);
        }

        /// <summary>
        /// Reads are kept out of the interrupt paths, like the serial receive read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return forbiddenPathFor.Stop; }
        }
    }
}
