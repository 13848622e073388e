/*
 * Moves the reset vector to byte address 0x800 once code reaches that far. At that address it
 * injects a jump to F_FT_Test, followed by NOP padding. The assembler calls SectionCreatingHook
 * before a section and SectionCreatedHook after it. The first creating hook that sees an address
 * at or above 0x800 clamps the address to 0x800 and records the overshoot as padding. The
 * following created hook then emits the jump, a relocation on the label, and the padding, and it
 * does this once until Reset clears the flags.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Assembly.Asm.Service.details
{
    /// <summary>
    /// 修改reset vector，增加一個startup之類的東西在2048的地方
    /// GCSD-1319 自動在IC前面生出一段
    /// 1.檢查asm code在func test label之前的部分有沒有超出2k
    /// 2.如果有，就在pc_0的值先暫時設為0 (也就是填0)
    /// 3.把code填到2048(包含func test的部分)
    /// 4.跳轉到func test 的代碼 (使用op code 1 [code]  , 重點是newjmpip不管)
    /// 5.把reset vector對到2048 (addresolver)
    /// 
    /// 限制：超過2048的位址，必須是w1820(1 word)的中心code，不然都會算錯jump指令的行數(有些jump code的行數是>1的)
    /// </summary>
    internal class ResetVectorModVALRATRA : IResetVectorMod
    {
        private const int JUMP_INST_LEN_IN_BYTE = 4;
        private const string TEST_CODE_LABEL = "F_FT_Test";
        private const string TEST_CODE_END_LABEL = "Package_Test_End";
        private const int IC_RESET_VECTOR_IN_BYTE = 0x800;

        //用來做一些需要特別注入指令給assembler的動作
        private IResetVectorModAsmService asmService;


        /// <summary>
        /// 有動過code了 = true
        /// 木有動過code呢 = false
        /// 已經處理過在2048位置 之後的sectionCreated了(inject startup code了)
        /// </summary>
        private bool hasModified;

        /// <summary>
        /// 如果到2048的位置還沒結束，最後要補的NOP byte數
        /// </summary>
        private int paddingAfterVector;

        /// <summary>
        /// SectionCreatingHook已處理過，等待SectionCreatedHook
        /// </summary>
        private bool waitFinish;

        public ResetVectorModVALRATRA(IResetVectorModAsmService asmService)
        {
            this.asmService = asmService;
        }

        public void Reset()
        {
            hasModified = false;
            waitFinish = false;
            paddingAfterVector = 0;
        }

        public void SectionCreatedHook(int address)
        {
            // After the injection has been done, later sections pass through untouched.
            if (this.hasModified) return;

            if (this.waitFinish)
            {
                this.waitFinish = false;
            }

            //若小於來計算的必須位置，則不進行追加
            if (address < IC_RESET_VECTOR_IN_BYTE)
                return;

            // The flag is set before anything is emitted, so the injection happens at most once
            // per Reset.
            this.hasModified = true;

            // The label address is read as it stands now; GenerateJumpInstTo splits it into a high
            // nibble and a low 12-bit part.
            int addrOfTestStart = asmService.GetAddressOfLabel(TEST_CODE_LABEL); // 判斷是否超出範圍用的數字  //0是因為之後會做修正

            //計算跳到func_test_0的JMP指令//跳去寬範圍內可以去的地方
            byte[] jumpInst = GenerateJumpInstTo(addrOfTestStart);

            //1.插入2048位置的高位JUMP指令


            //2.把func_test_0_Start 係作為該檔所有符號都可以使用的symbol，因為相對分支是沒機會跳到位置>256的action
            // 所以不管在那個地方都可以放心跳去，對於這點assembler應該也有相對應的工具

            this.asmService.AddOpCode(jumpInst);
            this.asmService.AddRelocation(TEST_CODE_LABEL);

            //3.(如有必要,一定有為了填滿，但要先算位址差值)，插入NOP到最終R0VC(2048=>7FF)
            for (int i = 0; i < paddingAfterVector; i += 2)
            {
                // Each pair is two bytes, so padding of 6 emits three pairs. An odd count rounds
                // up: padding 5 also emits three pairs.
                this.asmService.AddOpCode(new byte[] { 0xff, 0x03 });
            }

            // The range error is considered only when the test label resolved to a non-zero
            // address.
            if (addrOfTestStart > 0 && asmService.GetAddressOfLabel(TEST_CODE_END_LABEL) > 0x1_0000)
            {
                //完全不夠這個IC使用(ex:jump位址過大)
                this.asmService.AddError(MessageCode.E00203);
            }
        }

        



        public int SectionCreatingHook(int address)
        {
            //已經處理完目前該做的事 或 不用準備改vector跟注入code
            if (this.hasModified || waitFinish == true)
            {
                return address;
            }

            // This is set even when the address is below 0x800. Later creating hooks then pass
            // through until a created hook clears it.
            this.waitFinish = true;

            //該檔總體積(目前)未超出最後可以存放的程式碼且長度>界定值(2k or 4k )
            //(注意:此時仍有可能包含著在項目定義)
            //本功能只管界定值2048,超出的再說...
            if (address < IC_RESET_VECTOR_IN_BYTE)
            {
                return address;
            }

            if (address >= IC_RESET_VECTOR_IN_BYTE)
            {
                // Example: a section at 0x80A gives padding 10, which drops to 6 after subtracting
                // the jump's 4 bytes. A section at 0x804 keeps padding 4 because 4 is under 8.
                paddingAfterVector = address - IC_RESET_VECTOR_IN_BYTE;
            }

            if (paddingAfterVector >= 8)
                paddingAfterVector -= JUMP_INST_LEN_IN_BYTE;

            // The section is forced to start at 0x800, so the created hook emits the jump and
            // padding from there.
            return IC_RESET_VECTOR_IN_BYTE;

        }




        /// <summary>
        /// 產生跳轉指令到后置掃描的目的位址上
        /// </summary>
        /// <param name="addr">后置掃描時找到的位址</param>
        private byte[] GenerateJumpInstTo(int addr)
        {
            var bytes = new List<byte>();

            // Example: addr 0x1234 gives opc 0x0F81 and opr 0x234, which are written as bytes 81
            // 0F 34 02 on a little-endian host. Only address bits 0 to 15 reach the two words.
            int opc = 0x0f80 | (addr >> 12 & 0xf);
            int opr = addr & 0xfff;

            bytes.AddRange(BitConverter.GetBytes((UInt16)opc));
            bytes.AddRange(BitConverter.GetBytes((UInt16)opr));

            return bytes.ToArray();
        }
    }
}
