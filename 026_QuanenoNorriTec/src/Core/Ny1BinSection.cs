/*
 * Placement of one section in the binary: its name, mute flag, length, ROM size and start address.
 */
namespace Quaneno.NorriTec.Core
{
    using System.Runtime.CompilerServices;

    public class Ny1BinSection
    {
        public string SectionName { get; set; } = string.Empty;

        public bool IsMute { get; set; }

        public long Length { get; set; }

        public long RomSize { get; set; }

        public long StartAddress { get; set; }
    }
}
