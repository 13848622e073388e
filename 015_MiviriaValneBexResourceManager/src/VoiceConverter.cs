/*
 * Turns voice sources (.wav, .telrevan and .nyw) into chip-specific encoded files and maintains
 * the assembler include file that embeds them. Each chip converter's Convert checks its input and
 * picks a path by extension. It then calls the shared pre-processing helper where one exists, runs
 * VoiceEncodeManager.Encode with a chip-specific configuration, and calls the matching
 * post-processing helper, which places the output and builds the IEncodedData stored on the
 * VoiceFileInformation. WriteIncludeAsmFile later reads that EncodedData back and casts it to the
 * type its extension implies, so each voice entry must have been converted successfully first. The
 * voiceAlign field set by the chip converters' constructors is the state shared between conversion
 * and the listing, and RemoveItemInIncludeAsm edits the listing block by block, splitting on blank
 * lines.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quaneno.Audio.Encode;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Core;
using NywSection = Quaneno.Audio.Nyw.NywSection;

using Miviria.ValneBex.ResourceManager.FileInformation;

namespace Miviria.ValneBex.ResourceManager
{
    /// <summary>
    /// Chip converters derive from this class. They supply Convert and a voiceAlign value, and
    /// reuse the file-placement helpers and the include-listing writer.
    /// </summary>
    public abstract class VoiceConverterBase : IResourceConverter
    {
        #region フィールド
        /// <summary>
        /// Alignment written as an orgalign directive before each included block, where 0 means no
        /// directive. The value is formatted in hex, so 7 gives 0x7 and 16 gives 0x10.
        /// </summary>
        protected int voiceAlign = 0;
        #endregion

        #region メソッド

        public abstract ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo);

        /// <summary>
        /// Splits the .nyw file and sorts its sections. Non-voice sections, and voice sections that
        /// already carry a ReplacePath, go straight into the split list; other voice sections go
        /// into the encode list for the caller to encode one by one. It returns false when a voice
        /// section is met and the family has no extension, leaving encodedData partly filled; a
        /// file with no voice sections succeeds for any family.
        /// </summary>
        protected bool PreProcessForConvertNywFile(VoiceFileInformation voiceInfo, ChipFamily family, out IEncodedData encodedData)
        {
            NywFileReader nywFileReader = new NywFileReader(voiceInfo.FilePath);
            SplitSectionInfo[] infos = nywFileReader.Split();
            encodedData = new NywEncodedData();
            foreach (SplitSectionInfo info in infos)
            {
                // Non-voice sections such as mutes are registered unchanged and need no extension.
                if (info.Type != NywSection.SectionType.Voice)
                {
                    ((NywEncodedData)encodedData).AddSplitInfo(info);
                    continue;
                }
                string ext = GetExtFromChipFamily(family);
                if (string.IsNullOrEmpty(ext))
                {
                    return false;
                }
                if (!String.IsNullOrEmpty(info.ReplacePath))
                {
                    // A section that already has a replacement is not encoded. Its ReplacePath is
                    // pointed at the split file's path with the chip extension, so for NY50 s2.wav
                    // becomes s2.v5x.
                    info.ReplacePath = Path.ChangeExtension(info.FilePath, ext);
                    ((NywEncodedData)encodedData).AddSplitInfo(info);
                }
                else
                {
                    ((NywEncodedData)encodedData).AddNeedEncodeSplitInfo(info);
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the source to a fresh temp path for the encoder. PostProcessForConvertWavFile
        /// later looks for the encoded result beside this copy and removes both files.
        /// </summary>
        protected bool PreProcessForConvertWavFile(string filePath, out string tempPath)
        {
            tempPath = Path.GetTempFileName();
            // GetTempFileName has already created an empty file at this path, and File.Copy
            // without overwrite fails if the target exists.
            File.Delete(tempPath);
            File.Copy(filePath, tempPath);
            return true;
        }

        /// <summary>
        /// Moves one encoded section's output next to the .nyw source and records it as the
        /// section's ReplacePath. For example, split file D:\t\s1.wav with source C:\snd\v.nyw and
        /// NY50 gives D:\t\s1.v5x, which is copied over any existing C:\snd\s1.v5x; the split
        /// source and the output beside it are then deleted.
        /// </summary>
        protected bool PostProcessForConvertNywFile(SplitSectionInfo sectionInfo, string filePath, ChipFamily family)
        {
            string ext = GetExtFromChipFamily(family);
            if (string.IsNullOrEmpty(ext))
            {
                return false;
            }
            // The encoder's output is expected beside the split file, named with the chip
            // extension.
            string tempFilePath = Path.ChangeExtension(sectionInfo.FilePath, ext);
            string fixedFilePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileName(tempFilePath));
            File.Delete(sectionInfo.FilePath);
            File.Copy(tempFilePath, fixedFilePath, true);
            File.Delete(tempFilePath);
            // WriteIncludeAsmFile uses this path as the include target, so it has to be set for
            // every encoded section.
            sectionInfo.ReplacePath = fixedFilePath;
            return true;
        }

        /// <summary>
        /// No file is moved here; the encoded file and the quantization table are expected to sit
        /// beside the source. For example, C:\a\x.telrevan with NY50 gives C:\a\x.v5x and C:\a\x_QM.tbl.
        /// </summary>
        protected bool PostProcessForConvertTelrevanFile(string filePath, ChipFamily family, out IEncodedData encodedData)
        {
            string ext = GetExtFromChipFamily(family);
            if (string.IsNullOrEmpty(ext))
            {
                encodedData = null;
                return false;
            }
            string encodedFilePath = Path.ChangeExtension(filePath,ext);
            string qioFilePath = Path.Combine(Path.GetDirectoryName(filePath),Path.GetFileNameWithoutExtension(filePath)+"_QM.tbl");
            encodedData = new TelrevanEncodedData();
            ((TelrevanEncodedData)encodedData).QioTableFileName = qioFilePath;
            ((TelrevanEncodedData)encodedData).EncodedFileName = encodedFilePath;
            return true;
        }

        /// <summary>
        /// Copies the encoded output from beside the temp copy to beside the source. For example,
        /// with NY40 the file tmpA.v4x next to tmpA.tmp becomes C:\a\x.v4x for the source
        /// C:\a\x.wav. It returns false with encodedData null when the family is unknown or the
        /// encoder left no output.
        /// </summary>
        protected bool PostProcessForConvertWavFile(string filePath, string tempPath, ChipFamily family, out IEncodedData encodedData)
        {
            encodedData = null;
            string ext = GetExtFromChipFamily(family);
            if (string.IsNullOrEmpty(ext))
            {
                return false;
            }
            string encodedFilePath = Path.ChangeExtension(filePath, ext);
            string encodedTempFilePath = Path.ChangeExtension(tempPath, ext);
            if (File.Exists(encodedTempFilePath))
            {
                // An older encoded file is deleted first, because File.Copy here does not
                // overwrite.
                if (File.Exists(encodedFilePath))
                {
                    File.Delete(encodedFilePath);
                }
                File.Copy(encodedTempFilePath, encodedFilePath);
                File.Delete(encodedTempFilePath);
                // The temp copy is removed only on this success path.
                File.Delete(tempPath);
                encodedData = new WavEncodedData();
                ((WavEncodedData)encodedData).EncodedFileName = encodedFilePath;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string for any family other than NY40, NY50 or VALRATRA0, and callers treat
        /// that as failure.
        /// </summary>
        protected string GetExtFromChipFamily(ChipFamily family)
        {
            string ext = string.Empty;
            if (family == ChipFamily.NY40)
            {
                ext = ".v4x";
            }
            else if (family == ChipFamily.NY50)
            {
                ext = ".v5x";
            }
            else if (family == ChipFamily.VALRATRA0)
            {
                ext = ".v7x";
            }
            return ext;
        }

        /// <summary>
        /// Rewrites the include file from scratch, with one block per voice entry. Each block
        /// starts with a separator line and ends with a blank line, and RemoveItemInIncludeAsm
        /// splits the file on those blank lines. An empty list returns before the file is opened,
        /// so an existing include file is left as it was; entries that are not VoiceFileInformation
        /// are skipped.
        /// </summary>
        public void WriteIncludeAsmFile(List<ResourceFileInformation> fileInfoList, string includeAsmFilePath)
        {
            if (fileInfoList.Count == 0)
            {
                return;
            }
            // Written with the same Encoding.Default that RemoveItemInIncludeAsm reads with.
            using (StreamWriter writer = new StreamWriter(includeAsmFilePath, false, System.Text.Encoding.Default))
            {
                foreach (ResourceFileInformation fileInfo in fileInfoList)
                {
                    if (fileInfo is VoiceFileInformation)
                    {
                        VoiceFileInformation voiceInfo = (VoiceFileInformation)fileInfo;
                        writer.WriteLine("; =====================================================");
                        string ext = Path.GetExtension(voiceInfo.FilePath);
                        // The match is case-sensitive, so a path ending in .WAV matches no case
                        // and only the separator line is written for it.
                        switch (ext)
                        {
                            case ".wav":
                                if (voiceAlign != 0)
                                {
                                    writer.WriteLine("orgalign $,0x{0:X}", voiceAlign);
                                }
                                writer.WriteLine("{0}:", voiceInfo.Label);
                                // The cast expects Convert to have stored a WavEncodedData for
                                // this entry.
                                writer.WriteLine("#includata \"{0}\"", ((WavEncodedData)voiceInfo.EncodedData).EncodedFileName);
                                // The WaveFile and TELREVANFile flags in this comment line show
                                // which branch wrote the block. They are true/false here,
                                // false/true for .telrevan, and false/false for .nyw and already
                                // encoded files.
                                writer.WriteLine(string.Format(";NoiseFilter = {0}, WaveFile = {1}, TELREVANFile = {2}, SampleRate = {3}", voiceInfo.NoiseFilter, true, false, voiceInfo.SampleRate));
                                writer.WriteLine();
                                break;
                            case ".telrevan":
                                if (voiceAlign != 0)
                                {
                                    writer.WriteLine("orgalign $,0x{0:X}", voiceAlign);
                                }
                                writer.WriteLine("{0}:", voiceInfo.Label);
                                writer.WriteLine("#includata \"{0}\"", ((TelrevanEncodedData)voiceInfo.EncodedData).EncodedFileName);
                                // The table gets its own label, the voice label plus _QIO, so the
                                // encoded data and its table can each be addressed.
                                writer.WriteLine("{0}_QIO:", voiceInfo.Label);
                                writer.WriteLine("#includata \"{0}\"", ((TelrevanEncodedData)voiceInfo.EncodedData).QioTableFileName);
                                writer.WriteLine(string.Format(";NoiseFilter = {0}, WaveFile = {1}, TELREVANFile = {2}, SampleRate = {3}", voiceInfo.NoiseFilter, false, true, voiceInfo.SampleRate));
                                writer.WriteLine();
                                break;
                            case ".nyw":
                                // A .nyw entry becomes a split listing in comments, followed by
                                // one include per encoded section, with a label in front of it for
                                // every voice section that plays it.
                                NywEncodedData encodedData = voiceInfo.EncodedData as NywEncodedData;
                                // Maps the SplitSections index of each encoded section to the
                                // 1-based voice numbers that use it. For example, sections [voice
                                // a.wav encoded, mute, voice a.wav not encoded, voice b.wav
                                // encoded] give {0: [1, 2], 3: [3]}. The mute is not counted, and
                                // the second a.wav matches section 0 by file name.
                                Dictionary<int, List<int>> outFileReference = new Dictionary<int, List<int>>();
                                // j counts voice sections only, starting at 1, and becomes the
                                // number in the _Sub label.
                                for (int i = 0, j = 1; i < encodedData.SplitSections.Count; i++)
                                {
                                    SplitSectionInfo info = encodedData.SplitSections[i];
                                    if (info.Type == NywSection.SectionType.Voice)
                                    {
                                        // A section from the encode list is encoded data and owns
                                        // its own output.
                                        if (encodedData.NeedEncodeSplitSections.Contains(info))
                                        {
                                            if (!outFileReference.ContainsKey(i))
                                            {
                                                outFileReference[i] = new List<int>();
                                            }
                                            outFileReference[i].Add(j);
                                        }
                                        else
                                        {
                                            // A voice section that was not encoded borrows the
                                            // output of every encoded section whose split file has
                                            // the same name, compared without regard to case. If
                                            // nothing matches, it gets no label.
                                            string fileName = Path.GetFileName(info.FilePath);
                                            for (int k = 0; k < (encodedData as NywEncodedData).SplitSections.Count; k++)
                                            {
                                                if ((encodedData as NywEncodedData).NeedEncodeSplitSections.Contains((encodedData as NywEncodedData).SplitSections[k]) && String.Compare(Path.GetFileName((encodedData as NywEncodedData).SplitSections[k].FilePath), fileName, true) == 0)
                                                {
                                                    if (!outFileReference.ContainsKey(k))
                                                    {
                                                        outFileReference[k] = new List<int>();
                                                    }
                                                    outFileReference[k].Add(j);
                                                }
                                            }
                                        }
                                        j++;
                                    }
                                }
                                // The listing below is made of comment lines only and does not
                                // affect assembly.
                                writer.WriteLine("; {0} Split List", voiceInfo.FilePath);
                                for (int i = 0; i < encodedData.SplitSections.Count; i++)
                                {
                                    SplitSectionInfo info = encodedData.SplitSections[i];
                                    if (info.Type == NywSection.SectionType.Mute)
                                    {
                                        // Duration in whole milliseconds, truncated; for example,
                                        // 8000 samples at 16000 Hz gives 500.
                                        writer.WriteLine("; {0:000}\tMute\t{1}ms", i, (int)(info.SampleCount * 1000F / voiceInfo.SampleRate));
                                    }
                                    else if (info.Type == NywSection.SectionType.Voice)
                                    {
                                        if (encodedData.NeedEncodeSplitSections.Contains(info))
                                        {
                                            writer.WriteLine("; {0:000}\tVoice\t{1} ({2}ms)", i, info.FilePath, (int)(info.SampleCount * 1000F / voiceInfo.SampleRate));
                                        }
                                        else
                                        {
                                            // A voice section that was not encoded is listed with
                                            // the path and duration of each matching encoded
                                            // section, one line per match.
                                            string fileName = Path.GetFileName(info.FilePath);
                                            foreach (SplitSectionInfo splitInfo2 in encodedData.SplitSections)
                                            {
                                                if (encodedData.NeedEncodeSplitSections.Contains(splitInfo2))
                                                {
                                                    string sourceName = Path.GetFileName(splitInfo2.FilePath);
                                                    if (String.Compare(fileName, sourceName, true) == 0)
                                                    {
                                                        writer.WriteLine("; {0:000}\tVoice\t{1} ({2}ms)", i, splitInfo2.FilePath, (int)(splitInfo2.SampleCount * 1000F / voiceInfo.SampleRate));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                writer.WriteLine(string.Format(";NoiseFilter = {0}, WaveFile = {1}, TELREVANFile = {2}, SampleRate = {3}", voiceInfo.NoiseFilter, false, false, voiceInfo.SampleRate));
                                // Each encoded section is emitted once, with all its _Sub labels
                                // stacked in front of a single include, so repeated voices share
                                // one copy of the data.
                                foreach (KeyValuePair<int, List<int>> pair in outFileReference)
                                {
                                    if (voiceAlign != 0)
                                    {
                                        writer.WriteLine("orgalign $,0x{0:X}", voiceAlign);
                                    }
                                    foreach (int id in pair.Value)
                                    {
                                        // In the example above, section 0 gets Label_Sub1 and
                                        // Label_Sub2 before its include line.
                                        writer.WriteLine("{0}_Sub{1}:", voiceInfo.Label, id);
                                    }
                                    // ReplacePath is used as the include target: for encoded
                                    // sections, PostProcessForConvertNywFile has moved the output
                                    // there and deleted the original split file.
                                    writer.WriteLine("#includata \"{0}\"", encodedData.SplitSections[pair.Key].ReplacePath);
                                    writer.WriteLine();
                                }
                                writer.WriteLine();
                                break;
                            // Files that are already encoded are included as they are, with no
                            // EncodedData involved.
                            case ".v4x":
                            case ".v5x":
                            case ".v7x":
                                if (voiceAlign != 0)
                                {
                                    writer.WriteLine("orgalign $,0x{0:X}", voiceAlign);
                                }
                                writer.WriteLine("{0}:", voiceInfo.Label);
                                // The source path itself is included, since no conversion produced
                                // another file.
                                writer.WriteLine("#includata \"{0}\"", voiceInfo.FilePath);
                                writer.WriteLine(string.Format(";NoiseFilter = {0}, WaveFile = {1}, TELREVANFile = {2}, SampleRate = {3}", voiceInfo.NoiseFilter, false, false, voiceInfo.SampleRate));
                                writer.WriteLine();
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes from the include file every blank-line-separated block whose text contains the
        /// file name of filePath. When no #includata text remains afterwards, the include file
        /// itself is deleted. hasItemInAsm is false only in that case; it stays true when the
        /// include file does not exist or when includes remain.
        /// </summary>
        public void RemoveItemInIncludeAsm(string filePath, string includeAsmFilePath, out bool hasItemInAsm)
        {
            hasItemInAsm = true;
            if (!File.Exists(includeAsmFilePath))
            {
                return;
            }
            // Only the name is matched, as a plain substring of each block, so blocks for a file
            // with the same name in another folder are removed too.
            string fileName = Path.GetFileName(filePath);
            // GetFileName returns null only for a null path.
            if (fileName == null)
            {
                return;
            }

            string tempFileContents = string.Empty;
            using (StreamReader reader = new StreamReader(includeAsmFilePath, System.Text.Encoding.Default))
            {
                while (!reader.EndOfStream)
                {
                    // Each outer pass reads one block: the lines up to the next empty line or the
                    // end of the file. A run of blank lines yields empty blocks, which are kept as
                    // single newlines.
                    string line = reader.ReadLine();
                    string lines = string.Empty;
                    while (!string.IsNullOrEmpty(line))
                    {
                        lines += line;
                        lines += "\n";
                        line = reader.ReadLine();
                    }
                    if (!lines.Contains(fileName))
                    {
                        // The extra newline restores the blank line that ended the block, so kept
                        // blocks stay separated; lines are rejoined with \n whatever their
                        // original line ending.
                        tempFileContents += lines;
                        tempFileContents += "\n";
                    }
                }
            }
            // The file is written back with Encoding.Default, the same encoding used to read it.
            using (StreamWriter writer = new StreamWriter(includeAsmFilePath, false, System.Text.Encoding.Default))
            {
                writer.Write(tempFileContents);
            }

            // Separator and comment lines alone do not keep the file; only a remaining #includata
            // line does.
            if (!tempFileContents.Contains("#includata"))
            {
                hasItemInAsm = false;
                File.Delete(includeAsmFilePath);
            }
        }

        #endregion
    }
}

namespace Miviria.ValneBex.ResourceManager.VoiceConverter
{
    /// <summary>
    /// Encodes for NY40 with voiceAlign left at 0, so its include blocks carry no orgalign line.
    /// </summary>
    public class VoiceConverterNy4 : VoiceConverterBase
    {
        /// <summary>
        /// Returns IncorrectInput unless the input is a VoiceFileInformation whose file exists.
        /// Each branch returns on its first failure before EncodedData is assigned, so a failed
        /// call leaves the entry's previous EncodedData in place.
        /// </summary>
        public override ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo)
        {
            VoiceFileInformation info;
            if (fileInfo is VoiceFileInformation && File.Exists(fileInfo.FilePath))
            {
                info = (VoiceFileInformation)fileInfo;
            }
            else
            {
                return ResourceManagerErrorMsg.IncorrectInput;
            }
            // Extension matching is case-sensitive, and any other extension returns
            // NotSupportedFormat.
            string ext = Path.GetExtension(fileInfo.FilePath);
            IEncodedData encodedData = null;
            switch (ext)
            {
                case ".wav":
                    {
                        string tempPath = string.Empty;
                        if (!PreProcessForConvertWavFile(info.FilePath, out tempPath))
                        {
                            return ResourceManagerErrorMsg.VoiceConvertPreProcessError;
                        }
                        // The encoder reads the temp copy, not the source, so its output appears
                        // beside the copy where PostProcessForConvertWavFile looks for it.
                        NY4EncodingConfigure configure = new NY4EncodingConfigure(tempPath, info.Factor, info.FrameSize, true, info.Split, info.NoiseFilter);
                        IEncodingResult result = VoiceEncodeManager.Encode(configure);
                        if (result.Code == EncodingResultCode.OK)
                        {
                            if (!PostProcessForConvertWavFile(info.FilePath, tempPath, ChipFamily.NY40, out encodedData))
                            {
                                return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                            }
                        }
                        else
                        {
                            return ResourceManagerErrorMsg.VoiceConvertError;
                        }
                    }
                    break;
                case ".telrevan":
                    {
                        // TELREVAN input is encoded in place. Its output and _QM.tbl table are
                        // expected beside the source, where PostProcessForConvertTelrevanFile
                        // builds their paths.
                        NY4EncodingConfigure configure = new NY4EncodingConfigure(info.FilePath, info.Factor, info.FrameSize, true, info.Split, info.NoiseFilter);
                        IEncodingResult result = VoiceEncodeManager.Encode(configure);
                        if (result.Code == EncodingResultCode.OK)
                        {
                            if (!PostProcessForConvertTelrevanFile(info.FilePath, ChipFamily.NY40, out encodedData))
                            {
                                return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                            }
                        }
                        else
                        {
                            return ResourceManagerErrorMsg.VoiceConvertError;
                        }
                    }
                    break;
                case ".nyw":
                    {
                        if (!PreProcessForConvertNywFile(info, ChipFamily.NY40, out encodedData))
                        {
                            return ResourceManagerErrorMsg.VoiceConvertPreProcessError;
                        }
                        // Sections are encoded one at a time, and the first failure returns,
                        // leaving outputs already moved on disk. After each encode and move
                        // succeeds, the section is also registered with AddSplitInfo, alongside
                        // the sections the pre-processing step added.
                        foreach (SplitSectionInfo needEncodeInfo in (encodedData as NywEncodedData).NeedEncodeSplitSections)
                        {
                            NY4EncodingConfigure configure = new NY4EncodingConfigure(needEncodeInfo.FilePath, info.Factor, info.FrameSize, true, info.Split, info.NoiseFilter);
                            IEncodingResult result = VoiceEncodeManager.Encode(configure);
                            if (result.Code == EncodingResultCode.OK)
                            {
                                if (!PostProcessForConvertNywFile(needEncodeInfo, info.FilePath, ChipFamily.NY40))
                                {
                                    return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                                }
                            }
                            else
                            {
                                return ResourceManagerErrorMsg.VoiceConvertError;
                            }
                            (encodedData as NywEncodedData).AddSplitInfo(needEncodeInfo);
                        }
                    }
                    break;
                default:
                    return ResourceManagerErrorMsg.NotSupportedFormat;
            }
            // The stored type follows the extension: WavEncodedData for .wav, TelrevanEncodedData
            // for .telrevan and NywEncodedData for .nyw. These are the types WriteIncludeAsmFile
            // casts to.
            info.EncodedData = encodedData;
            return ResourceManagerErrorMsg.NoError;
        }
    }

    /// <summary>
    /// Encodes for NY50 and writes orgalign $,0x7 before each included block.
    /// </summary>
    public class VoiceConverterNy5 : VoiceConverterBase
    {
        public VoiceConverterNy5()
        {
            voiceAlign = 7;
        }

        /// <summary>
        /// Follows the same flow and failure rules as the NY40 converter; the NY50 configuration
        /// takes only the factor and split settings besides the input path.
        /// </summary>
        public override ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo)
        {
            VoiceFileInformation info;
            if (fileInfo is VoiceFileInformation && File.Exists(fileInfo.FilePath))
            {
                info = (VoiceFileInformation)fileInfo;
            }
            else
            {
                return ResourceManagerErrorMsg.IncorrectInput;
            }
            string ext = Path.GetExtension(fileInfo.FilePath);
            IEncodedData encodedData = null;
            switch (ext)
            {
                case ".wav":
                    {
                        string tempPath = string.Empty;
                        if (!PreProcessForConvertWavFile(info.FilePath, out tempPath))
                        {
                            return ResourceManagerErrorMsg.VoiceConvertPreProcessError;
                        }
                        NY5EncodingConfigure configure = new NY5EncodingConfigure(tempPath, info.Factor, info.Split);
                        IEncodingResult result = VoiceEncodeManager.Encode(configure);
                        if (result.Code == EncodingResultCode.OK)
                        {
                            if (!PostProcessForConvertWavFile(info.FilePath, tempPath, ChipFamily.NY50, out encodedData))
                            {
                                return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                            }
                        }
                        else
                        {
                            return ResourceManagerErrorMsg.VoiceConvertError;
                        }
                    }
                    break;
                case ".telrevan":
                    {
                        // Encoded in place as in the NY40 path; the output and table paths are
                        // built with .v5x.
                        NY5EncodingConfigure configure = new NY5EncodingConfigure(info.FilePath, info.Factor, info.Split);
                        IEncodingResult result = VoiceEncodeManager.Encode(configure);
                        if (result.Code == EncodingResultCode.OK)
                        {
                            if (!PostProcessForConvertTelrevanFile(info.FilePath, ChipFamily.NY50, out encodedData))
                            {
                                return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                            }
                        }
                        else
                        {
                            return ResourceManagerErrorMsg.VoiceConvertError;
                        }
                    }
                    break;
                case ".nyw":
                    {
                        if (!PreProcessForConvertNywFile(info, ChipFamily.NY50, out encodedData))
                        {
                            return ResourceManagerErrorMsg.VoiceConvertPreProcessError;
                        }
                        // Each encoded section is moved beside the .nyw source with a .v5x
                        // extension, and then registered with AddSplitInfo.
                        foreach (SplitSectionInfo needEncodeInfo in (encodedData as NywEncodedData).NeedEncodeSplitSections)
                        {
                            NY5EncodingConfigure configure = new NY5EncodingConfigure(needEncodeInfo.FilePath, info.Factor, info.Split);
                            IEncodingResult result = VoiceEncodeManager.Encode(configure);
                            if (result.Code == EncodingResultCode.OK)
                            {
                                if (!PostProcessForConvertNywFile(needEncodeInfo, info.FilePath, ChipFamily.NY50))
                                {
                                    return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                                }
                            }
                            else
                            {
                                return ResourceManagerErrorMsg.VoiceConvertError;
                            }
                            (encodedData as NywEncodedData).AddSplitInfo(needEncodeInfo);
                        }
                    }
                    break;
                default:
                    return ResourceManagerErrorMsg.NotSupportedFormat;
            }
            info.EncodedData = encodedData;
            return ResourceManagerErrorMsg.NoError;
        }
    }

    /// <summary>
    /// Encodes for VALRATRA0, writing .v7x outputs.
    /// </summary>
    public class VoiceConverterValratra : VoiceConverterBase
    {
        public VoiceConverterValratra()
        {
            // VALRATRA output is aligned to 0x10 in the include listing.
            voiceAlign = 16;
        }

        /// <summary>
        /// Follows the same flow and failure rules as the other chip converters, using an
        /// NY7EncodingConfigure built from the entry's factor, split and noise filter settings.
        /// </summary>
        public override ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo)
        {
            VoiceFileInformation info;
            if (fileInfo is VoiceFileInformation && File.Exists(fileInfo.FilePath))
            {
                info = (VoiceFileInformation)fileInfo;
            }
            else
            {
                return ResourceManagerErrorMsg.IncorrectInput;
            }
            string ext = Path.GetExtension(fileInfo.FilePath);
            IEncodedData encodedData = null;
            switch (ext)
            {
                case ".wav":
                    {
                        string tempPath = string.Empty;
                        if (!PreProcessForConvertWavFile(info.FilePath, out tempPath))
                        {
                            return ResourceManagerErrorMsg.VoiceConvertPreProcessError;
                        }
                        NY7EncodingConfigure configure = new NY7EncodingConfigure(tempPath, info.Factor, 1, info.NoiseFilter, info.Split, info.NoiseFilter);
                        IEncodingResult result = VoiceEncodeManager.Encode(configure);
                        if (result.Code == EncodingResultCode.OK)
                        {
                            if (!PostProcessForConvertWavFile(info.FilePath, tempPath, ChipFamily.VALRATRA0, out encodedData))
                            {
                                return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                            }
                        }
                        else
                        {
                            return ResourceManagerErrorMsg.VoiceConvertError;
                        }
                    }
                    break;
                case ".telrevan":
                    {
                        NY7EncodingConfigure configure = new NY7EncodingConfigure(info.FilePath, info.Factor, 1, info.NoiseFilter, info.Split, info.NoiseFilter);
                        IEncodingResult result = VoiceEncodeManager.Encode(configure);
                        if (result.Code == EncodingResultCode.OK)
                        {
                            if (!PostProcessForConvertTelrevanFile(info.FilePath, ChipFamily.VALRATRA0, out encodedData))
                            {
                                return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                            }
                        }
                        else
                        {
                            return ResourceManagerErrorMsg.VoiceConvertError;
                        }
                    }
                    break;
                case ".nyw":
                    {
                        if (!PreProcessForConvertNywFile(info, ChipFamily.VALRATRA0, out encodedData))
                        {
                            return ResourceManagerErrorMsg.VoiceConvertPreProcessError;
                        }
                        // As in the other converters, a failure part way through returns with the
                        // sections already moved beside the .nyw source left in place.
                        foreach (SplitSectionInfo needEncodeInfo in (encodedData as NywEncodedData).NeedEncodeSplitSections)
                        {
                            NY7EncodingConfigure configure = new NY7EncodingConfigure(needEncodeInfo.FilePath, info.Factor, 1, info.NoiseFilter, info.Split, info.NoiseFilter);
                            IEncodingResult result = VoiceEncodeManager.Encode(configure);
                            if (result.Code == EncodingResultCode.OK)
                            {
                                if (!PostProcessForConvertNywFile(needEncodeInfo, info.FilePath, ChipFamily.VALRATRA0))
                                {
                                    return ResourceManagerErrorMsg.VoiceConvertPostProcessError;
                                }
                            }
                            else
                            {
                                return ResourceManagerErrorMsg.VoiceConvertError;
                            }
                            (encodedData as NywEncodedData).AddSplitInfo(needEncodeInfo);
                        }
                    }
                    break;
                default:
                    return ResourceManagerErrorMsg.NotSupportedFormat;
            }
            info.EncodedData = encodedData;
            return ResourceManagerErrorMsg.NoError;
        }
    }
}
