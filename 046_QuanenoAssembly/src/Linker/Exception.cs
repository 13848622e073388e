/*
 * Three linker exceptions report link script errors at a parser location. Each one passes message
 * code E13014 with two strings: the location text and a message. They differ only in that message,
 * which is either the caller's text or a fixed phrase around the unknown word.
 */
using QUT.Gppg;
using Quaneno.Assembly.Linker.Script.Parser;

namespace Quaneno.Assembly.Linker {
  /// <summary>
  /// 構文エラーを表す。
  /// </summary>
  class ErrorException : LinkerException {
    public ErrorException(LexLocation lexLocation, string msg) : base(MessageCode.E13014, new string[] { lexLocation.ToString(), msg }) { }
  }

  /// <summary>
  /// メモリタイプの間違いを表す。
  /// </summary>
  class UnknownMemTypeException : LinkerException {
    public UnknownMemTypeException(LexLocation lexLocation, string str) : base(MessageCode.E13014, new string[] { lexLocation.ToString(), string.Format("unknown memory type {0}", str) }) { }
  }

  /// <summary>
  /// オプション名の間違いを表す。
  /// </summary>
  class UnknownOptionException : LinkerException {
    public UnknownOptionException(LexLocation lexLocation, string str) : base(MessageCode.E13014, new string[] { lexLocation.ToString(), string.Format("unknown option {0}", str) }) { }
  }
}
