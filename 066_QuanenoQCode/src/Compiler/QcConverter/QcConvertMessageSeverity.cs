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
        MESSAGE=1,
        // Names the chip compilers (068-072) and the editor (076) use.
        Warning = 2,
        Error = CRITICAL,
        Info = MESSAGE,
        Information = MESSAGE,
    }
}
