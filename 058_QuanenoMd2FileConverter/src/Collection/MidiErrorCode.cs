/*
 * Numbered error and warning codes plus message template identifiers for conversion reporting; the
 * values run contiguously, so 0x00–0x0C are errors, 0x0D–0x10 warnings, and 0x11 upward templates.
 */
namespace Quaneno.Md2FileConverter.Collection
{
    enum MidiErrorCode
    {
        E0000 = 0x00000000,
        E0001 = 0x00000001,
        E0002 = 0x00000002,
        E0003 = 0x00000003,
        E0004 = 0x00000004,
        E0005 = 0x00000005,
        E0006 = 0x00000006,
        E0007 = 0x00000007,
        E0008 = 0x00000008,
        E0009 = 0x00000009,
        E000A = 0x0000000a,
        E000B = 0x0000000b,
        E000C = 0x0000000c,
        /// <summary>
        /// Warning codes continue directly after E000C so that no two members share a value.
        /// </summary>
        W0000 = 0x0000000d,
        W0001 = 0x0000000e,
        W0002 = 0x0000000f,
        W0003 = 0x00000010,
        /// <summary>
        /// Message templates that place an error or warning description into the output text.
        /// </summary>
        Information_About = 0x00000011,
        /// <summary>
        /// Each template is followed by its Warn counterpart: 0x11/0x12, 0x13/0x14, 0x15/0x16.
        /// </summary>
        WarnInformation_About = 0x00000012,
        Information_About_LiveSequence = 0x00000013,
        WarnInformation_About_LiveSequence = 0x00000014,
        Information_Description = 0x00000015,
        WarnInformation_Description = 0x00000016
    }
}
