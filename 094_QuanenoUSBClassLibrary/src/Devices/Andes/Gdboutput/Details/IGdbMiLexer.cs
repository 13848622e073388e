/*
 * Token kinds for GDB/MI text and the lexer contract that parser rules read from. Next and Peek
 * return a token kind. Unknown is 0, so a default token value reads as Unknown.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    enum GdbMiTokenType
    {
        Unknown = 0,
        Identifier,
        Equal,
        QuoteString,
        Comma,
        LBrace,
        RBrace,
        LBracket,
        RBracket,
        End
    }

    interface IGdbMiLexer
    {
        int CurrentLength { get; }
        string CurrentText { get; }
        void Less(int char_count);
        GdbMiTokenType Next();
        GdbMiTokenType Peek();
    }
}
