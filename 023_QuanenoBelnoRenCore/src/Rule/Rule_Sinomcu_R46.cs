/*
 * Works like Rule_Sinomcu_R45 but passes 0x06: the stored mask and set mode go to
 * WriteMaskRFegister, and its bool result is returned.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Sinomcu_R46 : Abstract_ConvertRule
    {

        /// <summary>
        /// 掩码
        /// </summary>
        protected byte Mask { get; }
        /// <summary>
        /// true 则是为补集 为false则为交集
        /// </summary>
        protected bool ComplementSet { get; }
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="complementSet"> true 则是为补集 为false则为交集</param>
        public Rule_Sinomcu_R46(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false) : base(registerStatus, config)
        {
            // The defaults give mask 0xff with complementSet false, meaning intersection rather
            // than complement.
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRFegister(instruction, 0x06, Mask, ComplementSet);
            }
            catch
            {
                // Exceptions thrown during the write are caught here and reported as false instead
                // of propagating to the caller.
                return false;
            }

        }
    }

}
