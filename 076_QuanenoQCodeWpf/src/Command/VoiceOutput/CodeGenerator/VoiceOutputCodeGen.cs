/*
 * Collects voice output settings and writes them to the option layout in one
 * ReplaceOptionStatements call. Private properties turn the inputs into text: nullable booleans
 * become Enable, Disable or null, and a positive impedance gets an "ohm" suffix. A nonzero quality
 * mode is written as its description. Times are written with "ms" and a flag that is true only
 * when the time is positive.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command.VoiceOutput.CodeGenerator
{
    internal class VoiceOutputCodeGen
    {

        public string VoiceOutput { get; set; }

        public bool? RampUpDown { get; set; }

        /// <summary>
        /// A null RampUpDown gives null, which keeps "not set" distinct from Disable.
        /// </summary>
        private string Ramp_UpDown
        {
            get
            {
                if (RampUpDown == true)
                {
                    return "Enable";
                }
                else if (RampUpDown == false)
                {
                    return "Disable";
                }
                return null;
            }
        }


        //Current
        public string PWM_Current { get; set; }

        //Buzzer
        public bool? Buzzer { get; set; }

        private string BuzzerStr
        {
            get
            {
                if (Buzzer == true)
                {
                    return "Enable";
                }
                else if (Buzzer == false)
                {
                    return "Disable";
                }
                return null;
            }
        }

        //Gain
        public string Gain { get; set; }


        /// <summary>
        /// -1 means not set. Any value of zero or below gives a null Impedance, while 8 gives
        /// "8ohm".
        /// </summary>
        public int SpeakerImpedance { get; set; } = -1;



        private string Impedance
        {
            get
            {
                if (SpeakerImpedance <= 0)
                {
                    return null;
                }
                return $"{SpeakerImpedance}ohm";
            }
        }

        public PwmQualityMode PWM_Quality { get; set; }

        /// <summary>
        /// The zero enum value counts as not set and gives null.
        /// </summary>
        private string Quality
        {
            get
            {
                if (PWM_Quality != 0)
                {
                    return PWM_Quality.GetDescription();
                }
                return null;
            }
        }

        //RampUp
        public int DacRampUp { get; set; }

        //RampDown
        public int DacRampDown { get; set; }

        //AMP
        public bool ExternalAMP { get; set; }

        public string AMP_Pin { get; set; }

        public string AMP_ShutDownLevel { get; set; }

        /// <summary>
        /// These shutdown and wakeup times are in milliseconds, and a value of zero or below leaves
        /// their flag false.
        /// </summary>
        public int AMP_ShutDown { get; set; }

        public int AMP_WakeUp { get; set; }

        //Interpolation
        public int Interpolation { get; set; }

        public bool Pwm10Bit { get; set; }

        //Volume Control
        public bool VolumnControl { get; set; }

        /// <summary>
        /// Entry order is fixed, and most values pass null when unset. ExtAmp passes "Enable" with
        /// a true flag, or an empty string with a false flag. PWM_10Bit and Volume_Control give
        /// either "Enable" or null, never Disable. For example, DacRampUp 0 gives "0ms" with false,
        /// and 20 gives "20ms" with true.
        /// </summary>
        public void ReplaceStatements()
        {
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent("Voice Output", VoiceOutput),
                new VariableAssignStatementContent("RampUp/Down", Ramp_UpDown),
                new VariableAssignStatementContent("PWM Current", PWM_Current),
                new VariableAssignStatementContent("PWM_Sound_Quality", Quality),
                 new VariableAssignStatementContent("Gain", Gain),
                new VariableAssignStatementContent("Speaker",Impedance),
                new VariableAssignStatementContent("RampUp_Time",$"{DacRampUp}ms",DacRampUp>0),
                new VariableAssignStatementContent("RampDown_Time",$"{DacRampDown}ms",DacRampDown>0),

                 new VariableAssignStatementContent("ExtAmp", ExternalAMP ? "Enable" : string.Empty, ExternalAMP),
                 new VariableAssignStatementContent("ExtAmp_Pin",AMP_Pin),
                 new VariableAssignStatementContent("ExtAmp_Shutdown_Control",AMP_ShutDownLevel),
                 new VariableAssignStatementContent("ExtAmp_Shutdown_Time",$"{AMP_ShutDown}ms", AMP_ShutDown>0),
                 new VariableAssignStatementContent("ExtAmp_Wakeup_Time",$"{AMP_WakeUp}ms", AMP_WakeUp>0),

                new VariableAssignStatementContent("Interpolation",$"{Interpolation}",Interpolation>0),
                new VariableAssignStatementContent("PWM_10Bit",Pwm10Bit?"Enable":null),
                new VariableAssignStatementContent("Volume_Control",VolumnControl?"Enable":null),
                new VariableAssignStatementContent("Audio_Output_Buzzer",BuzzerStr));
        }



    }
}
