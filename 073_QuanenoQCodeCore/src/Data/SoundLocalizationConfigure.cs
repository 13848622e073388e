/*
 * Plain settings holder for sound localization, defaulting to disabled, MIC 3, control pin PB 15
 * and an active-low level.
 */
using System;

namespace Quaneno.QCode.Core.Data
{
    public class SoundLocalizationConfigure
    {
        public Boolean Enabled { get; set; }
        public Int32 MIC { get; set; } = 3;

        public IoPin ControlPin { get; set; } = new IoPin(Quaneno.Core.MicronPort.PB, 15);
        public ShutDownLevelType ActiveLevel { get; set; } = ShutDownLevelType.Active_Low;
    }
}
