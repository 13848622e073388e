/*
 * Checks a new voice section path before it is applied. An existing file that the voice section
 * collection reports as a duplicate for this section throws error E0020; otherwise the file goes
 * to EncodeFactory.IsSupportVoiceFile.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using System;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_Before_VoiceSectionPath_Changed : AbstractSectionRule<string>
    {
        public NY2BARule_Before_VoiceSectionPath_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Both checks run only for a file that exists, so clearing the path never throws here.
            if (System.IO.File.Exists(Value))
            {
                if(Project.VoiceSection.IsDuplicatedFile(Value,Section))
                {


                    throw new Exception(MessageFactory.GetMessage(Collection.ErrorCode.E0020,Value,Section.Label));
                }

                EncodeFactory.IsSupportVoiceFile(Value);


            }

        }
    }
}
