using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// The files of one build. The generated assembly and everything the assembler makes from it
    /// (.rom, .err, .lst, the config block .cb) sit in the building directory and share the
    /// assembly's name; the user RAM header is UserRam.h beside them. The program binary goes next
    /// to the script, with the script's name and .bin.
    /// </summary>
    internal class FileIoService : IFileIoService
    {
        public FileIoService(string sourceFileName, string buildingDirectory, bool keepNames)
        {
            SourceFileName = sourceFileName;
            BuildingDirectory = buildingDirectory;
            // Kept intermediate files are named after the script so they can be found; otherwise
            // a random name keeps builds of the same script apart.
            var name = keepNames ? Path.GetFileName(sourceFileName) : Path.GetRandomFileName();
            AsmFileName = Path.Combine(buildingDirectory, Path.ChangeExtension(name, ".asm"));
        }

        public string SourceFileName { get; set; }

        public string AsmFileName { get; set; }

        public string BuildingDirectory { get; private set; }

        public string UserRamFileName
        {
            get { return Path.Combine(Path.GetDirectoryName(AsmFileName), "UserRam.h"); }
        }

        public string CbFileName
        {
            get { return Path.ChangeExtension(AsmFileName, ".cb"); }
        }

        public string ErrFileName
        {
            get { return Path.ChangeExtension(AsmFileName, ".err"); }
        }

        public string RomFileName
        {
            get { return Path.ChangeExtension(AsmFileName, ".rom"); }
        }

        public string LstFileName
        {
            get { return Path.ChangeExtension(AsmFileName, ".lst"); }
        }

        public string BinFileName
        {
            get { return Path.ChangeExtension(SourceFileName, ".bin"); }
        }

        public IInputStreamProvider QcInput
        {
            get { return new FileInputStreamProvider(SourceFileName); }
        }

        public IOutputWriterProvider AsmOutput
        {
            get { return new FileOutputWriterProvider(AsmFileName); }
        }

        public IOutputWriterProvider UserRamOutput
        {
            get { return new FileOutputWriterProvider(UserRamFileName); }
        }
    }
}
