/*
 * Moves the first section to address 0 and starts it with a nine-word jump to F_FT_Test. Four MVLR
 * words carry address bits 0–15 into RPT0 through RPT3. An MVLA plus an MVAM with RPT4 carry bits
 * 16–19, a second pair with RPT5 carries bits 20–21, and a fixed word loads the program counter.
 * SectionCreatingHook records the requested address as padding and returns 0. The next
 * SectionCreatedHook emits the jump, its relocation and 0xFF, 0x03 filler, once until Reset.
 */
using System;
using System.Collections.Generic;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    class ResetVectorModNY5 : IResetVectorMod
    {
        const int JUMP_INST_LEN_IN_BYTE = 4;
        const int LGOTO_INST_LEN_IN_BYTE = 18;
        const string TEST_CODE_LABEL = "F_FT_Test";
        
        const int RPT0 = 0;
        const int RPT1 = 1;
        const int RPT2 = 2;
        const int RPT3 = 3;
        const int RPT4 = 4;
        /// <summary>
        /// RPT5 is register 7, the target of the second MVAM.
        /// </summary>
        const int RPT5 = 7;

        private IResetVectorModAsmService asmService;
        private bool hasModified = false;
        private int paddingAfterVector = 0;
        private bool waitFinish = false;

        public ResetVectorModNY5(IResetVectorModAsmService asmService)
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

            // Set before emitting, so every later section passes through both hooks unchanged.
            this.hasModified = true;

            int pointTo = this.asmService.GetAddressOfLabel(TEST_CODE_LABEL);
            byte[] opcode = this.GenerateJumpInstTo(pointTo);
            this.asmService.AddOpCode(opcode);
            this.asmService.AddRelocation(TEST_CODE_LABEL);
            for (int i = 0; i < paddingAfterVector; i += 2)
            {
                this.asmService.AddOpCode(new byte[] { 0xFF, 0x03 });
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

            // The nine-word jump takes 18 bytes. Example: address 0x30 leaves padding 30, which is
            // fifteen filler words ending at 0x30. Below 0x16, the whole address is kept as
            // padding.
            if (this.paddingAfterVector >= 0x16)
            {
                this.paddingAfterVector -= LGOTO_INST_LEN_IN_BYTE;
            }
            return 0;
        }

        // Move Low data 的简写
        private static ushort gen_MVLR(int value, int reg)
        {
            // Example: reg 2 and value 0xB give 0x32B.
            return (ushort)(0x300 | ((reg & 0x03) << 4) | (value & 0x0F));
        }

        // Move Low data 的简写
        private static ushort gen_MVLA(int value)
        {
            // Uses base 0x3B0, where the NY4 variant uses 0x3C0.
            return (ushort)(0x3B0 | (value & 0x0F));
        }

        // Move AC先决于 LAx, 后决于 LRx, 然后再移动给 MPAM对应寄存器
        private static ushort gen_MVAM(int reg)
        {
            return (ushort)(0x200 | (reg & 0x3F));
        }

        private static ushort gen_LDPC()
        {
            // The fixed word here is 0x3FA, where the NY4 variant uses 0x3E6.
            return 0x3FA;
        }

        private byte[] GenerateJumpInstTo(int addr)
        {
            var buf = new List<byte>();
            // MVLR 
            //    0-0x3FFFF的地址值，跳转对bank 0（0-0x0FFFF）有效
            //    对bank 1，寄存器值=addr&0xF
            //    对bank 2–3，寄存器值=(addr>>4)&0xF
            //    对bank 4–5，寄存器值=(addr>>8)&0xF
            //    对bank 6–7，寄存器值=(addr>>12)&0xF
            buf.AddRange(BitConverter.GetBytes(gen_MVLR((addr & 0xF), RPT0)));
            buf.AddRange(BitConverter.GetBytes(gen_MVLR((addr >> 4) & 0xF, RPT1)));
            buf.AddRange(BitConverter.GetBytes(gen_MVLR((addr >> 8) & 0xF, RPT2)));
            buf.AddRange(BitConverter.GetBytes(gen_MVLR((addr >> 12) & 0xF, RPT3)));

            //    当addr=0–0x0FFFF(bank0),则[RPT4]=0;
            //    当addr=0x01’0000–0x1’FFFF(bank1),则[RPT4]=1;
            //    当addr=0x02’0000–0x2’FFFF(bank2),则[RPT4]=2;
            //    当addr=0x03’0000–0x3’FFFF(bank2),则[RPT4]=3;
            buf.AddRange(BitConverter.GetBytes(gen_MVLA((addr >> 16) & 0xF)));

            // MVAM / MVLM … ,4
            //    MPA|MPM[RPT4], AC;
            buf.AddRange(BitConverter.GetBytes(gen_MVAM(RPT4)));

            // MVLA(x4)
            //    不改变CY0
            buf.AddRange(BitConverter.GetBytes(gen_MVLA(((addr >> (16 + 4)) & 0xF) << 2)));

            // MVAM / MVLM …, RPT5
            //     MPM[7]=AC 
            buf.AddRange(BitConverter.GetBytes(gen_MVAM(RPT5)));

            // LDPC
            buf.AddRange(BitConverter.GetBytes(gen_LDPC()));
            // Nine words, 18 bytes, matching LGOTO_INST_LEN_IN_BYTE. Because gen_MVLA keeps only
            // the low nibble, the shifted value carries just address bits 20–21, placed at bits
            // 2–3. Example: addr 0x3ABCD yields 0x30D, 0x31C, 0x32B, 0x33A, 0x3B3, 0x204, 0x3B0,
            // 0x207, 0x3FA.
            return buf.ToArray();
        }
    }
}
