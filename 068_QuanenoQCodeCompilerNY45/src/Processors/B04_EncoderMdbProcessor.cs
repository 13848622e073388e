/*
 * Encodes the program's MDB file, if it has one, by resolving its path through the user-file
 * lookup service and running an EncodeMdbTask to completion. The error collector and progress
 * handler are wrapped in thread-safe adapters before being given to the task, which Task.Start
 * schedules on a pool thread while this thread waits.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using System.IO;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.Audio.Core;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.NY45.Processors.Tasks;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B04_EncoderMdbProcessor : IProcessor
    {
        private IResourceFactory _resourceFactory;

        public int ProgressWeight { get { return 10; } }

        public B04_EncoderMdbProcessor(IResourceFactory resourceFactory)
        {
            _resourceFactory = resourceFactory;
        }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            // With no MDB file there is nothing to encode, so progress is reported complete at
            // once.
            if (prog.MdbFile == null)
            {
                progress.ProgressChange(100);
                return;
            }

            IQCodeMdbFile mdb = prog.MdbFile;
            IFindUserFileService find = provider.GetService<IFindUserFileService>();
            string path = find.FindUserFile(mdb.FileName);

            // A file that cannot be found ends the step quietly, with no error and no progress
            // report.
            if (!File.Exists(path))
            {
                return;
            }
            IErrorCollect collect = new ThreadSafeErrorCollect(provider.GetService<IErrorCollect>());
            IProgressHandler p = new ThreadSafeProgressHandler(progress);
            // The task is started and then waited on, so the step blocks until encoding ends;
            // disposing it at the end of the using block is allowed because it has completed.
            using (Task t = EncodeMdbTask.Create(collect, p, prog.Context, _resourceFactory, mdb))
            {
                t.Start();
                t.Wait();
            }
        }
    }
}
