/*
 * Converts a MIDI package into chip-specific song files for NY50 and VALRATRA, and records one
 * MidiFileInformation per produced file in the inherited _midiFileInfoList. Each Convert first
 * runs its library conversion. It then takes the first exported assembly file as the instrument
 * table and passes it to ModifiedFilePathInInstrumentTable. Only after that does it fill the list,
 * so an error return after the input check leaves the list empty. Each entry gets a sequential @@M
 * label and a register-play index, and points into a Midi_Lib folder under the output path.
 */
using System.IO;
using System.Linq;

using Quaneno.Core;
using Quaneno.Md2FileConverter;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;

using Miviria.ValneBex.ResourceManager.FileInformation;

namespace Miviria.ValneBex.ResourceManager.MidiConverter
{
    public class MidiConverterNy5 : MidiConverterBase
    {
        #region メソッド

        public override ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo)
        {
            // Only MidiFileInformation is accepted. Any other input returns before the list is
            // cleared, so the results of the previous call stay in the list.
            var midiInfo = fileInfo as MidiFileInformation;
            if (midiInfo == null)
            {
                return ResourceManagerErrorMsg.IncorrectInput;
            }
            _midiFileInfoList.Clear();

            var  option = new Md2FileConverterOptions();
            option.OutputPath = midiInfo.OutputPath;
            option.Listing = false;

            IMd2FileConvertToM5XFileResult result = Quaneno.Md2FileConverter.Convert.ToM5XFile(midiInfo.FilePath, option);
            if (result.Result == Md2FileConverterResults.Error)
            {
                return ResourceManagerErrorMsg.MidiConvertError;
            }
            // The first exported assembly file becomes the instrument table. If none was exported,
            // TablePath keeps whatever value it already had and is still passed on below.
            if (result.Exported.AsmFileNames.Count > 0)
            {
                midiInfo.TablePath = result.Exported.AsmFileNames[0];
            }
            // The table path and output path go to the base class's
            // ModifiedFilePathInInstrumentTable. A false result fails the whole conversion with
            // the list still empty.
            if (!ModifiedFilePathInInstrumentTable(midiInfo.TablePath, midiInfo.OutputPath))
            {
                return ResourceManagerErrorMsg.MidiConvertError;
            }

            // index and registerPlayIndex advance together, so the third produced file gets label
            // @@M2 and RegisterPlayIndex 2.
            var index = 0;
            int registerPlayIndex = 0;
            foreach (IM5XFileInfo item in result.M5XFileFacts)
            {
                var fileInformation = new MidiFileInformation() { Label = "@@M" + index };
                index++;
                string fileName = item.Name;
                // The extension is added only when the name lacks it in any letter case, so both
                // song and song.M5X end up with a single extension.
                if (!fileName.EndsWith(".m5x",System.StringComparison.OrdinalIgnoreCase))
                {
                    fileName += ".m5x";
                }
                // Entries point into Midi_Lib under the output path; for example, item song
                // becomes OutputPath\Midi_Lib\song.m5x.
                string filePath = Path.Combine(midiInfo.OutputPath, "Midi_Lib");
                filePath = Path.Combine(filePath, fileName);
                fileInformation.FilePath = filePath;
                fileInformation.Channel = item.UsedChannelCount;
                fileInformation.IsUsedAdsr = item.UsedAdsr;
                fileInformation.RegisterPlayIndex = registerPlayIndex;
                registerPlayIndex++;
                _midiFileInfoList.Add(fileInformation);
            }
            return ResourceManagerErrorMsg.NoError;
        }

        #endregion
    }

    public class MidiConverterValratra : MidiConverterBase
    {
        #region メソッド

        public override ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo)
        {
            var midiInfo = fileInfo as MidiFileInformation;
            if (midiInfo == null)
            {
                return ResourceManagerErrorMsg.IncorrectInput;
            }
            // Cleared only after the input check, so a wrong input type leaves the previous
            // results in place.
            _midiFileInfoList.Clear();

            IMidiConvertFullResult result;
            // The conversion runs inside the using block, so the package reader is still open
            // while the converter works on the file data built from it.
            using (var md3File = new MdConvertFileReader(midiInfo.FilePath, true))
            {
                var config = new NY7QMidiConfig(
                    md3File.MidiFileList.Select(midiFile => new MIDIConverterFileData(midiFile)).ToList(),
                    md3File.Idb2File == null ? null : new MIDIConverterFileData(md3File.Idb2File),
                    new Quaneno.MIDIConverter.FileOutputStreamProvider(midiInfo.OutputPath));
                // The package's own VALRATRA options, when it has them, replace the defaults.
                AbstractQMidiConfig packageOptions = null;
                if (md3File.OptionXmlFile != null)
                {
                    md3File.OptionXmlFile.Options.TryGetValue(ChipFamily.VALRATRA, out packageOptions);
                }
                // The as cast yields null when there is no option file, no VALRATRA entry, or an
                // entry of another config type; in each of these cases the config keeps its
                // constructor values.
                var options = packageOptions as NY7QMidiConfig;
                if (options != null)
                {
                    // Only these eleven settings are copied. Every other member of config keeps
                    // the value its constructor gave it.
                    config.SystemClock = options.SystemClock;
                    config.TimeBase = options.TimeBase;
                    config.InitialVolume = options.InitialVolume;
                    config.PushPullGainIndex = options.PushPullGainIndex;
                    config.ChipSeries = options.ChipSeries;
                    config.IsLinearVelocity = options.IsLinearVelocity;
                    config.EnvelopeServiceTime = options.EnvelopeServiceTime;
                    config.DynamicAllocation = options.DynamicAllocation;
                    config.PitchShift = options.PitchShift;
                    config.IsFullMidi = options.IsFullMidi;
                    config.IsEncrypt = options.IsEncrypt;
                }
                result = MIDIConverterManager.Convert(config);
            }
            if (!result.IsConvertOK)
            {
                return ResourceManagerErrorMsg.MidiConvertError;
            }

            // As in the NY50 path, TablePath is left unchanged when no assembly file was exported.
            if (result.Exported.AsmFileNames.Count > 0)
            {
                midiInfo.TablePath = result.Exported.AsmFileNames[0];
            }
            if (!ModifiedFilePathInInstrumentTable(midiInfo.TablePath, midiInfo.OutputPath))
            {
                return ResourceManagerErrorMsg.MidiConvertError;
            }

            var index = 0;
            var registerPlayIndex = 0;
            // Labels, register-play indexes and Midi_Lib paths follow the NY50 scheme, but the
            // extension forced here is .m7x.
            foreach (IMxFileInfo keyValuePair in result.MxFileFacts)
            {
                var fileInformation = new MidiFileInformation { Label = "@@M" + index };
                index++;
                string fileName = keyValuePair.Name;
                if (!fileName.EndsWith(".m7x",System.StringComparison.OrdinalIgnoreCase))
                {
                    fileName += ".m7x";
                }
                string filePath = Path.Combine(midiInfo.OutputPath, "Midi_Lib");
                filePath = Path.Combine(filePath, fileName);
                fileInformation.FilePath = filePath;
                // The channel count is looked up by position, which assumes that MidiFileInfo is
                // in the same order as MxFileFacts and has at least as many entries.
                fileInformation.Channel = result.ConvertedMidiInfo.MidiFileInfo[index - 1].UsedChannelCount;
                fileInformation.RegisterPlayIndex = registerPlayIndex;
                registerPlayIndex++;
                _midiFileInfoList.Add(fileInformation);
            }
            return ResourceManagerErrorMsg.NoError;
        }

        #endregion
    }
}
