using QUT;

namespace Quaneno.Assembly.Chips
{
    /// <summary>
    /// Note: Do not change this enum value,
    /// because it equals to definition in absolute instruction file (XXX.abs.xml)
    /// </summary>
    internal enum OperandType
    {
        /// <summary>
        /// Values are implicit from 0 up to Port at 6, which match the absolute instruction files.
        /// </summary>
        Immediately,
        Sfr,
        Mem,
        Mempage,
        Rom,
        Register,
        Port,
        /// <summary>
        /// NY816 values start at 7 and must not be reordered.
        /// </summary>
        NY816_REG9 = 7,
        NY816_REGD,
        NY816_REGBIT3,
        NY816_K8,
        NY816_K13,
    }
}
