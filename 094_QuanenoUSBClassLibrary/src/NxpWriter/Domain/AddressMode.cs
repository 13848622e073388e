/*
 * Three-byte or four-byte addressing, stored as 0 and 1.
 */
namespace NxpWriter.Domain
{
    internal enum AddressMode : int
    {
        Address3B = 0,
        Address4B = 1,
    }
}
