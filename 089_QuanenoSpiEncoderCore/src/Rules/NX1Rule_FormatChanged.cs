/*
 * Excuse gives the LED strip section a ROM size of 0 for the new ActionEncodingLEDStripFormat,
 * without reading the format value.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 使用LED数変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_FormatChanged : AbstractLEDStrip_SectionRule<ActionEncodingLEDStripFormat>
    {
        public NX1Rule_FormatChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
