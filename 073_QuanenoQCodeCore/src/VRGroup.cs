/*
 * Represents one recognition group with a name, a display label and its command words. A shared
 * Null group stands for no selection, and VoiceTagGroup builds a fixed-index group of generated
 * tag commands.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class VRGroup
    {
        public string GroupName { get; set; } = string.Empty;

        public int Index { get; }

        public string Label { get; set; }

        public List<string> Commands { get; } = new List<string>();

        public override string ToString()
        {
            return GroupName;
        }

        public VRGroup(int index)
        {
            this.Index = index;
            // Labels count from 1, so index 0 gives VRG1. Null's index -1 would give VRG0 before
            // its initializer sets an empty label.
            this.Label = string.Format("VRG{0}", this.Index + 1);
        }

        public static VRGroup Null { get; } = new VRGroup(-1) { GroupName = "None", Label = string.Empty };
    }

    public class VoiceTagGroup : VRGroup
    {
        /// <summary>
        /// Index is always 999 and the label ends as VTG. For VoiceTag, count 3 gives Tag1 to Tag3
        /// and count 0 gives none, while any other app gets one Password command, Tag1.
        /// </summary>
        public VoiceTagGroup(VR_Applcation app,int count) : base(999)
        {
            this.App = app;

            if (app == VR_Applcation.VoiceTag)
            {
                GroupName = "Voice Tag";

                for (int i = 1; i <= count; i++)
                {
                    this.Commands.Add(string.Format("Tag{0}", i));
                }
            }
            else
            {
                GroupName = "Password";
                this.Commands.Add("Tag1");
            }
            this.Label = "VTG";
        }

        public VR_Applcation App { get; }
    }
}
