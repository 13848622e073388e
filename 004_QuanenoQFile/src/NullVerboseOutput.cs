/*
 * Implements IVerboseOutput with both Verbose overloads discarding their input, for callers
 * wanting no output.
 */
namespace Quaneno.QFile
{
    internal class NullVerboseOutput : IVerboseOutput
    {
        public void Verbose(string category, string message)
        {
        }

        public void Verbose(string category, string messageFormat, params object[] args)
        {
        }
    }
}
