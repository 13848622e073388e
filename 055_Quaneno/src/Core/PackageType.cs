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

        // Names the tools use: one that respells or restates a member above shares its value.
        DIP8 = 0xF01,
        SOP18 = 0xF02,
        SOP8 = 0xF03,
        SSOP8 = 0xF04,
        Unspecified = 0xF05
    }
}
