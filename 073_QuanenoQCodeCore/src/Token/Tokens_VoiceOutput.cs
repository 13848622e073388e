/*
 * Supplies the voice output configuration keywords as static read-only string properties.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    /// <summary>
    /// Voice output keywords; a few keywords hold a space or a slash.
    /// </summary>
    public class Tokens_VoiceOutput
    {
        /// <summary>
        /// The keyword has a space where the property name has an underscore, so matching must use
        /// this exact text.
        /// </summary>
        public static String Voice_Output { get { return "Voice Output"; } }
        /// <summary>
        /// The property name leaves out the slash that the keyword contains.
        /// </summary>
        public static String RampUpDown { get { return "RampUp/Down"; } }
        public static String PWM_Current { get { return "PWM Current"; } }
        /// <summary>
        /// The property name is shorter than the keyword text, which also contains the word Sound.
        /// </summary>
        public static String PWM_Quality { get { return "PWM_Sound_Quality"; } }
        public static String Gain { get { return "Gain"; } }
        public static String Speaker { get { return "Speaker"; } }
        public static String RampUp_Time { get { return "RampUp_Time"; } }
        public static String RampDown_Time { get { return "RampDown_Time"; } }
        public static String ExtAmp { get { return "ExtAmp"; } }
        public static String ExtAmp_Pin { get { return "ExtAmp_Pin"; } }
        public static String ExtAmp_Shutdown_Control { get { return "ExtAmp_Shutdown_Control"; } }
        public static String ExtAmp_Shutdown_Time { get { return "ExtAmp_Shutdown_Time"; } }
        public static String ExtAmp_Wakeup_Time { get { return "ExtAmp_Wakeup_Time"; } }
        public static String Interpolation { get { return "Interpolation"; } }
        public static String PWM_10Bit { get { return "PWM_10Bit"; } }
        public static String Volume_Control { get { return "Volume_Control"; } }
        public static String Audio_Output_Buzzer { get { return "Audio_Output_Buzzer"; } }
    }
}
