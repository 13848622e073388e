/*
 * Runs the option pass shared by NY2 readers once a bin file is loaded. SpecialOptionSetting
 * patches older files and publishes ROM, voltage and sentence-limit options. It then links each
 * step to the section it plays and fills section start addresses through GetStartAddress, which
 * decodes them from EvData. FixInternalFeedbackSentenceRange lets subclasses recover an unset pin
 * range from a step id stored in the EV raw data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core {
  internal abstract class absNY2BinFileReader : AsicsBinFileReader {
    protected absNY2BinFileReader(string fileName) : base(fileName) {
    }

    protected absNY2BinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) {
    }

    protected abstract int MaxSentenceCount { get; }

    protected override double Frequency => 8000.0;

    protected override void SpecialOptionSetting() {
      // For NY2 files whose version compares at or below 1.70, step labels written without a space
      // are replaced by their spaced forms in both sentence sets.
      if (Info.ToolName == ToolId.NY2.GetDescription() && ((ProductVersion)Info.Version).CompareTo(1, 70) <= 0) {
        var tempStepNames = new Dictionary<string, string> {
          {
            "1/2dyn",
            "1/2 dyn"
          },
          {
            "3/4dyn",
            "3/4 dyn"
          },
          {
            "2Hz",
            "2 Hz"
          },
          {
            "4Hz",
            "4 Hz"
          },
          {
            "8Hz",
            "8 Hz"
          },
          {
            "16Hz",
            "16 Hz"
          }
        };
        foreach (var sentences in new[] {
                   QToneBinFile.Sentences,
                   QToneBinFile.Sentences_2nd
                 }) {
          foreach (var stepsTable in sentences) {
            foreach (var step in stepsTable.Value.OfType<NY2BaseStep>()) {
              // The matching pins and their new labels are collected into a dictionary first, so
              // OutputSignal is written only after the query over its Keys has finished.
              foreach (var variable in step.OutputSignal.Keys.Where(pinType => tempStepNames.ContainsKey(step.OutputSignal[pinType])).ToDictionary(pinType => pinType, pinType => tempStepNames[step.OutputSignal[pinType]]))
                step.OutputSignal[variable.Key] = variable.Value;
            }
          }
        }
      }

      if (Info.ToolName == ToolId.NY2.GetDescription() && ((ProductVersion)Info.Version).CompareTo(1, 50) >= 0 && ((ProductVersion)Info.Version).CompareTo(1, 70) <= 0 && !BinFile.Chip.IsMaskChip) {
        // Counts every step and rounds the count up to an even number of 16-byte units, then
        // doubles it. For example, 3 steps give 48, which is not a multiple of 32, so the size is
        // (3+1)*16*2 = 128. UsedRom keeps its old value if the subtraction would go negative.
        var stepCount = BinFile.GetSentences<NY2BaseStep>().Sum(sentencesModes => sentencesModes.Value.Sum(stepsTable => stepsTable.Value.Count()));
        var stepRomSize = stepCount * 16 % 32 == 0 ? stepCount * 16 * 2 : (stepCount + 1) * 16 * 2;
        QToneBinFile.QToneBinFileInfo.UsedRom = QToneBinFile.QToneBinFileInfo.UsedRom - stepRomSize >= 0L ? QToneBinFile.QToneBinFileInfo.UsedRom - stepRomSize : QToneBinFile.QToneBinFileInfo.UsedRom;
      }

      BaseViewBinFile.Option.Add(OptionItem.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, "{0:X}");
      BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, "{0:X}");
      BaseViewBinFile.Option.Add(OptionItem.Voltage, QToneBinFile.QToneBinFileInfo.Voltage, QToneBinFile.QToneBinFileInfo.Voltage == VoltageType.V45 ? 69 : 48, null);
      BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount, null);
      // SectionType 0, 1 and 2 select the voice, MIDI and mute lists, and SectionIndex indexes
      // into that list. Any other type leaves SectionId unchanged.
      foreach (var sentence in QToneBinFile.Sentences.SelectMany(sentences => sentences.Value.OfType<NY2BaseStep>()))
        switch (sentence.SectionType) {
          case 0:
            sentence.SectionId = QToneBinFile.VoiceSections[sentence.SectionIndex].SectionId;
            break;
          case 1:
            sentence.SectionId = QToneBinFile.MidiSections[sentence.SectionIndex].SectionId;
            break;
          case 2:
            sentence.SectionId = QToneBinFile.MuteSections[sentence.SectionIndex].SectionId;
            break;
        }
      foreach (var sentence in QToneBinFile.Sentences_2nd.SelectMany(sentences => sentences.Value.OfType<NY2BaseStep>()))
        switch (sentence.SectionType) {
          case 0:
            sentence.SectionId = QToneBinFile.VoiceSections[sentence.SectionIndex].SectionId;
            break;
          case 1:
            sentence.SectionId = QToneBinFile.MidiSections[sentence.SectionIndex].SectionId;
            break;
          case 2:
            sentence.SectionId = QToneBinFile.MuteSections[sentence.SectionIndex].SectionId;
            break;
        }
      // A -1 from GetStartAddress means no step uses the section, so the stored address is kept. A
      // voice section whose JumpRomSize is not a multiple of 32 rejects the file as BIN_FILE_OLD.
      foreach (var section in QToneBinFile.VoiceSections) {
        var startAddress = GetStartAddress(QToneBinFile.VoiceSections.IndexOf(section), 0);
        if (startAddress != -1)
          section.StartAddress = startAddress;
        if (section.JumpRomSize % 32L != 0L)
          throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
      }
      foreach (var section in QToneBinFile.MidiSections) {
        var startAddress = GetStartAddress(QToneBinFile.MidiSections.IndexOf(section), 1);
        if (startAddress != -1)
          section.StartAddress = startAddress;
        if (((ProductVersion)Info.Version).CompareTo(1, 50) == 0 && section.PlayTempo == 95)
          section.PlayTempo = 65;
      }
      foreach (var section in QToneBinFile.MuteSections) {
        var startAddress = GetStartAddress(QToneBinFile.MuteSections.IndexOf(section), 2);
        if (startAddress != -1)
          section.StartAddress = startAddress;
      }
    }

    /// <summary>
    /// Walks Sentences and then Sentences_2nd with one running counter, each step owning 8 bytes of
    /// EvData, and decodes the first step that uses the section. The high nibble of byte 1 is
    /// shifted left 1 and byte 2 is shifted left 9. For example, step 2 with EvData[17] = 0x30 and
    /// EvData[18] = 0x01 gives 0x60 | 0x200 = 0x260. Returns -1 for index -1 or when no step
    /// matches.
    /// </summary>
    protected virtual int GetStartAddress(int sectionIndex, int sectionType) {
      if (sectionIndex == -1)
        return -1;
      var stepIndex = 0;
      foreach (var step in QToneBinFile.Sentences.SelectMany(sentences => sentences.Value.OfType<NY2BaseStep>())) {
        if (sectionIndex == step.SectionIndex && step.SectionType == sectionType) {
          var lowBits = EvData[stepIndex * 8 + 1] & 240;
          var highBits = EvData[stepIndex * 8 + 2];
          return lowBits << 1 | highBits << 9;
        }
        ++stepIndex;
      }

      foreach (var step in QToneBinFile.Sentences_2nd.SelectMany(sentences => sentences.Value.OfType<NY2BaseStep>())) {
        if (sectionIndex == step.SectionIndex && step.SectionType == sectionType) {
          var lowBits = EvData[stepIndex * 8 + 1] & 240;
          var highBits = EvData[stepIndex * 8 + 2];
          return lowBits << 1 | highBits << 9;
        }
        ++stepIndex;
      }

      return -1;
    }

    /// <summary>
    /// Acts on a pin only when all of these hold: its sentence range is still -1, InternalFeedback1
    /// is Off, InternalFeedbackKey names that pin, and the EV data was read. The byte at the pin's
    /// offset is a flat step id counted across all T steps in table order. The matching step sets
    /// the table type and sets Range to its Sentence minus 1. With no match, Range stays -1.
    /// </summary>
    protected void FixInternalFeedbackSentenceRange<T>(Dictionary<PinType, int> collection) where T : NY2BaseStep {
      foreach (var item in collection)
        if (QToneBinFile.Pin_Sentence.ContainsKey(item.Key) && BinFile.TryGetOption(OptionItem.InternalFeedback1, out Option<SwitchType> feedbackOption) && BinFile.TryGetOption(OptionItem.InternalFeedbackKey, out Option<PinType> feedbackKeyOption) && feedbackOption.Value == SwitchType.Off && feedbackKeyOption.Value == item.Key) {
          var nyRange = QToneBinFile.Pin_Sentence[item.Key] as NYRange;
          var rawData = BinFile.GetRawData(RawDataType.Ev);
          if (nyRange != null && rawData.Ok && nyRange.Range == -1) {
            var feedback = rawData.Buffer[item.Value];
            var id = 0;
            var found = false;
            foreach (var sentencesModes in BinFile.GetSentences<T>()) {
              foreach (var stepsTable in sentencesModes.Value) {
                foreach (var step in stepsTable.Value) {
                  if (feedback == id) {
                    nyRange.StepTableType = stepsTable.Key;
                    nyRange.Range = step.Sentence - 1;
                    found = true;
                    break;
                  }
                  ++id;
                }
                if (found)
                  break;
              }
              if (found)
                break;
            }
          }
        }
    }
  }
}
