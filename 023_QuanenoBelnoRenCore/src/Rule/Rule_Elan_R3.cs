using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// R3.mask rule.
    /// <para>-&gt; LDT R3, #0xXX, FLAG_MASK</para>
    /// </summary>
    class Rule_Elan_R3 : Abstract_Rule_STATUS
    {
        /// <summary>
        /// 將指定的值填入 <see cref="Register"/>
        /// </summary>
        protected byte Mask { get; }

        /// <summary>
        /// 進行mask互斥運算
        /// </summary>
        protected bool ComplementSet { get; }

        /// <summary>
        /// Regular initialize
        /// </summary>
        public Rule_Elan_R3(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0xff, bool complementSet = false)
            : base(registerStatus, config)
        {
            // The default mask 0xff keeps all eight bits of the written value.
            Mask = mask;
            // When true, the mask is applied as its complement, so the bits it names are the ones
            // cleared.
            ComplementSet = complementSet;
        }

        /// <summary>
        /// 進行改正
        /// </summary>
        /// <param name="instruction">正在編譯的指令</param>
        /// <returns>true.有發生錯誤<para>false.未發生</para></returns>
        public override bool Excuse(Instruction instruction)
        {
            // Any exception thrown while rewriting the status register is swallowed and reported
            // as false.
            try
            {
                // Register 0x03 is the status register on the source chip; the mask bounds which
                // bits the write may change.
                return WriteMaskRRegister(instruction, 0x03, Mask, ComplementSet);
            }
            catch
            {
                return false;
            }
        }
    }
}
