/*
 * Runs the NY8B062B option copy and adds the frequency divider. When converting from a different
 * body, it fixes the IRC at High90K and maps the source's IRC frequency onto an equivalent
 * divider.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    class NY8B062A_Definition : NY8B062B_Definition
    {        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            targetMaskRom.FreqDivider = sourceMaskRom.FreqDivider;

            // Same-Id copies keep the divider copied just above; otherwise it is recomputed below.
            if (sourceMaskRom.Id != targetMaskRom.Id)
            {
                targetMaskRom.IrcFreq = IrcFreq.High90K;
                var map = new Dictionary<IrcFreq, FrequencyDivider>
                {
                    { IrcFreq.High90K, FrequencyDivider.SourceDevide_1 },
                    { IrcFreq.Middle32K, FrequencyDivider.SourceDevide_2 },
                    { IrcFreq.Middle16K, FrequencyDivider.SourceDevide_4 },
                    { IrcFreq.Middle8K, FrequencyDivider.SourceDevide_8 },
                    { IrcFreq.Low4K, FrequencyDivider.SourceDevide_16 }
                };
                // For example, a source at Middle16K yields High90K with SourceDevide_4, while a
                // source frequency outside the map falls back to the just-set High90K and gives
                // SourceDevide_1.
                targetMaskRom.FreqDivider = map[map.ContainsKey(sourceMaskRom.IrcFreq) ? sourceMaskRom.IrcFreq : targetMaskRom.IrcFreq];
            }
        }
    }
}
