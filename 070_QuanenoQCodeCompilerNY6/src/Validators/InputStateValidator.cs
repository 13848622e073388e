using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// Checks each input state: its name, the paths it names and that it has no more paths than
    /// input pins.
    /// </summary>
    internal class InputStateValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var kv in prog.InputStates)
            {
                ValidateState(ec, prog, kv.Value);
            }
        }

        /// <summary>
        /// Spans from the first path over the allowed count to the last, so with 4 pins and 6
        /// paths it covers paths 4 and 5, zero based.
        /// </summary>
        private ITextLocation GetMaxPathLocation(IQCodeInputState state, int maxPath)
        {
            return TextLocationUtil.Merge(state.Paths[maxPath].Location, state.Paths.Last().Location);
        }

        /// <summary>
        /// An empty path or x, in either case, means no target; any other name must be a path of
        /// the foreground or a background.
        /// </summary>
        private void ValidatePathName(IErrorCollect ec, QCodeProgram prog, IQCodeInputStatePath path, string name)
        {
            if (name.Equals("") || name.ToLower().Equals("x"))
                return;
            if (!prog.Paths.ContainsKey(name) && !prog.Bg1Paths.ContainsKey(name) && !prog.Bg2Paths.ContainsKey(name))
                ec.Add(path.Location, QCodeErrorId.E_PATH_NAME_NOT_EXIST, name);
        }

        private void ValidateState(IErrorCollect ec, QCodeProgram prog, IQCodeInputState state)
        {
            if (QCodeReservedNames.Exists(state.Name.Text))
                ec.Add(state.Location, QCodeErrorId.E_ID_CONFLICT_WITH_KEYWORD, state.Name);

            foreach (var path in state.Paths.Where(o => !o.IsNoPath))
            {
                ValidatePathName(ec, prog, path, path.UpPath);
                ValidatePathName(ec, prog, path, path.DownPath);
            }

            // Without matrix pins each path needs a direct input pin; with matrix pins the limit
            // is the input pin count.
            var io = prog.IOPinMapping;
            var max = io.MatrixPins.Any() ? io.InputPins.Count() : io.DirectInputPins.Count();
            if (state.Paths.Count > max)
                ec.Add(GetMaxPathLocation(state, max), QCodeErrorId.E_TOO_MANY_PATH_FOR_STATE, state.Name);
        }
    }
}
