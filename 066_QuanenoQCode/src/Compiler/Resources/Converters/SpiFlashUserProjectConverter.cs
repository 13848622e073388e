/*
 * Copies a user SPI flash project to a new randomly named .spiprj file through the ISpiEncoder
 * service. It reports the copy's path on success or the encoder's last error on failure. The
 * config only decides, in Support, whether this converter applies, and the copy itself ignores it.
 */
using System;

using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.Resources.Converters
{
	class SpiFlashUserProjectConverter : AbstractResourceConverter
	{
		protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
		{
			return DoCloneProject(src as SpiFlashUserProjectResource, context);
		}


		protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
		{
			return src is SpiFlashUserProjectResource && config is SpiFlashProjectConvertConfig;
		}

		IResourceConvertResult DoCloneProject(SpiFlashUserProjectResource src, ConvertContext context)
		{
			ISpiEncoder encoder = context.Provider.GetService<ISpiEncoder>();
			IRandomFilenameService rfs = context.Provider.GetService<IRandomFilenameService>();

			// Without an encoder the result fails with no error text, and no copy is made.
			if (encoder == null)
			{
				return new SingleOutputConvertResult { Success = false };
			}

			string destFilename = rfs.GetRandomName(".spiprj");

			bool isOk = encoder.CloneProjectFile(src.SourceFileName, destFilename, context.Cancel);

			SingleOutputConvertResult result = new SingleOutputConvertResult();

			if (isOk)
			{
				result.OutputFileName = destFilename;
				result.Success = true;
			}
			else
			{
				result.Success = false;

				if (encoder.LastErrorMessage != null)
				{
					result.ErrorMsgs.Add(encoder.LastErrorMessage);
				}
			}

			return result;
		}
	}
}
