/*
 * Turns a loaded NY1 project (settings, sections and pins) into ROM bytes through NY1BinFileTable,
 * then packages them as a bin file with a matching HTML report. Convert only builds the table and
 * records the ROM size, while OutputBinFile does the same and then writes the output files.
 * GenerateBin runs twice. The first pass builds the OTP image through ConvetOtpData and returns
 * it. The second pass gets that image as its OTP data, writes the bin, appends tool information
 * and renders the HTML. The table built by either entry point is the state that DataRomSize,
 * SectionRomSize and GenerateBin read afterwards.
 */
using System.Linq;
using System.Collections.Generic;
using Quaneno.Util;
using System;
using System.IO;
using Quaneno.ActionConverter;
using Quaneno.NorriTec.Core;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using BinFile = Quaneno.Bin.Core.NY1BinFile;

namespace Quaneno.NorriTec.Generator
{
    /// <summary>
    /// NY1 Bin 資料轉換類別
    /// </summary>
    public class NY1BinFile : AbstractBinFile
    {
        #region Public Property

        /// <summary>
        /// Data Rom大小
        /// </summary>
        public long DataRomSize
        {
            // Stays 0 until Convert or OutputBinFile has built a table.
            get { return BinFileTable != null ? BinFileTable.DataRomSize : 0; }
        }

        /// <summary>
        /// SignalSection名稱與Rom大小 對照表
        /// </summary>
        public Dictionary<string, long> SectionRomSize
        {
            // Null, not empty, until a table exists, so callers must check before indexing.
            get { return BinFileTable != null ? BinFileTable.SectionRomSize : null; }
        }

        /// <summary>
        /// 工程檔
        /// </summary>
        public NY1ProjectFile ProjectFile { get; }

        /// <summary>
        /// 表格化Bin檔相關資料
        /// </summary>
        public NY1BinFileTable BinFileTable { get; private set; }

        #endregion

        #region Puublic Methods

        /// <summary>
        /// Copied onto each new table, so it must be set before Convert or OutputBinFile to take
        /// effect; when true, OutputBinFile also writes the raw ROM to a .tmp file.
        /// </summary>
        public bool EnEngineerVersion { get; set; }

        /// <summary>
        /// NY1BinFile 建構子
        /// </summary>
        public NY1BinFile()
        {
            EnEngineerVersion = false;
            BinFileTable = null;
            ProjectFile = new NY1ProjectFile();
        }

        /// <summary>
        /// NY1BinFile 建構子
        /// </summary>
        /// <param name="filePath">工程檔路徑</param>
        public NY1BinFile(string filePath)
        {
            EnEngineerVersion = false;
            BinFileTable = null;
            currentFilePath = filePath;
            ProjectFile = new NY1ProjectFile();
            // The load result is ignored here; LoadProjectFile reloads from currentFilePath and
            // reports success.
            ProjectFile.Load(filePath);
        }

        /// <summary>
        /// 轉換Bin檔
        /// </summary>
        public ConverterResult Convert(NY1OptionInfo settings, List<Action.Core.ISection> sections, List<IScript> pins, IcSeries icSeries)
        {
            // Replaces the loaded project data with the caller's, so the new table below is built
            // only from these arguments.
            ProjectFile.Settings = settings;
            ProjectFile.Sections = sections;
            ProjectFile.Pins = pins;
            ProjectFile.IcName = icSeries;
            BinFileTable = new NY1BinFileTable(ProjectFile);
            BinFileTable.EnEngineerVersion = EnEngineerVersion;

            var byteRom = new List<byte>();
            // Only computes the ROM in memory; no file is written on this path, and on failure the
            // messages collected so far are returned with an Error result.
            if (BinFileTable.GetBinaryCode(out byteRom, ProjectFile) == false)
            {
                return new ConverterResult(ConverterResults.Error, warningMessages, errorMessages);
            }

            // Records the ROM length in bytes, e.g. a 4096-byte image gives romSize 4096.
            romSize = ulong.Parse(byteRom.Count.ToString());

            return new ConverterResult(ConverterResults.Successful, warningMessages, errorMessages);
        }

        #endregion

        #region Private Method
        /// <summary>
        /// 取得工程檔內容
        /// </summary>
        /// <returns>取得工程檔結果</returns>
        protected override bool LoadProjectFile()
        {
            // Returns false without loading when no project object exists.
            return ProjectFile != null && ProjectFile.Load(currentFilePath);
        }

        /// <summary>
        /// 輸出Bin檔
        /// </summary>
        /// <returns>輸出Bin檔結果</returns>
        protected override bool OutputBinFile()
        {
            // Builds a fresh table on every call, so properties always reflect the most recent
            // output.
            BinFileTable = new NY1BinFileTable(ProjectFile);
            BinFileTable.EnEngineerVersion = EnEngineerVersion;

            var byteRom = new List<byte>();

            if (BinFileTable.GetBinaryCode(out byteRom, ProjectFile) == false)
            {
                return false;
            }

            var romBytes = byteRom.ToArray();

            if (EnEngineerVersion)
            {
                // Engineer builds keep the unconverted ROM beside the bin; any previous .tmp file
                // is deleted first so that OpenWrite cannot leave stale trailing bytes.
                var romFilePath = GetOutputFilePath(".tmp");

                if (File.Exists(romFilePath))
                {
                    File.Delete(romFilePath);
                }

                using (var rom = new BinaryWriter(File.OpenWrite(romFilePath)))
                {
                    rom.Write(romBytes);
                }
            }

            var binFilePath = GetOutputFilePath(".bin");

            // 一般檔案
            if (File.Exists(binFilePath))
            {
                File.Delete(binFilePath);
            }


            // First pass: otpData is null, so nothing is written and only the converted OTP image
            // is returned.
            var binData = GenerateBin(binFilePath, romBytes);
            // 備份檔案 (用來同時驗證與生成相同的 HTM, BIN 檔)
            GenerateBin(binFilePath, romBytes, binData);

            // 更新 Rom 大小
            romSize = ulong.Parse(byteRom.Count.ToString());

            // The base class step runs only after the bin and HTML files exist.
            return base.OutputBinFile();
        }

        /// <summary>
        /// Builds the bin file model from the EV ROM image; files are written only when otpData is
        /// given, and the OTP image is always returned.
        /// </summary>
        private byte[] GenerateBin(string outputFilePath, byte[] binData, byte[] otpData = null)
        {
            // EV and Unknown count as non-ASIC and fall back to the Q1Light series and a voice
            // alignment of 64.
            var isAsicChip = BinFileTable.ProjectFile.IcName != IcSeries.EV && BinFileTable.ProjectFile.IcName != IcSeries.Unknown;
            var chipSeries = isAsicChip ? MaskRomManager.GetBody(BinFileTable.ProjectFile.IcName.GetDescription()).Series
                : ChipSeries.Q1Light;

            // Sums bytes as unsigned ints; when no OTP image is given, the EV sum is added twice.
            var checksum = binData.Aggregate<byte, uint>(0, (current, data) => current + ((uint)data));
            if (otpData != null)
            {
                checksum += otpData.Aggregate<byte, uint>(0, (current, data) => current + ((uint)data));
            }
            else
            {
                checksum += binData.Aggregate<byte, uint>(0, (current, data) => current + ((uint)data));
            }
            // Keeps the low 24 bits, shown as six hex digits, e.g. a sum of 0x1234567 becomes
            // "234567".
            checksum = checksum & 0xFFFFFF;

            var binFile = new BinFile(new BinFileInfo(BinFileTable.ProjectFile.IcName.GetDescription(), string.Format("{0:X6}", checksum),
                chipSeries, BinFileTable.ProjectFile.Informations.Client));

            binFile.EvData = binData.ToArray();
            binFile.OtpData = otpData;

            #region Voltage

            // VddVoltageIndex 0 selects the lower of two voltages: V21 or V48 on NY1C007A, V48 or
            // V69 on every other chip.
            if (ProjectFile.IcName == IcSeries.NY1C007A)
            {
                if (ProjectFile.Settings.VddVoltageIndex == 0)
                {
                    binFile.NorriTecBinFileInfo.Voltage = Bin.Core.Options.VoltageType.V21;
                }
                else
                {
                    binFile.NorriTecBinFileInfo.Voltage = Bin.Core.Options.VoltageType.V48;
                }
            }
            else
            {
                if (ProjectFile.Settings.VddVoltageIndex == 0)
                {
                    binFile.NorriTecBinFileInfo.Voltage = Bin.Core.Options.VoltageType.V48;
                }
                else
                {
                    binFile.NorriTecBinFileInfo.Voltage = Bin.Core.Options.VoltageType.V69;
                }
            }

            #endregion

            // 聲音對齊
            var voicerAlignment = isAsicChip ? ((AsicMaskRomBase)MaskRomManager.GetBody(BinFileTable.ProjectFile.IcName.GetDescription())).VoiceAlignment : 64;

            #region Section Information

            long totalSectionRomSize = 0;
            // Every section gets an entry, even a mute one, so list positions line up with the
            // SectionIndex values set in GetStep.
            foreach (var section in BinFileTable.ProjectFile.Sections)
            {
                binFile.SignalSections.Add
                    (
                        new NY1SignalSection
                        {
                            FileName = section.Name,
                            JumpRomSize = BinFileTable.TableRom.SectionJumpRomSize[section.Name],
                            PlayTime = (long)Math.Round(section.Length, MidpointRounding.AwayFromZero),
                            RomSize = section.IsMute ? 0 : BinFileTable.SectionRomSize[section.Name],
                            OtpRomSize = section.IsMute ? 0 : BinFileTable.SectionRomSize[section.Name],
                            SectionRomCount = section.IsMute ? 0 : (BinFileTable.SectionRomSize[section.Name] / voicerAlignment),
                            StartAddress = section.IsMute ? 0 : BinFileTable.DataRom.DataAddress[section.Name].StartAddress
                        }
                    );

                totalSectionRomSize += section.IsMute ? 0 : BinFileTable.SectionRomSize[section.Name];
            }

            #endregion

            #region Pin Information

            int totalSteps = 0;
            foreach (var pin in BinFileTable.ProjectFile.Pins)
            {
                // Only OKY carries steps; POP and the other pins set only their sentence ranges.
                switch (pin.Name)
                {
                    case "OKY":
                        foreach (var sentence in pin.SentenceGroup[0].Sentences)
                        {
                            // Counted here for the UsedRom calculation below, which assumes each
                            // step takes 8 bytes.
                            totalSteps += sentence.Steps.Count;
                            foreach (var step in sentence.Steps)
                            {
                                // Sentence names must parse as integers, or Convert.ToInt32
                                // throws.
                                binFile.Sentences[Bin.Core.Options.StepTableType.OKY1].Add(GetStep(chipSeries, step, System.Convert.ToInt32(sentence.Name)));
                            }
                        }

                        // Stores the last sentence number minus one, e.g. an end sentence of "5"
                        // gives range 4.
                        binFile.Range[Bin.Core.Options.StepTableType.OKY1] = System.Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) - 1;

                        // A second sentence group is optional; with only one group, the second
                        // tables stay as they were.
                        if (pin.SentenceGroup.Count <= 1)
                        {
                            break;
                        }

                        foreach (var sentence in pin.SentenceGroup[1].Sentences)
                        {
                            totalSteps += sentence.Steps.Count;
                            foreach (var step in sentence.Steps)
                            {
                                binFile.Sentences_2nd[Bin.Core.Options.StepTableType.OKY1].Add(GetStep(chipSeries, step, System.Convert.ToInt32(sentence.Name)));
                            }
                        }

                        binFile.Range_2nd[Bin.Core.Options.StepTableType.OKY1] = System.Convert.ToInt32(pin.SentenceGroup[1].EndSentenceName) - 1;
                        break;
                    case "POP":
                        binFile.POP_Sentence.Range = System.Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) - 1;

                        if (pin.SentenceGroup.Count <= 1)
                        {
                            break;
                        }

                        binFile.POP_Sentence_2nd.Range = System.Convert.ToInt32(pin.SentenceGroup[1].EndSentenceName) - 1;
                        break;
                    default:
                        var pinList = binFile.Pin_Sentence.Select(pin_Sentence => pin_Sentence.Key).ToList();
                        foreach (var pinType in pinList)
                        {
                            // Ordinal substring match, so one pin name can set the range of
                            // several pin types whose names contain it.
                            if (pinType.ToString().IndexOf(pin.Name, StringComparison.Ordinal) != -1)
                            {
                                binFile.Pin_Sentence[pinType].Range = System.Convert.ToInt32(pin.SentenceGroup[0].EndSentenceName) - 1;

                                if (pin.SentenceGroup.Count > 1)
                                {
                                    binFile.Pin_Sentence_2nd[pinType].Range = System.Convert.ToInt32(pin.SentenceGroup[1].EndSentenceName) - 1;
                                }
                            }
                        }

                        break;
                }
            }

            #endregion


            // Replaces the caller's OTP data with the freshly converted image; this is also the
            // value returned.
            binFile.OtpData = ConvetOtpData(binFile, binData.ToArray());

            #region Calculate UsedRom

            // The remainder after the 512-byte header and 8 bytes per step is the padded section
            // data in the OTP image.
            var signalRom = binFile.OtpData.Length - 512;
            signalRom = signalRom - (totalSteps * 8);
            // ASIC chips report the summed section sizes as used ROM and the OTP figure as the
            // recommended one; other chips swap the two.
            binFile.NorriTecBinFileInfo.UsedRom = isAsicChip ? totalSectionRomSize : signalRom;
            binFile.NorriTecBinFileInfo.RecommendedUsedRom = isAsicChip ? signalRom : totalSectionRomSize;

            #endregion

            if (otpData != null)
            {
                BinFileManager.Write(outputFilePath, binFile);
                BinFileManager.AnnexationToolInformation(outputFilePath, outputFilePath, new[] { "Q-Light 1.76 [Build 230823.00]" });
                // The HTML report is written next to the bin with the same base name.
                Bin.Html.HtmlManager.GenerateHtml(outputFilePath, Path.ChangeExtension(outputFilePath, "htm"),
                    new Bin.Html.CheckListConfig());
            }

            return binFile.OtpData;
        }

        /// <summary>
        /// 取得輸出檔副檔名
        /// </summary>
        /// <param name="index">副檔名選項</param>
        /// <returns>輸出檔副檔名</returns>
        private string GetExtension(Extensions index)
        {
            switch (index)
            {
                case Extensions.Extension8:
                    return "x8";
                case Extensions.Extension4:
                    return "x4";
                case Extensions.Extension2:
                    return "x2";
                case Extensions.Extension1:
                    return "x1";
            }

            // Values that match no case also map to "x1".
            return "x1";
        }

        private NY1BaseStep GetStep(ChipSeries chipSeries, NorriTec.Core.IStep step, int sentence)
        {
            NY1BaseStep saveStep;

            // NorriTec and Q2Light series use NY1AAStep records; every other series uses
            // NY1BAStep.
            switch (chipSeries)
            {
                case ChipSeries.NorriTec:
                case ChipSeries.Q2Light:
                    saveStep = new NY1AAStep();
                    break;
                default:
                    saveStep = new NY1BAStep();
                    break;
            }

            saveStep.Extension = GetExtension(step.Extension);
            // Gives the position of the first section with this name, or -1 when no name matches.
            saveStep.SectionIndex = BinFileTable.ProjectFile.Sections.IndexOf(
                BinFileTable.ProjectFile.Sections.FirstOrDefault(section => section.Name == step.SectionName));

            var changeEnableOutputs = new Dictionary<Bin.Core.Options.PinType, string>();
            // An enable key maps to every output pin type whose name contains it; Dictionary.Add
            // throws if two keys map to the same pin type.
            foreach (var enableOutput in step.EnableOutputs)
            {
                foreach (var pinType in
                    Enum.GetValues(typeof(Bin.Core.Options.PinType)).Cast<Bin.Core.Options.PinType>().Where(pinType => pinType.ToString().IndexOf(enableOutput.Key, StringComparison.Ordinal) != -1
                                                                                                                     && saveStep.OutputSignal.ContainsKey(pinType)))
                {
                    changeEnableOutputs.Add(pinType, enableOutput.Value ? "On" : "-");
                }
            }

            // Outputs not named by any enable flag are reset to "-", so each step overwrites every
            // output signal.
            foreach (var outputSignal in saveStep.OutputSignal.Where(outputSignal => changeEnableOutputs.ContainsKey(outputSignal.Key) == false))
            {
                changeEnableOutputs.Add(outputSignal.Key, "-");
            }

            foreach (var changeEnableOutput in changeEnableOutputs)
            {
                saveStep.OutputSignal[changeEnableOutput.Key] = changeEnableOutput.Value;
            }

            saveStep.Sentence = sentence;
            saveStep.IsEnd = step.IsEnd;
            return saveStep;
        }

        private byte[] ConvetOtpData(BinFile binFile, byte[] EvData)
        {
            // The OTP image starts with a copy of the first 512 + 8 × steps bytes of the EV image,
            // e.g. 10 steps copy 592 bytes.
            var totalSteps = binFile.Sentences.Sum(sentence => sentence.Value.Count);
            totalSteps += binFile.Sentences_2nd.Sum(sentence => sentence.Value.Count);

            var stepRomSize = 512 + (8 * totalSteps);

            var otpSequency = new List<byte>();

            for (var count = 0; count < stepRomSize; count++)
            {
                otpSequency.Add(EvData[count]);
            }

            var dataSteps = new List<Bin.Core.IStep>();
            var totalSteps_New = new List<Bin.Core.IStep>();
            foreach (var binFileSentence in binFile.Sentences)
            {
                totalSteps_New.AddRange(binFileSentence.Value);
            }
            foreach (var binFileSentence in binFile.Sentences_2nd)
            {
                totalSteps_New.AddRange(binFileSentence.Value);
            }

            // Keeps only the first step for each SectionIndex, so each referenced section is
            // copied once, in first-use order.
            foreach (var step in
                totalSteps_New.Cast<NY1BaseStep>().Select(step => new
                {
                    step,
                    hasStep = dataSteps.Cast<NY1BaseStep>().Any(dataStep => dataStep.SectionIndex == step.SectionIndex)
                }).Where(e => e.hasStep == false).Select(e => e.step))
            {
                dataSteps.Add(step);
            }

            var stepSection = new Dictionary<string, byte[]>();
            // Dictionary.Add throws if two referenced sections share a file name.
            foreach (var dataStep in dataSteps.Cast<NY1BaseStep>())
            {
                var byteSection = new List<byte>();
                for (var count = 0; count < binFile.SignalSections[dataStep.SectionIndex].RomSize - 1; count++)
                {
                    byteSection.Add(EvData[binFile.SignalSections[dataStep.SectionIndex].StartAddress + count]);
                }

                stepSection.Add(binFile.SignalSections[dataStep.SectionIndex].FileName, byteSection.ToArray());
            }

            var newSectionList = new List<NY1SignalSection>();
            var startAddress = stepRomSize;

            foreach (var section in stepSection)
            {
                var newSection = new NY1SignalSection
                {
                    StartAddress = startAddress,
                };
                otpSequency.AddRange(section.Value.ToList());

                var addCount = 0;
                // Pads each section with 0xFF to a multiple of 8 bytes, e.g. 13 bytes get 3
                // padding bytes and a JumpRomSize of 16.
                if (section.Value.Length % 8 != 0)
                {
                    addCount = 8 - (section.Value.Length % 8);
                    for (var count = 0; count < addCount; count++)
                    {
                        otpSequency.Add(0xFF);
                    }
                }

                newSection.JumpRomSize = section.Value.Length + addCount;

                // Sections sit back to back after the step table, so each new start is the
                // previous start plus its padded size.
                startAddress = startAddress + (int)newSection.JumpRomSize;
                newSectionList.Add(newSection);
            }

            var newEvData = new byte[otpSequency.Count];
            for (var count = 0; count < otpSequency.Count; count++)
            {
                newEvData[count] = otpSequency[count];
            }

            var stepIndex = 512;
            // Walks the steps in the order they were gathered, treating each one as an 8-byte
            // record from offset 512.
            foreach (var step in totalSteps_New.Cast<NY1BaseStep>())
            {
                if (binFile.SignalSections[step.SectionIndex].RomSize != 0)
                {

                    var stepFileName = binFile.SignalSections[step.SectionIndex].FileName;
                    var sectionAddress = 0;

                    var sectionIndex = 0;
                    foreach (var section in stepSection)
                    {
                        if (section.Key == stepFileName)
                        {
                            // JumpRomSize divided by 2^17 and truncated, so it stays 0 for
                            // sections under 131072 bytes.
                            var jumpLength = (int)(newSectionList[sectionIndex].JumpRomSize / Math.Pow(2, 17));
                            // Start address in 8-byte units, shifted left one bit with the jump
                            // flag in bit 0, e.g. start 1024 gives 128, then 256 | 0 = 256.
                            sectionAddress = (((int)newSectionList[sectionIndex].StartAddress >> 3) << 1 | jumpLength);
                            break;
                        }

                        sectionIndex++;
                    }

                    // Only the two low bytes, in BitConverter's byte order, are stored at offsets
                    // 2 and 3 of the step record.
                    var bs = BitConverter.GetBytes(sectionAddress);

                    if (bs.Length == 4)
                    {
                        newEvData[stepIndex + 2] = bs[0];
                        newEvData[stepIndex + 3] = bs[1];
                    }
                }

                // Advances even for steps that point at mute sections, so later records stay
                // aligned.
                stepIndex += 8;
            }

            return newEvData;
        }

        #endregion
    }
}
