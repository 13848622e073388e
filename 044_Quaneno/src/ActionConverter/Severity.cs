/*
 * Error is 0, so a default Severity value reads as Error.
 */
namespace Quaneno.ActionConverter
{
  public enum Severity
  {
    Error,
    Warning
  }
}
