/*
 * Collects converter messages, each built from a location, a severity, a QCodeConvInfoId and extra
 * arguments, and exposes them as a sequence.
 */
using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.QCode.Compiler.QcConverter
{
    /// <summary>
    /// QCode 转换消息收集
    /// </summary>
    interface IQcConvertMessageCollector
    {
        void Add(ITextLocation location,QcConvertMessageSeverity severity,QCodeConvInfoId id, params object[] args);

        IEnumerable<QcConvertMessage> Messages { get; }
    }
}
