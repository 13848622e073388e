namespace Quaneno.NorriTec.Core
{
    /// <summary>
    /// The values are fixed indexes. Insert no member in the middle, or any stored index would
    /// point at another chip.
    /// </summary>
    public enum IcSeries
    {
        NY1P207A = 0,
        NY1A003A = 1,
        NY1A103A = 2,
        NY1A003B = 3,
        NY1A103B = 4,
        NY1B005A = 5,
        NY1B105A = 6,
        NY1B007A = 7,
        NY1B107A = 8,
        NY1B207A = 9,
        NY1C007A = 10,
        /// <summary>
        /// EV is not one of the NY1 part names.
        /// </summary>
        EV = 11,
        /// <summary>
        /// Chips the option, sentence and bin code also tests for, and a name for no chip.
        /// </summary>
        NY6100 = 12,
        NY1P047A = 13,
        NY1A104B = 14,
        NY1B211A = 15,
        ICSD = 16,
        ANA = 17,
        Unknown = 18,
    }
}
