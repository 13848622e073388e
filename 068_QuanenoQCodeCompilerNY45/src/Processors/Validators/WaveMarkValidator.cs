/*
 * Checks each wave mark state. Its name must not be reserved and it may list at most 255 paths.
 * Every entry that is not a no-path marker must name a foreground, background 1 or background 2
 * path of the program.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    internal class WaveMarkValidator : INy45Validator
    {
		public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (var markstate in prog.WaveMarkStates)
			{
				ValidateState(ec, prog, markstate.Value);
			}
		}

        public void ValidateState(IErrorCollect ec, QCodeProgramOld prog, IQCodeMarkState state)
        {
            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.E0210, state.Name);
            }
            // Going over 255 adds E0226, but every entry is still checked one by one.
            if (state.Paths.Count > 255)
            {
                ec.Add(state.Location, QCodeErrorId.E0226, 255);
            }
            for (int i = 0; i < state.Paths.Count; i++)
            {
                var path = state.Paths[i];
                if (path.IsNoPath) continue;
                var found = false;
                // Only whether any of the three path tables holds the name matters. A miss adds
                // E0546 at the entry's own location.
                if (prog.Paths.ContainsKey(path.Name))
                {
                    found = true;
                }
                else if (prog.Bg1PathsImpl.ContainsKey(path.Name))
                {
                    found = true;
                }
                else if (prog.Bg2PathsImpl.ContainsKey(path.Name))
                {
                    found = true;
                }

                if (!found)
                {
                    ec.Add(path.Location, QCodeErrorId.E0546, path.Name);
                }
            }
        }
    }
}
