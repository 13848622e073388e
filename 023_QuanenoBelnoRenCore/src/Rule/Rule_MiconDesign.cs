/*
 * Branch rules that copy a source instruction into QuanenoInstructions with no register mapping or
 * mask. CALL and GOTO pass through as one entry each, while Rule_MiconDesign_RTIW emits a MOVIA of
 * the constant followed by RET. Each Excuse returns true.
 */
namespace Quaneno.BelnoRen.Core.Rule
{
    #region ブランチ系
    /// <summary>
    /// CALLをQuanenoInstructionsに変換するルール
    /// </summary>
    internal class Rule_MiconDesign_CALL : IConvertRule
    {
        /// <summary>
        /// CALLをQuanenoInstructionsに変換するルールを処理し、QuanenoInstructionsに追加する
        /// </summary>
        /// <param name="instruction">対象のInstruction</param>
        /// <returns>true</returns>
        public bool Excuse(Instruction instruction)
        {
            // Register, Constant and NewBit are copied as they are; unlike the masked rules,
            // NewBit does not fall back to Bit.
            instruction.QuanenoInstructions.Add(IrType.CALL,
                    instruction.Register, instruction.Constant, instruction.NewBit, true, false);
            return true;
        }

    }

    /// <summary>
    /// GOTOをQuanenoInstructionsに変換するルール
    /// </summary>
    internal class Rule_MiconDesign_GOTO : IConvertRule
    {
        /// <summary>
        /// GOTOをQuanenoInstructionsに変換するルールを処理し、QuanenoInstructionsに追加する
        /// </summary>
        /// <param name="instruction">対象のInstruction</param>
        /// <returns>true</returns>
        public bool Excuse(Instruction instruction)
        {
            // This is the same pass-through as CALL, with GOTO as the type.
            instruction.QuanenoInstructions.Add(IrType.GOTO,
                    instruction.Register, instruction.Constant, instruction.NewBit, true, false);
            return true;
        }
    }

    /// <summary>
    /// RETLWをQuanenoInstructionsに変換するルール
    /// </summary>
    internal class Rule_MiconDesign_RTIW : IConvertRule
    {
        /// <summary>
        /// RETLWをQuanenoInstructionsに変換するルールを処理し、QuanenoInstructionsに追加する
        /// </summary>
        /// <param name="instruction">対象のInstruction</param>
        /// <returns>true</returns>
        public bool Excuse(Instruction instruction)
        {
            // The literal reaches ACC through MOVIA first, so the RET entry carries no constant;
            // only RET gets true as its fifth argument.
            instruction.QuanenoInstructions.Add(IrType.MOVIA,
                    instruction.Register, instruction.Constant, instruction.NewBit, false, false);
            instruction.QuanenoInstructions.Add(IrType.RET,
                instruction.Register, null, instruction.NewBit, true, false);
            return true;
        }
    }
    #endregion
}
