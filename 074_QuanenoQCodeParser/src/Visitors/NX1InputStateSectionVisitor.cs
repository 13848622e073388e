/*
 * Turns each IO-state statement of the section into a named State<InputState> that is added to
 * ParseInfo.InputStates, and registers its label in Visitor.SymbolTable as an input state. A label
 * already in the table reports error 104 and the statement is skipped. Each initializer entry
 * becomes one InputState whose first snippet is the falling path and whose second snippet is the
 * rising path. Other statement kinds are passed over.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    class NX1InputStateSectionVisitor : SectionVisitor
    {
        #region Methods

        public NX1InputStateSectionVisitor( QCodeCodeVisitor visitor )
            : base( visitor )
        {
        }

        public override ParseVisitResult Visit( CodeSection section )
        {
            CurrentSection = section;

            var defaultpins = PinManager.GetPins( IOPinUsedType.GpioInput );
            // The mapping limit is taken from the pin assignments as they stand when this section
            // is visited: matrix keys (inputs × outputs), plus GPIO inputs, plus two per touch
            // key. A 2×3 matrix, 2 GPIO inputs and 1 touch key allow entries 0 through 9.
            var limitcount = PinManager.MatrixInputs.Count * PinManager.MatrixOutputs.Count;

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
                            // An entry past the limit is reported, but its paths are still added
                            // to the state.
                            if ( i >= ( limitcount + defaultpins.Count + ( ParseInfo.TouchKey.Keys.Count * 2 ) ) )
                            {
                                Error( 109, exp, label ); //Mapping 个数超过
                            }

                            if ( state == null )
                            {
                                continue;
                            }
                            var inputstate = new InputState();

                            // Only the first two positions are read. A non-snippet entry at either
                            // position leaves that path unset.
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
