/*
 * Provides the shared base for chip-specific IO section visitors. Visit stores the section in
 * CurrentSection, runs the subclass's VisitMethod and returns the errors gathered in Errhdr.
 * Subclasses read assignment values through the GetValue overloads, which report an invalid-value
 * error when conversion fails. Matrix claims key-matrix input and output pins in PinManager. The
 * ERROR_ helpers map specific problems to error ids.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Parser.Service;
using Quaneno.CodeDom;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors
{
    abstract class IOSectionVisitor : SectionVisitor
    {
        /// <summary>
        /// Case-insensitive, compiled regex options, available to derived visitors in this
        /// assembly.
        /// </summary>
        internal const RegexOptions RegOpts = RegexOptions.IgnoreCase | RegexOptions.Compiled;

        /// <summary>
        /// Each chip-specific visitor implements this method. Visit calls it once after setting
        /// CurrentSection, so it can read the section's statements.
        /// </summary>
        protected abstract void VisitMethod();

        public IOSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        { }

        /// <summary>
        /// Expects the initializer to be an array of two arrays, inputs first and outputs second.
        /// If the outer value, the first element or the second element is not an array initializer,
        /// one error is reported against the whole initializer and no pin is claimed. Bad entries
        /// inside either list are reported one at a time and skipped, and the remaining entries are
        /// still claimed.
        /// </summary>
        protected virtual void Matrix(CodeVariableAssignStatement matrixStatement)
        {
            // {{P:5:0, P:5:1}, {P:5:2}}
            var arrayExpr = matrixStatement.InitExpression as CodeArrayInitializerExpression;
            if (arrayExpr != null)
            {
                var inputColl = arrayExpr.Initializers[0] as CodeArrayInitializerExpression;
                if (inputColl != null)
                {
                    var outputColl = arrayExpr.Initializers[1] as CodeArrayInitializerExpression;
                    if (outputColl != null)
                    {
                        for (int i = 0; i < inputColl.Initializers.Count; i++)
                        {
                            var value = inputColl.Initializers[i];
                            IoPin pin;
                            // Each entry is parsed from its text form; an entry that does not form
                            // a pin is reported and skipped.
                            if (IoPin.Create(value.ToString(), out pin) == false)
                            {
                                ERROR_INVALID_MATRIX_VALUE(value);
                                continue;
                            }
                            // Ground cannot serve as a matrix input; the output list below has no
                            // such check.
                            if (pin.Equals(IoPin.GND))
                            {
                                ERROR_INVALID_MATRIX_VALUE(value);
                                continue;
                            }
                            Dictionary<string, object> temp;
                            // A pin already recorded with any usage other than None is rejected
                            // with the pin-used error.
                            if (PinManager.GetPin(pin, out temp) != IOPinUsedType.None)
                            {
                                ERROR_PIN_HAS_USED(value, pin);
                                continue;
                            }
                            // Marks the pin's usage and appends it to MatrixInputs, so the usage
                            // record and the input list stay in step.
                            PinManager.SetPin(pin, IOPinUsedType.KeyMatrixInput, false);
                            PinManager.MatrixInputs.Add(pin);
                        }

                        for (int i = 0; i < outputColl.Initializers.Count; i++)
                        {
                            var value = outputColl.Initializers[i];
                            IoPin pin;
                            if (IoPin.Create(value.ToString(), out pin) == false)
                            {
                                ERROR_INVALID_MATRIX_VALUE(value);
                                continue;
                            }
                            Dictionary<string, object> temp;
                            if (PinManager.GetPin(pin, out temp) != IOPinUsedType.None)
                            {
                                ERROR_INVALID_MATRIX_VALUE(value);
                                continue;
                            }
                            // Output pins pass the same usage check, but a conflict is reported as
                            // a matrix-value error, and accepted pins go to MatrixOutputs.
                            PinManager.SetPin(pin, IOPinUsedType.KeyMatrixOutput, false);
                            PinManager.MatrixOutputs.Add(pin);
                        }
                        // Returning here skips the structural error below, which fires only when
                        // the expected nested shape is missing.
                        return;
                    }
                }
            }
            ERROR_INVALID_MATRIX_VALUE(matrixStatement.InitExpression);
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            // CurrentSection must be set before VisitMethod runs, because VisitMethod reads the
            // current section.
            CurrentSection = section;

            VisitMethod();

            // The result carries the error list from Errhdr, which includes the errors reported
            // during this visit.
            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }

        /// <summary>
        /// Reads the value through the service and reports an invalid-value error on failure, so
        /// callers only need to check the return value.
        /// </summary>
        internal bool GetValue(CodeVariableAssignStatement stmt, out string value)
        {
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                return true;
            }
            ERROR_INVALID_VALUE(stmt);
            return false;
        }

        internal bool GetValue(CodeVariableAssignStatement stmt, out int value)
        {
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                return true;
            }
            ERROR_INVALID_VALUE(stmt);
            return false;
        }

        /// <summary>
        /// Reads the value as text and parses it into a pin. A parse failure is reported here, but
        /// a failed text read returns false with pin set to null and no error from this method.
        /// </summary>
        internal bool GetValue(CodeVariableAssignStatement stmt, out IoPin pin)
        {
            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                if (IoPin.Create(value, out pin))
                {
                    return true;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            pin = null;
            return false;
        }

        /// <summary>
        /// Reports a malformed matrix entry under RespectiveWordExpected.
        /// </summary>
        protected void ERROR_INVALID_MATRIX_VALUE(CodeObject obj)
        {
            this.Error(ErrorId.RespectiveWordExpected, obj);
        }

        protected void ERROR_UNKNOWN_OPTION_NAME(CodeObject obj)
        {
            this.Error(ErrorId.UnknownKeyWord, obj);
        }

        /// <summary>
        /// Passes the pin formatted with the "F" format string as the message argument.
        /// </summary>
        protected void ERROR_PIN_HAS_DEFINE(CodeObject obj, IoPin pin)
        {
            this.Error(ErrorId.PinHasDefine, obj, new object[] { pin.ToString("F") });
        }
    }
}
