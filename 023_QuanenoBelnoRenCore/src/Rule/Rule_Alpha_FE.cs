/*
 * Handles instructions for register 8 through WriteMaskFRegister, after first adjusting the
 * constant of a MOVIA that directly precedes an IOST. The adjustment edits the already-converted
 * output of the previous instruction, so that instruction must have been converted before this
 * one. Exceptions from either step become false.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 周辺:FEレジスタに関わる処理
    /// </summary>
    internal class Rule_Alpha_FE : Abstract_ConvertRule
    {
        protected byte Mask { get; }
        protected bool ComplementSet { get; }
        public Rule_Alpha_FE(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 255, bool complementSet = false) : base(registerStatus, config)
        {
            Mask = mask;
            ComplementSet = complementSet;
        }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // The result of the search is ignored; success depends only on WriteMaskFRegister.
                Search_MOVIA_FE(instruction);
                return WriteMaskFRegister(instruction, newRegister: 8, Mask, ComplementSet);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the previous instruction has a main MOVIA with a non-null constant,
        /// whether or not the constant was changed. An empty QuanenoInstructions list there gives
        /// false.
        /// </summary>
        protected bool Search_MOVIA_FE(Instruction instruction)
        {
            // The first test keeps Index - 1 from going below zero.
            if (instruction.Index != 0 &&//instructionが先頭命令ではない
                instruction.IsInstruction(IrType.IOST) &&
                instruction.Instructions[instruction.Index - 1].IsInstruction(IrType.MOVIA))
            {
                foreach (QuanenoInstruction quanenoInstruction in instruction.Instructions[instruction.Index - 1].QuanenoInstructions)
                {
                    if (quanenoInstruction.IsMainInstruction && quanenoInstruction.IrType == IrType.MOVIA)
                    {
                        if (quanenoInstruction.Constant == null)
                        {
                            continue;
                        }
                        // Reads bit 5 into bitPad6 and bit 3 into bitPad4.
                        byte bitPad6 = (byte)((quanenoInstruction.Constant >> 5) & 0x01);
                        byte bitPad4 = (byte)((quanenoInstruction.Constant >> 3) & 0x01);
                        if (bitPad6 != 0 || bitPad4 != 0)
                        {
                            //CPADEN(P6/P4)==1は. P6とP4を出力に設定する.
                            //通常CPADをOHにしてI/Oとして使用すると思われるのでP6とP4をI/Oに設定しCPADの設定はHZにする             
                            quanenoInstruction.Constant &= 223;
                            quanenoInstruction.Constant |= 8;
                        }
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
