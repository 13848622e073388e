/*
 * Runs a full IxbeZo conversion by executing the steps of IxbeZoStepCollection in order. It
 * registers the config and a new file service in an IxbeZoServiceProvider and wraps that in a
 * CachedServiceProvider, which every step receives. Each step gets a RangeProgressHandler covering
 * its share of 0 to 100. The first step that returns false ends the run, with its message left in
 * the shared result.
 */
using Quaneno.QFan.Converter.IxbeZo.ConvertSteps;
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.Services.impl;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.QFan.Converter.IxbeZo
{
    class IxbeZoConverter
    {
        public ConvertResult Convert(ConvertConfig config)
        {
            IxbeZoServiceProvider nyProvider = new IxbeZoServiceProvider();
            nyProvider.SetService(typeof(IConvertConfig), config);
            nyProvider.SetService(typeof(IFileService), createFileService(config));

            IServiceProvider cachedProvider = new CachedServiceProvider(nyProvider);

            IxbeZoStepCollection steps = new IxbeZoStepCollection();
            ConvertResult result = new ConvertResult();
            IProgressHandler progress = config.Progress;
            if (progress == null) progress = new NullProgressHandler();

            int completedTotalWeight = 0;
            int totalWeight = steps.Sum(step => step.ProgressFactor);
            foreach (IConvertStep step in steps)
            {
                // Share of 100 from the step's factor. Example: a factor of 2 out of a total of
                // 200 gives (2/200)*100 = 1. A factor of 1 out of 300 gives 0.33, which truncates
                // to 0 and is raised to 1 below.
                int currentStepWeight = (int)(((float)step.ProgressFactor / (float)totalWeight) * 100f);
                // the minimum weight value is 1
                if (currentStepWeight == 0) currentStepWeight = 1;
                bool execRes = step.Execute(cachedProvider, new RangeProgressHandler(progress, completedTotalWeight, completedTotalWeight + currentStepWeight), result);
                if (!execRes)
                {
                    // step has written the failure message in "result" field.
                    return result;
                }
                // Ranges are placed back to back; truncation can leave the sum under 100, so 100
                // is reported explicitly after the loop.
                completedTotalWeight += currentStepWeight;
            }

            progress.ProgressChange(100);
            result.Ok = true;
            return result;
        }

        IFileService createFileService(IConvertConfig config)
        {
            // A random name under the temp path gives each run its own directory; engineer mode
            // instead uses a fixed "build" folder beside the source file.
            string workingDirectory = Path.Combine(Path.GetTempPath(), "qfan", Path.GetRandomFileName());
            if (config.EngineerMode)
                workingDirectory = Path.Combine(Path.GetDirectoryName(config.SourceFileName), "build");
            // An existing directory is deleted first so that files from an earlier run do not
            // remain; the code waits 500 ms before creating it again.
            if (Directory.Exists(workingDirectory))
            {
                IOUtils.SafeDeleteDirectory(workingDirectory);
                Thread.Sleep(500);
            }
            Directory.CreateDirectory(workingDirectory);
            return new FileService(workingDirectory, config.SourceFileName) { WorkingBinFileName = Path.Combine(workingDirectory, "qfan.bin") };
        }
    }
}
