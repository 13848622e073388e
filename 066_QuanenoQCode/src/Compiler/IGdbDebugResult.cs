/*
 * Debug-build result that maps generated code back to user source and lists user code files and
 * variables.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IGdbDebugResult : ILineNumberMapping, IExtraResult
    {
        IEnumerable<String> UserCodeFileNames { get; }
        IEnumerable<GdbVariable> UserVariables { get; }
        /// <summary>
        /// Returns false when no source location is known for that generated file and line.
        /// </summary>
        bool TryGetSourceLocation(String file, Int32 line, out ITextLocation sourceLocation);
        bool TryGetSourceLocationFromFunctionState(String functionName, Int32 stateNumber, out ITextLocation qcLocation);

        Int32 FwTaskCount { get; }
    }
}
