/*
 * Result of one encode: a message and code, any exception, string pairs, and minimum product
 * versions per tool.
 */
using Quaneno.Core;
using System;

namespace Quaneno.Audio.Encode
{
    public interface IEncodingResult
    {
        string Message { get; }
        EncodingResultCode Code { get; }
        Exception Exception { get; }
        Tuple<string, string>[] Parameter { get; }
        System.Collections.Generic.Dictionary<Quaneno.Tools.ToolId, ProductVersion> MinVersion { get; }
    }
}
