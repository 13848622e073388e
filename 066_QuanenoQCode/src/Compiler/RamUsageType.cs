/*
 * RAM usage kinds, public and tied by QcText to display names that often differ from the member
 * names, such as Subband2 to "SBC2" and VtTrain to "VoiceTag".
 */
namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// RAM usage type
    /// </summary>
    public enum RamUsageType
    {
        /// <summary>
        /// Unknown is 0 and so the default value; it and CModule (26) carry no text.
        /// </summary>
        Unknown = 0,
        [QcText("Melody")] Melody,
        [QcText("PCM")] Pcm,
        [QcText("ADPCM")] Adpcm,
        [QcText("Subband")] Subband,
        [QcText("SBC2")] Subband2,
        [QcText("CELP")] Celp,
        [QcText("Subband_SFX")] Subband_Sfx,
        [QcText("ADPCM_SFX")] Adpcm_Sfx,
        [QcText("PCM_SFX")] Pcm_Sfx,
        [QcText("Celp_SFX")] Celp_Sfx,
        [QcText("SBC2_SFX")] Subband2_Sfx,
        [QcText("ADPCM_QIO")] Adpcm_Qio,
        [QcText("Subband_QIO")] Subband_Qio,
        [QcText("Sbc2_QIO")] Subband2_Qio,
        [QcText("rt_play")] RtPlay,
        [QcText("Record")] Record,
        [QcText("Action")] Action,
        [QcText("VoiceTag")] VtTrain,
        [QcText("WaveId")] WaveId,
        [QcText("SoundLoc")] SoundLoc,
        [QcText("PitchDetect")] PitchDetect,
        [QcText("AnimalTalk")] AdpcmAnimalTalk,
        [QcText("ADM4/5")] Adm,
        [QcText("ADM_Qio")] Adm_Qio,
        [QcText("ADM_Sfx")] Adm_Sfx,
        CModule,
    }
}
