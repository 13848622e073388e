using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 祝福:tblに関わる処理
    /// 11-bit filowlチップ用
    /// </summary>
    class Rule_Feeling_TBL:IConvertRule
    {
        /// <summary>
        /// Adds the accumulator to register 2 in place. This sequence is written for chips using
        /// 11-bit addressing.
        /// </summary>
        public bool Excuse(Instruction instruction)
        {
            //PCL =PCL+AC PCL.7=PCM+Carry PCH = PCH
            instruction.QuanenoInstructions.Add(IrType.ADDAR, register: 2, bit: 1,isMainInstruction:true);
            return true;
        }
    }
}
