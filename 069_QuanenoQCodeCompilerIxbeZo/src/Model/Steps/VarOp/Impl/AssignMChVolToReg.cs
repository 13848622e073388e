/*
 * Compiles "variable = m_ch<N>_vol" into a command that reads a melody channel's volume into a
 * variable. CollectInformation marks MIDI_VOL and the register-derived config IDs of both
 * operands, then parses the channel number into ch. Validate needs that ch, and it checks that a
 * PlayM-related config is set, that the channel is one of Info.SupportedMelodyChannels, and that
 * the target is a variable. Codegen maps the one-based channel to the emitted index, and
 * IsForbiddenIn bans the step from end and init paths.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignMChVolToReg : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Accepts any run of digits in the channel; which channels are valid is decided later by
        /// Validate.
        /// </summary>
        private static Regex regex = new Regex("m_ch(?<CH>[0-9]+)_vol", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        /// <summary>
        /// Holds -1 until CollectInformation runs, and Validate and Codegen read it afterwards.
        /// </summary>
        private int ch = -1;

        #region IOperandCommand メンバ

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
            {
                return false;
            }

            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            if (lhs == null || rhs == null)
            {
                return false;
            }

            // The left side must be a plain variable and the right side a temporary register
            // matching the m_ch pattern.
            return lhs.Op.Type == SymbolType.VARIABLE && rhs.Op.Type == SymbolType.TEMP_REGISTER && regex.IsMatch(rhs.Op.RegisterValue);
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignMChVolToReg()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfigService>();
            // MIDI_VOL is marked unconditionally, in addition to any register-derived IDs of the
            // two operands.
            cfg.Set(ConfigId.MIDI_VOL);
            foreach (ConfigId id in
                new Operand[]
                {
                    Lhs,
                    Rhs,
                }.SelectMany(
                    (op) => TempRegisterHelper.GetConfigId(op)
                    ))
            {
                cfg.Set(id);
            }

            Match m = regex.Match(Rhs.RegisterValue);
            // For "m_ch3_vol", the CH group is "3", so ch becomes 3.
            ch = StringUtils.ParseInteger(m.Groups["CH"].Value, 1024);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

            if (!provider.GetService<IProgramConfigService>().IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Rhs.Location, QCodeErrorId.ProgramCoveringGlobalInstructionMustBePresent, "PlayM");
            }

            // The channel is wrapped in a new Operand given the right operand's location, so a
            // range error points at the m_ch register in the source.
            ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly)
                , new Operand[]
                {
                    new Operand(ch) { Location=Rhs.Location },
                }).PopulateTo(ec);
            // Repeats the VARIABLE type requirement on the left operand through ParameterRules.
            ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.VARIABLE)
                , new Operand[]
                {
                    Lhs
                }).PopulateTo(ec);
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Channels are one-based in the source and shifted down by one. For example, m_ch3_vol
            // becomes 2. Channel 10 is special-cased to 7 instead of 9.
            int ch2 = ch - 1;
            if (ch == 10)
            {
                ch2 = 7;
            }
            // The target variable is emitted by name as an identifier, not as a numeric value.
            return new NyasmCommand("M_QCI_RdMidChVol", new INyasmExpression[]
            {
                CodegenHelper.AsExpression( ch2 ),
                new NyasmIdentifierExpression(Lhs.RegisterValue),
            });
        }

        public Operand Lhs
        {
            get;
            set;
        }

        public Operand Rhs
        {
            get;
            set;
        }

        /// <summary>
        /// Non-QCodePath paths and path types the current body does not support are allowed. The
        /// seven end and init types are forbidden.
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
