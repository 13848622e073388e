/*
 * Extends the shared assembling context with the services and per-pass setup this chip family
 * needs. SetupService wraps the symbol service and registers the instruction, cheap-label and
 * reset-vector services. BeginPass uses these on pass 2 to auto-define imported symbols, restart
 * cheap-label numbering and reset the reset-vector module, so SetupService must run first. Every
 * pass then adds the CPU body symbols again, and finishing the main file lets the reset-vector
 * module complete its work before the base class does.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.BinFile;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;
using Quaneno.Assembly.Asm.TELTENIX.Parse;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Service.details;
using Quaneno.Assembly.Asm.Service.TELTENIX;
using Quaneno.Assembly.ResourceConverter.Factorys;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.TELTENIX
{
    internal class TELTENIXAssemblingContext : AssemblingContext
    {
        private TELTENIXResetVectorRelocMod resetMod;

        public TELTENIXAssemblingContext(AsmConfigImp config, IBinFileGenerator binGen)
            : base(config, binGen, new EmptyListingWriter(null))
        {
            ParserStack = new Stack<TELTENIXParser>();
            LexerStack = new Stack<TELTENIXLexer>();

            var fileFactory = FileFactoryCreator.Create(Core.ChipFamily.TELTENIX);
            fileFactory = new CachedFileFactory(fileFactory);

            FileIncluder = new TelteNixFileIncluder(this, fileFactory);
        }

        public Stack<TELTENIXLexer> LexerStack { get; private set; }

        public Stack<TELTENIXParser> ParserStack { get; private set; }

        public override void BeginPass(AsmPass pass)
        {
            if (pass == AsmPass.Pass2)
            {
                ServiceProvider.GetService<INY8LAutoImportService>().AutoDefineSymbol();
                ServiceProvider.GetService<ICheapLocalLabelService>().ResetNumber();
                
                // The module is null until SetupService has run, so this check keeps BeginPass
                // usable before setup.
                if (resetMod != null)
                {
                    resetMod.Reset();
                }
            }

            // Init runs after the base pass setup on every pass, not only the first.
            base.BeginPass(pass);
            Init();
        }

        public override void EndIfFalse()
        {
        }

        public override void EndMainFile()
        {
            if (resetMod != null)
            {
                resetMod.FinishAsmFile();
            }

            base.EndMainFile();
        }

        public override IAddress GetCurrentPc()
        {
            // A fresh address is built on each call from the generator's current address and
            // section offset.
            return new TELTENIXAddress(BinfileGenerator.GetAddr(), BinfileGenerator.GetSectionOffset());
        }

        public override void SetupService(IServiceContainer provider)
        {
            base.SetupService(provider);

            var symbolService = ServiceProvider.GetService<ISymbolService>();
            // The existing service is wrapped, not replaced, and the wrapper is registered under
            // the same interface.
            symbolService = new TELTENIXSymbolService(symbolService);

            ServiceProvider.Set<ISymbolService>(symbolService);

            var instructionService = new TELTENIXInstructionService(this);
            ServiceProvider.Set<INY8LInstructionService>(instructionService);

            ServiceProvider.Set<ICheapLocalLabelService>(new CheapLocalLabelService());
            resetMod = new TELTENIXResetVectorRelocMod(this);
            // One module instance serves as both the add-label hook and the reset-vector service.
            ServiceProvider.Set<IAddLabelHook>(resetMod);
            ServiceProvider.Set<IResetVectorRelocMod>(resetMod);
        }

        public override void StartIfFalse()
        {
        }

        private void Init()
        {
            TelteNixCpuSymbolMap symMap = new TelteNixCpuSymbolMap();
            symMap.AddSymbolTo(this);
        }
    }
}
