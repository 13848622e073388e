/*
 * Runs the NX1 conversion pipeline. It sets up a fresh working directory and SPI directory, and
 * exposes the config and file service through a wrapped service provider. It then executes the
 * NX1StepCollection steps in order, all sharing one ConvertResult. The first step that returns
 * false ends the run, returning the result as that step left it; otherwise Ok is set to true.
 */
using System;
using System.IO;
using System.Threading;
using Quaneno.Core;
using Quaneno.QFan.Converter.NX1.ConvertSteps;
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.Services.impl;
using System.Linq;

namespace Quaneno.QFan.Converter.NX1
{
    class Nx1Converter
    {
        public ConvertResult Convert(ConvertConfig config)
        {
            Nx1ServiceProvider sp = new Nx1ServiceProvider();
            sp.SetService(typeof(IConvertConfig), config);
            sp.SetService(typeof(IFileService), createFileService(config));
            IServiceProvider provider = new ThreadSaftyServiceProvider(new CachedServiceProvider(sp));

            NX1StepCollection steps = new NX1StepCollection();
            ConvertResult result = new ConvertResult();
            IProgressHandler progress = config.Progress ?? new NullProgressHandler();
            float current = 0.0f;
            int total = steps.Sum(step => step.ProgressFactor);
            foreach (var step in steps)
            {
                // Each step gets a slice of 0 to 100 in proportion to its ProgressFactor. For
                // example, with a total of 40, a factor-10 step starting at 12.5 spans 25 points
                // and receives the range 12 to 37 after truncation.
                float factor = 100.0f * step.ProgressFactor / total;
                if (!step.Execute(provider, new RangeProgressHandler(progress, (int)current, (int)(current + factor)), result))
                {
                    progress.ProgressChange(100, "Convert failed.");
                    return result;
                }
                current += factor;
            }
            progress.ProgressChange(100, "Convert completed.");
            result.Ok = true;
            return result;
        }

        private IFileService createFileService(IConvertConfig config)
        {
            // Defaults to a randomly named folder under the temp path, while engineer mode uses a
            // build folder beside the source file. In either case an existing folder is deleted
            // first.
            string workingDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            if (config.EngineerMode)
            {
                workingDirectory = Path.Combine(Path.GetDirectoryName(config.SourceFileName), "build");
            }
            if (Directory.Exists(workingDirectory))
            {
                IOUtils.SafeDeleteDirectory(workingDirectory);
                Thread.Sleep(500);
            }
            Directory.CreateDirectory(workingDirectory);
            FileService fileService = new FileService(workingDirectory, config.SourceFileName);
            if (Directory.Exists(fileService.TargetSpiDirectory))
            {
                // The SPI target directory is always emptied and recreated, so pattern files from
                // an earlier run don't remain.
                IOUtils.SafeDeleteDirectory(fileService.TargetSpiDirectory);
            }
            Thread.Sleep(500);
            Directory.CreateDirectory(fileService.TargetSpiDirectory);
            return fileService;
        }

    }
}
