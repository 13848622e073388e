/*
 * Reports whether a melody database is included and whether its Qmd is on Spi or ROM. It exposes
 * the database as an Md3 file and accepts a Spi Qmd file.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IMelodyDatabaseService
    {
        bool Included();
        QCodeMd3File AsMd3();
        void SetSpiQmdFile(QCodeMd3File mdb);

        bool QmdOnSpi { get; }
        bool QmdOnROM { get; }
        string MdbFileName { get; }
    }
}
