/*
 * Groups the recording settings: the list of record slots, shared timing values, the chosen voice
 * algorithm and one option block per algorithm. Each option block is created with the section and
 * can only be edited, not replaced, so both stay present whichever algorithm is chosen. ADPCM adds
 * a sample rate and nested talk-back and animal-talk options that SBC1 lacks.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    public class RecordSection
    {
        public IList<RecordItem> Sections { get; } = new List<RecordItem>();

        public int SkipTail { get; set; } = 200;

        public int KeyboardRecordTimeout { get; set; } = 20000;

        public VoiceEncodingAlgorithm Algorithm { get; set; } = VoiceEncodingAlgorithm.Adpcm;

        public OptionSBC1 SBC1 { get; } = new OptionSBC1();

        public OptionADPCM ADPCM { get; } = new OptionADPCM();
    }

    public class OptionSBC1
    {
        public int DRC { get; set; } = 2;

        public int EQ { get; set; }

        public bool Erase { get; set; }

        public int SectorEraseMaxTime { get; set; } = 700;
    }

    public class OptionADPCM
    {
        public int DRC { get; set; } = 2;

        public int EQ { get; set; }

        public bool Erase { get; set; }

        public int SR { get; set; } = 12000;

        public int SectorEraseMaxTime { get; set; } = 700;

        /// <summary>
        /// Talk-back and animal-talk options exist only under ADPCM, and each has its own Enable
        /// switch.
        /// </summary>
        public OptionTalkBack TalkBack { get; } = new OptionTalkBack();

        public OptionAnimalTalk AnimalTalk { get; } = new OptionAnimalTalk();
    }

    public class OptionTalkBack
    {
        public bool Enable { get; set; }

        public int HighThreshold { get; set; } = 300;
        
        public int LowThreshold { get; set; } = 300;
        
        public int ActiveTime { get; set; } = 80;
        
        public int MuteTime { get; set; } = 650;

        public int RecordHead { get; set; } = 150;
    }

    public class OptionAnimalTalk
    {
        public bool Enable { get; set; }

        public int Syllable { get; set; } = 20;
    }

   

}
