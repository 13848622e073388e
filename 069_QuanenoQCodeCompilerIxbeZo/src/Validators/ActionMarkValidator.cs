using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Checks every action-mark state: reserved names, a cap of 255 paths, and that each jump
    /// mark names a known foreground or background path.
    /// </summary>
    internal class ActionMarkValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var paths = provider.GetService<IPathService>();
            foreach (var state in provider.GetService<IActionMarkStateService>().States)
            {
                if (QCodeReservedNames.Exists(state.Name))
                    ec.Add(state.Location, QCodeErrorId.ST_NAME_CAN_NOT_USE_RESERVED_NAME, state.Name);
                // Too many paths is reported, but the paths are still checked one by one.
                if (state.Paths.Count > 255)
                    ec.Add(state.Location, QCodeErrorId.ST_TOO_MUCH_PATH, 255);
                foreach (var path in state.Paths)
                {
                    if (path.IsNoPath) continue;
                    ThreadType type;
                    if (!paths.TryGetThreadType(path.Name, out type) || type == ThreadType.UNKNOWN)
                    {
                        ec.Add(path.Location, QCodeErrorId.ACT_MARK_IS_UNDEFINED_IN_Q, path.Name);
                    }
                }
            }
        }
    }
}
