/*
 * Warns W32800 when a movar writes to register 29 or 30, and only on chips whose body is G0020; on
 * every other chip the rule does nothing.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NY8OsccalRule : ValidateRule
    {
        private readonly IRiscInstruction movar;
        private bool skip;

        public NY8OsccalRule(LinkContext context) : base(context)
        {
            var chip = MicronChipManager.GetChip(context.IcBody.Id);
            var instSet = (RiscInstructionSet)chip.InstructionSet;
            movar = instSet.Get("movar");
            // The chip body is checked once here, so each later call only tests the flag.
            skip = !(chip.Body == Quaneno.Core.MaskRomId.G0020);
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            if (skip)
            {
                return;
            }

            if (IsInstruction(movar, code))
            {
                var reg = GetOperand1(movar, code);
                if (reg == 29 || reg == 30)
                {
                    RelocError(sectionOffset + offset, MessageCode.W32800);
                }
            }
        }
    }
}
