/*
 * Numbers the IC bodies 0 to 14; each ROM size collection lists a subset, and all four include
 * NY2P010A.
 */
namespace Quaneno.QTone.Core
{
    public enum ICBody
    {
        NY2A001A = 0,
        NY2A001A1 = 1,
        NY2B001A = 2,
        NY2B002A = 3,
        NY2B004A = 4,
        NY2B007A = 5,
        NY2B001A1 = 6,
        NY2B002A1 = 7,
        NY2C001A = 8,
        NY2C003A = 9,
        NY2C005A = 10,
        NY2C008A = 11,
        NY2C010A = 12,
        NY2D001A = 13,
        NY2P010A = 14,
    }
}
