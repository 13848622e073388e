/*
 * Checks each melody mark state in the program. PlayM must be configured, the state name must not
 * be reserved, and the state may list at most 255 paths. Every path entry not flagged IsNoPath
 * must name a path defined in the foreground, Bg1 or Bg2 path tables.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    class MelodyMarkValidator : INy6Validator
    {

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var kvp in prog.MelodyMarkStates)
            {

                ValidateState(ec, prog, kvp.Value);
            }
        }



        private void ValidateState(IErrorCollect ec, QCodeProgram prog, IQCodeMarkState state)
        {
            // The PlayM check repeats for each state, so three states with no PlayM produce three
            // errors.
            if (!prog.Config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(state.Location, QCodeErrorId.OptionNotSet, "PlayM");
            }

            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.SourceReservedName, state.Name);
            }

            // The limit is inclusive: 255 paths pass and 256 fail, and the message carries the
            // limit rather than the actual count.
            if (state.Paths.Count > 255)
            {
                ec.Add(state.Location, QCodeErrorId.MelodyMustNotOver255, 255);
            }

            for (int i = 0; i < state.Paths.Count; i++)
            {
                QCodeStatePath sp = state.Paths[i];
                // Entries flagged IsNoPath are skipped and need no matching definition.
                if (sp.IsNoPath)
                {
                    continue;
                }


                bool IsDefined = false;
                // A name defined in more than one table still counts once. Only a name missing
                // from all three tables is an error, reported at the entry's own location.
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
