/*
 * Checks each melody mark state from the mark state service. PlayM must be configured, the name
 * may not be reserved, and at most 255 paths are allowed. Each named path must also resolve to a
 * known thread type.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class MelodyMarkValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var service = provider.GetService<IMelodyMarkStateService>();
            foreach (var mark in service.States)
            {
                ValidateState(ec, provider, mark);
            }
        }

        private void ValidateState(IErrorCollect ec, IServiceProvider provider, IQCodeMarkState state)
        {
            var option = provider.GetService<IProgramConfigService>();
            var path = provider.GetService<IPathService>();
            if (!option.IsAnySet(
                CompositeConfigId.PLAYM))
            {
                ec.Add(state.Location, QCodeErrorId.MarkCondtionRequired_E, "PlayM");
            }
            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.MarkNameIsReservedWord_E, state.Name);
            }
            // With 256 paths one count error is added, and every path is still checked below.
            if (state.Paths.Count > 255)
            {
                ec.Add(state.Location, QCodeErrorId.MelodyMarkCountOver_E, 255);
            }
            for (int i = 0; i < state.Paths.Count; i++)
            {
                var target = state.Paths[i];
                if (target.IsNoPath) continue;
                var type = ThreadType.UNKNOWN;
                // A name that resolves to ThreadType.UNKNOWN is reported the same as one that does
                // not resolve at all; IsNoPath entries are skipped.
                if (!path.TryGetThreadType(target.Name, out type) || (type == ThreadType.UNKNOWN))
                {
                    ec.Add(target.Location, QCodeErrorId.IdentifierNotPath_E, target.Name);
                }
            }
        }
    }
}
