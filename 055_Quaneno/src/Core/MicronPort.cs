namespace Quaneno.Core
{
    /// <summary>
    /// Defines the MicronPort type.
    /// </summary>
    public enum MicronPort
    {
        /// <summary>
        /// Port A
        /// </summary>
        PA,
        /// <summary>
        /// Port B
        /// </summary>
        PB,
        /// <summary>
        /// Port C
        /// </summary>
        PC,
        /// <summary>
        /// Port D
        /// </summary>
        PD,
        /// <summary>
        /// Port E
        /// </summary>
        PE,
        /// <summary>
        /// Port F
        /// </summary>
        PF,
        /// <summary>
        /// Port G
        /// </summary>
        PG,
        /// <summary>
        /// Port H
        /// </summary>
        PH,
        /// <summary>
        /// Expansion 0, port 0
        /// </summary>
        EXP0_P0,
        /// <summary>
        /// Expansion 0, port 1
        /// </summary>
        EXP0_P1,
        /// <summary>
        /// Expansion 1, port 0
        /// </summary>
        EXP1_P0,
        /// <summary>
        /// Expansion 1, port 1
        /// </summary>
        EXP1_P1,
        /// <summary>
        /// Expansion 2, port 0
        /// </summary>
        EXP2_P0,
        /// <summary>
        /// Expansion 2, port 1
        /// </summary>
        EXP2_P1,
        /// <summary>
        /// Expansion 3, port 0
        /// </summary>
        EXP3_P0,
        /// <summary>
        /// Expansion 3, port 1
        /// </summary>
        EXP3_P1,

        /// <summary>
        /// The unknown
        /// </summary>
        UNKNOWN = -1
    }
}
