/*
 * Collects conversion errors, the produced M5X files and the patches they use, and derives summary
 * figures from them. AddM5XFile records each new M5X file once, copies the MIDI file's message
 * flags onto its info, and maps the MIDI file to it in ConvertedTable, which the listing export
 * walks. The summary properties recompute from the current list on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Md2FileConverter
{
    public class Md2FileConvertToM5XFileResult : IMd2FileConvertToM5XFileResult
    {
        private readonly List<Md2ConverterError> errors = new List<Md2ConverterError>();
        public IList<Md2ConverterError> Errors
        {
            get { return errors; }
        }
        public Md2FileConverterResults Result
        {
            // The first non-warning entry ends the scan with Error; otherwise any warning gives
            // Warning, and an empty list gives Success. For example, a warning followed by an
            // error yields Error.
            get
            {
                bool hasError = false;
                bool hasWarning = false;
                foreach (var item in errors)
                {
                    if (item.IsWarning == false) { hasError = true; break; }
                    if (item.IsWarning) { hasWarning = true; }
                }

                if (hasError)
                {
                    return Md2FileConverterResults.Error;
                }
                if (!hasWarning)
                {
                    return Md2FileConverterResults.Success;
                }
                return Md2FileConverterResults.Warning;
            }
        }
        public int UsedChannelCount
        {
            // Concatenating 0 keeps Max from throwing on an empty list, so no files gives 0.
            get { return m5XFileInfoList.Select(m5xFileInfo => m5xFileInfo.UsedChannelCount).Concat(new[] { 0 }).Max(); }
        }

        public int UsedPatchCount
        {
            get { return UsedPatches.Count; }
        }

        public int UsedMarkCount
        {
            get { return m5XFileInfoList.Sum(m5xFileInfo => m5xFileInfo.UsedMarkCount); }
        }

        public int UsedMaxMarkerNumber
        {
            // The appended -1 is returned when no files were added.
            get { return m5XFileInfoList.Select(m5xFileInfo => m5xFileInfo.UsedMaxMarkerNumber).Concat(new[] { -1 }).Max(); }
        }

        public bool UsedAdsr
        {
            get { return m5XFileInfoList.Any(m5xFileInfo => m5xFileInfo.UsedAdsr); }
        }

        public bool UsedAd
        {
            get { return m5XFileInfoList.Any(m5xFileInfo => m5xFileInfo.UsedAd); }
        }

        public bool UsedSr
        {
            get { return m5XFileInfoList.Any(m5xFileInfo => m5xFileInfo.UsedSr); }
        }

        public bool UsedTenuto
        {
            get { return m5XFileInfoList.Any(m5xFileInfo => m5xFileInfo.UsedTenuto); }
        }

        public ReadOnlyCollection<IM5XFileInfo> M5XFileFacts
        {
            // The read-only view reflects later additions to the list.
            get { return m5XFileInfoList.AsReadOnly(); }
        }
        private readonly List<IM5XFileInfo> m5XFileInfoList = new List<IM5XFileInfo>();
        internal void AddM5XFile(Core.Md2MidiFile midiFile, M5XFile m5XFile)
        {
            // A file equal to one already listed is ignored, so its flags and table entry are not
            // set again; the cast holds because every entry is added here as an M5XFileInfo.
            if(m5XFileInfoList.Any(
                m5XFileInfo=>EqualityComparer<M5XFile>.Default.Equals(m5XFile,((M5XFileInfo)m5XFileInfo).M5XFile))
                )
            {
                return;
            }
            var m5XFileInfo = new M5XFileInfo(m5XFile);
            m5XFileInfoList.Add(m5XFileInfo);

            //for M5XFile property
            m5XFileInfo.EnableAdSmooth = midiFile.EnableAdSmooth;
            m5XFileInfo.EnableInstrumentMessage = midiFile.EnableInstrumentMessage;
            m5XFileInfo.EnableTempoMessage = midiFile.EnableTempoMessage;

            // Dictionary.Add throws if this MIDI file is already a key, and by then the info has
            // already been appended to the list.
            convertedTable.Add(midiFile, m5XFile);
        }

        private readonly Dictionary<Core.Md2MidiFile, M5XFile> convertedTable = new Dictionary<Core.Md2MidiFile, M5XFile>();
        internal IDictionary<Core.Md2MidiFile, M5XFile> ConvertedTable
        {
            get { return convertedTable; }
        }

        public IPatchCollection UsedPatches { get; } = new PatchTable();

        public Md2FileConverterExport Exported { get; } = new Md2FileConverterExport();
    }
}
