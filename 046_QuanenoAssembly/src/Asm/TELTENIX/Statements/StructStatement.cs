/*
 * Lays out a struct by processing each member in order at a running offset and summing the sizes
 * they return. The members run inside a ScopeState pushed for the struct name. That state is
 * popped before the StructSymbol is defined with the total size. The struct symbol is then filled
 * with each member's name and symbol. A nested struct is itself a member, so its total size adds
 * into the outer struct.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.ElfFormat;
using Quaneno.Util;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    sealed class StructStatement : AbstractStructStatement
    {
        readonly string _name;
        /// <summary>
        /// Every statement passed to AddRange must implement IStructItem, otherwise the cast throws
        /// InvalidCastException when the list is filled.
        /// </summary>
        readonly List<IStructItem> _items = new List<IStructItem>();

        public StructStatement(ISrcLoc location, string name) : base(location)
        {
            _name = name;
        }

        public StructStatement(ISrcLoc srcLoc, IToken name) : base (srcLoc)
        {
            _name = name.Text;
        }

        public void AddRange(IEnumerable<IStatement> items)
        {
            _items.AddRange(items.Select(x => (IStructItem)x));
        }

        public override string GetName()
        {
            return _name;
        }

        /// <summary>
        /// A struct passes null to its parent, so a nested struct appears in the parent's member
        /// table with no symbol.
        /// </summary>
        public override IStructSymbol? GetSymbol()
        {
            return null;
        }

        public override int ProcessStruct(StateStack stack, IAssemblingContext context, int offset)
        {
            context.ListingWriter.Write(Location);
            stack.PushState(new ScopeState(Location, _name, stack.CurrentState));

            var realSize = 0;
            for (var i = 0; i < _items.Count; i++)
            {
                var structItem = _items[i];
                // Example: members of sizes 1, 2 and 1 at outer offset 0 get offsets 0, 1 and 3,
                // and realSize ends at 4.
                realSize += structItem.ProcessStruct(stack, context, offset+realSize);
            }
            stack.PopState();
            // The symbol is defined only after every member has run, so its value is the final
            // size. Member symbols are attached after it has been added.
            var structSymbol = DefineSymbol(context, _name, realSize);
            foreach(var item in _items)
            { 
                // A tag member whose lookup failed also gives null here.
                structSymbol.Add(item.GetName(), item.GetSymbol()); 
            }
            return realSize;
        }

        /// <summary>
        /// A duplicate name reports E11004 at both definitions but is still redefined. Unlike
        /// members, the absolute symbol is exported before the symbol service entry is added.
        /// </summary>
        StructSymbol DefineSymbol(IAssemblingContext context, string name, int value)
        {
            var symbols = context.ServiceProvider!.GetService<ISymbolService>();
            if (symbols.TryLookupSymbol(
                context.ServiceProvider!,
                name,
                out ISymbol symbol))
            {
                context.AddMessage(Location, MessageCode.E11004, name);
                context.AddMessage(symbol.DefineLocation, MessageCode.E11004, name);
            }
            var structSymbol = new StructSymbol(Location, name, value);
            context.BinfileGenerator.AddAbsSymbol(name, value);
            symbols.AddSymbol(Location, structSymbol);
            return structSymbol;
        }
    }
}
