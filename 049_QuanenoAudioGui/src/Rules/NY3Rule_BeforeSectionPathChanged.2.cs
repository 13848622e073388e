/*
 * Checks a new section path before it is accepted. When the path names an existing file, a file
 * the project already lists raises E0005 with both paths, and the file then goes through the
 * encoder's support check for the current chip and tool id. A path to no existing file passes
 * without any check.
 */
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY3Rule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {

        public NY3Rule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse()
        {
            if (File.Exists(this.Value))
            {

                var path = Project.VoiceSection.IsDuplicatedFile(this.Value);
                if(path!= null)
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, this.Value, path));
                
                EncodeFactory.IsSupportFile(this.Value, Project.Info.Chip.Value, Project.VoiceSection.ToolId);
            }
        }
    }

}
