/*
 * Applies to each note-on state the same checks used for melody marks, but with a lower path
 * limit. PlayM must be configured, the state name must not be reserved, and at most 16 paths are
 * allowed. Every path entry not flagged IsNoPath must exist among the foreground, Bg1 or Bg2
 * paths.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    class NoteOnStateValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var kvp in prog.NoteOnStates)
            {
                ValidateState(ec, prog, kvp.Value);
            }
        }



        private void ValidateState(IErrorCollect ec, QCodeProgram prog, QCodeMarkState state)
        {
            
            if (!prog.Config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(state.Location, QCodeErrorId.OptionNotSet, "PlayM");
            }

            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.SourceReservedName, state.Name);
            }

            // 16 paths pass and 17 fail; the error carries the limit, not the actual count.
            if (state.Paths.Count > 16)
            {
                ec.Add(state.Location, QCodeErrorId.MelodyMustNotOver16, 16);
            }

            for (int i = 0; i < state.Paths.Count; i++)
            {
                QCodeStatePath sp = state.Paths[i];
                if (sp.IsNoPath)
                {
                    continue;
                }


                bool IsDefined = false;
                // A name found in any one of the three tables is accepted. A name missing from all
                // of them is reported at the entry's location.
                if (prog.Paths.ContainsKey(sp.Name)) { IsDefined = true; }
                if (prog.Bg1Paths.ContainsKey(sp.Name)) {  IsDefined = true; }
                if (prog.Bg2Paths.ContainsKey(sp.Name)) {  IsDefined = true; }

                if (!IsDefined)
                {
                    ec.Add(sp.Location, QCodeErrorId.MacroNotFund, sp.Name);
                }
            }
        }
    }

}
