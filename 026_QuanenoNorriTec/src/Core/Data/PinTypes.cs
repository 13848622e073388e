/*
 * Pin kinds OKY, IO and O, implicitly valued 0, 1 and 2.
 */
namespace Quaneno.NorriTec.Core.Data
{
    public enum PinTypes
    {
        OKY,
        IO,
        O
    }
}
