/*
 * Static conversions for showing and writing chip settings. Body names are turned into display
 * names through the mask ROM and OTP lookups and the resource replacer. Option enums from
 * Bin.Core.Options are mapped to the USB library's trim and clock types. Trim offsets move between
 * enum, float and string forms, and a folder is scanned for readable OTP configuration files. Each
 * enum and voltage converter returns a fixed fallback rather than throwing when its input is not
 * matched.
 */
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QWriter.Core
{
    public static class Helper
    {
        /// <summary>
        /// Tries the name as a mask ROM body first and as an OTP body second, and uses the
        /// description of the first Id that is not NONE. Only when both lookups give NONE is the
        /// raw name itself passed to the resource replacer.
        /// </summary>
        public static string GetBodyDisplayName(string name)
        {
            var item = MaskRomManager.GetBody(name);

            if (item.Id != MaskRomId.NONE)
            {
                // The text replaced here is the Id's description, not the name that was passed in.
                return ChangeDisplayBodyName(item.Id.GetDescription());
            }

            if (item.Id == MaskRomId.NONE)
            {
                var otpItem = OtpManager.GetBody(name);

                if (otpItem.Id != OtpId.NONE)
                {
                    return ChangeDisplayBodyName(otpItem.Id.GetDescription());
                }
            }

            return ChangeDisplayBodyName(name);
        }
        /// <summary>
        /// Performs exactly the same replacement as ChangeDisplayBodyName(string), through the
        /// shared resource helper.
        /// </summary>
        public static string ChangeDisplayBodyTitleName(this string name)
        {
            return ResourceHelp.ResourceHelper().Replace(name);
        }
        public static string ChangeDisplayBodyName(this string name)
        {
            return ResourceHelp.ResourceHelper().Replace(name);
        }
        /// <summary>
        /// Replaces the enum member's name, whereas GetBodyDisplayName replaces an Id's
        /// description.
        /// </summary>
        public static string ChangeDisplayBodyName(this OtpId otpId)
        {
            return ResourceHelp.ResourceHelper().Replace(otpId.ToString());
        }
        /// <summary>
        /// Replaces the device type's description text, not its member name.
        /// </summary>
        public static string DeviceName(this DeviceType type)
        {
            return ResourceHelp.ResourceHelper().Replace(type.GetDescription());
        }
        /// <summary>
        /// Maps each member to the USB library member of the same name, from N100 through P100 in
        /// steps of five. N0, and any value not listed, falls to the default N0.
        /// </summary>
        public static TrimOffset TrimOffsetConvert(Bin.Core.Options.TrimOffset trimOffse)
        {
            switch (trimOffse)
            {
                case Bin.Core.Options.TrimOffset.N100: return TrimOffset.N100;
                case Bin.Core.Options.TrimOffset.N95: return TrimOffset.N95;
                case Bin.Core.Options.TrimOffset.N90: return TrimOffset.N90;
                case Bin.Core.Options.TrimOffset.N85: return TrimOffset.N85;
                case Bin.Core.Options.TrimOffset.N80: return TrimOffset.N80;
                case Bin.Core.Options.TrimOffset.N75: return TrimOffset.N75;
                case Bin.Core.Options.TrimOffset.N70: return TrimOffset.N70;
                case Bin.Core.Options.TrimOffset.N65: return TrimOffset.N65;
                case Bin.Core.Options.TrimOffset.N60: return TrimOffset.N60;
                case Bin.Core.Options.TrimOffset.N55: return TrimOffset.N55;
                case Bin.Core.Options.TrimOffset.N50: return TrimOffset.N50;
                case Bin.Core.Options.TrimOffset.N45: return TrimOffset.N45;
                case Bin.Core.Options.TrimOffset.N40: return TrimOffset.N40;
                case Bin.Core.Options.TrimOffset.N35: return TrimOffset.N35;
                case Bin.Core.Options.TrimOffset.N30: return TrimOffset.N30;
                case Bin.Core.Options.TrimOffset.N25: return TrimOffset.N25;
                case Bin.Core.Options.TrimOffset.N20: return TrimOffset.N20;
                case Bin.Core.Options.TrimOffset.N15: return TrimOffset.N15;
                case Bin.Core.Options.TrimOffset.N10: return TrimOffset.N10;
                case Bin.Core.Options.TrimOffset.N5: return TrimOffset.N5;
                case Bin.Core.Options.TrimOffset.P5: return TrimOffset.P5;
                case Bin.Core.Options.TrimOffset.P10: return TrimOffset.P10;
                case Bin.Core.Options.TrimOffset.P15: return TrimOffset.P15;
                case Bin.Core.Options.TrimOffset.P20: return TrimOffset.P20;
                case Bin.Core.Options.TrimOffset.P25: return TrimOffset.P25;
                case Bin.Core.Options.TrimOffset.P30: return TrimOffset.P30;
                case Bin.Core.Options.TrimOffset.P35: return TrimOffset.P35;
                case Bin.Core.Options.TrimOffset.P40: return TrimOffset.P40;
                case Bin.Core.Options.TrimOffset.P45: return TrimOffset.P45;
                case Bin.Core.Options.TrimOffset.P50: return TrimOffset.P50;
                case Bin.Core.Options.TrimOffset.P55: return TrimOffset.P55;
                case Bin.Core.Options.TrimOffset.P60: return TrimOffset.P60;
                case Bin.Core.Options.TrimOffset.P65: return TrimOffset.P65;
                case Bin.Core.Options.TrimOffset.P70: return TrimOffset.P70;
                case Bin.Core.Options.TrimOffset.P75: return TrimOffset.P75;
                case Bin.Core.Options.TrimOffset.P80: return TrimOffset.P80;
                case Bin.Core.Options.TrimOffset.P85: return TrimOffset.P85;
                case Bin.Core.Options.TrimOffset.P90: return TrimOffset.P90;
                case Bin.Core.Options.TrimOffset.P95: return TrimOffset.P95;
                case Bin.Core.Options.TrimOffset.P100: return TrimOffset.P100;

                default: return TrimOffset.N0;
            }
        }

        /// <summary>
        /// Six frequencies map to their IRC counterparts; any other oscillator type returns
        /// IRC_8MHz.
        /// </summary>
        public static IrcFreq ExternalOscillatorClockConvert(Bin.Core.Options.OscillatorClockType oscillatorClock)
        {
            switch (oscillatorClock)
            {
                case Bin.Core.Options.OscillatorClockType.MHz_6: return IrcFreq.IRC_6MHz;
                case Bin.Core.Options.OscillatorClockType.MHz_8: return IrcFreq.IRC_8MHz;
                case Bin.Core.Options.OscillatorClockType.MHz_10: return IrcFreq.IRC_10MHz;
                case Bin.Core.Options.OscillatorClockType.MHz_12: return IrcFreq.IRC_12MHz;
                case Bin.Core.Options.OscillatorClockType.MHz_16: return IrcFreq.IRC_16MHz;
                case Bin.Core.Options.OscillatorClockType.MHz_20: return IrcFreq.IRC_20MHz;
            }

            return IrcFreq.IRC_8MHz;
        }
        /// <summary>
        /// Builds one or two lines of the form "(mode) : (description)". If both modes are None the
        /// result is empty before Enable is even checked. Otherwise the chip line comes first when
        /// both parts are enabled, and a part whose Enable is false is left out even if its mode is
        /// set.
        /// </summary>
        public static string DeviceActionCombinationText(this DeviceAction deviceAction)
        {
            var chipAction = deviceAction.ChipAction;
            var externalMemoryAction = deviceAction.ExternalMemoryAction;

            var chipActionMode = chipAction.Mode.ToString();
            var chipActionDes = chipAction.ActionDescription;

            var externalMemoryActionMode = externalMemoryAction.Mode.ToString();
            var externalMemoryActionDes = externalMemoryAction.ActionDescription;

            if (chipAction.Mode == USBClassLibrary.Core.ChipActionMode.None &&
                externalMemoryAction.Mode == USBClassLibrary.Core.ExternalMemoryActionMode.None)
            {
                return string.Empty;
            }

            if (deviceAction.ExternalMemoryAction.Enable && deviceAction.ChipAction.Enable)
            {
                return $"({chipActionMode}) : ({chipActionDes})" + Environment.NewLine +
                    $"({externalMemoryActionMode}) : ({externalMemoryActionDes})";
            }

            else if (deviceAction.ExternalMemoryAction.Enable)
            {
                return $"({externalMemoryActionMode}) : ({externalMemoryActionDes})";
            }

            else if (deviceAction.ChipAction.Enable)
            {
                return $"({chipActionMode}) : ({chipActionDes})";
            }

            return string.Empty;
        }
        /// <summary>
        /// Divides in floating point, so 25 gives 2.5 and -5 gives -0.5.
        /// </summary>
        public static float TrimOffsetEnumValueToFloat(int trimSetting)
        {
            return (float)trimSetting / 10;
        }

        /// <summary>
        /// Scans the members in Enum.GetValues order, keeps the first whose value divided by ten
        /// equals trimValue, and returns N0 when none does. For 2.5 it picks the member whose
        /// integer value is 25, if there is one.
        /// </summary>
        public static Bin.Core.Options.TrimOffset TrimFloatToTrimOffsetEnum(float trimValue)
        {
            Bin.Core.Options.TrimOffset option = Bin.Core.Options.TrimOffset.N0;
            foreach (Bin.Core.Options.TrimOffset _option in Enum.GetValues(typeof(Bin.Core.Options.TrimOffset)))
            {
                // A difference smaller than float.Epsilon can only be zero, so this test is an
                // exact float equality.
                if (Math.Abs(TrimOffsetEnumValueToFloat((int)_option) - trimValue) < float.Epsilon)
                {
                    option = _option;
                    break;
                }
            }
            return option;
        }
        /// <summary>
        /// Reads every file with the QWd extension in the top folder only, and keys each
        /// configuration by the file's full path.
        /// </summary>
        public static Dictionary<string, OTPConifgFile> GetOtpConifgFiles(string directoryPath)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);

            string otpFileReadExtension = "*." + FileType.QWd.GetFileTypeExtension();

            Dictionary<string, OTPConifgFile> otpConifgFiles = new Dictionary<string, OTPConifgFile>();
            // A missing or unreadable directory is not caught here; only per-file failures are.
            foreach (FileInfo file in directoryInfo.GetFiles(otpFileReadExtension, SearchOption.TopDirectoryOnly))
            {
                // A file that throws while being read, or that reports IsReadOk false, is skipped
                // silently and the scan goes on.
                try
                {
                    OTPConifgFileResult result = OTPConifgFileManager.Read(file.FullName);

                    if (result.IsReadOk)
                    {
                        otpConifgFiles.Add(file.FullName, result.ConfigureFile);
                    }
                }
                catch (Exception)
                {
                }
            }

            return otpConifgFiles;
        }

        /// <summary>
        /// Exact, case-sensitive match on four voltage strings; anything else, including null,
        /// gives V3_0.
        /// </summary>
        public static Quaneno.Bin.Core.Options.VoltageType ConvetTrimVdd(string vddString)
        {
            switch (vddString)
            {
                case "1.5V": { return Bin.Core.Options.VoltageType.V1_5; }
                case "3.0V": { return Bin.Core.Options.VoltageType.V3_0; }
                case "4.5V": { return Bin.Core.Options.VoltageType.V4_5; }
                case "5.0V": { return Bin.Core.Options.VoltageType.V5_0; }
            }

            return Bin.Core.Options.VoltageType.V3_0;
        }


        /// <summary>
        /// Turns a voltage into a byte code; any unlisted value gets the same code as V3_0.
        /// </summary>
        public static byte ConvetTrimVdd(Bin.Core.Options.VoltageType vdd)
        {
            switch (vdd)
            {
                case Bin.Core.Options.VoltageType.V1_5: { return 21; }
                case Bin.Core.Options.VoltageType.V3_0: { return 48; }
                case Bin.Core.Options.VoltageType.V4_5: { return 69; }
                case Bin.Core.Options.VoltageType.V5_0: { return 80; }
            }

            return 48;
        }

        /// <summary>
        /// Returns a new list of 41 strings, from +10.0 down to -10.0 in steps of 0.5, with a sign
        /// on every nonzero entry.
        /// </summary>
        public static IEnumerable<string> GetTrimOffsetList()
        {
            var items = new List<string>
            {
                "+10.0",
                "+9.5",
                "+9.0",
                "+8.5",
                "+8.0",
                "+7.5",
                "+7.0",
                "+6.5",
                "+6.0",
                "+5.5",
                "+5.0",
                "+4.5",
                "+4.0",
                "+3.5",
                "+3.0",
                "+2.5",
                "+2.0",
                "+1.5",
                "+1.0",
                "+0.5",
                "0.0",
                "-0.5",
                "-1.0",
                "-1.5",
                "-2.0",
                "-2.5",
                "-3.0",
                "-3.5",
                "-4.0",
                "-4.5",
                "-5.0",
                "-5.5",
                "-6.0",
                "-6.5",
                "-7.0",
                "-7.5",
                "-8.0",
                "-8.5",
                "-9.0",
                "-9.5",
                "-10.0"
            };

            return items;
        }
    }
}
