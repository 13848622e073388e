/*
 * Action setting strings, exposed through static getters. Each getter returns one fixed literal on
 * every read.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_Action
    {
        public static String Compress { get { return "Compression"; } }
        public static String FrameRate { get { return "FrameRate"; } }

        /// <summary>
        /// Same literal as Tokens_PWM.PINS, so the two cannot be told apart by value.
        /// </summary>
        public static String PINS { get { return "Multi_Pins"; } } //PWM IO ACTION IO          
        /// <summary>
        /// "TimeBase" and "Timer" equal Tokens_OSC.TimeBase and Tokens_LEDStrip.Timer.
        /// </summary>
        public static String TimeBase { get { return "TimeBase"; } }
        public static String Timer { get { return "Timer"; } }


        /// <summary>
        /// Same literals as Tokens_QIO's PWM_FRAME_RATE and PWM_PIN.
        /// </summary>
        public static String PWM_Frame_Rate { get { return "HW_PWM_FrameRate"; } }
        public static String HW_PWM_Pins { get { return "HW_PWM_Pins"; } }


        public static String ActionCompress { get { return "ActionCompression"; } }
        public static String ActionFrameRate { get { return "Action_FrameRate"; } }

        public static String ActionTimeBase { get { return "Action_TimeBase"; } }
        public static String ActionTimer { get { return "Action_Timer"; } }



    }
}
