/*
 * Runs one assembly of a source file. It picks a binary generator and pass processors from the
 * configuration, builds the shared assembling context, and parses the same input stream once per
 * pass. Each pass starts with BeginPass on the context, then uses a fresh lexer and parser over a
 * rewound stream with cleared parser and lexer stacks. Only the last pass writes a listing and
 * prints the symbol, file, processor and error tables. The object output is saved only when the
 * result is successful. Any exception becomes an internal-error message unless cancellation was
 * requested.
 */
using System;
using System.IO;
using Quaneno.Assembly.Asm.BinFile;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.NY45.Instructions;
using Quaneno.Assembly.Asm.NY45.Instructions.FileInclude;
using Quaneno.Assembly.Asm.NY45.Parse;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Service.details;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.ResourceConverter.Factorys;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.NY45
{
    internal class NY45AssemblerImpl: IAssemblerImpl
    {
        /// <summary>
        /// Created anew by each TryExecute call and handed to every lexer, parser and instruction
        /// processor of the run.
        /// </summary>
        private NY45AssemblingContext _context;

        /// <summary>
        /// Wraps TryExecute so no exception escapes. A cancelled run returns an empty result with
        /// no messages. Any other failure returns a result holding only E10003 with the stack
        /// trace.
        /// </summary>
        public AssemblyResult Execute( AsmConfigImp config )
        {
            try
            {
                return TryExecute( config );
            }
            catch ( Exception e )
            {
                var result = new AssemblyResult();
                if ( config.CancelToken.IsCancellationRequested )
                {
                    return result;
                }
                result.AddMessage( new AsmMessage( MessageCode.E10003, "Internal error\r\n" + e.StackTrace ) );
                return result;
            }
        }

        public AssemblyResult TryExecute( AsmConfigImp config )
        {
            var serviceProvider = new ServiceProvider();
            var binFileGen = CreateBinFileGen( serviceProvider, config );
            // Firmware defines are merged into ExternDefinition before the context exists, because
            // the context copies ExternDefinition into the global scope on every BeginPass.
            InjectFirmwareDefine( config );
            _context = new NY45AssemblingContext( config, binFileGen );
            serviceProvider.SetAsmContext( _context );
            _context.SetupService( serviceProvider );
            binFileGen.Initial();
            // NoLinker selects absolute-address processing. The Abs processors here and in pass 2
            // pair with the Abs binary generators chosen in CreateBinFileGen.
            if ( config.NoLinker )
            {
                _context.InstructionProcessor = new Ny45AbsPass1InstructionProcessor( _context );
            }
            else
            {
                _context.InstructionProcessor = new Ny45Pass1InstructionProcessor( _context );
            }

            using ( var inputStream = config.StreamProvider.OpenInputStream() )
            {
                using ( var outputStream = config.StreamProvider.OpenListOutputStream() )
                {
                    using ( var versionOutputStream = config.StreamProvider.OpenObjectOutputStream() )
                    {
                        var source = _context.ServiceProvider.GetService<ISourceTextService>();
                        source.AddSourceFromStream( inputStream, config.AsmFileName, 1 );
                        // The stream is rewound after the source text service reads it, so the
                        // first lexer starts at the first byte.
                        inputStream.Seek( 0, SeekOrigin.Begin );

                        var lexer = new NY45Lexer( inputStream, 1, _context );
                        var parser = new NY45Parser( lexer, _context );

                        _context.BeginPass( AsmPass.PreScanMacro );
                        _context.ParserStack.Push( parser );
                        _context.LexerStack.Push( lexer );
                        parser.Parse();

                        // A cancel requested during the first pass returns the partial result
                        // before any further pass, listing or object output.
                        if ( config.CancelToken.IsCancellationRequested )
                        {
                            return _context.Result;
                        }

                        // Pass1 runs only when either prescan option is set; otherwise the
                        // PreScanMacro pass is followed directly by Pass2.
                        if ( config.PreScanMacro || config.PreScanJmpLabel )
                        {
                            _context.BeginPass( AsmPass.Pass1 );
                            inputStream.Seek( 0, SeekOrigin.Begin );
                            lexer = new NY45Lexer( inputStream, 1, _context );
                            parser = new NY45Parser( lexer, _context );
                            // Clearing the stacks drops any include-file parsers or lexers left
                            // from the previous pass before the new main-file pair is pushed.
                            _context.ParserStack.Clear();
                            _context.LexerStack.Clear();
                            _context.ParserStack.Push( parser );
                            _context.LexerStack.Push( lexer );
                            parser.Parse();
                        }

                        _context.BeginPass( AsmPass.Pass2 );

                        // The pass-2 processor replaces the pass-1 one, and the choice again
                        // follows NoLinker.
                        if ( config.NoLinker )
                        {
                            _context.InstructionProcessor = new Ny45AbsPass2InstructionProcessor( _context );
                        }
                        else
                        {
                            _context.InstructionProcessor = new NY45Pass2InstructionProcessor( _context );
                        }

                        inputStream.Seek( 0, SeekOrigin.Begin );
                        lexer = new NY45Lexer( inputStream, 1, _context );
                        parser = new NY45Parser( lexer, _context );
                        _context.ParserStack.Clear();
                        _context.LexerStack.Clear();
                        _context.ParserStack.Push( parser );
                        _context.LexerStack.Push( lexer );

                        // The listing writer is attached only now, so earlier passes write to the
                        // empty writer set in the context constructor and only Pass2 fills the
                        // listing. With no list stream the empty writer stays.
                        if ( outputStream != null )
                        {
                            var listingWriter = new StreamWriter( outputStream );
                            _context.ListingWriter = new ListingWriter( listingWriter, source, config );
                        }

                        parser.Parse();

                        // A missing END is reported only in NoLinker mode, and only when the run
                        // has no errors yet and was not cancelled.
                        if ( !_context.FoundEnd && _context.Result.Success && config.NoLinker )
                        {
                            if ( !config.CancelToken.IsCancellationRequested )
                            {
                                _context.AddMessage( MessageCode.E00161 );
                            }
                        }

                        // The tables go to the listing in this order after Pass2. ROM usage goes
                        // to its own stream, and only for NoLinker builds.
                        _context.PrintSymbols();
                        _context.PrintFileList();
                        _context.PrintProcessorInfo();
                        _context.PrintErrList();
                        if ( config.NoLinker )
                        {
                            _context.PrintRomUsage();
                        }

                        // The object is saved only when no error was recorded, so a failed
                        // assembly leaves the opened object stream without generator output.
                        if ( _context.Result.Success )
                        {
                            _context.BinfileGenerator.Save( versionOutputStream );
                        }
                    }
                }
            }

            // The configuration's IcBody and T9xFile are copied into the result only on this
            // normal path; the early cancel return skips it.
            _context.Result.IcBody = config.IcBody;
            _context.Result.T9xFile = config.T9xFile;
            return _context.Result;
        }

        /// <summary>
        /// Loads firmware predefines only when CbPredefine is on and a CB file name is given. Each
        /// entry overwrites any ExternDefinition with the same key. __nyasm_ver__ is added only
        /// after a successful load, as major * 1000 + minor, so version 2.5 gives 2005.
        /// </summary>
        private void InjectFirmwareDefine( AsmConfigImp config )
        {
            if ( false == config.CbPredefine || config.CbFileName == null )
            {
                return;
            }

            var defines = FirmwarePredefine.FromCbFile( config.CbFileName );
            if ( defines == null )
            {
                return;
            }

            foreach ( var def in defines )
            {
                config.ExternDefinition[def.Key] = def.Value;
            }

            if ( config.NYASM_Version != null )
            {
                config.ExternDefinition["__nyasm_ver__"] = config.NYASM_Version.MajorNumber * 1000 + config.NYASM_Version.MinorNumber;
            }
        }

        /// <summary>
        /// Chooses among four generators by NoLinker (Abs generators or bin-file ones) and by
        /// GenerateDebugInfo. Each is wrapped in IgnoreCaseBinGen, and PrintRomUsage in the context
        /// unwraps that layer again.
        /// </summary>
        private IBinFileGenerator CreateBinFileGen( IServiceProvider provider, AsmConfigImp config )
        {
            if ( config.NoLinker )
            {
                if ( config.GenerateDebugInfo )
                {
                    return new IgnoreCaseBinGen( new DebugAbsBinGen( provider, config, WordLength.Word ) );
                }
                else
                {
                    return new IgnoreCaseBinGen( new NoDebugAbsBinGen( provider, config, WordLength.Word ) );
                }
            }
            else
            {
                if ( config.GenerateDebugInfo )
                {
                    return new IgnoreCaseBinGen( new DebugBinFile( provider, config, WordLength.Word ) );
                }
                else
                {
                    return new IgnoreCaseBinGen( new NoDebugBinFile( provider, config, WordLength.Word ) );
                }
            }
        }
    }
}
