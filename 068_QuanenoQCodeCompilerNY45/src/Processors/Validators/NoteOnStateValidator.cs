/*
 * Checks each note-on state: reserved names are rejected, the number of paths is capped by chip
 * family and group, and every named path must exist in the foreground, Bg1 or Bg2 path tables. Any
 * family other than NY5 gets a NoteOnStateSupportOnlyOnNY4 error, but its path names are still
 * checked.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class NoteOnStateValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            foreach (var state in prog.NoteOnStates)
            {
                ValidateState(ec, prog, state.Value);
            }
        }

        void ValidateState(IErrorCollect ec, QCodeProgramOld prog, QCodeMarkState state)
        {
            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.NameCannotUseReservedName, state.Name);
            }

            if (prog.Option.ChipFamily == ChipFamily.NY5)
            {
                // The CA45 branch is tried first, so CA45 allows 2 paths and other NY5 groups
                // allow 4. CA45 with 3 paths gets the error with 2. CA45 with 2 paths falls to the
                // else-if and passes because 2 is not over 4. A non-CA45 program with 3 paths
                // passes.
                if (prog.Option.ChipGroup == ChipGroup.CA45 
                    && state.Paths.Count > 2)
                {
                    ec.Add(state.Location, QCodeErrorId.NoteOnStateCondOverMax, 2);
                }
                else if (state.Paths.Count > 4)
                {
                    ec.Add(state.Location, QCodeErrorId.NoteOnStateCondOverMax, 4);
                }
            }
            else
            {
                ec.Add(state.Location, QCodeErrorId.NoteOnStateSupportOnlyOnNY4);
            }

            //Check Name
            for (int i = 0; i < state.Paths.Count; i++)
            {
                var p = state.Paths[i];

                if (!p.IsNoPath)
                {
                    bool found = false;
                    if (prog.Paths.ContainsKey(p.Name))
                    {
                        found = true;
                    }
                    else if (prog.Bg1PathsImpl.ContainsKey(p.Name))
                    {
                        found = true;
                    }
                    else if (prog.Bg2PathsImpl.ContainsKey(p.Name))
                    {
                        found = true;
                    }

                    if (!found)
                    {
                        ec.Add(p.Location, QCodeErrorId.PathNameNotFound, p.Name);
                    }
                }
            }
        }

    }
}
