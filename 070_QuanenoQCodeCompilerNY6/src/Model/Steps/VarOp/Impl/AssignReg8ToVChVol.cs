/*
 * Compiles an assignment of an 8-bit register to a voice-channel volume name v_ch0_vol through
 * v_ch7_vol into a firmware macro call. Supports accepts only that shape. CollectInformation
 * parses the channel digit into a field and records config ids, so it must run before Codegen.
 * Validate rejects the step unless the program config has a PlayV id set. IsForbiddenIn marks the
 * step forbidden in a fixed group of path types.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    internal class AssignReg8ToVChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Not anchored, so the pattern may appear anywhere in the name. The channel is a single
        /// digit 0-7 captured as CH, so "V_CH5_VOL" gives 5.
        /// </summary>
        private static Regex regex = new Regex(@"v_ch(?<CH>[0-7])_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Stays -1 until CollectInformation parses the channel.
        /// </summary>
        private int ch = -1;

        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression)) return false;
            var lhs = (target as AssignExpression).Lhs;
            var rhs = (target as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression) || !(rhs is SingleVariableExpression)) return false;
            var lhsOp = (lhs as SingleVariableExpression).Op;
            var rhsOp = (rhs as SingleVariableExpression).Op;

            // The target must be a RegisterValue matching the pattern, and the source must be a
            // Register operand.
            return lhsOp.Type == SymbolType.RegisterValue && regex.IsMatch(lhsOp.RegisterValue) &&
                   rhsOp.Type == SymbolType.Register;
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhsOp = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhsOp = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignReg8ToVChVol
                       {
                           Lhs = lhsOp.Op,
                           Rhs = rhsOp.Op,
                       };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            Match match = regex.Match(Lhs.RegisterValue);
            // Supports already matched this name, so the CH group holds one digit here.
            ch = Convert.ToInt16(match.Groups["CH"].Value);

            var cfg = provider.GetService<IProgramConfigService>();
            foreach (var item in new Operand[] { Lhs, Rhs }.SelectMany((o) => o.GetConfigId()))
            {
                cfg.Set(item);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfigService cfgSrv = provider.GetService<IProgramConfigService>();
            // Reports error 503 with "PlayV" unless the program config has any id of the PLAYV
            // composite set.
            if (!cfgSrv.IsAnySet(CompositeConfigId.PLAYV))
                ec.Add(Lhs.Location, QCodeErrorId.Err503_FORBIDDEN_PATHTYPE, "PlayV");
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IRegisterService register = provider.GetService<IRegisterService>();
            // Both the page lookup and the emitted register use the name with "l" appended, so
            // source "x" becomes "xl".
            Register reg = register.GetRegisterByName(Rhs.RegisterValue+"l");//convert to high low operand
            return new NyasmCommand("M_QCI_SphChVol", ch.AsExpression(), reg.Page.AsExpression(),
                                    new NyasmIdentifierExpression(Rhs.RegisterValue+"l"));
        }

        /// <summary>
        /// Returns true (forbidden) only for a QCodePath whose parsed type is supported by the
        /// current body and is one of the eight listed types. Any other path, including one that is
        /// not a QCodePath, returns false.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath)) return false;
            PathType pathType = PathTypeUtil.ParsePathType(path.Name);
            IOptionService option = provider.GetService<IOptionService>();
            if (!PathTypeUtil.Supports(pathType, option.Body.Id)) return false;

            return pathType == PathType.Body ||
                   pathType == PathType.TimerIrq ||
                   pathType == PathType.InPortRise ||
                   pathType == PathType.InPortFall ||
                   pathType == PathType.Init ||
                   pathType == PathType.Exit ||
                   pathType == PathType.Sink ||
                   pathType == PathType.Capture;
        }
    }
}
