/*
 * Relocation kinds with implicit values 0 to 8 in declaration order, so reordering members changes
 * them.
 */
namespace Quaneno.Assembly.Chips
{
    internal enum RelocType
    {
        Absolute,
        Relative,
        Banksel,
        NY8_FGOTO,
        NY816_REG9,
        NY816_REGD,
        NY816_REGBIT3,
        NY816_K8,
        NY816_K13,
    }
}
