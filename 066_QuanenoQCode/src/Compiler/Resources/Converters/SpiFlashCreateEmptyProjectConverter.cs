/*
 * Handles a convert request that has no source file but asks for an empty SPI flash project. It
 * gets an ISpiEncoder and a random .spiprj file name from the service provider, has the encoder
 * generate the empty project for the configured family, and wraps the outcome in a
 * SingleOutputConvertResult.
 */
using System;

namespace Quaneno.QCode.Compiler.Resources.Converters
{
    class SpiFlashCreateEmptyProjectConverter : AbstractResourceConverter
    {
        protected override Quaneno.Resources.IResourceConvertResult Convert(Quaneno.Resources.Resource src, Quaneno.Resources.ResourceConvertConfig config, Quaneno.Resources.ConvertContext context)
        {
            var family = (config as SpiFlashProjectCreateEmptyConfig).Family;
            var encoder = context.Provider.GetService<Service.ISpiEncoder>();
            var file = context.Provider.GetService<Service.IRandomFilenameService>().GetRandomName(".spiprj");

            var r = encoder.GenerateEmptyProjectFile(file, family);

            var rval = new SingleOutputConvertResult();
            // OutputFileName is set only on success, so the result's Dispose deletes the file only
            // then; on failure the encoder's last error, if any, becomes the error message.
            if (r)
            {
                rval.OutputFileName = file;
                rval.Success = true;
            }
            else
            {
                rval.Success = false;
                if (encoder.LastErrorMessage != null) { rval.ErrorMsgs.Add(encoder.LastErrorMessage); }
            }

            return rval;

        }

        protected override bool Support(Quaneno.Resources.Resource src, Quaneno.Resources.ResourceConvertConfig config)
        {
            return (src is NoFileResource) && (config is SpiFlashProjectCreateEmptyConfig);
        }
    }


}
