/*
 * Message severities with fixed codes: None 0, Error 16, Warning 48, Information 64.
 */
namespace Quaneno.QCode.Parser.Util.Message {
public enum TaskType {
  None=0,
  Error=16,
  Warning=48,
  Information=64
}
}
