/*
 * Checks a proposed section path before it is applied. A path that is not an existing file is
 * skipped. A duplicate reported by the voice sections raises an E0020 error naming the path and
 * the section label. Otherwise the path is passed to GlobalRule_NY4B.IsSupportFile.
 */
using System;
using System.IO;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	class IxbeZoRule_BeforeSectionPathChanged : AbstractSectionRule<string>
	{
		public IxbeZoRule_BeforeSectionPathChanged(QSpeechProject project)
			: base(project)
		{ }

		public override void Excuse()
		{
			if (!File.Exists(Value)) return;

			if (Project.VoiceSection.IsDuplicatedFile(Value, Section))
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, Value, Section.Label));

			GlobalRule_NY4B.IsSupportFile(Value);
		}
	}
}
