/*
 * Collects record-item assignments whose value is an array initializer and turns each into a
 * RecordItem appended to ParseInfo.Record.Sections. Visit depends on Accept having run, because
 * ParseInfo and the error calls go through the visitor Accept stores. Each item starts from this
 * object's Algorithm and Storage defaults. Its entries each hold a label at index 0 and a value at
 * index 1, and are dispatched by label to the Length, Algorithm, Storage or Size handler.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Record.NX1EF
{
    internal class Visitor_Record_Item
    {
        /// <summary>
        /// Serves as the default for each new RecordItem until an Algorithm entry overrides it.
        /// </summary>
        public RecordAlgorithm Algorithm { get; set; } = RecordAlgorithm.Subband;
        /// <summary>
        /// Copied into each new RecordItem. Unless it is set, it holds the enum's default value.
        /// </summary>
        public StorageType Storage { get; set; }

        public List<CodeVariableAssignStatement> Stmts { get; } = new List<CodeVariableAssignStatement>();

        private SectionVisitor Visitor { get; set; }

        public bool Accept( SectionVisitor visitor, CodeVariableAssignStatement stmt )
        {
            // Replaced on every call, so Visit and the error helpers use the visitor from the
            // latest Accept.
            Visitor = visitor;

            if (stmt.InitExpression is CodeArrayInitializerExpression)
            {

                Stmts.Add( stmt );

                return true;
            }

            return false;
        }

        public ParseInformation ParseInfo => Visitor.ParseInfo;

        /// <summary>
        /// Reports the statement, using its name as the label.
        /// </summary>
        public void ERROR_INVALID_VALUE(CodeVariableAssignStatement stmt)
        {
            Visitor.ERROR_INVALID_VALUE( stmt ,  stmt.Name );
        }
      

        /// <summary>
        /// Returns false when the label is not Length, so the next handler is tried. The value is
        /// converted to milliseconds and rounded up to whole seconds: 1500 ms gives 2 and 2000 ms
        /// gives 2. A result below 1, such as from 0 ms, is stored as 1 but still reported.
        /// </summary>
        private bool VisitLength( CodeArrayInitializerExpression array, RecordItem section )
        {
            var label = array.Initializers[0].ToString();

            if( !Regex.IsMatch( label, "^Length$", RegexOptions.IgnoreCase ) )
                return false;

            try
            {
                var val = array.Initializers[1].ToString();

                var ms = Converter.TimeConverter.ConvertToMS( val );

                section.Length = (int)Math.Ceiling( ms / 1000d );

                if( section.Length < 1 )
                {
                    section.Length = 1;
                    Visitor.ERROR_INVALID_VALUE( array, label );
                }
                
                return true;
            }
            catch( Exception )
            {
                Visitor.ERROR_INVALID_VALUE( array, label );
            }
            return false;
        }

        /// <summary>
        /// Maps SBC-1, ADPCM and KRecord, matched whole and case-insensitively, to Subband, ADPCM5
        /// and KRecord. An unknown value is reported but still returns true, so no error 900 is
        /// added and the item keeps its default algorithm.
        /// </summary>
        private bool VisitAlgorithm( CodeArrayInitializerExpression array, RecordItem section )
        {
            var label = array.Initializers[0].ToString();

            if( !Regex.IsMatch( label, "^Algorithm$", RegexOptions.IgnoreCase ) )
                return false;

            var item = array.Initializers[1].ToString();

            if( Regex.IsMatch( item, "^SBC-1$", RegexOptions.IgnoreCase ) )
            {
                section.Algorithm = RecordAlgorithm.Subband;
                return true;
            }
            if( Regex.IsMatch( item, "^ADPCM$", RegexOptions.IgnoreCase ) )
            {
                section.Algorithm = RecordAlgorithm.ADPCM5;
                return true;
            }
            if( Regex.IsMatch( item, "^KRecord$", RegexOptions.IgnoreCase ) )
            {
                section.Algorithm = RecordAlgorithm.KRecord;
                return true;
            }

            Visitor.ERROR_INVALID_VALUE( array, label );

            return true;
        }

        /// <summary>
        /// Follows the same pattern as VisitAlgorithm for EF, SPI0 and SPI1. Unknown values are
        /// reported, return true and keep the default storage.
        /// </summary>
        private bool VisitStorage( CodeArrayInitializerExpression array, RecordItem section )
        {
            var label = array.Initializers[0].ToString();

            if( !Regex.IsMatch( label, "^Storage$", RegexOptions.IgnoreCase ) )
                return false;

            var item = array.Initializers[1].ToString();

            if( Regex.IsMatch( item, "^EF$", RegexOptions.IgnoreCase ) )
            {
                section.Storage = StorageType.EmbeddedFlash;
                return true;
            }
            if( Regex.IsMatch( item, "^SPI0$", RegexOptions.IgnoreCase ) )
            {
                section.Storage = StorageType.SPI0;
                return true;
            }
            if( Regex.IsMatch( item, "^SPI1$", RegexOptions.IgnoreCase ) )
            {
                section.Storage = StorageType.SPI1;
                return true;
            }

            Visitor.ERROR_INVALID_VALUE( array, label );

            return true;
        }

        /// <summary>
        /// Unlike Algorithm and Storage, an unparsable size returns false after reporting, so
        /// VisitSection adds error 900 as well.
        /// </summary>
        private bool VisitSize( CodeArrayInitializerExpression array, RecordItem section )
        {
            var label = array.Initializers[0].ToString();

            if( !Regex.IsMatch( label, "^Size$", RegexOptions.IgnoreCase ) )
                return false;

            var item = array.Initializers[1].ToString();


            if (Converter.SizeConverter.TryToParse( item, out var size ))
            {
                section.Size = size;
                return true;
            }

            Visitor.ERROR_INVALID_VALUE( array, label );


            return false;
        }

        /// <summary>
        /// Each entry is cast to an array initializer, so a non-array entry throws. The || chain
        /// stops at the first handler whose label matches, and an entry no handler claims gets
        /// error 900.
        /// </summary>
        private void VisitSection( CodeArrayInitializerExpression collection, RecordItem section )
        {
            foreach( var item in collection.Initializers )
            {
                if (VisitAlgorithm((CodeArrayInitializerExpression)item, section) ||
                    VisitStorage((CodeArrayInitializerExpression)item, section) ||
                    VisitLength((CodeArrayInitializerExpression)item, section) ||
                    VisitSize((CodeArrayInitializerExpression)item, section))
                {
                    continue;
                }

                Visitor.Error(900, item);
            }
        }

        /// <summary>
        /// Builds one RecordItem per collected statement, labelled with the statement name. The
        /// item is added to Sections even when some of its entries were reported.
        /// </summary>
        public void Visit()
        {
            foreach( var stmt in Stmts )
            {
                if (stmt.InitExpression is CodeArrayInitializerExpression init)
                {
                    var section = new RecordItem
                    {
                        Label = stmt.Name,
                        Algorithm = Algorithm,
                        Storage = Storage
                    };

                    VisitSection( init, section );
                    ParseInfo.Record.Sections.Add( section );
                }
            }
        }
    }
}
