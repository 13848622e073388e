namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// Midiコンバートイベントクラス
    /// </summary>
    internal class MidiConverterEvent : IMidiConverterEvent
    {
        /// <summary>
        /// MIDIイベントの時間
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// MIDIファイルのクオンタイズ済みデルタタイム
        /// </summary>
        public double DeltaTime { get; set; }

        /// <summary>
        /// サステイン
        /// </summary>
        public int Sustain { get; set; }

        /// <summary>
        /// エンベロープのノート
        /// </summary>
        public int EnvNote { get; set; }

        /// <summary>
        /// 終了ノート
        /// </summary>
        public int EndNote { get; set; }

        /// <summary>
        /// MIDIイベントの種類
        /// </summary>
        public virtual E_MidiConverterEvents EventType { get; set; } = E_MidiConverterEvents.eMCE_None;

        /// <summary>
        /// MIDIファイルのトラック番号
        /// </summary>
        public int Track { get; set; } = -1;

        /// <summary>
        /// MIDIファイルのチャンネル番号
        /// </summary>
        public int Channel { get; set; } = -1;

        /// <summary>
        /// LEDの数
        /// </summary>
        public int EnvCount { get; set; } = 1;

        /// <summary>
        /// 光るLED
        /// </summary>
        public int OutputLed { get; set; } = 7;


        /// <summary>
        /// 光る LED(1)
        /// </summary>
        public int OutputLed1 { get; set; } = 7;

        /// <summary>
        /// 光る LED(2)
        /// </summary>
        public int OutputLed2 { get; set; } = 7;

        /// <summary>
        /// 光る LED(3)
        /// </summary>
        public int OutputLed3 { get; set; } = 7;

        /// <summary>
        /// 光る LED(4)
        /// </summary>
        public int OutputLed4 { get; set; } = 7;

        /// <summary>
        /// 光る LED(5)
        /// </summary>
        public int OutputLed5 { get; set; } = 7;

        /// <summary>
        /// オクターブ
        /// </summary>
        public int Octave { get; set; } = 7;

        /// <summary>
        /// 音符番号
        /// </summary>
        public int NoteNumber { get; set; } = 15;

        /// <summary>
        /// ライトの強さ
        /// </summary>
        public int LedLight { get; set; } = 3;

        /// <summary>
        /// ライトの強さ(1)
        /// </summary>
        public int LedLight1 { get; set; } = 3;

        /// <summary>
        /// ライトの強さ(2)
        /// </summary>
        public int LedLight2 { get; set; } = 3;

        /// <summary>
        /// ライトの強さ(3)
        /// </summary>
        public int LedLight3 { get; set; } = 3;

        /// <summary>
        /// ライトの強さ(4)
        /// </summary>
        public int LedLight4 { get; set; } = 3;

        /// <summary>
        /// ライトの強さ(5)
        /// </summary>
        public int LedLight5 { get; set; } = 3;

        /// <summary>
        /// マップを保存するイベントの数
        /// </summary>
        public int LedNum { get; set; } = -1;

        /// <summary>
        /// Midiコンバートイベント
        /// </summary>
        public MidiConverterEvent()
        {
        }

        /// <summary>
        /// 共通の値を別のイベントへコピーする（イベントの種類はそのまま）
        /// </summary>
        /// <param name="iEvent">コピー先</param>
        public virtual void CopyTo(IMidiConverterEvent iEvent)
        {
            iEvent.Time = Time;
            iEvent.DeltaTime = DeltaTime;
            iEvent.Channel = Channel;
            iEvent.Track = Track;
            iEvent.Sustain = Sustain;
            iEvent.EnvCount = EnvCount;
            iEvent.OutputLed = OutputLed;
            iEvent.OutputLed1 = OutputLed1;
            iEvent.OutputLed2 = OutputLed2;
            iEvent.OutputLed3 = OutputLed3;
            iEvent.OutputLed4 = OutputLed4;
            iEvent.OutputLed5 = OutputLed5;
            iEvent.EnvNote = EnvNote;
            iEvent.Octave = Octave;
            iEvent.NoteNumber = NoteNumber;
            iEvent.EndNote = EndNote;
            iEvent.LedLight = LedLight;
            iEvent.LedLight1 = LedLight1;
            iEvent.LedLight2 = LedLight2;
            iEvent.LedLight3 = LedLight3;
            iEvent.LedLight4 = LedLight4;
            iEvent.LedLight5 = LedLight5;
            iEvent.LedNum = LedNum;
        }
    }

    /// <summary>
    /// Midiコンバートマーカー イベントクラス
    /// </summary>
    internal class MidiConverterMarkerEvent : MidiConverterEvent, IMidiConverterMarkerEvent
    {
        /// <summary>
        /// マーカーの数
        /// </summary>
        public int MarkerNumber { get; set; }

        /// <summary>
        /// マーカーのLED番号
        /// </summary>
        public int MarkerLedNum { get; set; }

        /// <summary>
        /// マーカーのチャンネル番号
        /// </summary>
        public uint MarkerChannel { get; set; }

        /// <summary>
        /// マーカーの種類
        /// </summary>
        public string MarkerType { get; set; }

        /// <summary>
        /// マーカーのテキスト
        /// </summary>
        public string MarkerText { get; set; }

        /// <summary>
        /// イベントの種類
        /// </summary>
        public override E_MidiConverterEvents EventType { get; set; } = E_MidiConverterEvents.eMCE_Marker;
    }

    /// <summary>
    /// Midiコンバート ノートイベントクラス
    /// </summary>
    internal class MidiConverterNoteEvent : MidiConverterEvent, IMidiConverterNoteEvent
    {
        /// <summary>
        /// イベントの種類
        /// </summary>
        public override E_MidiConverterEvents EventType { get; set; } = E_MidiConverterEvents.eMCE_Note;

        /// <summary>
        /// ADDC
        /// </summary>
        public E_ADDC ADDC { get; set; } = E_ADDC.eADDC_Undefine;

        /// <summary>
        /// Midiコンバート ノートイベント
        /// </summary>
        /// <param name="eNoteEventType">ノートイベントの種類</param>
        public MidiConverterNoteEvent(E_MidiConverterNoteEvents eNoteEventType = E_MidiConverterNoteEvents.eMCNE_NoteOff)
        {
            // When called without an argument, the event starts as a note-off. EventType is fixed
            // to eMCE_Note by the override's initializer, whatever the note event type. The
            // inherited defaults apply: Track and Channel are -1, NoteNumber is 15, LED outputs
            // are 7, and light levels are 3.
            this.NoteEventType = eNoteEventType;
            // NoteType always starts as normal. Callers must set it after construction to mark any
            // other kind of note.
            this.NoteType = E_MidiConverterNoteType.eMCNT_Normal;
        }

        /// <summary>
        /// ノートイベントの種類
        /// </summary>
        public E_MidiConverterNoteEvents NoteEventType { get; set; }

        /// <summary>
        /// ノートの種類
        /// </summary>
        public E_MidiConverterNoteType NoteType { get; set; }

        /// <summary>
        /// 楽器番号
        /// </summary>
        public int Instrument { get; set; }

        /// <summary>
        /// 音程
        /// </summary>
        public int Pitch { get; set; }
    }
}
