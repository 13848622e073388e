/*
 * One recording slot with its label, storage target, length, size and encoding algorithm.
 */
namespace Quaneno.QCode.Core
{
    public class RecordItem
    {
        public string Label { get; set; }

        public StorageType Storage { get; set; } = StorageType.SPI0;

        public int Length { get; set; } = 10;

        public int Size { get; set; }

        public RecordAlgorithm Algorithm { get; set; } 
    }
}
