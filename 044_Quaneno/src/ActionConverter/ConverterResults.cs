namespace Quaneno.ActionConverter
{
  /// <summary>
  /// Fail is 0, so an unset result reads as a failure.
  /// </summary>
  public enum ConverterResults
  {
    Fail,
    Success,
    // The other names callers use for the same two results.
    Failure = Fail,
    Inferior = Fail,
    Failed = Fail,
    Error = Fail,
    Successful = Success,
    Succeed = Success
  }
}
