/*
 * Declares the internal encoder contract. Encode takes a configuration and returns a result with a
 * success flag, a message, a result code, any exception, string pairs, and a minimum
 * ProductVersion per ToolId.
 */
using Quaneno.Action.Collection;
using Quaneno.Core;
using Quaneno.Signal;
using System;

namespace Quaneno.Action
{
    using System.Collections.Generic;
    using Quaneno.Tools;

    internal interface IActionEncoder
    {
        IActionEncodingResult Encode(IActionEncodingConfigure iconfigure);
    }

    public interface IActionEncodingResult
    {
        bool Success { get; }
        string Message { get; }
        ActionEncodingResultCode Code { get; }
        Exception Exception { get; }
        Tuple<string, string>[] Parameter { get; }
        Dictionary<ToolId, ProductVersion> MinVersion { get; }
    }
}
