/*
 * Checks the touchkey file declaration, if the program has one, against the file system, the
 * selected body and the IO pin setup. Each check is independent and all of them run, so one
 * declaration can collect several errors. The two support checks share CX1017, so both can report
 * it for the same file.
 */
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class TouchkeyFileValidator : INY9TValidator
    {
        private IServiceProvider provider;
        public TouchkeyFileValidator(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            if (prog.TouchkeyFile != null)
            {
                IOptionService osv = provider.GetService<IOptionService>();
                // The file name is resolved through the compile context before File.Exists is
                // used, so a relative name is checked where the context looks for user files.
                var tchFile = prog.Context.FindUserFile(prog.TouchkeyFile.FileName);
                if(!File.Exists(tchFile)) ec.Add(prog.TouchkeyFile.Location, QCodeErrorId.CX1025, prog.TouchkeyFile.FileName);

                if (prog.TouchkeyFile.IsScanTimeEnlarged)
                {
                    // 対応しない
                    var id = osv.Body.Id;
                    if (id == MaskRomId.SER04 || id == MaskRomId.SER05)
                    {
                        ec.Add(prog.TouchkeyFile.Location, QCodeErrorId.CX1017);
                    }
                }

                // Support for the current body id is tested only when the rescanning option is
                // set.
                if (osv.IsOptionSet(OptionId.RescanningTouchkey) && !prog.TouchkeyFile.Supports(osv.Body.Id))
                {
                    ec.Add(prog.TouchkeyFile.Location, QCodeErrorId.CX1017);
                }

                // In SYMBOL scan mode the number of touch pins from the IO info service must equal
                // the file's TouchkeyCount exactly, in either direction, or CX1029 is raised.
                if(prog.TouchkeyFile.ScanMode == QFile.ScanMode.SYMBOL &&
                    provider.GetService<INY9TIoInfo>().TouchPins.Count() != prog.TouchkeyFile.TouchkeyCount)
                {
                    ec.Add(prog.TouchkeyFile.Location, QCodeErrorId.CX1029);
                }
                if (prog.TouchkeyFile.Deprecated)
                {
                    ec.Add(prog.TouchkeyFile.Location, QCodeErrorId.CX4220);
                }
            }
        }
    }
}
