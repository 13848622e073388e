/*
 * Adds a typed Clone returning T, hiding the object-returning System.ICloneable.Clone.
 */
namespace Quaneno.Util
{
    public interface ICloneable<T>
        :
        System.ICloneable
    {
        new T Clone();
    }
}
