/*
 * Reports files that are declared more than once across tone, action and voice definitions. The
 * three lists share one map keyed by the resolved, lower-cased path, so a tone file and a voice
 * file that resolve to the same path are flagged too. Validate must set context before any
 * AddAndCheck call, because the path lookup goes through it.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Security;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
	internal class DuplicateFileValidator : INy45Validator
	{
		private BuildEnvironmentOld context;

		/// <summary>
		/// Maps each resolved lower-case path to the location where it was last seen. Validate does
		/// not reset this map, so entries stay for the lifetime of the instance.
		/// </summary>
		private Dictionary<string, ITextLocation> includeResourceMap = new Dictionary<string, ITextLocation>();

		public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
			context = prog.Context;
			CheckMidi(ec, prog);
			CheckVio(ec, prog);
			CheckVoice(ec, prog);
		}

		private void AddAndCheck(IErrorCollect ec, string filename, ITextLocation loc)
		{
			filename = context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(filename);
			// Lower-casing makes the comparison ignore case, so "A.MID" and "a.mid" count as the
			// same file.
			filename = filename.ToLower();

			// On a repeat, both the earlier location and the current one are reported. The map
			// then keeps the newest location, so a third declaration is paired with the second
			// one.
			if (includeResourceMap.TryGetValue(filename, out ITextLocation location))
			{
				ec.Add(location, QCodeErrorId.E_DuplicateFileDefine, filename);
				ec.Add(loc, QCodeErrorId.E_DuplicateFileDefine, filename);
			}
			includeResourceMap[filename] = loc;
		}

		private void CheckMidi(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (KeyValuePair<string, QCodeToneFile> toneEntry in prog.ToneFiles)
			{
				AddAndCheck(ec, toneEntry.Value.FileName, toneEntry.Value.Location);
			}
		}

		private void CheckVio(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (KeyValuePair<string, QCodeActionFile> actionEntry in prog.ActionFiles)
			{
				AddAndCheck(ec, actionEntry.Value.FileName, actionEntry.Value.Location);
			}
		}

		private void CheckVoice(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (KeyValuePair<string, IQCodeVoiceFile> voiceEntry in prog.VoiceFiles)
			{
				AddAndCheck(ec, voiceEntry.Value.FileName.Text, voiceEntry.Value.FileName.Location);
			}
		}
	}
}
