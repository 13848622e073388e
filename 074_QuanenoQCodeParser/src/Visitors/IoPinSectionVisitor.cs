/*
 * Base for I/O pin section visitors. Visit stores the section in CurrentSection, runs the
 * subclass's VisitMethod, and returns the errors gathered so far. The class supplies shared steps
 * that subclasses combine: reading the Use_GND flag, laying out key-matrix pins by port, marking
 * direct GPIO inputs, and fetching per-pin argument dictionaries. GND is read by the matrix
 * layouts to reduce the number of outputs they must place, so VisitUseGnd has to run before them.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    abstract class IoPinSectionVisitor : SectionVisitor
    {
        #region Constructors

        public IoPinSectionVisitor( QCodeCodeVisitor visitor )
            : base( visitor )
        {
            GND = 0;
        }

        #endregion Constructors

        #region Properties and indexers

        /// <summary>
        /// Holds 1 once Use_GND has been seen and 0 otherwise; only the constructor and VisitUseGnd
        /// set it.
        /// </summary>
        protected int GND
        {
            get;
            private set;
        }

        #endregion Properties and indexers

        #region Methods
        protected void ERROR_OUTPUT_MODE_USAGE_EXCEED_LIMIT( CodeObject obj )
        {
            Error( 502, obj );
        }

        protected void ERROR_INTPUT_EXCEED_LIMIT( CodeObject obj )
        {
            Error( 504, obj );
        }

        protected void Error_INVALID_MATRIX_VALUE( CodeObject obj )
        {
            Error( 12, obj );
        }

        /// <summary>
        /// Use_GND is a bare statement rather than an assignment. Its presence marks the GND pin as
        /// the ground reference and lists it as one matrix output.
        /// </summary>
        protected void VisitUseGnd()
        {
            CodeExpressionStatement st;
            if ( FindStatement( CurrentSection, "^Use_GND$", out st ) )
            {
                ParseInfo.IoPinManager.SetPin( IoPin.GND, IOPinUsedType.GNDReference, false );
                PinManager.MatrixOutputs.Add( IoPin.GND );
                GND = 1;
            }
        }

        /// <summary>
        /// Places inputs only on PortA pins and outputs only on PortB pins, in list order, needing
        /// one fewer output when GND is in use; pins on other ports are passed over. Returns true
        /// only when every input and output found a pin. For example, input 3 and output 4 with GND
        /// needs three PortA pins and three PortB pins.
        /// </summary>
        protected bool VisitMatrix_8Pin( IList<IoPin> pins, int input, int output )
        {
            var copyo = output - GND;
            foreach ( var iopin in pins )
            {
                if ( input < 1 && copyo < 1 )
                {
                    break;
                }
                if ( iopin.Port == MicronPort.PortA && input > 0 )
                {
                    PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixInput, false );
                    PinManager.MatrixInputs.Add( iopin );
                    input--;
                }
                else if ( iopin.Port == MicronPort.PortB && copyo > 0 )
                {
                    PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixOutput, false );
                    PinManager.MatrixOutputs.Add( iopin );
                    copyo--;
                }
            }
            return copyo < 1 && input < 1;
        }

        /// <summary>
        /// Takes inputs from PortA and then from PortB, and takes outputs from PortB or any other
        /// port, in list order. Once a PortB pin has become an input, no PortB pin is used as an
        /// output, so the remaining outputs must come from other ports. Returns true only when
        /// every input and output was placed.
        /// </summary>
        protected bool VisitMatrix_16Pin( IList<IoPin> pins, int input, int output )
        {
            output -= GND;
            bool ispbinput = false;
            foreach ( var iopin in pins )
            {
                // Stops once no inputs or outputs remain to be assigned; any GND output was
                // already subtracted above.
                if ( input < 1 && output < 1 )
                {
                    break;
                }
                if ( iopin.Port == MicronPort.PortA )
                {
                    if ( input > 0 )
                    {
                        PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixInput, false );
                        PinManager.MatrixInputs.Add( iopin );
                        input--;
                    }
                }
                else if ( iopin.Port == MicronPort.PortB )
                {
                    if ( input > 0 )
                    {
                        PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixInput, false );
                        PinManager.MatrixInputs.Add( iopin );
                        input--;
                        ispbinput = true;
                    }
                    else if ( !ispbinput && output > 0 )
                    {
                        PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixOutput, false );
                        PinManager.MatrixOutputs.Add( iopin );
                        output--;
                    }
                }
                else
                {
                    if ( output > 0 )
                    {
                        PinManager.SetPin( iopin, IOPinUsedType.KeyMatrixOutput, false );
                        PinManager.MatrixOutputs.Add( iopin );
                        output--;
                    }
                }
            }

            return output < 1 && input < 1;
        }

        /// <summary>
        /// Direct = N marks the first N pins of GetPins(AllMask) as GPIO inputs. A count above the
        /// pin count is clamped and reported, so 6 on a four-pin list marks all four pins and
        /// raises an error. A non-integer value also raises an error. A negative count marks
        /// nothing and reports nothing.
        /// </summary>
        protected void VisitDirect()
        {
            CodeVariableAssignStatement st;
            if ( FindStatement( CurrentSection, "^Direct$", out st ) )
            {
                var init = st.InitExpression as CodeSnippetExpression;
                if ( init != null )
                {
                    var pins = PinManager.GetPins( IOPinUsedType.AllMask );
                    var iserror = false;
                    int count;
                    if ( int.TryParse( init.Value, out count ) )
                    {
                        if ( count > pins.Count )
                        {
                            count = pins.Count;
                            iserror = true;
                        }
                        for ( int i = 0; i < count; i++ )
                        {
                            PinManager.SetPin( pins[ i ], IOPinUsedType.GpioInput, false );
                        }
                    }
                    else
                    {
                        iserror = true;
                    }
                    if ( iserror )
                    {
                        ERROR_INVALID_VALUE( init, "Direct" );
                    }
                }
            }
        }

        /// <summary>
        /// Returns only the argument dictionary from PinManager.GetPin, dropping the used type;
        /// callers write settings into the returned dictionary.
        /// </summary>
        protected Dictionary<string, object> GetPinArguments( IoPin pin )
        {
            Dictionary<string, object> pinArgs;
            PinManager.GetPin( pin, out pinArgs );
            return pinArgs;
        }

        public override ParseVisitResult Visit( CodeSection section )
        {
            CurrentSection = section;
            VisitMethod();
            return new ParseVisitResult { Errors = Errhdr.Errors };
        }

        protected abstract void VisitInputMode();

        protected abstract void VisitOutputMode();

        protected abstract void VisitMethod();

        /// <summary>
        /// Used by the subclass pattern tables, making every pattern case-insensitive and compiled.
        /// </summary>
        protected const RegexOptions RegOpts = RegexOptions.IgnoreCase | RegexOptions.Compiled;
        #endregion Methods
    }
}
