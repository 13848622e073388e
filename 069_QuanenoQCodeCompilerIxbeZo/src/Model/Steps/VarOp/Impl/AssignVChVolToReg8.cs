/*
 * Handles assigning an 8-bit variable from a system variable named v_ch<digit>_vol. Supports
 * checks the operand types and the name pattern, and CreateInstance copies both operands into a
 * new instance. CollectInformation parses the channel digit into the ch field and sets config ids,
 * and Codegen later emits that channel. Validate requires some PlayV config id to be set.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignVChVolToReg8 : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// The pattern is unanchored and case-insensitive, with the channel limited to one digit
        /// from 0 to 3. For example, V_CH2_VOL matches with CH = 2, while v_ch4_vol does not;
        /// IsMatch also finds the pattern inside a longer name.
        /// </summary>
        static Regex regex = new Regex(@"v_ch(?<CH>[0-3])_vol", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        /// <summary>
        /// <code>var8 = vch{0,1,2,3}_vol;</code>
        /// e.g.
        /// <code>var8 = v_ch1_vol;</code>
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
                return false;

            var assign = target as AssignExpression;
            if (!(assign.Lhs is SingleVariableExpression) ||
                !(assign.Rhs is SingleVariableExpression))
                return false;

            var lhs = (assign.Lhs as SingleVariableExpression).Op;
            var rhs = (assign.Rhs as SingleVariableExpression).Op;

            if (lhs.Type != SymbolType.Variable8)
                return false;

            if (rhs.Type != SymbolType.SystemVariable)
                return false;

            return regex.IsMatch(rhs.RegisterValue);
        }

        /// <summary>
        /// The channel is parsed in CollectInformation and read in Codegen, so CollectInformation
        /// must run first, otherwise Codegen emits -1.
        /// </summary>
        int ch = -1;

        public IOperandCommand CreateInstance(IExpression target)
        {
            // This assumes Supports returned true; otherwise the casts yield null and the Op
            // access throws.
            var lhs = ((target as AssignExpression).Lhs as SingleVariableExpression);
            var rhs = ((target as AssignExpression).Rhs as SingleVariableExpression);
            var ret = new AssignVChVolToReg8();

            ret.Lhs = lhs.Op;
            ret.Rhs = rhs.Op;
            return ret;
        }

        #region OperandCommand Members

        public void CollectInformation(IServiceProvider provider)
        {
            var match = regex.Match(Rhs.RegisterValue);
            // Rhs already matched the regex in Supports, so the CH group holds one digit from 0 to
            // 3 and the conversion succeeds.
            ch = Convert.ToInt16(match.Groups["CH"].Value);

            var progCfg = provider.GetService<IProgramConfigService>();
            // Marks the channel's volume control as used. Channel 2 sets V_CH0_VOL + 2.
            progCfg.Set(ConfigId.V_CH0_VOL + ch);

            // Both operands are passed to TempRegisterHelper, and each config id it returns is
            // set.
            var ids = new[] { Lhs, Rhs }.SelectMany(op => TempRegisterHelper.GetConfigId(op));
            foreach (var id in ids)
                progCfg.Set(id);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var progCfg = provider.GetService<IProgramConfigService>();
            // This evaluates as !IsAnySet(...), so error QCS0503 naming PlayV is added at the
            // source operand when no PlayV config id is set.
            if (!progCfg.IsAnySet(CompositeConfigId.PlayV) == true)
            {
                ec.Add(Rhs.Location, QCodeErrorId.QCS0503, "PlayV");
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var optionSvc = provider.GetService<IOptionService>();
            var regSvc = provider.GetService<IRegisterService>();
            NyasmCommand cb = null;

            var usingRelRegister = regSvc.GetRegisterByName(Lhs.RegisterValue + "l");

            // Passes the channel number and the target variable's name as an identifier
            // expression, rather than as a register value expression.
            cb = new NyasmCommand("M_QCI_RdSphChVol", ch.AsExpression(), new NyasmIdentifierExpression(Lhs.RegisterValue));

            return cb;
        }

        #endregion



        #region IUsageRestrictedStep Members

        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;

            var structure = PathTypeUtil.ParsePathType(path.Name);
            var optionSvc = provider.GetService<IOptionService>();

            // Check whether there is supported type
            if (!PathTypeUtil.Supports(structure, optionSvc.Body.Id))
                return false;

            // These are the same seven path types as in the vol steps; the step is forbidden only
            // for a QCodePath whose parsed type PathTypeUtil supports for the body id.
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
