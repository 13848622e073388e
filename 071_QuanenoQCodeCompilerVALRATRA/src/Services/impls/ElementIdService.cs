/*
 * Turns an element name into its numeric Id by indexing one of the program's five named state
 * collections: action marks, input states, melody marks, note-on states or output states. No
 * lookup is guarded. An unknown name gives whatever that collection's indexer does for a missing
 * key.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class ElementIdService : IElementIdService
    {
        private readonly QCodeProgram prog;

        public ElementIdService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public int GetActionMarkId(string name)
        {
            return prog.ActionMarkStates[name].Id;
        }

        public int GetInputStateId(string name)
        {
            return prog.InputStates[name].Id;
        }

        public int GetMelodyMarkId(string name)
        {
            return prog.MelodyMarkStates[name].Id;
        }

        public int GetNoteOnStateId(string name)
        {
            return prog.NoteOnStates[name].Id;
        }

        public int GetOutputStateId(string name)
        {
            return prog.OutputStates[name].Id;
        }
    }
}
