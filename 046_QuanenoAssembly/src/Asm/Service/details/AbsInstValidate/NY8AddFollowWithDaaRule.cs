/*
 * Warns with W32801 when a DAA instruction is not directly preceded by ADDAR, ADCAR, ADDIA or
 * ADCIA. The check runs only for mask ROMs flagged with the DAA hardware bug. It keeps one flag
 * between calls, so Validate must receive instructions in program order.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    internal class NY8AddFollowWithDaaRule : IAbsInstValidateRule
    {
        readonly IAssemblingContext context;
        readonly bool hasDAA_Bug;
        bool previousInstIsAdd;

        public NY8AddFollowWithDaaRule(IAssemblingContext context)
        {
            this.context = context;
            hasDAA_Bug = context.Config.GetMaskRom().ContainsBug(HardwareBug.DaaBug);
        }

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, Chips.IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            if (!hasDAA_Bug)
                return;
            if (IsDaaInstruction(inst))
            {
                if (!previousInstIsAdd)
                    context.AddMessage(srcLoc, MessageCode.W32801);
            }
            // The flag is updated after the DAA check so that it describes the previous
            // instruction when the next one arrives. Because the flag starts false, a DAA that
            // comes first is warned.
            previousInstIsAdd = IsAddInstruction(inst);
        }

        bool IsAddInstruction(Chips.IRiscInstruction inst)
        {
            var id = inst.Mnemonic.ToUpper();
            return id == "ADDAR" || id == "ADCAR" || id == "ADDIA" || id == "ADCIA";
        }

        bool IsDaaInstruction(Chips.IRiscInstruction inst)
        {
            return inst.Mnemonic.Equals("DAA", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
