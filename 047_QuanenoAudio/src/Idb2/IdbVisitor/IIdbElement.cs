/*
 * The element side of a visitor pattern: Accept hands the element to an IIdbVisitor.
 */
#region


#endregion

namespace Quaneno.Audio.Idb2.IdbVisitor
{
    public interface IIdbElement
    {
        void Accept(IIdbVisitor visitor);
    }
}
