using System.Reflection;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    /// <summary>
	/// UP08A系列对MPG指令"停止200MHz时钟模式"特别处理
	/// rom code MPG指令格式:
	///   [10][Write |  Stop   |      Bank        |           6  bit address            ]
	///       [0    ] [1     0 ] [0 2 0 0 0 0 0 0 ] [                              xxxxxx]   原有指令
	///   [10][Write |  Stop   |      Bank        |   3  bit address   |   Count 3 bit  ]
	/// 1 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 0 0 0 ][                 ]   WRITE (stop count=4)
	/// 2 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 0 0 1 ][                 ]   WRITE (stop count=8)
	/// 3 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 0 1 0 ][                 ]   WRITE (stop count=16)
	/// 4 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 0 1 1 ][                 ]   WRITE (stop count=32)
	/// 5 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 1 0 0 ][                 ]   WRITE (stop count=64)
	/// 6 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 1 0 1 ][                 ]   WRITE (stop count=128)
	/// 7 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 1 1 0 ][                 ]   WRITE (stop count=256)
	/// 8 [10][1     1 ] [0 2 0 0 0 0 0 0 ] [       addr=6bit | 1 1 1 ][                 ]   WRITE (stop count=512)
	/// </summary>
    class NY9UP08A_MpgFix : AbstractRiscInstructionFix
    {
        public NY9UP08A_MpgFix(IRiscInstImpl inst) : base(inst)
        {
        }

        /// <summary>
        /// Operands up to 63 keep the normal encoding. A larger value carries a stop count in bits
        /// 6 to 8, and two extra bytes are placed before the normal encoding.
        /// </summary>
        public override byte[] CombineOpCode(params int[] parameters)
        {
            if(parameters.Length != 1)
            {
                return base.CombineOpCode(parameters);
            }

            int arg = parameters[0];
            if (arg > 63)
            {
                // Only the 6-bit address goes through the normal encoding.
                byte[] optionAndAddr = base.CombineOpCode(new int[] { arg & 0x3f });  //optionAndAddr[0]:[10][1 1 | 0 2 0 0 0 0 0 0] optionAndAddr[1]:[00 Addr]

                // For example, arg 0x85 gives address 0x05 and stop count 2, so the prefix word is
                // 0x342, stored low byte first.
                int stopCount = (arg >> 6) & 0x7;
                int inst = 0x340 | stopCount;  //修改MPG指令   id[2]&id[1]位为"11 stopCount"

                byte[] res = new byte[optionAndAddr.Length + 2];
                res[0] = (byte)inst;
                res[1] = (byte)(inst >> 8);
                for (int i = 0; i < optionAndAddr.Length; i++)
                {
                    res[2 + i] = optionAndAddr[i];
                }

                return res;
            }
            return base.CombineOpCode(parameters);
        }
    }
}
