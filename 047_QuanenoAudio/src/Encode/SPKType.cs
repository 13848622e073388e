namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Speaker type given to the sound decoder (SoundConfigure). The values follow the order in
    /// which QSound lists them as "Type 1" to "Type 8"; Type1 is the first of them.
    /// </summary>
    public enum SPKType : int
    {
        Small1Inch8Ohm0,
        Small1Inch8Ohm1,
        Small1Inch16Ohm,
        Small1Inch16Ohm1,
        Large2Inch4Ohm,
        Large2Inch4Ohm1,
        Large2Inch8Ohm,
        HighGrade,
        Type1 = Small1Inch8Ohm0,
        /// <summary>
        /// The speaker templates by value, in the order of the speaker descriptions of
        /// SpeakerTypeConfigure (40~75mm 0.5W first, 15~21mm 0.25W last).
        /// </summary>
        SPK_IN_14mmF_11trp_05W_template = Small1Inch8Ohm0,
        SPK_IN_11mmF_16trp_025W_template = Small1Inch8Ohm1,
        SPK_IN_12mmF_11trp_05W_template = Small1Inch16Ohm,
        SPK_IN_12mmF_11trp_05W_template_new = Small1Inch16Ohm1,
        SPK_IN_12mmF_11trp_025W_template = Large2Inch4Ohm,
        SPK_IN_12mmF_11trp_025W_template_New = Large2Inch4Ohm1,
        SPK_IN_9mmF_11trp_025W_template = Large2Inch8Ohm,
        SPK_IN_7mmF_11trp_025W_template = HighGrade,
    }
}
