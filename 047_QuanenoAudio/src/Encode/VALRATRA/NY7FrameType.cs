/*
 * Two NY7 frame kinds stored as int, with the scale frame at zero.
 */
namespace Quaneno.Audio.Encode.VALRATRA
{
    internal enum NY7FrameType : int
    {
        TYPE_SCALE_ND_FRAME = 0, // 差分無し
        TYPE_PCM_FRAME, // PCMフレーム
    }
}
