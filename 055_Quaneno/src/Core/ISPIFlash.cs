/*
 * Describes an SPI flash part by two IDs, its ROM and erase sizes, company, description, revision,
 * quad-mode support and byte mode.
 */
namespace Quaneno.Core
{
    public interface ISPIFlash : System.ICloneable
    {
        int ID0 { get; }
        int ID1 { get; }
        int ROM { get; }
        int EraseSize { get; }
        string Company { get; }
        string Description { get; }
        ChipRevision Revision { get; }
        bool SupportQuadMode { get; }
        byte ByteMode { get; }
    }
}
