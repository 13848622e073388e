/*
 * Compiles "v_ch<N>_vol = number" into a channel-volume command for channels 0–3. The channel is
 * read from the register name in CollectInformation, which also marks a per-channel program config
 * entry. Validate then checks that some PlayV-related config is set somewhere in the program and
 * that the value is 0–255. IsForbiddenIn bans the step from end and init paths on bodies that
 * support those path types.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignDataToVChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Holds -1 until CollectInformation parses the register name; Validate does not read it,
        /// but Codegen emits it.
        /// </summary>
        private int ch = -1;
        /// <summary>
        /// The character class limits the channel to a single digit from 0 to 3, so no separate
        /// range check is needed. The pattern is unanchored, so it matches anywhere inside the
        /// name.
        /// </summary>
        private static Regex regex = new Regex("v_ch(?<CH>[0-3])_vol", RegexOptions.Singleline | RegexOptions.IgnoreCase );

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

            return lhs.Op.Type == SymbolType.TEMP_REGISTER && regex.IsMatch(lhs.Op.RegisterValue) &&
                rhs.Op.Type == SymbolType.NUMBER;
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;


            return new AssignDataToVChVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            Match m = regex.Match(Lhs.RegisterValue);
            // The regex only matches when CH is one digit from 0 to 3, so this conversion always
            // receives a digit.
            ch = Convert.ToInt16(m.Groups["CH"].Value);
            // Marks the config entry whose ConfigId value is 191 plus the channel. For example,
            // "v_ch2_vol" sets ID 193.
            provider.GetService<IProgramConfigService>().Set((ConfigId)(191 + ch));
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

            // Fails unless at least one entry in the PLAYV composite has been set by some step's
            // CollectInformation. The check therefore only sees complete results after every step
            // has collected its information.
            if (!provider.GetService<IProgramConfigService>().IsAnySet( CompositeConfigId.PLAYV ))
            {
                ec.Add(Lhs.Location, QCodeErrorId.ProgramCoveringGlobalInstructionMustBePresent, "PlayV");
            }

            // Reports a non-number or a value outside 0–255 on the right operand.
            ParameterRules.Apply(
                ParameterRules.Range(
                    ParameterRules.OfType(SymbolType.NUMBER),
                    0, 255, "")
                , new Operand[] { Rhs }).PopulateTo(ec);
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Arguments are the channel, a constant 1 and the low byte of the value. For example,
            // 200 & 0xff stays 200.
            return new NyasmCommand("M_QCI_SphChVol", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(ch),
                CodegenHelper.AsExpression(1),
                CodegenHelper.AsExpression(Rhs.NumberValue & 0xff),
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
        /// Paths that are not QCodePath, and path types the current body id does not support, are
        /// never forbidden. Only the listed end and init path types reject the step.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, System.IServiceProvider provider)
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
