/*
 * Stores and retrieves conversion results keyed by their source object. Voice files, SPI flash
 * files and melody database files each have their own indexer.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IConvertedResultService {
        IConvertedVoiceInfo this[IQCodeVoiceFile voice] { get; set; }
        IConvertedSpiInfo this[QCodeSpiFlashFile spi] { get; set; }
        IConvertedMdbInfo this[QCodeMd3File mdb] { get; set; }
    }
}
