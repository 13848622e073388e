/*
 * Handles the end-of-program directive. When the configuration asks for a program checksum, it
 * first emits a checksum address symbol, then lists the line, marks the dialect context as having
 * found its end and ends the main file. The symbol is a local label when no linker is used and an
 * external reference otherwise.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.Collections.Generic;
    using Quaneno.Assembly.Asm.BinFile;
    using Quaneno.Assembly.Asm.Exceptions;
    using Quaneno.Assembly.Asm.Expressions;
    using Quaneno.Assembly.Asm.Listings;
    using Quaneno.Assembly.Asm.Service;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45EndStatement : AbstractStatement
    {
        #region Constructors

        public NY45EndStatement(ISrcLoc location) : base(location)
        {
        }
        #endregion

        #region Methods
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (context.Config.ProgramChecksum)
            {
                AddCheckSumSymbol(context);
            }

            context.ListingWriter.Write(Location);

            ((NY45AssemblingContext)context).FoundEnd = true;
            context.EndMainFile();
        }


        #endregion PublicMethods
        #region PrivateMethods
        /// <summary>
        /// The generated statement runs with an EmptyListingWriter so it adds no listing line. The
        /// saved writer is put back once the symbol statement has been processed.
        /// </summary>
        private void AddCheckSumSymbol(IAssemblingContext context)
        {
            IListingWriter listingWriter = context.ListingWriter;
            context.ListingWriter = new EmptyListingWriter(null);
            if (context.Config.NoLinker)
            {
                context.DoStatement(new DefineLabelStatement(Location, "__CHECKSUM_ADDR__"));
            }
            else
            {
                List<string> symbols = new List<string>();
                symbols.Add("__CHECKSUM_ADDR__");
                context.DoStatement(new ExternalSymbolStatement(Location, false, symbols));
            }

            context.ListingWriter = listingWriter;
        }
        #endregion
    }
}
