/*
 * Reads the voice output option statements of a parsed option section and stores the output mode,
 * interpolation, PWM current, speaker impedance, ramp times and external amplifier settings in
 * ParseInfo.Options.VoiceOutput. The constructor registers the token names. Visit then runs one
 * method per setting in a fixed order, and apart from Interpolation, which goes through the base
 * Visit with a handler, each method looks up its own statement. Every method returns quietly when
 * its statement is absent, stores a validated value, or reports ERROR_INVALID_VALUE. Because the
 * amplifier pin is claimed according to the Enabled flag, the external amplifier setting must be
 * read before its pin.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF
{
    using Quaneno.CodeDom.QCode;
    using Quaneno.Core;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Token;
    using Quaneno.QCode.Parser.Service;

    /// <summary>
    /// SectionVisitor Visitor_Voice_Output
    /// </summary>
    internal class Visitor_Voice_Output : OptionPinItemVisitor
    {
        public Visitor_Voice_Output(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers the eleven voice output tokens that the methods below look up.
            Service.TokenTable.AddRange(new string[]
            {
                Tokens_VoiceOutput.Voice_Output,
                Tokens_VoiceOutput.Interpolation,
                Tokens_VoiceOutput.PWM_Current,
                Tokens_VoiceOutput.Speaker,
                Tokens_VoiceOutput.RampDown_Time,
                Tokens_VoiceOutput.RampUp_Time,
                Tokens_VoiceOutput.ExtAmp,
                Tokens_VoiceOutput.ExtAmp_Pin,
                Tokens_VoiceOutput.ExtAmp_Shutdown_Control,
                Tokens_VoiceOutput.ExtAmp_Shutdown_Time,
                Tokens_VoiceOutput.ExtAmp_Wakeup_Time
            });
        }

        /// <summary>
        /// Visit
        /// </summary>
        public override void Visit()
        {
            // EXT_AMP must run before EXT_AMP_Pin, because the pin's usage type is chosen from the
            // Enabled flag that EXT_AMP stores.
            Voice_Output();
            Visit(Interpolation, Tokens_VoiceOutput.Interpolation);
            PWM_Current();
            Speaker();
            RampDown_Time();
            RampUp_Time();
            EXT_AMP();
            EXT_AMP_Pin();
            EXT_AMP_Shutdown_Control();
            EXT_AMP_Shutdown_Time();
            EXT_AMP_Wakeup_Time();
        }

        private void Voice_Output()
        {
            CodeVariableAssignStatement stmt; string value;
            // If the statement is absent or has no value, the method returns without reporting an
            // error.
            if (!GetValue(Tokens_VoiceOutput.Voice_Output, out stmt, out value))
            {
                return;
            }
            if (IsMatch(value, "PWM"))
            {
                ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
                return;
            }
            // DAC is stored only when the chip supports it. Otherwise the mode is set to Pwm,
            // control falls through, and the statement is reported invalid anyway.
            if (IsMatch(value, "DAC"))
            {
                if (ParseInfo.CurrentChip.Supports(HardwareFunction.DAC))
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Dac;
                    return;
                }
                else
                {
                    ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Interpolation
        /// </summary>
        private void Interpolation(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Only 4, 8, 16 or 32 are accepted. Any other number, such as 12, is reported and
                // leaves the stored interpolation unchanged.
                switch (value)
                {
                    case 4:
                    case 8:
                    case 16:
                    case 32:
                        break;
                    default:
                        ERROR_INVALID_VALUE(stmt);
                        return;
                }

                ParseInfo.Options.VoiceOutput.Interpolation = value;
            }
        }

        private void PWM_Current()
        {
            CodeVariableAssignStatement stmt; string value;
            if (!GetValue(Tokens_VoiceOutput.PWM_Current, out stmt, out value))
            {
                return;
            }
            if (IsMatch(value, "Large"))
            {
                ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Large;
                return;
            }
            if (IsMatch(value, "Normal"))
            {
                ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Normal;
                return;
            }
            if (IsMatch(value, "Ultra"))
            {
                ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Ultra;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }


        private void Speaker()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_VoiceOutput.Speaker, out stmt))
            {
                return;
            }
            int value;
            // The value is read in ohms and must be 4, 8 or 16. A value that cannot be read is
            // reported just like one that is out of range.
            if (CodeVariableAssignStmtService.GetOhm(stmt, out value))
            {
                switch (value)
                {
                    case 4:
                    case 8:
                    case 16:
                        break;
                    default:
                        ERROR_INVALID_VALUE(stmt);
                        return;
                }
                ParseInfo.Options.VoiceOutput.PWM.SpeakerImpedance = value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void RampDown_Time()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_VoiceOutput.RampDown_Time, out stmt))
            {
                return;
            }
            float value;
            // The range is greater than 0 and up to 200 ms, and the stored value is truncated. For
            // example, 0.5 passes the check but is stored as 0.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value > 0 && value <= 200))
            {
                ParseInfo.Options.VoiceOutput.DAC.RampDown = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void RampUp_Time()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_VoiceOutput.RampUp_Time, out stmt))
            {
                return;
            }
            float value;
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value > 0 && value <= 200))
            {
                ParseInfo.Options.VoiceOutput.DAC.RampUp = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void EXT_AMP()
        {
            CodeVariableAssignStatement stmt; string value;
            if (!GetValue(Tokens_VoiceOutput.ExtAmp, out stmt, out value))
            {
                return;
            }
            // Only "Enable" and "Disable" are accepted. When the statement is absent, the existing
            // Enabled value stays and still decides the pin usage below.
            if (IsMatch(value, "Enable"))
            {
                ParseInfo.Options.VoiceOutput.ExtAMP.Enabled = true;
                return;
            }
            if (IsMatch(value, "Disable"))
            {
                ParseInfo.Options.VoiceOutput.ExtAMP.Enabled = false;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }


        private void EXT_AMP_Pin()
        {
            // The pin is claimed for AMP only when the amplifier is enabled, and registered as
            // None otherwise. The pin is stored only when SetPin succeeds.
            var isUsed = (ParseInfo.Options.VoiceOutput.ExtAMP.Enabled ? IOPinUsedType.AMP : IOPinUsedType.None);
            IoPin pin;
            if (SetPin(Tokens_VoiceOutput.ExtAmp_Pin, isUsed, out pin))
            {
                ParseInfo.Options.VoiceOutput.ExtAMP.Pin = pin;
            }
        }

        private void EXT_AMP_Shutdown_Control()
        {
            CodeVariableAssignStatement stmt; string value;
            if (!GetValue(Tokens_VoiceOutput.ExtAmp_Shutdown_Control, out stmt, out value))
            {
                return;
            }
            if (IsMatch(value, "Active_High"))
            {
                ParseInfo.Options.VoiceOutput.ExtAMP.ShutDownLevel = ShutDownLevelType.Active_High;
                return;
            }
            if (IsMatch(value, "Active_Low"))
            {
                ParseInfo.Options.VoiceOutput.ExtAMP.ShutDownLevel = ShutDownLevelType.Active_Low;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void EXT_AMP_Shutdown_Time()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_VoiceOutput.ExtAmp_Shutdown_Time, out stmt))
            {
                return;
            }
            float value;
            // The shutdown and wakeup waits share the same range as the ramp times, greater than 0
            // and up to 200 ms, and are truncated to int when stored.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value > 0 && value <= 200))
            {
                ParseInfo.Options.VoiceOutput.ExtAMP.ShutDownWait = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void EXT_AMP_Wakeup_Time()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_VoiceOutput.ExtAmp_Wakeup_Time, out stmt))
            {
                return;
            }
            float value;
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value > 0 && value <= 200))
            {
                ParseInfo.Options.VoiceOutput.ExtAMP.WakeUpWait = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
