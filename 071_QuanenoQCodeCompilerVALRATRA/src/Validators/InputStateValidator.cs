using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    /// <summary>
    /// An input state needs a name that is not reserved, known path names and no more paths than
    /// input pins.
    /// </summary>
    internal class InputStateValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (KeyValuePair<string, IQCodeInputState> pair in prog.InputStates)
            {
                ValidateState(ec, prog, pair.Value);
            }
        }

        private void ValidateState(IErrorCollect ec, QCodeProgram prog, IQCodeInputState state)
        {
            if (QCodeReservedNames.Exists(state.Name.Text))
            {
                ec.Add(state.Location, QCodeErrorId.Err210, state.Name.Text);
            }

            foreach (var path in state.Paths.Where(o => !o.IsNoPath))
            {
                validatePathName(ec, prog, path.Location, path.UpPath);
                validatePathName(ec, prog, path.Location, path.DownPath);
            }

            // Without matrix pins each path needs a direct input pin; with matrix pins the limit
            // is the input pin count.
            var pinCount = prog.IOPinMapping.MatrixPins.Any() ? prog.IOPinMapping.InputPins.Count() : prog.IOPinMapping.DirectInputPins.Count();
            if (state.Paths.Count > pinCount)
            {
                var location = TextLocationUtil.Merge(state.Paths[pinCount].Location, state.Paths.Last().Location);
                ec.Add(location, QCodeErrorId.StateSegmentationOverflow, state.Name.Text, pinCount);
            }
        }

        /// <summary>
        /// An empty path or x, in either case, means no target and is not looked up.
        /// </summary>
        private void validatePathName(IErrorCollect ec, QCodeProgram prog, ITextLocation location, string name)
        {
            if (string.IsNullOrEmpty(name) || name.ToLower().Equals("x"))
                return;
            if (!prog.Paths.ContainsKey(name) && !prog.Bg1Paths.ContainsKey(name) && !prog.Bg2Paths.ContainsKey(name))
            {
                ec.Add(location, QCodeErrorId.Err546, name);
            }
        }
    }
}
