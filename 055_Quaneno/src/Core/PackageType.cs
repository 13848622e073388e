namespace Quaneno.Core
{
    /// <summary>
    /// OTHERS is 0xf00, well apart from the 0x0000 and 0x0001 package codes.
    /// </summary>
    public enum PackageType
    {
        SOP16 = 0x0000,
        SOP20 = 0x0001,
        OTHERS = 0xf00,
        UNKNOWN = -1,
    }
}
