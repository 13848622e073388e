/*
 * Provides two helpers for the conversion: a setting that reports a chip's output pins as the
 * direct output list, and a task that copies one action file into an output directory.
 * OutputStateRemappingSetting reads pin names from the I/O info it is given. FileCopyTask.Create
 * returns a Task that has not been started, so the caller must start it. When the task runs, it
 * looks up its services from the provider, copies the file, and records the new path in the
 * convert result service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using System.IO;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;

using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services.details;
using Quaneno.QCode.Compiler.NY45.QcConverter.ToIxbeZo;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    internal class OutputStateRemappingSetting : Quaneno.QCode.Syntax.Transform.IOutputStateRemappingSetting
    {
        private INY45IoInfo iopin;
        public OutputStateRemappingSetting(INY45IoInfo iopin)
        {
            this.iopin = iopin;
        }
        /// <summary>
        /// Builds a new list of output pin names on each call.
        /// </summary>
        public List<PinName> GetDirectOutputList() => iopin.OutputPins.Select(x=>x.Name).ToList();
    }

    internal class FileCopyTask {
        private System.Threading.CancellationToken cancel;
        private QCodeActionFile file;
        private string outputDirectory;
        private System.IServiceProvider provider;
        
        private FileCopyTask(QCodeActionFile file, string outputDirectory, System.IServiceProvider provider, System.Threading.CancellationToken cancel)
        {
            this.file = file;
            this.outputDirectory = outputDirectory;
            this.provider = provider;
            this.cancel = cancel;
        }

        public static System.Threading.Tasks.Task Create(QCodeActionFile file, string outputDirectory, System.IServiceProvider provider, System.Threading.CancellationToken cancel){
            // The cancellation token only stops a task that has not started yet, because Execute
            // never checks it.
            return new System.Threading.Tasks.Task(new FileCopyTask(file,outputDirectory,provider,cancel).Execute,cancel);
        }
        private void Execute(){
            var findUserFile = provider.GetService<IFindUserFileService>();
            var resourceConverter = provider.GetService<Quaneno.Resources.IResourceConverter>();
            var resultService = provider.GetService<IConvertResultService>();

            var userFile = findUserFile.FindUserFile(file.FileName);     // convert to user friendly filename
            // The destination keeps only the last part of the action file's name, so
            // "sub\beep.wav" with outputDirectory "out" becomes "out\beep.wav".
            var newFileName = System.IO.Path.Combine(outputDirectory,Path.GetFileName(file.FileName));
        
            var fsService = provider.GetService<IFsService>();
            fsService.FileCopy(userFile,newFileName,true);
            // Records the new location against the action file so that later steps can look up
            // where it was copied.
            resultService.Add(file, new ConvertedVioInfo(newFileName){
            });
        }
    }
}
