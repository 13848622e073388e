/*
 * Checks the program's melody database entry and how it interacts with the SPI file. Without a
 * database nothing is checked, and a NullMdbFile is reported as unused. A file-based database must
 * name an existing file. Any database that is not a QCodeMd3File, or whose resolved path does not
 * end in .qmd, yields a must-be-qmd error. When the database service reports both ROM and SPI
 * placement and the SPI file is an .spiprj project, a warning is added at both locations.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// 驗證 Mdb 設定正確性
    /// 檔案是否存在
    /// </summary>
    class MdbValidator : INy6Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            if (prog.MelodyDatabase == null) return;

            if (prog.MelodyDatabase is NullMdbFile)
            {
                ec.Add(prog.MelodyDatabase.Location, QCodeErrorId.MdbNotUsed);
            }
			
			//檢查 ROM
			{
				if (prog.MelodyDatabase is QCodeMdbFileBase)
					ValidateMdbBase(ec, prog, prog.MelodyDatabase as QCodeMdbFileBase);
				if (prog.MelodyDatabase is QCodeMd3File)
					ValidateMd3(ec, prog, prog.MelodyDatabase as QCodeMd3File);
				else
					ec.Add(prog.MelodyDatabase.Location, QCodeErrorId.MainMelodyDbMustBeQmd, Path.GetFileName(prog.MelodyDatabase.FileName));

			}

            //檢查 SPI
            validateSpi(ec, prog);
        }
        private void ValidateMd3(IErrorCollect ec, QCodeProgram prog, QCodeMd3File mdb)
        {
            // The extension is tested on the path resolved by FindUserFile, ignoring case, so a
            // name such as song.QMD passes.
            if (!prog.Context.FindUserFile(mdb.FileName).EndsWith(".qmd", StringComparison.OrdinalIgnoreCase))
            {
                ec.Add(mdb.Location, QCodeErrorId.MainMelodyDbMustBeQmd, Path.GetFileName(mdb.FileName));
            }
        }

        /// <summary>
        /// An empty file name and a file missing on disk are separate checks. Each error carries
        /// the file name stripped of its directory.
        /// </summary>
        private void ValidateMdbBase(IErrorCollect ec, QCodeProgram prog, QCodeMdbFileBase mdb)
        {
            if (string.IsNullOrEmpty(mdb.FileName))
            {
                ec.Add(mdb.Location, QCodeErrorId.MdbNotExists, Path.GetFileName(mdb.FileName));
            }
            if (!File.Exists(prog.Context.FindUserFile(mdb.FileName)))
            {
                ec.Add(mdb.Location, QCodeErrorId.MdbNotExists, Path.GetFileName(mdb.FileName));
            }
        }

        private void validateSpi(IErrorCollect ec, QCodeProgram prog)
        {
            IMelodyDatabaseService mdbs = prog.Context.ServiceProvider.GetService<IMelodyDatabaseService>();
            if (mdbs.QmdOnROM && mdbs.QmdOnSpi)
            {
                QCodeSpiFlashFile spi = prog.SpiFile;
                IQCodeMdbFile mdb = prog.MelodyDatabase;
                // The extension comparison ignores case, and the warning is placed at both the SPI
                // file and the database entry.
                if (String.Compare(".spiprj", Path.GetExtension(spi.FileName), true) == 0)
                {
                    ec.Add(spi.Location, QCodeErrorId.MelodyWarning_SpiPrj);
                    ec.Add(mdb.Location, QCodeErrorId.MelodyWarning_SpiPrj);
                }
            }

        }


    }
}
