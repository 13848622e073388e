/*
 * Builds a named State<InputState> for each IO-state statement, registers its label in
 * Visitor.SymbolTable as an input state, and adds the state to ParseInfo.InputStates. Duplicate
 * labels report error 104 and are skipped. Each initializer entry yields one InputState, with the
 * first snippet setting the falling path and the second setting the rising path; later entries are
 * ignored.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    class NY9TInputStateSectionVisitor : SectionVisitor
    {
        #region Methods

        public NY9TInputStateSectionVisitor( QCodeCodeVisitor visitor )
            : base( visitor )
        {
        }

        public override ParseVisitResult Visit( CodeSection section )
        {
            CurrentSection = section;

            // The mapping limit is the number of pins that PinManager returns for Touch and
            // GpioInput use, read once before the statements are walked. With three such pins,
            // entries 0 to 2 pass.
            int min = ParseInfo.IoPinManager.GetPins( IOPinUsedType.Touch, IOPinUsedType.GpioInput ).Count;
            foreach ( var s in section.Statements )
            {
                if ( s is CodeIOStateStatement )
                {
                    var label = ( s as CodeIOStateStatement ).Name;
                    var initexp = ( s as CodeIOStateStatement ).Initializer;

                    if ( Visitor.SymbolTable.ContainsKey( label ) )
                    {
                        Error( 104, s, label );
                        continue; //Label duplicated
                    }
                    Visitor.SymbolTable[label] = new Symbol( label, SymbolType.InputState );
                    var state = new State<InputState>
                                    {
                                        Name = label
                                    };

                    if ( initexp != null && initexp is CodeIOStateExpression )
                    {
                        for ( var i = 0; i < ( initexp as CodeIOStateExpression ).Initializers.Count; i++ )
                        {
                            var exp = ( ( initexp as CodeIOStateExpression ).Initializers )[ i ];
                            // An entry at or beyond the limit is reported as error 109, but its
                            // paths are still recorded.
                            if ( i >= min )
                            {
                                Error( 109, exp, label ); //Mapping 个数超过
                            }

                            var inputstate = new InputState();

                            // A sub-expression with one snippet leaves RisingPath unset. A
                            // non-snippet at position 0 leaves FallingPath unset, while position 1
                            // can still set RisingPath.
                            for ( var j = 0; j < ( exp as CodeIOStateSubExpression ).Initializers.Count; j++ )
                            {
                                if ( ( ( exp as CodeIOStateSubExpression ).Initializers )[ j ] is CodeSnippetExpression )
                                {
                                    var path = ( ( ( exp as CodeIOStateSubExpression ).Initializers )[ j ] as CodeSnippetExpression ).Value;
                                    if ( j == 0 )
                                    {
                                        inputstate.FallingPath = path;
                                    }

                                    if ( j == 1 )
                                    {
                                        inputstate.RisingPath = path;
                                    }
                                }
                            }
                            state.Pathes.Add( inputstate );
                        }
                    }

                    ParseInfo.InputStates.Add( state );
                }
            }

            return new ParseVisitResult { Errors = Errhdr.Errors };
        }

        #endregion Methods
    }
}
