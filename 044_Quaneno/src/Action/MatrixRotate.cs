/*
 * Rotation choices whose values are the angles in degrees.
 */
namespace Quaneno.Action
{
    public enum MatrixRotate
    {
        Zero = 0,
        Ninety = 90,
        One_Hundred_Eighty = 180,
        Two_Hundred_Seventy = 270
    }
}
