/*
 * Builds from a source, clears its output and reports integer progress.
 */
using System; 

namespace Quaneno.QSound.Util
{
    internal interface IBinFileGenerator
    { 
        void Build(string Source);
        void ClearFiles();

        event Action<int> ProgressChange;
    }
}
