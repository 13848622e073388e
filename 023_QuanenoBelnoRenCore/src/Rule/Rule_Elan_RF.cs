/*
 * A conversion rule built on Abstract_Rule_INTF that writes through WriteMaskRRegister to register
 * number 15. It uses a mask and a complement flag fixed at construction, with the final argument
 * false, and it turns any exception into a false result.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 对[X,3]写入,线性变换R16
    /// </summary>
    class Rule_Elan_RF : Abstract_Rule_INTF
    {
        /// <summary>
        /// 写入掩码
        /// </summary>
        protected byte Mask
        {
            // Assigned only in the constructor. It defaults to 0xff, all eight bits.
            get;
        }

        /// <summary>
        /// 掩码补码设置
        /// </summary>
        protected bool ComplementSet
        {
            // Assigned only in the constructor and defaults to false. It accompanies Mask in every
            // write.
            get;
        }

        /// <summary>
        /// 转换器构造函数
        /// </summary>
        /// <param name="registerStatus">寄存器状态</param>
        /// <param name="config">变换器设置</param>
        /// <param name="mask">写入掩码</param>
        /// <param name="complementSet">写入掩码补码设置</param>
        public Rule_Elan_RF(Dictionary<RegisterTypes, System.Collections.Generic.List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false)
            : base(registerStatus, config)
        {
            // These values are stored once here, so one instance applies the same mask setting to
            // every instruction.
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
                // The trailing false is passed on every call and is not configurable through the
                // constructor.
                return WriteMaskRRegister(instruction, 15, Mask, ComplementSet, false);
            }
            catch
            {
                return false;
            }
        }
    }
}
