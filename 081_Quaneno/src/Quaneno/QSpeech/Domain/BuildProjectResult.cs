 /*
  * Result of generating a default project: success and over-size flags, used and maximum OTP ROM
  * sizes, and per-file section data keyed by file name.
  */
 using System;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Domain
{
    [Serializable]
    public class BuildProjectResult
    {
        public bool Success {get;internal set;}

        public bool OverRomSize {get;internal set;}

        public int UsedRomSize {get;internal set;}

        public int MaxRomSize {get;internal set;}

        public Dictionary<string,VoiceSectionInformation> VoiceSectionInformation {get;internal set;}=new Dictionary<string,VoiceSectionInformation>();
    }
    
}
