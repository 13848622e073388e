/*
 * Moves the first section to address 0 and puts a jump to F_FT_Test at its start. The jump is
 * seven 16-bit words that load the address into registers four bits at a time and then load the
 * program counter. The hook protocol matches the other modifiers: SectionCreatingHook records the
 * requested address as padding and returns 0, and the next SectionCreatedHook emits the jump, its
 * relocation and 0xFF, 0x03 filler, once until Reset. Unlike the IxbeZo and NY6 variants, no test
 * end label is checked.
 */
using System;
using System.Collections.Generic;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    class ResetVectorModNY4 : IResetVectorMod
    {
		/// <summary>
		/// Padding takes LGOTO_INST_LEN_IN_BYTE bytes off the gap for the jump.
		/// </summary>
		const int JUMP_INST_LEN_IN_BYTE = 4;
		const int LGOTO_INST_LEN_IN_BYTE = 14;
		const string TEST_CODE_LABEL = "F_FT_Test";

		private IResetVectorModAsmService asmService;
		private bool hasModified = false;
		private int paddingAfterVector = 0;
		private bool waitFinish = false;

		/// <summary>
		/// Register indexes that the jump sequence writes into.
		/// </summary>
		const int RPT0 = 0;
        const int RPT1 = 1;
        const int RPT2 = 2;
        const int RPT3 = 3;
        const int RPT4 = 4;

		public ResetVectorModNY4(IResetVectorModAsmService asmService)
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
			byte[] opcode = GenerateJumpInstTo(pointTo);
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

			// The seven-word jump takes 14 bytes. Example: address 0x20 leaves padding 18, which
			// is nine filler words, so the section content starts at 0x20. Below 0x12, the whole
			// address is kept as padding.
			if (this.paddingAfterVector >= 0x12)
			{
				this.paddingAfterVector -= LGOTO_INST_LEN_IN_BYTE;
			}
			return 0;
        }

        // Move Low data 的简写
        private static ushort gen_MVLR(int value, int reg)
        {
            // Example: reg 1 and value 0xA give 0x31A; only bits 0–1 of reg and the low nibble of
            // value are kept.
            return (ushort)(0x300 | ((reg & 0x03) << 4) | (value & 0x0F));
        }
        // Move Low data 的简写
        private static ushort gen_MVLA(int value)
        {
            return (ushort)(0x3C0 | (value & 0x0F));
        }

        // Move AC先决于 LAx, 后决于 LRx, 然后再移动给 MPAM对应寄存器
        private static ushort gen_MVAM(int reg)
        {
            // With RPT4 this gives 0x204.
            return (ushort)(0x200 | (reg & 0x3F));
        }
        private static ushort gen_LDPC()
        {
            return 0x3E6;
        }

        private byte[] GenerateJumpInstTo(int addr)
        {
            var buf = new List<byte>();
            // MVLR 
            //    0-0x1003F的地址值，跳转对bank 0（0-0x0FFFF）有效
            //    对bank 1，寄存器值=addr&0xF
            //    对bank 2–3，寄存器值=(addr>>4)&0xF
            //    对bank 4–5，寄存器值=(addr>>8)&0xF
            //    对bank 6–7，寄存器值=(addr>>12)&0xF
            buf.AddRange(BitConverter.GetBytes(gen_MVLR(addr & 0xF, RPT0)));
            buf.AddRange(BitConverter.GetBytes(gen_MVLR((addr >> 4) & 0xF, RPT1)));
            buf.AddRange(BitConverter.GetBytes(gen_MVLR((addr >> 8) & 0xF, RPT2)));
            buf.AddRange(BitConverter.GetBytes(gen_MVLR((addr >> 12) & 0xF, RPT3)));

            //    当addr=0–0x0FFFF(bank0),则[RPT4]=0;
            //    当addr=0x01’0000–0x1’FFFF(bank1),则[RPT4]=1;
            //    当addr=0x02’0000–0x2’FFFF(bank2),则[RPT4]=2;
            buf.AddRange(BitConverter.GetBytes(gen_MVLA((addr >> 16) & 0xF)));

            // MVAM / MVLM … ,4
            //    MPA|MPM[RPT4], AC;
            buf.AddRange(BitConverter.GetBytes(gen_MVAM(RPT4)));

            // LDPC
            buf.AddRange(BitConverter.GetBytes(gen_LDPC()));
            // Seven words, 14 bytes, matching LGOTO_INST_LEN_IN_BYTE; BitConverter writes each
            // word in the host's byte order. Example: addr 0x12345 yields 0x305, 0x314, 0x323,
            // 0x332, 0x3C1, 0x204, 0x3E6.
            return buf.ToArray();
        }
    }
}
