/*
 * Checks that plain paths of two special types have the option they rely on. VolumeUp needs IR
 * mode RC5 or HK_3Bit. SerialReceived needs a serial control mode other than None.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
    internal class SpecialPathOptionValidateRule : AbstractPathValidateRule
    {
        protected override void validatePath(IQCodePath p, IErrorCollect ec, System.IServiceProvider provider)
        {
            var srv = provider.GetService<IOptionService>();
            // The base class calls this hook only after a path passes the QCodePath test, so this
            // cast's target has already matched that type.
            QCodePath path = p as QCodePath;

            if (path.Type == PathType.VolumeUp)
            {
                // With IRMode unset the mode stays OFF, which fails the check below. So VolumeUp
                // with no IR mode always reports TargetPathIRIsInvalid.
                Quaneno.QCode.IR option = QCode.IR.OFF;
                if (srv.IsOptionSet(OptionId.IRMode))
                {
                    option = (QCode.IR)srv.GetValue(OptionId.IRMode);
                }

                if (option == QCode.IR.RC5 || option == QCode.IR.HK_3Bit)
                {
                }
                else
                {
                    ec.Add(path.Location, QCodeError.TargetPathIRIsInvalid);
                }
            }
            else if (path.Type == PathType.SerialReceived)
            {
                if (srv.SerialControlMode == SerialControlMode.None)
                {
                    ec.Add(path.Location, QCodeError.OptionMustBeSpecifiedToBeOnBeforeUsing, OptionId.SerialControlMode.QcText());
                    return;
                }
            }
        }
    }
}
