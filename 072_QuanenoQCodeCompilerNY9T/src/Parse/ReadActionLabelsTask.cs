/*
 * Loads each VIO file registered with the file service and copies its channel data into the
 * compiler model. Each entry's path is resolved through the program context, and a file that
 * exists is loaded with VioFile. Every channel adds a QCodeActionEntry to the entry's Labels and
 * raises the entry's MaxTimeInMs to its last node's time. Its mark numbers raise the program's
 * MaxActionMark. Any exception while loading reports ErrorMustBeVia at the entry's location.
 */
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class ReadActionLabelsTask : IExecutionTask
    {
        private IServiceProvider provider;

        public ReadActionLabelsTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public void Execute()
        {
            var vio = this.provider.GetService<IVioFileService>();
            // This task never reports progress, neither on this early return nor after the loop.
            if (!vio.AllVioFiles.Any())
                return;
            var pg = this.provider.GetService<Model.QCodeProgram>();
            foreach(var v in vio.AllVioFiles)
            {
                var f = pg.Context.FindUserFile(v.Item2.FileName);
                // A missing file is skipped, so files after it are still read.
                if (!File.Exists(f))
                    continue;
                try
                {
                    var vf = new VioFile();
                    vf.Load(f);
                    foreach (var c in vf.Channels)
                    {
                        v.Item2.Labels.Add(new QCodeActionEntry(c.Label, c.Name));
                        // The last node's time stands for the channel's length and is truncated to
                        // int, so 1234.9 becomes 1234; a channel with no nodes throws here and
                        // ends up in the catch below.
                        var time = (int)c.Nodes[c.Nodes.Count - 1].Time;
                        if (time > v.Item2.MaxTimeInMs)
                            v.Item2.MaxTimeInMs = time;
                        foreach(var mark in c.Marks)
                        {
                            if (mark.Number > pg.MaxActionMark)
                                pg.MaxActionMark = mark.Number;
                        }
                    }
                }
                catch(Exception)
                {
                    // Labels and maxima added from earlier channels of the same file stay in place
                    // after the error.
                    pg.Messages.Add(v.Item2.Location, QCodeErrorId.ErrorMustBeVia);
                    continue;
                }
            }
        }
    }
}
