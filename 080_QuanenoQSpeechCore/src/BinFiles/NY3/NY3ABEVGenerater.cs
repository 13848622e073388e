/*
 * Builds the EV binary image for NY3 AB chips. The image is a fixed 0x2400-byte header holding the
 * step table, sentence table, scale table and option block, followed by the encoded voice data.
 * Build validates the project, generates the voice data with ADDRESS_VOICE_ROM as its base, and
 * then fills the header. GenerateStep must run before GenerateSentence, because the sentence table
 * reads the Address that step generation stores on each step. GenerateBinFile wraps the EV and OTP
 * data in a bin file object with project metadata, voice section details, steps and QIO1 ranges.
 * The two small classes at the end map play speeds to option codes and list encoding factors 1 to
 * 12.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Audio.Encode;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// AB系列Bin文件生成器
    /// </summary>
    internal class NY3ABEVGenerater : AbstractNY3BGenerater
    {
        #region 定义常量
        /// <summary>
        /// 步骤表基地址
        /// </summary>
        private const int ADDRESS_STEP_TABLE = 0x00;

        /// <summary>
        /// 句子表基地址
        /// </summary>
        private const int ADDRESS_SENTENCE_TABLE = 0x0800;

        /// <summary>
        /// 刻度值表基地址
        /// </summary>
        private const int ADDRESS_SCALE = 0x2000;

        /// <summary>
        /// Option 基地址
        /// </summary>
        private const int ADDRESS_OPTION = 0x2100;

        /// <summary>
        /// 语音区基地址
        /// </summary>
        private const int ADDRESS_VOICE_ROM = 0x2400;

        /// <summary>
        /// 步骤长度(bytes)
        /// </summary>
        private const int LENGTH_STEP = 0x08;

        /// <summary>
        /// 表尾结束码0
        /// </summary>
        private const byte TABLE_END_CODE_1 = 0x76;

        /// <summary>
        /// 表尾结束码1
        /// </summary>
        private const byte TABLE_END_CODE_2 = 0xF7;

        /// <summary>
        /// 表尾结束码2
        /// </summary>
        private const byte TABLE_END_CODE_3 = 0x9F;
        #endregion

        /// <summary>
        /// 取得刻度值表
        /// </summary>
        public static byte[] GetScale()
        {
            List<byte> data = new List<byte>();
            // The table's shape comes from VoiceEncodeManager for NY3_AB: GetLength(0) is the row
            // count and GetLength(1) is the number of bytes per row.
            byte[,] scaleValues = VoiceEncodeManager.GetScale<byte[,]>(Quaneno.Core.ChipSeries.NY3_AB);
            for (int i = 0; i < scaleValues.GetLength(0); i++)
            {
                byte[] ary = new byte[scaleValues.GetLength(1)];
                for (int j = 0; j < scaleValues.GetLength(1); j++)
                {
                    ary[j] = scaleValues[i, j];
                }

                //Q-Speech使用的刻度查找表的字节顺序需要调转
                byte first = ary[0];
                // Only the first and last bytes are swapped and the middle bytes stay put, so a
                // 4-byte row [a,b,c,d] becomes [d,b,c,a]. A 2-byte row is fully reversed, and a
                // 1-byte row is unchanged.
                byte end = ary[ary.Length - 1];
                ary[0] = end;
                ary[ary.Length - 1] = first;

                // Rows are appended in order, so the result has rows × columns bytes.
                // GenerateScale copies it to ADDRESS_SCALE, which leaves 0x100 bytes before
                // ADDRESS_OPTION.
                data.AddRange(ary);
            }

            return data.ToArray();
        }

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        internal NY3ABEVGenerater() : base()
        {
            // Both tables are set only here; PlaySpeedTable has no setter, so the constructor is
            // the only place it can be assigned.
            this.PlaySpeedTable = new PlaySpeedTable_NY3AB();
            this.FactorTable = new FactorTable_NY3AB();
        }
        #endregion

        #region 基类成员实现
        /// <summary>
        /// 生成EV数据
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <returns>EV数据</returns>
        public override byte[] Build(QSpeechProject project)
        {
            // Validation comes first, so a failing check throws before any voice or header data is
            // built.
            CheckProjectForBuild(project);

            // Voice data is generated with the voice ROM base before any header table is written.
            byte[] allVoiceData = GenerateVoiceData(project, ADDRESS_VOICE_ROM);

            // The header is exactly ADDRESS_VOICE_ROM (0x2400) bytes, and every table and option
            // write below indexes into it.
            byte[] data = new byte[ADDRESS_VOICE_ROM];

            // GenerateSentence later tests a byte in this area against 0xFF, so its result depends
            // on what Clear leaves there and on whether the step table reached that byte.
            ByteArrayMethod.Clear(data, 0, data.Length);
            // The order is required: GenerateStep stores each step's Address, and GenerateSentence
            // reads those addresses.
            GenerateStep(data, project);
            GenerateSentence(data, project);
            GenerateScale(data);
            GenerateOption(data, project);

            #region 语音数据
            List<byte> result = new List<byte>();
            // The output is the header followed by the voice data, so its length is 0x2400 plus
            // the voice data length.
            result.AddRange(data);
            result.AddRange(allVoiceData);
            #endregion

            return result.ToArray();
        }

        /// <summary>
        /// 生成Bin文件对象
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="ev">EV数据</param>
        /// <param name="otp">OTP数据</param>
        /// <returns>Bin文件对象</returns>
        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            // Delegates to the protected overload, fixing the series to NY3AB.
            return GenerateBinFile(project, ev, otp, Quaneno.Core.ChipSeries.NY3AB);
        }

        /// <summary>
        /// 输入项目对象检测
        /// </summary>
        /// <param name="project">项目对象</param>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            // Base checks run first; the checks below apply only to this series.
            base.CheckProjectForBuild(project);

            // The cast throws InvalidCastException if the project option is not an NY3Option.
            NY3Option NY3ABOption = (NY3Option)project.Option;

            // Only step table A is used by this series. A sentence count above its maximum throws
            // E0052, with the maximum as the message argument.
            if (project.Sentences[Bin.Core.Options.StepTableType.A].SentenceCount > project.Sentences[Bin.Core.Options.StepTableType.A].MaxSentenceCount)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, string.Format("{0}", project.Sentences[Bin.Core.Options.StepTableType.A].MaxSentenceCount)));
            }

            // A single sentence with more steps than MaxStepCount is enough to throw E0053.
            if (project.Sentences[Bin.Core.Options.StepTableType.A].SentenceCollection.Any(sentence => sentence.Count > project.Sentences[Bin.Core.Options.StepTableType.A].MaxStepCount))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, string.Format("{0}", project.Sentences[Bin.Core.Options.StepTableType.A].MaxStepCount)));
            }

            // When both power-on play and power-on loop are off, at most one sentence is allowed.
            if (NY3ABOption.PowerOnPlay.Value == SwitchType.Off && NY3ABOption.PowerOnLoop.Value == SwitchType.Off && project.Sentences[Bin.Core.Options.StepTableType.A].SentenceCount > 1)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0032));
            }
            // When power-on play is off and QIO1 is an output, the project is likewise limited to
            // one sentence.
            if (NY3ABOption.PowerOnPlay.Value == SwitchType.Off && project.Pins[Bin.Core.Options.PinType.QIO1].IO.Value == PinIoModeType.Output && project.Sentences[Bin.Core.Options.StepTableType.A].SentenceCount > 1)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0050));
            }

            // Each voice section is checked against the chip limits for EV ROM size and mute
            // length. The label of the first failing section is reported.
            foreach (NY3Section section in project.VoiceSection.Items)
            {
                if (section.RomSize_EV > project.Chip.MaxVoiceLength)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0022, section.Label));
                }

                if (section.Mute.Value > project.Chip.MaxMuteLength)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0023, section.Label));
                }
            }
        }

        /// <summary>
        /// PWM回放时基码表
        /// </summary>
        protected PlaySpeedTable_NY3AB PlaySpeedTable { get; }

        /// <summary>
        /// 语音编码系数码表
        /// </summary>
        protected FactorTable_NY3AB FactorTable { get; private set; }
        #endregion

        #region 生成各部分数据
        /// <summary>
        /// 生成步骤表数据
        /// </summary>
        /// <param name="step">步骤对象</param>
        /// <returns></returns>
        private NY3ABStep GetStep(NY3Step step)
        {
            // Builds the descriptive step record stored in the bin file object; the packed step
            // bytes come from GenerateStep instead.
            NY3ABStep newStep = new NY3ABStep();

            // The stored sentence number is 1-based, so SentenceNO 0 becomes 1.
            newStep.Sentence = step.SentenceNO + 1;
            newStep.SectionType = (byte)Bin.Core.Options.StepTableType.A;  //AB系列是A7表
            newStep.SectionIndex = step.Section.Value.Index;
            newStep.PlaySpeed = (int)step.PlaySpeed.Value;
            newStep.IsEnd = step.IsEndStep;

            // Only the QIO1 output signal is recorded, as its description string.
            newStep.OutputSignal[PinType.QIO1] = step.OutputSignal[PinType.QIO1].Value.GetDescription();

            return newStep;
        }

        #region 步骤数据

        /// <summary>
        /// 生成步骤数据
        /// </summary>
        /// <param name="data">目标数据</param>
        /// <param name="project">项目对象</param>
        private void GenerateStep(IList<byte> data, QSpeechProject project)
        {
            // Steps from all sentences of table A are written back to back from offset 0,
            // LENGTH_STEP (8) bytes each. The area below ADDRESS_SENTENCE_TABLE holds 0x800 / 8 =
            // 256 step slots.
            int cursor = 0;
            foreach (var step in project.Sentences.Items[Bin.Core.Options.StepTableType.A].SentenceCollection.SelectMany(sentence => sentence))
            {
                // The byte offset is stored on the step so GenerateSentence can point each
                // sentence at its first step.
                step.Address = cursor;

                // The section address is doubled and bits 7 to 13 go into bits 1 to 7 of byte 0;
                // bit 0 is cleared. For Address 0x2400: doubled 0x4800, >>7 = 0x90, & 0xFE = 0x90.
                data[cursor++] = (byte)(step.Section.Value.Address * 2 >> 7 & 0xFE);
                // Byte 1 combines the EV length with its low 3 bits dropped and bits 15 to 16 of
                // the doubled address in bits 0 and 1. For length 0x1234 and address 0x2400 this
                // gives 0x30 | 0 = 0x30.
                data[cursor++] = (byte)((step.Section.Value.EncodeData_EV.Length & 0xF8) | (step.Section.Value.Address * 2 >> 15 & 0x3));
                // Byte 2 carries length bits 8 to 14, so 0x1234 gives 0x12.
                data[cursor++] = (byte)(step.Section.Value.EncodeData_EV.Length >> 8 & 0x7F);

                // For a voice section with positive mute, the value is half the mute plus the EV
                // data length; otherwise it is half the mute alone. Mute 100 with length 4660
                // gives 50 + 4660 = 4710 (0x1266).
                int muteLength = step.Section.Value.SectionType == SectionType.Voice && step.Section.Value.Mute.Value > 0 ? step.Section.Value.Mute.Value / 2 + step.Section.Value.EncodeData_EV.Length : step.Section.Value.Mute.Value / 2;
                // Values of 0x10000 or more are lowered by one, so 0x10000 becomes 0xFFFF.
                muteLength = muteLength >= 0x010000 ? muteLength - 1 : muteLength;
                // Byte 3 holds muteLength bits 3 to 9 in bits 1 to 7. For 0x1266: >>2 = 0x499,
                // then & 0xFE = 0x98.
                data[cursor++] = (byte)(muteLength >> 2 & 0xFE);

                // Byte 4 holds muteLength bits 10 to 14 (0x1266 gives 4), ORed with the step type
                // code.
                data[cursor++] = (byte)((muteLength >> 10 & 0x1F) | GetStepType(step));
                // Byte 5 packs the QIO1 output code from GetStepIOOutput with bit 0 set on the
                // last step.
                data[cursor++] = (byte)(GetStepIOOutput(step) | (step.IsEndStep ? 0x01 : 0x00));

                // The last two bytes of every 8-byte step are filled with 0xFF.
                data[cursor++] = 0xFF;
                data[cursor++] = 0xFF;
            }
        }
        #endregion

        #region 句子表

        /// <summary>
        /// 生成句子表数据
        /// </summary>
        /// <param name="data">目标数据</param>
        /// <param name="project">项目对象</param>
        private void GenerateSentence(byte[] data, QSpeechProject project)
        {
            // The end code goes into the three bytes before the sentence table only if the first
            // of them reads 0xFF. A 256th step puts its byte 5 (0x00 to 0x07) at 0x07FD, so the
            // end code is then skipped.
            if (data[ADDRESS_SENTENCE_TABLE - 3] == 0xFF)
            {
                data[ADDRESS_SENTENCE_TABLE - 3] = TABLE_END_CODE_1;
                data[ADDRESS_SENTENCE_TABLE - 2] = TABLE_END_CODE_2;
                data[ADDRESS_SENTENCE_TABLE - 1] = TABLE_END_CODE_3;
            }

            int cursor = ADDRESS_SENTENCE_TABLE;
            foreach (var sentence in project.Sentences.Items[Bin.Core.Options.StepTableType.A].SentenceCollection)
            {
                // One byte per sentence: the first step's byte offset divided by 8, which is its
                // step index, so Address 0x28 gives 5. Eight bits can index up to 256 steps.
                data[cursor++] = (byte)(sentence[0].Address >> 3 & 0xFF);
            }
        }
        #endregion

        #region 刻度值表

        /// <summary>
        /// 生成刻度表数据
        /// </summary>
        /// <param name="data">目标数据</param>
        private void GenerateScale(byte[] data)
        {
            // The scale table comes from GetScale and is copied byte for byte starting at
            // ADDRESS_SCALE.
            byte[] scaleData = GetScale();

            for (int i = 0; i < scaleData.Length; i++)
            {
                data[ADDRESS_SCALE + i] = scaleData[i];
            }
        }

        #endregion

        #region Option
        /// <summary>
        /// 生成Option数据
        /// </summary>
        /// <param name="data"></param>
        protected virtual void GenerateOption(byte[] data, QSpeechProject project)
        {
            // The end code occupies 0x20FD to 0x20FF, directly before the option block.
            data[ADDRESS_OPTION - 3] = TABLE_END_CODE_1;
            data[ADDRESS_OPTION - 2] = TABLE_END_CODE_2;
            data[ADDRESS_OPTION - 1] = TABLE_END_CODE_3;

            NY3Option NY3ABOption = (NY3Option)project.Option;
            // Pins are read through OptionFactory as NY3Pin entries, while the chip option comes
            // from a direct cast.
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            #region PIN -> [0000-3200]H
            // Option byte 0 starts at zero, so each addition acts as setting a distinct bit: 0x01
            // EL open, 0x02 UH open, 0x04 RI open, 0x08 debounce, 0x10 level trigger. Bits 5 to 7
            // hold the low three bits of Range, so Range 11 (0b1011) adds 0x60.
            data[ADDRESS_OPTION] = 0x00;
            if (pins[Bin.Core.Options.PinType.QIO1].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Open)
            {
                data[ADDRESS_OPTION] += 0x01;
            }
            if (pins[Bin.Core.Options.PinType.QIO1].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Open)
            {
                data[ADDRESS_OPTION] += 0x02;
            }
            if (pins[Bin.Core.Options.PinType.QIO1].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Open)
            {
                data[ADDRESS_OPTION] += 0x04;
            }
            if (pins[Bin.Core.Options.PinType.QIO1].InputOption.Debounce.Value == DebounceType.Open)
            {
                data[ADDRESS_OPTION] += 0x08;
            }
            if (pins[Bin.Core.Options.PinType.QIO1].InputOption.TriggerFunction.Value == PinTriggerFunciton.LevelTrigger)
            {
                data[ADDRESS_OPTION] += 0x10;
            }
            data[ADDRESS_OPTION] += (byte)((pins[Bin.Core.Options.PinType.QIO1].Range.Value & 0x07) << 5);
            #endregion
            #region PIN+POP -> [3300-6500]H
            data[ADDRESS_OPTION + 1] = 0x00;
            // Bit 0 of byte 1 takes bit 3 of Range, so Range 11 sets it. Bits 4 and 5 then encode
            // the input type; an unlisted type leaves them zero.
            data[ADDRESS_OPTION + 1] += (byte)((pins[Bin.Core.Options.PinType.QIO1].Range.Value & 0x08) >> 3);

            switch (pins[Bin.Core.Options.PinType.QIO1].InputOption.InputType.Value)
            {
                case PinInputType.PullHigh:
                    data[ADDRESS_OPTION + 1] |= 0x30;
                    break;

                case PinInputType.PullDown:
                    data[ADDRESS_OPTION + 1] |= 0x10;
                    break;

                case PinInputType.Floating:
                    data[ADDRESS_OPTION + 1] |= 0x20;
                    break;

                case PinInputType.HighImpedance:
                    data[ADDRESS_OPTION + 1] |= 0x00;
                    break;

                default:
                    break;
            }
            #endregion
            #region POP -> [6600-9800]H
            // Byte 2 sets 0x10 for power-on loop and 0x20 when QIO1 is an output.
            data[ADDRESS_OPTION + 2] = 0x00;

            if (NY3ABOption.PowerOnLoop.Value == SwitchType.On)
            {
                data[ADDRESS_OPTION + 2] |= 0x10;
            }

            if (pins[Bin.Core.Options.PinType.QIO1].IO.Value == PinIoModeType.Output)
            {
                data[ADDRESS_OPTION + 2] |= 0x20;
            }
            #endregion
            #region POP -> [A000-D200]H
            data[ADDRESS_OPTION + 3] = 0x00;
            // The low four bits come from PlaySpeedTable (0x00 to 0x0F); the indexer throws
            // KeyNotFoundException for a speed missing from the table. Bit 4 marks power-on play
            // off, bit 5 marks both power-on play and loop off, and bits 6 and 7 encode the QIO1
            // output type.
            data[ADDRESS_OPTION + 3] |= PlaySpeedTable[NY3ABOption.PlaySpeed.Value];

            if (NY3ABOption.PowerOnPlay.Value == SwitchType.Off)
            {
                data[ADDRESS_OPTION + 3] |= 0x10;
            }

            if (NY3ABOption.PowerOnPlay.Value == SwitchType.Off && NY3ABOption.PowerOnLoop.Value == SwitchType.Off)
            {
                data[ADDRESS_OPTION + 3] |= 0x20;
            }

            switch (pins[Bin.Core.Options.PinType.QIO1].OutputOption.OutputType.Value)
            {
                case PinOutputType.CMOS:
                    data[ADDRESS_OPTION + 3] |= 0x40;
                    break;

                case PinOutputType.NMOS:
                    data[ADDRESS_OPTION + 3] |= 0x00;
                    break;

                case PinOutputType.PMOS:
                    data[ADDRESS_OPTION + 3] |= 0x80;
                    break;

                case PinOutputType.USER:
                    data[ADDRESS_OPTION + 3] |= 0xC0;
                    break;

                default:
                    break;
            }
            #endregion
            #region VDD+FFFB
            // These are fixed bytes in the option block. Offset 0x18 takes the code
            // GetEVSelectionCode returns for the chip's IC series.
            data[ADDRESS_OPTION + 0x0E] = 0x04;
            data[ADDRESS_OPTION + 0x18] = (byte)GetEVSelectionCode(project.Chip.ICSeries);
            data[ADDRESS_OPTION + 0x1E] = TABLE_END_CODE_1;
            data[ADDRESS_OPTION + 0x1F] = 0x80;
            #endregion
            #region NOP
            // The byte at 0x2200 is 0x30, or 0x45 when VDD is 5.0V.
            data[ADDRESS_OPTION + 0x100] = 0x30;
            if (NY3ABOption.VDD.Value == VoltageType.Voltage_5_0V)
            {
                data[ADDRESS_OPTION + 0x100] = 0x45;
            }
            // The frequency division value is stored high byte first at 0x2201 and 0x2202, so
            // 0x1A2B is written as 0x1A then 0x2B.
            int frequencyDivisionValue = GetHexadecimalValue(project.Chip.ICSeries, NY3ABOption.PlaySpeed.Value);
            data[ADDRESS_OPTION + 0x101] = (byte)((frequencyDivisionValue >> 8) & 0xFF);
            data[ADDRESS_OPTION + 0x102] = (byte)(frequencyDivisionValue & 0xFF);
            data[ADDRESS_OPTION + 0x103] = 0x08;

            // Bits 0 to 2 of byte 0x2204 encode the LVR voltage: 2.0V is 1 up through 4.0V is 5,
            // and any other value is 7. The 0xF8 mask clears only those bits before the OR.
            switch (NY3ABOption.LVRVoltage.Value)
            {
                case VoltageType.Voltage_2_0V:
                    data[ADDRESS_OPTION + 0x104] &= 0xF8;
                    data[ADDRESS_OPTION + 0x104] |= 0x01;
                    break;

                case VoltageType.Voltage_2_5V:
                    data[ADDRESS_OPTION + 0x104] &= 0xF8;
                    data[ADDRESS_OPTION + 0x104] |= 0x02;
                    break;

                case VoltageType.Voltage_3_0V:
                    data[ADDRESS_OPTION + 0x104] &= 0xF8;
                    data[ADDRESS_OPTION + 0x104] |= 0x03;
                    break;

                case VoltageType.Voltage_3_5V:
                    data[ADDRESS_OPTION + 0x104] &= 0xF8;
                    data[ADDRESS_OPTION + 0x104] |= 0x04;
                    break;

                case VoltageType.Voltage_4_0V:
                    data[ADDRESS_OPTION + 0x104] &= 0xF8;
                    data[ADDRESS_OPTION + 0x104] |= 0x05;
                    break;

                default:
                    data[ADDRESS_OPTION + 0x104] &= 0xF8;
                    data[ADDRESS_OPTION + 0x104] |= 0x07;
                    break;
            }

            // Bits 3 and 4 of the same byte (mask 0xE7) encode anti-noise: above 60 dB gives 0x10,
            // above 30 dB gives 0x08, otherwise 0x18. The masks keep this independent of the LVR
            // bits set just before.
            switch (NY3ABOption.PWMAntiNoise.Value)
            {
                case Decibel.GreaterThan60db:
                    data[ADDRESS_OPTION + 0x104] &= 0xE7;
                    data[ADDRESS_OPTION + 0x104] |= 0x10;
                    break;

                case Decibel.GreaterThan30db:
                    data[ADDRESS_OPTION + 0x104] &= 0xE7;
                    data[ADDRESS_OPTION + 0x104] |= 0x08;
                    break;

                default:
                    data[ADDRESS_OPTION + 0x104] &= 0xE7;
                    data[ADDRESS_OPTION + 0x104] |= 0x18;
                    break;
            }
            #endregion
            #region FF腙
            // The last three header bytes, 0x23FD to 0x23FF, get the end code directly before the
            // voice data.
            data[ADDRESS_VOICE_ROM - 3] = TABLE_END_CODE_1;
            data[ADDRESS_VOICE_ROM - 2] = TABLE_END_CODE_2;
            data[ADDRESS_VOICE_ROM - 1] = TABLE_END_CODE_3;
            #endregion
        }
        #endregion

        /// <summary>
        /// 生成Bin文件对象
        /// </summary>
        /// <param name="project">工程对象</param>
        /// <param name="ev">EV数据</param>
        /// <param name="otp">OTP数据</param>
        /// <param name="series">目标芯片系列</param>
        /// <returns>Bin文件对象</returns>
        protected NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp, Quaneno.Core.ChipSeries series)
        {
            //初始化
            NY3ABBinFile result = new NY3ABBinFile(new BinFileInfo(string.Format("{0}", project.Chip.Value), string.Empty, series, project.Info.Client.Value), new System.Reflection.AssemblyProductAttribute("Q-Speech"), BinFileFactory.QuanenoProductVersion)
            {
                // RecommendedIC is filled only when the recommended IC's used ROM fits its ROM
                // size; otherwise it is an empty string.
                QSpeechBinFileInfo =
                {
                    RecommendedIC = project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize
                        ? project.Chip.RecommedIC.GetDescription()
                        : string.Empty,
                    RecommendedUsedRom = project.Chip.RecommedIC_RomUsed,
                    UsedRom = project.Chip.RomUsed,
                    SupportReadCodeChecksum = false
                }
            };

            // The tool chunk records "Q-Speech " followed by the full version built from the four
            // parts of QuanenoProductVersion.
            result.ExternChunk.Add(new QuanenoRiffToolInfo
            {
                Tools = { $"Q-Speech {new ProductVersion(BinFileFactory.QuanenoProductVersion.Major, BinFileFactory.QuanenoProductVersion.Minor, BinFileFactory.QuanenoProductVersion.Build, BinFileFactory.QuanenoProductVersion.Revision).FullVersion}" }
            });
            // The checksum-support chunk is added after the tool chunk, which fixes their order in
            // ExternChunk.
            AddExternChunkSupportCodeChecksum(result);

            #region 语音文件
            // Sections with neither a file name nor a positive mute are left out of the bin file.
            foreach (var section in project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0))
            {
                // JumpRomSize is twice the EV length plus the mute, computed in 64 bits because of
                // the long cast: length 4660 and mute 100 give 9420. SectionRomCount uses integer
                // division, so any remainder below VoiceLengthAligment is dropped.
                result.VoiceSections.Add(new NY3VoiceSection
                {
                    FilePath = section.Path.Value,
                    FileName = section.FileName,
                    SampleRate = section.SampleRate,
                    PlaySpeed = (int)section.PlaySpeed.Value,
                    Factor = section.Factor.Value.GetDescription(),
                    SourceLength = section.SourceData.Length,

                    MuteLength = section.Mute.Value,

                    JumpRomSize = (long)section.EncodeData_EV.Length * 2 + section.Mute.Value,
                    TestJumpRomSize = (long)section.EncodeData_EV.Length * 2,
                    SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment,
                    RomSize = section.RomSize_EV,
                    OtpRomSize = section.RomSize_OTP,

                    BaseMute = (byte)section.BaseMute
                });
            }
            #endregion

            #region 步骤
            // Each table A step is converted through GetStep, in enumeration order.
            foreach (NY3Step step in project.Sentences[Bin.Core.Options.StepTableType.A])
            {
                result.Sentences[Bin.Core.Options.StepTableType.A].Add(GetStep(step));
            }
            #endregion

            #region 句子范围
            // The as cast yields null when the QIO1 pin is not an NY3Pin.
            NY3Pin pin = project.Pins[Bin.Core.Options.PinType.QIO1] as NY3Pin;
            // The sentence range is the pin's Range only when QIO1 is not an output; an output pin
            // or a null pin gives -1.
            result.Range[Bin.Core.Options.StepTableType.A] = pin != null
                && pin.IO.Value != PinIoModeType.Output
                    ? pin.Range.Value
                    : -1;
            #endregion

            #region ReadPOPSentence
            // This mirrors the range above: the POP sentence range is 0 exactly when QIO1 is an
            // output, otherwise -1.
            result.POP_Sentence.Range = pin != null
                && pin.IO.Value == PinIoModeType.Output
                    ? 0
                    : -1;
            #endregion

            #region EV OTP
            // EV and OTP arrays are attached as passed in.
            result.EvData = ev;
            result.OtpData = otp;
            #endregion

            return result;
        }

        /// <summary>
        /// 获得步骤表的数据中IO输出的部分
        /// </summary>
        /// <param name="step">步骤对象</param>
        /// <returns>返回IO输出的部分</returns>
        private byte GetStepIOOutput(NY3Step step)
        {
            // The code lands in bits 1 and 2 of step byte 5, next to the end flag: none gives
            // 0x06, QIO1 gives 0x00, and any other signal gives 0x02.
            if (step.OutputSignal[PinType.QIO1].Value == StepOutputSignalType.None)
            {
                return 0x06;
            }
            else
            {
                return step.OutputSignal[PinType.QIO1].Value == StepOutputSignalType.QIO1 ? (byte)0x00 : (byte)0x02;
            }
        }
        #endregion
    }

    /// <summary>
    /// Maps each play speed to the 4-bit code placed in option byte 3. Several speeds share one
    /// code, and a speed absent from the map makes GenerateOption throw.
    /// </summary>
    internal class PlaySpeedTable_NY3AB : Dictionary<PlaySpeed, byte>
    {
        public PlaySpeedTable_NY3AB()
        {
            // Chained assignment gives every key on the line the same value, so 20000, 17100,
            // 15000 and 13300 all map to 0x00.
            this[PlaySpeed.F20000] = this[PlaySpeed.F17100] = this[PlaySpeed.F15000] = this[PlaySpeed.F13300] = 0x00;
            this[PlaySpeed.F12000] = 0x01;
            this[PlaySpeed.F10900] = 0x02;
            this[PlaySpeed.F10000] = this[PlaySpeed.F9200] = 0x03;
            this[PlaySpeed.F8600] = 0x04;
            this[PlaySpeed.F8000] = 0x05;
            this[PlaySpeed.F7500] = 0x06;
            this[PlaySpeed.F7100] = this[PlaySpeed.F6700] = 0x07;
            this[PlaySpeed.F6300] = 0x08;
            this[PlaySpeed.F6000] = 0x09;
            this[PlaySpeed.F5700] = this[PlaySpeed.F5500] = 0x0A;
            this[PlaySpeed.F5200] = 0x0B;
            this[PlaySpeed.F5000] = 0x0C;
            this[PlaySpeed.F4800] = 0x0D;
            this[PlaySpeed.F4600] = 0x0E;
            // The six lowest speeds, 4400 down to 3800, all share the top code 0x0F.
            this[PlaySpeed.F4400] = this[PlaySpeed.F4300] = this[PlaySpeed.F4100] = this[PlaySpeed.F4000] = this[PlaySpeed.F3900] = this[PlaySpeed.F3800] = 0x0F;
        }
    }

    /// <summary>
    /// Holds the encoding factors 1 to 12 in ascending order, cast from their integer values.
    /// </summary>
    internal class FactorTable_NY3AB : List<VoiceEncodingFactor>
    {
        public FactorTable_NY3AB()
        {
            this.AddRange(Enumerable.Range(1, 12).Select(factor => (VoiceEncodingFactor)factor));
        }
    }
}
