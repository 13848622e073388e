/*
 * Three internal register kinds, R, F and S, valued 0 to 2.
 */
namespace Quaneno.BelnoRen.Core
{
    internal enum RegisterTypes
    {
        R,
        F,
        S,
    }
}
