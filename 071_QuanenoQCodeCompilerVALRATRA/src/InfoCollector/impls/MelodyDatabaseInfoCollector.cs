/*
 * Does nothing when run, reads no services and leaves ProgressHandler unused.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class MelodyDatabaseInfoCollector : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        public void CollectInfo()
        {
        }
    }
}
