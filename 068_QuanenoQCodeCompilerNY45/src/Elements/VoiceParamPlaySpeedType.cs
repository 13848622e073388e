/*
 * Tells whether a voice play speed is unset, a constant, or taken from an operand.
 */
namespace Quaneno.QCode.Compiler.NY45.Elements
{
    enum VoiceParamPlaySpeedType
    {
        NOT_SET,
        CONSTANT,
        OPERAND
    }
}
