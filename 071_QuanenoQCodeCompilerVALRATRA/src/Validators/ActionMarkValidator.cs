using System;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    /// <summary>
    /// Every action mark state needs some PlayA in the program, a name that is not reserved, at
    /// most 255 paths and known path names.
    /// </summary>
    class ActionMarkValidator : INy7Validator
    {
        private readonly IServiceProvider provider;

        public ActionMarkValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (var pair in prog.ActionMarkStates)
            {
                ValidateState(ec, prog, pair.Value);
            }
        }

        private void ValidateState(IErrorCollect ec, QCodeProgram prog, IQCodeMarkState state)
        {
            if (!prog.Config.IsAnySet(CompositeConfigId.PLAYA))
                ec.Add(state.Location, QCodeErrorId.Err503, "PlayA");

            if (QCodeReservedNames.Exists(state.Name))
                ec.Add(state.Location, QCodeErrorId.Err210, state.Name);

            if (state.Paths.Count > 255)
                ec.Add(state.Location, QCodeErrorId.Err226, 255);

            var ps = provider.GetService<IPathService>();
            foreach (var path in state.Paths)
            {
                // No-path entries are placeholders and are not looked up.
                if (path.IsNoPath)
                    continue;

                if (!ps.ContainsFgPath(path.Name) && !ps.ContainsBgPath(path.Name))
                    ec.Add(path.Location, QCodeErrorId.Err546, path.Name);
            }
        }
    }
}
