/*
 * Parser rule contract: Support tests the lexer, and TryProcess yields an output node.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    interface IParserRule
    {
        bool Support(IGdbMiLexer lexer);

        bool TryProcess(IGdbMiLexer lexer, out IGdbMiOutputNode node);
    }
}
