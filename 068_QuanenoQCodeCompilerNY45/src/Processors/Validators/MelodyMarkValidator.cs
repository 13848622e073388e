/*
 * Checks each melody mark state of the program. Its name must not be reserved, and it may hold at
 * most 255 paths. Every path other than a no-path entry must name a path in the foreground, Bg1 or
 * Bg2 path tables.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class MelodyMarkValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            foreach (var state in prog.MelodyMarkStates)
            {
                ValidateState(ec, prog, state.Value);
            }
        }

        void ValidateState(IErrorCollect ec, QCodeProgramOld prog, IQCodeMarkState state)
        {
            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.NameCannotUseReservedName, state.Name);
            }

            // With 256 paths the error is added once, carrying the limit 255; the name checks
            // below still run for all of them.
            if (state.Paths.Count > 255)
            {
                ec.Add(state.Location, QCodeErrorId.StateCondOverMax, 255);
            }

            //Check Name
            for (int i = 0; i < state.Paths.Count; i++)
            {
                var p = state.Paths[i];

                if (!p.IsNoPath)
                {
                    // Lookup stops at the first table that holds the name; a name found in none is
                    // reported at the path's own location.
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
