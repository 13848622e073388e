/*
 * Read-only message carrying its text, a file path and a severity.
 */
using System;

namespace Quaneno.ActionConverter
{
  public interface IMessage
  {
    String Message { get; }
    String FilePath { get; }
    Severity Severity { get; }
  }
}
