using Quaneno.Bin.Core;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Global NY4 options read from the image. It holds no register: the NY4 readers set WDT, LVR
    /// and the oscillator as fixed values and take the other options from the configuration
    /// block, so only the pin options (Map_NY4_PinsOptionRegister) come from image bits.
    /// </summary>
    internal class Map_NY4_OptionRegister : BaseOptionRegister
    {
        internal Map_NY4_OptionRegister()
        {
        }
    }
}
