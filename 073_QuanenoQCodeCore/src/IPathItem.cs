/*
 * Declares a path item placed by an offset and a length.
 */
namespace Quaneno.QCode.Core
{
    public interface IPathItem
    {
        double Offset { get; set; }
        double Length { get; set; }
    }
}
