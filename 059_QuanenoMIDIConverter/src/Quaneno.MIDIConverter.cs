/*
 * Converts sound-data packages between chip families and passes MIDI, QCode and tone conversions
 * to per-family converters obtained from Services. TryQmdInfoProvider reads a package and reports
 * its MIDI entries and per-family options. ConvertToTargetChipFamily unpacks a package into a
 * temporary directory and rewrites the bank's encoding factors through
 * GenerateTargetIcEncodeAlgorithm. It then adds an option for the target family, runs that
 * family's converter, packs everything into a new .qmd and copies it to the target path. Each
 * Convert overload turns exceptions raised during conversion into an error message on a failure
 * result instead of letting them propagate. The class keeps no fields, so the methods share no
 * state and need no call order.
 */
namespace Quaneno.MIDIConverter
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using Quaneno.Audio.Idb3;
  using Quaneno.Core;
  using Quaneno.Core.Files;
  using Quaneno.MIDIConverter.Collection;
  using Quaneno.MIDIConverter.Core;
  using Quaneno.MIDIConverter.Utils;
  using Quaneno.QFile;
  using Quaneno.Util;
  using HeadTailEncodingFactor = Quaneno.Audio.Idb3.HeadTailEncodingFactor;

  /// <summary>
  /// MIDIConverter管理器
  /// </summary>
  public static class MIDIConverterManager
  {
    /// <summary>
    /// 嘗試取得2.0版以上格式的音樂檔資訊
    /// </summary>
    /// <param name="filePath">音樂檔路徑</param>
    /// <param name="qmdInfoResult">音樂檔結果</param>
    /// <returns>是否成功</returns>
    public static bool TryQmdInfoProvider(
      string filePath,
      out QmdInfoResult qmdInfoResult)
    {
      // Set to null first, so each early false return below leaves the out value null. Only the
      // exception paths fill it, with a message-only result, so a caller can tell a file that
      // could not be read (message) from a file that does not qualify (null).
      qmdInfoResult = null;

      try
      {
        // The type check runs before anything is read, so a path that fails it returns false with
        // a null result and the file is never opened.
        if (!MdFileManner.IsSupportMdConvertFileType(filePath))
        {
          return false;
        }

        // The reader is opened with its flag set to true and is also asked for the option XML and
        // analysis entries. The using block disposes it on every return, including the returns
        // inside the block.
        using (var mdFile = new MdConvertFileReader(
          filePath,
          true,
          new List<FileType> { FileType.OptionXml, FileType.Analysis }))
        {
          // 排除2.0版以前的格式
          if (mdFile.FileList.All(
            fileData => fileData.FileType != FileType.Idb2 &&
                        fileData.FileType != FileType.Sxb))
          {
            // The file list has neither an Idb2 nor an Sxb entry, so the file is rejected as an
            // older format.
            return false;
          }

          // Both the option XML entry and the analysis entry must be present. If either is missing
          // the method returns false with a null result, even though the bank check above passed.
          if (mdFile.FileList.All(
            fileData => fileData.FileType != FileType.OptionXml) ||
              mdFile.FileList.All(
                fileData => fileData.FileType != FileType.Analysis))
          {
            return false;
          }

          // Each MIDI entry becomes a MidiInfo that holds its name joined again to its type's
          // extension, its raw bytes and the whole option set. The list keeps the reader's MIDI
          // order and is empty when the file has no MIDI entries.
          var midiInfoList = mdFile.MidiFileList
            .Select(
              midi => new MidiInfo(
                IOUtils.CombineExtension(
                  midi.FileName,
                  midi.FileType),
                midi.Datas,
                mdFile.OptionXmlFile.Options))
            .ToList();

          // The config map has one entry per option key, each built by Services.GetQmdFileConfig.
          // The last argument is true only when every option reports IsFullMidi, and All also
          // yields true for an empty option set.
          qmdInfoResult = new QmdInfoResult(
            mdFile.OptionXmlFile.MainChipFamily,
            midiInfoList,
            mdFile.OptionXmlFile.Options
              .ToDictionary(
                config => config.Key,
                config => Services.GetQmdFileConfig(config.Value)),
            mdFile.OptionXmlFile.Options.All(
              config => config.Value.IsFullMidi));

          // Success also needs the result to list at least one supported chip family. Otherwise
          // the filled result is still handed back, but the method reports false.
          return qmdInfoResult.SupportChipFamilyInformation.Count != 0;
        }
      }
      catch (FaultException<FileFormatErrorCode> e)
      {
        // A format error is not thrown on: its message becomes a result without MIDI data and the
        // method returns false.
        qmdInfoResult = new QmdInfoResult(e.Message);
        return false;
      }
      catch (Exception e)
      {
        // Any other exception is handled the same way, so a caller sees either true, false with
        // null, or false with a message.
        qmdInfoResult = new QmdInfoResult(e.Message);
        return false;
      }
    }

    /// <summary>
    /// 取消Multi-Node的Sustain
    /// </summary>
    /// <param name="idb3XmlFile">Idb3檔</param>
    private static void CorrectSustainWithoutMultiNode(Idb3XmlFile idb3XmlFile)
    {
      // A null bank is left alone. For each instrument and percussion sub-patch whose sustain
      // spans more than one step, the synthesize nodes strictly between the sustain start and end
      // are removed, leaving a two-node sustain. The sustain end and the release indices then move
      // back by the removed count.
      if (idb3XmlFile == null)
      {
        return;
      }

      // Instrument

      foreach (var patch in idb3XmlFile.Instruments)
      {
        foreach (var subPatch in patch.SubPatches)
        {
          // ADSR may be null, which the null-conditional covers, and Sustain must be set. A span
          // of 0 or 1 has no node between its two ends, so it is skipped.
          if (subPatch.ADSR?.Sustain != null &&
            (subPatch.ADSR.Sustain.EndIndex -
            subPatch.ADSR.Sustain.StartIndex) > 1)
          {
            // Example: StartIndex 3 and EndIndex 7 give index 4 and count 7-1-4+1 = 3, so nodes 4,
            // 5 and 6 are removed and EndIndex becomes 4, right after the start node.
            var index = subPatch.ADSR.Sustain.StartIndex + 1;
            var count = subPatch.ADSR.Sustain.EndIndex - 1 - index + 1;
            subPatch.SynthesizeNodes.RemoveRange(index, count);

            // 刪除後重新指定Sustain Release的StartEndIndex
            subPatch.ADSR.Sustain.EndIndex = subPatch.ADSR.Sustain.EndIndex - count;

            // Shifting the release by the same count assumes it lies after the removed range. In
            // the example, a release at 8..10 becomes 5..7.
            if (subPatch.ADSR.Release != null)
            {
              subPatch.ADSR.Release.StartIndex = subPatch.ADSR.Release.StartIndex - count;
              subPatch.ADSR.Release.EndIndex = subPatch.ADSR.Release.EndIndex - count;
            }
          }
        }
      }

      // Percussion

      foreach (var patch in idb3XmlFile.Percussions)
      {
        foreach (var subPatch in patch.SubPatches)
        {
          // Percussion sub-patches get the same collapse as instruments. The explicit ADSR null
          // test here stands in for the null-conditional used above.
          if (subPatch.ADSR != null &&
            subPatch.ADSR.Sustain != null &&
            (subPatch.ADSR.Sustain.EndIndex -
            subPatch.ADSR.Sustain.StartIndex) > 1)
          {
            var index = subPatch.ADSR.Sustain.StartIndex + 1;
            var count = subPatch.ADSR.Sustain.EndIndex - 1 - index + 1;
            subPatch.SynthesizeNodes.RemoveRange(index, count);

            // 刪除後重新指定Sustain Release的StartEndIndex
            subPatch.ADSR.Sustain.EndIndex = subPatch.ADSR.Sustain.EndIndex - count;

            if (subPatch.ADSR.Release != null)
            {
              subPatch.ADSR.Release.StartIndex = subPatch.ADSR.Release.StartIndex - count;
              subPatch.ADSR.Release.EndIndex = subPatch.ADSR.Release.EndIndex - count;
            }
          }
        }
      }
    }

    /// <summary>
    /// Check is pitch value range valid.檢查是否超出 24 ~ 119，超出範圍則回傳false。
    /// </summary>
    /// <param name="idb3XmlFile">Idb3檔</param>
    /// <returns>true:沒有超出範圍,false:有超出範圍</returns>
    private static bool CheckPitchRangeValid(Idb3XmlFile idb3XmlFile)
    {
      // Returns true only after every checked pitch has passed. A null bank counts as invalid.
      var rtn = true;
      if (idb3XmlFile == null)
      {
        return false;
      }

      // Instrument
      foreach (var patch in idb3XmlFile.Instruments)
      {
        foreach (var subPatch in patch.SubPatches)
        {
          // Each pitch is converted with Convert.ToInt32 and must lie in 24..119 inclusive, and
          // the first value outside that range ends the scan. Example: BasePitch 60, MinPitch 24
          // and MaxPitch 120 pass the first two checks and fail on the max check.
          int basePitchValue = System.Convert.ToInt32(subPatch.BasePitch);
          int minPitch = System.Convert.ToInt32(subPatch.MinPitch);
          int maxPitch = System.Convert.ToInt32(subPatch.MaxPitch);
          if (basePitchValue < 24 || basePitchValue > 119)
          {
            return false;
          }

          if (minPitch < 24 || minPitch > 119)
          {
            return false;
          }

          if (maxPitch < 24 || maxPitch > 119)
          {
            return false;
          }
        }
      }

      // Percussion
      foreach (var patch in idb3XmlFile.Percussions)
      {
        // Percussion sub-patches are checked on their base pitch only, and their min and max
        // pitches are not read.
        foreach (var subPatch in patch.SubPatches)
        {
          int basePitchValue = System.Convert.ToInt32(subPatch.BasePitch);
          if (basePitchValue < 24 || basePitchValue > 119)
          {
            return false;
          }
        }
      }

      return rtn;
    }

    /// <summary>
    /// 依據ic轉換音色
    /// </summary>
    /// <param name="sourcesFilePath">來源音樂檔附檔位置(必須為2.0以上版本)</param>
    /// <param name="targetFilePath">目標音樂檔附檔位置</param>
    /// <param name="sourceChipFamily">原IC功能</param>
    /// <param name="targetChipFamily">目標IC功能</param>
    /// <param name="mappingEncodeAlgorithms">Encode轉換表</param>
    /// <returns>轉換結果</returns>
    public static IMidiConvertResult ConvertToTargetChipFamily(
      string sourcesFilePath,
      string targetFilePath,
      ChipFamily sourceChipFamily,
      ChipFamily targetChipFamily,
      Dictionary<ISynthesisEncodeAlgorithm, ISynthesisEncodeAlgorithm> mappingEncodeAlgorithms)
    {
      // Starts as a failure result, so every early return and the catch hand back a failure plus
      // any messages added so far. It is replaced by the target converter's own result further
      // down.
      var result = new FailMessageMidiConvertFullResult() as MessageMidiConvertFullResult;

      // Created before the try so the finally block deletes it on every exit, including the
      // returns inside the using block. All unpacked and rebuilt files are written here.
      string tempDir = TempFileManager.CreateTempDirectory();
      // Stays empty unless the full rebuild is reached, and that keeps the final copy from running
      // on every failure path.
      var targetTempFilePath = string.Empty;

      try
      {
        // Null is passed where TryQmdInfoProvider passes a list of extra file types.
        using (var qmdObj = new MdConvertFileReader(sourcesFilePath, true, null))
        {
          // The requested source family is used only when the file holds options for it; otherwise
          // the file's main family is used. The chosen family drives the IxbeZo check, the
          // encoding remap, the pitch check and the option lookup below.
          var mainChipFamily = qmdObj.OptionXmlFile.Options.ContainsKey(sourceChipFamily)
            ? sourceChipFamily
            : qmdObj.OptionXmlFile.MainChipFamily;

          // IxbeZo is refused with E0035 on either side before anything is written, so tempDir is
          // still empty at this return.
          if (mainChipFamily == ChipFamily.IxbeZo ||
            targetChipFamily == ChipFamily.IxbeZo)
          {
            result.AddMessage(
              new MidiConverterError(
                MessageServices.GetMaessage(MidiErrorCode.E0035)));

            return result;
          }

          // The MIDI entries are used three times: as the target option's MIDI list, as files
          // written to tempDir, and as the basis of the sort order.
          var midiList = qmdObj.MidiFileList;
          var idbFilePath = string.Empty;
          AbstractFileData idbFile = null;

          // Only an Idb2 bank is unpacked. It is written to tempDir under its own name so Idb3File
          // can load it from that path.
          if (qmdObj.Idb2File != null)
          {
            idbFile = qmdObj.Idb2File;

            idbFilePath = CombineInDirectory(
              tempDir,
              IOUtils.CombineExtension(idbFile.FileName, FileType.Idb2));

            File.WriteAllBytes(idbFilePath, idbFile.Datas);
          }
          else
          {
            // Without an Idb2 bank idbFile stays null and the guard below fails, so the method
            // returns the failure result carrying E0009.
            result.AddMessage(
            new MidiConverterError(
              MessageServices.GetMaessage(MidiErrorCode.E0009)));
          }

          // The option XML entry is kept so its bytes can later be replaced by the rewritten
          // options.
          var optFile = qmdObj.FileList.FirstOrDefault(
            list => list.FileType == FileType.OptionXml);

          // All four parts are required. If any is missing nothing is rebuilt, targetTempFilePath
          // stays empty and the initial failure result is returned.
          if (midiList.Count > 0 && idbFile != null && optFile != null && !string.IsNullOrEmpty(idbFilePath))
          {
            // The bank is parsed into its XML model, and GenerateTargetIcEncodeAlgorithm edits
            // that model in place before it is saved back.
            var idb3File = new Idb3File(idbFilePath);
            var idb3XmlFile = idb3File.ReadIdbFile();

            // 依轉換後的Ic，產生對應的編碼
            GenerateTargetIcEncodeAlgorithm(
              idb3XmlFile,
              mainChipFamily,
              targetChipFamily,
              mappingEncodeAlgorithms);

            // The pitch range is checked only for an NX1 source. An out-of-range pitch adds E0024
            // but the conversion goes on.
            if (mainChipFamily == ChipFamily.NX1 &&
              !CheckPitchRangeValid(idb3XmlFile))
            {
              result.AddMessage(
                new MidiConverterError(
                  MessageServices.GetMaessage(MidiErrorCode.E0024)));
            }

            // The edited model is pushed into Idb3File and saved over the temp copy, and
            // idbFile.ChangeData then receives that path. idbFile is the same object as
            // qmdObj.Idb2File, which is wrapped for the target option below.
            idb3File.SaveIdbFile(idb3XmlFile);
            idb3File.Save(idbFilePath);

            idbFile.ChangeData(idbFilePath);

            // The option of the resolved source family is the template from which the target's
            // config is derived.
            var midiOption = qmdObj.OptionXmlFile.Options[mainChipFamily];

            // The as-cast yields null when the source config does not implement
            // IConvertQmdFileConfig, and the method then ends with E0009.
            var convertQmdConfig = Services.GetQmdFileConfig(midiOption) as IConvertQmdFileConfig;
            if (convertQmdConfig == null)
            {
              result.AddMessage(
                new MidiConverterError(
                  MessageServices.GetMaessage(MidiErrorCode.E0009)));
              return result;
            }

            // Set before the option XML is serialized below, so the rebuilt package names the
            // target as its main family.
            qmdObj.OptionXmlFile.MainChipFamily = targetChipFamily;

            var newConfig = convertQmdConfig.GetQMidiConfig(targetChipFamily);

            // An NX1 target always gets this fixed SystemClock, whatever value GetQMidiConfig
            // produced.
            if (newConfig is NX1QMidiConfig nx1MidiConfig)
            {
              nx1MidiConfig.SystemClock = 32000000;
            }

            // The target option is added next to the existing ones. An exception here, as anywhere
            // in the try, is turned into E0009 by the catch.
            qmdObj.OptionXmlFile.Options.Add(targetChipFamily, newConfig);

            // The target option gets its own wrappers around the unpacked MIDI entries and the
            // edited bank, and its converter works from these.
            qmdObj.OptionXmlFile.Options[targetChipFamily].MidiFile =
            new System.Collections.ObjectModel.ReadOnlyCollection<MIDIConverterFileData>(
              midiList.Select(midiFIle => new MIDIConverterFileData(midiFIle)).ToList());

            qmdObj.OptionXmlFile.Options[targetChipFamily].IdbFile = new MIDIConverterFileData(qmdObj.Idb2File);

            // The target family's converter supplies the result object from here on. False is
            // passed here, where Convert(AbstractQMidiConfig) passes true.
            result = Services.GetMidiConverter(targetChipFamily)
              .Convert(qmdObj.OptionXmlFile.Options[targetChipFamily], false);

            // A failed conversion returns the converter's result before any file is written, so
            // targetTempFilePath stays empty and nothing is copied.
            if (!result.IsConvertOK)
            {
              return result;
            }

            QmdFile targetQmd;
            // The updated options are serialized to memory, rewound to the start and copied into a
            // buffer of the stream's length, which then becomes the option entry's data.
            using (var stream = new MemoryStream())
            {
              qmdObj.OptionXmlFile.Write(stream);
              var newOptDatas = new byte[stream.Length];
              stream.Position = 0;
              stream.Read(newOptDatas, 0, newOptDatas.Length);
              optFile.ChangeData(newOptDatas);
            }

            // idbFilePath is reused as a scratch path, first for the option XML and then for each
            // MIDI file. Every name goes through CombineInDirectory, so no entry name can place a
            // file outside tempDir.
            idbFilePath = CombineInDirectory(
                tempDir,
                IOUtils.CombineExtension(optFile.FileName, optFile.FileType));
            File.WriteAllBytes(idbFilePath, optFile.Datas);

            foreach (var list in midiList)
            {
              idbFilePath = CombineInDirectory(
                tempDir,
                IOUtils.CombineExtension(list.FileName, list.FileType));
              File.WriteAllBytes(idbFilePath, list.Datas);
            }

            // The packed output gets a temporary path inside tempDir, with the Qmd type's
            // description as its extension.
            targetTempFilePath = TempFileManager.RequestDirectoryTempFilePath(
              tempDir,
              EnumEx.GetDescription(FileType.Qmd));

            // MIDI檔按編號順序排序返回
            var tempFiles = Directory.GetFiles(tempDir).ToList();
            // The comparer is built from midiList and orders every file found in tempDir,
            // including the bank and the option XML, before QmdFile is built from that list.
            tempFiles.Sort(new MidiFileNameComparer(midiList));

            targetQmd = new QmdFile(tempFiles);

            // ISynthesisEncodeAlgorithm的Comparer不通，導致dic必須使用遍歷
            foreach (var pair in mappingEncodeAlgorithms)
            {
              // If any mapping value uses Optimal8Bit3LvLc for head or tail, the package is raised
              // to FormatVersion 2; otherwise the version QmdFile set stays. The whole mapping is
              // scanned, not only the pairs that some sub-patch matched.
              if (pair.Value.Head == VoiceEncodingAlgorithm.Optimal8Bit3LvLc ||
                  pair.Value.Tail == VoiceEncodingAlgorithm.Optimal8Bit3LvLc)
              {
                targetQmd.FormatVersion = 2;
                break;
              }
            }

            // The writer is created and closed at once. The copy below runs only if a file then
            // exists at the temporary path.
            new QmdFileWriter(targetTempFilePath, targetQmd).Close();
          }
        }

        // The copy overwrites an existing target. It is skipped when no file was produced or when
        // both paths are equal, and it must run before finally deletes tempDir.
        if (!string.IsNullOrEmpty(targetTempFilePath) &&
          File.Exists(targetTempFilePath) &&
          targetTempFilePath != targetFilePath)
        {
          File.Copy(targetTempFilePath, targetFilePath, true);
        }

        return result;
      }
      catch
      {
        // Any exception, including a name rejected by CombineInDirectory or a failed file write,
        // adds E0009 to whichever result is current at that point.
        result.AddMessage(
          new MidiConverterError(
            MessageServices.GetMaessage(MidiErrorCode.E0009)));

        return result;
      }
      finally
      {
        // Runs on every exit, so nothing under tempDir outlives the call.
        IOUtils.SafeDeleteDirectory(tempDir);
      }
    }

    /// <summary>
    /// 轉換器。
    /// </summary>
    /// <param name="qMidiConfig">轉換設定器。</param>
    /// <returns>轉換結果。</returns>
    public static IMidiConvertFullResult Convert(AbstractQMidiConfig qMidiConfig)
    {
      // This failure result is used only if an exception occurs before the converter's result
      // replaces it.
      var result = new FailMessageMidiConvertFullResult() as MessageMidiConvertFullResult;
      try
      {
        // The converter is chosen by the config's ChipFamily, and true is passed where the
        // family-to-family path passes false.
        result = Services.GetMidiConverter(qMidiConfig.ChipFamily)
          .Convert(qMidiConfig, true);

        // An option file is built from this config as the main family plus its OtherOptions,
        // whether or not the conversion reported success.
        var optionXmlFile = new OptionXmlFile()
        {
          MainChipFamily = qMidiConfig.ChipFamily,
        };

        optionXmlFile.Options.Add(qMidiConfig.ChipFamily, qMidiConfig);

        // The main config takes priority: an other-option for a family already present is skipped,
        // so the first entry for each family stays.
        foreach (var otherOption in qMidiConfig.OtherOptions)
        {
          if (!optionXmlFile.Options.ContainsKey(otherOption.Key))
          {
            optionXmlFile.Options.Add(otherOption.Key, otherOption.Value);
          }
        }

        // Without an output stream provider no option file is written. With one, the file is
        // opened under the name midiOption plus the OptionXml extension, and the using block
        // disposes the stream after writing.
        if (qMidiConfig.OutputStreamProvider != null)
        {
          using (var stream = qMidiConfig.OutputStreamProvider.Open(
            IOUtils.CombineExtension(
              "midiOption",
              FileType.OptionXml)))
          {
            optionXmlFile.Write(stream);
          }
        }

        return result;
      }
      catch
      {
        // Any exception, from the converter or while writing the options, adds E0008 to the
        // current result. If the converter had already returned, that is the converter's own
        // result.
        result.AddMessage(
          new MidiConverterError(
            MessageServices.GetMaessage(MidiErrorCode.E0008)));

        return result;
      }
    }

    /// <summary>
    /// 轉換。
    /// </summary>
    /// <param name="qCodeMidiConfig">轉換設定器。</param>
    /// <returns>轉換結果。</returns>
    public static IMidiConvertFullResult Convert(QCodeMidiConfig qCodeMidiConfig)
    {
      MessageMidiConvertFullResult result =
        new FailMessageMidiConvertFullResult() as MessageMidiConvertFullResult;

      // Progress is set to 0 before the try and to 100 in finally, so observers see completion
      // even after the not-read-ok return or an exception.
      qCodeMidiConfig.TotalProgress.ProgressChange(0);
      try
      {
        // A config that failed to read carries its own error code, which becomes the message, and
        // no converter is called.
        if (!qCodeMidiConfig.IsReadOk)
        {
          result.AddMessage(
            new MidiConverterError(
              MessageServices.GetMaessage(
                qCodeMidiConfig.MidiErrorCode)));
          return result;
        }

        // The converter is chosen by VirtualChipFamily rather than ChipFamily.
        result = Services.GetMidiConverter(qCodeMidiConfig.VirtualChipFamily)
          .Convert(qCodeMidiConfig);

        return result;
      }
      catch (Exception e)
      {
        // The exception's message is passed into the E0041 text, so the cause reaches the caller.
        result.AddMessage(
          new MidiConverterError(
            MessageServices.GetMaessage(
              MidiErrorCode.E0041,
              e.Message)));
        return result;
      }
      finally
      {
        qCodeMidiConfig.TotalProgress.ProgressChange(100);
      }
    }

    /// <summary>
    /// 對音色轉換
    /// </summary>
    /// <param name="toneConfig">音色轉換設定器</param>
    /// <returns>轉換結果</returns>
    public static IMidiConvertResult Convert(AbstractToneConfig toneConfig)
    {
      // This result is returned only when the tone converter throws; otherwise the converter's
      // result is returned directly.
      var result = new FailMessageMidiConvertFullResult() as MessageMidiConvertFullResult;
      try
      {
        return Services.GetToneConverter(toneConfig.ChipFamily).Convert(
          toneConfig);
      }
      catch
      {
        result.AddMessage(
          new MidiConverterError(
            MessageServices.GetMaessage(MidiErrorCode.E0008)));

        return result;
      }
    }

    /// <summary>
    /// Generates the target ic encode algorithm.
    /// </summary>
    /// <param name="idb3XmlFile">The idb3 XML file.</param>
    /// <param name="sourceIc">The source ic.</param>
    /// <param name="targetIc">The target ic.</param>
    /// <param name="mappingEncodeAlgorithms">The mapping encode algorithms.</param>
    private static void GenerateTargetIcEncodeAlgorithm(
      Idb3XmlFile idb3XmlFile,
      ChipFamily sourceIc,
      ChipFamily targetIc,
      Dictionary<ISynthesisEncodeAlgorithm, ISynthesisEncodeAlgorithm> mappingEncodeAlgorithms)
    {
      // Works only on sub-patches that carry a factor for sourceIc. Each such instrument and
      // percussion sub-patch gets a fresh HeadTailEncodingFactor for targetIc, filled from the
      // first mapping entry whose key matches the source head and tail. A null bank, a source
      // outside the four handled families, and sub-patches without a source factor are left as
      // they are.
      if (idb3XmlFile != null)
      {
        if (sourceIc == ChipFamily.NX1)
        {
          // Instrument
          foreach (var patch in idb3XmlFile.Instruments)
          {
            foreach (var subPatch in patch.SubPatches)
            {
              // Head and tail are parsed before the target factor is replaced. When source and
              // target are the same family, the new object overwrites the very factor read here,
              // so the strings must be taken first.
              if (subPatch.EncodingMode.NXPEncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor);
                // A target outside the four handled families gets no new factor, and the matching
                // loop below then writes nothing.
                if (targetIc == ChipFamily.NX1)
                {
                  // 不須轉換
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                // A linear search over the mapping that compares Head and Tail, where the first
                // match wins by break. Example: head M_LAW and tail ADPCM5 parse to MLaw8Bit and
                // Adpcm5Bit. A key of that pair with value (Adpcm5Bit, Optimal8Bit3LvLc) writes
                // the enum names Adpcm5Bit and Optimal8Bit3LvLc. With no match the target factor
                // stays as constructed.
                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }

          // Percussion
          foreach (var patch in idb3XmlFile.Percussions)
          {
            // Percussion sub-patches go through the same parse, replace and match steps as
            // instruments, reading the same source factor.
            foreach (var subPatch in patch.SubPatches)
            {
              if (subPatch.EncodingMode.NXPEncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor);

                if (targetIc == ChipFamily.NX1)
                {
                  // 不須轉換
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }
        }
        else if (sourceIc == ChipFamily.IxbeZo)
        {
          // Instrument
          foreach (var patch in idb3XmlFile.Instruments)
          {
            foreach (var subPatch in patch.SubPatches)
            {
              // This branch repeats the Nx1 logic, but reads the source factor from
              // IxbeZoEncodingFactor.
              if (subPatch.EncodingMode.IxbeZoEncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor);
                // The target factor is replaced only after the source strings are parsed, as in
                // the NX1 branch.
                if (targetIc == ChipFamily.NX1)
                {
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  // 不須轉換
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }

          // Percussion
          foreach (var patch in idb3XmlFile.Percussions)
          {
            foreach (var subPatch in patch.SubPatches)
            {
              if (subPatch.EncodingMode.IxbeZoEncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor);
                if (targetIc == ChipFamily.NX1)
                {
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  // 不須轉換
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }
        }
        else if (sourceIc == ChipFamily.NY6)
        {
          // Instrument
          foreach (var patch in idb3XmlFile.Instruments)
          {
            foreach (var subPatch in patch.SubPatches)
            {
              // An NY6 source reads NY6EncodingFactor; the replace and match steps are the same as
              // for the other sources.
              if (subPatch.EncodingMode.NY6EncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor);
                if (targetIc == ChipFamily.NX1)
                {
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  // 不須轉換
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }

          // Percussion
          foreach (var patch in idb3XmlFile.Percussions)
          {
            foreach (var subPatch in patch.SubPatches)
            {
              // Percussion under an NY6 source follows the instrument steps above.
              if (subPatch.EncodingMode.NY6EncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor);
                if (targetIc == ChipFamily.NX1)
                {
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }
        }
        else if (sourceIc == ChipFamily.VALRATRA)
        {
          // Instrument
          foreach (var patch in idb3XmlFile.Instruments)
          {
            foreach (var subPatch in patch.SubPatches)
            {
              // A VALRATRA source reads NY7EncodingFactor, the same field a VALRATRA target
              // writes.
              if (subPatch.EncodingMode.NY7EncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor);
                if (targetIc == ChipFamily.NX1)
                {
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }

          // Percussion
          foreach (var patch in idb3XmlFile.Percussions)
          {
            foreach (var subPatch in patch.SubPatches)
            {
              // Percussion under a VALRATRA source follows the instrument steps above.
              if (subPatch.EncodingMode.NY7EncodingFactor != null)
              {
                var tempVoiceEncodingAlgorithmHead = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor);
                var tempVoiceEncodingAlgorithmtail = GetVoiceEncodingAlgorithm(
                  subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor);
                if (targetIc == ChipFamily.NX1)
                {
                  subPatch.EncodingMode.NXPEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.IxbeZo)
                {
                  subPatch.EncodingMode.IxbeZoEncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.NY6)
                {
                  subPatch.EncodingMode.NY6EncodingFactor =
                    new HeadTailEncodingFactor();
                }
                else if (targetIc == ChipFamily.VALRATRA)
                {
                  subPatch.EncodingMode.NY7EncodingFactor =
                    new HeadTailEncodingFactor();
                }

                foreach (var editEncodeAlgorithm in mappingEncodeAlgorithms)
                {
                  if (editEncodeAlgorithm.Key.Head ==
                    tempVoiceEncodingAlgorithmHead &&
                    editEncodeAlgorithm.Key.Tail ==
                    tempVoiceEncodingAlgorithmtail)
                  {
                    if (targetIc == ChipFamily.NX1)
                    {
                      subPatch.EncodingMode.NXPEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NXPEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.IxbeZo)
                    {
                      subPatch.EncodingMode.IxbeZoEncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.IxbeZoEncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.NY6)
                    {
                      subPatch.EncodingMode.NY6EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY6EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                    else if (targetIc == ChipFamily.VALRATRA)
                    {
                      subPatch.EncodingMode.NY7EncodingFactor.HeadEncodingFactor =
                        editEncodeAlgorithm.Value.Head.ToString();
                      subPatch.EncodingMode.NY7EncodingFactor.TailEncodingFactor =
                        editEncodeAlgorithm.Value.Tail.ToString();
                      break;
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Combines a file name with a directory and ensures the result stays inside it.
    /// </summary>
    /// <param name="directory">The directory.</param>
    /// <param name="fileName">The file name.</param>
    /// <returns>The combined path.</returns>
    private static string CombineInDirectory(string directory, string fileName)
    {
      // Example: directory C:\T with name ..\x.idb resolves to C:\x.idb, which lacks the C:\T\
      // prefix and throws. A rooted name is caught the same way, because Path.Combine returns it
      // unchanged.
      var combined = Path.Combine(directory, fileName);
      // The base path ends in exactly one separator, so a sibling such as C:\TX cannot pass a
      // prefix test against C:\T.
      var basePath = Path.GetFullPath(directory)
        .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
        Path.DirectorySeparatorChar;
      var fullPath = Path.GetFullPath(combined);
      // The prefix test ignores case. The combined path is returned as built, not its full form.
      if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
      {
        throw new InvalidDataException("Entry name resolves outside the working directory.");
      }

      return combined;
    }

    /// <summary>
    /// Gets the voice encoding algorithm.
    /// </summary>
    /// <param name="voiceEncodingAlgorithmStr">The voice encoding algorithm string.</param>
    /// <returns>VoiceEncodingAlgorithm.</returns>
    private static VoiceEncodingAlgorithm GetVoiceEncodingAlgorithm(
      string voiceEncodingAlgorithmStr)
    {
      // Starts at Optimal8Bit, which is returned for any string other than the exact,
      // case-sensitive M_LAW or ADPCM5, null included.
      var tempVoiceEncodingAlgorithm = VoiceEncodingAlgorithm.Optimal8Bit;
      if (voiceEncodingAlgorithmStr != string.Empty)
      {
        if (voiceEncodingAlgorithmStr == "M_LAW")
        {
          tempVoiceEncodingAlgorithm = VoiceEncodingAlgorithm.MLaw8Bit;
        }
        else if (voiceEncodingAlgorithmStr == "ADPCM5")
        {
          tempVoiceEncodingAlgorithm = VoiceEncodingAlgorithm.Adpcm5Bit;
        }
      }

      return tempVoiceEncodingAlgorithm;
    }
  }
}
