/*
 * Parses the NY6 voice-file section into ParseInfo.VoiceFiles.Files. Each assignment statement
 * that VisitStatement accepts gets one entry, built by QCodeFileFactory from the options
 * Visit_Options returns. A non-assignment statement is reported as an invalid expression, and all
 * errors collected in Errhdr are returned once at the end.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.VoiceFile.NY6
{
    /// <summary>
    /// Parses the voice-file section for NY6; the flow matches VALRATRA but the defaults and factor
    /// names differ.
    /// </summary>
    class VoiceFileSectionVisitor : VoiceFileVisitorBase
    {
        public VoiceFileSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        { }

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
                            // attempt visit
                            var options = Visit_Options(args);

                            ParseInfo.VoiceFiles.Files.Add(QCodeFileFactory.Create(file, fileFlag, voiceNumber, options));
                        }
                        catch (Exception)
                        {
                            // An exception from Visit_Options or the factory drops this file and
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

            return new ParseVisitResult { Errors = Errhdr.Errors };
        }

        /// <summary>
        /// Defaults are an ADPCM4 factor, noise filter on, split off and STD3, and there is no MARK
        /// key. The parameter name is upper-cased but not trimmed before matching.
        /// </summary>
        private Dictionary<string,object> Visit_Options(CodeExpressionCollection collection)
        {
            var options = new Dictionary<string, object>
            {
                {"FACTOR", VoiceEncodingFactor.ADPCM4},
                {"NOISEFILTER", true},
                {"SPLIT", false},
                {"OPTIMIZER",NoiseFilterEqOptimizerType.STD3}
            };

            foreach (CodeExpression expression in collection)
            {
                var snippetExpr = expression as CodeSnippetExpression;

                if (snippetExpr != null)
                {
                    var match = ParamRegex.Match(snippetExpr.Value);

                    if (match.Success)
                    {
                        var param = match.Result("${param}").ToUpper();

                        // Name-only handlers go first, so the value is read only when none of them
                        // claims the argument.
                        if (Factor(param, options) || Split(param, options) || NoiseFilter(param, options)) continue;

                        var value = match.Groups["value"].Value.Trim();
                        if (Optimizer(param, value, options)) continue;
                    }

                    // Reached when the regex fails or no handler claims the argument. Earlier
                    // options stay in place and the file is still added.
                    ERROR_INVALID_FILE_ARGUMENT(expression);
                }
            }

            return options;
        }


        /// <summary>
        /// Here the factor is a codec name, PCM, ADPCM4 or ADPCM5; numbers are not accepted, so 6
        /// returns false.
        /// </summary>
        private bool Factor(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "PCM"))
            {
                options["FACTOR"] = VoiceEncodingFactor.PCM;
                return true;
            }

            if (IsMatch(param, "ADPCM4"))
            {
                options["FACTOR"] = VoiceEncodingFactor.ADPCM4;
                return true;
            }

            if (IsMatch(param, "ADPCM5"))
            {
                options["FACTOR"] = VoiceEncodingFactor.ADPCM5;
                return true;
            }

            return false;
        }

        private bool Optimizer(string param, string value, Dictionary<string, object> options)
        {
            if (IsMatch(param, "I"))
            {
                if (string.IsNullOrEmpty(value))
                    return true;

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
