using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Audio imported from a trigger project, with per-channel signal tracks kept alongside the
    /// samples.
    /// </summary>
    public class SynFile : IRawAudioSource
    {
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="rawAudioSource">Raw音源</param>
        internal SynFile(IRawAudioSource rawAudioSource)
        {
            FilePath = rawAudioSource.FilePath;
            RelativeFilePath = rawAudioSource.RelativeFilePath;
            SampleDatas = rawAudioSource.SampleDatas;
            Format = rawAudioSource.Format;
            // A source without cue points gets an empty array, so readers never see null here.
            CuePoints = rawAudioSource.CuePoints ?? new WaveCuePoint[0];
            Marks = new ObservableCollection<Mark>();
        }

        /// <summary>
        /// 釋放資源
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Shallow copy: the samples, cue points and marks are shared with this one.
        /// </summary>
        public object Clone() => MemberwiseClone();

        /// <summary>
        /// 轉換成Wave檔
        /// </summary>
        /// <param name="outWaveFileName">新檔名</param>
        /// <returns>成功與否</returns>
        public bool ToWaveFile(string outWaveFileName)
        {
            try
            {
                // Any write failure is reported as false, and the exception itself is dropped.
                AudioManager.Write(new WavFile(this), outWaveFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// AudioFormat
        /// </summary>
        public AudioSourceFormat Format { get; }

        /// <summary>
        /// 音源資料
        /// </summary>
        public short[] SampleDatas { get; }

        /// <summary>
        /// CuePoint資料
        /// </summary>
        public WaveCuePoint[] CuePoints { get; }

        /// <summary>
        /// 三角波
        /// </summary>
        public ObservableDictionary<int, TelrevanSync> Syncs { get; internal set; } = new ObservableDictionary<int, TelrevanSync>();

        /// <summary>
        /// Mark列表
        /// </summary>
        public ObservableCollection<Mark> Marks { get; }

        /// <summary>
        /// 檔名
        /// </summary>
        public string RelativeFilePath { get; }

        /// <summary>
        /// 完整路徑
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// 檔案類型
        /// </summary>
        public FileType FileType => FileType.SynFile;
    }
}
