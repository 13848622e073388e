/*
 * Builds the symbol table section of the listing as an ISymbolVisitor. The scope calls Visit for
 * each symbol, which collects names in a SortedList. PrintBody then writes them in sorted order
 * between PrintHeader and PrintFooter.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using System.Text.RegularExpressions;

namespace Quaneno.Assembly.Asm.NY45
{
    internal class Ny45SymbolPrinter: ISymbolVisitor
    {
        /// <summary>
        /// Keyed by name with the default string comparer; Add throws ArgumentException if a name
        /// is visited twice.
        /// </summary>
        private SortedList<string, ISymbol> symList = new SortedList<string, ISymbol>();

        public Ny45SymbolPrinter( IListingWriter listingWriter, bool showLabel )
        {
            this.showLabel = showLabel;
            this.listingWriter = listingWriter;
        }

        public void Visit( ISymbol symbol )
        {
            var name = symbol.Name;
            if ( false == _validateRegex.IsMatch( name ) )
            {
                return;
            }

            symList.Add( symbol.Name, symbol );
        }

        private void Write( string text )
        {
            listingWriter.WriteMessage( text );
        }

        #region private member variable
        private readonly IListingWriter listingWriter;
        private readonly bool showLabel;
        /// <summary>
        /// Accepts names that start with a letter, underscore or @; other names are never
        /// collected.
        /// </summary>
        private readonly Regex _validateRegex = new Regex( "^[a-zA-Z_@]" );
        #endregion

        public void PrintHeader()
        {
            Write( "" );
            Write( "SYMBOL TABLE            TYPE     VALUE" );
        }

        /// <summary>
        /// Skips constants marked IsSystemInternal, labels when showLabel is false, and symbols of
        /// any other type. Each row pads the name to 23 and the kind to 9 characters and prints the
        /// value as 8 hex digits, so 26 shows as 0000001A.
        /// </summary>
        public void PrintBody()
        {
            foreach ( var item in symList )
            {
                string kind;
                if ( item.Value is ConstantSymbol )
                {
                    kind = "Constant";
                    if ( ( (ConstantSymbol)item.Value ).IsSystemInternal )
                    {
                        continue;
                    }
                }
                else if ( item.Value is DefinitionSymbol )
                {
                    kind = "Variable";
                }
                else if ( item.Value is Label )
                {
                    kind = "Label";
                    if ( false == showLabel )
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                var evalResult = item.Value.Evaluate();
                if ( false == evalResult.EvalOk )
                {
                    return;
                }

                var value = evalResult.ResultAsNumber.Number;
                Write( string.Format( "{0,-23} {1,-9}{2:X8}", item.Key, kind, value ) );
            }
        }

        public void PrintFooter()
        {
            Write( "" );
        }
    }
}
