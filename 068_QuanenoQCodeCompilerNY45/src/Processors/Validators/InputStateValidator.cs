/*
 * Checks each input state. Its name must not be reserved, and each up or down path it names must
 * exist in the foreground, background-1 or background-2 path tables. Its path count must also fit
 * the available input pins. The pin limit depends on whether the IO mapping has any matrix pins.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
	internal class InputStateValidator : INy45Validator
	{
		public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (KeyValuePair<string, IQCodeInputState> inputStateEntry in prog.InputStates)
			{
				ValidateState(ec, prog, inputStateEntry.Value);
			}
		}

		/// <summary>
		/// Returns a location that spans from the first path beyond the limit to the last path.
		/// With a limit of 4 and 6 paths, it covers Paths[4] to Paths[5]. Callers pass a limit
		/// smaller than Paths.Count, so the index is in range.
		/// </summary>
		private ITextLocation GetMaxPathLocation(IQCodeInputState state, int maxPath)
		{
			var start = state.Paths[maxPath].Location;
			var last = state.Paths.Last().Location;

			return TextLocationUtil.Merge(start, last);
		}

		private void ValidateState(IErrorCollect ec, QCodeProgramOld prog, IQCodeInputState state)
		{
			if (QCodeReservedNames.Exists(state.Name.Text))
			{
				ec.Add(state.Location, QCodeErrorId.E_ID_CONFLICT_WITH_KEYWORD, state.Name);
			}

			foreach (IQCodeInputStatePath qcodeInputStatePath in state.Paths)
			{
				if (!qcodeInputStatePath.IsNoPath)
				{
					// An empty path name or "x", in either case, means no path, and is not looked
					// up.
					if (!qcodeInputStatePath.UpPath.Equals("") && !qcodeInputStatePath.UpPath.ToLower().Equals("x"))
					{
						string upPath = qcodeInputStatePath.UpPath;
						if (!prog.Paths.ContainsKey(upPath) && !prog.Bg1PathsImpl.ContainsKey(upPath) && !prog.Bg2PathsImpl.ContainsKey(upPath))
						{
							ec.Add(qcodeInputStatePath.Location, QCodeErrorId.E_PATH_NAME_NOT_EXIST, upPath);
						}
					}
					// The down path gets the same lookup and the same error id as the up path. The
					// error is placed at the path's location.
					if (!qcodeInputStatePath.DownPath.Equals("") && !qcodeInputStatePath.DownPath.ToLower().Equals("x"))
					{
						string upPath = qcodeInputStatePath.DownPath;
						if (!prog.Paths.ContainsKey(upPath) && !prog.Bg1PathsImpl.ContainsKey(upPath) && !prog.Bg2PathsImpl.ContainsKey(upPath))
						{
							ec.Add(qcodeInputStatePath.Location, QCodeErrorId.E_PATH_NAME_NOT_EXIST, upPath);
						}
					}
				}
			}

            // Without matrix pins, each path needs a direct input pin. For example, 4 direct pins
            // and 6 paths report the last two paths.
            if (prog.IOPinMapping.MatrixPins.Count() == 0 && state.Paths.Count > prog.IOPinMapping.DirectInputPins.Count())
            {
                ITextLocation maxPathLocation = GetMaxPathLocation(state, prog.IOPinMapping.DirectInputPins.Count());
                ec.Add(maxPathLocation , QCodeErrorId.E_TOO_MANY_PATH_FOR_STATE, state.Name);

            }
            else if (prog.IOPinMapping.MatrixPins.Count() > 0 && state.Paths.Count > prog.IOPinMapping.InputPins.Count())
            {
                ITextLocation maxPathLocation = GetMaxPathLocation(state, prog.IOPinMapping.InputPins.Count());
                ec.Add(maxPathLocation, QCodeErrorId.E_TOO_MANY_PATH_FOR_STATE, state.Name);
            }
        }
	}
}
