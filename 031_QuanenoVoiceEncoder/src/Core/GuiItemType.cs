/*
 * Lists the GUI item kinds that key the OptionTree lists.
 */
using System.ComponentModel;

namespace Quaneno.VoiceEncoder.Core
{
    public enum GuiItemType
    {
        [Description("Devices")]
        Devices,
    }
}
