/*
 * Extracts the MIDI entries packed in a QMD file into MidiModel objects. Each model carries the
 * entry's name, its raw bytes and its total time. The service also checks whether a QMD file
 * reports MIDI support. Timing comes from parsing each entry's bytes in memory with
 * NormalMidiFile.
 */
using Quaneno.Audio.Midi;
using Quaneno.Gui.UpdateableResource.Model;
using Quaneno.MIDIConverter;
using Quaneno.Util;
using Quaneno.QFile;
using System;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Gui.UpdateableResource.Service
{
    public class MidiService
    {
        public List<MidiModel> GetMidiModelList(QmdModel qmd)
        {
            return GetMidiModelList(qmd.FilePath);
        }

        /// <summary>
        /// Returns null if reading the QMD file fails, but an empty list when the file holds no
        /// MIDI entries.
        /// </summary>
        public List<MidiModel> GetMidiModelList(string qmdfilePath)
        {
            try
            {
                var midis = new List<MidiModel>();

                using (var qmdFileReader = new QmdFileReader(qmdfilePath, true, new List<FileType> { FileType.Midi }))
                {
                    var midiDataList = qmdFileReader.FileList.Where(fileData => fileData.FileType == FileType.Midi).ToList();
                    var extension = EnumEx.GetFileTypeExtension(FileType.Midi);
                    foreach (var midiData in midiDataList)
                    {
                        // FilePath is built from the entry name and the MIDI extension.
                        var midi = new MidiModel
                        {
                            FilePath = $"{midiData.FileName}.{extension}",
                            Datas = midiData.Datas,
                        };

                        midi.Time = GetMidiTime(midiData);
                        midis.Add(midi);
                    }
                }

                return midis;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool IsSupportQmdFile(string filePath)
        {
            try
            {
                // True only when the info provider succeeds and its chip-family table has a Midi
                // key; any exception also gives false.
                if (!MIDIConverterManager.TryQmdInfoProvider(filePath, out var qmdInfo)
                    || !qmdInfo.SupportChipFamilyInformation.ContainsKey(ChipFamily.Midi))
                    return false;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private int GetMidiTime(QmdFileData midiData)
        {
            try
            {
                var extension = EnumEx.GetFileTypeExtension(FileType.Midi);

                var timeMax = 0;
                using (var stream = new MemoryStream(midiData.Datas))
                {
                    // TotalTime is rounded up, so 12.1 becomes 13; an entry that cannot be parsed
                    // gets 0 and is still listed.
                    timeMax = (int)Math.Ceiling(new NormalMidiFile(stream, $"{midiData.FileName}.{extension}").TotalTime);
                }

                return timeMax;
            }
            catch
            {
                return 0;
            }
        }
    }
}
