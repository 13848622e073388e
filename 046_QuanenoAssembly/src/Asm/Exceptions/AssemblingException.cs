/*
 * Carries an assembly error out of the assembler as an exception, as a message code plus the
 * string arguments for that message.
 */
using System;

namespace Quaneno.Assembly.Asm.Exceptions;
internal class AssemblingException : Exception
{
  public AssemblingException(MessageCode errorCode, params string[] errorMsgArgs)
  {
    this.ErrorCode = errorCode;
    this.ErrorMsgArgs = errorMsgArgs;
  }

  public Exception Exception { get; private set; }

  public MessageCode ErrorCode { get; private set; }
  public string[] ErrorMsgArgs { get; set; }
}
