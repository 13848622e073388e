/*
 * Moves the first section to address 0 and fills its start with a jump to F_FT_Test followed by
 * filler words. SectionCreatingHook runs for the first section, remembers the requested address as
 * padding and returns 0. The following SectionCreatedHook emits the jump, its relocation and the
 * padding, then checks the end label. The two flags make this happen once until Reset.
 */
using System.Collections.Generic;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    /// <summary>
    /// Reset vector jump for IxbeZo: a single two-word instruction, then a check that the test
    /// code ends within 64K.
    /// </summary>
    class ResetVectorModIxbeZo : IResetVectorMod
    {
        const int JUMP_INST_LEN_IN_BYTE = 4;
        const string TEST_CODE_LABEL = "F_FT_Test";
        const string TEST_CODE_END_LABEL = "Package_Test_End";

        private IResetVectorModAsmService asmService;
        private bool hasModified = false;
        private int paddingAfterVector = 0;
        private bool waitFinish = false;

        public ResetVectorModIxbeZo(IResetVectorModAsmService asmService)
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

            this.hasModified = true;

            int pointTo = this.asmService.GetAddressOfLabel(TEST_CODE_LABEL);
            byte[] opcode = this.GenerateJumpInstTo(pointTo);
            this.asmService.AddOpCode(opcode);
            this.asmService.AddRelocation(TEST_CODE_LABEL);
            // Each 0xFF, 0x03 pair fills two bytes, so an odd padding is rounded up.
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

            // Example: address 0x10 leaves padding 0xC, so the 4-byte jump plus six filler words
            // end at 0x10. Below 0x8, the whole address is kept as padding.
            if (this.paddingAfterVector >= 0x8)
            {
                this.paddingAfterVector -= JUMP_INST_LEN_IN_BYTE;
            }

            return 0;
        }

        private byte[] GenerateJumpInstTo(int addr)
        {
            var buf = new List<byte>();

            // & binds tighter than |, so this is 0x1C0 | ((addr >> 10) & 0x3F). Example: addr
            // 0x1234 gives words 0x1C4 and 0x234, stored low byte first as C4 01 34 02.
            int v0_15 = 0x1C0 | (addr >> 10) & 0b111111;
            int v16_21 = addr & 0b1111111111;

            buf.Add((byte)(v0_15));
            buf.Add((byte)(v0_15 >> 8));
            buf.Add((byte)(v16_21));
            buf.Add((byte)(v16_21 >> 8));

            return buf.ToArray();
        }
    }
}
