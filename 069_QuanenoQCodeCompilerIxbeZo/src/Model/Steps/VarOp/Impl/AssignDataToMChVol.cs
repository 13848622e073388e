/*
 * Compiles an assignment of a number literal to a register named like m_ch3_vol into one
 * M_QCI_MidChVol macro call. Supports screens the expression and CreateInstance copies its two
 * operands into a new instance. CollectInformation then sets MIDI_VOL in the program config and
 * parses the channel into ch, which Validate and Codegen both read, so it must run before them.
 * IsForbiddenIn bars the step from seven path types.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Tools;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    // MchXVol

    internal class AssignDataToMChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Channel parsed from the register name; holds -1 until CollectInformation runs.
        /// </summary>
        int ch = -1;

        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }

        /// <summary>
        /// Not anchored and case-insensitive, so the CH group takes the digits of the first match
        /// in the name, e.g. M_CH10_VOL gives "10".
        /// </summary>
        static Regex regex = new Regex(@"m_ch(?<CH>[0-9]+)_vol"
                                        , RegexOptions.Singleline | RegexOptions.IgnoreCase
                                        );

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression)) return false;

            var ae = target as AssignExpression;
            var lhs = ae.Lhs as SingleVariableExpression;
            var rhs = ae.Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null) return false;

            return lhs.Op.Type == SymbolType.Register
                && regex.IsMatch(lhs.Op.RegisterValue)
                && rhs.Op.Type == SymbolType.Number
                ;
        }

        /// <summary>
        /// Assumes Supports returned true for the same expression; otherwise the as casts yield
        /// null and reading Op throws.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            var ae = target as AssignExpression;
            var lhs = ae.Lhs as SingleVariableExpression;
            var rhs = ae.Rhs as SingleVariableExpression;

            return new AssignDataToMChVol
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            config.Set(ConfigId.MIDI_VOL);

            var m = regex.Match(Lhs.RegisterValue);
            ch = StringUtils.ParseInteger(m.Groups["CH"].Value, 1024);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // A missing PlayM config is reported at the register, and checking continues so
            // channel and value errors are still collected.
            if (!config.IsAnySet(CompositeConfigId.PLAYM)) ec.Add(Lhs.Location, QCodeErrorId.RequirementNotMatch, "PlayM");

            // The parsed channel is wrapped in a new Operand with the register's location so a bad
            // channel is reported at the assignment target.
            ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly)
                                , new Operand(ch) { Location = Lhs.Location }
                                ).PopulateTo(ec);
            ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.Number), 0, 7)
                                , Rhs
                                ).PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Channels 1 to 8 map to 0 to 7, e.g. 3 gives 2; channel 10 is sent as 7, the slot
            // channel 8 also gets.
            int zeroBasedChNo = ch - 1;
            if (ch == 10) zeroBasedChNo = 7; // 10 -> 8
            return new NyasmCommand("M_QCI_MidChVol"
                                    , CodegenHelper.AsExpression(zeroBasedChNo)
                                    , CodegenHelper.AsExpression(1)
                                    , CodegenHelper.AsExpression(Rhs.NumberValue)
                                    );
        }

        /// <summary>
        /// True only for a QCodePath whose parsed type supports the option service's body id and is
        /// one of the seven listed; every other path allows the step.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath)) return false;

            var option = provider.GetService<IOptionService>();
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (!type.Supports(option.Body.Id)) return false;

            return type == PathType.City
                || type == PathType.Onsen
                || type == PathType.CityCountryside
                || type == PathType.OnsenCountryside
                || type == PathType.Evening
                || type == PathType.EveningE
                || type == PathType.Inn
                ;
        }
    }
}
