 /*
  * Per-file voice data: the input path, encoding factor and play speed, plus the ROM size reported
  * back after encoding.
  */
 using System;
using Quaneno.Core;

namespace Quaneno.QSpeech.Domain
{    
    [Serializable]
    public class VoiceSectionInformation
    {
        public string FilePath {get;set;}=string.Empty;
        
        public VoiceEncodingFactor Factor {get;set;}=VoiceEncodingFactor.V41;

        public int PlaySpeed {get;set;}
        public long RomSize {get; internal set;}
    }
}
