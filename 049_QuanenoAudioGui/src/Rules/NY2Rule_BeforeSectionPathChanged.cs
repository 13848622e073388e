/*
 * Checks a section path before it is applied. If the file exists, a path that IsDuplicatedFile
 * reports as already in use is rejected with an exception whose message names both paths. The path
 * is then passed to EncodeFactory.IsSupportFile for the current chip and tool. A path that does
 * not exist passes with no check.
 */
using System;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Collection;

namespace Quaneno.Audio.Gui.Rules
{
    class NY2Rule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY2Rule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            if (System.IO.File.Exists(Value))
            {
                string filter_path;

                if ((filter_path = Project.VoiceSection.IsDuplicatedFile(Value)) != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, [Value, filter_path]));
                }



                EncodeFactory.IsSupportFile(Value, Project.Info.Chip.Value, Project.VoiceSection.ToolId);
            }
        }
    }
}
