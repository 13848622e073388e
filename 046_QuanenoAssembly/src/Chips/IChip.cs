/*
 * Read-only chip description: name, MaskRom and a Deprecated flag.
 */
namespace Quaneno.Assembly.Chips
{
    using Quaneno.Core;

    internal interface IChip
    {
        string Name { get; }
        IMicronMaskRom MaskRom { get; }
        bool Deprecated { get; }
    }
}
