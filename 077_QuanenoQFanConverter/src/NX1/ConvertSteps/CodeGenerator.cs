/*
 * Generates the firmware project sources in the working directory from the QFan model. Execute
 * runs three writers in a fixed order: replaceContent patches values in an existing nx1_def.h,
 * writeFormatted rebuilds qfan_def.h from scratch, and writeConfigFile derives the chip option
 * words and a configure file. The static convertBodyString decodes the IC body name. One regex
 * splits pin names into a port letter and a pin number.
 */
using Quaneno.Bin;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.SpiEncoder;
using Quaneno.QFan.Converter.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    /// <summary>
    /// Writes nx1_def.h, qfan_def.h, option.h and VALNEBEX.cb into the working folder from the model.
    /// </summary>
    class CodeGenerator : IConvertStep
    {
        public int ProgressFactor { get { return 20; } }

        /// <summary>
        /// Reports progress at 0, 30, 60 and 100. The only return is true, so any failure surfaces
        /// as an exception from the file or model calls.
        /// </summary>
        public bool Execute(System.IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            QFanModel model = config.Model;

            progress.ProgressChange(0, "Code generating");
            string nx1DefFileName = Path.Combine(fileService.WorkingDirectory, "src", "nx1_def.h");
            // nx1_def.h must already exist in src, because only its existing #define lines are
            // rewritten.
            replaceContent(nx1DefFileName, collectDefines(model));
            progress.ProgressChange(30);
            string qFanDefFileName = Path.Combine(fileService.WorkingDirectory, "src", "qfan_def.h");
            writeFormatted(qFanDefFileName, collectQfanDefines(model, config));
            progress.ProgressChange(60);
            string optionFileName = Path.Combine(fileService.WorkingDirectory, "src", "option.h");
            string cbFileName = Path.Combine(fileService.WorkingDirectory, "VALNEBEX.cb");
            writeConfigFile(cbFileName, optionFileName, model);
            progress.ProgressChange(100);
            return true;
        }

        /// <summary>
        /// Copies the target to a .bak file, then rewrites the target line by line from that copy.
        /// Only #define lines whose key is in keyvalues get a new value; every other line is
        /// written unchanged, and keys that are absent from the file are not added.
        /// </summary>
        private void replaceContent(string targetFileName, IDictionary<string, string> keyvalues)
        {
            // Unnamed groups are numbered before named ones, so groups 1, 2 and 3 are the
            // directive and the two whitespace runs. A line matches only if #define starts at its
            // first column.
            Regex regex = new Regex(@"^(#define)(\s+)(?<KEY>\w+)(\s+)(?<VALUE>.+)", RegexOptions.Singleline);
            var backup = targetFileName + ".bak";
            File.Copy(targetFileName, backup);
            using (StreamReader reader = new StreamReader(backup, Encoding.UTF8))
            using (StreamWriter writer = new StreamWriter(new FileStream(targetFileName, FileMode.Create, FileAccess.Write), Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var match = regex.Match(line);
                    if (match.Success)
                    {
                        var key = match.Groups["KEY"].Value;
                        if (keyvalues.ContainsKey(key))
                        {
                            // Keeps the original spacing and swaps only the value; for example,
                            // "#define OPTION_IC_VER  0" with value "1" becomes "#define
                            // OPTION_IC_VER  1".
                            line = match.Groups[1].Value + match.Groups[2].Value + key + match.Groups[3].Value + keyvalues[key];
                        }
                    }

                    writer.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Collects the replacement values for nx1_def.h: the IC body numbers, the version, the VDD
        /// flag, a fixed VALNEBEX_VER, the clock in hertz and the DLM size.
        /// </summary>
        private IDictionary<string, string> collectDefines(QFanModel model)
        {
            var ret = new Dictionary<string, string>();
            string icNumber, icVer, icNumber2;

            CodeGenerator.convertBodyString(model.IcBody, out icNumber, out icVer, out icNumber2);

            // The flag is "1" only for V30 and "0" for every other VDD setting.
            string vdd = (model.VDD == VDDType.V30 ? "1" : "0");
            ret.Add("OPTION_IC_BODY", icNumber);
            ret.Add("OPTION_IC_BODY_EXTD", icNumber2);
            ret.Add("OPTION_IC_VER", icVer);
            ret.Add("OPTION_VDD_VOLTAGE", vdd);
            ret.Add("VALNEBEX_VER", "470");
            // OSC is held in MHz, so 32 becomes "32000000".
            ret.Add("OPTION_HIGH_FREQ_CLK", Convert.ToString(model.OSC * 1000 * 1000));
            // The body must be an IMicronMaskRom, because the as-cast yields null otherwise and
            // reading RamSize then throws. RamSize is written as uppercase hex; for example, 4096
            // gives "0x1000".
            var mmr = MaskRomManager.GetBody(model.IcBody) as IMicronMaskRom;
            ret.Add("OPTION_DLM_SIZE", string.Format("0x{0:X}", mmr.RamSize));
            return ret;
        }

        /// <summary>
        /// Builds the qfan_def.h defines from the LED pin mapping, the speed-detect pin, the IR
        /// receiver settings and the LED timing types. The mapping must be a LedStringPinMapping
        /// with at least one pin, because First and Min are called on its pins.
        /// </summary>
        private IDictionary<string, string> collectQfanDefines(QFanModel model, IConvertConfig config)
        {
            // A SortedDictionary makes writeFormatted emit the defines in sorted key order rather
            // than insertion order.
            var ret = new SortedDictionary<string, string>();

            var ledMapping = model.PinMapping as LedStringPinMapping;
            var pinA = ledMapping.Pins.First();
            int maxLed = 0;
            // maxLed ends as the largest LED count on any single pin; for example, pins driving 4,
            // 6 and 5 LEDs give 6.
            foreach (var p in ledMapping.Pins)
            {
                if (ledMapping.GetLedIndexesOf(p).Count() > maxLed)
                {
                    maxLed = ledMapping.GetLedIndexesOf(p).Count();
                }
            }

            string ledPort = "GPIOA";
            // Uses the second character of the first pin's name as the port letter; for example, a
            // pin named PB3 gives "GPIOB".
            ledPort = "GPIO" + ledMapping.Pins.First().ToString()[1];

            ret.Add("_QFan_RESOLUTION", model.Resolution.ToString());
            ret.Add("_QFan_POWER_ON_DELAY", model.PowerOnDelayInMs.ToString());
            ret.Add("_QFan_LED_PORT", ledPort);
            ret.Add("_QFan_LED_IO_NUM", ledMapping.Pins.Count().ToString());
            ret.Add("_QFan_LED_NUM", maxLed.ToString());

            var fr = model.DetectPin.ToString();
            // Splits a pin name into a port letter and a number; for example, "PC12" gives PORT
            // "C" and FEET "12". A name that doesn't match leaves both groups empty, which
            // produces "GPIO" and an empty pin.
            var regex = new Regex(@"^P(?<PORT>[A-H])(?<FEET>[0-9]+)$", RegexOptions.IgnoreCase);
            var match = regex.Match(fr);
            ret.Add("_QFan_MOTOR_SPEED_DETECT_PORT", "GPIO" + match.Groups["PORT"].Value);
            ret.Add("_QFan_MOTOR_SPEED_DETECT_PIN", match.Groups["FEET"].Value);

            // The start pin is the minimum of the mapped pins in the pin type's ordering, and only
            // its number is written.
            var any = (model.PinMapping as LedStringPinMapping).Pins.Min();
            match = regex.Match(any.ToString());
            ret.Add("_QFan_LED_PIN_START", match.Groups["FEET"].Value);

            ret.Add("_QFan_IR", model.RX_Enabled ? "1" : "0");
            // RX_Bit is written as hex and the CRC width as a symbol name; for example, 16 gives
            // IR_CRC_LEN_16BIT. Both are written even when IR is off.
            ret.Add("_QFan_IR_DATA_LEN", string.Format("0x{0:X}", model.RX_Bit));
            ret.Add("_QFan_IR_CRC_LEN", "IR_CRC_LEN_" + model.RX_CRC_Bit + "BIT");
            if (model.RX_Enabled == true)
            {
                var rx = model.RXPin.ToString();
                match = regex.Match(rx);
                ret.Add("_QFan_IR_RX_PORT", "GPIO" + match.Groups["PORT"].Value);
                ret.Add("_QFan_IR_RX_PIN", match.Groups["FEET"].Value);
            }
            else
            {
                // With IR disabled, the receiver port and pin are written as "0x0", so these keys
                // are always present.
                ret.Add("_QFan_IR_RX_PORT", "0x0");
                ret.Add("_QFan_IR_RX_PIN", "0x0");
            }

            // Each LED timing type maps to a code from 1 to 4 in the order listed; any other value
            // leaves the code at 0.
            int data0 = 0;
            int data1 = 0;
            switch (model.Nx1ColorLedData0)
            {
                case LedType.T0H300L900:
                    data0 = 1; break;
                case LedType.T0H400L800:
                    data0 = 2; break;
                case LedType.T0H500L700:
                    data0 = 3; break;
                case LedType.T0H600L600:
                    data0 = 4; break;
            }
            switch (model.Nx1ColorLedData1)
            {
                case LedType.T1H600L600:
                    data1 = 1; break;
                case LedType.T1H700L500:
                    data1 = 2; break;
                case LedType.T1H800L400:
                    data1 = 3; break;
                case LedType.T1H900L300:
                    data1 = 4; break;
            }
            ret.Add("_QFan_LED_CODE_0", data0.ToString());
            ret.Add("_QFan_LED_CODE_1", data1.ToString());

            return ret;
        }

        /// <summary>
        /// Recreates the file as an include guard around one #define per entry. Keys are padded on
        /// the right and values on the left to the longest of each, so the columns line up; for
        /// example, if the longest value is 8 characters, "1" is written as seven spaces then "1".
        /// </summary>
        private void writeFormatted(string targetFileName, IDictionary<string, string> values)
        {
            if (File.Exists(targetFileName))
            {
                File.Delete(targetFileName);
            }

            int keyLength = values.Keys.Max(key => key.Length);
            int valueLength = values.Values.Max(value => value.Length);

            StringBuilder sb = new StringBuilder();
            sb.Append("#ifndef __QFAN_DEF_H\r\n#define __QFAN_DEF_H\r\n\r\n");
            foreach (var pair in values)
            {
                string key = pair.Key.PadRight(keyLength);
                string value = pair.Value.PadLeft(valueLength);
                sb.AppendLine("#define " + key + " " + value);
            }
            sb.Append("\r\n\r\n#endif");
            File.WriteAllText(targetFileName, sb.ToString());
        }

        /// <summary>
        /// Fills the chip options with fixed settings, writes the config block to option.h as
        /// 32-bit words, then writes VALNEBEX.cb for NX1 or NX1F.
        /// </summary>
        private void writeConfigFile(string cbFileName, string fileName, QFanModel model)
        {
            var body = MaskRomManager.GetBody(model.IcBody) as Nx1MaskRom;

            body.VDD = (model.VDD == VDDType.V30 ? Core.VddVoltage.V2_4 : Core.VddVoltage.V3_3);
            body.LVREnable = OptionSwitch.Enable;
            body.LvrVoltage = model.LvrVoltage;
            body.LvrInHaltMode = OptionSwitch.Enable;
            body.InputVoltage = Core.InputVoltageLevel.V5_0;
            body.WDTEnable = OptionSwitch.Enable;
            body.LowOsc = Core.OscMode.IHRCAsCrystal;
            body.HighOsc = Core.OscMode.IHRCAsCrystal;
            body.IRAMEnable = OptionSwitch.Disable;
            // OSC values other than 12, 16, 24, 32, 40 and 48 leave the body's SystemClock
            // unchanged, and that clock then also decides the SPI flash voltage below.
            switch (model.OSC)
            {
                case 12:
                    body.SystemClock = Core.SystemClock.F12000000; break;
                case 16:
                    body.SystemClock = Core.SystemClock.F16000000; break;
                case 24:
                    body.SystemClock = Core.SystemClock.F24000000; break;
                case 32:
                    body.SystemClock = Core.SystemClock.F32000000; break;
                case 40:
                    body.SystemClock = Core.SystemClock.F40000000; break;
                case 48:
                    body.SystemClock = Core.SystemClock.F48000000; break;
            }
            body.SpiFlashVoltage = getDefaultSpiFlashVoltage(body.Id, body.SystemClock);

            // Every Nx1MicronPin of the body is set to output before the config block is built.
            foreach (var pin in body.Pins.OfType<Nx1MicronPin>())
            {
                pin.Type = Core.MicronPinType.Output;
            }

            var result = ConfigBlockConverter.ConvertFrom(body);
            var configblock = result.ConvertedData;
            // Packs each group of four config bytes into a little-endian 32-bit word; for example,
            // bytes 01 02 03 04 give 0x04030201. Bytes after the last full group of four are
            // dropped.
            int[] array = new int[configblock.Length / 4];
            for (int i = 0; i < configblock.Length / 4; ++i)
            {
                array[i] = configblock[i * 4] | configblock[i * 4 + 1] << 8 | configblock[i * 4 + 2] << 16 | configblock[i * 4 + 3] << 24;
            }

            // option.h receives an NXP_OPTN label followed by a single .word line, with each word
            // as eight uppercase hex digits.
            StringBuilder sb = new StringBuilder("NXP_OPTN:\r\n");
            sb.AppendLine("\t.word " + string.Join(", ", array.Select(b=>string.Format("0x{0:X8}",b))));
            sb.AppendLine();

            File.WriteAllText(fileName, sb.ToString());

            // Only the NX1 and NX1F families write the .cb file. For NX1 the code also sets the
            // F32000 external oscillator clock and the LVR value mapped by convertLvrVoltage.
            if (model.ChipFamily == ChipFamily.NX1)
            {
                var configfile = new Quaneno.Configure.Core.NX1ConfigureFile(body.Id, result);
                configfile.ConfigBlockInfo.ExternalOscillatorClock = OscillatorClockType.F32000;
                configfile.ConfigBlockInfo.LVR = convertLvrVoltage(body.LvrVoltage);
                ConfigureFileManager.Write(cbFileName, configfile);
            }
            if (model.ChipFamily == ChipFamily.NX1F)
            {
                var configfile = new Quaneno.Configure.Core.NX1FConfigureFile(body.Id, result);
                ConfigureFileManager.Write(cbFileName, configfile);
            }
        }


        /// <summary>
        /// Decodes an IC body name into a body number, a version flag and an extended number, which
        /// default to "0", "0" and "0x0" when the name doesn't match. The regex is unanchored and
        /// case-insensitive, but the letter comparisons below are case-sensitive.
        /// </summary>
        public static void convertBodyString(string icbody, out string icNumber, out string icVer, out string icNumber2)
        {
            icNumber = "0";
            icVer = "0";
            icNumber2 = "0x0";
            // The greedy middle group backtracks to leave two digits and one final character; for
            // example, "NX13FS01A" yields 13, FS, 01 and A.
            Match match = Regex.Match(icbody, @"NX(\d\d)(\w+)(\d\d)(\w)", RegexOptions.IgnoreCase);
            if (match.Success == true)
            {
                if (match.Groups[2].Value == "M")
                {
                    // Series 13 is written as 12, and the inserted letter depends on the middle
                    // group: M gives B, S gives C, FS gives F and anything else gives A. For
                    // example, "NX13FS01A" gives "0x12F01".
                    icNumber = string.Format("0x{0}B{1}", match.Groups[1].Value == "13" ? "12" : match.Groups[1].Value, match.Groups[3].Value);
                }
                else if (match.Groups[2].Value == "S")
                {
                    icNumber = string.Format("0x{0}C{1}", match.Groups[1].Value == "13" ? "12" : match.Groups[1].Value, match.Groups[3].Value);
                }
                else if (match.Groups[2].Value == "FS")
                {
                    icNumber = string.Format("0x{0}F{1}", match.Groups[1].Value == "13" ? "12" : match.Groups[1].Value, match.Groups[3].Value);
                }
                else if (match.Groups[2].Value == "FM")
                {
                    // FM leaves the body number at "0x0" and fills the extended number instead;
                    // for example, digits 04 give "0x12FB0004".
                    icNumber = "0x0";
                    icNumber2 = string.Format("0x12FB00{0}", match.Groups[3].Value);
                }
                else
                {
                    icNumber = string.Format("0x{0}A{1}", match.Groups[1].Value == "13" ? "12" : match.Groups[1].Value, match.Groups[3].Value);
                }

                // Only a final character B sets the version to "1".
                if (match.Groups[4].Value == "B")
                {
                    icVer = "1";
                }
            }

            // The two QFanMN103 ids override the body number last, compared case-insensitively
            // with the enum names, whether or not the regex matched.
            if (String.Compare(MaskRomId.QFanMN103AA.ToString(), icbody, true) == 0)
            {
                icNumber = "0x12A44";
            }
            else if (String.Compare(MaskRomId.QFanMN103AB.ToString(), icbody, true) == 0)
            {
                icNumber = "0x12A64";
            }
        }

        /// <summary>
        /// Picks the SPI flash voltage from the body id and the clock. The listed NX1F bodies give
        /// V51 at F32000000; at F24000000 they give V40 or V39 depending on the body; at any other
        /// clock they give V37.
        /// </summary>
        private Core.Voltage getDefaultSpiFlashVoltage(Core.MaskRomId body, Core.SystemClock clock)
        {
            switch (body)
            {
                case MaskRomId.NX1F01D:
                    if (clock == Core.SystemClock.F32000000)
                    { return Core.Voltage.V51; }
                    else if (clock == Core.SystemClock.F24000000)
                    { return Core.Voltage.V40; }
                    else
                    { return Core.Voltage.V37; }
                case MaskRomId.NX1F09A:
                case MaskRomId.NX1F09B:
                    {
                        if (clock == Core.SystemClock.F32000000)
                        { return Core.Voltage.V51; }
                        else if (clock == Core.SystemClock.F24000000)
                        { return Core.Voltage.V39; }
                        else
                        { return Core.Voltage.V37; }
                    }
                case MaskRomId.NX1F17A:
                case MaskRomId.NX1F17B:
                case MaskRomId.NX1F17C:
                case MaskRomId.NX1F17D:
                    {
                        if (clock == Core.SystemClock.F32000000)
                        { return Core.Voltage.V51; }
                        else if (clock == Core.SystemClock.F24000000)
                        { return Core.Voltage.V39; }
                        else
                        { return Core.Voltage.V37; }
                    }

                case MaskRomId.NX1F18A:
                case MaskRomId.NX1F18B:
                case MaskRomId.NX1F18C:
                case MaskRomId.NX1F18D:
                case MaskRomId.NX1F18E:
                case MaskRomId.NX1F18F:
                case MaskRomId.NX1F18G:
                case MaskRomId.NX1F18H:
                    {
                        if (clock == Core.SystemClock.F32000000)
                        { return Core.Voltage.V51; }
                        else if (clock == Core.SystemClock.F24000000)
                        { return Core.Voltage.V40; }
                        else
                        { return Core.Voltage.V37; }
                    }

                // Bodies not listed get V48 at every clock.
                default:
                    return Core.Voltage.V48;
            }
        }

        /// <summary>
        /// Maps each LVR voltage to the VoltageType of the same name for the NX1 configure file.
        /// </summary>
        private Quaneno.Bin.Core.Options.VoltageType convertLvrVoltage(Core.LvrVoltage voltage)
        {
            switch (voltage)
            {
                case Core.LvrVoltage.V1_4: return Quaneno.Bin.Core.Options.VoltageType.V1_4;
                case Core.LvrVoltage.V1_5: return Quaneno.Bin.Core.Options.VoltageType.V1_5;
                case Core.LvrVoltage.V1_6: return Quaneno.Bin.Core.Options.VoltageType.V1_6;
                case Core.LvrVoltage.V1_7: return Quaneno.Bin.Core.Options.VoltageType.V1_7;
                case Core.LvrVoltage.V1_8: return Quaneno.Bin.Core.Options.VoltageType.V1_8;
                case Core.LvrVoltage.V1_9: return Quaneno.Bin.Core.Options.VoltageType.V1_9;
                case Core.LvrVoltage.V2_0: return Quaneno.Bin.Core.Options.VoltageType.V2_0;
                case Core.LvrVoltage.V2_1: return Quaneno.Bin.Core.Options.VoltageType.V2_1;
                case Core.LvrVoltage.V2_2: return Quaneno.Bin.Core.Options.VoltageType.V2_2;
                case Core.LvrVoltage.V2_3: return Quaneno.Bin.Core.Options.VoltageType.V2_3;
                case Core.LvrVoltage.V2_4: return Quaneno.Bin.Core.Options.VoltageType.V2_4;
                case Core.LvrVoltage.V2_5: return Quaneno.Bin.Core.Options.VoltageType.V2_5;
                case Core.LvrVoltage.V2_6: return Quaneno.Bin.Core.Options.VoltageType.V2_6;
                case Core.LvrVoltage.V2_7: return Quaneno.Bin.Core.Options.VoltageType.V2_7;
                case Core.LvrVoltage.V2_8: return Quaneno.Bin.Core.Options.VoltageType.V2_8;
                case Core.LvrVoltage.V2_9: return Quaneno.Bin.Core.Options.VoltageType.V2_9;
                case Core.LvrVoltage.V3_0: return Quaneno.Bin.Core.Options.VoltageType.V3_0;
                case Core.LvrVoltage.V3_2: return Quaneno.Bin.Core.Options.VoltageType.V3_2;
                case Core.LvrVoltage.V3_3: return Quaneno.Bin.Core.Options.VoltageType.V3_3;
                case Core.LvrVoltage.V3_5: return Quaneno.Bin.Core.Options.VoltageType.V3_5;
                case Core.LvrVoltage.V3_6: return Quaneno.Bin.Core.Options.VoltageType.V3_6;
                case Core.LvrVoltage.V4_2: return Quaneno.Bin.Core.Options.VoltageType.V4_2;
            }
            // Values not listed fall through to Unknown.
            return Bin.Core.Options.VoltageType.Unknown;
        }
    }
}
