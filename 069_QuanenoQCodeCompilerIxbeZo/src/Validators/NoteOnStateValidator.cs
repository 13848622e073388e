/*
 * Applies the melody mark rules to note-on mark states, with a limit of five paths and a looser
 * path test.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class NoteOnStateValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var service = provider.GetService<INoteOnStateService>();
            foreach (var mark in service.States)
            {
                ValidateState(ec, provider, mark);
            }
        }

        private void ValidateState(IErrorCollect ec, IServiceProvider provider, QCodeMarkState state)
        {
            var option = provider.GetService<IProgramConfigService>();
            var path = provider.GetService<IPathService>();
            // The PlayM requirement is tested per state, so every state adds its own error when
            // PlayM is not set.
            if (!option.IsAnySet(
                CompositeConfigId.PLAYM))
            {
                ec.Add(state.Location, QCodeErrorId.MarkCondtionRequired_E, "PlayM");
            }
            if (QCodeReservedNames.Exists(state.Name))
            {
                ec.Add(state.Location, QCodeErrorId.MarkNameIsReservedWord_E, state.Name);
            }
            // Six paths give one count error, and the path names are still checked.
            if (state.Paths.Count > 5)
            {
                ec.Add(state.Location, QCodeErrorId.NoteOnMarkCountOver_E, 5);
            }
            for (int i = 0; i < state.Paths.Count; i++)
            {
                var target = state.Paths[i];
                if (target.IsNoPath) continue;
                ThreadType type;
                // Only a failed lookup is reported, so a name resolving to ThreadType.UNKNOWN
                // passes here, unlike in the melody mark check.
                if (!path.TryGetThreadType(target.Name, out type))
                {
                    ec.Add(target.Location, QCodeErrorId.IdentifierNotPath_E, target.Name);
                }
            }
        }
    }
}
