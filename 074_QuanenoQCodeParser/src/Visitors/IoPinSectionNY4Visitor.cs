/*
 * Parses the I/O pin section for one chip family, assigning pins through PinManager to key-matrix
 * inputs and outputs, direct GPIO inputs, and per-pin input and output modes. VisitMethod runs six
 * steps in a fixed order, and each step looks up its own named statement in CurrentSection and
 * does nothing when that statement is absent. Settings are written into the per-pin argument
 * dictionaries returned by PinManager.GetPin, keyed by IoDirectTokens. Mode tokens are turned into
 * IOArgumentType values through _dict.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    class IoPinSectionNY4Visitor : IoPinSectionVisitor
    {
        #region Constructors

        public IoPinSectionNY4Visitor( QCodeCodeVisitor visitor )
            : base( visitor )
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Reads the Matrix statement as a binary expression whose left side gives the input count
        /// and whose right side gives the output count. A side that is not a primitive number
        /// counts as 0 and is rejected by the checks below.
        /// </summary>
        void VisitMatrix()
        {
            CodeVariableAssignStatement st;

            if ( FindStatement( CurrentSection, "^Matrix$", out st ) )
            {
                var bexp = st.InitExpression as CodeBinaryOperatorExpression;
                if ( bexp != null )
                {
                    var lefexp = bexp.Left;
                    var rightexp = bexp.Right;
                    // Literal values arrive as doubles, so they are cast through double and
                    // truncated to int; 3.7 becomes 3.
                    int input = lefexp is CodePrimitiveExpression ? ( int )( double )( ( CodePrimitiveExpression )lefexp ).Value : 0;
                    int output = rightexp is CodePrimitiveExpression ? ( int )( double )( ( CodePrimitiveExpression )rightexp ).Value : 0;

                    var pins = PinManager.GetPins( IOPinUsedType.AllMask );
                    if ( input < 1 )
                    {
                        Error_INVALID_MATRIX_VALUE( lefexp );
                        return;
                    }
                    if ( output < 1 )
                    {
                        Error_INVALID_MATRIX_VALUE( rightexp );
                        return;
                    }
                    // Rejects layouts that give fewer keys than the pins they use. For example,
                    // 1×3 yields 3 keys on 4 pins and fails, while 2×2 yields 4 keys on 4 pins and
                    // passes.
                    if ( ( input * output ) < ( input + output ) )
                    {
                        Error_INVALID_MATRIX_VALUE( bexp );
                        return;
                    }
                    // This error does not return, so the pin layout below is still attempted when
                    // the counts exceed the pins plus the GND pin.
                    if ( ( input + output ) > ( pins.Count + GND ) )
                    {
                        Error_INVALID_MATRIX_VALUE( bexp );
                    }

                    // A four-pin device takes pins in list order. Other devices use the port-based
                    // eight-pin layout, and if that layout cannot place every pin it reports the
                    // matrix error.
                    if ( PinManager.PinCount == 4 )
                    {
                        VisitMatrix_4Pin( pins, input, output );
                        return;
                    }
                    if ( !VisitMatrix_8Pin( pins, input, output ) )
                    {
                        Error_INVALID_MATRIX_VALUE( bexp );
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the first input pins of the list as matrix inputs and the next output-minus-GND
        /// pins as outputs, stopping once both counts reach zero. With input 2, output 2 and GND in
        /// use, pins 0 and 1 become inputs and pin 2 becomes the only extra output, because GND was
        /// already added to MatrixOutputs. This layout reports nothing if the list runs out.
        /// </summary>
        private void VisitMatrix_4Pin( IList<IoPin> pins, int input, int output )
        {
            var copyi = input;
            var copyo = output - GND;
            foreach ( var iopin in pins )
            {
                if ( copyi < 1 && copyo < 1 )
                {
                    break;
                }
                if ( copyi > 0 )
                {
                    PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixInput, false );
                    PinManager.MatrixInputs.Add( iopin );
                    copyi--;
                    continue;
                }
                if ( copyo > 0 )
                {
                    PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixOutput, false );
                    PinManager.MatrixOutputs.Add( iopin );
                    copyo--;
                    continue;
                }
            }
        }

        /// <summary>
        /// Sets the resistor argument of every matrix pin from Input_Pull_High_R, compared without
        /// case: "W" gives STRONG and "S" gives WEAK. Any other value reports an error, yet the
        /// matrix pins still receive the STRONG default.
        /// </summary>
        void VisitInputPullHighR()
        {
            CodeVariableAssignStatement st;
            if ( FindStatement( CurrentSection, "^Input_Pull_High_R$", out st ) )
            {
                var exp = st?.InitExpression as CodeSnippetExpression;
                if ( exp != null )
                {
                    var si = exp.Value;
                    IOArgumentType type = IOArgumentType.STRONG;

                    if ( string.Compare( si, "W", true ) == 0 )
                    {
                        type = IOArgumentType.STRONG;
                    }
                    else if ( string.Compare( si, "S", true ) == 0 )
                    {
                        type = IOArgumentType.WEAK;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE( exp, "Input_Pull_High_R" );
                    }

                    foreach ( var pin in PinManager.IoPins )
                    {
                        Dictionary<string, object> pinArguments;
                        IOPinUsedType t = PinManager.GetPin( pin, out pinArguments );
                        // A pin qualifies only when its used type contains every bit of
                        // IOPinUsedType.Matrix.
                        if ( ( t & IOPinUsedType.Matrix ) == IOPinUsedType.Matrix )
                        {
                            pinArguments[ IoDirectTokens.RESISTOR ] = type;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each Input_Mode element, in order, onto the GPIO-input pins that VisitDirect
        /// marked; elements beyond that count report error 504 and are skipped. For example, "P:S"
        /// sets INPUT to PULL_HIGH and RESISTOR to WEAK, and "F:HT" sets INPUT to Trigger and
        /// TRIGGER to Rising.
        /// </summary>
        protected override void VisitInputMode()
        {
            CodeVariableAssignStatement st;
            if ( FindStatement( CurrentSection, "^Input_Mode$", out st ) )
            {
                var exp = st?.InitExpression as CodeIOModeArrayInitializersExpression;
                if ( exp != null )
                {
                    CodeExpressionCollection collection = exp.Initializers;
                    var pins = PinManager.GetPins( IOPinUsedType.GpioInput );
                    for ( int i = 0; i < collection.Count; i++ )
                    {
                        var modeexp = collection[ i ];
                        if ( i >= pins.Count )
                        {
                            ERROR_INTPUT_EXCEED_LIMIT( modeexp );
                            continue;
                        }
                        var ishaserror = true;
                        foreach ( var m in _inputRegexColl )
                        {
                            // The first pattern in _inputRegexColl that matches the element's
                            // string form wins, and its key becomes the pin's INPUT value.
                            var match = m.Value.Match( modeexp.ToString() );
                            if ( match.Success )
                            {
                                Dictionary<string, object> pinArgs;
                                PinManager.GetPin( pins[ i ], out pinArgs );
                                pinArgs[ IoDirectTokens.INPUT ] = m.Key;
                                if ( m.Key == IOArgumentType.PULL_HIGH )
                                {
                                    var key = match.Result( "${pull}" );
                                    // The patterns ignore case but _dict lookups are
                                    // case-sensitive, so a lower-case capture such as "p:w" gets
                                    // the WEAK default instead of STRONG.
                                    pinArgs[ IoDirectTokens.RESISTOR ] = _dict.ContainsKey( key ) ? _dict[ key ] : IOArgumentType.WEAK;
                                }
                                else
                                {
                                    var key = match.Result( "${state}" );
                                    // Likewise, "f:ht" finds no key and falls back to FALL.
                                    pinArgs[ IoDirectTokens.TRIGGER ] = _dict.ContainsKey( key ) ? _dict[ key ] : IOArgumentType.FALL;
                                }
                                ishaserror = false;
                                break;
                            }
                        }
                        // An element that matches neither pattern reports an invalid Input_Mode
                        // value and leaves that pin's arguments untouched.
                        if ( ishaserror )
                        {
                            ERROR_INVALID_VALUE( modeexp, "Input_Mode" );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each Output_Mode element onto the pins of GetPins(AllMask) in order. INITIAL is set
        /// from the level before the colon and BUSY from the token after it, so "H:BL" gives
        /// INITIAL Rising and BUSY FALL. Elements beyond the pin count report error 502.
        /// </summary>
        protected override void VisitOutputMode()
        {
            CodeVariableAssignStatement st;
            if ( FindStatement( CurrentSection, "^Output_Mode$", out st ) )
            {
                var exp = st.InitExpression as CodeIOModeArrayInitializersExpression;
                if ( exp != null )
                {
                    CodeExpressionCollection collection = exp.Initializers;
                    var pins = PinManager.GetPins( IOPinUsedType.AllMask );
                    var i = 0;
                    for ( ; i < collection.Count; i++ )
                    {
                        var modeexp = collection[ i ];
                        if ( i >= pins.Count )
                        {
                            ERROR_OUTPUT_MODE_USAGE_EXCEED_LIMIT( modeexp );
                            continue;
                        }

                        var pinargs = GetPinArguments( pins[ i ] );
                        // INPUT is set to Initial before matching, so a pin whose element is
                        // rejected is still marked this way.
                        pinargs[ IoDirectTokens.INPUT ] = IOArgumentType.Initial;

                        var ishaserror = true;
                        foreach ( var m in _outputRegexColl )
                        {
                            var match = m.Value.Match( modeexp.ToString() );
                            if ( match.Success )
                            {
                                var key = match.Result( "${state}" );
                                pinargs[ IoDirectTokens.INITIAL ] = _dict.ContainsKey( key ) ? _dict[ key ] : IOArgumentType.FALL;

                                var busyKey = match.Result( "${busy}" );
                                pinargs[ IoDirectTokens.BUSY ] = _dict.ContainsKey( busyKey ) ? _dict[ busyKey ] : IOArgumentType.FALL;

                                ishaserror = false;
                                break;
                            }
                        }
                        if ( ishaserror )
                        {
                            ERROR_INVALID_VALUE( modeexp, "Output_Mode" );
                        }
                    }
                    // The index i carries on from the first loop, so pins left without an element
                    // also get INPUT set to Initial. When there are more elements than pins, this
                    // loop does not run.
                    for ( ; i < pins.Count; i++ )
                    {
                        var pinargs = GetPinArguments( pins[ i ] );
                        pinargs[ IoDirectTokens.INPUT ] = IOArgumentType.Initial;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. GND must be known before the matrix subtracts it, the matrix must be
        /// laid out before Input_Pull_High_R tags its pins, and Direct must mark GPIO inputs before
        /// Input_Mode reads them.
        /// </summary>
        protected override void VisitMethod()
        {
            VisitUseGnd();
            VisitMatrix();
            VisitInputPullHighR();
            VisitDirect();
            VisitInputMode();
            VisitOutputMode();
        }

        /// <summary>
        /// Input_Mode patterns, keyed by the INPUT value each one selects. "P:W" and "P:S" select
        /// pull-high with a resistor strength, and "F:LT" and "F:HT" select a trigger edge.
        /// </summary>
        readonly IDictionary<IOArgumentType, Regex> _inputRegexColl = new Dictionary<IOArgumentType, Regex>
                                                                           {
                                                                               {
                                                                                   IOArgumentType.PULL_HIGH,
                                                                                   new Regex(
                                                                                       "^P:(?<pull>(W|S))$", RegOpts )
                                                                                   },
                                                                               {
                                                                                   IOArgumentType.Trigger,
                                                                                   new Regex(
                                                                                       "^F:(?<state>(LT|HT))$", RegOpts )
                                                                                   }
                                                                           };

        /// <summary>
        /// The single Output_Mode pattern: a level L or H, a colon, then a busy token BH or BL. Its
        /// key is never read.
        /// </summary>
        readonly IDictionary<string, Regex> _outputRegexColl = new Dictionary<string, Regex>
                                                                    {
                                                                        {
                                                                            string.Empty,
                                                                            new Regex( "^(?<state>[L|H]):(?<busy>(BH|BL))$",
                                                                                RegOpts )
                                                                            }
                                                                    };

        /// <summary>
        /// Turns captured tokens into argument values. H, BH and HT give Rising; L, BL and LT give
        /// FALL; W gives STRONG and S gives WEAK. Keys must match exactly, including case.
        /// </summary>
        readonly IDictionary<string, IOArgumentType> _dict = new Dictionary<string, IOArgumentType>
                                                                  {
                                                                      { "H", IOArgumentType.Rising },
                                                                      { "L", IOArgumentType.FALL },
                                                                      {
                                                                          "BH", IOArgumentType.Rising
                                                                          },
                                                                      {
                                                                          "BL", IOArgumentType.FALL
                                                                          },
                                                                      {
                                                                          "W",
                                                                          IOArgumentType.STRONG
                                                                          },
                                                                      {
                                                                          "S",
                                                                          IOArgumentType.WEAK
                                                                          },
                                                                      {
                                                                          "LT",IOArgumentType.FALL
                                                                          },
                                                                      {
                                                                          "HT",IOArgumentType.Rising
                                                                          }
                                                                  };

        #endregion Methods
    }
}
