/*
 * Handles assignments of the form vol = operand. Supports recognises them, and CreateInstance
 * copies the right-hand operand into a fresh instance. That instance sets temp-register config
 * ids, checks in Validate that the operand is a Variable, and emits M_QCI_VarToVol. IsForbiddenIn
 * forbids the step in seven path types of a QCodePath.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning OP of type "Variable" to the system variable with the name "vol".
    /// </summary>
    class AssignRegToVol : IOperandCommand, IUsageRestrictedStep, INY4plusOperandCommand
    {
        /// <summary>
        /// This is set by CreateInstance; an instance made with new but not through CreateInstance
        /// holds null here.
        /// </summary>
        public Operand SourceOp { get; set; }

        public bool Supports(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
                return false;

            var op = (lhs as SingleVariableExpression).Op;

            if (op.Type != SymbolType.SystemVariable)
                return false;

            // The compare is case-insensitive, so VOL or Vol also match; any other system variable
            // makes this step decline.
            if (string.Compare("vol", op.RegisterValue, true) != 0)
                return false;

            if (!(rhs is SingleVariableExpression))
                return false;

            var source = (rhs as SingleVariableExpression).Op;
            // Any typed source is accepted here, even a Port or Variable8. The Variable check is
            // made later in Validate, which reports an error instead of declining the match.
            return source.Type != SymbolType.None;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var ret = new AssignRegToVol();
            // This assumes Supports returned true; for any other expression the as casts yield
            // null and this line throws NullReferenceException.
            ret.SourceOp = (((ex as AssignExpression).Rhs as SingleVariableExpression).Op);
            return ret;
        }

        #region OperandCommand Members

        public void CollectInformation(IServiceProvider provider)
        {
            var progCfg = provider.GetService<IProgramConfigService>();
            // Sets in the program configuration every config id that TempRegisterHelper returns
            // for the source operand.
            foreach (var cfgId in TempRegisterHelper.GetConfigId(SourceOp))
                progCfg.Set(cfgId);

            var ids = new[] { SourceOp }.SelectMany(op => TempRegisterHelper.GetConfigId(op));
            foreach (var id in ids)
                progCfg.Set(id);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Variable),
                SourceOp).PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var registerSvc = provider.GetService<IRegisterService>();
            var cb = new NyasmCommand("M_QCI_VarToVol", SourceOp.RegisterValue.AsExpression());
            return cb;
        }

        #endregion


        #region IUsageRestrictedStep Members

        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;

            var optionSvc = provider.GetService<IOptionService>();
            var structure = PathTypeUtil.ParsePathType(path.Name);

            // Check whether there is supported type
            if (!PathTypeUtil.Supports(structure, optionSvc.Body.Id))
                return false;

            // The step is forbidden only when all three conditions hold: the path is a QCodePath,
            // PathTypeUtil supports its parsed type for the body id, and the type is one of these
            // seven. An unsupported type returns false and is allowed.
            return structure == PathType.Body ||
                structure == PathType.TrackA ||
                structure == PathType.TrackZ ||
                structure == PathType.TrackInitialize ||
                structure == PathType.OneShotA ||
                structure == PathType.OneShotZ ||
                structure == PathType.SoundEffect;
        }

        #endregion
    }
}
