/*
 * Compiles an assignment from a plain register into one of the system variables matching pam
 * through pfm, emitting a single PxM_Ri command. CollectInformation translates the target name
 * into a MicronPort and stores it in the instance, so it must run before Validate and Codegen,
 * which both read that stored port. PxMUtility holds the port checks: one overload checks a whole
 * port and the other a single bit. Both overloads report problems through the error collector
 * rather than throwing.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using ChipId = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignRegToPxM : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }
        /// <summary>
        /// Starts as PxMUtility.NoPort and is replaced only in CollectInformation. If that step is
        /// skipped, Validate reports the no-port error and Codegen formats the sentinel.
        /// </summary>
        MicronPort targetPort = PxMUtility.NoPort;
        /// <summary>
        /// Anchored and case-insensitive, so PAM and pfm match while pgm and pam0 do not. It is one
        /// static instance shared by all objects of this class.
        /// </summary>
        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

        #region IOperandCommand メンバ

        public bool Supports(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            // 式はAssignでない場合は違う
            if (!(expr is AssignExpression)) return false;
            var ae = expr as AssignExpression;
            var lhs = ae.Lhs;
            var rhs = ae.Rhs;

            // 左辺は特定形式でない場合は違う
            if (!(lhs is SingleVariableExpression)) return false;
            var lhsOp = (lhs as SingleVariableExpression).Op as NY9TOperand;
            if (lhsOp == null) return false;
            if (lhsOp.NY9TType != NY9TSymbolType.SYSVAR)
                return false;
            // Only names the regex accepts get past this point, which keeps the target within the
            // six cases of CollectInformation's switch.
            if (!pxm.IsMatch(lhsOp.RegisterValue))
                return false;

            // 右辺は特定形式でない場合は違う
            if (!(rhs is SingleVariableExpression)) return false;
            NY9TOperand rhsOp = (rhs as SingleVariableExpression).Op as NY9TOperand;
            if (rhsOp == null) return false;
            if (rhsOp.NY9TType != NY9TSymbolType.REGISTER)
                return false;
            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRegToPxM()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op as NY9TOperand
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            // Since Supports admits only pam through pfm in any case, lowering the name makes one
            // of the six cases hit for an accepted target. For example, PCM becomes pcm and sets
            // MicronPort.Pc.
            switch (TargetOp.RegisterValue.ToLower())
            {
                case "pam": targetPort = MicronPort.Pa; break;
                case "pbm": targetPort = MicronPort.Pb; break;
                case "pcm": targetPort = MicronPort.Pc; break;
                case "pdm": targetPort = MicronPort.Pd; break;
                case "pem": targetPort = MicronPort.Pe; break;
                case "pfm": targetPort = MicronPort.Pf; break;
            }
            var config = provider.GetService<IProgramConfig>();
            var idList = new NY9TOperand[] { TargetOp, SourceOp }
                .SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var id in idList)
                config.Set(id);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Uses the whole-port overload with the port stored by CollectInformation.
            PxMUtility.validate(TargetOp.Location, ec, targetPort, provider);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regs = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();
            Register reg = regs.GetRegisterByName(SourceOp.RegisterValue);
            // The enum name plus M forms the port operand, so MicronPort.Pd gives PdM. It is
            // followed by the source register's page and name.
            return new NyasmCommand("PxM_Ri",
                string.Format("{0}M", targetPort).AsExpression(),
                reg.Page.AsPageExpression(),
                SourceOp.RegisterValue.AsExpression());
        }
        #endregion
    }

    /// <summary>
    /// Shared port checks that add errors at the given location. Each overload keeps checking after
    /// an error unless the port is the sentinel.
    /// </summary>
    class PxMUtility
    {
        /// <summary>
        /// Sentinel cast from -1; both validate overloads compare against it before any pin lookup.
        /// </summary>
        internal const MicronPort NoPort = (MicronPort)(-1);

        internal static void validate(ITextLocation location, IErrorCollect ec, MicronPort port, IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();

            // An unresolved port stops validation after a single 2093 error, because the later pin
            // and PWM checks need a real port.
            if (port == NoPort)
            {
                ec.Add(location, QCodeErrorId.QCR2E_2093, (port.ToString() + "M"));
                return;
            }
            else if (option.IsOptionSet(OptionId.QON_MICRONINDIVIDUAL) && !(option.Body as IMicronMaskRom).Pins.Any(o => o.Port == port))
            {
                // With QON_MICRONINDIVIDUAL set, the port must appear among the pins of
                // option.Body read as IMicronMaskRom. If no pin has it, 2093 is added but checking
                // goes on, so the PWM error below can also be reported.
                ec.Add(location, QCodeErrorId.QCR2E_2093, (port.ToString() + "M"));
            }


            var pinInfo = provider.GetService<INY9TIoInfo>();
            // Applies only to the NY9TA series: a port for which IsAllPortPWM holds is reported
            // with 2077.
            if (option.ChipSeries == ChipGroup.NY9TA && port.IsAllPortPWM(pinInfo))
            {
                ec.Add(location, QCodeErrorId.QCR2E_2077, port.ToString());
            }
        }
        /// <summary>
        /// Follows the same sequence for one bit. A pin must match both the port and Feet equal to
        /// bit, and messages take the form PaM.3.
        /// </summary>
        internal static void validate(ITextLocation location, IErrorCollect ec, MicronPort port, int bit, IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();

            if (port == NoPort)
            {
                ec.Add(location, QCodeErrorId.QCR2E_2093, (port.ToString() + "M." + bit.ToString()));
                return;
            }
            else if (option.IsOptionSet(OptionId.QON_MICRONINDIVIDUAL) && !(option.Body as IMicronMaskRom).Pins.Any(o => o.Port == port && o.Feet == bit))
            {
                ec.Add(location, QCodeErrorId.QCR2E_2093, (port.ToString() + "M." + bit.ToString()));
            }

            var pinInfo = provider.GetService<INY9TIoInfo>();
            // A per-pin PWM check on NY9TA, reported as 2075 rather than the whole-port 2077.
            if (option.ChipSeries == ChipGroup.NY9TA && new NY9TPin(port, bit).IsPWM(pinInfo))
            {
                ec.Add(location, QCodeErrorId.QCR2E_2075, (port.ToString() + "M." + bit.ToString()));
            }

            // pa.0 is not supported on this chip
            if (option.Body.Id == ChipId.NY9T_M48_na && port == MicronPort.Pa && bit == 0)
            {
                ec.Add(location, QCodeErrorId.QCR2E_2093, string.Format("{0}M.{1}", port, bit));
            }
        }
    }
}
