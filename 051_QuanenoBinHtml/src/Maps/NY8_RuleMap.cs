/*
 * Builds the NY8 family's table of display rules: each Set call pairs an output item from DP with
 * a rule, such as a rename, a forced text, a forced N/A or hiding, usually guarded by a condition.
 * The conditions read options from the bin file or check the target OTP id. The same item can
 * receive several rules, each with its own condition. The rules fall into three groups: the global
 * group, one for internal builds and one for non-internal builds.
 */
using System;

using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using BF = Quaneno.Bin.Core.BinFunctionTool;
using This = Quaneno.Bin.Html.Maps.NY8_RuleMap;

namespace Quaneno.Bin.Html.Maps
{
	internal class NY8_RuleMap : AbstractRuleMap
	{
		/// <summary>
		/// Condition that holds only when the bin file's high-oscillator option equals the
		/// oscillator type given at construction.
		/// </summary>
		private class HighOscSelect : IRuleCondition
		{
			private readonly OscillatorType _oscType;

			public HighOscSelect(OscillatorType oscType)
			{
				_oscType = oscType;
			}

			public bool True(IGetOptionable target, IBinFileWrap binfile)
			{
				IResult resOsc = binfile.GetOption(BF.HighOSCSelect);
				// A missing option counts as not matching rather than throwing.
				if (resOsc == null) {
					return false;
				}
				// A result that is not typed as OscillatorType also yields false, so only a real
				// typed value can match.
				var typeResult = resOsc as ITypeResult<OscillatorType>;
				if (typeResult == null) {
					return false;
				}
				return typeResult.Value == _oscType;
			}
		}

		/// <summary>
		/// Condition that delegates the pin check to NY8Utils; the target argument is not used.
		/// </summary>
		private class HasEX_CKI0_Pin : IRuleCondition
		{
			public bool True(IGetOptionable target, IBinFileWrap binfile)
			{
				return Rules.Ny8.NY8Utils.HasEX_CKI0_Pin(binfile);
			}
		}

		protected override void GlobalItem(ConfigData config)
		{
			#region global

			Set(DP.PI_ToolVersion, Rule.ChangeOptionName("Asm Version"));
			Set(DP.SystemClock, Rule.ChangeOptionName("High IRC Frequency"));
			Set(DP.SystemClock, Rule.ChangeOptionName("High IRC Frequency Source",
				When.TargetOtpId(config, OtpId.ny8d256_iq56_x2_ue8ks)));
			Set(DP.Pin_Type, Rule.ForceText("Inst Clock",
				When.Text(BF.Pin_Type).IsEqual("Inst Clock Output")));

			IRuleCondition afe_device = When.TargetOtpId(config, OtpId.ny8pb52_lp64_x2).OR
				.TargetOtpId(config, OtpId.ny8pb73_iq52_x2).OR
				.TargetOtpId(config, OtpId.ny8pb201_lp176_x2);

			Set(DP.MO_StartupClock, new Rules.Ny8.Ny8PowerOnCpuClockRule(null));
			// The rename applies only when the chip lacks the EX_CKI0 pin, because the condition
			// is wrapped in CondNot.
			Set(DP.MO_Excki0ToInstClock, Rule.ChangeOptionName("EX_CKI to Inst. Clock", new RuleCondition.CondNot(new HasEX_CKI0_Pin())));

			//内部只能用12M或40M（0.5阶段只有12M，为了统一，只要有一个employ的都屏蔽）
			var cond12_25T_High = new HighOscSelect(OscillatorType.RCType12_25T_High);
			var cond40_36T_High = new HighOscSelect(OscillatorType.RCType40_36T_High);
			// True when the high oscillator is either listed RC type; it forces N/A on both the
			// system clock and the High IRC frequency divider.
			var cond_Enable = new RuleCondition.CondOr(cond12_25T_High, cond40_36T_High);

			Set(DP.SystemClock, Rule.ForceNa(cond_Enable));

			// When the watchdog is set to Enable_AutoEnableInSlow, its event and time-base rows
			// are shown as N/A.
			IRuleCondition watchdogEnableMode = When.GlobalOptionEqual<SwitchType>(BF.WdtEnable, SwitchType.Enable_AutoEnableInSlow);
			Set(DP.MO_WdtEvent, Rule.ForceNa(watchdogEnableMode));
			Set(DP.MO_WdtTimeBase, Rule.ForceNa(watchdogEnableMode));

			Set(DP.MO_Timer0Source, new Rules.Ny8.Ny8Timer0SourceRule());

			Set(DP.PI_AsmToolVersion, Rule.Hide(When.Text(BF.AsmVersion).IsEqual("")));


			Set(DP.Pin_Type, new Rules.Ny8.NY8PinTypeRule());

			Set(DP.MO_VoltageInputHighLevel, Rule.ChangeOptionName("Input High Voltage (V<font size=1>IH</font>)"));
			Set(DP.MO_VoltageInputLowLevel, Rule.ChangeOptionName("Input Low Voltage (V<font size=1>IL</font>)"));
			Set(DP.MO_VoltageInputHighLevel, Rule.ChangeOptionName("PA Input High Voltage (VIH)", afe_device));
			Set(DP.MO_VoltageInputLowLevel, Rule.ChangeOptionName("PA Input Low Voltage (VIL)", afe_device));
			Set(DP.MO_ElxtLoadCapacitance, Rule.ForceNa(When.Not.GlobalOptionEqual<OscillatorType>(BF.ElxtOscType, OscillatorType.Ecs)));
			Set(DP.MO_OscillatorClamper, Rule.Hide(When.OptionEqual<SwitchType>(BF.LowPowerExtCaptLevelEnable, SwitchType.Enable)));
			Set(DP.MO_HighIRC_FrequencyDivider, Rule.ForceNa(cond_Enable));

			// In Schmitt input mode, all four input-level rows, the PB ones included, become N/A.
			Set(DP.MO_VoltageInputHighLevel, Rule.ForceNa(When.OptionEqual<SwitchType>(BF.InputSchmittMode, SwitchType.Enable))); ;
			Set(DP.MO_VoltageInputLowLevel, Rule.ForceNa(When.OptionEqual<SwitchType>(BF.InputSchmittMode, SwitchType.Enable)));
			Set(DP.MO_VoltageInputHighLevelPB, Rule.ForceNa(When.OptionEqual<SwitchType>(BF.InputSchmittMode, SwitchType.Enable)));
			Set(DP.MO_VoltageInputLowLevelPB, Rule.ForceNa(When.OptionEqual<SwitchType>(BF.InputSchmittMode, SwitchType.Enable)));
			// Chips that support LargeSinkDriven show the merged drive/sink column and hide the
			// separate sink and drive columns; chips without it keep the separate columns and hide
			// the merged one.
			Set(DP.Pin_DriveSinkMargeColumn, Rule.Hide(When.Not.BodySupportHardFunction(HardwareFunction.LargeSinkDriven)));
			Set(DP.Pin_LargeSink, Rule.Hide(When.BodySupportHardFunction(HardwareFunction.LargeSinkDriven)));
			Set(DP.Pin_ConstantSink, Rule.Hide(When.BodySupportHardFunction(HardwareFunction.LargeSinkDriven)));
			Set(DP.Pin_SmallSink, Rule.Hide(When.BodySupportHardFunction(HardwareFunction.LargeSinkDriven)));
			Set(DP.Pin_SmallDriveSink, Rule.Hide(When.BodySupportHardFunction(HardwareFunction.LargeSinkDriven)));
			// The small-sink column is also hidden when the chip does not support SmallSink.
			Set(DP.Pin_SmallSink, Rule.Hide(When.Not.BodySupportHardFunction(HardwareFunction.SmallSink)));
			Set(DP.Pin_LargeDrive, Rule.Hide(When.BodySupportHardFunction(HardwareFunction.LargeSinkDriven)));

			Set(DP.Pin_ComparatorInput, Rule.ChangeOptionName("Comparator Input / OPA", When.AnyPinSupportHardFunction(MicronPinFunction.OpaOutput)));

			#endregion
		}

		protected override void InternalItem(ConfigData config)
		{
			#region internal

			// The note is extended only when the bin file has no configuration block.
			Set(DP.PI_Note, Rule.AppendText("<br />The configuration block is not generated by VALNEBEX.",
									    When.Not.ExistConfigBlock()));

			#endregion
		}

		protected override void NonInternalItem(ConfigData config)
		{
			#region non internal

			Set(DP.MO_ElxtBackupControl, Rule.ForceNa(When.GlobalOptionEqual<OscillatorType>(BF.ElxtOscType, OscillatorType.Crystal)));
			Set(DP.Pin_LargeSink, new Rules.ForceOptionText("Disable", When.OptionEqual(BF.LargeSinkCurrent, SwitchType.Disable)));
			// When Timer0 takes its source from EX_CKI0, the EX_CKI-to-instruction-clock row is
			// shown as N/A.
			Set(DP.MO_Excki0ToInstClock, Rule.ForceNa(When.GlobalOptionEqual<Timer0SourceType>(BF.Timer0Src, Timer0SourceType.EX_CKI0)));

			#endregion
		}
	}
}
