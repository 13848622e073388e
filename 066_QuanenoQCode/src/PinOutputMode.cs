namespace Quaneno.QCode
{
    internal enum PinOutputMode
    {
        /// <summary>
        /// NORMAL is the zero value; UNKNOWN is last, so it is not the default.
        /// </summary>
        NORMAL,
        LARGE_SINK,
        LARGE_SINK_33,
        LARGE_SINK_50,
        LARGE_SINK_80,
        CONST_SINK,
        CONST_SINK_33,
        CONST_SINK_50,
        CONST_SINK_66,
        CONST_SINK_80,
        DRIVE,
        CONST_DRIVE,
        MATRIX,
        RFC_RR,
        RFC_RD,
        RFC_DS,
        UNKNOWN,
    }
}
