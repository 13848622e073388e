/*
 * Checks sfunr instructions against the access rights of the chip's S-page registers. An sfunr on
 * a write-only register is error E00205, and one on a register marked both write-only and
 * read-write gets warning W32799. The register map is loaded from the chip's register XML the
 * first time an sfunr is seen.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NY8SfunrRule : ValidateRule
    {
        private readonly IRiscInstruction sfunr;
        private bool alreadyInit;
        /// <summary>
        /// Maps each S-page register address to its access right; if an address repeats, the last
        /// entry wins.
        /// </summary>
        private readonly Dictionary<int, SPageAccessRight> accessRightMap = new Dictionary<int, SPageAccessRight>();

        public NY8SfunrRule(LinkContext context) : base(context)
        {
            var chip = MicronChipManager.GetChip(context.IcBody.Id);
            var instSet = (RiscInstructionSet)chip.InstructionSet;
            sfunr = instSet.Get("sfunr");
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            if (IsInstruction(sfunr, code))
            {
                this.Initial();
                int sfun = GetOperand1(sfunr, code);
                if (accessRightMap.TryGetValue(sfun, out var accessRight))
                {
                    if (accessRight == SPageAccessRight.WO)
                    {
                        RelocError(sectionOffset + offset, MessageCode.E00205);
                    }
                    else if (accessRight == (SPageAccessRight.WO | SPageAccessRight.RW))
                    {
                        RelocError(sectionOffset + offset, MessageCode.W32799);
                    }
                }
            }
        }

        private void Initial()
        {
            if (alreadyInit)
            {
                return;
            }

            // The flag is set before the undefined-chip check, so an undefined chip never loads
            // registers, the map stays empty and sfunr never reports anything.
            alreadyInit = true;
            if (context.IcBody.Id == Quaneno.Core.MaskRomId.Undefined)
            {
                return;
            }

            var factory = new NY8RegisterXmlSource();
            var regIc = factory.LoadIc(context.IcBody.Id);
            foreach (var reg in regIc.Registers)
            {
                if (reg.Page == "S")
                {
                    this.accessRightMap[reg.Address] = reg.Access;
                }
            }
        }
    }
}
