using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Groups of instruction types that the conversion treats alike.
    /// </summary>
    internal static class IrTypeConstantService
    {
        /// <summary>
        /// Instructions whose register operand addresses a port, I/O or special-function page
        /// rather than data RAM, so the operand never marks a data register as used.
        /// </summary>
        private static readonly IrType[] CONDITION_IRS =
        {
            IrType.IOSTR, IrType.SFUN, IrType.SFUNR, IrType.TFUN, IrType.TFUNR, IrType.TRIS
        };

        internal static bool IsConditionIrs(IrType irType) => CONDITION_IRS.Contains(irType);
    }
}
