/*
 * Opens the touch key dialog filled from the project's stored touch key settings, then rewrites
 * the touch key option assignments from what the user accepted. The number of touch-capable pins
 * and whether the chip is NC39BX decide which settings the dialog offers: on small pin counts,
 * slow green mode, hysteresis level and wakeup key are forced or switched off. Cancelling changes
 * nothing; accepting builds eight assignments and replaces them in one call.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.TouchKey;
using Quaneno.Util;
using System.Collections.Generic;
namespace Quaneno.QCode.Wpf.Command
{
	/// <summary>
	/// Represents as Command to show TouchKey window.
	/// </summary>
	class TouchKeyCommand : SectionCommand
	{
		/// <summary>
		/// Runs command.
		/// </summary>
		public override void Run()
		{
			var touchKey = CurrentProject.TouchKey;
			// This count and the chip type decide below which settings the dialog offers and which
			// assignments are written.
			var pinCount = CurrentProject.IoPinManager.GetPinsByCapability(IOPinUsedType.Touch).Count;

			var tkvm = new TouchKeyViewModel(pinCount)
			{
				FrameTime = touchKey.FrameTime,
				SampleTime = touchKey.SampleTime,
				Debounce = touchKey.Debounce,
				SlowGreenMode = touchKey.SlowGreenMode,
				// The script names the keys PA0 and AnyKey; the dialog offers them as WAKEUP_1 and
				// WAKEUP_2.
				WakeupKey = touchKey.WakeupKey == WakeupKey.AnyKey ? WakeupKey.WAKEUP_2 : touchKey.WakeupKey == WakeupKey.PA0 ? WakeupKey.WAKEUP_1 : touchKey.WakeupKey,
				Detection = touchKey.Detection,
			};
            // NY3/NY4のGDマークあるいは範囲外の組み合わせは正準化しておく。
            if (pinCount <= 1)
                tkvm.Detection = Detection.GA;
			// Slow green mode is offered only with 8 or more touch pins or on an NC39BX chip;
			// otherwise it is shown as unsupported and forced to Disable. The same test later
			// leaves Slow-Green_Mode out of the debounce string.
			if ((pinCount < 8) && (CurrentProject.CurrentChip.ChipType != MaskRomId.NC39BX))
			{
				tkvm.SupportSlowGreenMode = false;
				tkvm.SlowGreenMode = SlowGreenMode.Disable;
			}
			if (pinCount == 1)
				tkvm.WakeupKey = WakeupKey.GA;
			// Hysteresis is turned off only for exactly 4 touch pins on a chip other than NC39BX;
			// when it is off, the dialog keeps its own HysteresisLevel and the script gets
			// Disable.
			tkvm.EnableHysteresisLevel = (pinCount != 4) || (CurrentProject.CurrentChip.ChipType == MaskRomId.NC39BX);
			if (tkvm.EnableHysteresisLevel)
				tkvm.HysteresisLevel = touchKey.HysteresisLevel;

			// A stored time of -1 means that calibration is off; SoftwareReset is loaded only
			// together with an enabled enforce calibration.
			tkvm.EnableAutoCalibrate = !(touchKey.AutoCalibrateTime == -1d);
			tkvm.EnableEnforceCalibrate = !(touchKey.EnforceCalibrateTime == -1);
			if (tkvm.EnableAutoCalibrate)
				tkvm.AutoCalibrateTime = touchKey.AutoCalibrateTime;
			if (tkvm.EnableEnforceCalibrate)
			{
				tkvm.EnforceCalibrateTime = touchKey.EnforceCalibrateTime;
				tkvm.SoftwareReset = touchKey.SoftwareReset;
			}

			if (!ShowDialog<View.TouchKey.TouchKeyWindow>(tkvm))
				return;
			
			var statements = new List<VariableAssignStatementContent>();
            // NY3/NY4のスローグリーンモードをだめにしている。
			if ((pinCount < 8) && (CurrentProject.CurrentChip.ChipType != MaskRomId.NC39BX))
				statements.Add(new VariableAssignStatementContent("TouchKey_DebounceTime", $"{tkvm.DebounceTime}ms{{SampleTime={tkvm.SampleTime.GetDescription()}ms, FrameRate={tkvm.FrameTime.GetDescription()}ms, Debounce={tkvm.Debounce.GetDescription()}}}"));
			else
				statements.Add(new VariableAssignStatementContent("TouchKey_DebounceTime", $"{tkvm.DebounceTime}ms{{SampleTime={tkvm.SampleTime.GetDescription()}ms, FrameRate={tkvm.FrameTime.GetDescription()}ms, Debounce={tkvm.Debounce.GetDescription()}, Slow-Green_Mode={(tkvm.SlowGreenMode == SlowGreenMode.Enable ? "Enable" : "Disable")}}}"));
			statements.Add(new VariableAssignStatementContent("TouchKey_DetectTime", $"{tkvm.DetectTime}ms"));
			statements.Add(new VariableAssignStatementContent("TouchKey_Detection", tkvm.Detection.GetDescription()));
			// A single-pin layout writes TouchKey_Wakeup with no value and disabled. Otherwise
			// WAKEUP_2 goes back to AnyKey and any other key to PA0, reversing the mapping made
			// when the dialog was filled.
			if (pinCount == 1)
				statements.Add(new VariableAssignStatementContent("TouchKey_Wakeup", null, false));
			else
				statements.Add(new VariableAssignStatementContent("TouchKey_Wakeup", tkvm.WakeupKey == WakeupKey.WAKEUP_2 ? "AnyKey" : "PA0"));
			string autoJudgeCalibrate = null;
			// For example, an auto calibration time of 2 is written as 2s.
			if (tkvm.EnableAutoCalibrate)
				autoJudgeCalibrate = tkvm.AutoCalibrateTime.ToString() + "s";
			else
				autoJudgeCalibrate = "Disable";
			statements.Add(new VariableAssignStatementContent("AutoJudge_Calibrate", autoJudgeCalibrate));
			string enforceCalibrate = null;
			if (tkvm.EnableEnforceCalibrate)
				enforceCalibrate = tkvm.EnforceCalibrateTime.ToString() + "s";
			else
				enforceCalibrate = "Disable";
			statements.Add(new VariableAssignStatementContent("Enforce_Calibrate", enforceCalibrate));
			string swReset = tkvm.SoftwareReset ? "Enable" : "Disable";
			statements.Add(new VariableAssignStatementContent("SW_Reset", swReset));
			string hysteresisLevel = null;
			if (tkvm.EnableHysteresisLevel)
				hysteresisLevel = tkvm.HysteresisLevel.ToString();
			else
				hysteresisLevel = "Disable";
			statements.Add(new VariableAssignStatementContent("TouchKey_Hysteresis_Level", hysteresisLevel));

			Editor.LayoutManager.ReplaceOptionStatements(statements.ToArray());
		}
	}
}
