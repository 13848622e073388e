namespace Quaneno.ReadElf.Commands
{
    internal partial class SegmentCommand : IElfFileCommand
    {
    }
}
