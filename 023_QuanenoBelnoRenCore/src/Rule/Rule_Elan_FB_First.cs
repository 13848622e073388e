/*
 * A conversion rule that passes every instruction to the base class's WriteMaskFRegister with
 * register number 11 and a fixed list of two mask/flag pairs. It reports the result as a bool and
 * turns any exception into false.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 对[F,3]写入,线性变换R16
    /// </summary>
    class Rule_Elan_FB_First : Abstract_ConvertRule
    {
        /// <summary>
        /// 转换器构造函数
        /// </summary>
        /// <param name="registerStatus">寄存器状态</param>
        /// <param name="config">变换器设置</param>
        public Rule_Elan_FB_First(Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        {
        }

        /// <summary>
        /// 线性变换R16
        /// </summary>
        /// <param name="instruction">指令块</param>
        /// <returns>处理结果</returns>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // The two masks split the byte. 0b10001000 selects bits 7 and 3 and is paired with
                // true, and 0b01110000 selects bits 6 to 4 and is paired with false. Bits 2 to 0
                // are in neither mask.
                return WriteMaskFRegister(instruction, 11, new List<Tuple<byte, bool>>()
                {
                    Tuple.Create<byte,bool>(0b10001000,true),
                    Tuple.Create<byte,bool>(0b01110000,false)
                });
            }
            catch
            {
                return false;
            }
        }
    }
}
