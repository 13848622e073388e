/*
 * Which thread code belongs to: FG, BG1 or BG2. UNKNOWN is the default.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    internal enum QCodeThread
    {
        UNKNOWN,
        FG,
        BG1,
        BG2,
    }
}
