/*
 * Holds the outcome of NY45 resource conversions and copies it back into the source file models.
 * Every result owns a working slot whose directory Dispose deletes. It also keeps lazily created
 * error messages, a ROM size in words and a Success flag. Subclasses add output file names and
 * format settings, and implement OutputExists by checking those files on disk. The
 * ResultUtil.LoadFrom overloads dispatch on the runtime types of file and result and copy sample
 * rate, file names and ROM size into the file. For voice files they also push the max mark number
 * to the voice file service; a pair that matches no branch is silently ignored.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VoiceSplitPartType = Quaneno.QCode.Compiler.Model.VoiceSplitPartType;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal abstract class AbstractNY45ResourceConvertResult : IResourceConvertResult
    {
        /// <summary>
        /// Stays null until the first AddMessage call; ErrorMessages returns an empty array while
        /// it is null.
        /// </summary>
        private List<string> msgs;

        internal QCode.Compiler.Resources.ResourceSlot WorkingSlot { get; private set; }
        public abstract bool OutputExists();
        
        public AbstractNY45ResourceConvertResult(ResourceSlot slot)
        {
            WorkingSlot = slot;
        }

        /// <summary>
        /// Returns the same instance so that several messages can be chained.
        /// </summary>
        public AbstractNY45ResourceConvertResult AddMessage(string message)
        {
            if (msgs == null)
            {
                msgs = new List<string>();
            }
            msgs.Add(message);
            return this;
        }

        public IEnumerable<string> ErrorMessages {
            get
            {
                if (msgs == null)
                {
                    return new string[0];
                }
                return msgs;
            }
        }

        public int RomSizeInWord { get; 
            internal set;}

        public bool Success { get; internal set; }

        /// <summary>
        /// Removes the slot's directory through IOUtils.SafeDeleteDirectory; a result created with
        /// a null slot disposes as a no-op.
        /// </summary>
        public virtual void Dispose()
        {
            if (WorkingSlot != null)
            {
                IOUtils.SafeDeleteDirectory(WorkingSlot.Path);
            }
        }
    }

    internal class Md2ConvertResult : AbstractNY45ResourceConvertResult
    {
        /// <summary>
        /// Created on the first AddEntry call; Entries returns an empty array until then.
        /// </summary>
        List<QCodeMd2FileEntry> entries;
        public string TargetFileName
        {
            get;
            set;
        }

        public Md2ConvertResult(ResourceSlot slot) : base(slot)
        {
        }

        public void AddEntry(QCodeMd2FileEntry entry)
        {
            if(entries == null)
            {
                entries = new List<QCodeMd2FileEntry>();
            }
            entries.Add(entry);
        }

        public IEnumerable<QCodeMd2FileEntry> Entries
        {
            get{
               
                if(entries == null)
                {
                    return new QCodeMd2FileEntry[0];
                }
                return entries;}
        }

        public int InstrumentCount
        {
            get;set;
        }
        public bool EnableAdsrMode
        {
            get;set;
        }
        public bool EnableV5xMode
        {
            get;set;
        }
        public bool EnablePctMode
        {
            get;set;
        }
        public int MaxChannel
        {
            get;set;
        }
        public bool EnableMelodyMark
        {
            get;set;
        }
        public int MaxMelodyMark
        {
            get;set;
        }
        public bool EnableTenuto
        {
            get;set;
        }
        public bool EnableAdSmooth
        {
            get;set;
        }
        public bool EnableTempoMessage
        {
            get;set;
        }

        /// <summary>
        /// True only when the target file and every entry's internal file exist; with no entries,
        /// only the target is checked.
        /// </summary>
        public override bool OutputExists()
        {
            if (!File.Exists(TargetFileName))
            {
                return false;
            }
            foreach (var item in Entries)
            {
                if (!File.Exists(item.InternalFileName))
                {
                    return false;
                }
            }
            return true;
        }
    }

    internal class TelrevanConvertResult : AbstractNY45ResourceConvertResult
    {
        public int SampleRate
        {
            get;set;
        }

        public string TargetFileName
        {
            get;set;
        }

        public string TableFileName
        {
            get;set;
        }

        public int QioChannelCount
        {
            get;set;
        }

        public int MaxMarkNumber
        {
            get;set;
        }

        internal TelrevanConvertResult(ResourceSlot slot):base(slot)
        {
        }

        /// <summary>
        /// Both the target file and the table file must be on disk.
        /// </summary>
        public override bool OutputExists()
        {
            if (!File.Exists(TargetFileName))
            {
                return false;
            }
            if (!File.Exists(TableFileName))
            {
                return false;
            }
            return true;
        }
    }

    internal class NywConvertResult : AbstractNY45ResourceConvertResult
    {
        /// <summary>
        /// Filled by AddEntry and exposed through SplitParts only when EnableSplit is set.
        /// </summary>
        private List<VoiceSplitPart> parts;
        public string InternalFileName
        {
            get;set;
        } = string.Empty;

        public NywConvertResult(ResourceSlot slot):base(slot)
        {
        }

        public int SampleRate
        {
            get;set;
        }

        public bool EnableSplit
        {
            get;set;
        }

        public int MaxMarkNumber
        {
            get;set;
        }

        /// <summary>
        /// With split off this returns an empty array even if parts were added; with split on and
        /// no AddEntry call, it returns the still-null list.
        /// </summary>
        public IEnumerable<VoiceSplitPart> SplitParts
        {
            get{
                if (EnableSplit)
                {
                    return parts;
                }
                return new VoiceSplitPart[0];
            }
        }

        internal void AddEntry(VoiceSplitPart part)
        {
            if (parts == null)
            {
                parts = new List<VoiceSplitPart>();
            }
            parts.Add(part);
        }

        /// <summary>
        /// In split mode only BigEndianWAV parts are checked on disk and other part types are not.
        /// Without split, only InternalFileName is checked, which defaults to an empty string, and
        /// File.Exists returns false for that.
        /// </summary>
        public override bool OutputExists()
        {
            if (EnableSplit)
            {
                foreach(var part in parts)
                {
                    if (part.Type == VoiceSplitPartType.BigEndianWAV)
                    {
                        if (!File.Exists(part.VoicePath))
                        {
                            return false;
                        }
                    }
                    
                }
                return true;
            }
            return File.Exists(InternalFileName); 
        }
    }

    internal static class ResultUtil
    {
        /// <summary>
        /// The first matching file and result pair wins; a QCodeVnxFile can take either a V5x or a
        /// V4x result.
        /// </summary>
        public static void LoadFrom(this IQCodeVoiceFile file, IResourceConvertResult result, IServiceProvider provider)
        {
            if(file is QCodeWavFile && result is WavConvertResult)
            {
                loadWavResult(file as QCodeWavFile, result as WavConvertResult, provider);
            }else if(file is QCodeVnxFile && result is V5xConvertResult)
            {
                loadV5xResult(file as QCodeVnxFile, result as V5xConvertResult);
            }else if(file is QCodeVnxFile && result is V4xConvertResult)
            {
                loadV4xResult(file as QCodeVnxFile, result as V4xConvertResult);
            }
            else if (file is QCodeNywFile && result is NywConvertResult)
            {
                loadNywResult(file as QCodeNywFile, result as NywConvertResult, provider);
            }else if(file is QCodeTelrevanFile && result is TelrevanConvertResult)
            {
                loadTelrevanResult(file as QCodeTelrevanFile, result as TelrevanConvertResult, provider);
            }
        }

        /// <summary>
        /// Both branches accept any QCodeInstrumentFileBase and differ only in the result type.
        /// </summary>
        public static void LoadFrom(this IQCodeInstrumentFile file, IResourceConvertResult result, IServiceProvider provider)
        {
            if (file is QCodeInstrumentFileBase && result is WavConvertResult)
            {
                loadInstrumentWav(file as QCodeInstrumentFileBase, result as WavConvertResult);
            }else if(file is QCodeInstrumentFileBase && result is V5xConvertResult)
            {
                loadInstrumentV5x(file as QCodeInstrumentFileBase, result as V5xConvertResult);
            }
        }

        private static void loadTelrevanResult(QCodeTelrevanFile file, TelrevanConvertResult result, IServiceProvider provider)
        {
            file.InternalFileName = result.TargetFileName;
            file.QioChannelCount = result.QioChannelCount;
            file.SampleRate = result.SampleRate;
            file.MaxMarkNumber = result.MaxMarkNumber;
            // The result counts ROM in 16-bit words and the file in bytes, so 1500 words become
            // 3000 bytes.
            file.RomSizeInByte = result.RomSizeInWord * 2;
            // Every voice load pushes its max mark number to the voice file service.
            provider.GetService<IVoiceFileService>().SetMaxMarkNumber(result.MaxMarkNumber);
        }

        public static void LoadFrom(this IQCodeMdbFile file, IResourceConvertResult result, IServiceProvider provider)
        {
            if(file is QCodeMd2File && result is Md2ConvertResult)
            {
                loadMd2Result(file as QCodeMd2File, result as Md2ConvertResult);
            }
        }

        /// <summary>
        /// The action file is not type-tested; only the result type selects the Vix or Vdx path.
        /// </summary>
        public static void LoadFrom(this QCodeActionFile file, IResourceConvertResult result, IServiceProvider provider)
        {
            if(result is VixConvertResult)
            {
                loadVixResult(file, result as VixConvertResult);
            }else if(result is VdxConvertResult)
            {
                loadVdxResult(file, result as VdxConvertResult);
            }
        }

        private static void loadWavResult(QCodeWavFile file, WavConvertResult result, IServiceProvider provider)
        {
            file.SampleRate = result.SampleRate;
            file.RomSizeInByte = result.RomSizeInWord * 2;
            file.InternalFileName = result.TargetFileName;
            provider.GetService<IVoiceFileService>().SetMaxMarkNumber(result.MaxMarkNumber);
        }
        private static void loadInstrumentWav(QCodeInstrumentFileBase file, WavConvertResult result)
        {
            file.SampleRate = result.SampleRate;
            file.RomSizeInByte = result.RomSizeInWord * 2;
            file.InternalFileName = result.TargetFileName;
        }
        private static void loadV5xResult(QCodeVnxFile file, V5xConvertResult result)
        {
            file.SampleRate = result.SampleRate;
            file.RomSizeInByte = result.RomSizeInWord * 2;
            file.InternalFileName = result.TargetFileName;
        }
        private static void loadInstrumentV5x(QCodeInstrumentFileBase file, V5xConvertResult result)
        {
            file.SampleRate = result.SampleRate;
            file.RomSizeInByte = result.RomSizeInWord * 2;
            file.InternalFileName = result.TargetFileName;
        }
         private static void loadV4xResult(QCodeVnxFile file, V4xConvertResult result)
        {
            file.SampleRate = result.SampleRate;
            file.RomSizeInByte = result.RomSizeInWord * 2;
            file.InternalFileName = result.TargetFileName;
        }

        private static void loadNywResult(QCodeNywFile file, NywConvertResult result, IServiceProvider provider)
        {
            file.SampleRate = result.SampleRate;
            file.RomSizeInByte = result.RomSizeInWord * 2;
            // In split mode SplitList is cleared and rebuilt from the result's parts, so any
            // earlier list is lost.
            if (file.EnableSplit)
            {
                file.SplitList.Clear();

                // First throws InvalidOperationException when the result has no parts, and the
                // next line throws when no part is BigEndianWAV.
                VoiceSplitPart part1 = result.SplitParts.First().Clone();
                VoiceSplitPart nyw = result.SplitParts.First(part => part.Type == VoiceSplitPartType.BigEndianWAV);
                var nywPath = nyw.VoicePath;
                // Each part is cloned before it is added, and the result's order is kept.
                file.SplitList.AddRange(result.SplitParts.Select<VoiceSplitPart, VoiceSplitPart>(part => {
                    VoiceSplitPart copy = part.Clone();
                    if(copy.Type == VoiceSplitPartType.BigEndianWAV)
                    {
                        copy.VoicePath = copy.VoicePath;
                    }
                    return copy;
                }));
            }
            else
            {
                // Without split, only the single internal file name is taken.
                file.InternalFileName = result.InternalFileName;
            }
            provider.GetService<IVoiceFileService>().SetMaxMarkNumber(result.MaxMarkNumber);
        }

        private static void loadMd2Result(QCodeMd2File file, Md2ConvertResult result)
        {
            // Entries are rebuilt keyed by Label, so a later result entry with the same label
            // overwrites an earlier one.
            file.Entries.Clear();
            foreach(var entry in result.Entries)
            {
                var oldEntry = entry.Clone();
                oldEntry.InternalFileName = oldEntry.InternalFileName;
                file.Entries[entry.Label] = oldEntry;
            }
            file.InternalFileName = result.TargetFileName;
        }

        /// <summary>
        /// Fills the file only when it has no internal files yet and the result has some; existing
        /// entries are never replaced or merged.
        /// </summary>
        private static void loadVixResult(QCodeActionFile file, VixConvertResult result)
        {
            if(file.InternalFiles.Count > 0)
            {
                return;
            }
            if (result.InternalFiles.Any() == false)
            {
                return;
            }
            
            foreach(var entry in result.InternalFiles)
            {
                file.InternalFiles[entry.Key] = entry.Value;
            }
        }

        private static void loadVdxResult(QCodeActionFile file, VdxConvertResult result)
        {
            // Compared ignoring case, so a name that differs only in letter case leaves the file
            // untouched.
            if(String.Compare(file.InternalFile, result.TargetFileName, true) == 0)
            {
                return;
            }
            file.InternalFile = result.TargetFileName;
        }
    }

    internal class T5xConvertResult : AbstractNY45ResourceConvertResult
    {
        /// <summary>
        /// Created eagerly, so EnvelopeIndexes is never null and yields indexes in the order they
        /// were added.
        /// </summary>
        List<int> envs = new List<int>();
        public T5xConvertResult(ResourceSlot slot) : base(slot)
        {
        }

        internal void AddEnvelopeIndex(int index)
        {
            envs.Add(index);
        }

        public IEnumerable<int> EnvelopeIndexes
        {
            get { return envs; }
        }
        public string TargetFileName { get; set; }


        public override bool OutputExists()
        {
            return File.Exists(TargetFileName);
        }
    }


    internal class V4xConvertResult : AbstractNY45ResourceConvertResult
    {
        public V4xConvertResult(ResourceSlot slot) : base(slot)
        {
        }
        public string TargetFileName { get; set; }
        public int SampleRate { get; set; }

        public VoiceEncodingFactor Factor { get; set; }

        public NY4VoiceFrameSize FrameSize
        {
            get;set;
        }

        public bool NoiseFilter
        {
            get;set;
        }

        /// <summary>
        /// A null or empty target short-circuits to false before the disk is touched.
        /// </summary>
        public override bool OutputExists()
        {
            if (string.IsNullOrEmpty(TargetFileName)) {
                return false;
            }
            return File.Exists(TargetFileName);
        }

    }
    internal class V5xConvertResult : AbstractNY45ResourceConvertResult
    {
        public V5xConvertResult(ResourceSlot slot):base(slot)
        {
        }
        public string TargetFileName { get; set; }

        public int SampleRate { get; set; }
        
        public VoiceEncodingFactor Factor
        {
            get;set;
        }

        public override bool OutputExists()
        {
            if(string.IsNullOrEmpty(TargetFileName)){
                return false;
            }
            return File.Exists(TargetFileName);
        }
    }
    internal class WavConvertResult : AbstractNY45ResourceConvertResult
    {
        List<string> msgs = new List<string>();

        public WavConvertResult(ResourceSlot slot):base(slot)
        {
        }
        
        public string TargetFileName
        {
            get;set;
        }

        public string TableFileName
        {
            get;set;
        }

        /// <summary>
        /// The table file is optional: with no table name, only the target file has to exist.
        /// </summary>
        public override bool OutputExists()
        {
            if(string.IsNullOrEmpty(TargetFileName)){
                return false;
            }
            if (!File.Exists(TargetFileName))
            {
                return false;
            }
            return string.IsNullOrEmpty(TableFileName) || File.Exists(TableFileName);
        }

        public int SampleRate { get;
            internal set;
        }

        public int MaxMarkNumber { get;
            set;
        }
    }
}
