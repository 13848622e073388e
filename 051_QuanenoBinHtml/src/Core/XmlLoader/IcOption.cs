/*
 * Carries one chip's option groups as read by OptionLoader. Each list holds DP values in document
 * order and is null when its group is absent or empty; the matrix is null when it is not fully
 * described.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Core.XmlLoader
{
    class IcOption
    {
        public string Name { get; set; }
        public List<DP> NorriTecOption;
        public List<DP> QToneOption;
        public List<DP> QSpeechOption;
        public List<DP> MicronOption;
        public List<DP> PinOption;
        public List<DP> MicronPinOption;
        public List<DP> Mode2Option;
        public List<DP> VoiceOption;
        public List<DP> MuteOption;
        public List<DP> Sentence;
        public List<DP> MelodyOption;

        public QToneMatrixOption QToneMatrixOption;
    }

}
