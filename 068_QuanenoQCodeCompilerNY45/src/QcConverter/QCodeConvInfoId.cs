using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.Tools;
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    /// <summary>
    /// Message ids and their default severities. The first value is tied to the shared
    /// QcConvertInfoId, and the rest follow it in order, so inserting an entry shifts every later
    /// value.
    /// </summary>
    internal enum QCodeConvInfoId
    {
        /// <summary>
        /// QCode converter encountered unexpected error.
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Error)]
        ExpTransformFailed = (int)Quaneno.QCode.Compiler.QCodeConvInfoId.NO_CONVINFO,

        /// <summary>
        /// QCode converter not support removing block '{0}'.
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        NotSupportedRemoveSection ,

        /// <summary>
        /// QCode converter not support removing {0}.
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        NotSupportedRemovePath,

        /// <summary>
        /// QCode command cannot be transformed "{0}".
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        NotSupportedRemoveCommand,

        /// <summary>
        /// Changed {0} from to {1}
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Information)]
        OptionChanged,

        /// <summary>
        /// Removed {0} 
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        OptionRemoved,

        /// <summary>
        /// Formula Output State "{0}" cannot be transformed 
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        OutputStateFomula,

        /// <summary>
        /// Play V with speed cannot be transformed 
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        PlayVWithSpeedNotSupported,

        /// <summary>
        /// QIO can output to two voice channels but plus command "second output" exist
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Information)]
        NotSupportSecondVoiceChannelOutput,

         /// <summary>
        /// Total QIO pin count + number of action channel in C should less than 20
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        QioPinCountExceed,

        /// <summary>
        /// A symbol uses a pin that the conversion moved.
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        INFO_SYMBOL_USE_REMAPPED_PIN = (int)Quaneno.QCode.Compiler.QCodeConvInfoId.QCCONVERT_SYMBOL_EXPANDED,

        /// <summary>
        /// A wave mark name is also an action mark name, so it is changed.
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Information)]
        WAVEMARK_NAME_ALREADY_IN_ACIONMARK_SO_MODIFIED = (int)Quaneno.QCode.Compiler.QCodeConvInfoId.QCCONVERT_WAVEMARK_ACTIONMARK_CONFLICT,

        /// <summary>
        /// Wave mark "{0}" is renamed to "{1}".
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Warning)]
        INFO_WAVEMARK_NEW_NAME = (int)Quaneno.QCode.Compiler.QCodeConvInfoId.QCCONVERT_WAVEMARK_STATE_RENAME,

        /// <summary>
        /// Wave marks stay as they are, since QIO is not converted to VIO.
        /// </summary>
        [SeverityInfo(QcConvertMessageSeverity.Information)]
        INFO_ALREADY_HAS_WAVE_MARK = (int)Quaneno.QCode.Compiler.QCodeConvInfoId.QCCONVERT_WAVEMARK_WITHOUT_QIO,
    }

    /// <summary>
    /// The severity a message id is reported with by default.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    internal sealed class SeverityInfoAttribute : System.Attribute
    {
        public SeverityInfoAttribute(QcConvertMessageSeverity severity)
        {
            this.Severity = severity;
        }

        public QcConvertMessageSeverity Severity { get; private set; }
    }

    internal static class QcConvertMessageCollectorExtensions
    {
        /// <summary>
        /// Adds a message by its NY4/NY5 id, which has the value of the shared id with the same
        /// message.
        /// </summary>
        public static void Add(this IQcConvertMessageCollector ec, Quaneno.Core.ITextLocation location, QcConvertMessageSeverity severity, QCodeConvInfoId id, params object[] args)
        {
            ec.Add(location, severity, (Quaneno.QCode.Compiler.QCodeConvInfoId)(int)id, args);
        }
    }
}
