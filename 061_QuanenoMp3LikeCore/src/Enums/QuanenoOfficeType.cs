/*
 * Office locations; the values are 0, 1, 2 and then 4, skipping 3.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum QuanenoOfficeType
    {
        Unknow,
        Taiwan,
        Shenzhen,
        Shanghai = 4
    }
}
