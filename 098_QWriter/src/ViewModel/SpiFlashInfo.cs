/*
 * Display row for one SPI flash part, built by EngineerViewModel from the flash manager's entries
 * with the IDs, sizes and byte mode already formatted as text.
 */
namespace Q_Writer.ViewModel
{
    public class SpiFlashInfo
    {
        public string Company { get; set; }
        public string Name { get; set; }
        public string ID0 { get; set; }
        public string ID1 { get; set; }
        public string Rom { get; set; }
        public bool SupportQuadMode { get; set; }
        public string Revision { get; set; }
        public string ByteMode { get; set; }
        public string EraseSize { get; set; }
    }
}
