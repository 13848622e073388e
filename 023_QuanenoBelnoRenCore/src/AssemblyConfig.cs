/*
 * Collects the settings for one Nyasm assembler run and turns them into a NyasmInvokeParameter.
 * The entry file, client name, application name and checksum flag are combined with fixed options:
 * RIFF output on, program checksum off, dialog and HTML off, and warning 205 suppressed.
 * Diagnostics reach ErrorOrWarning subscribers through that parameter.
 */
using System;
using Quaneno.Tools.Nyasm;

namespace Quaneno.BelnoRen.Core
{
    internal class AssemblyConfig
    {
        public string ExternChunkFile { get; set; }

        public string ApplicationName;

        public string ClientName;

        public bool CodeChecksum;

        public string EntryFileName;

        public AssemblyConfig(string asmFile, string clientName, string hostTool)
        {
            EntryFileName = asmFile;
            ClientName = clientName;
            ApplicationName = hostTool;
        }

        public event EventHandler<NyasmConsoleError> ErrorOrWarning;

        public void OnErrorOrWarning(NyasmConsoleError e)
        {
            ErrorOrWarning?.Invoke(this, e);
        }

        public NyasmInvokeParameter ToToolsParameter()
        {
            var param  = new NyasmInvokeParameter(EntryFileName, ClientName, ApplicationName)
                         {
                             CodeChecksum = CodeChecksum,
                             ProgramChecksum = false,
                             OutputRiff = true,
                             ShowDialog = false,
                             GenerateHtml = false,
                             DisableWarning = { 205 },
                         };

            if (ErrorOrWarning != null)
            {
                // Only the handlers subscribed at this moment are added, so anything subscribing
                // to this config after ToToolsParameter runs is not attached to the returned
                // parameter.
                param.ErrorOrWarning += ErrorOrWarning;
            }

            return param;
        }
    }
}
