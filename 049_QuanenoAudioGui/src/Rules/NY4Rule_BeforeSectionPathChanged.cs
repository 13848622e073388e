/*
 * Checks a section path change for this rule table. When the new path names an existing file that
 * the project already lists, an E0005 exception is thrown naming the new path and the one already
 * held. Otherwise the file goes through the encoder's support check for the current chip and the
 * section list's tool id.
 */
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY4Rule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse()
        {
            if (File.Exists(this.Value))
            {
                // 2019/4/29 On change file source ,need diff check file list and project file list
                var path = Project.VoiceSection.IsDuplicatedFile(this.Value);
                if (path != null)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, this.Value, path));

                EncodeFactory.IsSupportFile(this.Value, Project.Info.Chip.Value, Project.VoiceSection.ToolId);
            }
        }
    }
}
