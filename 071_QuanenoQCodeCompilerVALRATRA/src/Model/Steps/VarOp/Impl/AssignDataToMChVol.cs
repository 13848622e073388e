/*
 * Handles assigning a register or variable to a melody channel's volume location named m_chN_vol.
 * Supports recognizes that shape and CreateInstance copies its two operands. CollectInformation
 * and Validate each parse N from the target name into ch, which Codegen then uses.
 * CollectInformation sets the flag for channel N. Validate requires a PlayM command, a supported
 * channel and a value from 0 to 15. Codegen emits M_QCI_MidChVol, and IsForbiddenIn keeps the step
 * out of certain path types.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Text.RegularExpressions;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
	class AssignDataToMChVol : IOperandCommand, IUsageRestrictedStep
	{
		/// <summary>
		/// Stays -1 until CollectInformation or Validate parses the channel, and Codegen relies on
		/// one of them having run.
		/// </summary>
		private int ch = -1;

        /// <summary>
        /// The pattern is not anchored, so it can match inside a longer name; in "M_CH12_VOL" the
        /// CH group is "12".
        /// </summary>
        private static Regex regex =
            new Regex("m_ch(?<CH>[0-9]+)_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		
		public Operand Lhs {get;set;}
		
		public Operand Rhs {get;set;}
		
		public bool Supports(IExpression target)
		{
			if(!(target is AssignExpression)) return false;
            AssignExpression ae = target as AssignExpression;
            SingleVariableExpression lhs = ae.Lhs as SingleVariableExpression, rhs = ae.Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null) return false;
            return lhs.Op.Type == SymbolType.DataStorageAddress
                 && regex.IsMatch(lhs.Op.RegisterValue)
                 && rhs.Op.Type == SymbolType.RegisterOrVariable;
		}
		
		public IOperandCommand CreateInstance(IExpression target)
		{
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression, rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignDataToMChVol() { Lhs = lhs.Op, Rhs = rhs.Op };
		}
		
		public void CollectInformation(IServiceProvider provider)
		{
            Match mch = regex.Match(Lhs.RegisterValue);
            // Channel numbers outside 1 to 16 set no flag here, and a digit string too large for
            // Int16 throws.
            ch = Convert.ToInt16(mch.Groups["CH"].Value);
            IProgramConfig config = provider.GetService<IProgramConfig>();
			switch(ch)
			{
                case 1: config.Set(ConfigId.M_CH1_VOL); break;
                case 2: config.Set(ConfigId.M_CH2_VOL); break;
                case 3: config.Set(ConfigId.M_CH3_VOL); break;
                case 4: config.Set(ConfigId.M_CH4_VOL); break;
                case 5: config.Set(ConfigId.M_CH5_VOL); break;
                case 6: config.Set(ConfigId.M_CH6_VOL); break;
                case 7: config.Set(ConfigId.M_CH7_VOL); break;
                case 8: config.Set(ConfigId.M_CH8_VOL); break;
                case 9: config.Set(ConfigId.M_CH9_VOL); break;
                case 10: config.Set(ConfigId.M_CH10_VOL); break;
                case 11: config.Set(ConfigId.M_CH11_VOL); break;
                case 12: config.Set(ConfigId.M_CH12_VOL); break;
                case 13: config.Set(ConfigId.M_CH13_VOL); break;
                case 14: config.Set(ConfigId.M_CH14_VOL); break;
                case 15: config.Set(ConfigId.M_CH15_VOL); break;
                case 16: config.Set(ConfigId.M_CH16_VOL); break;
			}
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
            IProgramConfig config = provider.GetService<IProgramConfig>();
			if(!config.IsAnySet(CompositeConfigId.PLAYM))
				ec.Add(Lhs.Location, QCodeErrorId.NO_PREREQUISITE_COMMAND, "PlayM");
            Match mch = regex.Match(Lhs.RegisterValue);
			// The channel is parsed again so this check does not depend on CollectInformation
			// having run first.
			ch = Convert.ToInt16(mch.Groups["CH"].Value);
			if(!Info.SupportedMelodyChannels.Contains(ch))
				ec.Add(Lhs.Location, QCodeErrorId.UNSUPPORTED_MELODY_CHANNEL, Info.MelodyChannelsText_ChannelOnly);
			// The source must be a register or variable whose value lies in 0 to 15.
			ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.RegisterOrVariable),0,15),
                new Operand[] { (Rhs) }).PopulateTo(ec);
        }

		public INyasmCode Codegen(IServiceProvider provider)
		{
            // Channels are passed zero-based, so m_ch3_vol gives 2.
            return new NyasmCommand("M_QCI_MidChVol", ((ch) - 1).AsExpression(),2.AsExpression(), Rhs.NumberValue.AsExpression());
        }

		public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
		{
			// Only QCodePath instances can be forbidden, and only for path types the current
			// hardware body supports.
			if(!(path is QCodePath)) return false;
			IOptionService opts = provider.GetService<IOptionService>();
            PathType ty = PathTypeUtil.ParsePathType(path.Name);
            if(!PathTypeUtil.Supports(ty, opts.Body.Id)) return false;
            // These are the same six path types the wait steps list in ForbiddenInPaths.
            return ty == PathType.FGSUBr
                    || ty == PathType.FGSUBz
                    || ty == PathType.MJPS
                    || ty == PathType.FGSUBs
                    || ty == PathType.FGSUBi
                    || ty == PathType.INTRPT;
        }
	}
}
