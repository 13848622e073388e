/*
 * Reads one voice binary file format: the header stage builds voice sections and the IO1 and OKY1
 * step tables from a byte stream, works out each section's ROM size aligned to the mask's voice
 * block size, and records used and recommended ROM. Header fields are stored field by field, so
 * each field is read for every section or step before the next field starts. The option stage then
 * runs on those filled tables and turns the parsed steps, ranges and ROM figures into view options
 * and pin ranges. A separate checksum routine sums the file bytes, and the current stream position
 * is kept across that routine.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
  /// <summary>
  /// 新語音格式讀檔器
  /// </summary>
  internal sealed class NY3BBPastBinFileReader :
    absNY3PastBinFileReader
  {
    /// <summary>
    /// 初始化
    /// </summary>
    internal NY3BBPastBinFileReader(string fileName)
      :
      this(File.OpenRead(fileName))
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    internal NY3BBPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
      :
      base(inStream, information)
    {
    }


    /// <summary>
    /// 取得頻率參數
    /// </summary>
    protected override double Frequency
    {
      get
      {
        // A new NY3BBBodyConstants is built on every read, and the frequency is computed from the
        // EvData bytes.
        return new NY3BBBodyConstants().CalculateFrequency(EvData);
      }
    }

    /// <summary>
    /// 取得檢查碼
    /// </summary>
    protected override string GetCheckSum()
    {
      // The position is saved so the checksum can rewind to zero without disturbing the parse. It
      // is restored before returning.
      long backup = BinaryReader.BaseStream.Position;
      uint checkSum = 0x0;
      // The offset is half the mask ROM size in words. A mask chip uses its own mask, and any
      // other chip uses the recommended mask. For example, RomSizeInWord 0x8000 gives 0x4000, so
      // the loop sums 0x2400 + 0x4000 = 0x6400 bytes.
      int offset = Chip.IsMaskChip
                        ? ((NY3MaskRom)MaskRomManager.GetBody(Chip.MaskPN)).RomSizeInWord / 2
                        : ((NY3MaskRom)MaskRomManager.GetBody(BinFileManager.RecommendedMask(ChipSeries, GetMaskBodyId))).RomSizeInWord / 2;

      BinaryReader.BaseStream.Position = 0x0;
      for (int i = 0; i < 0x2400 + offset; i++)
      {
        byte data = BinaryReader.ReadByte();

        // The four bytes at 0x2200 through 0x2203 are left out of the sum. Every other byte in the
        // range is added.
        if (i < 0x2200 || i > 0x2203)
        {
          checkSum += data;
        }
      }

      BinaryReader.BaseStream.Position = backup;
      // The uint sum wraps on overflow, and only its low 24 bits are kept as six hex digits. For
      // example, 0x1234567 becomes "234567".
      return String.Format("{0:X6}", checkSum & 0xFFFFFF);
    }

    /// <summary>
    /// 讀取資訊區塊
    /// </summary>
    protected override void ReadInformationBlock()
    {
      // All four dictionaries are replaced, so calling this again starts empty. Only the primary
      // tables get a key for each step table type, with range -1, and the _2nd tables stay empty.
      this.Sentences = new Dictionary<StepTableType, List<IStep>>();
      this.Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
      this.Range = new Dictionary<StepTableType, int>();
      this.Range_2nd = new Dictionary<StepTableType, int>();

      foreach (var stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
      {
        this.Sentences.Add(stepTableType, new List<IStep>());
        this.Range.Add(stepTableType, -1);
      }

      // Each pin type of the chip series starts with an empty NYRange, and the secondary pin map
      // stays empty.
      this.Pin_Sentence = new Dictionary<PinType, IRange>();
      this.Pin_Sentence_2nd = new Dictionary<PinType, IRange>();

      foreach (var pinType in ChipSeriesFactory.PinTypes(ChipSeries))
      {
        this.Pin_Sentence.Add(pinType, new NYRange());
      }

      //解析與end read是否支持checksum的參數
      ReadByte();

      // Each count is a single byte, so at most 255 sections or steps per table can be declared.
      // Objects are created first, and later blocks fill them in the same order.
      byte voiceSectionCount = ReadByte();
      VoiceSections = new List<NY3VoiceSection>();

      for (int i = 0; i < voiceSectionCount; i++)
      {
        VoiceSections.Add(new NY3VoiceSection());
      }

      byte io1StepCount = ReadByte();

      for (int i = 0; i < io1StepCount; i++)
      {
        Sentences[StepTableType.IO1].Add(new NY3BBStep());
      }

      byte okyStepCount = ReadByte();

      for (int i = 0; i < okyStepCount; i++)
      {
        Sentences[StepTableType.OKY1].Add(new NY3BBStep());
      }

      //解析Mute Length  參數, MSB 先出
      long muteLength = ReadUInt32(3);

      //解析FileName 長度參數, 0 至 255 =1 至 256 個字元
      foreach (var section in VoiceSections)
      {
        // This is the first per-section field. Every later per-section loop depends on
        // VoiceSections keeping this order.
        section.FileName = ReadString();
      }

      //解析Section ROM size 參數, MSB 先出
      foreach (var section in VoiceSections)
      {
        section.RomSize = ReadUInt32(3);
      }

      //跳過該 header, MSB 先出
      foreach (var section in VoiceSections)
      {
        // One 3-byte value per section is read and discarded only to keep the stream aligned with
        // the next field.
        ReadUInt32(3);
      }

      //解析Section Mute Length 參數, MSB 先出
      foreach (var section in VoiceSections)
      {
        section.MuteLength = ReadUInt32(3);
      }

      //解析Section Base Mute 參數, MSB 先出
      foreach (var section in VoiceSections)
      {
        // The 3-byte value is truncated to its low byte.
        section.BaseMute = (byte)ReadUInt32(3);
      }

      //解析Section Source Length 參數, MSB 先出
      foreach (var section in VoiceSections)
      {
        section.SourceLength = ReadUInt32(3);
      }

      //解析Section Sample Rate 參數
      foreach (var section in VoiceSections)
      {
        // The sample rate comes as a string and is converted by the base class helper.
        section.SampleRate = SampleRateStringToSampleRate(ReadString());
      }

      //解析Section Factor 參數
      foreach (var section in VoiceSections)
      {
        section.Factor = FactorIndexToFactorString(ReadByte());
      }

      //解析 IO1 Step Section 參數
      foreach (var step in this.Sentences[StepTableType.IO1].Cast<NY3BBStep>())
      {
        // The section string, such as "V3", sets both the section type and the section index, as
        // parsed in SetSection.
        SetSection(step, ReadString());
      }

      //解析 IO1 Step 句參數
      foreach (var step in this.Sentences[StepTableType.IO1].Cast<NY3BBStep>())
      {
        // The file holds no sentence byte for IO1 steps, so all of them are fixed to sentence 1
        // without reading.
        step.Sentence = 1;
      }

      //解析 IO1 Step IO1 signal 參數
      foreach (var step in this.Sentences[StepTableType.IO1].Cast<NY3BBStep>())
      {
        step.OutputSignal[PinType.IO1] = ReadString().Trim();
      }

      //解析 IO1 Step OKY1 signal 參數
      foreach (var step in this.Sentences[StepTableType.IO1].Cast<NY3BBStep>())
      {
        step.OutputSignal[PinType.OKY1] = ReadString().Trim();
      }

      //解析 OKY1 Step Section 參數
      foreach (var step in this.Sentences[StepTableType.OKY1].Cast<NY3BBStep>())
      {
        SetSection(step, ReadString());
      }

      //解析 OKY1 Step 句參數
      foreach (var step in this.Sentences[StepTableType.OKY1].Cast<NY3BBStep>())
      {
        // A stored 0 is treated as sentence 1, so OKY1 sentences end up 1 or higher.
        step.Sentence = ReadByte();
        if (step.Sentence == 0)
        {
          //0-base
          step.Sentence = 1;
        }
      }

      //解析 OKY1 Step 其他 step 共用的參數
      foreach (var step in this.Sentences[StepTableType.OKY1].Cast<NY3BBStep>())
      {
        // One byte per OKY1 step is read and discarded to stay aligned.
        ReadByte();
      }

      //解析 OKY1 Step IO1 signal 參數
      foreach (var step in this.Sentences[StepTableType.OKY1].Cast<NY3BBStep>())
      {
        step.OutputSignal[PinType.IO1] = ReadString().Trim();
      }

      //解析 OKY1 Step OKY1 signal 參數
      foreach (var step in this.Sentences[StepTableType.OKY1].Cast<NY3BBStep>())
      {
        step.OutputSignal[PinType.OKY1] = ReadString().Trim();
      }

      //解析出POP句
      POP_Sentence = StringToNY3Range(ReadString());

      //解析出Voice Encoding的分割大小
      int blockSize = ((NY3MaskRom)MaskRomManager.GetBody(
        (this.Chip.IsMaskChip) ?
        this.Chip.MaskPN :
        BinFileManager.RecommendedMask(ChipSeries, GetMaskBodyId))).VoiceAlignment;


      //V1.2新增將段落的長度表示法調整為跟真實ROM長度一致
      Dictionary<int, Tuple<int, int>> sectionSize = new Dictionary<int, Tuple<int, int>>();

      // Actual section sizes are read back from EvData only for product version 2.0. Other
      // versions keep the header sizes.
      if (this.ProductVersion.CompareTo(2, 0) == 0)
      {
        // Bits 1 and 2 of EvData[0x2131] select the layout. The value 1 means records are grouped
        // by sentence, and 0 means a section header record comes first. The values 2 and 3 set
        // neither flag.
        bool hasSentence = ((EvData[0x2131] >> 1) & 0x3) == 1;
        bool hasSection = ((EvData[0x2131] >> 1) & 0x3) == 0;

        // EvData is copied into its own reader, so this scan does not move the main BinaryReader.
        using (BinaryReader br = new BinaryReader(new MemoryStream(EvData.ToArray())))
        {
          var lists = new List<IEnumerable<NY3BBStep>>();

          if (hasSentence)
          {
            // The record order assumed is OKY1 sentence 2 steps, then OKY1 sentence 1 steps, then
            // all IO1 steps (added below).
            lists.Add(Sentences[StepTableType.OKY1].OfType<NY3BBStep>().Where(step => step.Sentence == 2));
            lists.Add(Sentences[StepTableType.OKY1].OfType<NY3BBStep>().Where(step => step.Sentence == 1));
          }
          else
          {
            lists.Add(Sentences[StepTableType.OKY1].OfType<NY3BBStep>());
          }

          lists.Add(Sentences[StepTableType.IO1].OfType<NY3BBStep>());

          // In the section layout, the first non-blank 8-byte record is read and dropped before
          // the step records begin.
          if (hasSection)
          {
            byte[] buffer = Enumerable.Repeat((byte)0xFF, 8).ToArray();

            while (buffer.Length > 0 && buffer.All(item => item == 0xFF))
            {
              buffer = br.ReadBytes(8);
            }
          }

          foreach (var list in lists)
          {
            foreach (NY3BBStep step in list)
            {
              byte[] buffer = Enumerable.Repeat((byte)0xFF, 8).ToArray();

              // Blank records that are all 0xFF are skipped. If the data runs out, ReadBytes
              // returns fewer than 8 bytes, and the remaining steps keep their header sizes.
              while (buffer.Length > 0 && buffer.All(item => item == 0xFF))
              {
                buffer = br.ReadBytes(8);
              }

              // Break leaves only the current list. The following lists then read further short
              // buffers and break too, so their sections get no entry.
              if (buffer.Length < 2)
              {
                break;
              }

              // The size is bits 1 to 10 of the little-endian first word, shifted left 7. For
              // example, word 0x0006 gives 6 << 7 = 0x300.
              int ifSectionSize = (BitConverter.ToUInt16(buffer, 0) & 0x7FE) << 7;

              // Only the first step that refers to a section stores its size. Item2 starts at 0,
              // and the loop below uses it only when it is nonzero.
              if (!sectionSize.ContainsKey(step.SectionIndex))
              {
                sectionSize.Add(step.SectionIndex, Tuple.Create(ifSectionSize, 0x0));
              }
            }
          }

          this.CalculateSectionRomSize(sectionSize);
        }
      }

      //回填VoiceSection.RomSize
      long usedRom = 0x0;
      for (int i = 0; i < VoiceSections.Count; i++)
      {
        // A section with zero ROM size has its base mute cleared.
        if (VoiceSections[i].RomSize == 0x0 && VoiceSections[i].BaseMute != 0)
        {
          VoiceSections[i].BaseMute = 0x0;
        }
        // Both jump sizes are taken from the header size before RomSize is replaced or rounded.
        // JumpRomSize also adds the mute length.
        VoiceSections[i].TestJumpRomSize = VoiceSections[i].RomSize;
        VoiceSections[i].JumpRomSize = VoiceSections[i].RomSize + VoiceSections[i].MuteLength;

        if (sectionSize.ContainsKey(i) && sectionSize[i].Item2 != 0 && VoiceSections[i].TestJumpRomSize != 0x0)
        {
          VoiceSections[i].RomSize = sectionSize[i].Item2;
        }
        else
        {
          // The size is rounded up to a whole block. For example, with blockSize 0x200, 0x1234
          // leaves remainder 0x34, so 0x1CC is added to reach 0x1400, and SectionRomCount becomes
          // 10.
          if ((VoiceSections[i].RomSize % blockSize) != 0)
          {
            VoiceSections[i].RomSize += (blockSize - (VoiceSections[i].RomSize % blockSize));
          }
        }

        VoiceSections[i].SectionRomCount = VoiceSections[i].RomSize / blockSize;
        usedRom += VoiceSections[i].RomSize;
      }

      // With no OTP data the value is 0. Otherwise it is (length - 0x1080) * 2, so 0x3080 bytes
      // give 0x4000.
      long recommendUsedRom = (OtpData == null || OtpData.Length == 0) ? 0 : (OtpData.Length - 0x1080) * 2;

      // The two figures swap roles by chip type. A mask chip reports the summed section sizes as
      // used ROM, and any other chip reports them as recommended.
      this.QSpeechBinFileInfo = new NY3BinFileBaseInfo
      {
        UsedRom = (this.Chip.IsMaskChip) ? usedRom : recommendUsedRom,
        RecommendedUsedRom = (this.Chip.IsMaskChip) ? recommendUsedRom : usedRom,
      };

      //如果檔案是舊的版本，則必須報錯，導致停止轉檔
      if (this.ProductVersion.CompareTo(2, 0) == 0 && !this.VerifySectionRomSize(blockSize))
      {
        // The error is raised after QSpeechBinFileInfo is already assigned, so that object exists
        // even when conversion stops.
        throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
      }
    }

    /// <summary>
    /// 將字串轉換為 NY3Range
    /// </summary>
    private NYRange StringToNY3Range(string range)
    {
      // "NO" is checked first, so a string that holds both "NO" and "OKY" is unsupported. The
      // matching is case-sensitive, and any unknown string also gives range -1 on OKY1.
      if (range.IndexOf("NO", StringComparison.Ordinal) != -1)
      {
        return new NYRange
        {
          Range = -1,
          StepTableType = StepTableType.OKY1
        };
      }
      else if (range.IndexOf("OKY", StringComparison.Ordinal) != -1)
      {
        return new NYRange
        {
          Range = 0,
          StepTableType = StepTableType.OKY1
        };
      }
      else if (range.IndexOf("IO1", StringComparison.Ordinal) != -1)
      {
        return new NYRange
        {
          Range = 0,
          StepTableType = StepTableType.IO1
        };
      }

      //預設為不支援
      return new NYRange
      {
        Range = -1,
        StepTableType = StepTableType.OKY1
      };
    }

    /// <summary>
    /// 需要額外的選項設置 
    /// </summary>
    protected override void SpecialOptionSetting()
    {
      // The base options are applied first, and then the frequency option, before the steps are
      // changed.
      base.SpecialOptionSetting();

      this.SetFrequencyOption();

      // With sequential OKY disabled, every step in every table becomes sentence 1. The end
      // marking below then finds no sentence boundaries.
      if (this.BaseViewBinFile.GetOption<SwitchType>(OptionItem.OKYSentenceSequential).Value == SwitchType.Disabled)
      {//在禁用的時候，將step sentence 統一為1
        foreach (var step in Sentences.SelectMany(sentence =>
                                                  sentence.Value.Cast<NY3BBStep>()))
        {
          step.Sentence = 1;
        }
      }

      //此助手程式用來解析成view格式的
      foreach (var sentence in Sentences)
      {
        foreach (var step in sentence.Value.Cast<NY3BBStep>())
        {
          Dictionary<PinType, String> addPins = new Dictionary<PinType, string>();
          // Any signal containing "Q", in any case, is renamed by pin: OKY1 becomes "Q1" and IO1
          // becomes "Q2". Changes are collected first because writing to the dictionary while
          // enumerating it would throw.
          foreach (var outputSignal in step.OutputSignal.Where(qutputSignal => qutputSignal.Value.IndexOf("Q", StringComparison.CurrentCultureIgnoreCase) != -1))
          {
            switch (outputSignal.Key)
            {
              case PinType.OKY1:
                addPins.Add(outputSignal.Key, "Q1");
                break;
              case PinType.IO1:
                addPins.Add(outputSignal.Key, "Q2");
                break;
            }
          }

          foreach (var addPin in addPins)
          {
            step.OutputSignal[addPin.Key] = addPin.Value;
          }
        }
      }

      foreach (var sentence in Sentences)
      {
        // IsEnd is set on the last step of each table and on each step whose next step has a
        // different sentence. For example, sentences 2, 2, 1 mark the steps at index 1 and 2.
        // IsEnd is never cleared here.
        NY3BBStep preStep = null;
        for (int i = 0; i < sentence.Value.Count; i++)
        {
          NY3BBStep step = (NY3BBStep)sentence.Value[i];
          if (i == sentence.Value.Count - 1)
          {
            step.IsEnd = true;
          }

          if (preStep != null && preStep.Sentence != step.Sentence)
          {
            preStep.IsEnd = true;
          }

          preStep = step;
        }
      }

      //判斷OKY是否為Sequential
      Option<SwitchType> okyPinIoMode;
      // Ranges change only when the option exists. Enabled gives OKY1 range 1 and IO1 range -1.
      // Otherwise, each pin set to input mode gets range 0.
      if (this.BinFile.TryGetOption<SwitchType>(OptionItem.OKYSentenceSequential, out okyPinIoMode))
      {
        switch (okyPinIoMode.Value)
        {
          case SwitchType.Enabled:
            this.QSpeechBinFile.Range[StepTableType.OKY1] = 1;
            this.QSpeechBinFile.Range[StepTableType.IO1] = -1;
            break;
          default:
            Option<PinIoModeType> pinIoMode;
            if (this.BaseViewBinFile.Pins[PinType.OKY1].TryGetOption<PinIoModeType>(OptionItem.PinIOMode, out pinIoMode) && pinIoMode.Value == PinIoModeType.Input)
            {
              this.QSpeechBinFile.Range[StepTableType.OKY1] = 0;
            }

            if (this.BaseViewBinFile.Pins[PinType.IO1].TryGetOption<PinIoModeType>(OptionItem.PinIOMode, out pinIoMode) && pinIoMode.Value == PinIoModeType.Input)
            {
              this.QSpeechBinFile.Range[StepTableType.IO1] = 0;
            }

            // This applies only to application versions 3.00 through 3.50, inclusive. A step table
            // that fails CheckStepTable adds CheckBit as disabled.
            if (this.BinFile.ApplicationVersion.CompareTo(3, 00) >= 0 &&
                this.BinFile.ApplicationVersion.CompareTo(3, 50) <= 0)
            {//Checksum有BUG要移除,僅限V3.X
              if (this.CheckStepTable() == false)
              {
                this.BaseViewBinFile.Option.Add(OptionItem.CheckBit, SwitchType.Disabled);
              }
            }


            break;
        }
      }

      // Ranges are pushed only to pins that exist in the view.
      foreach (var range in this.QSpeechBinFile.Range.Where(range =>
                                                            range.Key == StepTableType.OKY1 &&
                                                            this.BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)))
      {
        ((Pin)this.BaseViewBinFile.Pins[PinType.OKY1]).SetRange(
          range.Value,
          StepTableType.OKY1, SentencesModeType.First);
      }
      foreach (var range in this.QSpeechBinFile.Range.Where(range => range.Key == StepTableType.IO1 &&
                                                                     this.BaseViewBinFile.Pins.ContainsKey(PinType.IO1)))
      {
        ((Pin)this.BaseViewBinFile.Pins[PinType.IO1]).SetRange(
          range.Value,
          StepTableType.IO1, SentencesModeType.First);
      }

      // The POP range is stored as is. Its step table type is stored with value 1 for IO1 and 0
      // otherwise.
      this.BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, ((NYRange)this.QSpeechBinFile.POP_Sentence).Range, ((NYRange)this.QSpeechBinFile.POP_Sentence).Range);
      this.BaseViewBinFile.Option.Add(OptionItem.POP_StepTableType,
                                    ((NYRange)this.QSpeechBinFile.POP_Sentence).StepTableType,
                                    (((NYRange)this.QSpeechBinFile.POP_Sentence).StepTableType == StepTableType.IO1) ? 1 : 0);
      this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom, this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
      // The total ROM is the full EvData length.
      this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, EvData.Length, "0x{0:X}");
      this.BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, this.QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, this.QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");

      Option<SwitchType> toggleOnOff;
      // One section slot is taken away when ToggleOnOff is enabled, so 16 becomes 15.
      int maxVoiceSectionCount = MaxVoiceSectionCount -
                                 (BinFile.TryGetOption<SwitchType>(OptionItem.ToggleOnOff, out toggleOnOff) && toggleOnOff.Value == SwitchType.Enabled ? 1 : 0);
      this.BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, maxVoiceSectionCount, maxVoiceSectionCount);

      this.BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, MaxStepCount, MaxStepCount);
      // Reading the code checksum is always reported as unsupported for this format.
      this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false);
    }

    /// <summary>
    /// 檢查 Step Table 是否正常
    /// </summary>
    private bool CheckStepTable()
    {
      // 16-byte records are scanned from offset 0x1000, and the first record that decides the
      // result returns. A table with no deciding record counts as valid.
      int index = 0x1000;
      var stepTable = OtpData.ToList();

      while (index + 16 < stepTable.Count)
      {
        var tempTable = stepTable.GetRange(index, 16);
        index += 16;

        //FF FF 
        if (tempTable[0] != 0xFF && tempTable[1] != 0xFF)
        {
          // When both leading bytes differ from 0xFF, the table counts as valid.
          return true;
        }
        //FF .. FF
        if ((tempTable[0] & tempTable[1] & tempTable[2] & tempTable[3] &
             tempTable[4] & tempTable[5] & tempTable[6] & tempTable[7]) == 0xFF)
        {
          return true;
        }

        //Non Section Start
        //FF .. FF
        if (((tempTable[2] >> 4) & 1) == 1 &&
            (tempTable[8] & tempTable[9] & tempTable[10] & tempTable[11] &
             tempTable[12] & tempTable[13] & tempTable[14] & tempTable[15]) != 0xFF)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// 取得轉換成view的物件
    /// </summary>
    protected override IBinFile GetIBinFile
    {
      // A new view object is built on every access.
      get { return new NY3BBViewBinFile(this); }
    }

    /// <summary>
    /// 設置Section的參數
    /// </summary>
    private void SetSection(NY3BBStep step, string section)
    {
      // "V" is checked before "M", so a string with both is a voice section. The remaining text
      // must parse as an integer, so "V3" gives type 0 and index 3. A string with neither letter
      // throws.
      if (section.IndexOf("V", StringComparison.OrdinalIgnoreCase) != -1)
      {
        section = section.Replace("V", String.Empty);
        step.SectionType = 0;
      }
      else if (section.IndexOf("M", StringComparison.OrdinalIgnoreCase) != -1)
      {
        section = section.Replace("M", String.Empty);
        step.SectionType = 1;
      }
      else
      {
        throw new Exception("不明的 Section 形態");
      }

      step.SectionIndex = Convert.ToInt32(section);
    }

    /// <summary>
    /// 轉換成factor字串
    /// </summary>
    private string FactorIndexToFactorString(byte factor)
    {
      // Indexes 0 to 12 map to MONO08 through MONO56 in steps of 4. Any other byte falls back to
      // MONO36.
      switch (factor)
      {
        case 0: return VoiceEncodingFactor.MONO08.GetDescription();
        case 1: return VoiceEncodingFactor.MONO12.GetDescription();
        case 2: return VoiceEncodingFactor.MONO16.GetDescription(); 
        case 3: return VoiceEncodingFactor.MONO20.GetDescription();
        case 4: return VoiceEncodingFactor.MONO24.GetDescription();
        case 5: return VoiceEncodingFactor.MONO28.GetDescription();
        case 6: return VoiceEncodingFactor.MONO32.GetDescription();
        case 7: return VoiceEncodingFactor.MONO36.GetDescription();
        case 8: return VoiceEncodingFactor.MONO40.GetDescription();
        case 9: return VoiceEncodingFactor.MONO44.GetDescription();
        case 10: return VoiceEncodingFactor.MONO48.GetDescription();
        case 11: return VoiceEncodingFactor.MONO52.GetDescription();
        case 12: return VoiceEncodingFactor.MONO56.GetDescription();
        default: return VoiceEncodingFactor.MONO36.GetDescription();
      }
    }

    /// <summary>
    /// 取得最大的段落數量
    /// </summary>
    protected override int MaxVoiceSectionCount
    {
      // The limit of 16 sections is also the base for the option value reported in
      // SpecialOptionSetting.
      get { return 16; }
    }

    /// <summary>
    /// 取得最大的靜音段落數量
    /// </summary>
    protected override int MaxMuteSectionCount
    {
      get { return 0; }
    }

    /// <summary>
    /// 取得最大 sentence 數量
    /// </summary>
    protected override int MaxSentenceCount
    {
      get { return 2; }
    }

    /// <summary>
    /// 取得最大 step 數量
    /// </summary>
    protected override int MaxStepCount
    {
      // The step limit of 64 is reported unchanged as the MaxStepCount option.
      get { return 64; }
    }

    /// <summary>
    /// 取得儲存格 View Bin File 的 Opiton Register
    /// </summary>
    protected override BaseOptionRegister OptionRegister
    {
      // A new register is returned on every access.
      get { return new Map_NY3BB_OptionRegister(); }
    }

    /// <summary>
    /// 取得 View Bin File 的 Pins Option Register
    /// </summary>
    protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
    {
      get { return new Map_NY3BB_PinsOptionRegister(); }
    }
  }
}
