/*
 * Converts an instruction by passing 0x05, along with the mask and set mode fixed at construction,
 * to the base class's WriteMaskRFegister and returning its bool result.
 */
using System.Collections.Generic;
namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Sinomcu_R45 : Abstract_ConvertRule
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
        public Rule_Sinomcu_R45(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false) : base(registerStatus, config)
        {
            // Both values are set only here; with the defaults the mask is 0xff and intersection
            // mode is used.
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                return WriteMaskRFegister(instruction, 0x05, Mask, ComplementSet);
            }
            catch
            {
                // Any exception from the base call becomes false, so a failure looks the same as
                // an ordinary false result.
                return false;
            }

        }

    }
}
