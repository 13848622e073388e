/*
 * Reads the voice-output option keys into ParseInfo.Options.VoiceOutput: the output mode, the DAC
 * ramp times and the external amplifier settings. Visit calls each handler directly. Each handler
 * fetches its own statement through GetValue or Service.GetStatement instead of using the base
 * dispatch. EXT_AMP must run before EXT_AMP_Pin, because the pin's usage type depends on
 * ExtAMP.Enabled. Unrecognised or out-of-range values are reported with ERROR_INVALID_VALUE.
 */
#pragma warning disable 1591
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
	using CodeDom.QCode;
	using Core;
	using Core.Token;
	using Service;
	using System.Collections.Generic;

    internal class Visitor_Voice_Output : OptionPinItemVisitor
	{
		#region Constructors

		public Visitor_Voice_Output(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor)
		{
			this.Service.TokenTable.AddRange(new string[]
			{
				Tokens_VoiceOutput.Voice_Output,
				Tokens_VoiceOutput.RampDown_Time,
				Tokens_VoiceOutput.RampUp_Time,
				//  ExtAmp
				Tokens_VoiceOutput.ExtAmp,
				Tokens_VoiceOutput.ExtAmp_Pin,
				Tokens_VoiceOutput.ExtAmp_Shutdown_Control,
				Tokens_VoiceOutput.ExtAmp_Shutdown_Time,
				Tokens_VoiceOutput.ExtAmp_Wakeup_Time
			});
		}

		#endregion

        #region 修飾される

        public override void Visit()
        {
            Voice_Output();
            RampDown_Time();
            RampUp_Time();

            // EXT_AMP_Pin reads the flag that EXT_AMP sets, so the amplifier enable step has to
            // come first.
            EXT_AMP();
            EXT_AMP_Pin();
            EXT_AMP_Shutdown_Control();
            EXT_AMP_Shutdown_Time();
            EXT_AMP_Wakeup_Time();
        }
        #endregion

        #region 工具

        void Voice_Output()
        {
            //Voice_Output = "DAC";
            CodeVariableAssignStatement stmt;
            string text;
            // DAC selects VoiceOutputMode.Dac and Push-Pull selects PushPull through IsMatch;
            // other text is invalid and keeps the previous mode.
            if (GetValue(Tokens_VoiceOutput.Voice_Output, out stmt, out text))
            {
                if (IsMatch(text, "DAC"))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Dac;
                }
                else if (IsMatch(text, "Push-Pull"))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.PushPull;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// [ms]
        /// </summary>
        void RampDown_Time()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_VoiceOutput.RampDown_Time, out stmt))
                return;

            // Zero is excluded and 200 is included; an accepted float is truncated, so 12.9 ms
            // stores 12.
            float value;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                //  0.0 ~ 200.0ms, Step: 4ms
                if (value > 0 && value <= 200)
                {
                    ParseInfo.Options.VoiceOutput.DAC.RampDown = (int)value;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// [ms]
        /// </summary>
        void RampUp_Time()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_VoiceOutput.RampUp_Time, out stmt))
                return;

            float value;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                // Same (0, 200] ms window and truncation as RampDown_Time, written to DAC.RampUp.
                if (value > 0 && value <= 200)
                {
                    ParseInfo.Options.VoiceOutput.DAC.RampUp = (int)value;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void EXT_AMP()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_VoiceOutput.ExtAmp, out stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.VoiceOutput.ExtAMP.Enabled = true;
                }
                else if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.VoiceOutput.ExtAMP.Enabled = false;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        void EXT_AMP_Pin()
        {
            // With the amplifier enabled, the pin is claimed as a GPIO output, otherwise with
            // usage None. The flag comes from EXT_AMP, or, if that key is absent, from whatever
            // ExtAMP.Enabled already held.
            var value =
                ParseInfo.Options.VoiceOutput.ExtAMP.Enabled
                ? IOPinUsedType.GpioOutput
                : IOPinUsedType.None;
            IoPin pin;
            // The pin is stored only when SetPin reports success.
            if (SetPin(
                Tokens_VoiceOutput.ExtAmp_Pin,
                value,
                out pin))
                ParseInfo.Options.VoiceOutput.ExtAMP.Pin = pin;
        }

        void EXT_AMP_Shutdown_Control()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(
                Tokens_VoiceOutput.ExtAmp_Shutdown_Control, out stmt, out value))
            {
                //{
                //     0="External AMP Shutdown  Active_High";0,
                //     1="External AMP Shutdown  Active_Low";1
                //}
                if (IsMatch(value, "Active_High"))
                {
                    // Active_High and Active_Low map onto ShutDownLevelType; any other text is
                    // invalid.
                    ParseInfo.Options.VoiceOutput.ExtAMP.ShutDownLevel = ShutDownLevelType.Active_High;
                }
                else if (IsMatch(value, "Active_Low"))
                {
                    ParseInfo.Options.VoiceOutput.ExtAMP.ShutDownLevel = ShutDownLevelType.Active_Low;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// 1~200 [ms]
        /// </summary>
        void EXT_AMP_Shutdown_Time()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_VoiceOutput.ExtAmp_Shutdown_Time, out stmt))
                return;

            float value;
            // Accepted when above 0 and at most 200 ms; e.g. 0 ms is invalid and 150.6 ms stores
            // 150.
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                //  1~200 ms, Step: 1 ms
                if (value > 0 && value <= 200)
                {
                    ParseInfo.Options.VoiceOutput.ExtAMP.ShutDownWait = (int)value;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// 1~200 [ms]
        /// </summary>
        void EXT_AMP_Wakeup_Time()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_VoiceOutput.ExtAmp_Wakeup_Time, out stmt))
                return;

            float value;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                //  1~200 ms, Step: 1 ms
                if (value > 0 && value <= 200)
                {
                    // Same window and truncation as the shutdown wait, stored in WakeUpWait.
                    ParseInfo.Options.VoiceOutput.ExtAMP.WakeUpWait = (int)value;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        #endregion
    }
}
#pragma warning restore 1591
