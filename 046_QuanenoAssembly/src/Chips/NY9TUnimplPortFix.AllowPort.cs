using System.Linq;
using Quaneno.Core;

namespace Quaneno.Assembly.Chips
{
    partial class NY9TUnimplPortFix
    {
        /// <summary>
        /// The ports that have pins on the chip's package; none when the chip is unknown.
        /// </summary>
        private static MicronPort[] GetAllowPort(MaskRomId body)
        {
            var mask = MaskRomManager.GetBody(body) as IMicronMaskRom;
            if (mask == null || mask.Pins == null)
            {
                return new MicronPort[0];
            }
            return mask.Pins.Select(pin => pin.Port).Distinct().ToArray();
        }
    }
}
