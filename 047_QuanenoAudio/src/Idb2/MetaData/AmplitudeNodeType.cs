/*
 * Two amplitude node kinds, Line and Curve, numbered 0 and 1 by default.
 */
#region


#endregion

namespace Quaneno.Audio.Idb2.MetaData
{
    public enum AmplitudeNodeType
    {
        Line,
        Curve
    }
}
