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
        ExpTransformFailed = (int)QcConvertInfoId.ExpTransformFailed,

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
        QioPinCountExceed


    }
}
