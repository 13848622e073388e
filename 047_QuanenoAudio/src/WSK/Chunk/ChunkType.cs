/*
 * Chunk kinds numbered 0 to 8, with None set to -1, below all the others.
 */
#region


#endregion

namespace Quaneno.Audio.WSK.Chunk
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
