/*
 * Reports an error at each declared action file whose name, resolved through the program context's
 * user-file lookup, does not exist on disk.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    // 指定文件必须存在
    internal class ActionFileValidator : INy6Validator
    {
        #region INy6Validator 成员

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            foreach (KeyValuePair<string, QCodeActionFile> kvp in prog.ActionFiles)
            {
                QCodeActionFile fileContext = kvp.Value;
                if (!File.Exists(prog.Context.FindUserFile(fileContext.FileName)))
                {
                    // Only the file name, without its directory, goes into the message.
                    ec.Add(fileContext.Location, QCodeErrorId.VoiceActionFileNotFound, Path.GetFileName(fileContext.FileName));
                }
            }
        }

        #endregion
    }
}
