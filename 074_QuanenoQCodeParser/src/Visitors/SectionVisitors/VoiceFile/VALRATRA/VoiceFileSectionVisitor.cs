/*
 * Parses the VALRATRA voice-file section. Each assignment statement that VisitStatement splits
 * into file, flag, voice number and arguments gets its options from Visit_Args and is added to
 * ParseInfo.VoiceFiles.Files through QCodeFileFactory. A non-assignment statement is reported as
 * an invalid expression, and all collected errors are returned together.
 */
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.CodeDom;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.VoiceFile.VALRATRA
{
    /// <summary>
    /// Parses the voice-file section for VALRATRA: each assignment statement becomes one file entry
    /// built from its parsed options.
    /// </summary>
    class VoiceFileSectionVisitor : VoiceFileVisitorBase
    {
        public VoiceFileSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {

        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (CodeStatement statement in section.Statements)
            {
                var stmt = statement as CodeVariableAssignStatement;


                if (stmt != null)
                {
                    string file, fileFlag, voiceNumber;
                    CodeExpressionCollection args;
                    if (VisitStatement(stmt, out file, out fileFlag, out voiceNumber, out args))
                    {
                        try
                        {
                            var options = Visit_Args(args);
                            ParseInfo.VoiceFiles.Files.Add(QCodeFileFactory.Create(file, fileFlag, voiceNumber, options));
                        }
                        catch
                        {
                            // An exception from Visit_Args or the factory drops this file and
                            // reports the whole statement.
                            ERROR_INVALID_FILE_ARGUMENT(stmt);
                        }
                    }
                }
                else
                {
                    ERROR_INVALID_EXPRESSION(statement);
                }
            }

            return new ParseVisitResult {Errors = Errhdr.Errors};
        }

        /// <summary>
        /// Starts from the VALRATRA defaults, so an empty argument list still yields ADPCM, noise filter
        /// on, no split and the STD3 optimizer.
        /// </summary>
        private Dictionary<string, object> Visit_Args(CodeExpressionCollection collection)
        {
            var options = new Dictionary<string, object>
            {
                {"FACTOR", VoiceEncodingFactor.ADPCM},
                {"NOISEFILTER", true},
                {"SPLIT",false},
                {"OPTIMIZER",NoiseFilterEqOptimizerType.STD3}
            };

            foreach (CodeExpression expression in collection)
            {
                // A non-snippet argument is reported, but the loop continues with the next
                // argument.
                if (!(expression is CodeSnippetExpression))
                {
                    ERROR_INVALID_FILE_ARGUMENT(expression);
                    continue;
                }

                CodeSnippetExpression snippetExpr = expression as CodeSnippetExpression;

                var match = ParamRegex.Match(snippetExpr.Value);

                if (match.Success)
                {
                    // Both the name and, below, the value are upper-cased but not trimmed.
                    var param = match.Result("${param}").ToUpper();

                    // Name-only handlers go first; the optimizer is tried only when Split,
                    // NoiseFilter and Factor all decline.
                    if (Split(param, options) || NoiseFilter(param, options) || Factor(param, options)) continue;

                    var value = match.Groups["value"].Value.ToUpper();
                    if (Optimizer(param, value, options)) continue;
                }
                // Reached when the regex fails or nothing claims the snippet. The break stops at
                // the first such argument, so later arguments are neither applied nor reported,
                // and the options gathered so far are still used for the file.
                ERROR_INVALID_FILE_ARGUMENT(expression);
                break;
            }

            return options;
        }

        /// <summary>
        /// Only PCM and ADPCM are factors here, and ADPCM is also the default.
        /// </summary>
        private bool Factor(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "PCM"))
            {
                options["FACTOR"] = VoiceEncodingFactor.PCM;
                return true;
            }

            if (IsMatch(param, "ADPCM"))
            {
                options["FACTOR"] = VoiceEncodingFactor.ADPCM;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only "I" with a whole number that OptimizerFactory maps to a type is accepted; an empty
        /// value is rejected for VALRATRA.
        /// </summary>
        private bool Optimizer(string param, string value, Dictionary<string, object> options)
        {
            if (IsMatch(param, "I"))
            {
                int n;
                NoiseFilterEqOptimizerType type;
                if (int.TryParse(value, out n) && OptimizerFactory.GetOptimizerType(n, out type))
                {
                    options["OPTIMIZER"] = type;
                    return true;
                }
            }

            return false;
        }
    }
}
