/*
 * Binds the shared NY2 step layout to NY2BAStep, and both constructors forward to the base.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2BAStep :
        AbstractQuanenoRiffNY2Step<NY2BAStep>
    {
        public QuanenoRiffNY2BAStep(NY2BAStep step) : base(step) { }
        public QuanenoRiffNY2BAStep(BinaryReader reader) : base(reader) { }
    }
}
