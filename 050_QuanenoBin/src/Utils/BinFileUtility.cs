/*
 * Extension helpers over IBinFile that read option values, chip data and licence ID lists to
 * decide download warnings and licence outcomes. Each warning method returns a tuple whose first
 * item says whether anything should be shown, and whose other items carry the option descriptions
 * or message text to show. The licence checks compare the bin file's own IDs (LicenseList) with
 * the IDs derived from the target chip's supported markups (ChipLicenseList), and sometimes with a
 * server-supplied list, using three cached ID strings as comparison keys. The only shared state is
 * those read-only strings and a static table that maps OTP ids to mask ROM ids, so the methods can
 * be called in any order.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Utils
{
    public static class BinFileUtility
    {
        /// <summary>
        /// Read once when the type is first used; these strings are the comparison keys for every
        /// licence rule below, so a change to the enum attribute changes all of those rules.
        /// </summary>
        internal static readonly string VR32BitLicenseString = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(OtpMarkup.Vr_32bit).LicenseID;
        internal static readonly string VR16BitLicenseString = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(OtpMarkup.Vr_16bit).LicenseID;
        internal static readonly string QuanenoISOString = EnumEx.GetAttributeOfType<QuanenoLicenseAttribute>(OtpMarkup.QuanenoIso).LicenseID;

        public static bool HasSPIFlashPackBinFile(this IBinFile binfile)
        {
            bool hasPackFile = false;
            // A missing option yields false, the same result as an option that is present but set
            // to false.
            if (binfile.TryGetOption(OptionItem.SupportSPIFlashPackBinFile, out Option<bool> supportSPIFlashPackFile))
            {
                hasPackFile = supportSPIFlashPackFile.Value;
            }

            return hasPackFile;
        }

        public static bool HasEEPROMPackBinFile(this IBinFile binfile)
        {
            bool hasPackFile = false;
            if (binfile.TryGetOption(OptionItem.SupportEEPROMPackBinFile, out Option<bool> supportEEPROMPackFile))
            {
                hasPackFile = supportEEPROMPackFile.Value;
            }

            return hasPackFile;
        }

        public static bool SupportEEPROMIcBody(this IBinFile binFile)
        {
            bool supportEeprom = false;
            // Only a body that implements IMicronMaskRom exposes an EEPROM size, so any other body
            // type yields false.
            IMaskRom body = MaskRomManager.GetBody(binFile.Chip.ChipName);
            
            if(body is IMicronMaskRom micronBody)
            {
                supportEeprom = micronBody.EEPROMSizeInByte > 0 ? true : false;
            }

            return supportEeprom;
        }

        public static bool HasVR16BitLicense(this IBinFile binFile)
        {
            // A null LicenseInformation is treated as an empty list, so the result is then false
            // instead of an exception.
            var licenses = binFile.LicenseInformation == null
                ? new List<string>()
                : binFile.LicenseInformation.Select((license) =>
                {
                    return license.ID;
                }).ToList();
            var vr16bitLicenseStr = EnumEx
                .GetAttributeOfType<QuanenoLicenseAttribute>(OtpMarkup.Vr_16bit).LicenseID;

            return licenses.Contains(vr16bitLicenseStr);
        }

        #region Download LVD/Volume warning

        public static Tuple<bool, Dictionary<string, string>> DownloadNY4EVWarning(this IBinFile binFile)
        {
            // Keeps only those of the three options that exist and are Enabled, keyed by option
            // description; because the value is always the Enabled description, a map with two
            // entries means two options are on.
            var data = new OptionItem[]
            {
                OptionItem.LVD,
                OptionItem.VolumeControl,
                OptionItem.Bit10PWMQuality
            }.Where((item) =>
            {
                return binFile.TryGetOption(item, out Option<SwitchType> switchOption)
                    && switchOption.Value == SwitchType.Enabled;
            }).ToDictionary((item) => item.GetDescription(), (item) =>
            {
                return SwitchType.Enabled.GetDescription();
            });

            // The flag is true whenever at least one option is enabled, so the caller can skip
            // building a warning for an empty map.
            return Tuple.Create(data.Count != 0, data);
        }

        #endregion

        #region Download TELTENIX LVD/Volume/BZ warning

        public static Tuple<bool, Dictionary<string, string>, Dictionary<PinType, Dictionary<string, string>>> DownloadNY8LEVWarning(this IBinFile binFile)
        {
            var resetPinSetting = new Dictionary<string, string>();

            // An absent capacitance option or a Disabled one adds nothing; any other value is
            // reported with its description.
            if (binFile.TryGetOption(OptionItem.ElxtLoadCapacitance, out Option<Capacitance> capacitanceSelect) && capacitanceSelect.Value != Capacitance.Disabled)
            {
                resetPinSetting.Add(OptionItem.ElxtLoadCapacitance.GetDescription(), capacitanceSelect.Value.GetDescription());
            }

            var pinSetting = new Dictionary<PinType, Dictionary<string, string>>();
            var allPins = binFile.GetPins<KeyValuePair<PinType, IOption>>();
            foreach (var notUseToPin in allPins)
            {
                #region buzzer bar
                // Each pin's settings are collected under its PinType key, and an inner map is
                // created only when a first entry is added, so pins with nothing to report never
                // appear.
                var pin = notUseToPin.Value as Pin;
                if (pin.TryGetOption(OptionItem.BuzzerBarOutputPin, out Option<SwitchType> buzzerBarOutputPin)
                    && buzzerBarOutputPin.Value == SwitchType.Disabled)
                {
                    if (!pinSetting.ContainsKey(notUseToPin.Key))
                    {
                        pinSetting.Add(notUseToPin.Key, new Dictionary<string, string>());
                    }
                    // "BZB" marks a pin whose buzzer bar output is Disabled; the next block reads
                    // this key to decide whether the plain buzzer check still applies.
                    pinSetting[notUseToPin.Key].Add("BZB", buzzerBarOutputPin.Value.GetDescription());
                }
                #endregion

                #region buzzer
                // The BUZEN check is skipped for PB0 and for any pin that already got a "BZB"
                // entry, so one pin carries at most one of the two buzzer keys.
                if (notUseToPin.Key != PinType.PB0 && (!pinSetting.ContainsKey(notUseToPin.Key) || !pinSetting[notUseToPin.Key].ContainsKey("BZB")))
                {
                    // buzzer不是pb0，而且沒有啟用buzzer bar pwm的情況下
                    if (pin.TryGetOption(OptionItem.BUZEN, out Option<SwitchType> buzen)
                        && buzen.Value == SwitchType.Disabled)
                    {
                        if (!pinSetting.ContainsKey(notUseToPin.Key))
                        {
                            pinSetting.Add(notUseToPin.Key, new Dictionary<string, string>());
                        }
                        pinSetting[notUseToPin.Key].Add("BZ", buzen.Value.GetDescription());
                    }
                }
                #endregion
            }

            // The warning is shown if either the reset-pin map or the per-pin map holds anything.
            bool isShow = resetPinSetting.Count != 0 || pinSetting.Count != 0;

            return Tuple.Create(isShow, resetPinSetting, pinSetting);
        }

        /// <summary>
        /// 判斷是否要秀出NY8L LP10B錯誤的warning message
        /// </summary>
        public static Tuple<bool, string> DownloadNY8LP10BWarning(this IBinFile binFile)
        {
            // The chip's part number is compared with every part in the same group as NY8LP10B;
            // inside that group no warning is returned, and outside it the flag is true with the
            // message description.
            var isLp10b = OtpManager.GetRealSameGroup(OtpId.NY8LP10B).Contains(binFile.Chip.OtpPN);

            return isLp10b
                ? Tuple.Create(false, string.Empty)
                : Tuple.Create(true, new BinBufferErrorMessage(BinBufferErrorCode.WARNING_NY8LP10B_LCD_RAM).Description);
        }
        #endregion

        #region NY3 download warning
        public static Tuple<bool, Dictionary<string, string>> DownloadNY3EVWarning(this IBinFile binFile)
        {
            var resultStr = new Dictionary<string, string>();

            // Only the NY3P041 and NY3P043 series are checked; every other series returns false
            // with an empty map.
            var checkItemChip = new[] { ChipSeries.NY3P041, ChipSeries.NY3P043 };
            if (checkItemChip.Any((item) => item == binFile.Chip.ChipSeries))
            {
                if (binFile.TryGetOption(OptionItem.OneWire, out Option<SwitchType> oneWire)
                    && oneWire.Value == SwitchType.Disabled)
                {
                    // The option's own Text is stored as the value, not a fixed description, so
                    // the warning shows whatever the option currently displays.
                    resultStr.Add(OptionItem.OneWire.GetDescription(), oneWire.Text);
                }

                if (binFile.TryGetOption(OptionItem.InternalFeedback, out Option<InternalFeedbackType> internalFlash)
                    && internalFlash.Value == InternalFeedbackType.IO2_To_OKY1)
                {
                    resultStr.Add(OptionItem.InternalFeedback.GetDescription(), internalFlash.Text);
                }
            }


            return Tuple.Create(resultStr.Count != 0, resultStr);
        }

        /// <summary>
        /// Otp warning
        /// </summary>
        public static Tuple<bool, string> DownloadNY3OtpWarning(this IBinFile binFile, Otp body)
        {
            // The generation comes from the passed Otp body, not from binFile.Chip; the warning
            // fires only for NY3PE when the anti-noise option exists and is not Disable.
            if (body.Generation == ChipGeneration.NY3PE
                && binFile.TryGetOption(OptionItem.PWMAntiNoise, out Option<Decibel> decibel)
                && decibel.Value != Decibel.Disable)
            {
                return Tuple.Create(true, new BinBufferErrorMessage(BinBufferErrorCode.WARNING_NY3PE_PWM_ANTI_NOISE_PARAMETER).Description);
            }

            return Tuple.Create(false, string.Empty);
        }
        #endregion

        /// <summary>
        /// 是否為licensing service 的傳輸次數限制的檔案
        /// </summary>
        public static bool IsWritingTime(this IBinFile binFile)
        {
            // The null-conditional and IsNullOrEmpty together make a null binFile or an empty
            // FileId return false before IsLimitWriteTime is read.
            return !string.IsNullOrEmpty(binFile?.FileId) && binFile.IsLimitWriteTime;
        }

        /// <summary>
        /// 支援NY8 / NY8A --> 免費贈送
        /// </summary>
        public static bool SupportFreeSampleChip(this IBinFile binFile)
        {
            return  binFile.Chip.ChipFamily == ChipFamily.NY8 || binFile.Chip.ChipFamily == ChipFamily.NY8A;
        }

        /// <summary>
        /// 是否為licensing service的free samples檔案
        /// </summary>
        public static bool IsFreeSample(this IBinFile binFile)
        {
            // All four conditions must hold; a file limited by write count is never a free sample,
            // even on an NY8 or NY8A chip.
            return binFile.IsLicense && !binFile.IsWritingTime() && !binFile.Chip.IsMaskChip && binFile.SupportFreeSampleChip();
        }

        public static bool WritingTimeServerLink(this IBinFile binFile)
        {
            // True for either a write-count-limited file or a licensed one, so a licensed file
            // with no FileId still returns true.
            return binFile.IsWritingTime() || binFile.IsLicense;
        }

        public static List<string> LicenseList(this IBinFile binFile)
        {
            if (binFile.LicenseInformation == null)
            {
                return new List<string>();
            }
            // Order and duplicates from LicenseInformation are kept; callers that compare counts
            // depend on this.
            var licenseList = binFile.LicenseInformation.Select((license) =>
            {
                return license.ID;
            }).ToList();

            return licenseList;
        }

        /// <summary>
        /// Collects the licence IDs of every OtpMarkup value the chip supports. Values without a
        /// QuanenoLicenseAttribute are skipped, so unsupported-markup or non-licence flags never
        /// add entries.
        /// </summary>
        public static List<string> ChipLicenseList(Otp targetOtp)
        {
            List<string> OtpupporingLicenseId = new List<string>();

            // Every enum value is visited in declaration order, so the result follows that order
            // and can hold the same ID twice if two markups share one.
            foreach (OtpMarkup otpSupporingLicenseAttri in Enum.GetValues(typeof(OtpMarkup)).OfType<OtpMarkup>())
            {
                if (targetOtp.Supports(otpSupporingLicenseAttri))
                {
                    QuanenoLicenseAttribute attribute = otpSupporingLicenseAttri.GetAttributeOfType<QuanenoLicenseAttribute>();
                    if (attribute != null)
                    {
                        OtpupporingLicenseId.Add(attribute.LicenseID);
                    }  
                }
            }

            return OtpupporingLicenseId;
        }

        public static bool IsFreeSampleDownload(this IBinFile binFile, Otp targetOtp)
        {
            // Only free-sample files can yield true; for all others the licence lists are not
            // compared.
            if (!binFile.IsFreeSample())
            {
                return false;
            }

            var binLicenseList = LicenseList(binFile);
            var otpSupporingLicense = ChipLicenseList(targetOtp);

            // A count difference alone returns true; for example, bin IDs [A] against chip IDs [A,
            // B] returns true without looking at contents.
            if (binLicenseList.Count != otpSupporingLicense.Count)
            {
                return true;
            }

            // With equal counts the result is true if any bin ID is missing from the chip list:
            // [A, B] against [A, B] gives false, and [A, C] against [A, B] gives true.
            return !binLicenseList.All((id) =>
            {
                return otpSupporingLicense.IndexOf(id) != -1;
            });
        }

        public static bool SupportVR16License(this IBinFile binFile)
        {
            // An unlicensed file with no IDs counts as supported, and a licensed file with an
            // empty list also ends up true because the loop below never runs.
            if (!binFile.IsLicense && LicenseList(binFile).Count == 0)
            {
                return true;
            }

            foreach (var idStr in LicenseList(binFile))
            {
                // Any single ID that is not the VR16 string makes the result false; [VR16, VR16]
                // stays true, while [VR16, ISO] is false.
                bool isSupport = string.Equals(VR16BitLicenseString, idStr);

                if (!isSupport)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 是否為標記燒錄次數且該次數用完的檔案
        /// </summary>
        public static bool IsLcenseWritingTimesDownload(this IBinFile binFile, Otp targetOtp, List<string> serverLicense)
        {
            if (!binFile.IsWritingTime())
            {
                return false;
            }

            #region Block VR16/VR32/Uart for chip no support
            // The chip's IDs and the server IDs are joined into one list, and all later counts and
            // lookups use that combined list.
            var OtpMarkupLicenseList = ChipLicenseList(targetOtp);
            #endregion
            var combineLicenseList = OtpMarkupLicenseList.Concat(serverLicense).ToList();

            // When every combined ID is the ISO string, or the list is empty, nothing chargeable
            // remains and the method returns true at once.
            if (!ChargeLicense(combineLicenseList))
            {
                return true;
            }

            if (binFile.SupportVR16License())
            {
                // A VR16-only file is not flagged once a VR32 ID appears anywhere in the combined
                // list.
                if (combineLicenseList.Contains(VR32BitLicenseString))
                {
                    return false;
                }

                // Lengths must match exactly before contents are compared; bin [VR16] against
                // combined [VR16, ISO] returns false at this step.
                if (LicenseList(binFile).Count != combineLicenseList.Count)
                {
                    return false;
                }

                return LicenseList(binFile).All((id) =>
                {
                    return combineLicenseList.IndexOf(id) != -1;
                });
            }

            // A file that is not VR16-only, on a chip with no licence markups, returns false even
            // if the server list holds entries.
            if (OtpMarkupLicenseList.Count == 0)
            {
                return false;
            }

            // Exactly one VR32 entry gives true; none or two (for example, one from the chip and
            // one from the server) give false.
            return combineLicenseList.Count((str) => string.Equals(str, VR32BitLicenseString)) == 1;
        }

        /// <summary>
        /// 檢查license規則
        /// </summary>
        public static bool CheckLicenseRule(this IBinFile binFile, Otp otp)
        {
            // Results by case: a bin VR32 ID on a chip without licence markups gives false; a chip
            // without VR32 gives true; a chip with VR32 gives true only if the bin also has VR32.
            var otpLicenseList = ChipLicenseList(otp);
            var hasOtpVR32 = otpLicenseList.Contains(VR32BitLicenseString);
            var hasBinVR32 = LicenseList(binFile).Contains(VR32BitLicenseString);

            if (hasBinVR32 && otpLicenseList.Count == 0)
            {
                return false;
            }

            if (!hasOtpVR32)
            {
                return true;
            }

            return hasBinVR32;
        }

        public static bool ChargeLicense(List<string> serverLicenseId)
        {
            // True when at least one ID differs from the ISO string; an empty list gives false
            // because All is true for no items.
            return !serverLicenseId.All((id) => id == QuanenoISOString);
        }

        public static bool LicenseValidate(List<string> licenseList)
        {
            // Only VR16 and ISO count as basic here; any other ID fails the check, and an empty
            // list passes.
            var basicLicenses = new List<string> { VR16BitLicenseString, QuanenoISOString };
            
            foreach(var license in licenseList)
            {
                if(!basicLicenses.Contains(license))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lookup is one-directional and lists need not contain their own key: NY8A049G lists only
        /// NY8A051G, and NY8A050C lists only NY8A051M, while NY8A051M lists both NY8A050C and
        /// itself.
        /// </summary>
        private static readonly Dictionary<OtpId, List<MaskRomId>> NY8_CHANGE_BODY_COLLECTION = new Dictionary<OtpId, List<MaskRomId>>
        {
            { OtpId.NY8A054B, new List<MaskRomId> { MaskRomId.NY8A054B, MaskRomId.NY8A051F, MaskRomId.NY8A052C } },
            { OtpId.NY8A051F, new List<MaskRomId> { MaskRomId.NY8A051F, MaskRomId.NY8A052C } },
            { OtpId.NY8A052C, new List<MaskRomId> { MaskRomId.NY8A052C } },
            { OtpId.NY8A050F, new List<MaskRomId>{ MaskRomId.NY8A050F, MaskRomId.NY8A050K, MaskRomId.NY8A050L, MaskRomId.NY8A050Q, MaskRomId.NY8A050R, MaskRomId.NY8A050S, MaskRomId.NY8A051A, MaskRomId.NY8A051J } },
            { OtpId.NY8A050L, new List<MaskRomId>{ MaskRomId.NY8A050F, MaskRomId.NY8A050K, MaskRomId.NY8A050L, MaskRomId.NY8A050Q, MaskRomId.NY8A050R, MaskRomId.NY8A050S, MaskRomId.NY8A051A, MaskRomId.NY8A051J } },
            { OtpId.NY8A050K, new List<MaskRomId>{ MaskRomId.NY8A050F, MaskRomId.NY8A050K, MaskRomId.NY8A050L, MaskRomId.NY8A050Q, MaskRomId.NY8A050R, MaskRomId.NY8A050S, MaskRomId.NY8A051A, MaskRomId.NY8A051J } },
            { OtpId.NY8A050Q, new List<MaskRomId>{ MaskRomId.NY8A050F, MaskRomId.NY8A050K, MaskRomId.NY8A050L, MaskRomId.NY8A050Q, MaskRomId.NY8A050R, MaskRomId.NY8A050S, MaskRomId.NY8A051A, MaskRomId.NY8A051J } },
            { OtpId.NY8A050R, new List<MaskRomId>{ MaskRomId.NY8A050F, MaskRomId.NY8A050K, MaskRomId.NY8A050L, MaskRomId.NY8A050Q, MaskRomId.NY8A050R, MaskRomId.NY8A050S, MaskRomId.NY8A051A, MaskRomId.NY8A051J } },
            { OtpId.NY8A050S, new List<MaskRomId>{ MaskRomId.NY8A050S, MaskRomId.NY8A051A, MaskRomId.NY8A051J } },
            { OtpId.NY8A051A020, new List<MaskRomId> { MaskRomId.NY8A051A020, MaskRomId.NY8A051A021 } },
            { OtpId.NY8A051A, new List<MaskRomId>{ MaskRomId.NY8A051A, MaskRomId.NY8A051J } },
            { OtpId.NY8A051J, new List<MaskRomId>{ MaskRomId.NY8A051J } },
            { OtpId.NY8A051F020, new List<MaskRomId> { MaskRomId.NY8A051F020, MaskRomId.NY8A051F021 } },
            { OtpId.NY8A051F021, new List<MaskRomId> { MaskRomId.NY8A051F021 } },
            { OtpId.NY8A051A021, new List<MaskRomId> { MaskRomId.NY8A051A021 } },
            { OtpId.NY8A053C, new List<MaskRomId> { MaskRomId.NY8A053C } },
            { OtpId.NY8A049F, new List<MaskRomId>{ MaskRomId.NY8A049F, MaskRomId.NY8A051P, MaskRomId.NY8A051B } },
            { OtpId.NY8A051P, new List<MaskRomId>{ MaskRomId.NY8A051P, MaskRomId.NY8A051B } },
            { OtpId.NY8A051B, new List<MaskRomId>{ MaskRomId.NY8A051P, MaskRomId.NY8A051B } },
            { OtpId.NY8A051D, new List<MaskRomId>{ MaskRomId.NY8A051D } },
            { OtpId.NY8A053E, new List<MaskRomId>{ MaskRomId.NY8A053E} },
            { OtpId.NY8A053B, new List<MaskRomId>{ MaskRomId.NY8A053B } },
            { OtpId.NY8A053G, new List<MaskRomId>{ MaskRomId.NY8A053G, MaskRomId.NY8A053H } },
            { OtpId.NY8A053H, new List<MaskRomId>{ MaskRomId.NY8A053H } },
            { OtpId.NY8A053J, new List<MaskRomId>{ MaskRomId.NY8A053J } },
            { OtpId.NY8A054F, new List<MaskRomId>{ MaskRomId.NY8A054F, MaskRomId.NY8A054D, MaskRomId.NY8A054E, MaskRomId.NY8A054C, MaskRomId.NY8A054G, MaskRomId.NY8A054H } },
            { OtpId.NY8A054D, new List<MaskRomId>{ MaskRomId.NY8A054D, MaskRomId.NY8A054C, MaskRomId.NY8A054G, MaskRomId.NY8A054H } },
            { OtpId.NY8A054J, new List<MaskRomId>{ MaskRomId.NY8A054J } },
            { OtpId.NY8A054E, new List<MaskRomId>{ MaskRomId.NY8A054F, MaskRomId.NY8A054D, MaskRomId.NY8A054E, MaskRomId.NY8A054C, MaskRomId.NY8A054G, MaskRomId.NY8A054H } },
            { OtpId.NY8A054C, new List<MaskRomId>{ MaskRomId.NY8A054D, MaskRomId.NY8A054C, MaskRomId.NY8A054G, MaskRomId.NY8A054H } },
            { OtpId.NY8A054G, new List<MaskRomId>{ MaskRomId.NY8A054G, MaskRomId.NY8A054H } },
            { OtpId.NY8A054H, new List<MaskRomId>{ MaskRomId.NY8A054H } },
            { OtpId.NY8A052G, new List<MaskRomId>{ MaskRomId.NY8A052G, MaskRomId.NY8A051G } },
            { OtpId.NY8A049G, new List<MaskRomId>{ MaskRomId.NY8A051G } },
            { OtpId.NY8A050C, new List<MaskRomId> { MaskRomId.NY8A051M } },
            { OtpId.NY8A051M, new List<MaskRomId>{ MaskRomId.NY8A050C, MaskRomId.NY8A051M} },
            { OtpId.NY8A052F, new List<MaskRomId>{ MaskRomId.NY8A052F, MaskRomId.NY8A051E } },
            { OtpId.NY8A051E, new List<MaskRomId> { MaskRomId.NY8A051E } },
            { OtpId.NY8A052D, new List<MaskRomId> { MaskRomId.NY8A052D } },
            { OtpId.NY8A055A, new List<MaskRomId> { MaskRomId.NY8A055A } },
            { OtpId.NY8A056A, new List<MaskRomId> { MaskRomId.NY8A056A } },
            { OtpId.NY8A053F, new List<MaskRomId> { MaskRomId.NY8A053F } },
        };

        public static List<MaskRomId> NY8ChangeBodyList(OtpId otp)
        {
            // An OTP id missing from the table yields a fresh empty list instead of an exception.
            if (!NY8_CHANGE_BODY_COLLECTION.ContainsKey(otp))
            {
                return new List<MaskRomId>();
            }

            // The list stored in the table is returned as-is, so changes a caller makes to it stay
            // in place for later calls with the same id.
            return NY8_CHANGE_BODY_COLLECTION[otp];
        }
    }
}
