/*
 * Groups, under one name, the DP lists for each option category, such as tone, speech, pin, voice,
 * mute and SPI resource, plus one QToneMatrixOption and a tone patch table.
 */
#region

using System.Collections.Generic;

#endregion

namespace Quaneno.Bin.Html.XmlLoader
{
    internal class IcOption
    {
        public string Name { get; set; }

        /// <summary>
        /// None of these fields has an initializer, so each stays null until assigned and readers
        /// must check before iterating.
        /// </summary>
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

        public List<DP> SpiResourceOption;
        public List<DP> SpiResourceCvrOption;
        public List<DP> SpiResourceLedOption;
        public List<DP> SpiResourceRecordOption;
        public List<DP> SpiActionOption;
        public QToneMatrixOption QToneMatrixOption;
        
        public List<DP> TonePatchTable;
    }
}
