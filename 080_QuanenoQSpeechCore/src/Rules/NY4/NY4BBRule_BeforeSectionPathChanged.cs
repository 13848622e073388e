/*
 * Checks a new path for a section before it is applied. A file that does not exist passes
 * unchecked, and a path the voice sections report as duplicated for this section throws E0020. Any
 * other path goes on to the support check.
 */
using System;
using System.IO;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_BeforeSectionPathChanged : AbstractSectionRule<string>
	{
		public NY4BBRule_BeforeSectionPathChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			if (!File.Exists(Value))
			{
				return;
			}

			if (Project.VoiceSection.IsDuplicatedFile(Value, Section))
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));
			}

			GlobalRule_NY4B.IsSupportFile(Value);
		}
	}
}
