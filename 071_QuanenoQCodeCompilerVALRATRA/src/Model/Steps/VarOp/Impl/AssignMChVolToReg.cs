/*
 * Compiles an assignment from a melody channel volume name m_chN_vol into a register, and emits
 * M_QCI_RdMidChVol with the channel, the register page and the register name. CollectInformation
 * parses N into ch, sets the per-channel config id for channels 1 to 16, and sets the config ids
 * that the destination register needs. Validate parses ch again, requires a PlayM-related config
 * id and checks the channel against Info.SupportedMelodyChannels. Codegen uses ch unchanged.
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
    internal class AssignMChVolToReg : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Unlike the voice-channel pattern, this accepts any run of digits, so both m_ch0_vol and
        /// m_ch16_vol match. It is also unanchored and case-insensitive.
        /// </summary>
        private static Regex regex = new Regex(@"m_ch(?<CH>[0-9]+)_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// Channel number exactly as written in the name. It is set by CollectInformation and again
        /// by Validate, and is -1 before either runs.
        /// </summary>
        private int ch = -1;

        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        /// <summary>
        /// Matches a register on the left and a reserved word that matches the melody volume
        /// pattern on the right, for example a register assigned from m_ch3_vol.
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

            return lhs.Op.Type == SymbolType.Register
                   && rhs.Op.Type == SymbolType.ReservedWord
                   && regex.IsMatch(rhs.Op.RegisterValue);
        }

        /// <summary>
        /// Call this only after Supports returned true; otherwise the as-casts give null and
        /// reading Op fails.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignMChVolToReg()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            // For m_ch12_vol, the CH group is "12" and ch becomes 12. A digit run above 32767
            // makes Convert.ToInt16 throw an OverflowException.
            var m = regex.Match(this.Rhs.RegisterValue);
            this.ch = Convert.ToInt16(m.Groups["CH"].Value);

            var config = provider.GetService<IProgramConfig>();
            // Only channels 1 to 16 set a per-channel id. Any other number, such as 0 or 17, sets
            // none here and is left for Validate to report.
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

            // Also sets every config id that TempRegisterHelper returns for the destination
            // register operand.
            foreach (var conf in TempRegisterHelper.GetConfigId(this.Lhs))
            {
                config.Set(conf);
            }

        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Reports the missing PlayM requirement at the right-hand operand, because that
            // operand names the melody channel.
            if (!config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Rhs.Location, QCodeErrorId.PROGRAM_COMMAND_USED_REQUIRE, new[] { "PlayM" });
            }

            // Parses the channel again, so this check does not depend on CollectInformation having
            // run first.
            var m = regex.Match(this.Rhs.RegisterValue);
            this.ch = Convert.ToInt16(m.Groups["CH"].Value);

            // A channel missing from Info.SupportedMelodyChannels adds OPERAND_UNSUPPORTED_REMARK,
            // with the channel-only description of the supported channels as its argument.
            if (!Info.SupportedMelodyChannels.Contains(ch))
            {
                ec.Add(Rhs.Location, QCodeErrorId.OPERAND_UNSUPPORTED_REMARK, new object[] { Info.MelodyChannelsText_ChannelOnly });
            }
        }

        /// <summary>
        /// Looks up the destination register by name to get its page. ch is emitted as written, so
        /// m_ch3_vol gives channel argument 3, whereas AssignRegToMChVol emits ch - 1 for the
        /// write.
        /// </summary>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();
            Register regObj = rs.GetRegisterByName(this.Lhs.RegisterValue);
            
            return new NyasmCommand("M_QCI_RdMidChVol",
                                        this.ch.AsExpression(), regObj.Page.AsExpression(), new NyasmIdentifierExpression(this.Lhs.RegisterValue));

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
