/*
 * Section holding a name, a mute flag and a list of channels; its Length is derived from the times
 * of the channels' nodes.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
    public class DefaultSection : ISection
    {
        public DefaultSection()
        {
            IsMute = false;
        }
        public DefaultSection(string sectionName)
        {
            IsMute = false;
            Name = sectionName;
        }

        private double length = 0;
        /// <summary>
        /// Each read returns the Time of the last node in the first channel that has nodes. When no
        /// channel has nodes, the field is reset to 0 and returned, so a value set through the
        /// setter is not read back.
        /// </summary>
        public double Length { get
            {
                length = 0;
                if (Channels.Count > 0)
                {
                    foreach (var chn in Channels)
                    {
                        if (chn.Nodes.Count > 0)
                            return chn.Nodes[chn.Nodes.Count - 1].Time;
                    }
                }
                return length; } set => length = value; }

        public bool IsMute { get; set; }
        public string Name { get; set; } = string.Empty;
        public List<IChannel> Channels { get; set; } = new List<IChannel>();
    }
}
