/*
 * ArgumentException subtype carrying only a message, thrown by operand width and SFR access
 * checks.
 */
using System;

namespace Quaneno.Assembly.Chips.Micron.Instructions.Exceptions
{
    public class OperandWarning : ArgumentException
    {
        public OperandWarning(string message)
            : base(message)
        {
            
        }
    }

}
