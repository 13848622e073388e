/*
 * Base for encoders that produce AD and SR wave files from a patch whose source wave sits inside
 * the idb archive. Subclasses implement the two Encode methods and can call ExtractSourceWaveFile
 * to unpack the source next to the target. WriteFullWaveToFile writes the whole processed wave.
 * WriteSrSectionToFile writes only the loop section, using resampled loop points when resampling
 * took place.
 */
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Audio.Wave;
using NAudio.Wave;
using WaveFileWriter = NAudio.Wave.WaveFileWriter;

namespace Quaneno.Audio.Idb2
{
    internal abstract class absMidiWaveEncoder
    {
        protected MetaData.PatchBase PatchBase;
        private readonly string _idbFilePath;

        protected absMidiWaveEncoder(MetaData.PatchBase patchBase, string idbFilePath)
        {
            this.PatchBase = patchBase;
            this._idbFilePath = idbFilePath;
        }

        /// <summary>
        /// Extracts into the target file's folder under the source's own file name. It throws if
        /// the target has no folder part (a bare "out.wav" gives an empty folder) or if the file is
        /// missing after extraction.
        /// </summary>
        protected string ExtractSourceWaveFile(string targetFileName)
        {
            var wavOutputFolderPath = Path.GetDirectoryName(targetFileName);

            if (string.IsNullOrEmpty(wavOutputFolderPath))
            {
                throw new System.Exception("extract target folder is null or error");
            }
            
            var extractWaveFileFullPath = Path.Combine(wavOutputFolderPath,this.PatchBase.SourceFile.FileName);

            ZipWithEncrpytion.ExtractSingleFile(this.PatchBase.SourceFile.FileName, this._idbFilePath, wavOutputFolderPath);

            if (!File.Exists(extractWaveFileFullPath))
            {
                throw new System.Exception("encode ad extract failed");
            }

            return extractWaveFileFullPath;
        }

        public abstract int EncodeAD(string targetFileName);
        public abstract int EncodeSR(string targetFileName);

        protected void WriteFullWaveToFile(EncodeWaveDataProcessResult processResult, string targetfileFullPath)
        {
            // Trailing zero samples are trimmed before the samples become bytes, so the file can
            // be shorter than OutShortData.
            var waveOutByte = SoundProcess.Short2Byte(SoundProcess.RemoveZeroDataOfEnd(processResult.OutShortData));
            
            var adWave = new WaveFileWriter(targetfileFullPath, processResult.WaveFormat );

            adWave.WriteData(waveOutByte, 0, waveOutByte.Length);
            adWave.Close();
        }

        protected void WriteSrSectionToFile(EncodeWaveDataProcessResult processResult, string targetfileFullPath)
        {
            int startIndex;
            int endIndex;
            WaveFormat waveFormat;

            // Resampled audio uses the new loop bounds and a mono format at the new rate (NAudio's
            // two-argument WaveFormat is 16-bit PCM).
            if (processResult.ResampleInfo.IsResample)
            {
                startIndex = processResult.ResampleInfo.NewLoopStart;
                endIndex = processResult.ResampleInfo.NewLoopEnd;
                waveFormat = new WaveFormat(processResult.ResampleInfo.NewSampleRate, 1);
            }
            else
            {
                startIndex = PatchBase.LoopStart;
                // The stored LoopEnd is raised by one here, while the resampled NewLoopEnd is used
                // unchanged.
                endIndex = PatchBase.LoopEnd + 1;
                waveFormat = processResult.WaveFormat;
            }

            var srShortData = SoundProcess.GetWaveSection(startIndex, endIndex, processResult.OutShortData);
            var srByte = SoundProcess.Short2Byte(srShortData);

            // A loop section under 4 samples throws before any SR file is created.
            if (srShortData.Count() < 4)
            {
                throw new System.Exception(string.Format("The length of wave tail of {0} must be more then 4 samples.",this.PatchBase.WaveSourceFileName));
            }

            var srWave = new WaveFileWriter(targetfileFullPath, waveFormat);

            srWave.WriteData(srByte, 0, srByte.Length);
            srWave.Close();
        }
    }

 
}
