/*
 * Switch returns "SoundLoc", and AMP_Wakeup_Level returns "SoundLoc_Amp_Shutdown_Control", which
 * differs from its name.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_SoundLocation
    {
        public static String Switch { get { return "SoundLoc"; } }
        public static String MIC_Count { get { return "SoundLoc_MIC"; } }

        public static String AMP_Control_Pin { get { return "SoundLoc_Amp_Pin"; } }
        public static String AMP_Wakeup_Level { get { return "SoundLoc_Amp_Shutdown_Control"; } }
    }
}
