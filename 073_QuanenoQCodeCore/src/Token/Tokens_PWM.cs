/*
 * PWM strings, with SW, PB and PD frame rates in plain and PWMIO_ forms, plus a conversion mode, a
 * refresh rate, pins and a step.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_PWM
    {
        public static String SW_FrameRate { get { return "SW_FrameRate"; } }
        public static String PB_FrameRate { get { return "PB_FrameRate"; } }
        public static String PD_FrameRate { get { return "PD_FrameRate"; } }
        /// <summary>
        /// MODE and FRESH_RATE return "Conversion_Mode" and "Refresh_Rate".
        /// </summary>
        public static String MODE { get { return "Conversion_Mode"; } }
        public static String FRESH_RATE { get { return "Refresh_Rate"; } }
        /// <summary>
        /// Same "Multi_Pins" literal as Tokens_Action.PINS.
        /// </summary>
        public static String PINS { get { return "Multi_Pins"; } }
        public static String Step { get { return "PWMIO_Step"; } }
        public static String PWMIO_PB_FrameRate { get { return "PWMIO_PB_FrameRate"; } }
        public static String PWMIO_PD_FrameRate { get { return "PWMIO_PD_FrameRate"; } }
        public static String PWMIO_SW_FrameRate { get { return "PWMIO_SW_FrameRate"; } }
        public static String PWMIO_FrameRate { get { return "PWMIO_FrameRate"; } }
    }
}
