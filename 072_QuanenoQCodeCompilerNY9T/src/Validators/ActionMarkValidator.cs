/*
 * Checks every action mark state in the program and adds errors to the collector for three cases:
 * a state name that is a reserved word, a state with more than 255 paths, and a path name that the
 * path service knows through neither ContainsFgPath nor ContainsBgPath. Paths marked IsNoPath are
 * skipped.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Services;


namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class ActionMarkValidator : INY9TValidator
    {
        private System.IServiceProvider provider;

        public ActionMarkValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }
        

        public void Validate(IErrorCollect ec, Model.QCodeProgram prog)
        {
            foreach (var markState in prog.ActionMarkStates)
            {
                ValidateState(ec, markState.Value);
            }
        }


        private void ValidateState(IErrorCollect ec, IQCodeMarkState state)
        {
            if (QCodeReservedNames.Exists(state.Name))
                ec.Add(state.Location, QCodeErrorId.ST_NAME_CAN_NOT_USE_RESERVED_NAME, state.Name);
            // The limit check does not stop the loop below, so a state with too many paths still
            // gets an undefined-name error for each unknown path.
            if (state.Paths.Count > 255)
                ec.Add(state.Location, QCodeErrorId.ST_TOO_MUCH_PATH, 255);
            for (int i = 0; i < state.Paths.Count; i++)
            {
                var path = state.Paths[i];
                if (!path.IsNoPath)
                {
                    // The service comes from the provider kept since construction.
                    var pathService = provider.GetService<IPathService>();
                    if (!pathService.ContainsFgPath(path.Name) && !pathService.ContainsBgPath(path.Name))
                    {
                        ec.Add(path.Location, QCodeErrorId.ACT_MARK_IS_UNDEFINED_IN_Q, path.Name);
                    }
                }
            }
        }
    }
}
