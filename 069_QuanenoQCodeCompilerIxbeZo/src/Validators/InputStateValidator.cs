using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Shared checks of an input state: a name that is not reserved, path names that exist in
    /// the foreground or a background, and no more paths than the given input count.
    /// </summary>
    internal static class InputStateChecks
    {
        /// <summary>
        /// Spans from the first path over the allowed count to the last, so with 4 pins and 6
        /// paths it covers paths 4 and 5, zero based.
        /// </summary>
        private static ITextLocation GetMaxPathLocation(IQCodeInputState state, int maxPath)
        {
            if (maxPath < 0 || maxPath >= state.Paths.Count) return state.Location;
            return state.Paths[maxPath].Location.Merge(state.Paths.Last().Location);
        }

        /// <summary>
        /// An empty path or x, in either case, means no target.
        /// </summary>
        private static void ValidatePathName(IErrorCollect ec, IPathService paths, IQCodeInputStatePath path, string name)
        {
            if (string.IsNullOrEmpty(name) || name.ToLower().Equals("x"))
                return;
            ThreadType type;
            if (!paths.TryGetThreadType(name, out type) || type == ThreadType.UNKNOWN)
                ec.Add(path.Location, QCodeErrorId.E_PATH_NAME_NOT_EXIST, name);
        }

        public static void ValidateState(IErrorCollect ec, IServiceProvider provider, IQCodeInputState state, int maxPaths)
        {
            var paths = provider.GetService<IPathService>();

            if (state.Name != null && QCodeReservedNames.Exists(state.Name.Text))
                ec.Add(state.Location, QCodeErrorId.E_ID_CONFLICT_WITH_KEYWORD, state.Name.Text);

            foreach (var path in state.Paths.Where(o => !o.IsNoPath))
            {
                ValidatePathName(ec, paths, path, path.UpPath);
                ValidatePathName(ec, paths, path, path.DownPath);
            }

            if (state.Paths.Count > maxPaths)
                ec.Add(GetMaxPathLocation(state, maxPaths), QCodeErrorId.E_TOO_MANY_PATH_FOR_STATE, state.Name != null ? state.Name.Text : "");
        }
    }

    /// <summary>
    /// Checks the chip's own input states. Without matrix pins each path needs a direct input
    /// pin; with matrix pins the limit is the input pin count.
    /// </summary>
    internal class InputStateValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var io = provider.GetService<IIxbeZoIoInfo>();
            var max = io.MatrixPins.Any() ? io.InputPins.Count() : io.DirectInputPins.Count();
            foreach (var state in provider.GetService<IInputStateService>().States)
            {
                InputStateChecks.ValidateState(ec, provider, state, max);
            }
        }
    }

    /// <summary>
    /// Checks the input states of the four IO expanders against the pins each expander maps: a
    /// state of a disabled expander is an error, and the path limit follows the expander's own
    /// direct or matrix inputs.
    /// </summary>
    internal class IoExpanderInputStateValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var exp = provider.GetService<IIoExpanderService>();
            var states = provider.GetService<IIoExpanderInputStateService>();
            for (int id = 0; id < 4; id++)
            {
                var items = states.GetItems(id);
                if (items == null || !items.Any()) continue;

                if (!exp.IsEnabled(id))
                {
                    foreach (var state in items)
                        ec.Add(state.Location, QCodeErrorId.IO_EXPANDER_IS_NOT_ENABLED, id);
                    continue;
                }

                var mapping = exp.GetPinMapping(id);
                var max = mapping == null ? 0
                    : (mapping.MatrixPins.Any() ? mapping.MatrixPins.Count() : mapping.DirectInputPins.Count);
                foreach (var state in items)
                {
                    InputStateChecks.ValidateState(ec, provider, state, max);
                }
            }
        }
    }

    /// <summary>
    /// Checks the output states of the four IO expanders: reserved names, an enabled expander,
    /// and no more paths than the expander's direct output pins.
    /// </summary>
    internal class IoExpanderOutputStateValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var exp = provider.GetService<IIoExpanderService>();
            var states = provider.GetService<IIoExpanderOutputStateService>();
            for (int id = 0; id < 4; id++)
            {
                var items = states.GetItems(id);
                if (items == null || !items.Any()) continue;

                if (!exp.IsEnabled(id))
                {
                    foreach (var state in items)
                        ec.Add(state.Location, QCodeErrorId.IO_EXPANDER_IS_NOT_ENABLED, id);
                    continue;
                }

                var mapping = exp.GetPinMapping(id);
                var max = mapping == null ? 0 : mapping.DirectOutputPins.Count;
                foreach (var state in items)
                {
                    if (QCodeReservedNames.Exists(state.Name))
                        ec.Add(state.Location, QCodeErrorId.CannotUseReservedName, state.Name);
                    if (state.Paths.Count > max)
                        ec.Add(state.Location, QCodeErrorId.OutStateCannotFit, state.Name, max);
                    var qstate = state as Model.States.QCodeOutputState;
                    if (qstate != null)
                    {
                        foreach (IPinOutput output in qstate.OutputList)
                            output.Validate(ec, provider);
                    }
                }
            }
        }
    }
}
