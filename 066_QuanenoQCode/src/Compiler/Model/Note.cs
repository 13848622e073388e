/*
 * The twelve pitch classes C to B, numbered 0 to 11 in declaration order.
 */
namespace Quaneno.QCode.Compiler.Model
{
    internal enum Note
    {
        C, C_Sharp, D, D_Sharp, E, F, F_Sharp, G, G_Sharp, A, A_Sharp, B
    }
}
