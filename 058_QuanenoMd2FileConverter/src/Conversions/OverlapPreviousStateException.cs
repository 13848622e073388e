/*
 * Exception raised when a conversion state receives an event it cannot take, as
 * ContinueAndControlConversionState.NoteOn does. It carries the offending EventCode so the handler
 * can locate the event.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System;
  using System.Runtime.Serialization;

  /// <summary>前の状態以上に前に遡った変換処理で例外が発生した時に発生する例外です。</summary>
  [Serializable]
  internal class OverlapPreviousStateException : ConversionStateException
  {
    internal OverlapPreviousStateException()
    {
    }

    /// <summary>エラーメッセージ、前の状態以上に前に遡ったイベントコードを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="message">エラーメッセージを指定します。</param>
    /// <param name="eventCode">発生したイベントを指定します。</param>
    internal OverlapPreviousStateException(string message, EventCode eventCode) : base(message)
    {
      // EventCode is get-only and set only here and in the overload with an inner exception; the
      // parameterless and serialization constructors leave it null.
      this.EventCode = eventCode;
    }

    /// <summary>エラーメッセージ、前の状態以上に前に遡ったイベントコード、内部例外を指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="message">エラーメッセージを指定します。</param>
    /// <param name="eventCode">発生したイベントを指定します。</param>
    /// <param name="inner">内部例外を指定します。</param>
    internal OverlapPreviousStateException(string message, EventCode eventCode, Exception inner) : base(message, inner)
    {
      this.EventCode = eventCode;
    }

    internal OverlapPreviousStateException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary>前の状態以上に前に遡ったイベントコードを取得します。</summary>
    internal EventCode EventCode { get; }
  }
}
