using System;
using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.QFan.Converter.IxbeZo;
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.Services.impl;

namespace Quaneno.QFan.Converter.NY8
{
    /// <summary>
    /// Converts a project for the NY8 bodies that have their own kernel project: the steps run in
    /// order and the first that fails ends the run.
    /// </summary>
    class NY8Converter
    {
        public ConvertResult Convert(ConvertConfig config)
        {
            // The NY8 steps ask for the same services as the IxbeZo ones.
            IxbeZoServiceProvider provider = new IxbeZoServiceProvider();
            provider.SetService(typeof(IConvertConfig), config);
            provider.SetService(typeof(IFileService), createFileService(config));
            IServiceProvider cachedProvider = new CachedServiceProvider(provider);

            NY8StepCollection steps = new NY8StepCollection();
            ConvertResult result = new ConvertResult();
            IProgressHandler progress = config.Progress ?? new NullProgressHandler();

            int completed = 0;
            int total = steps.Sum(step => step.ProgressFactor);
            foreach (IConvertStep step in steps)
            {
                int weight = Math.Max(1, step.ProgressFactor * 100 / total);
                if (!step.Execute(cachedProvider, new RangeProgressHandler(progress, completed, completed + weight), result))
                {
                    return result;
                }
                completed += weight;
            }
            progress.ProgressChange(100);
            result.Ok = true;
            return result;
        }

        IFileService createFileService(IConvertConfig config)
        {
            // A fresh temp folder for each run; engineer mode works in the "build" folder beside
            // the source instead, emptied first.
            string workingDirectory = Path.Combine(Path.GetTempPath(), "qfan", Path.GetRandomFileName());
            if (config.EngineerMode)
                workingDirectory = Path.Combine(Path.GetDirectoryName(config.SourceFileName), "build");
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
