/*
 * Compiles an assignment from a register to a melody channel volume name m_chN_vol into
 * M_QCI_MidChVol, with the channel, the register page and the register name as arguments.
 * CollectInformation parses N into ch, sets the per-channel config id for channels 1 to 16, and
 * sets the ids that the source register needs. Validate parses ch again, requires a PlayM-related
 * config id and checks the channel against Info.SupportedMelodyChannels. Codegen converts ch to a
 * zero-based channel number.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegToMChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Accepts any digit run, such as m_ch0_vol or m_ch99_vol. Unsupported channels are caught
        /// in Validate, not here. The pattern is unanchored and ignores case.
        /// </summary>
        private static Regex regex = new Regex(@"m_ch(?<CH>[0-9]+)_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// Channel number as written in the name, one-based for valid channels. It is -1 until
        /// CollectInformation or Validate parses it.
        /// </summary>
        private int ch = -1;

        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        /// <summary>
        /// Matches a reserved melody volume name on the left and an operand typed Register on the
        /// right.
        /// </summary>
        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
            {
                return false;
            }

            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null)
            {
                return false;
            }

            return lhs.Op.Type == SymbolType.ReservedWord
                   && regex.IsMatch(lhs.Op.RegisterValue)
                   && rhs.Op.Type == SymbolType.Register;
        }

        /// <summary>
        /// Call this only after Supports returned true; for other targets the casts give null and
        /// reading Op fails.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignRegToMChVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            // For M_CH16_VOL, the CH group is "16" and ch becomes 16. Digits above 32767 make
            // Convert.ToInt16 throw.
            var m = regex.Match(this.Lhs.RegisterValue);
            this.ch = Convert.ToInt16(m.Groups["CH"].Value);

            var config = provider.GetService<IProgramConfig>();
            // Maps channels 1 to 16 onto their config ids. Any other value, such as 0 or 20, falls
            // through and sets nothing.
            switch (ch)
            {
                case 1:
                    config.Set(ConfigId.M_CH1_VOL);
                    break;
                case 2:
                    config.Set(ConfigId.M_CH2_VOL);
                    break;
                case 3:
                    config.Set(ConfigId.M_CH3_VOL);
                    break;
                case 4:
                    config.Set(ConfigId.M_CH4_VOL);
                    break;
                case 5:
                    config.Set(ConfigId.M_CH5_VOL);
                    break;
                case 6:
                    config.Set(ConfigId.M_CH6_VOL);
                    break;
                case 7:
                    config.Set(ConfigId.M_CH7_VOL);
                    break;
                case 8:
                    config.Set(ConfigId.M_CH8_VOL);
                    break;
                case 9:
                    config.Set(ConfigId.M_CH9_VOL);
                    break;
                case 10:
                    config.Set(ConfigId.M_CH10_VOL);
                    break;
                case 11:
                    config.Set(ConfigId.M_CH11_VOL);
                    break;
                case 12:
                    config.Set(ConfigId.M_CH12_VOL);
                    break;
                case 13:
                    config.Set(ConfigId.M_CH13_VOL);
                    break;
                case 14:
                    config.Set(ConfigId.M_CH14_VOL);
                    break;
                case 15:
                    config.Set(ConfigId.M_CH15_VOL);
                    break;
                case 16:
                    config.Set(ConfigId.M_CH16_VOL);
                    break;
            }

            // Adds each config id that TempRegisterHelper reports for the source register operand.
            foreach (var conf in TempRegisterHelper.GetConfigId(this.Rhs))
            {
                config.Set(conf);
            }

        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Reports the missing PlayM requirement at the left operand, which names the melody
            // channel being written.
            if (!config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Lhs.Location, QCodeErrorId.PROGRAM_COMMAND_USED_REQUIRE, new[] { "PlayM" });
            }

            // Parses ch again, so Validate gives the same result even if CollectInformation has
            // not run.
            var m = regex.Match(this.Lhs.RegisterValue);
            this.ch = Convert.ToInt16(m.Groups["CH"].Value);

            // A channel missing from Info.SupportedMelodyChannels adds an error whose argument is
            // the channel-only description of the supported set.
            if (!Info.SupportedMelodyChannels.Contains(ch))
            {
                ec.Add(Lhs.Location, QCodeErrorId.OPERAND_UNSUPPORTED_REMARK, new object[] { Info.MelodyChannelsText_ChannelOnly });
            }
        }

        /// <summary>
        /// Looks up the source register by name to get its page for the second argument.
        /// </summary>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();
            Register regObj = rs.GetRegisterByName(this.Rhs.RegisterValue);
            
            // The channel argument is ch - 1, so m_ch1_vol emits 0 and m_ch16_vol emits 15. Values
            // never validated, such as channel 0, would emit -1.
            return new NyasmCommand("M_QCI_MidChVol",
                                    (this.ch - 1).AsExpression(), regObj.Page.AsExpression(), new NyasmIdentifierExpression(this.Rhs.RegisterValue));
        }

        /// <summary>
        /// Returns true only for a QCodePath whose parsed type the current body supports and whose
        /// type is M, M2, M3, M4, Se or SOperator.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
            {
                return false;
            }

            var opts = provider.GetService<IOptionService>();
            var t = PathTypeUtil.ParsePathType(path.Name);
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
