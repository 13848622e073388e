/*
 * Records a generic chunk's ID, size and offset, given to the constructor or set later.
 */
namespace Quaneno.QSound.WSK.Chunk;
internal class RiffChunk {
    public RiffChunk() {

    }


    public RiffChunk(string ID, int Size, int Offset) {
        this.ID = ID;
        this.Size = Size;
        this.Offset = Offset;
    }
    public string ID { get; set; }

    public int Size { get; set; }

    public int Offset { get; set; }

}
