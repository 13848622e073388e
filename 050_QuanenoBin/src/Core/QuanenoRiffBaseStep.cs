/*
 * Base for typed step wrappers: Step holds the concrete step, the explicit interface member
 * exposes it as IStep, and ReadString forwards to BinFiles.
 */
using System.IO;
using Quaneno.Core;



namespace Quaneno.Bin.Core;

internal abstract class QuanenoRiffBaseStep<T> : IQuanenoRiffStep, IRiffFormatSerializable where T : IStep
{
    public abstract long Serialize(RiffFileWriter writer);
    
    public T Step { get; set; }

    IStep IQuanenoRiffStep.Step => this.Step;
    
    protected static string ReadString(BinaryReader reader)
    {
        return Utils.BinFiles.ReadString(reader);
    }
}
