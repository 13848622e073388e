/*
 * Reports problems in every action-mark state of the program. Each state goes through
 * ValidateState, which adds entries to the error collection and does not stop at the first
 * problem. The checks are, in order: the project must have a PlayA configuration, the name must
 * not be reserved, there can be at most 255 paths, and each named path must exist.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class ActionMarkValidator : INy45Validator
    {
        private readonly IServiceProvider provider;

        public ActionMarkValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            foreach (var actmarkkvp in prog.ActionMarkStates)
            {
                ValidateState(ec, actmarkkvp.Value);
            }
        }

        private void ValidateState(IErrorCollect ec, IQCodeMarkState state)
        {
            // The PlayA check does not depend on the state itself. With three action-mark states
            // in a project that has no PlayA configuration, the same error is added three times,
            // once at each state's location.
            IProgramConfig cfgService = provider.GetService<IProgramConfig>();
            if (!cfgService.hasFgPlayA && !cfgService.hasBg1PlayA && !cfgService.hasBg2PlayA)
            {
                ec.Add(state.Location, QCodeErrorId.E_InstructionNotExpectInCurrentProject , "PlayA");
            }

            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.E_ID_CONFLICT_WITH_KEYWORD, state.Name);
            }

            // The limit is passed as the error argument. A state with 256 paths gets this one
            // error, and its paths are still checked below.
            if (state.Paths.Count > 255)
            {
                ec.Add(state.Location, QCodeErrorId.E_TOO_MANY_PIN_PATH, 255);
            }

            IPathService pathService = provider.GetService<IPathService>();
            for (int i = 0; i < state.Paths.Count; ++i)
            {
                var path = state.Paths[i];
                if (path.IsNoPath)
                {
                    continue;
                }

                // A path name is accepted if it is found in either the foreground or the
                // background path set. Paths marked IsNoPath are skipped before this lookup, so
                // they never need a name.
                if (pathService.ContainsFgPath(path.Name) || pathService.ContainsBgPath(path.Name))
                {
                    continue;
                }

                ec.Add(path.Location, QCodeErrorId.E_PIN_PATH_NAME_NOT_EXIST, path.Name);
            }
        }
    }
}
