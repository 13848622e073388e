/*
 * Extension methods on IBinFile that read boolean build options, check the chip body's EEPROM size
 * and look for a particular license ID among the file's licenses.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary.Util
{
    public static class BinFileUtility
    {
        public static bool HasSPIFlashPackBinFile(this IBinFile binfile)
        {
            bool result = false;
            Option<bool> option = null;
            // When the option is absent, the result stays false.
            if (binfile.TryGetOption(OptionItem.BUILD_WITHBIN_SPIFLASH, out option))
            {
                result = option.Value;
            }

            return result;
        }

        public static bool HasEEPROMPackBinFile(this IBinFile binfile)
        {
            bool result = false;

            Option<bool> option = null;

            if (binfile.TryGetOption(OptionItem.BUILD_WITHBIN_EEPROM, out option))
            {
                result = option.Value;
            }

            return result;
        }

        public static bool SupportEEPROMIcBody(this IBinFile binFile) {
            // If the body is not an IMicronMaskRom, the null-conditional yields null, and null > 0
            // evaluates to false.
            return (MaskRomManager.GetBody(binFile.Chip.ChipName) as IMicronMaskRom)?.EEPROMSizeInByte > 0;
        }

        public static bool HasVR16BitLicense(this IBinFile binFile)
        {
            // Missing license information counts as an empty list, so the method returns false.
            var licenseIDList = binFile.LicenseInformation == null ? new System.Collections.Generic.List<string>() : binFile.LicenseInformation.Select(license => license.ID).ToList();
            // The ID searched for is the one on the QuanenoLicenseAttribute of default(OtpMarkup).
            var permissionLicenseInfo = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(default(OtpMarkup)).LicenseID;

            return licenseIDList.Contains(permissionLicenseInfo);
        }

    }
}
