/*
 * Holds the per-run state that every pass, parser and lexer shares: the parser and lexer stacks
 * for include files, the running number for cblock items, the depth of false conditional sections,
 * and the chip-dependent services. BeginPass resets this state and re-adds the external and chip
 * predefined constants before each pass. The chip is applied either from the configuration in
 * SetupService or later from the source through SetIcBody. Whichever comes first creates the file
 * includer, instruction fixer and instruction service, and later calls leave them in place. After
 * the last pass the Print methods write symbol, processor and ROM usage reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.NY45.Parse;
using Quaneno.Assembly.Asm.NY45.Statements;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Service.details;
using Quaneno.Assembly.Asm.Service.details.AbsInstValidate;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Service;
using Quaneno.Core;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.ResourceConverter.Factorys;
using Quaneno.Assembly.Asm.BinFile;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.NY45.Instructions;
using Quaneno.Assembly.Asm.NY45.Instructions.FileInclude;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.NY45.Expressions;
using Quaneno.Util;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.NY45
{
    internal sealed class NY45AssemblingContext: AssemblingContext
    {
        #region private member variable

        /// <summary>
        /// Next value given to a cblock item without an explicit number. StartCblock sets it and
        /// each AddCblockItem advances it.
        /// </summary>
        private int _cblockNumber;
        /// <summary>
        /// Count of nested false conditional sections whose lexer state is still pushed; EndIfFalse
        /// never takes it below zero.
        /// </summary>
        private int _ifFalseLevel;

        #endregion

        /// <summary>
        /// Listing output starts on an empty writer; TryExecute swaps in a real one before Pass2
        /// when a list stream exists.
        /// </summary>
        public NY45AssemblingContext( AsmConfigImp config, IBinFileGenerator binGen )
            : base( config, binGen, new EmptyListingWriter( null ) )
        {
            ParserStack = new Stack<NY45Parser>();
            LexerStack = new Stack<NY45Lexer>();
            Xjmp = new Ny45Xjmp( this );
        }

        #region public member variable

        public bool FoundEnd { get; set; }

        public Stack<NY45Lexer> LexerStack { get; set; }
        public Stack<NY45Parser> ParserStack { get; set; }

        public Ny45Xjmp Xjmp
        {
            get; set;
        }

        /// <summary>
        /// Defines name as a constant with the given value truncated toward zero, and continues
        /// numbering after it. An item given 5 or 5.7 makes the next unnumbered item 6.
        /// </summary>
        public void AddCblockItem( ISrcLoc srcLoc, string name, double number )
        {
            var constantStatement =
                new NY45ConstantStatement( srcLoc, name,
                    new NY45NumberExpression( srcLoc, (int)number ) );
            DoStatement( constantStatement );
            _cblockNumber = (int)( number + 1 );
        }

        /// <summary>
        /// Gives name the current counter value, then advances it. After StartCblock at 0x20, two
        /// items get 0x20 and 0x21.
        /// </summary>
        public void AddCblockItem( ParsingLocation srcLoc, string name )
        {
            var constantStatement =
                new NY45ConstantStatement( srcLoc, name, new NY45NumberExpression( srcLoc, _cblockNumber ) );
            DoStatement( constantStatement );
            _cblockNumber += 1;
        }

        /// <summary>
        /// Code spans are cleared only at Pass1 and PreScanJumpLabel, not at PreScanMacro or Pass2.
        /// The RISC instruction service is looked up on each pass and skipped when none is
        /// registered.
        /// </summary>
        public override void BeginPass( AsmPass pass )
        {
            base.BeginPass( pass );
            if ( pass == AsmPass.Pass1 ||
                pass == AsmPass.PreScanJumpLabel )
            {
                ServiceProvider.GetService<ICodeSpanService>().Clear();
            }

            var risc = ServiceProvider.GetService<IRiscInstructionService>();
            if ( null != risc )
            {
                risc.BeginPass( pass );
            }
            // Reset runs after the base pass switch and the service notifications, and re-adds the
            // predefined symbols for the new pass.
            Reset();
        }

        /// <summary>
        /// Undoes one StartIfFalse by popping the top lexer's state; calls with no open false
        /// section are ignored.
        /// </summary>
        public override void EndIfFalse()
        {
            if ( _ifFalseLevel > 0 )
            {
                LexerStack.Peek().PopState();
                _ifFalseLevel--;
            }
        }

        /// <summary>
        /// Pops the include file's parser and lexer after the base handling, so the tops of both
        /// stacks return to the including file.
        /// </summary>
        public override void EndIncludeFile()
        {
            base.EndIncludeFile();
            ParserStack.Pop();
            LexerStack.Pop();
        }

        /// <summary>
        /// Discards every state pushed above the innermost macro expansion, then pushes that
        /// expansion state back so it stays on top of the scope.
        /// </summary>
        public void EndMacroExpansion()
        {
            IState state = Scope.PopState();
            while ( false == ( state is MacroExpansionState ) )
            {
                state = Scope.PopState();
            }
            Scope.PushState( state );
        }

        /// <summary>
        /// In Pass2 the absolute instruction validation service finishes before the base main-file
        /// handling; earlier passes skip it.
        /// </summary>
        public override void EndMainFile()
        {
            if ( Pass == AsmPass.Pass2 )
            {
                ServiceProvider.GetService<AbsoluteInstValidateService>().Finish();
            }
            base.EndMainFile();
        }

        /// <summary>
        /// In NoLinker mode the generator address is halved into an absolute address, so 0x200
        /// gives 0x100. Otherwise the raw address and the current section offset form an
        /// NY45Address.
        /// </summary>
        public override IAddress GetCurrentPc()
        {
            if ( Config.NoLinker )
            {
                return new Ny45AbsAddress( BinfileGenerator.GetAddr() / 2 );
            }
            return new NY45Address( BinfileGenerator.GetAddr(), BinfileGenerator.GetSectionOffset() );
        }

        public void PrintProcessorInfo()
        {
            var printer = new Ny45ProcessorPrinter( ListingWriter );
            printer.Print( Config.IcBody );
        }

        /// <summary>
        /// Only absolute generators carry a ROM map, so the IgnoreCaseBinGen wrapper from
        /// CreateBinFileGen is peeled off one level first. Nothing is printed for other generators
        /// or when no ROM usage stream is provided.
        /// </summary>
        public void PrintRomUsage()
        {
            var binGen = BinfileGenerator;
            if ( binGen is IgnoreCaseBinGen )
            {
                binGen = ( (IgnoreCaseBinGen)binGen ).Target;
            }

            if ( binGen is AbstractAbsBinGen absBinGen )
            {
                using ( var output = Config.StreamProvider.OpenRomUsageOutputStream() )
                {
                    if ( null != output )
                    {
                        absBinGen.Rom.Print( Config, output );
                    }
                }
            }
        }

        /// <summary>
        /// Labels are listed only in NoLinker mode. The visitor collects symbols from the scope
        /// before PrintBody writes them sorted.
        /// </summary>
        public void PrintSymbols()
        {
            var showLabel = Config.NoLinker;
            var printer = new Ny45SymbolPrinter( ListingWriter, showLabel );
            printer.PrintHeader();
            Scope.VisitSymbols( printer );
            printer.PrintBody();
            printer.PrintFooter();
        }

        /// <summary>
        /// Applies a chip named in the source. An unknown name gives E00140. A known chip that
        /// differs from a configured body other than -1 gives E00141 naming the configured body.
        /// Either error cancels the run before anything is applied.
        /// </summary>
        public void SetIcBody( ISrcLoc srcLoc, string icname )
        {
            var icProfile = MicronChipManager.GetChip( icname );
            if ( null != icProfile &&
                Config.IcBody != (MaskRomId)( -1 ) &&
                Config.IcBody != icProfile.Body )
            {
                InternalCancel();
                AddMessage( srcLoc, MessageCode.E00141, EnumEx.GetDescription( Config.IcBody ) );
                return;
            }

            if ( null == icProfile )
            {
                InternalCancel();
                AddMessage( srcLoc, MessageCode.E00140 );
                return;
            }

            // The instruction processor gets the chip first. The private overload then sets up
            // services, and it does nothing if a chip was already applied.
            InstructionProcessor.SetIcBody( srcLoc, icProfile );
            SetIcBody( icProfile, ServiceProvider );
        }

        /// <summary>
        /// When the configuration's IcBody is not -1, the chip's services are set up at once
        /// instead of waiting for the source. PackageTestMode registers the family's reset vector
        /// modifier, and NoLinker adds the absolute validation rules.
        /// </summary>
        public override void SetupService( IServiceContainer provider )
        {
            base.SetupService( provider );
            if ( Config.IcBody != (MaskRomId)( -1 ) )
            {
                var icProfile = MicronChipManager.GetChip( Config.IcBody );
                SetIcBody( icProfile, provider );
                if ( Config.PackageTestMode )
                {
                    provider.Set<IResetVectorMod>( CreateResetVectorMod( icProfile.MaskRom.Family ) );
                }

                if ( Config.NoLinker )
                {
                    var validateSvc = provider.GetService<AbsoluteInstValidateService>();
                    // One accumulator-guessing rule is passed to the LVR-disable rule and is also
                    // registered as a rule of its own.
                    var accRule = new NY8GuessAccRule();

                    validateSvc.AddRule( new JumpIntoCodeSpanRule( this ) );
                    validateSvc.AddRule( new JumpToIllegalAddressRule( this ) );
                    // NY8A and NY8B chips with a 14-bit ROM bus get the full rule set. Other bus
                    // widths of these families get only the sleep/nop rule, and other families
                    // only the two jump rules.
                    if ( icProfile.MaskRom.Family == ChipFamily.NY8A ||
                        icProfile.MaskRom.Family == ChipFamily.NY8B )
                    {
                        if ( icProfile.MaskRom.RomBusWidth == 14 )
                        {
                            validateSvc.AddRule( new NY8LvrDisableRule( this, accRule ) );
                            validateSvc.AddRule( new NY8SfunrRule( this ) );
                            validateSvc.AddRule( new NY8OsccalRule( this ) );
                            validateSvc.AddRule( new NY8AddFollowWithDaaRule( this ) );
                            validateSvc.AddRule( new NY8_10bitTimerRule( this ) );
                            validateSvc.AddRule( accRule );
                        }
                        else
                        {
                            validateSvc.AddRule( new NY8SleepNopRule( this ) );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the counter; the fractional part of startNumber is dropped.
        /// </summary>
        public void StartCblock( ISrcLoc srcLoc, double startNumber )
        {
            _cblockNumber = (int)startNumber;
        }

        /// <summary>
        /// Switches the current lexer into its false-section state and counts the level so
        /// EndIfFalse can pop it.
        /// </summary>
        public override void StartIfFalse()
        {
            LexerStack.Peek().BeginIfFalse();
            _ifFalseLevel++;
        }

        #endregion

        #region private method

        /// <summary>
        /// The global scope's IgnoreCase is turned off only while the external definitions are
        /// added, then its previous setting is restored. Every entry becomes a defined constant in
        /// the global scope.
        /// </summary>
        private void AddExtDefine( AsmConfigImp config )
        {
            bool oldIgnoreCase = Scope.Global.IgnoreCase;

            Scope.Global.IgnoreCase = false;
            foreach ( var def in config.ExternDefinition )
            {
                var numberExp = new NumberExpression( NullSrcLoc.Instance, def.Value );
                var symbol = new ConstantSymbol( NullSrcLoc.Instance, def.Key, new AsmNumber( def.Value ), null,
                    numberExp );
                symbol.IsDefined = true;
                Scope.Global.AddSymbol( symbol );
            }

            Scope.Global.IgnoreCase = oldIgnoreCase;
        }

        /// <summary>
        /// Adds chip constants only when the configuration yields a mask ROM. __port_enable__
        /// exists only for IxbeZo and NY5B, and the two version constants are marked hidden from
        /// the symbol listing. __asm_ver__ is major * 100 + minor, so 2.5 gives 205.
        /// </summary>
        private void AddIcbodySymbol()
        {
            var body = Config.GetMaskRom();
            if ( null == body )
            {
                return;
            }

            PredefineConstant( "__processor__", GetBodyNumber( Config.IcBody ), false );
            PredefineConstant( "__pin_count__", body.Pins.Count, false );

            if ( body.Family == ChipFamily.IxbeZo ||
                body.Family == ChipFamily.NY5B )
            {
                PredefineConstant( "__port_enable__", GetPortEnableDefine( body ), false );
            }

            PredefineConstant( "__asm_ver__", Config.NYASM_Version.MajorNumber * 100 + Config.NYASM_Version.MinorNumber, true );
            PredefineConstant( "__asm_build_date__", Config.NYASM_Version.BuildNumber, true );
        }

        /// <summary>
        /// NY5B shares the IxbeZo modifier. Families without a case get a NullResetVectorMod, so a
        /// modifier is always returned.
        /// </summary>
        private IResetVectorMod CreateResetVectorMod( ChipFamily family )
        {
            switch ( family )
            {
            case ChipFamily.NY4:
                return new ResetVectorModNY4( new NY45ResetVectorModAsmService( this ) );
            case ChipFamily.NY5:
                return new ResetVectorModNY5( new NY45ResetVectorModAsmService( this ) );
            case ChipFamily.IxbeZo:
                return new ResetVectorModIxbeZo( new NY45ResetVectorModAsmService( this ) );
                case ChipFamily.NY5B:
                    return new ResetVectorModIxbeZo( new NY45ResetVectorModAsmService( this ) );
            case ChipFamily.NY6:
                return new ResetVectorModNY6( new NY45ResetVectorModAsmService( this ) );
            case ChipFamily.VALRATRA:
                return new ResetVectorModVALRATRA( new NY45ResetVectorModAsmService( this ) );
            default:
                return new NullResetVectorMod();
            }
        }

        /// <summary>
        /// Builds a number from the body's description after an optional leading "NY". Each
        /// character fills the next 4 bits: digits by their value, letters by their distance from
        /// 'A' masked to 4 bits. For "NY12B" the characters 1, 2 and B (as 1) give 0x121. More than
        /// eight characters shift the first ones out of the int.
        /// </summary>
        private int GetBodyNumber( MaskRomId icBody )
        {
            var name = EnumEx.GetDescription( icBody );
            if ( name.StartsWith( "NY", StringComparison.Ordinal ) )
            {
                name = name.Substring( 2 );
            }

            int number = 0;
            for ( int i = 0; i < name.Length; i++ )
            {
                var ch = name[ i ];
                number <<= 4;
                if ( char.IsLetter( ch ) )
                {
                    number += ( ch - 'A' ) & 0xF;
                }
                else
                {
                    number += ( ch - '0' );
                }
            }
            return number;
        }

        /// <summary>
        /// Sets one bit per port that has at least one pin, from PortA in bit 0 up to PortH in bit
        /// 7. Pins on ports A and C give 0x05, and repeated ports change nothing.
        /// </summary>
        private int GetPortEnableDefine( IMicronMaskRom body )
        {
            int enableDefine = 0;
            foreach ( var pin in body.Pins )
            {
                var port = pin.Port;
                if ( port == MicronPort.PortA )
                {
                    enableDefine |= 0x01;
                }

                if ( port == MicronPort.PortB )
                {
                    enableDefine |= 0x02;
                }

                if ( port == MicronPort.PortC )
                {
                    enableDefine |= 0x04;
                }

                if ( port == MicronPort.PortD )
                {
                    enableDefine |= 0x08;
                }

                if ( port == MicronPort.PortE )
                {
                    enableDefine |= 0x10;
                }

                if ( port == MicronPort.PortF )
                {
                    enableDefine |= 0x20;
                }

                if ( port == MicronPort.PortG )
                {
                    enableDefine |= 0x40;
                }

                if ( port == MicronPort.PortH )
                {
                    enableDefine |= 0x80;
                }
            }

            return enableDefine;
        }

        /// <summary>
        /// Adds the constant only when no symbol of that name can be looked up, so an existing
        /// definition is kept. Repeated calls for the same name in a pass do nothing.
        /// isSystemHidden sets IsSystemInternal, which makes Ny45SymbolPrinter skip the symbol.
        /// </summary>
        private void PredefineConstant( string name, int value, bool isSystemHidden )
        {
            var symbolSvc = ServiceProvider.GetService<ISymbolService>();
            if ( false == symbolSvc.TryLookupSymbol( ServiceProvider, name, out ISymbol existsSymbol ) )
            {
                var symbol = new ConstantSymbol( NullSrcLoc.Instance, name, new AsmNumber( value ), null, null );
                symbol.IsSystemInternal = isSystemHidden;
                var keyLineInfo = new ParsingLocation();
                var sym = ServiceProvider.GetService<ISymbolService>();
                sym.AddSymbol( keyLineInfo, symbol );
            }
        }

        /// <summary>
        /// External definitions are added before the chip constants, and PredefineConstant then
        /// skips any name it can already look up.
        /// </summary>
        private void Reset()
        {
            NowPcExpression.Reset();
            NY45MacroExpansionState.Reset();
            Config.Reset();
            FoundEnd = false;
            _ifFalseLevel = 0;
            AddExtDefine( Config );
            AddIcbodySymbol();
            ServiceProvider.GetService<IResetVectorMod>().Reset();
        }

        /// <summary>
        /// A set FileIncluder marks the chip as already applied, so later calls return at once.
        /// Otherwise it builds a cached file factory and includer for the chip family, stores the
        /// mask ROM and instruction fixer, adds the chip constants, and registers the instruction
        /// service for the family.
        /// </summary>
        private void SetIcBody( IcProfile icProfile, IServiceContainer provider )
        {
            if ( null != FileIncluder )
            {
                return;
            }

            var family = icProfile.MaskRom.Family;
            var fileFactory = FileFactoryCreator.Create( family );
            fileFactory = new CachedFileFactory( fileFactory );
            FileIncluder = SimpleFileIncluderFactory.GetFileIncluder( this, icProfile.MaskRom, fileFactory );
            MaskRom = icProfile.MaskRom;
            InstructionFixer = Instructions.InstructionFixerfactory.Create( MaskRom );
            AddIcbodySymbol();
            if ( family == ChipFamily.IxbeZo ||
                family == ChipFamily.NY5B )
            {
                var ins = new InstructionServiceIxbeZo( Config, this );
                provider.Set<IRiscInstructionService>( ins );
                provider.Set<IAddLabelHook>( ins );
                // The new IxbeZo service missed the BeginPass that already happened, so it is
                // started at the first pass here.
                ins.BeginPass( AsmPass.PreScanMacro );
                return;
            }

            // NY8 families get a service bound to the bin generator; all other families use the
            // plain RISC service.
            if ( family == ChipFamily.NY8A ||
                family == ChipFamily.NY8B )
            {
                var svc = new InstructionServiceNY8( BinfileGenerator );
                provider.Set<IRiscInstructionService>( svc );
                return;
            }

            var svc2 = new InstructionServiceRisc();
            provider.Set<IRiscInstructionService>( svc2 );
        }
        #endregion
    }
}
