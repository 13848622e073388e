namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Boot mode.
    /// </summary>
    public enum BootMode
    {
        /// <summary>
        /// Flash is 1 and RAM is 0; the numeric values are fixed, not ordinal.
        /// </summary>
        Flash   =1,
        RAM     =0,

        // Names the tools use: each restates a member above and shares its value.
        InternalEnterpromRun = Flash,
    }
}
