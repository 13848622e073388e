/*
 * Pin output drive type, CMOS or open drain, each tagged with its text. UNKNOWN shows as "not
 * set", and CMOS is the default.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    internal enum PinOutputType
    {
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("cmos")]CMOS,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("od")]OPEN_DRAIN,
        [Quaneno.QCode.Compiler.Util.QcTextAttribute("not set")]UNKNOWN,
    }
}
