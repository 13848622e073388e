/*
 * Checks the melody database only when one is included. Its model must load as an MD3 file, and
 * the file must exist and resolve to a .qmd user file. It also may not be on both ROM and SPI when
 * the SPI file is an .spiprj project.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class MdbValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var service = provider.GetService<IMelodyDatabaseService>();
            if (!service.Included())
            {
                return;
            }
            // A null MD3 model gets one error at the program's melody database location, naming
            // the service's file name, and no further checks run.
            var mdb = service.AsMd3();
            if (mdb == null)
            {
                var program = provider.GetService<QCodeProgram>();
                ec.Add(program.MelodyDatabase.Location, QCodeErrorId.InvalidMdbFile_E, service.MdbFileName);
                return;
            }
            if (mdb != null) ValidateMdbBase(ec, provider, mdb);
            if (mdb != null) ValidateMd3(ec, provider, mdb);
            validateSpi(ec, provider);
        }

        private void ValidateMd3(IErrorCollect ec, IServiceProvider provider, QCodeMd3File mdb)
        {
            // The extension test is made on the resolved user file path and ignores case, so
            // song.QMD passes while song.mdb is reported.
            var userfile = provider.GetService<IFindUserFileService>().FindUserFile(mdb.FileName);
            if (!userfile.EndsWith(".qmd", StringComparison.OrdinalIgnoreCase))
            {
                ec.Add(mdb.Location, QCodeErrorId.InvalidMdbFile_E, Path.GetFileName(mdb.FileName));
            }
        }

        private void ValidateMdbBase(IErrorCollect ec, IServiceProvider provider, QCodeMdbFileBase mdb)
        {
            // The empty-name check and the existence check are independent, so one file can
            // produce two CannotFindFile errors.
            if (string.IsNullOrEmpty(mdb.FileName))
            {
                ec.Add(mdb.Location, QCodeErrorId.CannotFindFile_E, Path.GetFileName(mdb.FileName));
            }
            if (!File.Exists(provider.GetService<IFindUserFileService>().FindUserFile(mdb.FileName)))
            {
                ec.Add(mdb.Location, QCodeErrorId.CannotFindFile_E, Path.GetFileName(mdb.FileName));
            }
        }

        private void validateSpi(IErrorCollect ec, IServiceProvider provider)
        {
            var mdbservice = provider.GetService<IMelodyDatabaseService>();
            if (mdbservice.QmdOnROM &&
                mdbservice.QmdOnSpi)
            {
                var spi = provider.GetService<QCodeProgram>().SpiFile;
                var model = mdbservice.AsMd3();
                // Path.GetExtension keeps the dot and the compare ignores case, so data.SPIPRJ
                // matches; the error is added at both the SPI file and the melody database
                // locations.
                if (string.Compare(".spiprj", Path.GetExtension(spi.FileName), true) == 0)
                {
                    ec.Add(spi.Location, QCodeErrorId.DuplicateMdb_E);
                    ec.Add(model.Location, QCodeErrorId.DuplicateMdb_E);
                }
            }
        }
    }
}
