/*
 * Builds an NX1EF updateable-resource flash image from a project. Each kind of source
 * (user-defined files, CVR models, record and voice-tag reserve space, LED strip files, QCode
 * reserved slots, MIDI with its IDB data, actions and audio) is loaded or encoded into byte lists,
 * and the stages share a result type and message through callbacks. Build runs the stages in a
 * fixed order, stops at the first Error and carries a Warning through to the end. The byte lists
 * are flattened into a section list sorted by section code, then laid out as a 12-byte header, an
 * offset table and an aligned data area padded with 0xFF. The image size is checked against the
 * configured memory, and a transfer record keeps the image length and its 24-bit checksum.
 */
using Quaneno.Action;
using Quaneno.Action.Factory;
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.UpdateableResource.Build.Config;
using Quaneno.Bin.UpdateableResource.Build.Data;
using Quaneno.Bin.UpdateableResource.Build.Result;
using Quaneno.Bin.UpdateableResource.Data.Option.Reserve;
using Quaneno.Bin.UpdateableResource.Data.Section;
using Quaneno.Bin.UpdateableResource.Enum;
using SectionType = Quaneno.Bin.UpdateableResource.Enum.SectionType;
using Quaneno.Bin.UpdateableResource.File.Project;
using Quaneno.Bin.UpdateableResource.Service;
using Quaneno.Bin.UpdateableResource.Utils;
using Quaneno.Core;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QFile;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.Bin.UpdateableResource.Build
{
    /// <summary>
    /// Each Build call replaces the token source, the message table and the last progress value.
    /// The private helpers read MessageResource directly, so they expect Build to have loaded it
    /// first.
    /// </summary>
    internal class BuildNx1EF : IBuild
    {
        /// <summary>
        /// Raised from ProgressChanged with a fraction that Build steps from 0 up to 1. The sender
        /// is this builder.
        /// </summary>
        public event ProgressValueChangedEventHandler ProgressValueChanged;
        /// <summary>
        /// Raised right after each progress event with a localized stage name from MessageResource.
        /// SendProgressChanged fires the two events in that order.
        /// </summary>
        public event PresentStageChangedEventHandler PresentStageChanged;

        /// <summary>
        /// Build sets this to the caller's source or to a new one, after the config type check.
        /// Cancel signals it, and every stage reads its token.
        /// </summary>
        CancellationTokenSource CancellationTokenSource { get; set; }
        /// <summary>
        /// Build copies this token once into a local and passes that copy to each stage, so all
        /// stages see the same cancellation.
        /// </summary>
        internal CancellationToken Token { get { return CancellationTokenSource.Token; } }
        /// <summary>
        /// Last fraction sent through ProgressChanged. In Build it rises from 0 to 1 across the
        /// stages.
        /// </summary>
        double ProgressValue { get; set; }

        /// <summary>
        /// Maps keys of the form UDRBuildM plus four digits to localized text for the calling
        /// thread's culture. Every error, warning and stage string in this class is looked up here,
        /// and several entries are format strings filled with paths, sizes or exception text.
        /// </summary>
        Dictionary<string, string> MessageResource { get; set; }

        /// <summary>
        /// Runs the whole pipeline and returns a BuildResultNx1EF. Exceptions raised before the try
        /// block, such as a null message table, reach the caller; later ones become an Error
        /// result. Stages share the locals resultType and message through callbacks, and after each
        /// stage only Error stops the run. So a Warning from the MIDI stage survives to the end
        /// unless a later Error replaces it. On success the result holds the per-kind source data,
        /// the image bytes, the overrun flag and one transfer record.
        /// </summary>
        public IBuildResult Build(ProjectFileInfo projectInfo, IBuildConfig buildConfig, CancellationTokenSource tokenSource = null)
        {
            string message = string.Empty;
            // Only the calling thread's culture name picks the language, so the same project can
            // give messages in different languages depending on which thread calls Build.
            LanguageType language = LocalizationService.ConvertLanguage(Thread.CurrentThread.CurrentCulture.Name);
            MessageResource = new LocalizationService().GetLocalizationDictionary(language, "UDRBuildMessage");
            // Every later message lookup indexes this table, so this failure is thrown instead of
            // being returned as a result.
            if (MessageResource == null)
            {
                throw new Exception("Message Resource is null!");
            }
            // The dictionary indexer throws KeyNotFoundException for an absent key; the ?. only
            // covers a key that is present with a null value.
            string stageName = MessageResource["UDRBuildM0001"]?.ToString();
            // Each SendProgressChanged call also sleeps 50 ms. A complete run makes 14 such calls,
            // so Build takes about 0.7 s on top of the actual work.
            SendProgressChanged(0, stageName);
            ResultType resultType = ResultType.UnKnow;
            // UnKnow means no stage has reported anything yet. At the end it becomes Success only
            // if it is still UnKnow.
            BuildResultNx1EF result = new BuildResultNx1EF() { ResultType = resultType };
            // A wrong config type ends the build before the token source is assigned, and the
            // Error result carries no build data.
            if (!(buildConfig is BuildConfigNx1EF buildNx1EFConfig))
            {
                resultType = ResultType.Error;
                result.ResultType = resultType;
                result.Message = MessageResource["UDRBuildM0002"]?.ToString();
                return result;
            }
            // When the caller gives a source, cancelling it from outside stops the build just as
            // Cancel does.
            CancellationTokenSource = tokenSource ?? new CancellationTokenSource();
            var token = Token;
            try
            {
                string stageName1 = MessageResource["UDRBuildM0003"]?.ToString();
                SendProgressChanged(0.05, stageName1);
                message = string.Empty;
                // The property pattern fails for a null projectInfo as well as for any other chip
                // family, so the null branches of CheckSection and CheckSupportSectionCount are
                // not reached from here.
                if (!(projectInfo is { ChipFamily: ChipFamily.NX1EF }))
                {
                    resultType = ResultType.Error;
                    result.ResultType = resultType;
                    result.Message = MessageResource["UDRBuildM0004"]?.ToString();
                    return result;
                }
                // A project with nothing in any source is not an error. It yields a Warning whose
                // image is only the 12-byte header and whose transfer record has alignment off,
                // and SourceData is left unset.
                if (!CheckSection((m) =>
                {
                    message = m;
                }, projectInfo))
                {
                    var embeddedFlashWithoutSection = GetNoAnySectionEmbeddedFlash();
                    var transferInfoWithoutSection = GetTransferInfo(embeddedFlashWithoutSection, false);
                    resultType = ResultType.Warning;
                    result.ResultType = resultType;
                    result.Message = message;
                    result.BuildData = embeddedFlashWithoutSection;
                    result.TransferInfoCollection = new List<IExternalRiffSerializable>() { transferInfoWithoutSection };
                    return result;
                }
                // The section table stores its entry count in 16 bits. More than 65535 listed
                // items is rejected here, before any file is read or encoded.
                if (!CheckSupportSectionCount((m) =>
                {
                    message = m;
                }, projectInfo))
                {
                    resultType = ResultType.Error;
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                // All loading stages share this stage name. Only the fraction changes, from 0.1 to
                // 0.7, in the order the stages run below.
                var subProcessStage = MessageResource["UDRBuildM0005"]?.ToString();
                SendProgressChanged(0.1, subProcessStage);
                // Each Get...SourceData stage works the same way. On failure it calls back with
                // Error and a message and returns null; when the project has nothing of its kind
                // it returns null without calling back. The resultType check after each call is
                // therefore what tells failure apart from absence.
                var userDefinedSourceData = GetUserDefinedSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.2, subProcessStage);
                var cvrSourceData = GetCvrSourceData((r, m) =>
               {
                   resultType = r;
                   message = m;
               }, projectInfo, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.3, subProcessStage);
                var recordSourceData = GetRecordSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.35, subProcessStage);
                var voiceTagSourceData = GetVoiceTagSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.4, subProcessStage);
                var ledStripSourceData = GetLedStripSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, buildNx1EFConfig, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.45, subProcessStage);
                var qCodeReservedSourceData = GetQCodeReservedSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.5, subProcessStage);
                // This is the only stage that can call back with Warning, for MIDI conversion
                // warnings. The check below ignores that value, so the build goes on and the
                // warning text stays in message.
                var qmdSourceData = GetQmdSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, buildNx1EFConfig, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                // When the stage returns null, MidiData stays null and GetSourceDataTable adds no
                // MIDI sections. IdbData is stored in the result only and never becomes a section.
                Tuple<QmdData, List<byte>> qmdData = null;
                Dictionary<MidiData, List<byte>> midiData = null;
                if (qmdSourceData != null)
                {
                    qmdData = qmdSourceData.Item1;
                    midiData = qmdSourceData.Item2;
                }
                //IDB Data無法帶入任何EFH參數，因此不進行任何計算處理
                SendProgressChanged(0.6, subProcessStage);
                var actionData = GetActionSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.7, subProcessStage);
                var audioData = GetAudioSourceData((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, projectInfo, buildNx1EFConfig, token);
                if (resultType == ResultType.Error)
                {
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                // From here on the work is layout, not loading, reported under a second stage name
                // at 0.8 and 0.9.
                var subProcessStage1 = MessageResource["UDRBuildM0006"]?.ToString();
                SendProgressChanged(0.8, subProcessStage1);
                // The per-kind dictionaries are kept as built, including the CVR recognition info,
                // so the caller gets them through SourceData as well as in the flattened list.
                var resultData = new BuildResultDataNx1EF()
                {
                    AudioData = audioData,
                    ActionData = actionData,
                    IdbData = qmdData,
                    MidiData = midiData,
                    CvrData = cvrSourceData,
                    UserDefinedData = userDefinedSourceData,
                    LedStripData = ledStripSourceData,
                    VoiceTagData = voiceTagSourceData,
                    RecordData = recordSourceData,
                    QCodeReservedData = qCodeReservedSourceData,
                };
                // Flattens all kinds into one list of (section type, file, bytes) ordered by
                // numeric section code. Both the offset table and the data area are generated from
                // this same list, so its order fixes the image layout.
                var sourceDataTable = GetSourceDataTable((r, m) =>
                {
                    resultType = r;
                    message = m;
                },
                resultData, token);
                if (resultType == ResultType.Error)
                {
                    resultType = ResultType.Error;
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                SendProgressChanged(0.9, subProcessStage1);
                // Always true here. After a section, padding up to that section's boundary is
                // added unless the next new section pads its own start.
                bool isEndAlignment = true;
                var embeddedFlash = GetEmbeddedFlash((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, sourceDataTable, isEndAlignment, token);
                if (resultType == ResultType.Error)
                {
                    resultType = ResultType.Error;
                    result.ResultType = resultType;
                    result.Message = message;
                    return result;
                }
                // An image larger than MemorySize is still returned with its bytes. The callback
                // sets Error and the message, and IsOverrunTheMemorySize tells the caller the
                // reason.
                long memorySize = buildNx1EFConfig.MemorySize;
                int dataLength = embeddedFlash.Count;
                bool isOverRunTheMemorySize = CheckedMemorySize((r, m) =>
                {
                    resultType = r;
                    message = m;
                }, memorySize, dataLength);
                // Still being UnKnow here means no stage warned and the size fit, so the result
                // becomes Success. A Warning or the size Error is kept.
                resultType = resultType == ResultType.UnKnow ? ResultType.Success : resultType;
                // The transfer record takes its checksum from the first three image bytes and its
                // length from the image. Its alignment flag uses the same test that decided
                // whether the alignment table was written. If building the record throws, the
                // collection holds null.
                var transferInfo = GetTransferInfo(embeddedFlash, sourceDataTable);
                result.ResultType = resultType;
                result.Message = message;
                result.SourceData = resultData;
                result.BuildData = embeddedFlash;
                result.IsOverrunTheMemorySize = isOverRunTheMemorySize;
                result.TransferInfoCollection = new List<IExternalRiffSerializable>() { (IExternalRiffSerializable)transferInfo };
                string stageName2 = MessageResource["UDRBuildM0007"]?.ToString();
                SendProgressChanged(1, stageName2);

                return result;
            }
            catch (Exception ex)
            {
                // Exceptions that no stage catches end here, for example from GetSourceDataTable
                // or a missing message key. The exception's own text becomes the message.
                resultType = ResultType.Error;
                result.ResultType = resultType;
                result.Message = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Signals the token source that Build assigned. Most stages check the token between items
        /// and then end the build as an Error with the M0008 cancel message.
        /// </summary>
        public void Cancel()
        {
            CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Compares the image length with the configured memory size; long.MaxValue means no limit,
        /// and a length equal to the limit passes. On overrun it calls back Error with both sizes,
        /// digit-grouped, plus their ratio, and returns true.
        /// </summary>
        bool CheckedMemorySize(Action<ResultType, string> callBack, long memorySize, int dataLength)
        {
            bool isOverrunTheSize = false;
            if (memorySize == long.MaxValue)
            {
                return isOverrunTheSize;
            }
            var fileSize = dataLength;
            if (fileSize > memorySize)
            {
                var resultType = ResultType.Error;
                // For a 1,048,576-byte memory and a 1,200,000-byte image, the ratio 1.14441 rounds
                // to 1.144 and prints as 114.4%.
                var proportion = Math.Round((double)fileSize / (double)memorySize, 3);
                var message = string.Format(MessageResource["UDRBuildM0028"]?.ToString(), string.Format("{0:N0}", memorySize), Environment.NewLine, string.Format("{0:N0}", fileSize), string.Format("{0:0.0%}", proportion));
                callBack.Invoke(resultType, message);
                return true;
            }
            return isOverrunTheSize;
        }

        /// <summary>
        /// Sets the alignment flag to true when any entry has Alignment above 1, then delegates to
        /// the other overload. A null list throws inside and gives a null record.
        /// </summary>
        QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo GetTransferInfo(List<byte> embeddedFlash, List<Tuple<SectionType, IFileData, List<byte>>> sectionSourceTable)
        {
            try
            {
                var sectionTable = sectionSourceTable;
                bool isAlignment = IsSectionAlignment(sectionTable);
                return GetTransferInfo(embeddedFlash, isAlignment);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the record from the finished image: its length as a 32-bit count and the 24-bit
        /// checksum held in its first three bytes. A null image, or one shorter than three bytes,
        /// gives null.
        /// </summary>
        QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo GetTransferInfo(List<byte> embeddedFlash, bool isAlignment)
        {
            try
            {
                if (embeddedFlash == null)
                {
                    return null;
                }
                // The fourth byte stays zero, so on a little-endian machine the value is the three
                // checksum bytes read low byte first. An image that starts 18 00 00 gives a
                // checksum of 0x18, which is 24.
                var checksum = new byte[4];
                embeddedFlash.CopyTo(0, checksum, 0, 3);
                uint toChecksum = BitConverter.ToUInt32(checksum, 0);
                var transferInfo = new QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo()
                {
                    UserDefinedDataLength = (uint)embeddedFlash.Count,
                    UserDefinedDataProgramChecksum = toChecksum,
                    Alignment = isAlignment
                };
                return transferInfo;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Produces the image for a project with no sections, which is just the 12-byte header. On
        /// a little-endian machine it is 18 00 00 00 0C 00 00 00 0C 00 00 00, because size and
        /// total length are both 12 and their byte sum is 24.
        /// </summary>
        List<byte> GetNoAnySectionEmbeddedFlash()
        {
            var emptyTableData = new List<byte>();
            var emptyData = new List<byte>();
            var result = GetEmbeddedFlashInformation(emptyTableData, emptyData);
            return result;
        }

        /// <summary>
        /// Assembles the image as header, then table, then data. The table and the data are
        /// computed separately from the same list and must agree on every offset. Cancellation seen
        /// after any step, or an exception anywhere, calls back Error and returns null, which Build
        /// checks before using the result.
        /// </summary>
        List<byte> GetEmbeddedFlash(Action<ResultType, string> callBack, List<Tuple<SectionType, IFileData, List<byte>>> sourceTable, bool isEndAlignment, CancellationToken token)
        {
            try
            {
                // GetEmbeddedFlashTable returns null when it sees cancellation. The token check
                // right after keeps that null away from the header and AddRange calls.
                var table = GetEmbeddedFlashTable(sourceTable, isEndAlignment, token);
                var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                if (token.IsCancellationRequested)
                {
                    callBack.Invoke(ResultType.Error, cancelMessage);
                    return null;
                }
                var data = GetEmbeddedFlashData(sourceTable, isEndAlignment, token);
                if (token.IsCancellationRequested)
                {
                    callBack.Invoke(ResultType.Error, cancelMessage);
                    return null;
                }
                // The header needs the final table and data sizes for its length and checksum, so
                // it is built last but placed first.
                var information = GetEmbeddedFlashInformation(table, data);
                if (token.IsCancellationRequested)
                {
                    callBack.Invoke(ResultType.Error, cancelMessage);
                    return null;
                }

                // Layout: the 12-byte header, then the count, entry and optional alignment tables,
                // then the data area, whose first byte sits at GetDataStartPosition.
                var result = new List<byte>();
                result.AddRange(information);
                result.AddRange(table);
                result.AddRange(data);
                return result;
            }
            catch (Exception)
            {
                var message = MessageResource["UDRBuildM0009"]?.ToString();
                callBack.Invoke(ResultType.Error, message);
                return null;
            }

        }

        /// <summary>
        /// Returns only the 12 header bytes: a 3-byte checksum, a zero byte, the header size 12 and
        /// the total image length, each size as 32 bits. The checksum is the byte sum of size,
        /// length, table and data, which is every image byte after the first four. The sum is held
        /// in a uint, so it wraps on overflow.
        /// </summary>
        List<byte> GetEmbeddedFlashInformation(List<byte> table, List<byte> data)
        {
            var isLittleEndian = BitConverter.IsLittleEndian;
            var result = new List<byte>();
            // The header size is fixed at 12, and the length counts header, table and data. With a
            // 28-byte table and 18 data bytes the length is 58.
            var size = BitConverter.GetBytes((uint)12);
            var length = BitConverter.GetBytes((uint)(12 + table.Count + data.Count));
            if (!isLittleEndian)
            {
                size.Reverse();
                length.Reverse();
            }

            var array = new List<byte>();
            array.AddRange(size);
            array.AddRange(length);
            array.AddRange(table);
            array.AddRange(data);
            uint checksum = 0;
            foreach (var vData in array)
            {
                checksum += vData;
            }

            var sumChecksum = BitConverter.GetBytes(checksum);
            if (!isLittleEndian)
            {
                sumChecksum.Reverse();
            }
            // On a little-endian machine only the low three bytes of the sum are kept, so a sum of
            // 0x01234567 is stored as 67 45 23. The fourth byte is always 0.
            var slicedSumChecksum = sumChecksum.Take(3).ToArray();
            var checkByte = (byte)(0 & 0xFF);
            result.AddRange(slicedSumChecksum);
            result.Add(checkByte);
            result.AddRange(size);
            result.AddRange(length);
            return result;
        }

        /// <summary>
        /// Writes the section count, then for each entry a type byte and a 32-bit offset counted
        /// from the image start. After the last entry comes that entry's byte length. When any
        /// section is aligned, a second table follows with a 16-bit alignment value and a 32-bit
        /// length for each entry. Returns null on cancellation. Example: A (10 bytes, Alignment 4)
        /// and B (6 bytes, Alignment 1) start at 40. A gets offset 40, ends at 50 and is padded to
        /// 52 because B has no alignment, so B gets offset 52.
        /// </summary>
        List<byte> GetEmbeddedFlashTable(List<Tuple<SectionType, IFileData, List<byte>>> sectionTable, bool isEndAlignment, CancellationToken token)
        {
            var isLittleEndian = BitConverter.IsLittleEndian;
            var table = new List<byte>();
            var tableAlignment = new List<byte>();
            // The count is masked to 16 bits. CheckSupportSectionCount has already kept the number
            // of listed items at or below 65535.
            var count = BitConverter.GetBytes((ushort)(0xFFFF & sectionTable.Count));
            if (!isLittleEndian)
            {
                count.Reverse();
            }
            table.AddRange(count);

            bool isSectionAlignment = IsSectionAlignment(sectionTable);
            // Offsets begin right after the header and both tables, so the first section's offset
            // is that combined size plus its own start padding.
            int address = GetDataStartPosition(sectionTable);
            // A file object that already has an offset keeps its first one, so repeated entries
            // for the same object point at a single copy of the data. This matches
            // GetEmbeddedFlashData, which writes each object once. Lookup uses the key's equality.
            Dictionary<IFileData, int> sectionAddress = new Dictionary<IFileData, int>();

            for (int i = 0; i < sectionTable.Count; i++)
            {
                if (token.IsCancellationRequested)
                {
                    return null;
                }
                var item = sectionTable[i];
                var sectionType = item.Item1;
                var fileSection = item.Item2;
                var fileData = item.Item3;
                // CheckAlignment turns Alignment 4 into 3, and 1 or less into 0. alignmentValue
                // below adds 1 back, so it is the byte boundary, and 1 means no alignment.
                var alignment = CheckAlignment(fileSection.Alignment);
                bool lastOne = i == sectionTable.Count - 1;

                int sectionValue = SectionUtility.ConvertSectionType(sectionType);
                int offset_calculation = 0;
                if (sectionAddress.ContainsKey(fileSection))
                {
                    offset_calculation = sectionAddress[fileSection];
                }
                else
                {
                    //對齊計算位置
                    var alignmentValue = alignment + 1;
                    // Start padding: at address 41 with boundary 16, 41 % 16 is 9, so 7 bytes are
                    // skipped and the offset is 48.
                    int align = address % alignmentValue;
                    int padding = ((align == 0) ? 0 : (alignmentValue - align));

                    offset_calculation = address + padding;
                    sectionAddress.Add(fileSection, offset_calculation);

                    // address now points just past this section's bytes, which already include any
                    // Padding appended when the source was loaded.
                    address = offset_calculation + fileData.Count;

                    //結尾對齊計算
                    if (isEndAlignment)
                    {
                        //取得下一個Section資料類型
                        var nextSection = sectionTable.FirstOrDefault(s => !sectionAddress.ContainsKey(s.Item2));
                        // nextSection is the first entry whose object has no offset yet. End
                        // padding is added after the last new section, or when the next new
                        // section has no alignment. When the next section is aligned, its start
                        // padding covers the gap instead. GetEmbeddedFlashData applies the same
                        // rule, so the data area matches these offsets.
                        if (nextSection == null || lastOne || IsNeedEndAlignment(nextSection))
                        {
                            int endAlign = address % alignmentValue;
                            int endPadding = (endAlign == 0) ? 0 : (alignmentValue - endAlign);
                            address += endPadding;
                        }
                    }
                }
                // Only the low byte of the section code from SectionUtility is stored, and the
                // offset is written as 32 bits.
                var typeValue = (byte)(sectionValue & 0xFF);
                var offsetValue = BitConverter.GetBytes((uint)(0xFFFFFFFF & offset_calculation));
                if (!isLittleEndian)
                {
                    offsetValue.Reverse();
                }
                table.Add(typeValue);
                table.AddRange(offsetValue);
                // Only the last entry carries a length in the main table; these are the 4 bytes
                // that GetDataStartPosition counts. For a repeated last entry it is that entry's
                // own byte count, even though its offset is shared.
                if (lastOne)
                {
                    var endOffsetValue = BitConverter.GetBytes((uint)(0xFFFFFFFF & fileData.Count));
                    if (!isLittleEndian)
                    {
                        endOffsetValue.Reverse();
                    }
                    table.AddRange(endOffsetValue);
                }

                // When any entry has Alignment above 1, this second table gets a row for every
                // entry, repeated ones included. GetDataStartPosition and the transfer record's
                // flag use the same test. The 16-bit value is the CheckAlignment result, so
                // Alignment 4 is stored as 3.
                if (isSectionAlignment)
                {
                    var alignmentValueData = BitConverter.GetBytes((ushort)(0xFFFF & alignment));
                    if (!isLittleEndian)
                    {
                        alignmentValueData.Reverse();
                    }
                    tableAlignment.AddRange(alignmentValueData);

                    var alignmentOffsetValue = BitConverter.GetBytes((uint)(0xFFFFFFFF & fileData.Count));
                    if (!isLittleEndian)
                    {
                        alignmentOffsetValue.Reverse();
                    }
                    tableAlignment.AddRange(alignmentOffsetValue);
                }
            }
            var result = new List<byte>();
            result.AddRange(table);
            result.AddRange(tableAlignment);
            return result;
        }

        /// <summary>
        /// Writes the data area in list order, each distinct object once, and fills gaps with 0xFF.
        /// It tracks the absolute position as start plus bytes written, so its padding follows the
        /// same arithmetic as the offsets in GetEmbeddedFlashTable. Changing one without the other
        /// would put sections at the wrong offsets. Returns null on cancellation.
        /// </summary>
        List<byte> GetEmbeddedFlashData(List<Tuple<SectionType, IFileData, List<byte>>> table, bool isEndAlignment, CancellationToken token)
        {
            var data = new List<byte>();
            int address = GetDataStartPosition(table);
            if (table != null && table.Count > 0)
            {
                List<IFileData> isExistList = new List<IFileData>();
                for (int i = 0; i < table.Count; i++)
                {
                    if (token.IsCancellationRequested)
                    {
                        return null;
                    }
                    var fileSection = table[i];
                    var sectionType = fileSection.Item1;
                    var section = fileSection.Item2;
                    var fileData = fileSection.Item3;

                    // A repeated object is skipped because its table offset points at the copy
                    // written the first time.
                    if (!isExistList.Contains(section))
                    {
                        isExistList.Add(section);
                        var alignment = CheckAlignment(section.Alignment) + 1;
                        // Pads with 0xFF up to the boundary. With data starting at 40 and 10 bytes
                        // written, boundary 4 puts position 50 two bytes short, so 2 bytes are
                        // added.
                        int align = (address + data.Count) % alignment;
                        if (align > 0)
                        {
                            int padding = alignment - align;
                            data.AddRange(Enumerable.Repeat((byte)0xFF, padding));
                        }
                        //Data
                        data.AddRange(fileData);
                        //結尾對齊計算
                        if (isEndAlignment)
                        {
                            bool lastOne = i == table.Count - 1;
                            //取得下一個Section資料類型
                            var nextSection = table.FirstOrDefault(s => !isExistList.Contains(s.Item2));
                            // Same end-padding rule as in the table. lastOne is the position in
                            // the list, while nextSection is the first entry not yet written.
                            if (nextSection == null || lastOne || IsNeedEndAlignment(nextSection))
                            {
                                int endAlign = (address + data.Count) % alignment;
                                if (endAlign > 0)
                                {
                                    int endPadding = alignment - endAlign;
                                    data.AddRange(Enumerable.Repeat((byte)0xFF, endPadding));
                                }
                            }
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Groups every loaded kind by section type, appending when a type already has entries. It
        /// then sorts the groups by numeric section code and flattens them into (type, file, bytes)
        /// triples; within a group, the order is the one its dictionary yields. Between kinds it
        /// checks for cancellation, calling back Error and returning null. A null kind adds
        /// nothing, so if every kind is null the list is empty.
        /// </summary>
        List<Tuple<SectionType, IFileData, List<byte>>> GetSourceDataTable(Action<ResultType, string> callBack, BuildResultDataNx1EF resultData, CancellationToken token)
        {
            var result = new Dictionary<SectionType, List<Tuple<IFileData, List<byte>>>>();
            var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
            var userDefinedSourceData = resultData.UserDefinedData;
            if (userDefinedSourceData != null)
            {
                var structUserDefined = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in userDefinedSourceData)
                {
                    structUserDefined.Add(Tuple.Create(data.Key as IFileData, data.Value));
                }

                if (result.ContainsKey(SectionType.UserDefined))
                {
                    result[SectionType.UserDefined].AddRange(structUserDefined);
                }
                else
                {
                    result.Add(SectionType.UserDefined, structUserDefined);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            var cvrSourceData = resultData.CvrData;
            if (cvrSourceData != null)
            {
                var structCvr = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in cvrSourceData)
                {
                    // Only the bytes go into the list. The recognition info stays in CvrData of
                    // the result.
                    structCvr.Add(Tuple.Create(data.Key as IFileData, data.Value.Item1));
                }

                if (result.ContainsKey(SectionType.Cvr))
                {
                    result[SectionType.Cvr].AddRange(structCvr);
                }
                else
                {
                    result.Add(SectionType.Cvr, structCvr);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            var recordSourceData = resultData.RecordData;
            if (recordSourceData != null)
            {
                var structRecord = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in recordSourceData)
                {
                    structRecord.Add(Tuple.Create(data.Key as IFileData, data.Value));
                }

                if (result.ContainsKey(SectionType.Record))
                {
                    result[SectionType.Record].AddRange(structRecord);
                }
                else
                {
                    result.Add(SectionType.Record, structRecord);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            var voiceTagSourceData = resultData.VoiceTagData;
            if (voiceTagSourceData != null)
            {
                var structVoiceTag = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in voiceTagSourceData)
                {
                    structVoiceTag.Add(Tuple.Create(data.Key as IFileData, data.Value));
                }

                if (result.ContainsKey(SectionType.VoiceTag))
                {
                    result[SectionType.VoiceTag].AddRange(structVoiceTag);
                }
                else
                {
                    result.Add(SectionType.VoiceTag, structVoiceTag);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            var ledStripSourceData = resultData.LedStripData;
            if (ledStripSourceData != null)
            {
                var structLedStrip = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in ledStripSourceData)
                {
                    structLedStrip.Add(Tuple.Create(data.Key as IFileData, data.Value));
                }

                if (result.ContainsKey(SectionType.LedStrip))
                {
                    result[SectionType.LedStrip].AddRange(structLedStrip);
                }
                else
                {
                    result.Add(SectionType.LedStrip, structLedStrip);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            var actionSourceData = resultData.ActionData;
            if (actionSourceData != null)
            {
                var structAction = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in actionSourceData)
                {
                    structAction.Add(Tuple.Create(data.Key as IFileData, data.Value));
                }
                if (result.ContainsKey(SectionType.Action))
                {
                    result[SectionType.Action].AddRange(structAction);
                }
                else
                {
                    result.Add(SectionType.Action, structAction);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            var midiSourceData = resultData.MidiData;
            if (midiSourceData != null)
            {
                var structMidi = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in midiSourceData)
                {
                    structMidi.Add(Tuple.Create(data.Key as IFileData, data.Value));
                }
                if (result.ContainsKey(SectionType.Midi))
                {
                    result[SectionType.Midi].AddRange(structMidi);
                }
                else
                {
                    result.Add(SectionType.Midi, structMidi);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            var audioSourceData = resultData.AudioData;
            if (audioSourceData != null)
            {
                var structAudio = new List<Tuple<IFileData, List<byte>>>();
                foreach (var data in audioSourceData)
                {
                    structAudio.Add(Tuple.Create(data.Key as IFileData, data.Value));
                }
                if (result.ContainsKey(SectionType.Audio))
                {
                    result[SectionType.Audio].AddRange(structAudio);
                }
                else
                {
                    result.Add(SectionType.Audio, structAudio);
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            // Reserved slots are keyed by location number, already limited to 5 through 14. Each
            // number is mapped to a section type, and one that maps to UnKnow is left out of the
            // image.
            var qCodeReservedAudioSource = resultData.QCodeReservedData;
            if (qCodeReservedAudioSource != null)
            {
                foreach (var reserved in qCodeReservedAudioSource)
                {
                    var value = SectionUtility.ConvertSectionType(reserved.Key);
                    if (value != SectionType.UnKnow)
                    {
                        var data = reserved.Value;
                        if (data != null)
                        {
                            var reservedData = new List<Tuple<IFileData, List<byte>>>();
                            foreach (var audio in data)
                            {
                                reservedData.Add(Tuple.Create(audio.Key as IFileData, audio.Value));
                            }
                            if (result.ContainsKey(value))
                            {
                                result[value].AddRange(reservedData);
                            }
                            else
                            {
                                result.Add(value, reservedData);
                            }
                        }
                    }
                }
            }
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(ResultType.Error, cancelMessage);
                return null;
            }
            // Sorting by numeric code, not by the order the kinds were added above, decides where
            // each section sits in the image.
            var orderResult = result.OrderBy(i => SectionUtility.ConvertSectionType(i.Key)).ToDictionary(s => s.Key, s => s.Value);
            var defaultList = new List<Tuple<SectionType, IFileData, List<byte>>>();
            foreach (var item in orderResult)
            {
                var type = item.Key;
                foreach (var val in item.Value)
                {
                    defaultList.Add(Tuple.Create(type, val.Item1, val.Item2));
                }
            }
            return defaultList;
        }

        /// <summary>
        /// Reads the file of each reserved item, location by location. Any location outside 5 to 14
        /// rejects the whole stage. An empty or unreadable file stops with an Error naming its
        /// path, a repeated item keeps its first bytes, and a location with no items is dropped.
        /// Returns null when the project has no reserved items.
        /// </summary>
        Dictionary<int, Dictionary<SectionDefaultData, List<byte>>> GetQCodeReservedSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, CancellationToken token)
        {
            try
            {
                var qCodeReservedAudioSource = projectData.QCodeReservedSource;
                if (qCodeReservedAudioSource != null && qCodeReservedAudioSource.Count > 0)
                {
                    if (qCodeReservedAudioSource.Any(i => i.Key < 5 || i.Key > 14))
                    {
                        var msg = MessageResource["UDRBuildM0010"]?.ToString();
                        callBack.Invoke(ResultType.Error, msg);
                        return null;
                    }

                    var qCodeReserved = new Dictionary<int, Dictionary<SectionDefaultData, List<byte>>>();
                    var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                    var loadFailMessage = MessageResource["UDRBuildM0011"]?.ToString();
                    foreach (var reservedAudio in qCodeReservedAudioSource)
                    {
                        var reservedLocation = reservedAudio.Key;
                        var dataArray = reservedAudio.Value;
                        var defaultData = new Dictionary<SectionDefaultData, List<byte>>();
                        foreach (var data in dataArray)
                        {
                            var path = data.FilePath;
                            if (token.IsCancellationRequested)
                            {
                                callBack.Invoke(ResultType.Error, cancelMessage);
                                return null;
                            }
                            var binData = GetFileData(path);
                            if (binData == null)
                            {
                                var message = string.Format(loadFailMessage, data.FilePath);
                                callBack.Invoke(ResultType.Error, message);
                                return null;
                            }

                            // The 0xFF padding is appended to the loaded bytes themselves, so it
                            // counts in the section length, in the offsets after it and in the
                            // memory check.
                            if (!defaultData.ContainsKey(data))
                            {
                                if (data.Alignment > 1 && data.Padding > 0)
                                {
                                    binData.AddRange(Enumerable.Repeat((byte)0xFF, data.Padding));
                                }
                                defaultData.Add(data, binData);
                            }
                        }
                        if (defaultData.Count > 0)
                        {
                            qCodeReserved.Add(reservedLocation, defaultData);
                        }
                    }
                    if (token.IsCancellationRequested)
                    {
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    return qCodeReserved;
                }
                return null;
            }
            catch (Exception ex)
            {
                var message = string.Format(MessageResource["UDRBuildM0012"]?.ToString(), ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Encodes all project audio with the config's global voice settings. EncodeAudio reports
        /// failure through a non-empty message, which becomes an Error callback here. An exception
        /// becomes an Error built from the audio label and the exception text.
        /// </summary>
        Dictionary<AudioData, List<byte>> GetAudioSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, BuildConfigNx1EF buildConfigNx1EF, CancellationToken token)
        {
            try
            {
                var message = string.Empty;
                var audioData = projectData.AudioSource;
                if (audioData != null && audioData.Count > 0)
                {
                    if (token.IsCancellationRequested)
                    {
                        var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    var encodeData = EncodeAudio((m) =>
                    {
                        message = m;
                    }, audioData, buildConfigNx1EF.GlobalVoiceEncodingConfigure, token);
                    if (!string.IsNullOrEmpty(message))
                    {
                        callBack.Invoke(ResultType.Error, message);
                        return null;
                    }
                    return encodeData;
                }
                return null;
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0013"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Same pattern for actions: EncodeAction reports failure through a message, which becomes
        /// an Error callback. Returns null when the project has no actions.
        /// </summary>
        Dictionary<ActionData, List<byte>> GetActionSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, CancellationToken token)
        {
            try
            {
                var message = string.Empty;
                var actionData = projectData.ActionSource;
                if (actionData != null && actionData.Count > 0)
                {
                    if (token.IsCancellationRequested)
                    {
                        var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    var encodeData = EncodeAction((m) =>
                    {
                        message = m;
                    }, actionData, token);
                    if (!string.IsNullOrEmpty(message))
                    {
                        callBack.Invoke(ResultType.Error, message);
                        return null;
                    }
                    return encodeData;
                }
                return null;
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0014"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Runs only when MIDI sources exist. It converts the project's QMD file once and collects
        /// warnings, then takes the IDB bytes and one encoded block per MIDI source from the
        /// converter's output. Returns (QMD item with IDB bytes, MIDI dictionary) or null. A
        /// Warning callback does not stop it.
        /// </summary>
        Tuple<Tuple<QmdData, List<byte>>, Dictionary<MidiData, List<byte>>> GetQmdSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, BuildConfigNx1EF buildConfigNx1EF, CancellationToken token)
        {
            try
            {
                var message = string.Empty;
                var midiDataList = projectData.MidiSource;
                if (midiDataList != null && midiDataList.Count > 0)
                {
                    // QmdSource is read only when MIDI sources exist, and the conversion uses only
                    // its file path.
                    var qmdData = projectData.QmdSource;
                    var qmdPath = qmdData.FilePath;
                    var midiResult = EncodeMidi((m) =>
                    {
                        message = m;
                    }, qmdPath, buildConfigNx1EF, token);
                    if (!string.IsNullOrEmpty(message))
                    {
                        callBack.Invoke(ResultType.Error, message);
                        return null;
                    }
                    var conversionResult = midiResult.Item1;
                    var warnings = new List<string>();
                    // Warnings that are not about CPU loading are listed per file as name and
                    // description. All CPU-loading warnings together add a single M0029 line. The
                    // list is joined with a space and CRLF and reported as Warning.
                    if (conversionResult.Message.Any(m => m.IsWarning))
                    {
                        foreach (var midiError in conversionResult.Message)
                        {
                            if (midiError.IsWarning && !midiError.IsCpuLoading)
                            {
                                var fileError = midiError as MidiConvertMidiFileError;
                                warnings.Add($"{fileError.FileName} - {fileError.Description}");
                            }
                        }
                    }
                    if (conversionResult.Message.Any(m => (m.IsWarning && m.IsCpuLoading)))
                    {
                        warnings.Add(MessageResource["UDRBuildM0029"]?.ToString());
                    }
                    if (warnings.Count > 0)
                    {
                        callBack.Invoke(ResultType.Warning, string.Join(" \r\n", warnings));
                    }
                    var memoryStream = midiResult.Item2;
                    // The IDB bytes and the MIDI blocks both come from files the converter wrote
                    // into the same OutputStream.
                    var idbData = GetIdbData((m) =>
                    {
                        message = m;
                    }, memoryStream);

                    if (!string.IsNullOrEmpty(message))
                    {
                        callBack.Invoke(ResultType.Error, message);
                        return null;
                    }
                    var midiData = GetMidiData((m) =>
                    {
                        message = m;
                    }, conversionResult, memoryStream, midiDataList);

                    if (!string.IsNullOrEmpty(message))
                    {
                        callBack.Invoke(ResultType.Error, message);
                        return null;
                    }
                    // The QMD item is paired with its IDB bytes, so the result keeps track of
                    // which source they came from.
                    return Tuple.Create(Tuple.Create(qmdData, idbData), midiData);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0015"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Encodes each LED strip file with the config's LED strip settings, which must be set
        /// whenever LED strip sources exist. A failed encode stops with an Error naming the file. A
        /// repeated item keeps its first result, and padding is appended as for the other kinds.
        /// </summary>
        Dictionary<LedStripData, List<byte>> GetLedStripSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, BuildConfigNx1EF buildConfigNx1EF, CancellationToken token)
        {
            try
            {
                var ledStripDataList = projectData.LedStripSource;
                if (ledStripDataList != null && ledStripDataList.Count > 0)
                {
                    if (buildConfigNx1EF.LedStripConfig == null)
                    {
                        var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                        var msg2 = MessageResource["UDRBuildM0016"]?.ToString();
                        var msg3 = MessageResource["UDRBuildM0030"]?.ToString();
                        var message1 = string.Format(msg1, msg2, msg3);
                        callBack.Invoke(ResultType.Error, message1);
                        return null;
                    }

                    var encodeLedStrip = new Dictionary<LedStripData, List<byte>>();
                    var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                    foreach (var ledStrip in ledStripDataList)
                    {
                        if (token.IsCancellationRequested)
                        {
                            callBack.Invoke(ResultType.Error, cancelMessage);
                            return null;
                        }

                        // The encoder also gets the token, and the token is checked again right
                        // after, so an encode cut short by cancellation is reported with the
                        // cancel message rather than as a load failure.
                        var encodeData = EncodeLedStrip(ledStrip, buildConfigNx1EF.LedStripConfig, token);

                        if (token.IsCancellationRequested)
                        {
                            callBack.Invoke(ResultType.Error, cancelMessage);
                            return null;
                        }

                        if (encodeData == null)
                        {
                            var message1 = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), ledStrip.FilePath);
                            callBack.Invoke(ResultType.Error, message1);
                            return null;
                        }

                        // ContainsKey uses LedStripData equality. A repeated item is still
                        // encoded, but its bytes are discarded.
                        if (!encodeLedStrip.ContainsKey(ledStrip))
                        {
                            if (ledStrip.Alignment > 1 && ledStrip.Padding > 0)
                            {
                                encodeData.AddRange(Enumerable.Repeat((byte)0xFF, ledStrip.Padding));
                            }
                            encodeLedStrip.Add(ledStrip, encodeData);
                        }
                    }

                    if (token.IsCancellationRequested)
                    {
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    return encodeLedStrip;
                }
                return null;
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0016"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Loads user-defined items. The IapDownload option gets the generated 512-byte reserve
        /// block; every other option reads its file. A null result stops with an Error naming the
        /// item's path. That covers an empty or unreadable file and an IAP reserve that is absent
        /// or disabled.
        /// </summary>
        Dictionary<UserDefinedData, List<byte>> GetUserDefinedSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, CancellationToken token)
        {
            try
            {
                var userDefined = projectData.UserDefinedSource;
                if (userDefined != null && userDefined.Count > 0)
                {
                    var userDefinedData = new Dictionary<UserDefinedData, List<byte>>();
                    var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                    foreach (var data in userDefined)
                    {
                        var path = data.FilePath;
                        var option = data.ReserveOptionType;
                        if (token.IsCancellationRequested)
                        {
                            callBack.Invoke(ResultType.Error, cancelMessage);
                            return null;
                        }

                        List<byte> binData = null;
                        // IapDownload items ignore their path, but a failure message still names
                        // that path.
                        if (option == ReserveOptionType.IapDownload)
                        {
                            binData = GetIapReserveData(projectData);
                        }
                        else
                        {
                            binData = GetFileData(path);
                        }
                        if (binData == null)
                        {
                            var message = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), data.FilePath);
                            callBack.Invoke(ResultType.Error, message);
                            return null;
                        }

                        if (!userDefinedData.ContainsKey(data))
                        {
                            if (data.Alignment > 1 && data.Padding > 0)
                            {
                                binData.AddRange(Enumerable.Repeat((byte)0xFF, data.Padding));
                            }
                            userDefinedData.Add(data, binData);
                        }
                    }

                    if (token.IsCancellationRequested)
                    {
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    return userDefinedData;
                }
                return null;
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0017"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Loads each CVR model as a tuple of image bytes and recognition info. Unlike the other
        /// kinds, padding is appended only when Alignment is above 4.
        /// </summary>
        Dictionary<CvrData, Tuple<List<byte>, QuanenoRiffCyberonVoiceRecognitionInfo>> GetCvrSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, CancellationToken token)
        {
            try
            {
                var cvrDataSource = projectData.CvrSource;
                if (cvrDataSource != null && cvrDataSource.Count > 0)
                {
                    var cvrData = new Dictionary<CvrData, Tuple<List<byte>, QuanenoRiffCyberonVoiceRecognitionInfo>>();
                    var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                    foreach (var cvr in cvrDataSource)
                    {
                        var path = cvr.FilePath;
                        var adapt = cvr.IsVrAdapt;
                        if (token.IsCancellationRequested)
                        {
                            callBack.Invoke(ResultType.Error, cancelMessage);
                            return null;
                        }
                        var cvrDetail = GetCvrFileBinary(path, adapt);
                        if (cvrDetail == null || cvrDetail.Item1 == null)
                        {
                            var message = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), path);
                            callBack.Invoke(ResultType.Error, message);
                            return null;
                        }
                        if (!cvrData.ContainsKey(cvr))
                        {
                            // With Alignment 4 or less, any Padding value is ignored here, while
                            // the table code still aligns the section to its boundary.
                            if (cvr.Alignment > 4 && cvr.Padding > 0)
                            {
                                cvrDetail.Item1.AddRange(Enumerable.Repeat((byte)0xFF, cvr.Padding));
                            }
                            cvrData.Add(cvr, cvrDetail);
                        }
                    }
                    if (token.IsCancellationRequested)
                    {
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    return cvrData;
                }
                return null;
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0018"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Voice tags need no file. Each gets a buffer of Size bytes of 0xFF, plus Padding when
        /// aligned, which reserves space in the image.
        /// </summary>
        Dictionary<VoiceTagData, List<byte>> GetVoiceTagSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, CancellationToken token)
        {
            try
            {
                var voiceTagDataSource = projectData.VoiceTagSource;
                if (voiceTagDataSource != null && voiceTagDataSource.Count > 0)
                {
                    var voiceTagData = new Dictionary<VoiceTagData, List<byte>>();
                    var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                    foreach (var voiceTag in voiceTagDataSource)
                    {
                        // GetByteData returns an empty list rather than null for a negative Size,
                        // so such a tag gets a zero-length section.
                        var binData = GetByteData(voiceTag.Size, 0xFF);
                        if (binData == null)
                        {
                            var message = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), MessageResource["UDRBuildM0019"]?.ToString());
                            callBack.Invoke(ResultType.Error, message);
                            return default;
                        }
                        if (!voiceTagData.ContainsKey(voiceTag))
                        {
                            if (voiceTag.Alignment > 1 && voiceTag.Padding > 0)
                            {
                                binData.AddRange(Enumerable.Repeat((byte)0xFF, voiceTag.Padding));
                            }
                            voiceTagData.Add(voiceTag, binData);
                        }
                    }
                    if (token.IsCancellationRequested)
                    {
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    return voiceTagData;
                }
                return null;
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0019"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Record areas are reserved the same way as voice tags: Size bytes of 0xFF each, plus
        /// Padding when aligned.
        /// </summary>
        Dictionary<RecordData, List<byte>> GetRecordSourceData(Action<ResultType, string> callBack, ProjectFileInfo projectData, CancellationToken token)
        {
            try
            {
                var recordDataSource = projectData.RecordSource;
                if (recordDataSource != null && recordDataSource.Count > 0)
                {
                    var recordData = new Dictionary<RecordData, List<byte>>();
                    var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                    foreach (var record in recordDataSource)
                    {
                        var binData = GetByteData(record.Size, 0xFF);
                        if (binData == null)
                        {
                            var message = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), MessageResource["UDRBuildM0020"]?.ToString());
                            return default;
                        }
                        if (!recordData.ContainsKey(record))
                        {
                            if (record.Alignment > 1 && record.Padding > 0)
                            {
                                binData.AddRange(Enumerable.Repeat((byte)0xFF, record.Padding));
                            }
                            recordData.Add(record, binData);
                        }
                    }
                    if (token.IsCancellationRequested)
                    {
                        callBack.Invoke(ResultType.Error, cancelMessage);
                        return null;
                    }
                    return recordData;
                }
                return null;
            }
            catch (Exception ex)
            {
                var msg1 = MessageResource["UDRBuildM0021"]?.ToString();
                var msg2 = MessageResource["UDRBuildM0020"]?.ToString();
                var message = string.Format(msg1, msg2, ex.Message);
                callBack.Invoke(ResultType.Error, message);
                return default;
            }
        }

        /// <summary>
        /// Returns count copies of defaultValue. A negative count makes Enumerable.Repeat throw,
        /// which is caught and turned into an empty list.
        /// </summary>
        List<byte> GetByteData(int count, byte defaultValue)
        {
            try
            {
                List<byte> data = Enumerable.Repeat(defaultValue, count).ToList();
                return data;
            }
            catch (Exception)
            {
                var result = new List<byte>();
                return result;
            }
        }

        /// <summary>
        /// The block is 512 bytes of 0xFF with ASCII "UDRM" in bytes 0–3. When voice output is set,
        /// bit 0 of byte 4 is cleared for PWM and set for DAC. All other bits keep 0xFF.
        /// </summary>
        List<byte> GetIapReserveData(ProjectFileInfo projectInfo)
        {
            try
            {
                IapReserveOption option = projectInfo.IapReserveOption;
                // Returns null when there is no IAP option or it is disabled. The user-defined
                // stage then reports a load failure for that item.
                if (option == null)
                {
                    return null;
                }
                if (!option.IsEnable)
                {
                    return null;
                }
                byte[] data = System.Text.Encoding.ASCII.GetBytes("UDRM");
                List<byte> result = Enumerable.Repeat((byte)0xFF, 512).ToList();
                for (int i = 0; i < data.Length; i++)
                {
                    result[i] = data[i];
                }
                if (option.IsVoiceOutput)
                {
                    // Starting from 0xFF, byte 4 ends as 0xFE for Pwm and stays 0xFF for any other
                    // output type.
                    result[4] = (byte)(result[4] & (0xFF - 0x01));
                    result[4] = (byte)(result[4] | ((option.VoiceOutput == Quaneno.Bin.UpdateableResource.Enum.VoiceOutputType.Pwm) ? 0x00 : 0x01));
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the whole file. A read error and a zero-length file both return null, which
        /// callers report as a load failure naming the path.
        /// </summary>
        List<byte> GetFileData(string path)
        {
            try
            {
                byte[] sourceData = System.IO.File.ReadAllBytes(path);

                if (sourceData.Length == 0)
                {
                    return null;
                }
                return sourceData.ToList();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Encodes one LED strip file through ActionEncodeManager. A null config is replaced by a
        /// default built from three encoding settings, but GetLedStripSourceData always passes a
        /// non-null one. Returns the encoded bytes only when the result reports Success, otherwise
        /// null.
        /// </summary>
        List<byte> EncodeLedStrip(LedStripData ledStrip, byte[] ledStripConfig, CancellationToken token)
        {
            var config = ledStripConfig ?? ActionConfigService.GenerateLEDStriConfigData(new ILEDStripEncodingConfigure[]
            {
                new SingleStringEncodingConfigure(default(ActionEncodingColorOrder)),
                new SyncPlayEncodingConfigure(default(ActionEncodingColorOrder), null, null),
                new ScrollingTextEncodingConfigure(default(ActionEncodingColorOrder), default(MatrixFormat), 8, 8, 8, null, default(MatrixRotate))
            });
            var result = ActionEncodeManager.Encode(new LEDStripEncodingConfigure(ledStrip.FilePath, ledStrip.EncodeFormat, ledStrip.ColorOrder, config, token)) as LEDStripEncodingResult;
            return (result?.Success == true) ? result.Data : null;
        }

        ICyberonZipModelReadResult ReadCvrFile(string filePath, bool adapt)
        {
            // Reads the model archive with a null second argument and the adapt flag. The read
            // result feeds both the pack binary and the chunk info.
            return new CyberonZipModelReader().Read(filePath, null, adapt);
        }

        /// <summary>
        /// Produces the CVR section bytes: the model's pack binary followed by a RIFF attachment
        /// holding the recognition info chunk. In the appended part, the first 8 bytes stay clear
        /// and the rest is encrypted. Returns null if reading or packing fails or anything throws.
        /// </summary>
        Tuple<List<byte>, QuanenoRiffCyberonVoiceRecognitionInfo> GetCvrFileBinary(string filePath, bool adapt)
        {
            try
            {
                //讀取Zip檔案
                ICyberonZipModelReadResult result = ReadCvrFile(filePath, adapt);
                if (result.Success == false)
                {
                    return null;
                }
                //取得Zip等價的PACKBIN
                byte[] packBinData = new CyberonZipModelReader().GetPackBinary(result);
                if (packBinData == null)
                {
                    return null;
                }
                List<byte> reuslt = null;
                QuanenoRiffCyberonVoiceRecognitionInfo chunkInfo = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    RiffFileWriter writer = new RiffFileWriter(ms);

                    #region 寫入資訊
                    // Eight zero bytes go first so the chunk starts at offset 8. They are dropped
                    // again when the parts are combined.
                    writer.Write(new byte[8], 0, 8);
                    chunkInfo = GetCvrChunkInfo(result, adapt);
                    writer.WriteChunkBy(chunkInfo.GetChunkId(), chunkInfo);
                    writer.Close();
                    #endregion

                    // MemoryStream.ToArray still works after the writer is closed. Encryption
                    // covers offset 16 onward and is written back in place, so with a 40-byte
                    // attachment bytes 16 to 39 are encrypted.
                    byte[] attachmentData = ms.ToArray();

                    byte[] encodeData = new byte[attachmentData.Length - 16];
                    Buffer.BlockCopy(attachmentData, 16, encodeData, 0, encodeData.Length);
                    Cryptor.Encrypt(encodeData, null);
                    Buffer.BlockCopy(encodeData, 0, attachmentData, 16, encodeData.Length);

                    // The combined length is the pack size plus the attachment minus the 8
                    // placeholder bytes. A 1,000-byte pack and a 40-byte attachment give 1,032
                    // bytes.
                    byte[] combineData = new byte[packBinData.Length + attachmentData.Length - 8];
                    Buffer.BlockCopy(packBinData, 0, combineData, 0, packBinData.Length);
                    Buffer.BlockCopy(attachmentData, 8, combineData, packBinData.Length, attachmentData.Length - 8);
                    reuslt = combineData.ToList();
                }
                return Tuple.Create(reuslt, chunkInfo);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The checksum text is the low 24 bits of the file checksum as six uppercase hex digits,
        /// so 0x12ABCDEF becomes ABCDEF. RAM saving is always On, and the adapt switch is the
        /// inverse of the adapt flag.
        /// </summary>
        QuanenoRiffCyberonVoiceRecognitionInfo GetCvrChunkInfo(ICyberonZipModelReadResult result, bool adapt)
        {
            return new QuanenoRiffCyberonVoiceRecognitionInfo()
            {
                CyberonVoiceRecognitionFileChecksum = string.Format("{0:X6}", result.FileChecksum & 0xFFFFFF),
                CyberonVoiceRecognitionFileUser = result.UserName,
                CyberonVoiceRecognitionFileRAMSaving = SwitchType.On,
                CyberonVoiceRecognitionFileAdapt = adapt ? SwitchType.Off : SwitchType.On
            };
        }

        /// <summary>
        /// Encodes each audio item in order. Every item is encoded, repeated ones too, but only the
        /// first result is stored. A result code other than OK reports the encoder's message and
        /// returns null. Cancellation is checked after each configuration is built.
        /// </summary>
        Dictionary<AudioData, List<byte>> EncodeAudio(Action<string> callBack, List<AudioData> datas, byte[] voiceEncodingConfigure, CancellationToken token)
        {
            var audioData = new Dictionary<AudioData, List<byte>>();
            foreach (var data in datas)
            {
                var configure = GenerateEncodingConfigure(data, voiceEncodingConfigure, token);
                if (token.IsCancellationRequested)
                {
                    var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
                    callBack.Invoke(cancelMessage);
                    return null;
                }
                // The direct cast expects an SPIEncodingResult. Any other type would throw, and
                // GetAudioSourceData catches that.
                var result = (SPIEncodingResult)VoiceEncodeManager.Encode(configure);
                if (result.Code != EncodingResultCode.OK)
                {
                    callBack.Invoke(result.Message);
                    return null;
                }
                if (!audioData.ContainsKey(data))
                {
                    var audioSetting = result.Data.ToList();
                    if (data.Alignment > 1 && data.Padding > 0)
                    {
                        audioSetting.AddRange(Enumerable.Repeat((byte)0xFF, data.Padding));
                    }
                    audioData.Add(data, audioSetting);
                }
            }
            return audioData;
        }

        /// <summary>
        /// Picks the SPI encoding configuration for one item from its algorithm: ADM and ADPCM at 4
        /// or 5 bits, the two subband types, CELP and 16-bit PCM. QIO and mark mode combine into
        /// one flag, passed to every type except CELP. An algorithm not listed returns null.
        /// </summary>
        public IEncodingConfigure GenerateEncodingConfigure(AudioData audio, byte[] globalVoiceEncodingConfigure, CancellationToken cancellationToken)
        {
            AbstractNX1SPIEncodingConfigure spi = null;
            List<int> validChannelList = null;

            // QIO mode needs both QIO support and a QIO setting other than Q0.
            bool isQioMode = audio.IsSupportQio && audio.QioNumber != QioNumberType.Q0;
            // Mark mode is off for PCM and CELP whatever the item says. Otherwise it needs mark
            // support and the Mark flag.
            bool isMarkMode = audio.Algorithm != AlgorithmType.PCM && audio.Algorithm != AlgorithmType.CELP && audio.IsSupportMark && audio.Mark ? true : false;
            var underMarkModeMode = isQioMode | isMarkMode;

            OptimizerType optimizerType = audio.Optimizer;
            // For a non-CELP item with both noise filter and loop on, the optimizer becomes
            // Negative3. The item's own value is not changed.
            if (audio.Algorithm != AlgorithmType.CELP && audio.IsNoiseFilter && audio.Loop && audio.Optimizer != OptimizerType.Negative3)
            {
                optimizerType = OptimizerType.Negative3;
            }

            //加入有效聲道
            if (isQioMode)
            {
                // Channels are numbered from 0, so a QIO count of 3 gives 0, 1 and 2. Outside QIO
                // mode the list stays null.
                validChannelList = new List<int>();
                var count = AudioUtility.ConverQioNumberType(audio.QioNumber);
                for (int i = 0; i < count; i++)
                {
                    validChannelList.Add(i);
                }
            }

            switch (audio.Algorithm)
            {
                case AlgorithmType.ADM4:
                    spi = new NX1SpiADMEncodingConfigure(audio.FilePath, SampleBitType.Bit4, AudioUtility.ConvertFactorType(audio.Factor), audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), underMarkModeMode, validChannelList, true, cancellationToken, globalVoiceEncodingConfigure);
                    break;

                case AlgorithmType.ADM5:
                    spi = new NX1SpiADMEncodingConfigure(audio.FilePath, SampleBitType.Bit5, AudioUtility.ConvertFactorType(audio.Factor), audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), underMarkModeMode, validChannelList, true, cancellationToken, globalVoiceEncodingConfigure);
                    break;

                case AlgorithmType.ADPCM4:
                    spi = new NX1SpiEncodingConfigure(audio.FilePath, SampleBitType.Bit4, AudioUtility.ConvertFactorType(audio.Factor), audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), underMarkModeMode, validChannelList, true, cancellationToken, globalVoiceEncodingConfigure);
                    break;

                case AlgorithmType.ADPCM5:
                    spi = new NX1SpiEncodingConfigure(audio.FilePath, SampleBitType.Bit5, AudioUtility.ConvertFactorType(audio.Factor), audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), underMarkModeMode, validChannelList, true, cancellationToken, globalVoiceEncodingConfigure);
                    break;

                case AlgorithmType.Subband1:
                    spi = new NX1SpiSubbandEncodingConfigure(audio.FilePath, AudioUtility.ConvertFactorType(audio.Factor), audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), AudioUtility.ConvertBandwidthType(audio.Bandwidth), underMarkModeMode, validChannelList, true, audio.Loop, cancellationToken, globalVoiceEncodingConfigure);
                    break;

                case AlgorithmType.Subband2:
                    spi = new NX1SpiSubband2EncodingConfigure(audio.FilePath, AudioUtility.ConvertFactorType(audio.Factor), audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), AudioUtility.ConvertBandwidthType(audio.Bandwidth), underMarkModeMode, validChannelList, true, audio.Loop, cancellationToken, globalVoiceEncodingConfigure);
                    break;

                case AlgorithmType.CELP:
                    spi = new NX1SpiCelpEncodingConfigure(audio.FilePath, audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), cancellationToken, globalVoiceEncodingConfigure);
                    break;

                case AlgorithmType.PCM:
                    // PCM uses 16-bit samples and always passes the UNKNOWN factor instead of the
                    // item's own.
                    spi = new NX1SpiEncodingConfigure(audio.FilePath, SampleBitType.Bit16, AudioUtility.ConvertFactorType(FactorType.UNKNOWN), audio.IsNoiseFilter, AudioUtility.ConvertOptimizerType(optimizerType), underMarkModeMode, validChannelList, true, cancellationToken, globalVoiceEncodingConfigure);
                    break;

                default:
                    break;
            }

            return spi;
        }

        /// <summary>
        /// Encodes action items file by file. The first time an item's path comes up, all items
        /// with that path are converted together with their labels. Each output label is matched to
        /// the first item with that label. A failed conversion, or an output label with no matching
        /// item, reports an error and returns null. An item left without output makes its path
        /// convert again when the loop reaches it.
        /// </summary>
        Dictionary<ActionData, List<byte>> EncodeAction(Action<string> callBack, List<ActionData> datas, CancellationToken token)
        {
            Dictionary<ActionData, List<byte>> actionData = new Dictionary<ActionData, List<byte>>();
            NX1Converter converter = new NX1Converter();
            var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();
            foreach (var data in datas)
            {
                if (!actionData.ContainsKey(data))
                {
                    //根據同文件分類
                    var path = data.FilePath;
                    // Paths are compared as exact strings, so two spellings of the same file are
                    // converted separately.
                    var sampeFile = datas.Where(i => i.FilePath == path).ToList();
                    var labels = sampeFile.Select(i => i.Label).ToList();
                    //實體化Converter物件
                    ConvertSettings cs = new ConvertSettings { EncodeLabels = labels };
                    if (token.IsCancellationRequested)
                    {
                        callBack.Invoke(cancelMessage);
                        return null;
                    }
                    NX1ConverterResult cr = converter.Convert(cs, path);
                    if (cr.Result == ConverterResults.Failure)
                    {
                        var message = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), path);
                        callBack.Invoke(message);
                        return null;
                    }
                    foreach (var item in cr.Datas)
                    {
                        if (token.IsCancellationRequested)
                        {
                            callBack.Invoke(cancelMessage);
                            return null;
                        }
                        var labelName = item.Key;
                        // Items with the same label on the same path all resolve to the first one,
                        // so later ones get no data of their own.
                        var file = sampeFile.FirstOrDefault(i => i.Label == labelName);
                        if (file == null)
                        {
                            var message = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), labelName);
                            callBack.Invoke(message);
                            return null;
                        }
                        if (!actionData.ContainsKey(file))
                        {
                            var encodeData = item.Value.ToList();
                            if (file.Alignment > 1 && file.Padding > 0)
                            {
                                encodeData.AddRange(Enumerable.Repeat((byte)0xFF, file.Padding));
                            }
                            actionData.Add(file, encodeData);
                        }
                    }
                }
            }
            return actionData;
        }

        /// <summary>
        /// Checks that the QMD file exists and is recognized, gets its NX1 config, then converts it
        /// with the build config's MIDI config file. All output files go into an in-memory
        /// OutputStream. A failed check or cancellation reports a message and returns null; success
        /// returns the converter result together with that stream.
        /// </summary>
        Tuple<IMidiConvertFullResult, OutputStream> EncodeMidi(Action<string> callBack, string qmdPath, BuildConfigNx1EF nx1EFconfig, CancellationToken token)
        {
            var cancelMessage = MessageResource["UDRBuildM0008"]?.ToString();

            if (string.IsNullOrEmpty(qmdPath) || !System.IO.File.Exists(qmdPath))
            {
                var message = string.Format(MessageResource["UDRBuildM0022"]?.ToString(), qmdPath);
                callBack.Invoke(message);
                return null;
            }
            QmdInfoResult qmdRecognizeResult;
            var isPassFm = MIDIConverterManager.TryQmdInfoProvider(qmdPath, out qmdRecognizeResult);
            if (!isPassFm)
            {
                var message = string.Format(MessageResource["UDRBuildM0023"]?.ToString(), qmdPath);
                callBack.Invoke(message);
                return null;
            }
            // The NX1 family config is requested for this NX1EF build. A file without one is
            // rejected with the same message as an unrecognized file.
            var qmdConfig = qmdRecognizeResult.GetQmdFileConfig(ChipFamily.NX1) as NX1QmdConfig;
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(cancelMessage);
                return null;
            }
            if (qmdConfig == null)
            {
                var message = string.Format(MessageResource["UDRBuildM0023"]?.ToString(), qmdPath);
                callBack.Invoke(message);
                return null;
            }
            // The stream gathers the converter's output files by name. GetIdbData and GetMidiData
            // later find them with SearchFileStream.
            var memoryStream = new OutputStream();
            QCodeMidiConfig qCodeConfig = new QCodeMidiConfig(nx1EFconfig.MidiConfigFilePath, qmdPath, memoryStream, false, true, true, token);

            if (token.IsCancellationRequested)
            {
                callBack.Invoke(cancelMessage);
                return null;
            }
            var convertResult = MIDIConverterManager.Convert(qCodeConfig);
            if (token.IsCancellationRequested)
            {
                callBack.Invoke(cancelMessage);
                return null;
            }
            // A failed conversion is reported with the generic load-failure message naming the QMD
            // path. The converter's own messages are not passed on.
            if (!convertResult.IsConvertOK)
            {
                var message = string.Format(MessageResource["UDRBuildM0011"]?.ToString(), qmdPath);
                callBack.Invoke(message);
                return null;
            }
            return Tuple.Create(convertResult, memoryStream);
        }

        /// <summary>
        /// Matches each MIDI item to a converted file by the item's file name without extension. It
        /// then loads that file's encoded QCD data from the Midi_Lib folder in the output. An item
        /// with no match, no output file, or data that does not read as encoded source stops with a
        /// load-failure message. A repeated item keeps its first data.
        /// </summary>
        Dictionary<MidiData, List<byte>> GetMidiData(Action<string> callBack, IMidiConvertFullResult result, OutputStream outputStream, List<MidiData> datas)
        {
            string qcdExtension = FileType.QCD.GetFileTypeExtension();
            var midiData = new Dictionary<MidiData, List<byte>>();
            ReadOnlyCollection<IMxFileInfo> mxFiles = result.MxFileFacts;
            var loadFailMessage = MessageResource["UDRBuildM0022"]?.ToString();
            foreach (var data in datas)
            {
                var midiSettingReference = data;
                var dataName = Path.GetFileNameWithoutExtension(data.FilePath);
                // For an item whose path ends in Theme.mid, the name compared is Theme. The match
                // is exact and case-sensitive.
                IMxFileInfo mxDataInfo = mxFiles.FirstOrDefault(mx => mx.SourceFileName == dataName);
                if (mxDataInfo == null)
                {
                    callBack.Invoke(string.Format(loadFailMessage, midiSettingReference.FilePath));
                    return null;
                }
                var midiName = mxDataInfo.Name;

                // Path.Combine uses the platform's separator. SearchFileStream ignores case but
                // not separators.
                var midiMemory = SearchFileStream(outputStream, Path.Combine("Midi_Lib", midiName + "." + qcdExtension));
                if (midiMemory == null)
                {
                    callBack.Invoke(string.Format(loadFailMessage, midiSettingReference.FilePath));
                    return null;
                }
                // CancellationToken.None is passed, so reading the output data cannot be
                // cancelled.
                var audioReadConfigure = new AudioReadConfigure(null, CancellationToken.None) { FileType = FileType.QCD };
                var audioSourceRead = AudioManager.Read(new MemoryStream(midiMemory.ToArray()), audioReadConfigure);
                // A failed read and a source that is not encoded are both reported with the same
                // load-failure message as a missing file.
                if (!audioSourceRead.IsReadOk || !(audioSourceRead.AudioSource is IEncodedSource))
                {
                    callBack.Invoke(string.Format(loadFailMessage, midiSettingReference.FilePath));
                    return null;
                }
                var encodedSource = audioSourceRead.AudioSource as IEncodedSource;
                List<byte> source = encodedSource.GetData().ToList();
                if (!midiData.ContainsKey(midiSettingReference))
                {
                    if (midiSettingReference.Alignment > 1 && midiSettingReference.Padding > 0)
                    {
                        source.AddRange(Enumerable.Repeat((byte)0xFF, midiSettingReference.Padding));
                    }
                    midiData.Add(midiSettingReference, source);
                }
            }
            return midiData;
        }

        /// <summary>
        /// The IDB data is the raw content of the TimberArray.hex output file. If that file is
        /// absent, a load failure is reported.
        /// </summary>
        List<byte> GetIdbData(Action<string> callBack, OutputStream outputStream)
        {
            MemoryStream timberArrayMemory = SearchFileStream(outputStream, "TimberArray.hex");
            if (timberArrayMemory == null)
            {
                var message = string.Format(MessageResource["UDRBuildM0022"]?.ToString(), MessageResource["UDRBuildM0024"]?.ToString());
                callBack.Invoke(message);
                return null;
            }
            return timberArrayMemory.ToArray().ToList();
        }

        /// <summary>
        /// Finds a converter output by name, ignoring case under the current culture, and returns
        /// its stream or null. The first match wins.
        /// </summary>
        MemoryStream SearchFileStream(OutputStream outputStream, string searchFile = "")
        {
            List<Tuple<string, MemoryStream>> fileLists = outputStream.FileList;
            if (string.IsNullOrEmpty(searchFile))
            {
                // With no name given, it returns the first output whose extension, lowercased and
                // without the dot, equals the QMD file type's extension.
                return fileLists.Select(file => new { file, extension = Path.GetExtension(file.Item1) }).Where(a => !string.IsNullOrEmpty(a.extension)).Where(a => a.extension.ToLower().Replace(".", string.Empty) == FileType.qmd.GetFileTypeExtension()).Select(a => a.file.Item2).FirstOrDefault();
            }
            return fileLists.Where(i => string.Equals(i.Item1, searchFile, StringComparison.CurrentCultureIgnoreCase)).Select(i => i.Item2).FirstOrDefault();
        }

        /// <summary>
        /// Forwards the stage name to PresentStageChanged subscribers, if there are any.
        /// </summary>
        void PresentStageNameChanged(object sender, string value)
        {
            PresentStageChanged?.Invoke(sender, value);
        }

        /// <summary>
        /// Stores the value before raising the event, so ProgressValue matches what subscribers are
        /// told.
        /// </summary>
        void ProgressChanged(object sender, double value)
        {
            ProgressValue = value;
            ProgressValueChanged?.Invoke(sender, value);
        }

        /// <summary>
        /// Raises progress, then the stage name, on the calling thread, and then blocks that thread
        /// for 50 ms. The handlers run synchronously inside Build.
        /// </summary>
        void SendProgressChanged(double value, string stageName)
        {
            ProgressChanged(this, value);
            PresentStageNameChanged(this, stageName);
            //等待進度更新
            Thread.Sleep(50);
        }

        /// <summary>
        /// Returns true when the current section must be padded at its end: there is no next new
        /// section, or the next one has no alignment. A next section with Alignment above 1 pads
        /// its own start instead.
        /// </summary>
        bool IsNeedEndAlignment(Tuple<SectionType, IFileData, List<byte>> nextSection)
        {
            if (nextSection == null)
            {
                return true;
            }
            var file = nextSection.Item2;
            return CheckAlignment(file.Alignment) == 0;
        }

        /// <summary>
        /// Converts Alignment to the value stored in the table. Values up to 1 give 0, 2 through
        /// 65535 give Alignment minus 1, and larger values are clamped to 65535 so they fit 16
        /// bits. Callers add 1 to get the boundary, so 4 gives boundary 4 and 70000 gives 65536.
        /// </summary>
        int CheckAlignment(int alignment)
        {
            if (alignment > 1)
            {
                return alignment <= UInt16.MaxValue ? alignment - 1 : UInt16.MaxValue;
            }
            return 0;
        }

        /// <summary>
        /// Returns the absolute offset where section data begins. Three entries give 12+2+15+4=33
        /// without alignment and 33+18=51 with it. This must equal the number of bytes
        /// GetEmbeddedFlashTable writes, plus the header.
        /// </summary>
        int GetDataStartPosition(List<Tuple<SectionType, IFileData, List<byte>>> table)
        {
            var isSectionAlignment = IsSectionAlignment(table);
            var sectionCount = table.Count;
            var tableStartPosition = 12; //SPI資訊Chunk佔用
            //區段個數(2Byte) + 區段數 * (類型(1Byte) + 偏移(4Byte)) + 檔案大小(4Byte) + 區段數 * (對齊(2Byte) + 檔案大小(4Byte))
            var dataLength = isSectionAlignment ? 2 + (sectionCount * 5) + 4 + (sectionCount * 6) : 2 + (sectionCount * 5) + 4;
            var position = tableStartPosition + dataLength;
            return position;
        }

        bool IsSectionAlignment(List<Tuple<SectionType, IFileData, List<byte>>> sentenceTable)
        {
            // One aligned entry is enough to add the alignment table for every entry. An empty
            // list gives false.
            return sentenceTable.Any(i => i.Item2.Alignment > 1);
        }

        /// <summary>
        /// Returns true as soon as any source kind has at least one item; a QCode reserved source
        /// counts only if some location has items. A null project, or one with nothing, reports a
        /// message and returns false. In Build, false leads to the Warning with a header-only
        /// image.
        /// </summary>
        bool CheckSection(Action<string> action, ProjectFileInfo info)
        {
            if (info == null)
            {
                var message = string.Format(MessageResource["UDRBuildM0025"]?.ToString(), "ProjectFileInfo");
                action.Invoke(message);
                return false;
            }

            if (info.UserDefinedSource?.Count > 0)
            {
                return true;
            }

            if (info.CvrSource?.Count > 0)
            {
                return true;
            }

            if (info.RecordSource?.Count > 0)
            {
                return true;
            }

            if (info.VoiceTagSource?.Count > 0)
            {
                return true;
            }

            if (info.LedStripSource?.Count > 0)
            {
                return true;
            }

            // Locations with null or empty lists do not count, so a reserved source whose
            // locations are all empty yields the no-section warning when nothing else is present.
            if (info.QCodeReservedSource?.Count > 0 && info.QCodeReservedSource.Any(i => (i.Value?.Count > 0)))
            {
                return true;
            }

            if (info.ActionSource?.Count > 0)
            {
                return true;
            }

            if (info.MidiSource?.Count > 0)
            {
                return true;
            }

            if (info.AudioSource?.Count > 0)
            {
                return true;
            }

            action.Invoke(MessageResource["UDRBuildM0026"]?.ToString());
            return false;
        }

        /// <summary>
        /// Adds up the listed items kind by kind and fails with a message naming the 65535 limit as
        /// soon as the running total exceeds it. Repeated items are counted too, so the total is
        /// never below the number of table entries written later.
        /// </summary>
        bool CheckSupportSectionCount(Action<string> action, ProjectFileInfo info)
        {
            var message = string.Format(MessageResource["UDRBuildM0027"]?.ToString(), UInt16.MaxValue);
            if (info == null)
            {
                var message1 = string.Format(MessageResource["UDRBuildM0025"]?.ToString(), "ProjectFileInfo");
                action.Invoke(message1);
                return false;
            }
            var sectionCount = info.UserDefinedSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }

            sectionCount += info.CvrSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }

            sectionCount += info.RecordSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }

            sectionCount += info.VoiceTagSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }

            sectionCount += info.LedStripSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }
            // Reserved items are summed over all locations, with null lists counting as none.
            // Locations outside 5 to 14 are counted too; GetQCodeReservedSourceData rejects them
            // later.
            var reservedCount = (info.QCodeReservedSource?.Count ?? 0) > 0 ? info.QCodeReservedSource.Sum(i => i.Value?.Count) ?? default : 0;
            sectionCount += reservedCount;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }

            sectionCount += info.ActionSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }

            sectionCount += info.MidiSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }


            sectionCount += info.AudioSource?.Count ?? 0;
            if (sectionCount > UInt16.MaxValue)
            {
                action.Invoke(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps an oscillator clock setting to its frequency in hertz. Clock_48M and any value not
        /// listed give 48,000,000.
        /// </summary>
        int ConverterOscillatorClockType(OscillatorClockType type)
        {
            switch (type)
            {
                case OscillatorClockType.Clock_12M:
                    return 12000000;
                case OscillatorClockType.Clock_16M:
                    return 16000000;
                case OscillatorClockType.Clock_24M:
                    return 24000000;
                case OscillatorClockType.Clock_32M:
                    return 32000000;
                case OscillatorClockType.Clock_40M:
                    return 40000000;
                case OscillatorClockType.Clock_48M:
                default:
                    return 48000000;
            }
        }
    }
}
