/*
 * Fixed values identify chunk kinds, and None = -1 stands for no chunk.
 */
namespace Quaneno.QSound.WSK.Chunk
{
    internal enum ChunkType
    {
        None = -1,
        Cue = 0,
        Data = 1,
        Format = 2,
        List = 3,
        Mute = 4,
        Riff = 5,
        Wave = 6,
        Section = 7,
        Segment = 8
    }
}
