/*
 * Compiles an assignment that reads a melody channel volume register, m_chN_vol, into an ordinary
 * register. CollectInformation parses the channel number into ch. It also sets the matching
 * channel config and any config the target register needs. Validate requires a PlayM config and a
 * supported channel. Codegen emits a read command with a zero-based channel index and the
 * register's page and name. IsForbiddenIn keeps the step out of the listed path types.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignMChVolToReg : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// CH takes one or more digits, so "m_ch10_vol" yields 10. Range checks on the channel are
        /// left to Validate.
        /// </summary>
        static Regex regex = new Regex(@"m_ch(?<CH>[0-9]+)_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);
       
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }
        int ch = -1;

        #region IOperandCommand Members

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
                return false;

            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            if (lhs == null || rhs == null)
                return false;

            // The direction is reversed from the other commands: the left side is a plain register
            // and the right side is the hardware volume register.
            return (lhs.Op.Type == SymbolType.Register && rhs.Op.Type == SymbolType.HardwareRegister &&
                regex.IsMatch(rhs.Op.RegisterValue));
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            var rt = new AssignMChVolToReg() { Lhs = lhs.Op, Rhs = rhs.Op };

            return rt;
        }
        /// <summary>
        /// Runs before Codegen, which relies on ch being set here.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var reg = regex.Match(Rhs.RegisterValue);
            ch = Convert.ToInt16(reg.Groups["CH"].Value);

            var optionService = provider.GetService<IProgramConfigService>();

            // Only channels 1 to 6 and 10 have a config id. Any other number, such as 7, sets
            // nothing here, and Validate decides whether it is allowed.
            switch (ch)
            {
                case 1:
                    optionService.Set(ConfigId.M_CH1_VOL);
                    break;
                case 2:
                    optionService.Set(ConfigId.M_CH2_VOL);
                    break;
                case 3:
                    optionService.Set(ConfigId.M_CH3_VOL);
                    break;
                case 4:
                    optionService.Set(ConfigId.M_CH4_VOL);
                    break;
                case 5:
                    optionService.Set(ConfigId.M_CH5_VOL);
                    break;
                case 6:
                    optionService.Set(ConfigId.M_CH6_VOL);
                    break;
                case 10:
                    optionService.Set(ConfigId.M_CH10_VOL);
                    break;

            }
            // Also sets any config ids the helper yields for the destination register.
            foreach (var c in TempRegisterHelper.GetConfigId(Lhs))
                optionService.Set(c);
        }
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optionService = provider.GetService<IProgramConfigService>();
            // Reports an error when no config in the PLAYM group has been set.
            if (!optionService.IsAnySet(CompositeConfigId.PLAYM))
                ec.Add(Rhs.Location, QCodeErrorId.CommandForbiddenByOption, "PlayM");

            // Parses the channel again, so Validate does not depend on CollectInformation having
            // run.
            var reg = regex.Match(Rhs.RegisterValue);
            ch = Convert.ToInt16(reg.Groups["CH"].Value);

            // Channels outside Info.SupportedMelodyChannels are reported, and the error text lists
            // the usable channels.
            if (!Info.SupportedMelodyChannels.Contains(ch))
                ec.Add(Rhs.Location, QCodeErrorId.ChannelNoteUsableSinceWrongChannel, Info.MelodyChannelsText_ChOnly);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();            

            var regService = provider.GetService<IRegisterService>();
            var reg = regService.GetRegisterByName(Lhs.RegisterValue);
            // The channel is converted to zero-based, so m_ch10_vol sends 9 and m_ch1_vol sends 0.
            // The destination register is passed as its page plus its name.
            return new NyasmCommand("M_QCI_RdMidChVol", CodegenHelper.AsExpression(ch - 1), CodegenHelper.AsExpression(reg.Page), 
                new NyasmIdentifierExpression(Lhs.RegisterValue));
        }

        #endregion

        #region IUsageRestrictedStep Members

        /// <summary>
        /// Returns false for paths that are not QCodePath and for path types the body does not
        /// support. Otherwise it forbids only the eight listed types.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;

            var optionService = provider.GetService<IOptionService>();
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(type, optionService.Body.Id))
                return false;

            //All path types which animation engine can do ..
            bool isForbidden =
                type == PathType.AsReq ||
                type == PathType.Req ||
                type == PathType.Rpc ||
                type == PathType.Rpa ||
                type == PathType.Sph ||
                type == PathType.Spt ||
                type == PathType.Pc ||
                type == PathType.Pa;

            return isForbidden;
        }

        #endregion
    }
}
