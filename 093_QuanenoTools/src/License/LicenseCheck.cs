namespace Quaneno.Tools.License
{
    /// <summary>
    /// A tool is licensed only while its protection dongle is present.
    /// </summary>
    public static class LicenseCheck
    {
        public static bool IsLicensed()
        {
            return DongleProtection.Dongle.IsPresent();
        }
    }
}
