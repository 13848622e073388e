/*
 * Defines a cheap local label at the current program counter. The cheap-local-label service turns
 * the base name into a mangled name, and the context resets that numbering at the start of pass 2.
 * A new name becomes a Label that is registered with the symbol service and sent to the binary
 * file generator as a local symbol with no type. A name already present goes through
 * ProcessOldSymbol instead. Subclasses can change the symbol created, the handling of an existing
 * one and the listing.
 */
using Quaneno.Assembly.Asm.TELTENIX.Instructions;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Service.details;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXCheapLabelStatement : AbstractStatement
    {
        public TELTENIXCheapLabelStatement(ISrcLoc location, IdToken id) : base(location)
        {
            BaseName = id.Text;
        }
        
        public string BaseName { get; set; }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                context.ListingWriter.Write(Location);
                return;
            }
            
            // When the state stack says statements are not being processed, nothing is defined or
            // listed.
            if (!stack.CanProcessStatement)
            {
                return;
            }

            ICheapLocalLabelService cheapLocalLabelService = context.ServiceProvider.GetService<ICheapLocalLabelService>();
            string cheapLocalName = cheapLocalLabelService.ManglingName(BaseName);

            // label
            ISymbol symbol = stack.FindSymbol(cheapLocalName);
            if (symbol != null)
            {
                ProcessOldSymbol(context, symbol);
                return;
            }

            IAddress currentPc = context.GetCurrentPc();
            ISymbol newSymbol = CreateSymbol(cheapLocalName, currentPc, context.BinfileGenerator.GetSectionIndex(), context);
            
            // A subclass may return null; then only the source line is listed and no symbol is
            // added.
            if (newSymbol == null)
            {
                context.ListingWriter.Write(Location);
                return;
            }

            // 将符号定义
            context.ServiceProvider.GetService<ISymbolService>().AddSymbol(Location, newSymbol);

            // 把符号信息送到binfile生成器那儿
            context.BinfileGenerator.AddSymbol(newSymbol.Name, ElfFormat.SymbolBind.Local, ElfFormat.ElfSymbolType.NoType);

            // listing
            WriteListing(context, currentPc);
        }

        protected virtual ISymbol CreateSymbol(string name, IAddress addr, int sectionIndex, IAssemblingContext context)
        {
            return new Label(Location, name, addr, sectionIndex);
        }
        
        protected virtual void ProcessOldSymbol(IAssemblingContext context, ISymbol oldSymbol)
        {
            IAddress currentPc = context.GetCurrentPc();
            // A symbol already marked defined is a duplicate. E11005 is raised twice, once at this
            // line and once at the first definition, and both messages name the base name followed
            // by '?'.
            if (oldSymbol.IsDefined)
            {
                context.AddMessage(Location, MessageCode.E11005, BaseName + '?');
                context.AddMessage(oldSymbol.DefineLocation, MessageCode.E11005, BaseName + '?');
                WriteListing(context, currentPc);
                return;
            }

            // 重复定义，首先检查地址是否相同
            Label labelOld = oldSymbol as Label;
            // Only Label symbols are checked. A different address, for example 0x0105 here against
            // 0x0100 recorded, gives E00127, but the symbol is still marked defined.
            if (labelOld != null && context.GetCurrentPc().RomAddress != labelOld.Address.RomAddress)
            {
                context.AddMessage(Location, MessageCode.E00127);
            }
            WriteListing(context, currentPc);

            // 设置标明已经定义
            oldSymbol.IsDefined = true;
        }

        protected virtual void WriteListing(IAssemblingContext context, IAddress currentAddress)
        {
            // listing
            NullListingData listingData = new NullListingData();
            // NullListingData lists the address and the source line with no bytes beside them.
            context.ListingWriter.Write(currentAddress, Location, listingData);
        }
    }
}
