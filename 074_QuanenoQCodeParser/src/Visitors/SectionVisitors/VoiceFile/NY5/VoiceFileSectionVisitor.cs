/*
 * Parses the NY5 voice-file section. Each assignment statement that VisitStatement splits into
 * file, flag, voice number and arguments becomes one entry in ParseInfo.VoiceFiles.Files, built by
 * QCodeFileFactory from the options VisitArgs returns. The only options are factor, split and
 * mark, and each is taken from the parameter name alone.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.VoiceFile.NY5
{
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
                            var options = VisitArgs(args);

                            ParseInfo.VoiceFiles.Files.Add(QCodeFileFactory.Create(file, fileFlag, voiceNumber, options));
                        }
                        catch
                        {
                            // Any exception from argument parsing or from the factory drops this
                            // file and reports the statement as a whole.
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
        /// Starts from Level6 with split and mark off. Argument values are never read here, only
        /// the parameter name.
        /// </summary>
        private Dictionary<string, object> VisitArgs(CodeExpressionCollection args)
        {
            var options = new Dictionary<string, object>
            {
                {"FACTOR", VoiceEncodingFactor.Level6},
                {"SPLIT", false},
                {"MARK", false}
            };

            foreach (CodeExpression argument in args)
            {
                var snippet = argument as CodeSnippetExpression;

                if (snippet != null)
                {
                    Match match = ParamRegex.Match(snippet.Value);

                    // The continue keeps the same argument from being reported a second time at
                    // the end of the loop.
                    if (!match.Success)
                    {
                        ERROR_INVALID_FILE_ARGUMENT(argument);
                        continue;
                    }


                    var param = match.Result("${param}").Trim();

                    // attempt to visit 
                    if (Split(param, options) || Mark(param, options) || Factor(param,options)) continue;
                }

                ERROR_INVALID_FILE_ARGUMENT(argument);
            }
            return options;
        }

        /// <summary>
        /// Accepts PCM, or an integer from 1 to 12 cast straight to VoiceEncodingFactor. For
        /// example, 0 or 13 returns false and is reported, and a rejected argument leaves FACTOR
        /// unchanged.
        /// </summary>
        private bool Factor(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "PCM"))
            {
                options["FACTOR"] = VoiceEncodingFactor.PCM;
                return true;
            }

            int n;
            if (int.TryParse(param,out n) && (n >= 1 && n <= 12))
            {
                options["FACTOR"] = (VoiceEncodingFactor) n;
                return true;
            }

            return false;
        }
    }
}
