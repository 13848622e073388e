/*
 * PitchType returns "PitchDetect", and DetectRnage returns "PitchDetect_Range".
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_PitchDetection
    {
        public static String PitchType { get { return "PitchDetect"; } }
        public static String DetectRnage { get { return "PitchDetect_Range"; } }


    }
}
