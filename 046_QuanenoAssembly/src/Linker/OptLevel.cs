namespace Quaneno.Assembly.Linker
{
    /// <summary>
    /// Levels of the optimizer log (IOptimizeLogger.Print): the number of ';' before a line. An
    /// error stands without any, a rule's own report gets one, single code changes get three.
    /// </summary>
    internal static class OptLevel
    {
        public const int Error = 0;
        public const int Normal = 1;
        public const int Detail = 3;
    }
}
