/*
 * Plain data types that XmlChipLoader fills from the instruction-set XML. An Instruction is one
 * opcode with its operands, and an InstructionMacro groups one or more instructions under a name
 * with its own operand list. An Operand says how a parameter is placed and which checks apply to
 * it.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Assembly.Chips
{
    class Instruction
    {
        public Instruction()
        {
            Operand = new List<Operand>();
        }

        public bool IsSkip { get; set; }

        public string Name { get; set; }

        public long Opcode { get; set; }

        public List<Operand> Operand { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// Number of words the instruction occupies; the loader uses 1 when the XML gives none.
        /// </summary>
        public int WordLength { get; set; }
    }

    class InstructionMacro
    {
        public InstructionMacro()
        {
            InstList = new List<Instruction>();
            Operand = new List<Operand>();
        }

        public List<Instruction> InstList { get; set; }

        public string Name { get; set; }

        public List<Operand> Operand { get; set; }

        /// <summary>
        /// Read from the split-operand attribute, and true only when that attribute parses as true.
        /// </summary>
        public bool SplitOperand { get; set; }
    }

    class Operand
    {
        /// <summary>
        /// Every Check flag starts false, so an operand whose XML lacks the matching attribute is
        /// not checked for it.
        /// </summary>
        public Operand()
        {
            CheckAllSfrUnimp = false;
            CheckSomeSfrUnimp = false;
            CheckBitUnimp = false;
            CheckReadOnly = false;
            CheckWriteOnly = false;
            CheckCrossingPage = false;
        }

        /// <summary>
        /// 巨集指令的位移量. <br/>
        /// 如果巨集指令SETB的第一個參數是在[8,15]且的7比特, 則此參數應設為8
        /// </summary>
        public int BankWidth { get; set; }
        public bool CheckAllSfrUnimp { get; set; }
        public bool CheckBitUnimp { get; set; }
        public bool CheckCrossingPage { get; set; }
        public bool CheckReadOnly { get; set; }
        public bool CheckSomeSfrUnimp { get; set; }
        public bool CheckWriteOnly { get; set; }
        public bool NotCheckWidth { get; set; }

        /// <summary>
        /// 此參數要作必要的加減運算才能得到opcode中應放置之值 <br/>
        /// 如果奇數頁要減1就填-1, 如果偶數頁要加1就填+1
        /// </summary>
        public int Offset { get; set; }

        public OperandType Type { get; set; }

        /// <summary>
        /// 操作數字長度. <br/>
        /// 如果待填入的值要左移3次, 則此值應填3
        /// </summary>
        public int Width { get; set; }
    }
}
