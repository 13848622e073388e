/*
 * Handles instructions for register 11 through WriteMaskFRegister with this rule's Mask and
 * ComplementSet; any exception becomes a false result.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 周辺:FBレジスタに関わる処理
    /// </summary>
    internal class Rule_Alpha_FB : Abstract_ConvertRule
    {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }
        /// <summary>
        /// By default the mask is 255, with all eight bits set, and ComplementSet is false; both
        /// are fixed once the rule is built.
        /// </summary>
        public Rule_Alpha_FB(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 255, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // The result is exactly what WriteMaskFRegister returns for register 11.
                return WriteMaskFRegister(instruction, newRegister: 11, Mask, ComplementSet);
            }
            catch
            {
                return false;
            }
        }
    }
}
