/*
 * Holds format chunk fields. The defaults describe mono PCM (format code 1) with a 16-byte chunk
 * body, and rates and sizes stay zero until filled.
 */
namespace Quaneno.QSound.WSK.Chunk;

internal class FormatChunk {
    public string ID { get; set; }

    public int Size { get; set; }

    public short Audiofmt { get; set; }

    public int ChannelNum { get; set; }

    public int SampleRate { get; set; }

    public int ByteRate { get; set; }

    public int BlockAlign { get; set; }

    public int BitsPerSample { get; set; }


    public FormatChunk() {
        BitsPerSample = 0;
        BlockAlign = 0;
        ByteRate = 0;
        SampleRate = 0;
        ChannelNum = 1;
        Audiofmt = 1;
        Size = 16;
        ID = ChunkFactory.GetString(ChunkType.Format);
    }
}
