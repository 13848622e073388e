/*
 * Compiles "register = mixctrl" into M_QCI_MixToVar, targeting a temporary register. It mirrors
 * the port-target form: Supports checks the shape, and CollectInformation marks both operands'
 * register-derived config IDs plus MIXCTRL. Validate reports an error unless the NY5Compatible
 * option is on, placing it across both operands. The class does not implement
 * IUsageRestrictedStep, so it is allowed in every path.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignMixCtrlToReg : IOperandCommand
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

            // Both sides must be temporary registers, and only the right one is checked by name.
            if ((lhs as SingleVariableExpression).Op.Type != SymbolType.TEMP_REGISTER)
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

            // The comparison ignores case, so "MixCtrl" also matches; other register names fall
            // through to other command classes.
            return string.Compare("mixctrl", opr.RegisterValue, true) == 0;

        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            SingleVariableExpression lhs = (ex as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (ex as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignMixCtrlToReg()
            {
                TargetOp = lhs.Op,
                SourceOp = rhs.Op,
            };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfigService>();
            foreach (var conf in new Operand[] { SourceOp, TargetOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                service.Set(conf);
            }
            service.Set(ConfigId.MIXCTRL);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            // Reported once, at a location merged from the target and source operands.
            if (!os.NY5Compatible)
            {
                ec.Add(TextLocationUtil.Merge(TargetOp.Location, SourceOp.Location), QCodeErrorId.MixCtrlOperationNotSupportedInThisModel);
            }
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            // The target register's name is passed through CodegenHelper.AsExpression, not through
            // NyasmIdentifierExpression as the other register-target commands do.
            return new NyasmCommand("M_QCI_MixToVar", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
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
