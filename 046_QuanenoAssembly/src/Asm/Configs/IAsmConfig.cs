/*
 * Read-only view of the assembler options that the assembler core consumes, plus two handler
 * delegate types. OpenStream hands back an IAsmStream that owns the input, output, listing and ROM
 * usage streams, and the caller must dispose it. The On methods let the core raise the
 * ProgressChanged and AsmMessage events from outside the implementing class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Configs
{
    public delegate void AssemblyMessageHandler(IAsmMessage message);

    public delegate void AssemblyProgressHandler(string currentFileName, int lineCount, double percentage);

    public interface IAsmConfig
    {
        bool GenerateDebugInfo { get; }

        bool FullList { get; }

        MaskRomId IcBody { get; }

        string AsmFileName { get; }

        string ClientName { get; }

        string CbFileName { get; }

        string HostTool { get; }

        bool NoLinker { get; }

        bool UnlockRsvMem { get; }

        bool NoCfgBlk { get; }

        bool PreScanMacro { get; }

        IDictionary<string, int> GetExternDefinition();

        IAsmStream OpenStream();

        void DeleteObjectFile();

        event EventHandler<AsmProgressArg> ProgressChanged;

        void OnProgressChanged(object sender, AsmProgressArg args);

        event EventHandler<AsmMessageArg> AsmMessage;

        void OnAsmMessage(object sender, IAsmMessage message);
    }

    public interface IAsmStream : IDisposable
    {
        Stream InputStream { get; }

        Stream OutputStream { get; }

        Stream ListStream { get; }

        Stream RomUsageStream { get; }
    }
}
