namespace Quaneno.ActionConverter
{
  /// <summary>
  /// Fail is 0, so an unset result reads as a failure.
  /// </summary>
  public enum ConverterResults
  {
    Fail,
    Success,
    // The other name callers use for a failed conversion.
    Failure = Fail
  }
}
