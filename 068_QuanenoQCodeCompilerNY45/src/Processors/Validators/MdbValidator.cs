/*
 * Checks the program's MDB file reference, if there is one: a null reference is skipped, a
 * NullMdbFile is an error, a QCodeMdbFileBase must resolve to an existing user file, and a
 * QCodeMd2File must suit the chip and resolve to a path ending in .md2. Only the QCodeMd2File
 * branch returns before the final error, so any other type that reaches the end also gets
 * MdbFileTypeNotSupported with the bare file name.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
    class MdbValidator : INy45Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgramOld prog)
        {
            if (prog.MdbFile == null)
                return;
            if (prog.MdbFile is NullMdbFile)
            {
                ec.Add(prog.MdbFile.Location, QCodeErrorId.MdbFileCanNotBeNull);
            }

            if (prog.MdbFile is QCodeMdbFileBase)
            {
                ValidateMdbBase(ec, prog, (QCodeMdbFileBase)prog.MdbFile);
            }

            if (prog.MdbFile is QCodeMd2File)
            {
                ValidateMd2(ec, prog, (QCodeMd2File)prog.MdbFile);
                return;
            }

            ec.Add(prog.MdbFile.Location, QCodeErrorId.MdbFileTypeNotSupported, Path.GetFileName(prog.MdbFile.FileName));
        }

        void ValidateMd2(IErrorCollect ec, QCodeProgramOld prog, QCodeMd2File mdb)
        {
            // MD2 files are rejected for the NY4 family and for the CA45 series, but the resolved
            // path is still checked afterwards.
            if (prog.Option.ChipFamily == ChipFamily.NY4 
                || prog.Option.Series == ChipGroup.CA45 )
            {
                ec.Add(mdb.Location, QCodeErrorId.Md2FileNotSupported);
            }

            var svc = prog.Context.ServiceProvider.GetService<IFindUserFileService>();
            var path = svc.FindUserFile(mdb.FileName);
            // Case-insensitive suffix test on the resolved path, so a name ending in .MD2 also
            // passes.
            if (!path.EndsWith(".md2", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                ec.Add(mdb.Location, QCodeErrorId.AudioFileTypeMismatch);
            }
        }

        void ValidateMdbBase(IErrorCollect ec, QCodeProgramOld prog, QCodeMdbFileBase mdb)
        {
            //Check only file name
            if (string.IsNullOrEmpty(mdb.FileName))
            {
                ec.Add(mdb.Location, QCodeErrorId.AudioFileNotFound, Path.GetFileName(mdb.FileName));
            }

            // The lookup runs even after an empty name has been reported.
            var svc = prog.Context.ServiceProvider.GetService<IFindUserFileService>();
            var path = svc.FindUserFile(mdb.FileName);
            if (!File.Exists(path))
            {
                ec.Add(mdb.Location, QCodeErrorId.AudioFileNotFound, Path.GetFileName(mdb.FileName));
            }
        }

    }
}
