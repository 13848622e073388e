/*
 * Builds the option text for audio file entries. AudioInfoBase writes the split token, and each
 * chip-specific subclass starts from that text and appends its own "/token " fragments looked up
 * in EnumToStringTables. AudioFileData puts the "label = file" text from IncludedFileData before
 * this option text, and SoundFileDataCollection keeps such entries in a plain list.
 * AudioOptionItem is a separate bag of settable flags and counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.QCode.Core
{
    public abstract class AudioInfoBase
    {
        /// <summary>
        /// SampleRate is not written by any ToString here.
        /// </summary>
        public int SampleRate;
        public SplitEnum Split;
        protected AudioInfoBase() { }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only Enable writes anything, giving "/s "; with split off the base text is empty.
            if (Split == SplitEnum.Enable)
            {
                sb.Append('/');
                sb.Append(EnumToStringHelper.ConvertToString(EnumToStringTables.Split, Split));
                sb.Append(' ');
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Voice File 不能包含非常多的設定，所以獨立使用連線資料類別，
    /// 客戶端如果要使用不同類型語音檔與參數，請先新建為新的物件。
    /// </summary>
    public class Ny4AudioInfo : AudioInfoBase
    {
        public VoiceEncodingFactor Factor = VoiceEncodingFactor.V5;
        public NoiseFilterEnum NoiseFilter;
        public NY4VoiceFrameSize FrameSize;

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            // V5 is the default and is left out. Example: Factor V12, NoiseFilter Enable and
            // FrameSize _64ms with split off give "/12 /i /fl ".
            if (Factor != VoiceEncodingFactor.V5)
            {
                sb.Append('/');
                sb.Append(EnumToStringHelper.ConvertToString(EnumToStringTables.VoiceEncodingFactor, Factor));
                sb.Append(' ');
            }
            if (NoiseFilter == NoiseFilterEnum.Enable)
            {
                sb.Append('/');
                sb.Append(EnumToStringHelper.ConvertToString(EnumToStringTables.NoiseFilter, NoiseFilter));
                sb.Append(' ');
            }
            // Frame size is written every time, unlike the factor and the filter.
            sb.Append('/');
            sb.Append(EnumToStringHelper.ConvertToString(EnumToStringTables.Ny4VoiceFrameSize, FrameSize));
            sb.Append(' ');
            return sb.ToString();
        }
    }

    public class Ny5AudioInfo : AudioInfoBase
    {
        public VoiceEncodingFactor Factor = VoiceEncodingFactor.V5;

        public NoiseFilterEnum NoiseFilter;

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            // Follows the same rules as Ny4AudioInfo without the frame size, so Factor V5 with
            // filter and split not enabled gives an empty string.
            if (Factor != VoiceEncodingFactor.V5)
            {
                sb.Append('/');
                sb.Append(EnumToStringHelper.ConvertToString(EnumToStringTables.VoiceEncodingFactor, Factor));
                sb.Append(' ');
            }
            if (NoiseFilter == NoiseFilterEnum.Enable)
            {
                sb.Append('/');
                sb.Append(EnumToStringHelper.ConvertToString(EnumToStringTables.NoiseFilter, NoiseFilter));
                sb.Append(' ');
            }
            return sb.ToString();
        }
    }

    public class Ny7AudioInfo : AudioInfoBase
    {
        /// <summary>
        /// Valratra defaults to DPCM instead of V5, and its factor is always written, for example "/DPCM
        /// ".
        /// </summary>
        public VoiceEncodingFactor Factor = VoiceEncodingFactor.DPCM;

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());

            // The factor is written with no V5 check; a factor missing from Ny7EncodingFactor,
            // such as V3, looks up null, which Append treats as empty, giving "/ ".
            sb.Append('/');
            sb.Append(EnumToStringHelper.ConvertToString(EnumToStringTables.Ny7EncodingFactor, Factor));
            sb.Append(' ');
            return sb.ToString();
        }
    }

    /// <summary>
    /// 語音檔案資料結構。
    /// </summary>
    public class AudioFileData : IncludedFileData
    {
        public bool IsBuilded { get; set; }
        public long RomSize;
        /// <summary>
        /// AudioInfo decides which option tokens ToString writes, and it can be any AudioInfoBase
        /// subclass.
        /// </summary>
        public AudioInfoBase AudioInfo { get; set; }

        public AudioFileData(string label, string fileName, SupportedFiles fileType)
            : base(label, fileName, fileType)
        { }

        /// <summary>
        /// This overload leaves FileType Unknown and RomSize defaults to 0; the other overload
        /// leaves AudioInfo null.
        /// </summary>
        public AudioFileData(string label, string fileName, AudioInfoBase audioInfo, long romSize = 0)
            : base(label, fileName, SupportedFiles.Unknown)
        {
            AudioInfo = audioInfo;
            RomSize = romSize;
        }
        public override string ToString()
        {
            // AudioInfo must be set. Example: label "A", file "b.wav" and empty option text give
            // "A = b.wav " with a trailing space.
            var sb = new StringBuilder(base.ToString());
            sb.Append(' ');
            sb.Append(AudioInfo.ToString());
            return sb.ToString();
        }
    }
    /// <summary>
    /// 語音檔案資料集合類別。
    /// </summary>
    public class SoundFileDataCollection : ICollection<AudioFileData>
    {
        /// <summary>
        /// Add keeps duplicates, and Contains and Remove use reference equality because neither
        /// AudioFileData nor IncludedFileData overrides Equals; Remove drops only the first match.
        /// </summary>
        readonly List<AudioFileData> _voiceFileDatas = new List<AudioFileData>();

        public AudioFileData this[int index]
        {
            // The indexer is read-only, and an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException from List.
            get { return _voiceFileDatas[index]; }
        }

        #region Implementation of ICollection<AudioFileData>
        /// <summary>
        /// 將某個語音檔加入集合中。
        /// </summary>
        /// <param name="item">語音檔案資料。</param>
        public void Add(AudioFileData item)
        {
            _voiceFileDatas.Add(item);
        }

        /// <summary>
        /// 清除整個語音檔案集合。
        /// </summary>
        public void Clear()
        {
            _voiceFileDatas.Clear();
        }

        /// <summary>
        /// 集合中是否包含特定語音檔案資料。
        /// </summary>
        /// <param name="item">語音檔案資料。</param>
        /// <returns> 如果已存在回傳布林值 true 。</returns>
        public bool Contains(AudioFileData item)
        {
            return _voiceFileDatas.Contains(item);
        }

        /// <summary>
        /// 將集合中的資料複製到指定陣列的指定索引位置。
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(AudioFileData[] array, int arrayIndex)
        {
            _voiceFileDatas.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// 移除特定語音檔案資料。
        /// </summary>
        /// <param name="item">語音檔案資料。</param>
        /// <returns></returns>
        public bool Remove(AudioFileData item)
        {
            return _voiceFileDatas.Remove(item);
        }
        #endregion

        #region Implementation of IEnumerable<AudioFileData>

        public IEnumerator<AudioFileData> GetEnumerator()
        {
            return _voiceFileDatas.GetEnumerator();
        }

        /// <summary>
        /// 集合中的元素個數。
        /// </summary>
        public int Count
        {
            get { return _voiceFileDatas.Count; }
        }

        /// <summary>
        /// 可讀性。
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _voiceFileDatas.GetEnumerator();
        }

        #endregion
    }


    /// <summary>
    /// 代碼選項類別。
    /// </summary>
    public class AudioOptionItem
    {
        /// <summary>
        /// All members are auto-properties that default to false or 0; nothing in this class checks
        /// them against each other.
        /// </summary>
        public bool Melody { get; set; }
        public int Subband { get; set; }
        public bool SBC_QIO { get; set; }
        public bool SBC_SFX { get; set; }
        public int SBC2 { get; set; }
        public bool SBC2_QIO { get; set; }
        public int ADM { get; set; }
        public bool ADM_QIO { get; set; }
        public bool ADM_SFX { get; set; }
        public int ADPCM { get; set; }
        public bool ADPCM_QIO { get; set; }
        public bool ADPCM_SFX { get; set; }
        public bool CELP { get; set; }
        public int PCM { get; set; }
        public bool PCM_SFX { get; set; }
        public bool Record { get; set; }

        public bool AnimalTalk { get; set; }
        public bool RealTimePlay { get; set; }

        public bool Action { get; set; }
        public bool VoiceTag_Train { get; set; }

        public bool WaveID { get; set; }

        public bool SoundLocalization { get; set; }

        public bool Pitch_Detection { get; set; }

    }
}
