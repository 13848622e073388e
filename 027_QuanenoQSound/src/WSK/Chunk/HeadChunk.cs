/*
 * Holds the RIFF header: its ID, a size that is zero until set, and the WAVE form type.
 */
namespace Quaneno.QSound.WSK.Chunk;

internal class HeadChunk {
    public string ID { get; set; }

    public int Size { get; set; }

    public string WavID { get; set; }

    public HeadChunk() {
        WavID = ChunkFactory.GetString(ChunkType.Wave);
        Size = 0;
        ID = ChunkFactory.GetString(ChunkType.Riff);
    }
}
