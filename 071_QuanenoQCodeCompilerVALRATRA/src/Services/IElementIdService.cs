/*
 * Five lookups, each of which turns a name into an integer id for a different element kind.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IElementIdService
    {
        int GetActionMarkId( string name );
        int GetInputStateId( string name );
        int GetMelodyMarkId( string name );
        int GetNoteOnStateId( string name );
        int GetOutputStateId( string name );
    }
}
