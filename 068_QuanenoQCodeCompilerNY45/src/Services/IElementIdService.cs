/*
 * Returns an integer id by name for action marks, input states, melody marks, note-on states,
 * output states and wave marks.
 */
namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IElementIdService
    {
        int GetActionMarkId(string name);
        int GetInputStateId(string name);
        int GetMelodyMarkId(string name);
        int GetNoteOnStateId(string name);
        int GetOutputStateId(string name);
        int GetWaveMarkId(string name);
    }
}
