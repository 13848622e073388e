namespace Quaneno.Action
{
    /// <summary>
    /// Matrix rotation in degrees; each value equals its angle.
    /// </summary>
    public enum MatrixRotate
    {
        Zero = 0,
        Ninety = 90,
        One_Hundred_Eighty = 180,
        Two_Hundred_Seventy = 270,

        // The other names callers use for the same angles.
        ANGLE_0 = Zero,
        ANGLE_90 = Ninety,
        ANGLE_180 = One_Hundred_Eighty,
        ANGLE_270 = Two_Hundred_Seventy,
        _0_Degree = Zero,
        _90_Degree = Ninety,
        _180_Degree = One_Hundred_Eighty,
        _270_Degree = Two_Hundred_Seventy,
        Rotate0 = Zero
    }
}
