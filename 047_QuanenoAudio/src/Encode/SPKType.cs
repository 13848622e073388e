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
    }
}
