/*
 * Marks an inclusive sample range: Offset_Start 10 to Offset_End 19 gives Length 10.
 */
namespace Quaneno.QSound.WSK.Chunk;

public class MarkChunk {
    public int ID { get; set; }

    public int Offset_Start { get; set; }

    public int Offset_End { get; set; }

    public int Length { get { return Offset_End - this.Offset_Start + 1; } }

}
