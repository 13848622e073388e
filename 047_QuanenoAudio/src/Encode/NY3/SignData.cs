/*
 * Byte and integer codes for the NY3 streams. SignEV marks EV patterns and sync points, with
 * ACTIVE, SYNC_C1 and SYNC_END all equal to 0x1F. SignQIO.Default marks an empty QIO position, and
 * SignalType supplies channel codes and group offsets.
 */
namespace Quaneno.Audio.Encode.NY3
{
    internal enum SignEV : byte
    {
        PATTERN_TONE = 0x1B, PATTERN_SILENT = 0x19, PATTERN_EXTEND = 0x1C,
        PATTERN_EXTEND_REPEAT = 0x1A,
        PATTERN_PCM = 0x1E, ACTIVE = 0x1F, SYNC_C1 = 0x1F,
        SYNC_C2 = 0x10, SYNC_C3 = 0x3E, SYNC_END = 0x1F
    }

    internal enum SignQIO : byte
    {
        Default = 0xff
    }

    internal enum SignalType
    {
        PioV1 = 1, PioV2 = 2, PioV4 = 3, PioV8 = 4,
        PioV12 = 5, PioV16 = 6, PioV20 = 7,
        GroupPioS1 = 8, GroupPioS2 = 16,
        GroupPioS1Byte = 0x10, GroupPioS2Byte = 0x18,
        Fm = 0xD, HalfFm = 0xC, GroupOne = 24, GroupTwo = 32, GroupThree = 40, GroupFour = 48, GroupFive = 56
    }
}
