/*
 * Holds the options for one assembler run and turns them into open file streams. Output names are
 * derived when not set: the object file from the source name, and the listing from the object
 * name. Setting only the source therefore yields the whole set of names. OpenStream opens the
 * source and creates the listing, object and, with NoLinker, ROM usage files. Messages and
 * progress reach subscribers through the OnAsmMessage and OnProgressChanged relays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaneno.Assembly.Service;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Configs
{
    public class AsmConfig : IAsmConfig
    {
        private string _listingFileName;
        private string _objectFileName;

        /// <summary>
        /// Only the source path is needed. Listing starts on, debug info off, IcBody at
        /// MaskRomId.INVALID, and HostTool and ClientName empty.
        /// </summary>
        public AsmConfig(string source)
        {
            this.AsmFileName = source;
            this.ExternDefinition = new Dictionary<string, int>();
            this.IcBody = MaskRomId.INVALID;
            this.HostTool = string.Empty;
            this.ClientName = string.Empty;
            this.GenerateListing = true;
            this.GenerateDebugInfo = false;
        }

        public string ListingFileName
        {
            get
            {
                // An unset or empty value falls back to the object file name with extension lst,
                // so renaming the object moves the listing too. For example, source prog.asm gives
                // prog.o, and that gives prog.lst.
                if (string.IsNullOrEmpty(this._listingFileName))
                {
                    return Path.ChangeExtension(this.ObjectFileName, "lst");
                }

                return this._listingFileName;
            }

            set
            {
                this._listingFileName = value;
            }
        }

        public string ObjectFileName
        {
            get
            {
                if (string.IsNullOrEmpty(this._objectFileName))
                {
                    // Path.ChangeExtension accepts the extension with or without its dot, so
                    // prog.asm becomes prog.o. A name set explicitly always wins.
                    return Path.ChangeExtension(this.AsmFileName, ".o");
                }

                return this._objectFileName;
            }

            set
            {
                this._objectFileName = value;
            }
        }

        public string CbFileName { get; set; }

        /// <summary>
        /// The private setter keeps one dictionary for the object's life, so callers add entries to
        /// it rather than replace it.
        /// </summary>
        public Dictionary<string, int> ExternDefinition { get; private set; }

        public bool GenerateListing { get; set; }

        public bool NoLinker { get; set; }

        public bool UnlockRsvMem { get; set; }

        public bool NoCfgBlk { get; set; }

        public bool PreScanMacro { get; set; }

        public string NYASM_Company { get; set; } = "Quaneno Technology Co., Ltd.";

        public string NYASM_Name { get; set; } = "NYASM";

        public ProductVersion NYASM_Version { get; set; } = new ProductVersion("2", "44", "0", "00");

        public IErrorMessageService ErrorMessageService { get; set; }

        public int DebugInfoFormat { get; set; } = 1;

        /// <summary>
        /// Folders searched for included files that are not found beside the source file.
        /// </summary>
        public List<string> IncludeSearchDir { get; } = new List<string>();

        /// <summary>
        /// Message codes that are dropped instead of reported.
        /// </summary>
        public List<int> DisableWarning { get; } = new List<int>();

        public bool PackageTestMode { get; set; }

        public bool ProgramChecksum { get; set; }

        public bool IxbeZo_OptimizeMPG { get; set; }

        public bool CbPredefine { get; set; }

        public CancellationToken CancelToken { get; set; } = CancellationToken.None;

        public IDictionary<string, int> GetExternDefinition()
        {
            // Returns the same dictionary, not a copy, so changes made through it show in
            // ExternDefinition.
            return this.ExternDefinition;
        }

        IAsmStream IAsmConfig.OpenStream()
        {
            string romFileName = null;
            // A ROM usage file is made only when linking is skipped, named after the object file
            // with extension .rom.
            if (this.NoLinker)
            {
                romFileName = Path.ChangeExtension(this.ObjectFileName, ".rom");
            }

            // No listing file is made when the listing is switched off.
            var listingFileName = this.GenerateListing ? this.ListingFileName : null;
            return new FileAsmStream(this.AsmFileName, this.ObjectFileName, listingFileName, romFileName);
        }

        void IAsmConfig.DeleteObjectFile()
        {
            // Checking first means a missing object file is not an error.
            if (File.Exists(this.ObjectFileName))
            {
                File.Delete(this.ObjectFileName);
            }
        }

        public event EventHandler<AsmProgressArg> ProgressChanged;

        public bool GenerateDebugInfo { get; set; }

        public bool FullList { get; set; }

        public MaskRomId IcBody { get; set; }

        public string AsmFileName { get; private set; }

        public string ClientName { get; set; }

        public string HostTool { get; set; }

        void IAsmConfig.OnAsmMessage(object sender, IAsmMessage message)
        {
            // With no subscribers the message is dropped; otherwise it is wrapped in an
            // AsmMessageArg.
            if (this.AsmMessage != null)
            {
                this.AsmMessage(sender, new AsmMessageArg(message));
            }
        }

        void IAsmConfig.OnProgressChanged(object sender, AsmProgressArg args)
        {
            // With no subscribers the progress report is dropped.
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(sender, args);
            }
        }

        public event EventHandler<AsmMessageArg> AsmMessage;

        /// <summary>
        /// Owns the up to four streams of one run; disposing it closes them all.
        /// </summary>
        private class FileAsmStream : IAsmStream
        {
            public FileAsmStream(string asmFileName, string objectFileName, string listingFileName, string romFileName)
            {
                try
                {
                    // The source is opened first, so a missing source throws before any output
                    // file is created or truncated.
                    this.InputStream = new FileStream(asmFileName, FileMode.Open, FileAccess.Read);
                    if (!string.IsNullOrEmpty(listingFileName))
                    {
                        // FileMode.Create truncates an existing file of the same name, as do the
                        // two creates below.
                        this.ListStream = new FileStream(listingFileName, FileMode.Create, FileAccess.ReadWrite);
                    }
                    this.OutputStream = new FileStream(objectFileName, FileMode.Create, FileAccess.ReadWrite);
                    if (!string.IsNullOrEmpty(romFileName))
                    {
                        this.RomUsageStream = new FileStream(romFileName, FileMode.Create, FileAccess.ReadWrite);
                    }
                }
                catch
                {
                    // Closes the streams opened before the failure, then rethrows the original
                    // exception to the caller.
                    this.Dispose();
                    throw;
                }
            }

            /// <summary>
            /// Closes each stream that is present and sets it to null. A second call, or a call
            /// from the constructor when some streams were never opened, therefore has nothing more
            /// to close.
            /// </summary>
            public void Dispose()
            {
                if (this.InputStream != null)
                {
                    this.InputStream.Close();
                }

                this.InputStream = null;

                if (this.OutputStream != null)
                {
                    this.OutputStream.Close();
                }

                this.OutputStream = null;

                if (this.ListStream != null)
                {
                    this.ListStream.Close();
                }

                this.ListStream = null;

                if (this.RomUsageStream != null)
                {
                    this.RomUsageStream.Close();
                }

                this.RomUsageStream = null;
            }

            public Stream InputStream { get; private set; }

            public Stream OutputStream { get; private set; }

            /// <summary>
            /// Null when no listing file name was given.
            /// </summary>
            public Stream ListStream { get; private set; }

            /// <summary>
            /// Null unless a ROM file name was given, which AsmConfig does only with NoLinker.
            /// </summary>
            public Stream RomUsageStream { get; private set; }
        }
    }
}
