/*
 * Compiles an assignment of a 4-bit register into a melody channel volume special register named
 * m_chN_vol. CollectInformation marks the MIDI volume config and the operands' config ids, then
 * parses N into ch. Validate and Codegen both read ch, so they depend on CollectInformation having
 * run first. Validate requires PlayM setup, a supported melody channel and a 4-bit source, Codegen
 * maps the channel to the emitted index, and IsForbiddenIn restricts the same path types as the
 * voice channel volume command.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegToMChVol : IOperandCommand, IUsageRestrictedStep
    {
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }

        /// <summary>
        /// Any non-constant single-variable source is accepted here; the source width is checked in
        /// Validate.
        /// </summary>
        public bool Supports(IExpression target)
        {
            if (target is AssignExpression == false) { return false; }

            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null)
            {
                return false;
            }
            return
                lhs.Op.Type == SymbolType.SpecialRegister &&
                regex.IsMatch(lhs.Op.RegisterValue) &&
                rhs.Op.Type != SymbolType.Constant;
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignRegToMChVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        /// <summary>
        /// Stays -1 until CollectInformation parses the target name.
        /// </summary>
        private int ch = -1;
        public void CollectInformation(IServiceProvider provider)
        {
            var pcs = provider.GetService<IProgramConfigService>();

            pcs.Set(ConfigId.MIDI_VOL);
            foreach (var configId in (new[] { Lhs, Rhs }).SelectMany(op => TempRegisterHelper.GetConfigId(op)))
            {
                pcs.Set(configId);
            }

            var match = regex.Match(this.Lhs.RegisterValue);
            // The CH group may have several digits; the parsed value is range-checked in Validate,
            // not here.
            ch = StringUtils.ParseInteger(match.Groups["CH"].Value, 1024);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pcs = provider.GetService<IProgramConfigService>();
            if (pcs.IsAnySet(CompositeConfigId.PLAYM) == false)
            {
                ec.Add(Lhs.Location, QCodeErrorId.LGC_UsingCommandWithoutSetup, "PlayM");
            }

            // The channel number is wrapped in a temporary Operand that carries the target's
            // location, so channel errors are reported at the assignment target.
            ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly), new[] { new Operand(ch) { Location = this.Lhs.Location } }).PopulateTo(ec);
            // The source must be a 4-bit register; this is checked with the shared type rule.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.RegisterBit4), new[] { this.Rhs }).PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Channels are shifted down by one, except channel 10, which maps to 7. For example,
            // m_ch3_vol gives 2 and m_ch10_vol gives 7.
            var newCh = ch - 1;
            if (ch == 10)
            {
                newCh = 7;
            }

            // Unlike the voice channel form, the source register name is passed without a suffix.
            return new NyasmCommand("M_QCI_MidChVol",
                CodegenHelper.AsExpression(newCh),
                CodegenHelper.AsExpression(0),
                new NyasmIdentifierExpression(Rhs.RegisterValue)
                );
        }

        /// <summary>
        /// The pattern is unanchored and ignores case; the CH group captures one or more digits.
        /// </summary>
        static Regex regex = new Regex("m_ch(?<CH>[0-9]+)_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Forbidden only for a QCodePath whose type is supported on the current body and is one of
        /// AInt, BInt, CInt, DInt, AOff, COff or DOff.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (path is QCodePath == false) { return false; }

            var optionService = provider.GetService<IOptionService>();
            var pathType = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(pathType, optionService.Body.Id))
            {
                return false;
            }

            return pathType == PathType.AInt ||
                pathType == PathType.BInt ||
                pathType == PathType.CInt ||
                pathType == PathType.DInt ||
                pathType == PathType.AOff ||
                pathType == PathType.COff ||
                pathType == PathType.DOff;
        }
    }
}
