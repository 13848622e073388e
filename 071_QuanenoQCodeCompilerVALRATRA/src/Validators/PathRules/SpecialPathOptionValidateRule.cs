/*
 * Checks special paths against the program's IR options. A plain path of the bitmap-receive type
 * needs the NEC protocol option, and one of the IR-receive-code type needs a built-in IR option.
 * An IR receive path needs a name of code plus a number that fits the configured IR bit mode, and
 * an IR option that is neither Nothing nor Wide.
 */
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class SpecialPathOptionValidateRule : AbstractPathValidateRule
    {
        protected override void validatePath(QCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var optSvc = provider.GetService<IOptionService>();
            //比特化接收PATH的合法性检查
            if (path.Type == PathType.BitmapReceiveIr && !optSvc.IsOptionSet(OptionId.ProtocolNEC))
            {
                ec.Add(path.Location, QCodeErrorId.RCC_BMP_OPT_NOT_SET, OptionId.ProtocolNEC.QcText());
            }
            // Passes only when the IR option is set and its value is BuiltIn or BuiltIn_EXT, so an
            // unset IR option fails whatever its value.
            if (path.Type == PathType.IrReceiveCode && !(optSvc.IsOptionSet(OptionId.IR) && (IR.BuiltIn.Equals(optSvc.GetValue(OptionId.IR)) || IR.BuiltIn_EXT.Equals(optSvc.GetValue(OptionId.IR)))))
            {
                ec.Add(path.Location, QCodeErrorId.RCC_IR_CANNT_SET_INEXT);
            }
        }

        protected override void validateIrReceivePath(QCodeIrReceivePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var cfg = provider.GetService<IProgramConfig>();
            // The prefix test ignores case, so CODE7 goes on to the numeric check just as code7
            // does.
            if (!path.Name.StartsWith("code", StringComparison.OrdinalIgnoreCase))
            {
                ec.Add(path.Location, QCodeErrorId.RCC_PATH_REC_PATH_NAME_INVALID);
            }
            else
            {
                try
                {
                    // Reading Id can throw. The catch below turns any such exception into the
                    // invalid-name error instead of a range error.
                    var id = path.Id;
                    // One bound applies per IR mode. For example, code300 in 8-bit mode fails the
                    // 0 to 255 test and is reported with 255. A mode other than these four skips
                    // the range check.
                    if (option.IrMode == IrBit._4_Bit)
                    {
                        if (id < 0 || id > 15)
                        {
                            ec.Add(path.Location, QCodeErrorId.RCC_PATH_REC_PATH_UNDER_IC, "15");
                        }
                    }
                    if (option.IrMode == IrBit._8_Bit)
                    {
                        if (id < 0 || id > 255)
                        {
                            ec.Add(path.Location, QCodeErrorId.RCC_PATH_REC_PATH_UNDER_IC, "255");
                        }
                    }
                    if (option.IrMode == IrBit._12_Bit)
                    {
                        if (id < 0 || id > 4095)
                        {
                            ec.Add(path.Location, QCodeErrorId.RCC_PATH_REC_PATH_UNDER_IC, "4095");
                        }
                    }
                    if (option.IrMode == IrBit._16_Bit)
                    {
                        if (id < 0 || id > 65535)
                        {
                            ec.Add(path.Location, QCodeErrorId.RCC_PATH_REC_PATH_UNDER_IC, "65535");
                        }
                    }
                }
                catch (Exception)
                {
                    ec.Add(path.Location, QCodeErrorId.RCC_PATH_REC_PATH_NAME_INVALID);
                }
            }
            // This test runs whatever the name checks found, so one path can carry both a name
            // error and this option error.
            if (option.IR == IR.Nothing || option.IR == IR.Wide)
            {
                ec.Add(path.Location, QCodeErrorId.RCC_IR_CANNT_SET_INEXT);
            }
        }
    }
}
