/*
 * Supplies an assembler configuration over caller-owned streams instead of files. OpenStream hands
 * the input, output and listing streams and the current RomUsageStream to a private holder whose
 * Dispose does nothing, so the caller keeps ownership and must close them. GetExternDefinition
 * returns the same live dictionary that AddDefine fills. Messages and progress are raised through
 * the public events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Configs
{
    public class AsmStreamConfig : IAsmConfig
    {
        private readonly Stream _input;
        private readonly Stream _output;
        private readonly Stream _listing;

        /// <summary>
        /// The listing stream is optional. CbFileName is left null and the option flags start
        /// false.
        /// </summary>
        public AsmStreamConfig(Stream input, Stream output, Stream listing = null)
        {
            _input = input;
            _output = output;
            _listing = listing;
            AsmFileName = "noname.asm";
            IcBody = (MaskRomId)(-1);
            ClientName = "";
            HostTool = "";
        }

        public bool GenerateDebugInfo { get; set; }
        public bool FullList { get; set; }
        public MaskRomId IcBody { get; set; }
        public string AsmFileName { get; set; }
        public string ClientName { get; set; }
        public string CbFileName { get; set; }
        public string HostTool { get; set; }
        public bool NoLinker { get; set; }
        public bool UnlockRsvMem { get; set; }
        public bool NoCfgBlk { get; set; }
        public bool PreScanMacro { get; set; }

        IDictionary<string, int> IAsmConfig.GetExternDefinition()
        {
            return _externalDefinition;
        }

        public Stream RomUsageStream { get; set; }

        /// <summary>
        /// Reads RomUsageStream at each call, so it must be set before opening for ROM usage output
        /// to reach that stream set.
        /// </summary>
        IAsmStream IAsmConfig.OpenStream()
        {
            return new AsmStream(_input, _output, _listing, RomUsageStream);
        }

        /// <summary>
        /// Nothing to delete: output goes to the caller's stream, not to a file.
        /// </summary>
        void IAsmConfig.DeleteObjectFile()
        {
        }

        public event EventHandler<AsmProgressArg> ProgressChanged;

        void IAsmConfig.OnAsmMessage(object sender, IAsmMessage message)
        {
            // Each message is wrapped in a new AsmMessageArg; with no subscriber it is dropped.
            if (AsmMessage != null)
            {
                AsmMessage.Invoke(sender, new AsmMessageArg(message));
            }
        }

        public void OnProgressChanged(object sender, AsmProgressArg args)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged.Invoke(sender, args);
            }
        }

        private class AsmStream : IAsmStream
        {
            public AsmStream(Stream input, Stream output, Stream list, Stream rom)
            {
                InputStream = input;
                OutputStream = output;
                ListStream = list;
                RomUsageStream = rom;
            }

            public void Dispose()
            {
                
            }

            public Stream InputStream { get; private set; }

            public Stream OutputStream { get; private set; }

            public Stream ListStream { get; private set; }
            public Stream RomUsageStream { get; private set; }
        }

        private readonly Dictionary<string, int> _externalDefinition = new Dictionary<string, int>();

        public void AddDefine(string key, int value)
        {
            // Uses indexer assignment, so adding a key twice keeps the later value instead of
            // throwing.
            _externalDefinition[key] = value;
        }

        public event EventHandler<AsmMessageArg> AsmMessage;
    }
}
