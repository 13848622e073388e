using System.Linq;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// Defines the <see cref="Constants" />
    /// </summary>
    public static class Constants
    {
        #region public const int NyMidiMinPitch = 24;

        /// <summary>
        /// Defines the the minimum piano key range
        /// </summary>
        public const int NyMidiMinPitch = 24;

        #endregion

        #region public const int NyMidiMaxPitch = 119;

        /// <summary>
        /// Defines the the maximum piano key range
        /// </summary>
        public const int NyMidiMaxPitch = 119;

        #endregion

        #region VALRATRA pitch range

        /// <summary>
        /// Defines the VALRATRA lowest and highest pitch of an instrument, and the pitch count between them
        /// </summary>
        public const int NY7MinPitch = NyMidiMinPitch;

        public const int NY7MaxPitch = NyMidiMaxPitch;

        public const int NY7PitchNumber = NY7MaxPitch - NY7MinPitch + 1;

        /// <summary>
        /// Defines the VALRATRA maximum sub-patch count of an instrument: each sub-patch takes at least one pitch
        /// </summary>
        public const int NY7MaxSubPatchesNumber = NY7PitchNumber;

        /// <summary>
        /// Defines the General MIDI instrument names by program number
        /// </summary>
        public static readonly string[] InstrumentPatchNames =
            Enumerable.Range(0, InstrumentCount).Select(NAudio.Midi.PatchChangeEvent.GetPatchName).ToArray();

        #endregion

        #region public const int PercussionChannel = 10;
        /// <summary>
        /// Defines the PercussionChannel
        /// </summary>
        public const int PercussionChannel = 10;

        #endregion

        #region public const int NY7MaxPhValue = 16383;

        /// <summary>
        ///  Defines the VALRATRA max allowed phase value
        /// </summary>
        public const int NY7MaxPhValue = 16383;

        #endregion

        #region public const int NY6MaxPhValue = 4095;
        /// <summary>
        /// Defines the NY6 max allowed phase value
        /// </summary>
        public const int NY6MaxPhValue = 4095;

        #endregion

        #region public const int IxbeZoMaxTmrValue = 255;

        /// <summary>
        /// Defines the  NY5 plus max allowed timbre value
        /// </summary>
        public const int IxbeZoMaxTmrValue = 255;

        #endregion

        #region public const int IxbeZoLimitedLoopCount = 460;

        /// <summary>
        /// Defines the  NY5 plus limited loop count
        /// </summary>
        public const int IxbeZoLimitedLoopCount = 460;

        #endregion

        #region public const int NY7BestPhValue = 4096;

        /// <summary>
        /// Defines the VALRATRA best phase value
        /// </summary>
        public const int NY7BestPhValue = 4096;

        #endregion

        #region public const int PitchWheelZeroValue = 8192;

        /// <summary>
        /// Defines the VALRATRA pitch wheel zero value
        /// </summary>
        public const int PitchWheelZeroValue = 8192;

        #endregion

        #region public const int SemitoneScale_4 = 4;

        /// <summary>
        /// Defines the Semitone scale for listing frequecy of 4 semitones
        /// </summary>
        public const int SemitoneScale_4 = 4;

        #endregion

        #region public const int SemitoneScale_8 = 8;

        /// <summary>
        /// Defines the Semitone scale for listing frequecy of 8 semitones
        /// </summary>
        public const int SemitoneScale_8 = 8;

        #endregion

        #region public const int IxbeZoChannelCount = 4;

        /// <summary>
        /// Defines the NY5+ supported midi channel number
        /// </summary>
        public const int IxbeZoChannelCount = 4;

        #endregion
        #region public const int NY6ChannelCount = 6;

        ///<summary>
        /// Defines the NY6 supported midi channel number
        /// </summary>
        public const int NY6ChannelCount = 6;

        #endregion

        #region public const int NY7ChannelCount = 8;

        /// <summary>
        /// Defines the VALRATRA supported midi channel number
        /// </summary>
        public const int NY7ChannelCount = 8;

        #endregion

        #region public const int InstrumentCount = 128;

        /// <summary>
        /// Defines the Instrument Count of NY family midi channel
        /// </summary>
        public const int InstrumentCount = 128;
        #endregion

        #region public const int NX1PercussionPatchNumber = 128;

        /// <summary>
        /// Defines the NX1 percussion patch number
        /// </summary>
        public const int NX1PercussionPatchNumber = 128;

        #endregion

        #region public const double NX1LoopFactorMinDeviation = 0.005;

        /// <summary>
        /// Defines the NX1 loop factor mini deviation value
        /// </summary>
        public const double NX1LoopFactorMinDeviation = 0.005;

        #endregion

        #region public const int NX1MaxNoteLength = 4095;

        /// <summary>
        /// Defines the NX1 maximum note length value
        /// </summary>
        public const int NX1MaxNoteLength = 4095;

        #endregion

        #region public const double NX1MaxCpuLoading = 100.0;
        /// <summary>
        /// Defines the NX1 maximum cpu loading
        /// </summary>
        public const double NX1MaxCpuLoading = 100.0;
        #endregion


        #region public static readonly double[] NX1MidiPitchFrecuencyTable = new double[...] {...}

        /// <summary>
        /// Defines the NX1MidiPitchFrecuencyTable
        /// Defines the midi pitch frequency array
        /// </summary>
        public static readonly double[] NX1MidiPitchFrecuencyTable = new double[]
        {
            1,1,1,1,1,1,1,1,1,1,1,1, //invalid
            16.3,17.3,18.3,19.4,20.6,21.8,23.1,24.5,25.9,27.5,29.1,30.8,  //C0 - B0
            32.7,34.6,36.7,38.9,41.2,43.7,46.2,49.0,51.9,55.0,58.3,61.7,  //C1 - B1
            65.4,69.3,73.4,77.8,82.4,87.3,92.5,98.0,103.8,110.0,116.5,123.5,//C2 - B2
            130.8,138.6,146.8,155.6,164.8,174.6,185.0,196.0,207.7,220.0,233.1,246.9,//C3 - B3
            261.6,277.2,293.7,311.1,329.6,349.2,370.0,392.0,415.3,440.0,466.2,493.9,//C4 - B4
            523.3,554.4,587.3,622.3,659.3,698.5,740.0,784.0,830.6,880.0,932.3,987.8,//C5 - B5
            1046.5,1108.7,1174.7,1244.5,1318.5,1396.9,1480.0,1568.0,1661.2,1760,1864.7,1975.5,//C6 - B6
            2093.0,2217.5,2349.3,2489.0,2637.0,2793.8,2960.0,3136.0,3322.4,3520.0,3729.3,3951.1,//C7 - B7
            4186.0,4434.9,4698.6,4978.0,5274.0,5587.7,5919.9,6271.9,6644.9,7040.0,7458.6,7902.1,//C8 - B8
            8372.0,8869.8,9397.2,9956.0,10548.0,11175.4,11839.8,12543.8,13289.8,14080.0,14917.2,15804.2//invalid
        };

        #endregion

        #region public static readonly string[] NX1MidiPitchNameTable = new string[...]

        /// <summary>
        /// Defines the NX1 midi pitch name array
        /// value is mapped with MidiPitchFrecuencyTable
        /// </summary>
        public static readonly string[] NX1MidiPitchNameTable = new string[]
        {
            "    MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_MUTE",
            "PITCH_C0",
            "PITCH_Cs0",
            "PITCH_D0",
            "PITCH_Ds0" ,
            "PITCH_E0",
            "PITCH_F0",
            "PITCH_Fs0",
            "PITCH_G0",
            "PITCH_Gs0",
            "PITCH_A0",
            "PITCH_As0" ,
            "PITCH_B0",
            "PITCH_C1",
            "PITCH_Cs1",
            "PITCH_D1",
            "PITCH_Ds1",
            "PITCH_E1",
            "PITCH_F1" ,
            "PITCH_Fs1",
            "PITCH_G1",
            "PITCH_Gs1",
            "PITCH_A1",
            "PITCH_As1",
            "PITCH_B1",
            "PITCH_C2",
            "PITCH_Cs2" ,
            "PITCH_D2",
            "PITCH_Ds2",
            "PITCH_E2",
            "PITCH_F2",
            "PITCH_Fs2",
            "PITCH_G2",
            "PITCH_Gs2" ,
            "PITCH_A2",
            "PITCH_As2",
            "PITCH_B2",
            "PITCH_C3" ,
            "PITCH_Cs3",
            "PITCH_D3",
            "PITCH_Ds3",
            "PITCH_E3",
            "PITCH_F3",
            "PITCH_Fs3",
            "PITCH_G3",
            "PITCH_Gs3" ,
            "PITCH_A3",
            "PITCH_As3",
            "PITCH_B3",
            "PITCH_C4",
            "PITCH_Cs4",
            "PITCH_D4",
            "PITCH_Ds4",
            "PITCH_E4",
            "PITCH_F4",
            "PITCH_Fs4" ,
            "PITCH_G4",
            "PITCH_Gs4",
            "PITCH_A4",
            "PITCH_As4",
            "PITCH_B4",
            "PITCH_C5",
            "PITCH_Cs5",
            "PITCH_D5",
            "PITCH_Ds5",
            "PITCH_E5",
            "PITCH_F5",
            "PITCH_Fs5"  ,
            "PITCH_G5",
            "PITCH_Gs5",
            "PITCH_A5",
            "PITCH_As5",
            "PITCH_B5",
            "PITCH_C6",
            "PITCH_Cs6",
            "PITCH_D6",
            "PITCH_Ds6",
            "PITCH_E6",
            "PITCH_F6" ,
            "PITCH_Fs6",
            "PITCH_G6",
            "PITCH_Gs6",
            "PITCH_A6",
            "PITCH_As6",
            "PITCH_B6",
            "PITCH_C7",
            "PITCH_Cs7",
            "PITCH_D7",
            "PITCH_Ds7",
            "PITCH_E7",
            "PITCH_F7",
            "PITCH_Fs7" ,
            "PITCH_G7",
            "PITCH_Gs7",
            "PITCH_A7",
            "PITCH_As7",
            "PITCH_B7",
            "PITCH_C8",
            "PITCH_Cs8",
            "PITCH_D8",
            "PITCH_Ds8",
            "PITCH_E8",
            "PITCH_F8",
            "PITCH_Fs8" ,
            "PITCH_G8",
            "PITCH_Gs8",
            "PITCH_A8",
            "PITCH_As8",
            "PITCH_B8",
            "PITCH_C9",
            "PITCH_Cs9",
            "PITCH_D9",
            "PITCH_Ds9",
            "PITCH_E9",
            "PITCH_F9",
            "PITCH_Fs9" ,
            "PITCH_G9",
            "PLAY_END"
        };
        #endregion
    }
}
