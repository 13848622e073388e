/*
 * Rebuilds the label list of each action file from the channels of its VIO file. Each channel adds
 * one entry made from its label and name, in channel order.
 */
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    internal class ReadActionLabelTask : IPostParsingTask
    {
        private IServiceProvider provider = null;
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public ReadActionLabelTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            var svc = provider.GetService<IActionFileService>();
            var find = provider.GetService<IFindUserFileService>();
            foreach (var i in svc.ActionFiles)
            {
                var entry = i.Item2;
                // Labels are cleared before the file check, so an action file whose file is
                // missing ends with an empty list and keeps no stale labels.
                entry.Labels.Clear();
                var filename = find.FindUserFile(entry.FileName);
                if (!File.Exists(filename)) continue;

                var vio = new VioFile(filename);
                foreach (var c in vio.Channels)
                    entry.Labels.Add(new QCodeActionEntry(c.Label, c.Name));
            }
            Progress.ProgressChange(100);
        }
    }
}
