/*
 * Describes one cue point of a wave file. Text fields default to empty strings, and the data chunk
 * ID comes from ChunkFactory.
 */
namespace Quaneno.QSound.WSK.Chunk;

public class CuePoint {
    protected int m_nPosition;
    protected int m_nSampleOffset;

    public CuePoint() {
        DataChunkID = ChunkFactory.GetString(ChunkType.Data);
        ChunkStart = 0;
        BlockStart = 0;
        Label = string.Empty;
        Note = string.Empty;
        Text = string.Empty;
    }

    public CuePoint(int ID, int Offset) {
        DataChunkID = ChunkFactory.GetString(ChunkType.Data);
        ChunkStart = 0;
        BlockStart = 0;
        Label = string.Empty;
        Note = string.Empty;
        Text = string.Empty;
        this.ID = ID;
        this.SampleOffset = Offset;
    }

    public int ID { get; set; }

    /// <summary>
    /// Position and SampleOffset share one value: setting either overwrites both backing fields, so
    /// they read the same unless a subclass writes one field directly.
    /// </summary>
    public int Position { get { return m_nPosition; } set { m_nPosition = value; m_nSampleOffset = value; } }

    public string DataChunkID { get; set; }

    public int ChunkStart { get; set; }

    public int BlockStart { get; set; }

    public int SampleOffset { get { return m_nSampleOffset; } set { m_nSampleOffset = value; m_nPosition = value; } }

    public string Label { get; set; }

    public string Note { get; set; }

    public string Text { get; set; }
}
