/*
 * Gives access to the melody database: a presence check, an MD3 view, a setter for the SPI QMD
 * file, and SPI and ROM placement flags.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IMelodyDatabaseService {
        bool Exists();
        QCodeMd3File AsMd3();
        void SetSpiQmdFile(QCodeMd3File mdb);
        bool QmdOnSpi { get; }
        bool QmdOnROM { get; }
    }
}
