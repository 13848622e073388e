/*
 * Turns a fan model into NY8 assembly. GenerateASM writes the base source files, the chip header
 * and the .cb configuration, then fills the ny8_template resource. GenerateASM_ActionData emits
 * one nine-word row per action, and GeneratePIC emits one word per resolution step for each
 * picture. Engineer and GenerateResource decide where generated files go and whether they are
 * written. HeaderFiles, CBFiles and OutputPaterns are looked up by chip ID, so a chip missing from
 * them makes the lookup throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QFan.Converter.Properties;

namespace Quaneno.QFan.Converter.Kernel
{
    class NY8KernelFileFactory : IKernelFactory
    {
        /// <summary>
        /// Time unit in milliseconds. Durations and the power-on delay are divided by it with
        /// truncation, so 250 ms becomes 2.
        /// </summary>
        const int MIN_TIME = 100; // 0.1 sec

        public string[] BaseFile { get; }
             = new string[]{
                    "ny8_Macro.m", 
                    "ny8_RAM.asm", 
                    "ny8_Function.asm"
               };
        /// <summary>
        /// 根據IC選擇的 Header File
        /// </summary>
        public Dictionary<MaskRomId, string> HeaderFiles { get; }
            = new Dictionary<MaskRomId, string>()
                { 
                    { MaskRomId.Profile_NY8A053D, "NY8A053D.H" },
                    { MaskRomId.Profile_NY8A054D, "NY8A054D.H" }
                };

        /// <summary>
        /// CB 設定檔對照表
        /// </summary>
        public Dictionary<MaskRomId, byte[]> CBFiles { get; }
            = new Dictionary<MaskRomId, byte[]>()
                { 
                    { MaskRomId.Profile_NY8A053D, Properties.Resources.NY8A053D_CB },
                    { MaskRomId.Profile_NY8A054D, Properties.Resources.NY8A054D_CB }
                };

        public string CBFile { get; private set; }

        public bool Engineer { get; set; }

        public bool GenerateResource { get; set; }

        /// <summary>
        /// Bit position in a picture word for each output pin on one chip; PictureData clears that
        /// bit when the pin is lit.
        /// </summary>
        private static Dictionary<PinId, int> OutputPaternFromat_NY8A053D { get; }
            = new Dictionary<PinId, int>()
            {
                { PinId.PA0, 08 }, { PinId.PA1, 09 }, { PinId.PA2, 10 }, { PinId.PA3, 11 },
                { PinId.PB0, 00 }, { PinId.PB1, 01 }, { PinId.PB2, 02 }, { PinId.PB3, 03 }, 
                { PinId.PB4, 04 }, { PinId.PB5, 05 }, { PinId.PB6, 06 }, { PinId.PB7, 07 }
            };

        private static Dictionary<PinId, int> OutputPaternFromat_NY8A054D { get; }
            = new Dictionary<PinId, int>()
            {
                { PinId.PA0, 00 }, { PinId.PA1, 01 }, { PinId.PA2, 02 }, { PinId.PA3, 03 },
                { PinId.PA4, 04 }, { PinId.PA5, 05 }, { PinId.PA6, 06 }, { PinId.PA7, 07 }, 
                { PinId.PB0, 08 }, { PinId.PB1, 09 }, { PinId.PB2, 10 }, { PinId.PB3, 11 }, 
                { PinId.PB4, 12 }, { PinId.PB5, 13 }
            };

        private static IDictionary<MaskRomId, IDictionary<PinId, int>> OutputPaterns { get; }
            = new Dictionary<MaskRomId, IDictionary<PinId, int>>()
            {
                { MaskRomId.Profile_NY8A053D, OutputPaternFromat_NY8A053D },
                { MaskRomId.Profile_NY8A054D, OutputPaternFromat_NY8A054D }
            };

        public double CalculateCircleTime { get; set; }

        /// <summary>
        /// Base files are written first and their names in the template replaced by the written
        /// paths, then come the chip header and the .cb file, and the remaining placeholders are
        /// filled last. IcBody needs at least seven characters for {#icDefine}. A detect pin shown
        /// as PB2 gives port B and pin 2, and a 500 ms power-on delay becomes counter 5, written as
        /// 005.
        /// </summary>
        public string GenerateASM(QFanModel model, ActionModeCollection modes, string dir)
        {
            string template = Properties.Resources.ResourceManager.GetString("ny8_template");
            
            foreach (var file in BaseFile)
            {
                string other = GenerateTextFile(file, dir);
                template = template.Replace(file, other);
            }

            string headerFileFullPath = GenerateTextFile(HeaderFiles[model.ChipID], dir);
            template = template.Replace("{#HeaderFile}", headerFileFullPath);

            GenerateCBFile(model, dir);


            return template.Replace("{#resolution}", model.Resolution.ToString())
                .Replace("{#icbody}", model.IcBody.ToLower())
                .Replace("{#icDefine}", model.IcBody.Substring(0, 7))
                .Replace("{#trigger_port_name}", model.DetectPin.ToString().Substring(1, 1))
                .Replace("{#trigger_pin_No}", model.DetectPin.ToString().Substring(2, 1))
                .Replace("{#powerondelay}", PowerOnDelayCounter(model.PowerOnDelayInMs).ToString("X03"));
        }

        private int PowerOnDelayCounter(int ms)
        {
            return ms / MIN_TIME;
        }

        /// <summary>
        /// In engineer mode the file is NY8Config.cb in the given directory and is written only
        /// when GenerateResource is set. Otherwise it goes to a temporary .cb path and is always
        /// written from the chip's resource bytes.
        /// </summary>
        private void GenerateCBFile(QFanModel model, string Directory)
        {
            CBFile = "NY8Config.cb";
            if (!Path.IsPathRooted(CBFile))
            {
                CBFile = Directory + Path.DirectorySeparatorChar + CBFile;
            }
            if (!Engineer)
            {
                CBFile = Path.ChangeExtension(Path.GetTempFileName(), ".cb");
            }

            if (GenerateResource || !Engineer)
            {
                File.WriteAllBytes(CBFile, this.CBFiles[model.ChipID]);
            }
        }

        /// <summary>
        /// Follows GenerateCBFile's path rule, except that the temporary path keeps the name
        /// GetTempFileName gives it. The resource read is the file name without its extension, so
        /// ny8_RAM.asm reads the ny8_RAM string. The path is returned whether or not the file was
        /// written, and GenerateASM puts it in place of the name.
        /// </summary>
        private string GenerateTextFile(string id, string directory)
        {
            string filePath = id;
            if (!Path.IsPathRooted(filePath))
            {
                filePath = directory + Path.DirectorySeparatorChar + filePath;
            }
            if (!Engineer)
            {
                filePath = Path.GetTempFileName();
            }

            string fileName = Path.GetFileNameWithoutExtension(id);

            if (GenerateResource || !Engineer)
            {
                string template = Properties.Resources.ResourceManager.GetString(fileName);
                File.WriteAllText(filePath, template);
            }

            return filePath;
        }

        /// <summary>
        /// Step labels "Action_Table_StepN" are numbered across all sentences, and
        /// "Action_Table_END" is emitted once, before the terminator of the last sentence.
        /// </summary>
        public string GenerateASM_ActionData(QFanModel model, ActionModeCollection modes, out bool generatePic0)
        {
            // Nothing in this method sets the flag, so it is always false here.
            generatePic0 = false;
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Action_Table:");
            sb.AppendLine();
            int step = 1;
            int remaining = model.ActionTable.Count;
            int sentenceNo = 0;
            foreach (var sentence in model.ActionTable)
            {
                // A looping sentence jumps back to its own first row.
                sb.AppendLine(string.Format("Action_Table_S{0}:", ++sentenceNo));
                foreach (var action in sentence)
                {
                    sb.AppendLine(string.Format("Action_Table_Step{0}:", step++));
                    // True only for the final action of the final sentence.
                    bool isLast = action == sentence[sentence.Count - 1] && sentence == model.ActionTable[model.ActionTable.Count - 1];
                    sb.AppendLine(GenerateAction(model, action, isLast, sentence));
                }

                if (--remaining == 0)
                {
                    sb.AppendLine("Action_Table_END:");
                }
                if (sentence.Loop)
                {
                    sb.AppendLine(string.Format("dw ((Mid(Action_Table_S{0})<<8)+Low(Action_Table_S{0}))", sentenceNo));
                }
                else
                {
                    // A non-looping sentence ends with the 0x3FFF word instead of an address.
                    sb.AppendLine("dw 0x3FFF");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each row holds nine words: mode flags, duration in 100 ms units, flash half-period and
        /// picture address, then five zero words, all as four-digit hex. Example: a 1500 ms twinkle
        /// at 5 Hz gives duration 0x000F and flash speed 0x0064.
        /// </summary>
        private string GenerateAction(QFanModel model, Action action, bool isLast, SubActionCollection sentence)
        {
            int mode = ModeIndex(model, action, sentence);
            int durationTime = DurationTime(action.DurationInMs);
            int flashSpeed = FlashSpeed(action);
            string outputPatternAddress = OutputPatternAddress(action);

            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("dw\t{0}, {1}, {2}, {3}, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000", "0x" + mode.ToString("X04"), "0x" + durationTime.ToString("X04"), "0x" + flashSpeed.ToString("X04"), outputPatternAddress));
            sb.AppendLine();
            return sb.ToString();
        }
        
        /// <summary>
        /// Builds the mode word from flags. The final action of a sentence gets 0x40 when the
        /// sentence loops and 0x440 when it does not, because | binds tighter than ?: and 0x440 |
        /// 0x400 is 0x440. Counter-clockwise rotation adds 0x10 for non-delay actions, static adds
        /// 0x1 and twinkle adds 0x2. Example: the final, static, counter-clockwise action of a
        /// non-looping sentence gives 0x451.
        /// </summary>
        private int ModeIndex(QFanModel model, Action action, SubActionCollection sentence)
        {
            int mode = 0;
            if (action == sentence[sentence.Count - 1])
            {
                mode |= sentence.Loop ? 0x40 : 0x440 | 0x400;
            }

            if (!(action is DelayAction) && model.MotorDirection == RotationDirection.COUNTER_CLOCKWISE)
            {
                mode |= 0x0010;
            }

            if (action is StaticAction)
            {
                mode |= 0x0001; 
            }
            else if (action is TwinkleAction)
            {
                mode |= 0x0002;
            }
            
            return mode;
        }

        private int DurationTime(int duration)
        {
            return duration / MIN_TIME;
        }

        private int FlashSpeed(Action action)
        {
            if (action is TwinkleAction)
            {
                // Half the blink period in milliseconds, truncated: 1000 / (frequency × 2).
                return (int)(1000.0f / ((action as TwinkleAction).Frequency * 2));
            }

            return 0;
        }

        private string OutputPatternAddress(Action action)
        {
            // Delay actions point at no picture. Every other action refers to its picture's
            // PICTURE_{Id} label, built from Mid and Low like the loop addresses.
            if (action is DelayAction)
            {
                return "0x0000";
            }

            return string.Format("((Mid(PICTURE_{0})<<8)+Low(PICTURE_{1}))", action.Picture.Id, action.Picture.Id);
        }

        /// <summary>
        /// Words are written as four-digit hex, 16 per dw line, with the last line partial.
        /// </summary>
        public string GeneratePIC(QFanModel model, bool generatePic0)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();

            foreach (var picture in model.Pictures)
            {
                sb.AppendLine("PICTURE_" + picture.Id.ToString() + ":");
                int[] p = PictureData(model, picture);
                int counter = 16;
                int times = (p.Length / counter);
                if (p.Length % counter > 0)
                {
                    times++;
                }

                for (int i = 0; i < times; i++)
                {
                    sb.Append("dw ");
                    for (int j = 0; j < counter; j++)
                    {
                        int index = i * counter + j;
                        if (index >= p.Length)
                        {
                            break;
                        }

                        sb.Append("0x" + p[index].ToString("X04"));
                        if (j < counter - 1 && index < p.Length - 1)
                        {
                            sb.Append(", ");
                        }
                    }
                    sb.Append("\n");
                }

                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each filled step starts at 0x3FFF, and the bit of every lit pin is flipped to 0. For
        /// counter-clockwise rotation, step i reads column last - i, so the picture is mirrored.
        /// Example: with the table that maps PB2 to bit 2, PB2 lit at a step gives 0x3FFF ^ 0x4 =
        /// 0x3FFB.
        /// </summary>
        private int[] PictureData(QFanModel model, IPicture picture)
        {
            int[] data = new int[model.Resolution];

            // The pin order in the mapping is the column order used to index the picture.
            PinId[] pins = (model.PinMapping as Quaneno.QFan.Converter.MonoPinMapping).Pins.ToArray();
            IDictionary<PinId, int> paterns = OutputPaterns[model.ChipID];

            int last = picture.Resolution - 1;
            for (int resIndex = 0; resIndex <= last; resIndex++)
            {
                data[resIndex] = 0x3FFF; // 00111111 11111111
                for (int pinIndex = 0; pinIndex < pins.Length; pinIndex++)
                {
                    PinId pinID = pins[pinIndex];
                    bool isLight = model.MotorDirection == RotationDirection.CLOCKWISE
                        ? picture[resIndex, pinIndex].IsLight
                        : picture[last - resIndex, pinIndex].IsLight;
                    if (isLight)
                    {
                        data[resIndex] ^= (1 << paterns[pinID]);
                    }
                }
            }

            return data;
        }

        public int CalcFlashSpeed(QFanModel model, Action action, out int ShiftCount)
        {
            ShiftCount = 0;
            return 0;
        }
    }
}
