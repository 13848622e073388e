/*
 * Frame forms numbered 1 to 7; 0 has no member, so default(FrameForm) matches no name.
 */
namespace NxpWriter.Domain
{
    internal enum FrameForm : byte
    {
        OP             = 1,
        OP_1ADDRESS    = 2,
        OP_2ADDRESS    = 3,
        OP_3ADDRESS    = 4,
        OP_4ADDRESS    = 5,
        NOOP_3ADDRESS  = 6,
        NOOP_4ADDRESS  = 7,
    }
}
