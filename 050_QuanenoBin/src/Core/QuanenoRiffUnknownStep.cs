/*
 * Step wrapper over a plain IStep whose Serialize writes nothing and always reports a length of 0.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core;

internal class QuanenoRiffUnknownStep : QuanenoRiffBaseStep<IStep>
{
    public override long Serialize(RiffFileWriter writer) => 0L;

    public QuanenoRiffUnknownStep() : base()
    {
    }
}
