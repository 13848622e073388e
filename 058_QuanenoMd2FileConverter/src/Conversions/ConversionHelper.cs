/*
 * Keeps the bookkeeping that the event converters share during one conversion. It records which
 * MIDI track maps to which conversion channel, and each channel's list of event-code states and
 * its current patch mapping. It also holds tempo and time signatures, and reads settings from the
 * MIDI file model. A converter first calls AssignConversionChannel, which creates the channel's
 * info on first use; the state queries, AddEventCodeState and SetPatchMap then work on that
 * channel. Most lookups return null or do nothing for a channel that was never assigned, and Clear
 * empties both tables together.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Text;
  using Audio.Idb2;
  using Core;

  /// <summary>チャンネル変換時に使用されるヘルパークラスです。</summary>
  /// <remarks>チャンネル変換時には、この変換で使用する様々な状態管理が必要になります。すでに解析されたコントロールを保持しておいたり
  /// IDBパッチの現在状態を保持する必要があります。</remarks>
  internal class ConversionHelper
  {
    /// <summary>
    /// Keyed by conversion channel number; each entry holds that channel's event states and patch
    /// map.
    /// </summary>
    private readonly Dictionary<int, ConversionChannelInfo> conversionChannelInfoTable = new Dictionary<int, ConversionChannelInfo>();
    /// <summary>
    /// Maps a MIDI track index to its conversion channel; several tracks can map to the same
    /// channel, as tracks 0 and 1 both do.
    /// </summary>
    private readonly Dictionary<int, int> channelMap = new Dictionary<int, int>();

    /// <summary>タイムシグネチャー情報を取得します。</summary>
    public TimeSignatureCollection TimeSignatures { get; } = new TimeSignatureCollection();

    /// <summary>演奏テンポを取得または設定します。</summary>
    public int CurrentTempo { get; set; } = -1;

    /// <summary>ヘルパークラスのインスタンスを初期化します。</summary>
    /// <param name="midFile">MIDIファイルモデルを設定します</param>
    public ConversionHelper(Md2MidiFile midFile)
    {
      // EnableInstrumentMessage, EnableTempoMessage, OutputChannel and TimeBase are read from this
      // model on each access.
      this.CurrentMidFile = midFile;
    }

    /// <summary>現在の MIDI ファイルを取得します。</summary>
    public Md2MidiFile CurrentMidFile { get; }

    /// <summary>指定した MIDI トラックのインデックスに変換チャンネルを割り当てます。 初めて割り当てる場合は、チャンネルを新しくインスタンス化します。</summary>
    /// <param name="track">MIDI トラックのインデックスを指定します。</param>
    /// <param name="offset">割り当てる時間（上位モジュールからの相対時間）を指定します。</param>
    /// <returns>割り当てられた変換チャンネル番号を返します。</returns>
    public int AssignConversionChannel(int track, long offset)
    {
      if (!this.channelMap.ContainsKey(track)) {
        // The channel is the track index minus one, floored at zero: track 3 gives channel 2, and
        // tracks 1 and 0 both give channel 0.
        var channel = track - 1;
        if (channel < 0)
          channel = 0;

        this.channelMap[track] = channel;
        // The channel's event-state list and patch map start here, and every other per-channel
        // member relies on this entry existing.
        this.conversionChannelInfoTable[channel] = new ConversionChannelInfo();
      }

      // A later call for the same track returns the channel fixed on its first call.
      return this.channelMap[track];
    }

    /// <summary>指定した変換チャンネル番号が存在するかどうかを判定します。</summary>
    /// <param name="channel">変換チャンネル番号を指定します。</param>
    /// <returns>存在する場合は <c>true</c> を返します。</returns>
    public bool ContainsChannel(int channel)
    {
      return this.conversionChannelInfoTable.ContainsKey(channel);
    }

    /// <summary>指定した変換チャンネル番号の描画状態コレクションを取得します。</summary>
    /// <param name="channel">変換チャンネル番号を指定します。</param>
    /// <returns>取得した描画状態コレクションを返します。</returns>
    public EventCodeStateCollection GetEventStates(int channel)
    {
      // Returns null rather than throwing for a channel that was never assigned, so callers check
      // before using Count.
      return ContainsChannel(channel) ? this.conversionChannelInfoTable[channel].EventStates : null;
    }

    /// <summary>すべての描画状態コレクションを反復処理する列挙子を返します。</summary>
    /// <returns>列挙子を返します。</returns>
    public IEnumerable<EventCodeStateCollection> GetEventCodeStateses()
    {
      // ToList takes a snapshot, so the result does not change when channels are added later.
      return this.conversionChannelInfoTable.Values.Select(info => info.EventStates).ToList();
    }

    /// <summary>イベント状態生成に使うチャンネルを反復処理する列挙子を返します。</summary>
    /// <returns>列挙子を返します。</returns>
    public IEnumerable<int> GetChannels()
    {
      // Unlike GetEventCodeStateses, this returns the dictionary's live key collection. It shows
      // channels assigned afterwards, and it must not be enumerated while AssignConversionChannel
      // adds one.
      return this.conversionChannelInfoTable.Keys;
    }

    /// <summary>変換チャンネルから、対応する MIDI トラックを取得します。</summary>
    /// <param name="convertChannel">変換チャンネル番号を指定します。</param>
    /// <returns>対応する MIDI トラックを返します。数が無い場合は -1 を返します。</returns>
    public int GetMidiTrackByConvertChannel(int convertChannel)
    {
      // A linear search over the map. Since several tracks can share a channel, which matching
      // track is returned depends on the dictionary's enumeration order.
      foreach (var trackNo in this.channelMap.Keys)
        if (this.channelMap[trackNo] == convertChannel)
          return trackNo;
      // -1 when no track has been assigned to that channel.
      return -1;
    }

    /// <summary>現在使用されているチャンネル数を取得します。</summary>
    public int ChannelCount => Math.Min(this.conversionChannelInfoTable.Count, this.OutputChannel);

    /// <summary>指定した変換チャンネルの最後の状態を取得します。</summary>
    /// <param name="channel">変換チャンネル番号を指定します。</param>
    /// <returns>取得した状態を返します。</returns>
    internal IEventCodeState LastEventStateOf(int channel)
    {
      if (!ContainsChannel(channel))
        return null;

      var states = GetEventStates(channel);
      // An assigned channel that has no states yet also gives null.
      if (states.Count > 0)
        return states[states.Count - 1];

      return null;
    }

    /// <summary>指定した変換チャンネルの最後のノート状態を取得します。</summary>
    /// <param name="channel">変換チャンネル番号を指定します。</param>
    /// <returns>取得した状態を返します。</returns>
    internal IEventCodeState LastNoteOnEventStateOf(int channel)
    {
      if (!ContainsChannel(channel))
        return null;

      var states = GetEventStates(channel);
      // Walks backward so the newest note wins. Every state kind other than the two note-on kinds
      // is passed over, so a note followed by continue codes is still found through its note-on
      // state.
      for (var i = states.Count - 1; i >= 0; i--) {
        var state = states[i];
        if (state.State == EventState.NoteOnOnly || state.State == EventState.NoteOnWithControl)
          return state;
      }

      return null;
    }

    /// <summary>指定した変換チャンネルに変換済イベント状態を追加します。</summary>
    /// <param name="channel">変換チャンネルを指定します。</param>
    /// <param name="state">変換済イベント状態を指定します。</param>
    internal void AddEventCodeState(int channel, IEventCodeState state)
    {
      // The channel must already be assigned, because the Dictionary indexer throws
      // KeyNotFoundException otherwise.
      this.conversionChannelInfoTable[channel].EventStates.Add(state);
    }

    /// <summary>指定したチャンネルのパッチマップを取得します。 </summary>
    /// <param name="channel">チャンネルを指定します。</param>
    /// <returns>取得したパッチマップを返します。</returns>
    public PatchMap GetPatchMap(int channel)
    {
      return ContainsChannel(channel) ? this.conversionChannelInfoTable[channel].PatchMap : null;
    }

    /// <summary>指定したチャンネルのパッチマップを設定します。 チャンネルが存在しない場合は何もしません。</summary>
    /// <param name="channel">チャンネルを指定します。</param>
    /// <param name="patchMap">パッチマップを指定します。</param>
    public void SetPatchMap(int channel, PatchMap patchMap)
    {
      // Unknown channels are ignored silently, so a patch map can only be attached after
      // AssignConversionChannel.
      if (ContainsChannel(channel))
        this.conversionChannelInfoTable[channel].PatchMap = patchMap;
    }

    /// <summary>指定したパッチが参照されているかどうかを判定します。</summary>
    /// <param name="patch">判定対象のパッチを指定します。</param>
    /// <returns>参照されている場合は <c>true</c> を返します。</returns>
    public bool ContainsPatch(IdbFileV2Patch patch)
    {
      // A channel that has no patch yet is skipped. A null patch always gives false.
      return this.conversionChannelInfoTable.Values.Select(info => info.PatchMap.ConversionPatch)
        .Any(p => patch != null && p != null && p.Id == patch.Id && p.IsPercussion == patch.IsPercussion);
    }

    /// <summary>最後のイベント状態を更新します。</summary>
    internal void ChangeLastEventStateOf(int channel, IEventCodeState eventState)
    {
      // Replaces the last state without changing the list length. The channel must be assigned,
      // since GetEventStates gives null otherwise; an empty list is left untouched.
      var states = GetEventStates(channel);
      if (states.Count > 0)
        states[states.Count - 1] = eventState;
    }

    /// <summary>ヘルパーの各状態を初期化します。</summary>
    public void Clear()
    {
      // Both tables are cleared together, so no track entry points at a missing channel info.
      this.conversionChannelInfoTable.Clear();
      this.channelMap.Clear();
    }

    /// <summary>楽器変更を有効にするかどうかを取得します。</summary>
    public bool EnableInstrumentMessage => this.CurrentMidFile.EnableInstrumentMessage;

    /// <summary>テンポ変更を有効にするかどうかを取得します。</summary>
    public bool EnableTempoMessage => this.CurrentMidFile.EnableTempoMessage;

    /// <summary>タイムベースを取得します。</summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
      Justification = "This property can be divided.")]
    public double TimeBase {
      // Used as the last divisor in MetaEventConvert's tempo-code formula. With MS4096 the code
      // comes out about half of the MS2048 value, for example 5 instead of 10 at 120 BPM.
      get {
        // Scale factor used to derive tempo codes. MS2048 and any other base use 2.048, half of
        // MS4096 and double MS1024.
        switch (this.CurrentMidFile.TimeBase) {
          case Quaneno.Core.TimeBase.MS1024:
            return 1.024;
          case Quaneno.Core.TimeBase.MS4096:
            return 4.096;
          default:
            return 2.048;
        }
      }
    }

    /// <summary>出力チャンネル数を取得します。</summary>
    public int OutputChannel => this.CurrentMidFile.OutputChannel;

    /// <summary>現在の状態を文字列に変換します。</summary>
    /// <returns>現在の状態を示す文字列を返します。</returns>
    public override string ToString()
    {
      // Reports only the number of assigned channels, for example "Count: 3".
      var sb = new StringBuilder();
      sb.AppendFormat("Count: {0}", this.conversionChannelInfoTable.Count);
      return sb.ToString();
    }
  }
}
