/*
 * Binds the shared NY2 step layout to NY2AAStep, and both constructors forward to the base.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2AAStep :
        AbstractQuanenoRiffNY2Step<NY2AAStep>
    {
        public QuanenoRiffNY2AAStep(NY2AAStep step) : base(step) { }
        public QuanenoRiffNY2AAStep(BinaryReader reader) : base(reader) { }
    }
}
