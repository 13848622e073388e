using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// The paths each kind of command may not be written in. Thread control, key, watchdog and
    /// bus commands are not allowed in the interrupt paths (Int_Tmr0 to Int_Tmr3 and Interrupt);
    /// volume limits are allowed everywhere.
    /// </summary>
    internal static class forbiddenPathFor
    {
        private static readonly PathType[] interruptPaths = new[]
        {
            PathType.INT_0,
            PathType.INT_1,
            PathType.INT_2,
            PathType.INT_3,
            PathType.INTERRUPT,
        };

        public static readonly IEnumerable<PathType> NoWhat = new PathType[0];
        public static readonly IEnumerable<PathType> Stop = interruptPaths;
        public static readonly IEnumerable<PathType> Pause = interruptPaths;
        public static readonly IEnumerable<PathType> Resume = interruptPaths;
        public static readonly IEnumerable<PathType> KeyClr = interruptPaths;
        public static readonly IEnumerable<PathType> Wdt = interruptPaths;
        public static readonly IEnumerable<PathType> StopPwm = interruptPaths;
        public static readonly IEnumerable<PathType> SpiBusy_VolumeControl = interruptPaths;
        public static readonly IEnumerable<PathType> JmpI2CAck = interruptPaths;
    }
}
