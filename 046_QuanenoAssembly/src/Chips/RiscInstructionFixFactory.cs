using System;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Assembly.Chips
{
    /// <summary>
    /// Wraps each instruction of a chip's instruction set in the checks and encoding fixes that
    /// the chip needs. The register table of the NY8 chips is read once per factory.
    /// </summary>
    internal class RiscInstructionFixFactory
    {
        private NY8RegisterXmlSource _ny8Registers;

        public IRiscInstImpl Wrapper(IMaskRom body, IRiscInstImpl inst)
        {
            if (body is NY8MaskRom)
            {
                // The interrupt flag check is wrapped first, so the register checks are the outer
                // layers and reach it through base.Validate.
                inst = new Ny8IntfFix(inst);
                inst = new NY8InvalidRegisterFix(body.Id, inst, _ny8Registers ?? (_ny8Registers = new NY8RegisterXmlSource()));
                inst = new NY8_BCR_TMRH_Fix(body.Id, inst);
                inst = Ny8LvrDisableBCRFix.Decorate(inst);
                inst = Ny8LvrDisableCLRRFix.Decorate(inst);
                return inst;
            }

            // The port checks apply to the instructions with a port operand.
            if (HasPortOperand(inst))
            {
                var name = body.Id.ToString();
                if (name.StartsWith("NY6A", StringComparison.Ordinal))
                {
                    return new NY6AUnimplPortFix(inst);
                }
                if (name.StartsWith("NY6B", StringComparison.Ordinal))
                {
                    return new NY6BUnimplPortFix(inst);
                }
                if (name.StartsWith("NY6P", StringComparison.Ordinal) && body is IMicronMaskRom micron)
                {
                    return new NY6PUnimplPortFix(inst, micron);
                }
                if (body is NY9TMaskRom)
                {
                    return new NY9TUnimplPortFix(inst, body.Id);
                }
            }

            if (body.Id == MaskRomId.NY9UP08A && inst.Mnemonic.Equals("mpg", StringComparison.OrdinalIgnoreCase))
            {
                return new NY9UP08A_MpgFix(inst);
            }

            if (body is IxbeZoMaskRom && inst.Mnemonic.Equals("ampg", StringComparison.OrdinalIgnoreCase))
            {
                return new IxbeZo_AMPG_Fix(inst);
            }

            return inst;
        }

        private static bool HasPortOperand(IRiscInstImpl inst)
        {
            var operands = inst.GetOperands();
            return operands != null && operands.Any(operand => operand.Type == OperandType.Port);
        }
    }
}
