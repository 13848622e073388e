/*
 * Drives one assembly run. Execute builds the service provider, the binary file generator and the
 * assembling context, wires them together and then runs the passes. Exceptions thrown while the
 * passes run become an E10003 result that carries the stack trace. Each pass re-reads the same
 * source stream from the start. A pre-scan pass always runs, pass 1 runs only when the
 * configuration sets PreScanMacro, and pass 2 switches to the pass-2 instruction processor and the
 * real listing writer. The object file is saved only when the result reports success.
 */
using System;
using System.IO;
using Quaneno.Assembly.Asm.BinFile;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;
using Quaneno.Assembly.Asm.TELTENIX.Parse;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.ResourceConverter.Factorys;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.TELTENIX
{
    internal class TELTENIXAssemblerImpl : IAssemblerImpl
    {
        private TELTENIXAssemblingContext _context;

        public AssemblyResult Execute(AsmConfigImp config)
        {
            ServiceProvider serviceProvider = new ServiceProvider();

            IBinFileGenerator binGen = CreateBinGen(serviceProvider, config);

            _context = new TELTENIXAssemblingContext(config, binGen);
            // The provider and the context refer to each other, so the provider is given the
            // context before SetupService registers the context-specific services.
            serviceProvider.SetAsmContext(_context);
            _context.SetupService(serviceProvider);

            binGen.Initial();
            
            try
            {
                // Only failures inside TryExecute are caught; errors during the setup above
                // propagate to the caller.
                return TryExecute(config);
            }
            catch (Exception e)
            {
                AssemblyResult result = new AssemblyResult();
                result.AddMessage(new Messages.AsmMessage(MessageCode.E10003, "Internal error\r\n" + e.StackTrace));
                return result;
            }
        }

        private IBinFileGenerator CreateBinGen(IServiceProvider provider, AsmConfigImp config)
        {
            IBinFileGenerator infileGen;
            // The debug-info setting decides the generator type, and both are built for byte-sized
            // words.
            if (config.GenerateDebugInfo)
            {
                infileGen = new DebugBinFile(provider, config, WordLength.Byte);
            }
            else
            {
                infileGen = new NoDebugBinFile(provider, config, WordLength.Byte);
            }

            return new IgnoreCaseBinGen(infileGen);
        }

        private AssemblyResult TryExecute(AsmConfigImp config)
        {
            using (Stream srcStream = config.StreamProvider.OpenInputStream())
            using (Stream listingStream = config.StreamProvider.OpenListOutputStream())
            using (Stream objectStream = config.StreamProvider.OpenObjectOutputStream())
            {
                _context.InstructionProcessor = new TelteNixPass1InstructionProcessor(_context);

                var textService = _context.ServiceProvider.GetService<ISourceTextService>();

                // Reading the source into the text service moves the stream position, hence the
                // seek back to the start before the first parse.
                textService.AddSourceFromStream(srcStream, config.AsmFileName, 1);             //pre parse                
                srcStream.Seek(0, SeekOrigin.Begin);
                _context.BeginPass(AsmPass.PreScanMacro);
                TELTENIXParser pre = new TELTENIXParser(new TELTENIXLexer(srcStream, 1, _context), _context);
                pre.Parse();
                _context.EndMainFile();

                if (config.PreScanMacro)
                {
                    _context.BeginPass(AsmPass.Pass1);                              //pass 1
                    srcStream.Seek(0, SeekOrigin.Begin);
                    TELTENIXParser pass1 = new TELTENIXParser(new TELTENIXLexer(srcStream, 1, _context), _context);
                    pass1.Parse();
                    _context.EndMainFile();
                }

                _context.BeginPass(AsmPass.Pass2);                              //pass 2                  
                srcStream.Seek(0, SeekOrigin.Begin);

                // The processor is swapped only here, so the pre-scan pass and pass 1 share the
                // pass-1 processor.
                _context.InstructionProcessor = new TelteNixPass2InstructionProcessor(_context);

                StreamWriter listingWriter = null;

                // Without a listing stream, the context keeps the writer it was given at
                // construction.
                if (listingStream != null)
                {
                    listingWriter = new StreamWriter(listingStream);
                    _context.ListingWriter = new ListingWriter(listingWriter, textService, config);
                }

                TELTENIXParser pass2 = new TELTENIXParser(new TELTENIXLexer(srcStream, 1, _context), _context);
                pass2.Parse();
                _context.EndMainFile();

                _context.PrintFileList();
                _context.PrintErrList();

                if (listingWriter != null)
                {
                    listingWriter.Flush();
                }

                if (_context.Result.Success)
                {
                    _context.BinfileGenerator.Save(objectStream);
                }
            }

            return _context.Result;
        }
    }
}
