/*
 * Checks the program's input states. The program may have at most 255 states. Each state's name
 * must not be a reserved word. Each up and down target of a path must be a path that IPathService
 * knows, unless it is empty or "x". A state may have no more paths than the device has touch and
 * direct input pins together, taken from INY9TIoInfo. Every problem is added to the given
 * collector.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class InputStateValidator : INY9TValidator
    {
        private IServiceProvider provider;

        public InputStateValidator(IServiceProvider provider)
        {
            this.provider = provider;

        }
        public int IPathServiec { get; private set; }
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {

            // A state count over the limit is reported once, at the Input section, and each state
            // is still checked.
            if (prog.InputStates.Count > 255)
                ec.Add(prog.GetSectionLocation(SectionId.Input), QCodeErrorId.Q_TOO_MUCH_PATHS);
            foreach (var state in prog.InputStates)
            {

                ValidateState(ec, state.Value);
            }
        }

        public void ValidateState(IErrorCollect ec, IQCodeInputState state)
        {


            if (QCodeReservedNames.Exists(state.Name.Text))
                ec.Add(state.Location, QCodeErrorId.ST_NAME_CAN_NOT_USE_RESERVED_NAME, state.Name.Text);
            IPathService pathService = provider.GetService<IPathService>();
            for (int i = 0; i < state.Paths.Count; i++)
            {
                IQCodeInputStatePath path = state.Paths[i];
                if (!path.IsNoPath)
                {
                    // An empty target, or "x" in either case because of ToLower, means no target.
                    // Anything else must pass ContainsFgPath or ContainsBgPath.
                    if (!(path.UpPath.Equals("") || path.UpPath.ToLower().Equals("x")))
                    {
                        string case01 = path.UpPath;

                        if (!pathService.ContainsFgPath(case01) && !pathService.ContainsBgPath(case01))
                        {
                            ec.Add(path.Location, QCodeErrorId.UNDERFINE_UP_MARK, case01);
                        }
                    }
                    if (!(path.DownPath.Equals("") || path.DownPath.ToLower().Equals("x")))
                    {
                        string case02 = path.DownPath;

                        if (!pathService.ContainsFgPath(case02) && !pathService.ContainsBgPath(case02) )
                        {
                            ec.Add(path.Location, QCodeErrorId.UNDERFINE_UP_MARK, case02);
                        }
                    }
                }

            }
            var iols = provider.GetService<INY9TIoInfo>();
            // For example, 3 touch pins and 2 direct input pins give maxPath 5.
            int maxPath = iols.TouchPins.Count() + iols.DirectInputPins.Count();
            if (state.Paths.Count > iols.TouchPins.Count() + iols.DirectInputPins.Count())
            {
                // Continuing that example, with 7 paths the indices 5 and 6 are selected, and the
                // error covers the range from the location of the first surplus path to the last.
                // The count check above ensures at least one location, so First and Last have an
                // element.
                var locations = state.Paths.Select((o, i) => new KeyValuePair<int, IQCodeInputStatePath >(i, o)).Where(o => o.Key >= maxPath).Select(o => o.Value.Location);
                ec.Add(TextLocationUtil.Merge(locations.First(), locations.Last()), QCodeErrorId.TOO_MUCH_STATE_PATH , state.Name.Text);
            }
        }
    }
}
