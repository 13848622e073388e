/*
 * Reports an ActionFileNotFound error for each action file that cannot be found through the
 * user-file finder, naming only the file part of its path.
 */
using System;
using System.IO;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class ActionFileValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, Model.QCodeProgramOld prog)
        {
            // A null or empty action file set needs no finder lookup.
            if (prog.ActionFiles == null || prog.ActionFiles.Count() == 0) return;

            var finder = prog.Context.ServiceProvider.GetService<Compiler.Service.IFindUserFileService>();

            foreach (var pair in prog.ActionFiles)
            {
                var act = pair.Value;
                if (File.Exists(finder.FindUserFile(act.FileName))) continue;
                // The error carries the action's source location and just the file name, without
                // its directory.
                ec.Add(act.Location, QCodeErrorId.ActionFileNotFound, Path.GetFileName(act.FileName));
            }
        }
    }
}
