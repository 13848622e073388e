namespace Quaneno.Bin.UpdateableResource.Enum
{
    public enum SectionType
    {
        /// <summary>
        /// Values 0 to 19 are low IDs, and the three main kinds sit at 252 to 254; keep these
        /// numbers stable.
        /// </summary>
        UnKnow = -1, 

        UserDefined = 0,

        Cvr = 1,

        Record = 2,

        VoiceTag = 3,

        LedStrip = 4,

        QCodeReserved5 = 5,

        QCodeReserved6 = 6,

        QCodeReserved7 = 7,

        QCodeReserved8 = 8,

        QCodeReserved9 = 9,

        QCodeReserved10 = 10,

        QCodeReserved11 = 11,

        QCodeReserved12 = 12,

        QCodeReserved13 = 13,

        QCodeReserved14 = 14,

        CompositeFile = 15,

        CompositeResource = 16,

        StringTable = 17,

        ImageTable = 18,

        MidiTable = 19,

        Action = 252,

        Midi = 253,

        Audio = 254,
    }
}
