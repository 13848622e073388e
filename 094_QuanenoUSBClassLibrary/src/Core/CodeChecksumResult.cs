/*
 * Read-only pair saying whether a code checksum exists and its value; unregistered families
 * produce (false, 0).
 */
namespace Quaneno.USBClassLibrary.Core
{
    internal class CodeChecksumResult
    {
        internal CodeChecksumResult(bool hasChecksum, int checksum)
        {
            this.HasCodeChecksum = hasChecksum;
            this.CodeChecksum = checksum;
        }

        public bool HasCodeChecksum { get; }
        public int CodeChecksum { get; }
    }
}
