/*
 * Builds the reserved @@-prefixed label names used in generated NYASM code, either as plain
 * strings or as NYASM expressions; the private constructor means the class is never instantiated.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T
{
    sealed class RenderFormat
    {
        public static string TABLE_PREFIX = "@@TABLE_";
        public static string ASM_PREFIX = "@@ASM_";
        public static string LABEL_PREFIX = "@@LABEL_";
        public static string ACTION_PREFIX = "@@DATAA_";
        public static string PWM_PREFIX = "@@PWM_";

        public static string FormatPathLabel(string label)
        {
            return "@@PATH_" + label;
        }
        public static string FormatBgPathLabel(string label)
        {
            return "@@BGPATH_" + label;
        }
        /// <summary>
        /// Appends the thread's ToString text, so one subroutine label used by two threads gets two
        /// distinct names.
        /// </summary>
        public static string SUBROUTINE_PREFIX(String label,QCodeThread thread)
        {
            return "@@SUBROUTINE_" + label + "_" + thread.ToString();
        }
        public static INyasmExpression FormatPwmPercentLabel(int percent)
        {
            return string.Format("@@PWMOUT_PERCENT_{0}", percent).AsExpression();
        }
        public static INyasmExpression FormatPwmValueLabel()
        {
            return "@@PWMOUT_XI".AsExpression();
        }
        public static string FormatAioLabel(string name)
        {
            return "@@VIO_CONFIG_" + name;
        }
        private RenderFormat()
        {
        }
    }
}
