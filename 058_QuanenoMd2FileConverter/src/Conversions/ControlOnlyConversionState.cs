/*
 * Holds the control codes collected on a channel before any note, and is the state from which
 * EventCodeStateConversion moves on to a note-on, mute or continue state. Each of those three
 * transitions builds the next state around the same ControlEventCodes list, so the controls
 * gathered here travel with the following code. The instance is replaced through
 * conversion.ChangeState rather than changed in place. Further control codes only append to the
 * list, End does nothing, and an initial code throws InvalidOperationException.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System;
  using System.Collections.Generic;
  using Collection;

  /// <summary>コントロールロールのみの状態を保持します。</summary>
  internal class ControlOnlyConversionState : ControlOnlyState, IConversionState
  {
    /// <summary>指定したチャンネル番号、時間、コントロールコード群でクラスの新しいインスタンスを初期化します。</summary>
    /// <param name="channel">変換チャンネルを指定します。</param>
    /// <param name="time">時間を指定します。</param>
    /// <param name="controlEventCodes">管理しているコントロールコードのリストを指定します。</param>
    public ControlOnlyConversionState(int channel, long time, IEnumerable<ControlEventCode> controlEventCodes) : base(channel, time, controlEventCodes)
    {
    }

    /// <summary>初期状態のためのコントロールを保持してインスタンスを生成します。</summary>
    /// <param name="controlEventCode">保持するコントロールコードを指定します。</param>
    public ControlOnlyConversionState(ControlEventCode controlEventCode) : base(controlEventCode)
    {
    }

    /// <summary>ノートオン状態への変更です。</summary>
    /// <param name="conversion">制御しているクラスのインスタンスを指定します。</param>
    /// <param name="eventCode">ノートオンを指定します。</param>
    public void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
    {
      // 自身をノートオンの状態へ変更します。
      conversion.ChangeState(new NoteOnWithControlConversionState(eventCode, this.ControlEventCodes));
    }

    /// <summary>イベントを設定します。</summary>
    /// <param name="conversion">イベントコード状態を制御するクラスのインスタンスを指定します。</param>
    /// <param name="eventCode">コントロールイベントコードを指定します。</param>
    public void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode)
    {
      // Appends to the list inherited from ControlOnlyState; the state kind stays ControlOnly
      // however many codes arrive.
      this.ControlEventCodes.Add(eventCode);
    }

    /// <summary>イニシャル状態の設定は無効な操作として例外を発生させます。</summary>
    /// <param name="conversion">イベントコード状態を制御するクラスのインスタンスを指定します。</param>
    /// <param name="eventCode">イニシャルイベントコードを指定します。</param>
    public void SetInitial(EventCodeStateConversion conversion, InitialEventCode eventCode)
    {
      // An initial code is rejected with an InvalidOperationException that has no message, and the
      // state and its codes are left unchanged.
      throw new InvalidOperationException();
    }

    /// <summary>ミュートイベントに変更します。</summary>
    /// <param name="conversion">イベントコード状態を制御するクラスのインスタンスを指定します。</param>
    /// <param name="eventCode">ミュートイベントを指定します。</param>
    public void Mute(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
    {
      // 自身をミュートの状態へ変更します。
      conversion.ChangeState(new MuteWitchControlConversionState(eventCode, this.ControlEventCodes));
    }

    /// <summary>コンティニューイベントに変更します。</summary>
    /// <param name="conversion">イベントコード状態を制御するクラスのインスタンスを指定します。</param>
    /// <param name="eventCode">コンティニューイベントコードを指定します。</param>
    public void Continue(EventCodeStateConversion conversion, ContinueEventCode eventCode)
    {
      // 自身をコンティニュの状態へ変更します。
      conversion.ChangeState(new ContinueAndControlConversionState(eventCode, this.ControlEventCodes));
    }

    /// <summary>イベント状態の最終状態へ変更します。</summary>
    /// <param name="conversion">イベントコード状態を制御するクラスのインスタンスを指定します。</param>
    public void End(EventCodeStateConversion conversion)
    {
    }

    /// <summary>現在の状態を文字列に変換します。</summary>
    /// <returns>現在の状態を表した文字列を返します。</returns>
    public override string ToString()
    {
      // Shows the offset and channel but no length; for example, an offset of 120 on channel 2
      // prints as "120 [ControlOnly] Ch:2".
      return string.Format("{0} [ControlOnly] Ch:{1}", Offset, Channel);
    }
  }
}
