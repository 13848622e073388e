/*
 * Process exit codes returned by the runner: zero for success, negative values for failures.
 */
namespace Quaneno.Assembly.Cmd
{
    static class ErrorCode
    {
        public const int Success = 0;
        public const int ArgumentError = -1;
        public const int AssemblerError = -2;
    }
}
