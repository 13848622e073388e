/*
 * A conversion rule that writes through WriteMaskFRegister to register number 11 with one mask and
 * one complement flag. Both are fixed when the rule is constructed, so a single instance applies
 * the same setting to every instruction it converts.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 对[FSR3]写入,线性变换R16
    /// </summary>
    class Rule_Elan_FB_Second : Abstract_ConvertRule
    {
        /// <summary>
        /// 写入掩码
        /// </summary>
        protected byte Mask
        {
            // Assigned only in the constructor. It defaults to 0xff, which covers all eight bits.
            get;
        }

        /// <summary>
        /// 掩码补码设置
        /// </summary>
        protected bool ComplementSet
        {
            // Assigned only in the constructor and defaults to false. It is passed straight
            // through as the flag that goes with Mask.
            get;
        }

        /// <summary>
        /// 转换器构造函数
        /// </summary>
        /// <param name="registerStatus">寄存器状态</param>
        /// <param name="config">变换器设置</param>
        /// <param name="mask">写入掩码</param>
        /// <param name="complementSet">写入掩码补码设置</param>
        public Rule_Elan_FB_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false)
            : base(registerStatus, config)
        {
            // These values are stored once and reused unchanged by every Excuse call.
            Mask = mask;
            ComplementSet = complementSet;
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
                return WriteMaskFRegister(instruction, 11, Mask, ComplementSet);
            }
            catch
            {
                // An exception from the write is reported as a failed conversion instead of
                // propagating to the caller.
                return false;
            }
        }
    }
}
