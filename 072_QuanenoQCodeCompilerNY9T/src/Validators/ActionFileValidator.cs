/*
 * Reports an error for each listed action file whose path, resolved through the program context,
 * does not exist. The message shows only the file name. A null list skips the check.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using System.IO;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
	internal class ActionFileValidator : INY9TValidator
	{
		public void Validate(IErrorCollect ec, QCodeProgram prog)
		{
			if (null == prog.ActionFileList)
			{
				return;
			}

			foreach (var act in prog.ActionFileList)
			{
				var afile = act.Value;
				if (!File.Exists(prog.Context.FindUserFile(afile.FileName)))
				{
					ec.Add(afile.Location, QCodeErrorId.MissingActionFileError, Path.GetFileName(afile.FileName));
				}
			}
		}
	}
}
