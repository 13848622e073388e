/*
 * QIO strings. TABLE returns "MQIO", and PWM_PIN and PWM_FRAME_RATE return the same literals as
 * Tokens_Action's HW_PWM_Pins and PWM_Frame_Rate.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_QIO
    {

        public static String TABLE { get { return "MQIO"; } }
        public static String PWM_PIN { get { return "HW_PWM_Pins"; } }
        public static String PWM_FRAME_RATE { get { return "HW_PWM_FrameRate"; } }
        public static String PB_PWM_FRAME_RATE { get { return "HW_PWM_PB_FrameRate"; } }
        public static String PD_PWM_FRAME_RATE { get { return "HW_PWM_PD_FrameRate"; } }
    }
}
