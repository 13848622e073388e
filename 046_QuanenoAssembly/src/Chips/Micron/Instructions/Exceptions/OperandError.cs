/*
 * ArgumentException subtype that carries only a message; RiscInstruction throws it for a wrong
 * operand count.
 */
using System;

namespace Quaneno.Assembly.Chips.Micron.Instructions.Exceptions
{
    public class OperandError : ArgumentException
    {
        public OperandError(string message) : base(message)
        {

        }
    }
}
