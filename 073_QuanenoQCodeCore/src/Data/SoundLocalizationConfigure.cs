using System;

namespace Quaneno.QCode.Core.Data
{
    /// <summary>
    /// Sound location settings. The defaults give three microphones and a control pin PB15 that is
    /// active low.
    /// </summary>
    public class SoundLocalizationConfigure
    {
        public Boolean Enabled { get; set; }
        public Int32 MIC { get; set; } = 3;

        /// <summary>
        /// Same pin and level defaults as ExternalAmplifierControl, so both features point at PB15
        /// unless one is changed.
        /// </summary>
        public Quaneno.Core.IoPin ControlPin { get; set; } = new Quaneno.Core.IoPin(Quaneno.Core.MicronPort.PB, 15);
        public Microchip.QFile.ShutDownLevelType ActiveLevel { get; set; } = Microchip.QFile.ShutDownLevelType.Active_Low;
    }
}
