/*
 * Holds a chunk identifier and size followed by six Chunk_1_IdbFile2 subchunks, in the declared
 * order.
 */
namespace Quaneno.Md2FileConverter.SoundFile {
	struct Chunk_9_IdbFile2 {
		public string Chunk_ID;
		public int Chunk_Size;
		public Chunk_1_IdbFile2 Chunk_INAM;
		public Chunk_1_IdbFile2 Chunk_ICRD;
		public Chunk_1_IdbFile2 Chunk_ICOP;
		public Chunk_1_IdbFile2 Chunk_ICMT;
		public Chunk_1_IdbFile2 Chunk_ISVN;
		public Chunk_1_IdbFile2 Chunk_IAUR;
	}
}
