using System.IO;
using System.Linq;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    /// <summary>
    /// Every declared action file must exist.
    /// </summary>
    class ActionFileValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            // A program with no action files skips the file-finding service lookup.
            if (prog.ActionFiles.Count == 0) return;

            var finder = prog.Context.ServiceProvider.GetService<IFindUserFileService>();

            foreach (var pair in prog.ActionFiles)
            {
                var act = pair.Value;
                // Each missing file is reported by its bare file name where the action is
                // declared; checking continues with the remaining files.
                if (File.Exists(finder.FindUserFile(act.FileName))) continue;
                ec.Add(act.Location, QCodeErrorId.ActionFileNotFound, Path.GetFileName(act.FileName));
            }
        }
    }
}
