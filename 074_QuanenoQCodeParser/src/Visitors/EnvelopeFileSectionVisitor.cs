/*
 * Reads each statement of an envelope section and, for NY5-series chips, records it as an envelope
 * file in ParseInfo.EnvlopeFiles. Each statement that VisitStatement accepts must be an assignment
 * whose label is E followed by a number from 0 to 15. A bad label reports error 5, but the file is
 * still recorded. Any exception raised during the checks reports error 405 for that statement, and
 * the loop moves on to the next statement.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    class EnvelopeFileSectionVisitor : IncludedFileSectionVisitor
    {
        #region Methods

        public EnvelopeFileSectionVisitor( QCodeCodeVisitor visitor )
            : base( visitor )
        {
        }

        public override ParseVisitResult Visit( CodeSection section )
        {
            foreach ( var s in section.Statements )
            {
                string label;
                string fileName;
                string fullPath;
                CodeExpressionCollection args;
                if ( VisitStatement( s, out label, out fileName, out fullPath, out args ) )
                {
                    try
                    {
                        if ( !( s is CodeVariableAssignStatement ) )
                        {
                            ERROR_INVALID_EXPRESSION( s );
                            continue;
                        }

                        // The regex admits no leading zeros, so "E01" fails it. "E7" passes and
                        // parses to 7, while "E16" passes the regex but fails the 0–15 range.
                        // TryParse can only fail here when the digits overflow an int.
                        bool invalidLabel = false;
                        if ( Regex.IsMatch( label, "^(E(0|[1-9][0-9]*))$", RegexOptions.IgnoreCase ) )
                        {
                            var envelopeNumber = 0;
                            if ( int.TryParse( label.Substring( 1, label.Length - 1 ), NumberStyles.Number, null, out envelopeNumber ) )
                            {
                                if ( envelopeNumber < 0 || envelopeNumber > 15 )
                                {
                                    invalidLabel = true;
                                }
                            }
                            else
                            {
                                invalidLabel = true;
                            }
                        }
                        else
                        {
                            invalidLabel = true;
                        }

                        if ( invalidLabel )
                        {
                            Error( 5, s );
                        }

                        // On NY5 every file argument is reported as invalid, and the file is
                        // created with no directives, so no argument ever reaches it.
                        if ( ParseInfo.CurrentChip.Series == ChipSeries.NY5 )
                        {
                            foreach ( var expression in args )
                            {
                                ERROR_INVALID_FILE_ARGUMENT( expression );
                            }

                            var qfile = QCodeFileFactory.Create( label, fileName, fullPath, null );
                            ParseInfo.EnvlopeFiles.Add( qfile );
                        }
                    }
                    catch
                    {
                        Error( 405, s );
                    }
                }
            }
            return new ParseVisitResult { Errors = Errhdr.Errors };
        }

        #endregion Methods
    }
}
