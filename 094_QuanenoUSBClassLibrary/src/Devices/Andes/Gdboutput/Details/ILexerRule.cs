/*
 * A lexer rule returns a token kind for text at an offset and hands back length and token text by
 * ref.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    interface ILexerRule
    {
        GdbMiTokenType Execute(string text, int offset, ref int length, ref string yytext);
    }
}
