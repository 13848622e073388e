/*
 * Keeps NY9T operands in insertion order; Add returns the same collection so calls chain, and
 * Add(a).Add(b) makes index 1 return b.
 */
using System.Collections.Generic;
namespace Quaneno.QCode.Compiler.NY9T.Model
{
    /// <summary>
    /// 操作数对象集合
    /// </summary>
    class OperandCollection
    {
        private List<NY9TOperand> parameters = new List<NY9TOperand>();

        public OperandCollection()
        {
        }

        public OperandCollection Add(NY9TOperand param)
        {
            parameters.Add(param);
            return this;
        }

        /// <summary>
        /// 枚举集合中的所有操作数对象
        /// </summary>
        public IEnumerable<NY9TOperand> Parameters
        {
            get
            {
                foreach (NY9TOperand o in parameters)
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// 集合中指定位置的操作数
        /// </summary>
        /// <param name="index"></param>
        /// <returns>Operand</returns>
        public NY9TOperand this[int index]
        {
            // An index outside 0 to count minus one makes the List indexer throw
            // ArgumentOutOfRangeException.
            get { return parameters[index]; }
        }
    }
}
