/*
 * Specializes the shared NY2 reader for one chip variant. InitializationInformation builds the
 * view file from the "xqti" chunk. SpecialOptionSetting runs the base option pass first and then
 * overrides options with values fixed for this variant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;

namespace Quaneno.Bin.Core {
  internal class NY2DABinFileReader : absNY2BinFileReader {
    public NY2DABinFileReader(string fileName) : base(fileName) {
    }

    public NY2DABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) {
    }

    /// <summary>
    /// If the chunk list has no "xqti" entry, BinFile is not assigned here. Otherwise the chunk
    /// body is read unless it is flagged as the end chunk, and the new view file converts itself
    /// from an info object built over the same BinaryReader.
    /// </summary>
    protected override void InitializationInformation() {
      if (Chunks.TryGetChunk("xqti", out var riffChunk)) {
        if (!riffChunk.EndChunk) {
          ReadChunk(riffChunk);
        }
        BinFile = new NY2ViewBinFile(this);
        GetObject<NY2ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY2DABinFileInfo(BinaryReader, riffChunk, BinFileInfo.ChipSeries));
      }
    }

    protected override void SpecialOptionSetting() {
      // This runs first so that UsedRom, voltage, section ids and start addresses exist before the
      // entries below replace or add to them.
      base.SpecialOptionSetting();
      var rangeOptions = new List<Tuple<OptionItem, OptionItem, NYRange>> {
        Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.POP_Sentence))
      };
      foreach (var variable in rangeOptions) {
        // When the POP_Sentence range is absent, both entries fall back to 0 and OKY1.
        BaseViewBinFile.Option.Add(variable.Item1, variable.Item3?.Range ?? 0, variable.Item3?.Range ?? 0, null);
        BaseViewBinFile.Option.Add(variable.Item2, variable.Item3?.StepTableType ?? StepTableType.OKY1, variable.Item3?.StepTableType == StepTableType.OKY1 ? 1 : 0, null);
      }

      // Only pins that the view file actually has get a range, and only in First mode.
      foreach (var variable in QToneBinFile.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
        GetPin(variable.Key)?.SetRange(variable.Value, SentencesModeType.First);
      var lvrLevels = new Dictionary<OptionItem, LvrType> {
        {
          OptionItem.Lvr0,
          LvrType.Low
        },
        {
          OptionItem.Lvr1,
          LvrType.High
        },
        {
          OptionItem.Lvr2,
          LvrType.High
        },
        {
          OptionItem.Lvr3,
          LvrType.High
        },
        {
          OptionItem.Lvr4,
          LvrType.High
        }
      };
      // Lvr0 becomes Low with flag 1, and Lvr1 to Lvr4 become High with flag 0. Any existing key
      // is removed first, so these values replace earlier ones.
      foreach (var lvrLevel in lvrLevels) {
        if (BaseViewBinFile.Option.ContainsKey(lvrLevel.Key))
          BaseViewBinFile.Option.Remove(lvrLevel.Key);
        var option = BaseViewBinFile.Option;
        var key = lvrLevel.Key;
        var value = lvrLevel.Value;
        var digital = lvrLevel.Value == LvrType.Low ? 1 : 0;
        option.Add(key, value, digital, null);
      }

      if (BaseViewBinFile.Option.ContainsKey(OptionItem.PiezoBuzzer))
        BaseViewBinFile.Option.Remove(OptionItem.PiezoBuzzer);
      BaseViewBinFile.Option.Add(OptionItem.PiezoBuzzer, PiezoBuzzerType.Qpwm, 1, null);
      // Envelope becomes ToneOnly only when all 512 EvData bytes from 7680 to 8191 equal 127. Any
      // other byte returns early and leaves Envelope untouched.
      var toneOnly = true;
      for (var index = 7680; index < 8192; index++)
        if (EvData[index] != 127) {
          toneOnly = false;
          break;
        }
      if (!toneOnly)
        return;
      if (BaseViewBinFile.Option.ContainsKey(OptionItem.Envelope))
        BaseViewBinFile.Option.Remove(OptionItem.Envelope);
      BaseViewBinFile.Option.Add(OptionItem.Envelope, EnvelopeType.ToneOnly, 1, null);
    }

    protected override int MaxSentenceCount => 1;

    protected override BaseOptionRegister OptionRegister => new Map_NY2DA_OptionRegister();

    protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY2DA_PinsOptionRegiste();
  }
}
