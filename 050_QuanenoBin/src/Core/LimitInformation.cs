/*
 * Holds an agent name and a file name, which are set only by the internal constructor.
 */
namespace Quaneno.Bin.Core
{
    public class LimitInformation
    {
        internal LimitInformation(string agent, string fileName)
        {
            Agent = agent;
            FileName = fileName;
        }

        public string Agent { get; private set; }

        public string FileName { get; private set; }

    }
}
