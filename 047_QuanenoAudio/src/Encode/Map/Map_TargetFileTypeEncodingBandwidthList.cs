using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.Map
{
    /// <summary>
    /// Bandwidth lists per target file type; an entry overrides the chip series list. Like the
    /// chip series bandwidth lists, it starts with no entries.
    /// </summary>
    internal class Map_TargetFileTypeEncodingBandwidthList : Dictionary<TargetFileType, VoiceEncodingBandwidth[]>
    {
        public Map_TargetFileTypeEncodingBandwidthList()
        {
        }
    }
}
