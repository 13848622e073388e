/*
 * Compiles "vol = number" into M_QCI_DatToVol with that number as its only argument. Supports
 * checks the whole shape of the assignment, with the register name compared case-insensitively, so
 * CreateInstance keeps only the right-hand operand. CollectInformation marks whatever program
 * config IDs TempRegisterHelper reports for that operand. Validate limits the value to 0–15.
 * IsForbiddenIn rejects the step in end and init paths when the current body supports those path
 * types.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignDataToVol : IOperandCommand, IUsageRestrictedStep, INY4plusOperandCommand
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

            Operand opl = (lhs as SingleVariableExpression).Op;

            if (opl.Type != SymbolType.TEMP_REGISTER)
            {
                return false;
            }

            // string.Compare with ignoreCase true, so "VOL" and "Vol" are accepted as well.
            if (string.Compare("vol", opl.RegisterValue, true) != 0)
            {
                return false;
            }

            if (!(rhs is SingleVariableExpression))
            {
                return false;
            }


            SingleVariableExpression exRhs = rhs as SingleVariableExpression;

            // Only a literal number is accepted; a variable or register on the right makes
            // Supports return false.
            return exRhs.Op.Type == SymbolType.NUMBER;


        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // The left side is not stored, because Supports has already fixed it as the vol
            // register.
            SingleVariableExpression rhs = (ex as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignDataToVol()
            {
                SourceOp = rhs.Op,
            };

        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfigService>();

            // Each config ID the helper derives from the operand is marked. If it yields none,
            // nothing is set.
            foreach (var conf in TempRegisterHelper.GetConfigId(SourceOp))
            {
                service.Set(conf);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The bounds are inclusive: 15 passes and 16 is reported against SourceOp's location.
            ParameterRules.Apply(
                ParameterRules.Range(
                    ParameterRules.OfType(SymbolType.NUMBER),
                    0, 15, "")
                , new Operand[] { SourceOp }).PopulateTo(ec);
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DatToVol", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(SourceOp.NumberValue),
            });
        }

        public Operand SourceOp
        {
            get;
            set;
        }

        /// <summary>
        /// Non-QCodePath paths and path types unsupported by the current body id return false. The
        /// seven end and init path types return true.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if(!(path is QCodePath))
            {
                return false;
            }

            IOptionService os = provider.GetService<IOptionService>();
#pragma warning disable 219,162,168
            PathType pathType = PathTypeUtil.ParsePathType(path.Name);
            if( !PathTypeUtil.Supports( pathType, os.Body.Id ) ) {
                return false;
            }
            switch(pathType) {
                case PathType.End:
                case PathType.EndMusic:
                case PathType.EndText:
                case PathType.EndVoice:
                case PathType.MusicInit:
                case PathType.StartInit:
                case PathType.VoiceInit:
                    return true;
                default:
                    return false;

            }
#pragma warning restore 219,162,168
        }
        #endregion
    }
}
