/*
 * Implements the assignment of a binary operation to a single variable by rewriting it for the
 * variable divide service. The target becomes a pair whose first slot is a fresh temporary
 * register and whose second slot is the original variable. The method returns whatever commands
 * the divide service finds for that pair.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler
{
    class ModuloVarOpImplementResolver
    {
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression ex)
        {
            // Any other expression shape gives an empty array, which means no implementation.
            if (!(ex is AssignExpression))
            {
                return new IOperandCommand[0];
            }
            IExpression lhs = (ex as AssignExpression).Lhs;
            IExpression rhs = (ex as AssignExpression).Rhs;
            if (!(lhs is SingleVariableExpression))
            {
                return new IOperandCommand[0];
            }
            if (!(rhs is IBinaryOperationExpression))
            {
                return new IOperandCommand[0];
            }
            var rhsExp = rhs as IBinaryOperationExpression;
            // The wider operand decides the working width; only widths from 5 to 8 choose 8-bit
            // registers, and everything else falls to 4 bits.
            var targetBit = (rhsExp.Lhs.BitWidth > rhsExp.Rhs.BitWidth ? rhsExp.Lhs.BitWidth : rhsExp.Rhs.BitWidth);
            // For example, operand widths 4 and 8 give 8, widths 2 and 3 give 4, and widths 16 and
            // 4 also give 4.
            if (targetBit <= 8 && targetBit > 4)
            {
                targetBit = 8;
            }
            else
            {
                targetBit = 4;
            }
            // The temporary is requested with index 1 on every call, in the width chosen above.
            var req = provider.GetService<ITempRegisterService>();
            Operand op4 = null;
            if (targetBit == 4)
            {
                op4 = req.Request4Bit(1);
            }
            else
            {
                op4 = req.Request8Bit(1);
            }
            var pipelineExp = new AssignExpression() { 
                Lhs = new MultipleVariableExpression().Add(op4).Add((lhs as SingleVariableExpression).Op), 
                Rhs = rhs 
            };
            var divider = provider.GetService<IVariableDivideImplementService>();
            return divider.FindImplements(provider, pipelineExp);
        }


    }
}
