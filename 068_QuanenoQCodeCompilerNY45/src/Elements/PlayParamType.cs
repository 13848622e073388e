/*
 * Kinds of play parameter: an alias, a file name, or one of four operand slots.
 */
namespace Quaneno.QCode.Compiler.NY45.Elements
{
    enum PlayParamType
    {
        ALIAS,
        FILENAME,

        OP1,
        OP2,
        OP3,
        OP4
    }
}
