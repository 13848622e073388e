/*
 * Compiles "port = mixctrl" into M_QCI_MixToPx, whose only argument is the target port value.
 * CollectInformation marks the register-derived config IDs of both operands and always marks
 * MIXCTRL. Validate reports an error unless the NY5Compatible option is on, and the error location
 * spans both the port and the mixctrl operand. No path restrictions apply, because the class does
 * not implement IUsageRestrictedStep.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignMixCtrlToPort : IOperandCommand
    {
        #region IOperandCommand メンバ

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            IExpression lhs = (expr as AssignExpression).Lhs;
            IExpression rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
            {
                return false;
            }

            // The left side has to be a port symbol rather than a register or variable.
            if ((lhs as SingleVariableExpression).Op.Type != SymbolType.PORT)
            {
                return false;
            }

            if (!(rhs is SingleVariableExpression))
            {
                return false;
            }

            Operand opr = (rhs as SingleVariableExpression).Op;

            if (opr.Type != SymbolType.TEMP_REGISTER)
            {
                return false;
            }

            // The right register name must equal "mixctrl" ignoring case, with no prefix or
            // suffix.
            return string.Compare("mixctrl", opr.RegisterValue, true) == 0;

        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            SingleVariableExpression lhs = (ex as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (ex as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignMixCtrlToPort()
            {
                TargetOp = lhs.Op,
                SourceOp = rhs.Op,
            };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfigService>();
            // SourceOp and TargetOp each contribute whatever IDs TempRegisterHelper derives, and
            // duplicates are simply set again.
            foreach (var conf in new Operand[] { SourceOp, TargetOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                service.Set(conf);
            }
            service.Set(ConfigId.MIXCTRL);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            // The error is raised when the option is off; no other check is made here.
            if (!os.NY5Compatible)
            {
                // Merging the two locations makes the error cover the whole assignment, from the
                // port through mixctrl.
                ec.Add(TextLocationUtil.Merge(TargetOp.Location, SourceOp.Location), QCodeErrorId.MixCtrlOperationNotSupportedInThisModel);
            }
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            // Only the target port is passed; the mixctrl source is implied by the command itself.
            return new NyasmCommand("M_QCI_MixToPx", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.PortValue),
            });
        }

        public Operand TargetOp
        {
            get;
            set;
        }

        public Operand SourceOp
        {
            get;
            set;
        }
        #endregion
    }
}
