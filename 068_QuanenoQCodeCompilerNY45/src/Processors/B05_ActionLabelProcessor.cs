/*
 * Loads each action file the program lists, adds every channel's label and name as an entry on
 * that file, and passes the highest mark number across its channels to the mark service. Nothing
 * happens when ActionFiles is null or empty.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Audio;
using System.IO;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Action.Core;
using Quaneno.Action;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B05_ActionLabelProcessor : IProcessor
    {
        public int ProgressWeight { get { return 5; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            if (prog.ActionFiles == null || prog.ActionFiles.Count == 0)
            {
                return;
            }
            IVioMarkService act = provider.GetService<IVioMarkService>();
            IFindUserFileService find = provider.GetService<IFindUserFileService>();
            foreach (var kvp in prog.ActionFiles)
            {


                string path = find.FindUserFile(kvp.Value.FileName);
                // A file that cannot be found ends the whole step, so the action files after it in
                // the collection are not read either.
                if (!File.Exists(path))
                {
                    return;
                }

                VioFile file = new VioFile();

                file.Load(path);


                // Starts at -1 so a file with no marks in any channel reports -1; channels whose
                // marks go up to 4 and 9 report 9.
                int max = -1;
                foreach (IChannel ch in file.Channels)
                {
                    kvp.Value.Labels.Add(new QCodeActionEntry(ch.Label, ch.Name));
                    if (ch.Marks.Any())
                    {
                        int m = ch.Marks.Max(o => o.Number);
                        if (m > max)
                        {
                            max = m;
                        }
                    }
                }
                act.SetMaxMark(kvp.Value, max);
            }
        }
    }
}
