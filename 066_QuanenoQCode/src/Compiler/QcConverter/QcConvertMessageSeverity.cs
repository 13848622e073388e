namespace Quaneno.QCode.Compiler.QcConverter
{
    /// <summary>
    /// Severity of converter messages; CRITICAL is 0, so it is the default value.
    /// </summary>
    public enum QcConvertMessageSeverity
    {
        /// <summary>
        /// Reported as a failure.
        /// </summary>
        CRITICAL=0,

        /// <summary>
        /// Informational only.
        /// </summary>
        MESSAGE=1
    }
}
