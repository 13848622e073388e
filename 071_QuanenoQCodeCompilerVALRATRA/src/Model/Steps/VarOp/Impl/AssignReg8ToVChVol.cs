/*
 * Compiles an assignment from an 8-bit register to a voice channel volume name v_chN_vol, where N
 * is 0 to 7, into M_QCI_SphChVol. It passes the register's page and name rather than a literal.
 * CollectInformation parses N into ch and sets the config ids that the source register needs.
 * Codegen reads ch, so CollectInformation must run first. Validate only requires a PlayV-related
 * config id.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// R8_VCHVOL
    /// </summary>
    internal class AssignReg8ToVChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Unanchored, case-insensitive pattern. It matches names that contain v_ch0_vol through
        /// v_ch7_vol, and group CH is one digit.
        /// </summary>
        private static Regex regex = new Regex(@"v_ch(?<CH>[0-7])_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Channel digit, -1 until CollectInformation has parsed the left-hand name.
        /// </summary>
        private int ch = -1;

        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        /// <summary>
        /// Matches a reserved voice-channel volume name on the left and an operand typed Register8
        /// on the right. A plain Register on the right is not accepted here.
        /// </summary>
        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
            {
                return false;
            }

            var le = (target as AssignExpression).Lhs as SingleVariableExpression;
            var re = (target as AssignExpression).Rhs as SingleVariableExpression;
            if (le == null || re == null)
            {
                return false;
            }

            var lhs = le.Op;
            var rhs = re.Op;
            return lhs.Type == SymbolType.ReservedWord
                   && regex.IsMatch(lhs.RegisterValue)
                   && rhs.Type == SymbolType.Register8;
        }

        /// <summary>
        /// Call this only for targets that Supports accepted, since the casts are not checked for
        /// null.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignReg8ToVChVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            // For v_ch7_vol, ch becomes 7. The match cannot fail here, because Supports already
            // tested the same name.
            var m = regex.Match(this.Lhs.RegisterValue);
            this.ch = Convert.ToInt16(m.Groups["CH"].Value);

            var config = provider.GetService<IProgramConfig>();
            // Adds each config id that TempRegisterHelper reports for the 8-bit source register.
            foreach (var conf in TempRegisterHelper.GetConfigId(this.Rhs))
            {
                config.Set(conf);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Reports an error at the left operand, naming PlayV, unless some PlayV composite
            // config id is set.
            if (!config.IsAnySet(CompositeConfigId.PLAYV))
            {
                ec.Add(Lhs.Location, QCodeErrorId.PROGRAM_COMMAND_USED_REQUIRE, new[] { "PlayV" });
            }
        }

        /// <summary>
        /// An l is appended to the operand name both for the lookup and in the emitted identifier.
        /// So an operand named X resolves to register Xl, whose page becomes the second argument.
        /// </summary>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();
            Register regObj = rs.GetRegisterByName(this.Rhs.RegisterValue + "l");
            
            return new NyasmCommand("M_QCI_SphChVol",
                                        this.ch.AsExpression(), regObj.Page.AsExpression(), new NyasmIdentifierExpression(this.Rhs.RegisterValue + "l"));
        }

        /// <summary>
        /// Only a QCodePath whose parsed type the body supports, and whose type is M, M2, M3, M4,
        /// Se or SOperator, returns true. Every other path returns false.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
            {
                return false;
            }

            var t = PathTypeUtil.ParsePathType(path.Name);
            var opts = provider.GetService<IOptionService>();
            if (PathTypeUtil.Supports(t, opts.Body.Id) == false)
            {
                return false;
            }

            return t == PathType.M
                   || t == PathType.M2
                   || t == PathType.M3
                   || t == PathType.M4
                   || t == PathType.Se
                   || t == PathType.SOperator;
        }
    }
}
