using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Checks audio mark states: each one needs a PlayV sentence, a name that is not reserved, at
    /// most 255 paths, and files that can be resolved. Also checks that at least one voice file
    /// supports QIO or wavemark.
    /// </summary>
    internal class WaveMarkStateValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var service = provider.GetService<Services.IWavMarkService>();
            foreach (var item in service.Items)
            {
                ValidateState(ec, provider, item);
            }
            if (service.Items.Any())
            {
                // The file-type check does not depend on any single state, so it runs once and
                // reports at the first state's location.
                validateTelrevan(ec, provider, service.Items.First());
            }
        }

        private void ValidateState(IErrorCollect ec, IServiceProvider provider, IQCodeMarkState state)
        {
            var err = ec;

            var config = provider.GetService<Services.IProgramConfigService>();
            var paths = provider.GetService<Services.IPathService>();

            //if there are no playv sentences, then this fails the validation.
            if (!config.IsAnySet(Model.ConfigId.FG_PLAYV, Model.ConfigId.BG1_PLAYV, Model.ConfigId.BG2_PLAYV))
                err.Add(state.Location, QCodeErrorId.MM_MM_NOT_REFERENCED_BY_SENTENCE, "PlayV");

            //check state name
            if (QCodeReservedNames.Exists(state.Name))
                err.Add(state.Location, QCodeErrorId.MM_STATE_NAME_RESERVED, state.Name);

            //we can't have more than 255 paths
            if (state.Paths.Count > 255)
                err.Add(state.Location, QCodeErrorId.MM_STATE_MAX_PATH_EXCEEDED, 255);

            //check the file names
            for (int i = 0; i < state.Paths.Count; i++)
            {
                var path = state.Paths[i];
                //if this is a empty path, then there is nothing to check as this is already code to no audio file
                if (path.IsNoPath)
                    continue;

                //check on path exist
                ThreadType type = ThreadType.UNKNOWN;
                // Both a failed lookup and a lookup that succeeds with UNKNOWN count as a missing
                // file.
                if (paths.TryGetThreadType(path.Name, out type))
                {
                    if (type == ThreadType.UNKNOWN)
                    {
                        err.Add(path.Location, QCodeErrorId.MM_MM_FILE_REFERENCED_BY_STATE_NOT_FOUND, path.Name);
                    }
                }
                else
                {
                    err.Add(path.Location, QCodeErrorId.MM_MM_FILE_REFERENCED_BY_STATE_NOT_FOUND, path.Name);
                }
            }
        }

        private void validateTelrevan(IErrorCollect ec, IServiceProvider provider, IQCodeMarkState state)
        {
            var service = provider.GetService<Services.IVoiceFileService>();
            // A single voice file with QIO or wavemark support is enough. When the voice service
            // has no items, this always reports an error.
            var checkOnTelrevan = service.Items.Any(voice => voice.SupportQIO || voice.SupportWavemark);
            //qio requires Quaneno file ending
            if (!checkOnTelrevan)
            {
                ec.Add(state.Location, QCodeErrorId.IXBEZO_AUDIOFILE_MUST_BE_QUANENO_FILE);
            }
        }
    }
}
