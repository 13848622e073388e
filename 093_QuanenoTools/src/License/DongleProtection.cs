namespace Quaneno.Tools.License.DongleProtection
{
    /// <summary>
    /// Stand-in for the protection dongle, a USB key device. No dongle driver is here, so no
    /// dongle is ever found.
    /// </summary>
    public static class Dongle
    {
        public static bool IsPresent()
        {
            return false;
        }
    }
}
