/*
 * Unpacks the kernel project, stored as an embedded zip resource, into the working directory. It
 * then rewrites the chip id in the extracted kernel project file to the model's IC body. The step
 * reports progress 0 and 100 around this work and always returns true.
 */
using System;
using Quaneno.Core;
using System.IO;
using System.Linq;
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.Util;
using Quaneno.QFan.Converter.Properties;
using Ionic.Zip;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
	/// <summary>
	/// bin file with NY5+ kernel.
	/// </summary>
	class KernelExtractor : IConvertStep
	{
        public int ProgressFactor
        {
            get { return 10; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService file = ServiceProviderHelper.GetService<IFileService>(provider);
            string outputPath = file.WorkingDirectory;

            progress.ProgressChange(0);

			using (var zip = ZipFile.Read(new MemoryStream(Properties.Resources.IxbeZo))) {
				zip.ExtractAll(outputPath);
			}

			IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
			var kernelName = Path.Combine(file.WorkingDirectory, "NY5+_Q_Fan_kernal.naprj");
			replaceIcBody(kernelName, config.Model.IcBody);

            progress.ProgressChange(100);
            return true;
        }

		private void replaceIcBody(string naprjFileName, string body)
		{
			if (!File.Exists(naprjFileName)) return ;	// DON'T use debug assert here.

			var chipIdReg = new System.Text.RegularExpressions.Regex(@"<ChipId>[^\<]+</ChipId>");

			var lines = File.ReadAllLines(naprjFileName);

			// Each line holding a non-empty ChipId element has that content replaced by the
			// upper-cased body, so "<ChipId>abc</ChipId>" with body "xy" becomes
			// "<ChipId>XY</ChipId>". Other lines are written back unchanged, and an empty
			// "<ChipId></ChipId>" is not matched.
			File.WriteAllLines(naprjFileName, lines.Select(l => chipIdReg.IsMatch(l) ? chipIdReg.Replace(l, "<ChipId>" + body.ToUpper() + "</ChipId>") : l ).ToArray());
		}
	}
}
