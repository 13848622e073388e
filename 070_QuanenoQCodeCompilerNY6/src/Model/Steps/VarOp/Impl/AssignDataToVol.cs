/*
 * Compiles an assignment of a numeral to the vol register into one assembly command that carries
 * only the value. CollectInformation records any config ids the temp-register helper yields for
 * the source operand. Validate limits the value to 0 through 15. IsForbiddenIn keeps the step out
 * of the listed path types.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    //M-QCI-133
    class AssignDataToVol : IOperandCommand, IUsageRestrictedStep
    {
        public Operand SourceOp { get; set; }

        #region IOperandCommand Members

        /// <summary>
        /// The target must be the hardware register named "vol", compared without regard to case,
        /// and the source must be a numeral.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
                return false;
            var y = (lhs as SingleVariableExpression).Op;

            if (y.Type != SymbolType.HardwareRegister)
                return false;
            if (string.Compare("vol", y.RegisterValue, true) != 0)
                return false;

            if (!(rhs is SingleVariableExpression))
                return false;
            
            return (rhs as SingleVariableExpression).Op.Type == SymbolType.Numeral;
        }

        /// <summary>
        /// Only the source is kept, because the target is always the same register and Codegen
        /// never needs it.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var rt = new AssignDataToVol();
            rt.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return rt;
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var conf = provider.GetService<IProgramConfigService>();
            var objs = new Operand[] { SourceOp };
            var config = objs.SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var c in config)
                conf.Set(c);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {            
            // The value must be a numeral from 0 to 15; for example, 16 adds an error to ec.
            ParameterRules.Apply(
                ParameterRules.Range(
                ParameterRules.OfType(SymbolType.Numeral),
                0, 15),
                SourceOp)
                .PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // The command takes just the number, such as 7 for "vol = 7".
            return new NyasmCommand("M_QCI_DatToVol", CodegenHelper.AsExpression( SourceOp.NumberValue));
        }

        #endregion

        #region IUsageRestrictedStep Members

        /// <summary>
        /// Returns false for paths that are not QCodePath and for path types the body does not
        /// support. It returns true only for the eight types listed below.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;
            var optionService = provider.GetService<IOptionService>();
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(type, optionService.Body.Id))
                return false;

            //All path types which animation engine can do ..
            bool isForbidden = 
                type == PathType.AsReq ||
                type == PathType.Req ||
                type == PathType.Rpc ||
                type == PathType.Rpa ||
                type == PathType.Sph ||
                type == PathType.Spt ||
                type == PathType.Pc ||
                type == PathType.Pa;

            return isForbidden;
        }

        #endregion
    }
}
