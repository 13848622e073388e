namespace Quaneno.ReadElf.Commands
{
    internal partial class FileHeaderCommand : IElfFileCommand
    {
    }
}
