/*
 * A list of instructions with shorthand Add overloads that build a QuanenoInstruction with an
 * empty comment. The nullable-IrType overload turns null into default(IrType), the enum's zero
 * value, instead of rejecting it.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{

    internal class QuanenoInstructions : List<QuanenoInstruction>
    {

        /// <summary>
        /// Instructions that need a comment must be constructed directly and added through the
        /// inherited Add.
        /// </summary>
        internal void Add(IrType irType, byte? register = null, ushort? constant = null, byte? bit = null, bool isMainInstruction = true, bool showOriginalInstruction = false)
        {
            Add(new QuanenoInstruction(irType, register, constant, bit, string.Empty, isMainInstruction, showOriginalInstruction));
        }

        internal void Add(IrType? irType, byte? register = null, ushort? constant = null, byte? bit = null, bool isMainInstruction = true, bool showOriginalInstruction = false)
        {
            Add(new QuanenoInstruction(irType.GetValueOrDefault(), register, constant, bit, string.Empty, isMainInstruction, showOriginalInstruction));
        }

    }
}
