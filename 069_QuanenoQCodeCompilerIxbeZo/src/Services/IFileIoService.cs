/*
 * Supplies the file names of a build: settable source and asm names, and read-only UserRam, Cb,
 * Err, Rom, Lst, Bin and building directory names. It also gives the QC input and the asm and user
 * RAM output providers.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IFileIoService
    {
        string SourceFileName { get; set; }
        string AsmFileName { get; set; }
        string UserRamFileName { get; }
        string CbFileName { get; }
        string ErrFileName { get; }
        string RomFileName { get; }
        string LstFileName { get; }
        string BinFileName { get; }
        string BuildingDirectory { get; }

        IInputStreamProvider QcInput { get; }
        IOutputWriterProvider AsmOutput { get; }
        IOutputWriterProvider UserRamOutput { get; }
    }
}
