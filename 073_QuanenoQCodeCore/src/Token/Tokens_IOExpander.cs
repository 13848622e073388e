/*
 * Holds the string keys for I/O expander settings. Each of the four expanders (0 to 3) has a base
 * key plus frame-rate, power-on and matrix keys built on the same prefix. Shared keys cover the
 * SDA and SCL lines, direct debounce, and matrix debounce and power-on.
 */
namespace Quaneno.QCode.Core.Token
{
	/// <summary>
	/// Describes the Tokens_IOExpander class.
	/// </summary>
    public static class Tokens_IOExpander {
        /// <summary>
        /// These are const, so their values are compiled into every assembly that uses them.
        /// Changing a string therefore requires rebuilding those assemblies as well.
        /// </summary>
        public const string
            EXP0 = "IO_Expander0",
            EXP0_FrameRate = "IO_Expander0_HW_PWM_FrameRate",
            EXP0_PowerOn = "IO_Expander0_Direct_PowerOnTrigger",
            EXP0_Matrix = "IO_Expander0_Matrix",
            
            EXP1 = "IO_Expander1",
            EXP1_FrameRate = "IO_Expander1_HW_PWM_FrameRate",
            EXP1_PowerOn = "IO_Expander1_Direct_PowerOnTrigger",
            EXP1_Matrix = "IO_Expander1_Matrix",
            
            EXP2 = "IO_Expander2",
            EXP2_FrameRate = "IO_Expander2_HW_PWM_FrameRate",
            EXP2_PowerOn = "IO_Expander2_Direct_PowerOnTrigger",
            EXP2_Matrix = "IO_Expander2_Matrix",
            
            EXP3 = "IO_Expander3",
            EXP3_FrameRate = "IO_Expander3_HW_PWM_FrameRate",
            EXP3_PowerOn = "IO_Expander3_Direct_PowerOnTrigger",
            EXP3_Matrix = "IO_Expander3_Matrix",
            
            SDA = "IO_Expander_SDA", SCL = "IO_Expander_SCL",
            Debounce = "IO_Expander_Direct_Debounce",
            Matrix_Debounce = "IO_Expander_Matrix_Debounce", Matrix_PowerOn = "IO_Expander_Matrix_PowerOnTrigger";
	}
}
