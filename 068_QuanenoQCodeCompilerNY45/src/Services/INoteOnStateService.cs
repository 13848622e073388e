/*
 * Tests for and fetches note-on states by name.
 */
namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface INoteOnStateService
    {
        bool Contains(string name);
        QCodeMarkState GetNoteOnState(string name);
    }
}
