namespace Quaneno.Core
{
    /// <summary>
    /// Values are implicit, from 0 to 4, so inserting a member shifts every later value. Only some
    /// members carry a QuanenoLicense attribute.
    /// </summary>
    public enum OtpMarkup
    {
        [QuanenoLicense("Cyberon", "Cyberon VR 16bit", "31baf183-bc0c-4ed6-adf9-221cf9fbf7be", "Cyberon VR", "16-bit")]
        CYBERON_VOICE_RECOGNITION_16_BIT,
        [QuanenoLicense("Cyberon", "Cyberon VR 32bit", "81f56209-efcb-4f5c-8b90-91302c31baee", "Cyberon VR", "32-bit")]
        CYBERON_VOICE_RECOGNITION_32_BIT,
        /// <summary>
        /// NEBULIZER and NFC have no QuanenoLicense attribute.
        /// </summary>
        NEBULIZER,
        NFC,
        [QuanenoLicense("Quaneno", "Quaneno ISO 14443A", "bda42c1c-5212-4e50-a656-8c079bcf94d1", "Quaneno ISO", "14443A")]
        QUANENO_ISO_14443A,
        Vr_16bit = CYBERON_VOICE_RECOGNITION_16_BIT,
        Vr_32bit = CYBERON_VOICE_RECOGNITION_32_BIT,
        QuanenoIso = QUANENO_ISO_14443A,
        Nebulizer = NEBULIZER,
        ABC_version = 5,
        AF16x1T5x003 = 6,
        Bt5 = 7,
        Custom = 8,
        ForceLock = 9,
        Generic = 10,
        OTP0_Bit = 11,
        OTP1_Bit = 12,
        P0_N82 = 13,
        RobustFE = 14,
        RobustVR = 15,
        ZHYZ = 16
    }
}
