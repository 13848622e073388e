/*
 * One sentence step: its section name, output flags, end and mute state, mute length and
 * extension.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public interface IStep
    {
        String SectionName { get; set; }

        /// <summary>
        /// The property is getter only, so callers change flags inside the dictionary itself.
        /// </summary>
        Dictionary<String, Boolean> EnableOutputs { get; }

        Boolean IsEnd { get; set; }

        Boolean IsMute { get; set; }

        Double MuteLength { get; set; }

        Extensions Extension { get; set; }
    }
}
