/*
 * Excuse sets the LED strip section's ROM size to 0 when given a new color order, and does not
 * read that order.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ファイル色順変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_FileColorOrderChanged : AbstractLEDStrip_SectionRule<ActionEncodingColorOrder>
    {
        public NX1Rule_FileColorOrderChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
