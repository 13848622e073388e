/*
 * Moves the first section to address 0 and starts it with a 4-byte jump to F_FT_Test, plus 0xFF,
 * 0x03 filler up to the requested address. SectionCreatingHook records that address and returns 0.
 * The next SectionCreatedHook emits the jump, its relocation and the filler, and adds E00203 when
 * Package_Test_End lies beyond 0x10000. Both flags limit this to once until Reset.
 */
using System.Collections.Generic;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    /// <summary>
    /// NY6 variant; same layout as IxbeZo, differing only in the opcode base of the jump.
    /// </summary>
    class ResetVectorModNY6 : IResetVectorMod
    {
        const int JUMP_INST_LEN_IN_BYTE = 4;
        const string TEST_CODE_LABEL = "F_FT_Test";
        const string TEST_CODE_END_LABEL = "Package_Test_End";

        private IResetVectorModAsmService asmService;
        private bool hasModified = false;
        private int paddingAfterVector = 0;
        private bool waitFinish = false;

        public ResetVectorModNY6(IResetVectorModAsmService asmService)
        {
            this.asmService = asmService;
        }

        public void Reset()
        {
            this.hasModified = false;
            this.waitFinish = false;
            this.paddingAfterVector = 0;
        }

        public void SectionCreatedHook(int address)
        {
            if (this.hasModified)
            {
                return;
            }

            if (this.waitFinish)
            {
                this.waitFinish = false;
            }

            // Set before emitting, so later sections pass through both hooks unchanged.
            this.hasModified = true;

            int pointTo = this.asmService.GetAddressOfLabel(TEST_CODE_LABEL);
            byte[] opcode = this.GenerateJumpInstTo(pointTo);
            this.asmService.AddOpCode(opcode);
            this.asmService.AddRelocation(TEST_CODE_LABEL);
            for (int i = 0; i < paddingAfterVector; i += 2)
            {
                this.asmService.AddOpCode(new byte[] { 0xFF, 0x03 });
            }

            // When the test label is at 0, as after a failed lookup, the end check is skipped.
            if (pointTo > 0 && this.asmService.GetAddressOfLabel(TEST_CODE_END_LABEL) > 0x10000)
            {
                this.asmService.AddError(MessageCode.E00203);
            }
        }

        public int SectionCreatingHook(int address)
        {
            if (this.hasModified || this.waitFinish)
            {
                return address;
            }

            this.waitFinish = true;
            if (address >= 0)
            {
                this.paddingAfterVector = address;
            }

            // Example: address 0x8 leaves padding 4, so the jump and two filler words end at 0x8.
            // Below 0x8, the whole address is kept as padding.
            if (this.paddingAfterVector >= 0x8)
            {
                this.paddingAfterVector -= JUMP_INST_LEN_IN_BYTE;
            }

            return 0;
        }

        private byte[] GenerateJumpInstTo(int addr)
        {
            var buf = new List<byte>();

            // & binds tighter than |, so this is 0x200 | ((addr >> 10) & 0x3F), and address bits
            // above 15 are not encoded. Example: addr 0x1234 gives words 0x204 and 0x234, stored
            // as 04 02 34 02.
            int v0_15 = 0x200 | (addr >> 10) & 0b111111;
            int v16_21 = addr & 0b1111111111;

            buf.Add((byte)(v0_15));
            buf.Add((byte)(v0_15 >> 8));
            buf.Add((byte)(v16_21));
            buf.Add((byte)(v16_21 >> 8));

            return buf.ToArray();
        }
    }
}
