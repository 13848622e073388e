using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.VoiceFile;

namespace Quaneno.QCode.Parser.Visitors
{
    class InstrumentSectionVisitor : IncludedFileSectionVisitor
    {
        #region Methods

        public InstrumentSectionVisitor( QCodeCodeVisitor visitor )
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

                        // Same label rule as for envelopes: "I3" passes, "I03" fails the regex,
                        // and "I20" fails the 0–15 range. TryParse fails only on int overflow.
                        bool invalidLabel = false;
                        if ( Regex.IsMatch( label, "^(I(0|[1-9][0-9]*))$", RegexOptions.IgnoreCase ) )
                        {
                            var instrumentNumber = 0;
                            if ( int.TryParse( label.Substring( 1, label.Length - 1 ), NumberStyles.Number, null, out instrumentNumber ) )
                            {
                                if ( instrumentNumber < 0 || instrumentNumber > 15 )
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
                            Error( 407, s );
                        }

                        if ( ParseInfo.CurrentChip.Series == ChipSeries.NY5 )
                        {
                            ParseNy5File( label, fileName, fullPath, args );
                        }
                    }
                    catch
                    {
                        // Any exception while checking or parsing the statement is reported as an
                        // invalid expression instead of being propagated, so the remaining
                        // statements are still visited.
                        ERROR_INVALID_EXPRESSION( s );
                    }
                }
            }
            return new ParseVisitResult { Errors = Errhdr.Errors };
        }

        /// <summary>
        /// Starts from the FourBit factor and lets each valid argument overwrite it, so the
        /// arguments "PCM" then "8" leave (VoiceEncodingFactor)8. An argument that is not a
        /// snippet, does not match ParamRegex, or gives a number outside 1–12 reports an error and
        /// leaves the factor unchanged.
        /// </summary>
        private void ParseNy5File( string label, string fileName, string fullPath, CodeExpressionCollection args )
        {
            var factor = VoiceEncodingFactor.FourBit;
            var directives = new Dictionary<string, object>();
            foreach ( var expression in args )
            {
                var exp = expression as CodeSnippetExpression;
                if ( exp == null )
                {
                    ERROR_INVALID_EXPRESSION( expression );
                    continue;
                }

                var si = exp.Value;
                var m = VoiceFileVisitorBase.ParamRegex.Match( si );
                if ( !m.Success )
                {
                    Error( 405, expression );
                    continue;
                }
                // The captured param is upper-cased, so "pcm" also selects PCM.
                var param = m.Result( "${param}" ).ToUpper();
                if ( param == "PCM" )
                {
                    factor = VoiceEncodingFactor.PCM;
                    continue;
                }

                var n = 0;
                if ( int.TryParse( param, out n ) )
                {
                    // Only 1 through 12 are cast to the enum; "0" or "13" reports error 405 and
                    // keeps the previous factor.
                    if ( n < 1 || n > 12 )
                    {
                        Error( 405, expression );
                        continue;
                    }

                    factor = ( VoiceEncodingFactor )n;
                }
                else
                {
                    Error( 405, expression );
                }
            }

            // The "FACTOR" entry is added even when every argument was rejected, so such a file
            // gets FourBit.
            directives.Add( "FACTOR", factor );

            var qfile = QCodeFileFactory.Create( label, fileName, fullPath, directives );
            ParseInfo.InstrumentFiles.Add( qfile );
        }

        #endregion Methods
    }
}
