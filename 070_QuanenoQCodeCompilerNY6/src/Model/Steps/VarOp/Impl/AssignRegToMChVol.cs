/*
 * Compiles an assignment of a symbol to a melody-channel volume name such as m_ch3_vol into a
 * firmware macro call with a zero-based channel index. Supports accepts only that shape.
 * CollectInformation parses the channel into a field, sets a per-channel config id for known
 * channels, and records the operand ids. Validate requires a PlayM id and a supported channel
 * number. IsForbiddenIn applies the same path-type group as the voice-channel step.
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
    internal class AssignRegToMChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Any number of digits is allowed, so "m_ch10_vol" gives 10. Unsupported numbers are left
        /// for Validate to catch.
        /// </summary>
        private static Regex regex = new Regex(@"m_ch(?<CH>[0-9]+)_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private int ch = -1;

        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression)) return false;
            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            // The as-casts yield null for other expression kinds, which rejects them here.
            if (lhs == null || rhs == null) return false;

            // Here the source must be a Symbol, whereas the voice-channel step takes a Register.
            return lhs.Op.Type == SymbolType.RegisterValue && regex.IsMatch(lhs.Op.RegisterValue) &&
                   rhs.Op.Type == SymbolType.Symbol;
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhsOp = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhsOp = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignRegToMChVol
            {
                Lhs = lhsOp.Op,
                Rhs = rhsOp.Op
            };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            Match match = regex.Match(Lhs.RegisterValue);
            ch = Convert.ToInt16(match.Groups["CH"].Value);

            var cfg = provider.GetService<IProgramConfigService>();
            // Only channels 1-6 and 10 set a per-channel config id. Any other number falls through
            // without setting one.
            switch (ch)
            {
                case 1:
                    cfg.Set(ConfigId.M_CH1_VOL);
                    break;
                case 2:
                    cfg.Set(ConfigId.M_CH2_VOL);
                    break;
                case 3:
                    cfg.Set(ConfigId.M_CH3_VOL);
                    break;
                case 4:
                    cfg.Set(ConfigId.M_CH4_VOL);
                    break;
                case 5:
                    cfg.Set(ConfigId.M_CH5_VOL);
                    break;
                case 6:
                    cfg.Set(ConfigId.M_CH6_VOL);
                    break;
                case 10:
                    cfg.Set(ConfigId.M_CH10_VOL);
                    break;
            }

            foreach (var item in new Operand[] { Lhs, Rhs }.SelectMany((o) => o.GetConfigId()))
            {
                cfg.Set(item);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfigService cfgSrv = provider.GetService<IProgramConfigService>();
            // Reports error 503 with "PlayM" unless the program config has any id of the PLAYM
            // composite set.
            if (!cfgSrv.IsAnySet(CompositeConfigId.PLAYM))
                ec.Add(Lhs.Location, QCodeErrorId.Err503_FORBIDDEN_PATHTYPE, "PlayM");
            // Parses the channel again and stores it in the field, so this check does not depend
            // on an earlier CollectInformation call.
            Match match = regex.Match(Lhs.RegisterValue);
            ch = Convert.ToInt16(match.Groups["CH"].Value);
            // A channel not listed in Info.SupportedMelodyChannels gets error 164, with the
            // supported-channel text as its argument.
            if (!Info.SupportedMelodyChannels.Contains(ch))
                ec.Add(Lhs.Location, QCodeErrorId.Err164_CHANNEL_11_INVALID, Info.MelodyChannelsText_ChOnly);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IRegisterService register = provider.GetService<IRegisterService>();
            Register reg = register.GetRegisterByName(Rhs.RegisterValue);
            // The firmware index is zero-based, so m_ch3_vol emits 2. The page and register come
            // from the source symbol as written, with no suffix.
            return new NyasmCommand("M_QCI_MidChVol", (ch - 1).AsExpression(), reg.Page.AsExpression(),
                                    new NyasmIdentifierExpression(Rhs.RegisterValue));

        }

        /// <summary>
        /// Returns true (forbidden) only for a QCodePath whose parsed type is supported by the
        /// current body and is one of the eight listed types. Any other path returns false.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath)) return false;
            IOptionService option = provider.GetService<IOptionService>();
            PathType pathType = PathTypeUtil.ParsePathType(path.Name);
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
