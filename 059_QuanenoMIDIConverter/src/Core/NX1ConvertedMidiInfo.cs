/*
 * Summarizes a set of converted MIDI files and the patches they use into the figures exposed
 * through IConvertedMidiInfo. The constructor resets the properties and copies the files into
 * MidiFileInfo. GetTotalMxxInfo then merges per-file facts: marker totals, feature flags, maximum
 * channel and pitch-bend values, and polyphony-overlap bits. GetTimbreInfo derives instrument
 * pitch ranges, drum numbers, head-wave use and encoding algorithms from the patches. Subclasses
 * decide whether vibrato is counted and may override the control ROM size; the NX1 subclass
 * computes that size from the used patches.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// コンバート後のMIDIに付随する特徴情報
    /// </summary>
    internal abstract class AbstractConvertedMidiInfo : IConvertedMidiInfo
    {
        /// <summary>
        /// ビブラートは本当は隠し機能と言ってよく、全てのMIDIタブレットにある訳では無い.<br />
        /// よって、ビブラートをサポートするかどうかをここで制限できるようにする.<br />
        /// これは、Ny1Eを念頭においた実装である。
        /// </summary>
        protected abstract bool SupportVibrato { get; }

        /// <summary>
        /// Order matters here. InitialPropertyValue must run before GetTotalMxxInfo, which compares
        /// against the -1 starting values and fills the lists. The sequence is turned into a list
        /// once because it is walked twice. SupportVibrato is read inside this base constructor; a
        /// derived auto-property initializer such as NX1's runs before the base constructor, so its
        /// value is already set.
        /// </summary>
        internal AbstractConvertedMidiInfo(IEnumerable<AbstractQuanenoMidiFile> midiFiles, ICollection<IdbFileV2Patch> usedPatches)
        {
            this.UsedPatches = usedPatches;
            this.InitialPropertyValue();
            //実はMidiFileInfoとしてはいらない。
            this.MidiFileInfo = new List<IMidiInfoResult>();
            var files = midiFiles as IList<AbstractQuanenoMidiFile> ?? midiFiles.ToList();
            foreach (var midiFile in files) this.MidiFileInfo.Add(midiFile);
            this.GetTotalMxxInfo(files);
            this.GetTimbreInfo(usedPatches);
        }

        #region プロパティ
        /// <summary>
        /// 引数のMIDIファイル群から抽出する情報
        /// </summary>
        public List<IMidiInfoResult> MidiFileInfo { get; }
        /// <summary>
        /// 音色の数
        /// </summary>
        public int UsedPatchCount { get; protected set; }
        /// <summary>
        /// インストルメントに使用したチャンネル番号
        /// </summary>
        public int UsedChannelCount { get; protected set; }
        /// <summary>
        /// マーカの数
        /// </summary>
        public int UsedMarkerCount { get; protected set; }
        /// <summary>
        /// ピッチベンドを使用しているかどうか
        /// </summary>
        public bool UsedPitchbend { get; protected set; }
        /// <summary>
        /// ビブラートを使用しているかどうか
        /// </summary>
        public bool UsedVibrato { get; protected set; }
        /// <summary>
        /// 使用したピッチベンドの幅
        /// </summary>
        public int PitchBendRange { get; protected set; }
        /// <summary>
        /// 実際に使用されている最大のMIDIチャンネル
        /// </summary>
        public int RealUsedMaxMidiChannel { get; protected set; }
        /// <summary>
        /// 打楽器があるかどうか
        /// </summary>
        public bool UsedDrum { get; protected set; }
        /// <summary>
        /// インストルメントが使用するピッチ<br />
        /// キーはMax Pich<br />
        /// 昇順ソートで固定
        /// </summary>
        public SortedDictionary<int, MidiUsedPitch> InstrumentDict { get; protected set; }
        /// <summary>
        /// 打楽器の番号<br />
        /// </summary>
        public List<int> DrumNumberList { get; protected set; }
        /// <summary>
        /// 制御データに占めるサイズ(Byte)
        /// </summary>
        public virtual int ControlRomSizeInByte { get { return 0; } }
        /// <summary>
        /// ソース部として使う頭部
        /// </summary>
        public bool UseHeadMode { get; protected set; }
        /// <summary>
        /// 使用されている同時発音数のビットマップ表現
        /// </summary>
        public int NoteSnOverlapDefine { get; protected set; }
        /// <summary>
        /// 使用したパッチ群<br />
        /// ※MIDIファイルで使用されているプログラムチェンジ番号が指定する
        /// </summary>
        protected ICollection<IdbFileV2Patch> UsedPatches { get; }
        /// <summary>
        /// 使用したエンコードモード
        /// </summary>
        public List<VoiceEncodingAlgorithm> UsedVoiceEncodingAlgorithm { get; } = new List<VoiceEncodingAlgorithm>();
        #endregion

        #region コンストラクタによる外部ファイルからの情報抽出
        /// <summary>
        /// -1 means no file has been seen yet, so the first file's value of 0 or more replaces it.
        /// With no files, the counts stay at -1.
        /// </summary>
        private void InitialPropertyValue()
        {
            this.UsedPitchbend = false;
            this.UsedVibrato = false;
            this.UsedDrum = false;
            this.UsedChannelCount = -1;
            this.UsedMarkerCount = 0;
            this.PitchBendRange = -1;
            this.RealUsedMaxMidiChannel = -1;
            this.InstrumentDict = new SortedDictionary<int, MidiUsedPitch>();
            this.DrumNumberList = new List<int>();
        }
        /// <summary>
        /// MIDIファイル毎の情報から、複数のMIDIファイルから総合的な情報を取得する。
        /// </summary>
        /// <param name="midiFiles">多重化する前のMIDIファイル</param>
        private void GetTotalMxxInfo(IEnumerable<AbstractQuanenoMidiFile> midiFiles)
        {
            foreach (
                AbstractQuanenoMidiFile midiFile in midiFiles
            )
            {
                // Markers are summed over all files. Each Used* flag becomes true if any file has
                // that feature, and the range and channel figures keep the maximum over all files.
                // Vibrato counts only when SupportVibrato is true.
                this.UsedMarkerCount += midiFile.MarkerEvents.Count;
                if (midiFile.HasPitchBendEvent) UsedPitchbend = true;
                if (midiFile.IsVibratoUse && SupportVibrato) UsedVibrato = true;
                if (midiFile.IsDrumUse) UsedDrum = true;
                //全ファイル中の最大のチャンネル数を使用チャンネル数とする。
                if (midiFile.MaxUsedPitchBendSemitone > this.PitchBendRange) this.PitchBendRange = midiFile.MaxUsedPitchBendSemitone;
                if (midiFile.UsedMidiMaxChannel > this.RealUsedMaxMidiChannel) this.RealUsedMaxMidiChannel = midiFile.UsedMidiMaxChannel;
                if (midiFile.UsedChannelCount > this.UsedChannelCount) this.UsedChannelCount = midiFile.UsedChannelCount;

                //同時発音数を超えたか
                foreach (var a in midiFile.DuplicateSnNumberByChannel)
                {
                    // Each channel flagged true sets the bit at its number, limited to bits 0 to
                    // 9. For example, channel 3 ORs in 0b1000, while channel 10 gives 1<<10, which
                    // the mask clears. Bits from earlier files stay set.
                    this.NoteSnOverlapDefine |= ((a.Value ? 1 : 0) << a.Key) & 0b11_1111_1111;
                }
            }
        }
        /// <summary>
        /// ファイル上に保持したエンコードアルゴリズム情報を取得する
        /// </summary>
        /// <param name="usedPatches"></param>
        protected void GetTimbreInfo(ICollection<IdbFileV2Patch> usedPatches)
        {
            // The count includes percussion and instrument patches alike.
            this.UsedPatchCount = usedPatches.Count;
            var tempInfoDict = new Dictionary<int, MidiUsedPitch>();
            // Non-percussion patch Ids become dictionary keys, so two such patches with the same
            // Id make Add throw.
            foreach (IdbFileV2Patch patch in usedPatches)
            {
                //パーカッションでは無い
                if (!patch.IsPercussion)
                {
                    // The start values of 119 and 24 mean the range can only widen. Subpatches
                    // spanning 40–60 and 50–90 give 40–90, and a lone subpatch at 10–20 gives
                    // 10–24, because the maximum never drops below 24.
                    int minPitch = 0x7F - 8;//IMAの都合上2 0x7F足すこと。
                    int maxPitch = 0x18;
                    foreach(var subPatce in patch.SubPatches)
                    {
                        if (subPatce.MinPitch <= minPitch) minPitch = subPatce.MinPitch;
                        if (subPatce.MaxPitch >= maxPitch) maxPitch = subPatce.MaxPitch;
                        // For instrument patches the loop below also sets UseHeadMode, using the
                        // same two modes.
                        if (subPatce.UsedWaveMode == SourceWaveMode.WaveOnly || subPatce.UsedWaveMode == SourceWaveMode.Head) this.UseHeadMode = true;
                    }
                    //インストルメントの時
                    tempInfoDict.Add(patch.Id, new MidiUsedPitch(minPitch, maxPitch));
                }
                else
                {
                    //打楽器の時
                    this.DrumNumberList.Add(patch.Id);
                }
                // WaveOnly uses only the head source, Head uses both head and tail, and Tail uses
                // only the tail; any other mode adds nothing. Each encode mode is recorded once,
                // in first-seen order, for both percussion and instrument patches.
                foreach (SubPatchDataBase subPatch in patch.SubPatches)
                {
                    bool usedHeadWave = false;
                    bool usedTailWave = false;
                    switch (subPatch.UsedWaveMode)
                    {
                        case SourceWaveMode.WaveOnly:
                            usedHeadWave = true;
                            break;
                        case SourceWaveMode.Head:
                            usedHeadWave = true;
                            usedTailWave = true;
                            break;
                        case SourceWaveMode.Tail:
                            usedTailWave = true;
                            break;
                    }

                    if (usedHeadWave)
                    {
                        if (!UsedVoiceEncodingAlgorithm.Contains(subPatch.HeadAudioSourceEncodeMode))
                            UsedVoiceEncodingAlgorithm.Add(subPatch.HeadAudioSourceEncodeMode);
                        this.UseHeadMode = true;
                    }
                    if (usedTailWave && !UsedVoiceEncodingAlgorithm.Contains(subPatch.TailAudioSourceEncodeMode))
                        UsedVoiceEncodingAlgorithm.Add(subPatch.TailAudioSourceEncodeMode);
                }
            }
            //打楽器番号情報は昇順
            this.DrumNumberList.Sort((x, y) => x.CompareTo(y));
            //インストルメントで使うインストルメント情報は昇順。
            List<int> inKeyList = tempInfoDict.Keys.ToList();
            // The keys are inserted in ascending patch Id order, and the SortedDictionary keeps
            // InstrumentDict ordered by key in any case.
            inKeyList.Sort();
            foreach (var key in inKeyList)
            {
                this.InstrumentDict.Add(key, tempInfoDict[key]);
            }
        }
        #endregion
    }

    /// <summary>
    /// NX1QZ向けのMIDIコンバートクラス
    /// </summary>
    internal class NX1ConvertedMidiInfo : AbstractConvertedMidiInfo
    {
        /// <summary>
        /// NY1の時は、true
        /// </summary>
        protected override bool SupportVibrato { get; } = true;
        #region プロパティ
        /// <summary>
        /// 制御データに占めるサイズ(Byte)<br />
        /// この場合は、引数のMXHファイル全プログラムのパッチ情報のサイズ合計 + Mxxヘッダ(0x100 WORD = 0x200Byte）<br />
        /// struct TONE_CONT_HDR {fp,fp,fp,fp.... WORD}で、無理やり格納しているので、格納している情報サイズは0x100 WORD以下である。
        /// </summary>
        public override int ControlRomSizeInByte
        {
            // The size is a fixed 536 + 512 = 1048 bytes, plus 44 per percussion patch and 44 per
            // instrument subpatch, plus 128 per instrument patch and a single 128 shared by all
            // percussion patches. Example: instruments with 3 and 2 subpatches plus two percussion
            // patches give 1048 + 220 + 88 + 256 + 128 = 1740.
            get
            {
                //パーカッションのヘッダーサイズ
                bool comp = false;
                int retVal = 67 * 8 + 2 * 0x100 + this.UsedPatches.Sum(patch => patch.IsPercussion ? 11 * 4 : patch.SubPatches.Sum(subPatch => 11 * 4));
                foreach (var p in this.UsedPatches)
                {
                    if (p.IsPercussion)
                    {
                        if (!comp)
                        {
                            // comp makes the percussion block count once, however many percussion
                            // patches there are; with no percussion patches it is not added at
                            // all.
                            retVal += 32 * 4;
                            comp = true;
                        }
                    }
                    else
                    {
                        retVal += 32 * 4;
                    }
                }
                return retVal;
            }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// 引数に渡された複数のMIDIファイルから情報を抽出する。
        /// </summary>
        /// <param name="midiFiles">多重化する前のMIDIファイル</param>
        internal NX1ConvertedMidiInfo(IEnumerable<NX1MidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches) : base(midiFiles, usedPatches) { }
        #endregion
    }
}
