/*
 * Binds the shared NY2 step layout to NY2CAStep, and both constructors forward to the base.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2CAStep :
        AbstractQuanenoRiffNY2Step<NY2CAStep>
    {
        public QuanenoRiffNY2CAStep(NY2CAStep step) : base(step) { }
        public QuanenoRiffNY2CAStep(BinaryReader reader) : base(reader) { }
    }
}
