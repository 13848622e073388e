/*
 * Builds the label and symbol names used in generated output by joining fixed prefixes to a name
 * or number. Some builders are extension methods on string, so callers can write
 * name.FormatVoiceLabel(); the rest are called statically.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal static class RenderFormat
    {
        public const string VoiceLabelPrefix = "@@DATAV_";
        public const string MelodyLabelPrefix = "@@DATAM_";
        public const string ActionLabelPrefix = "@@DATAA_";
        public const string PioLabelPrefix = "@@PIO_CONFIG_";
        public const string AioLabelPrefix = "@@VIO_CONFIG_";

        public static string FormatVoiceLabel(this string label)
        {
            return string.Concat(VoiceLabelPrefix, label);
        }

        public static string FormatVoiceQioLabel(this string label)
        {
            return string.Concat(VoiceLabelPrefix, label, "_QIO");
        }

        public static string FormatMelodyLabel(string label)
        {
            return string.Concat(MelodyLabelPrefix, label);
        }

        public static string FormatToneLabel(string label)
        {
            return string.Concat("@@DATAT_", label);
        }

        public static string FormatEnvelopeLabel(string label)
        {
            return string.Concat("@@DATAE_", label);
        }

        public static string FormatPathLabel(this string label)
        {
            return string.Concat("@@PATH_", label);
        }

        public static string FormatBgPathLabel(this string label)
        {
            return string.Concat("@@BGPATH_", label);
        }

        public static string FormatIrPathLabel(int code)
        {
            return string.Format("@@IR_CODE_{0}", code);
        }

        public static string FormatSentenceLabel(string label)
        {
            return string.Concat("@@SENTENCE_", label);
        }

        public static string FormatPwmLabel(string label)
        {
            return string.Concat(PioLabelPrefix, label);
        }

        public static string FormatAioLabel(string label)
        {
            return string.Concat(AioLabelPrefix, label);
        }

        /// <summary>
        /// The NA51084 and NA51089 families take the bare page number, e.g. page 3 gives "3"; every
        /// other family gets "PAGE3".
        /// </summary>
        public static string REGISTER_PAGE(ChipFamily family, int page)
        {
            if (family == ChipFamily.NA51084 || family == ChipFamily.NA51089)
                return string.Format("{0}", page);
            else
                return string.Format("PAGE{0}", page);
        }

        /// <summary>
        /// Step 5 gives "T_QC_SWITCH_TABLE_5"; unlike the other labels this one has no @@ prefix.
        /// </summary>
        internal static string SWITCH_TABLE_LABEL(int stepId)
        {
            return string.Format("T_QC_SWITCH_TABLE_{0}", stepId);
        }

        /// <summary>
        /// These are static fields rather than constants, so they cannot be used in switch cases or
        /// attribute arguments.
        /// </summary>
        public static string SUBROUTINE_PREFIX = "@@SUBROUTINE_";
        public static string TABLE_PREFIX = "@@TABLE_";
        public static string ASM_PREFIX = "@@ASM_";
        public static string LABEL_PREFIX = "@@LABEL_";

        public static string MELODYMARK_PREFIX = "@@MELODYMARK";
        public static string WAVEMARK_PREFIX = "@@WAVEMARK";

        public static string INSTRUMENT_PREFIX = "@@Instrument";

        /// <summary>
        /// Plain names without an @@ prefix, unlike the labels above.
        /// </summary>
        public static string RAMPUP_LABEL = "RAMP_UP";
        public static string RAMPDOWN_LABEL = "RAMP_DOWN";
    }
}
