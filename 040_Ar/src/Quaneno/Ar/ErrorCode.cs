namespace Quaneno.Ar
{
    /// <summary>
    /// Error Code.
    /// </summary>
    enum ErrorCode
    {
        /// <summary>
        /// Run returns these values as the process exit code; argument failures use the literal -1,
        /// which equals ArgumentError.
        /// </summary>
        Success = 0,
        ArgumentError = -1,
        ExecuteError = -2
    }
}
