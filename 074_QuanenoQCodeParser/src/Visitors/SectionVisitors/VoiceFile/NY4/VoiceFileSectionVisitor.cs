/*
 * Parses the NY4 voice-file section. VisitStatement splits each assignment statement into file,
 * flag, voice number and arguments, and Visit_Options turns the arguments into an options
 * dictionary. QCodeFileFactory builds the entry from these options and adds it to
 * ParseInfo.VoiceFiles.Files. The options carry a factor and a frame size plus noise-filter,
 * optimizer, split and mark settings, and there are no algorithm or size-optimize settings.
 */
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.VoiceFile.NY4
{
    /// <summary>
    /// Ny4 Voice File Section.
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
                            // An exception from option parsing or from the factory drops this file
                            // and reports the whole statement. Per-argument errors raised inside
                            // Visit_Options do not stop the file from being added.
                            var options = Visit_Options(args);

                            ParseInfo.VoiceFiles.Files.Add(QCodeFileFactory.Create(file, fileFlag, voiceNumber, options));
                        }
                        catch
                        {
                            ERROR_INVALID_FILE_ARGUMENT(statement);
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

        private Dictionary<string,object> Visit_Options(CodeExpressionCollection collection)
        {
            var options = new Dictionary<string, object>
            {
                {"FACTOR" ,VoiceEncodingFactor.Level6 },
                {"FRAMESIZE", NY4VoiceFrameSize.FS_32},
                {"OPTIMIZER",NoiseFilterEqOptimizerType.STD3},
                {"NOISEFILTER",true},
                {"SPLIT",false},
                {"MARK",false}
            };

            foreach (CodeExpression expression in collection)
            {
                var snippetExpr = expression as CodeSnippetExpression;

                if (snippetExpr != null)
                {
                    var match = ParamRegex.Match(snippetExpr.Value);

                    if (match.Success)
                    {
                        var param = match.Result("${param}").Trim();

                        if (NoiseFilter(param, options) || FrameSize(param, options) || Split(param, options) || Mark(param,options)) continue;

                        var value = match.Groups["value"]?.Value.Trim();
                        if (Optimizer_And_NoiseFilter(param, value, options) || Factor(param,options)) continue;
                    }
                }

                ERROR_INVALID_FILE_ARGUMENT(expression);
            }

            return options;
        }

        /// <summary>
        /// Accepts PCM, or an integer from 1 to 12 cast straight to VoiceEncodingFactor, so 7 gives
        /// (VoiceEncodingFactor)7. Factor is the last handler tried, so every argument it rejects
        /// also sets FACTOR to Undefined, even when an earlier argument had set a valid factor.
        /// </summary>
        private bool Factor(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "PCM"))
            {
                options["FACTOR"] = VoiceEncodingFactor.PCM;
                return true;
            }


            int n;
            if (int.TryParse(param, out n) && (n >= 1 && n <= 12))
            {
                options["FACTOR"] = (VoiceEncodingFactor) n;
                return true;
            }

            options["FACTOR"] = VoiceEncodingFactor.Undefined;
            return false;
        }
        
        /// <summary>
        /// FL selects the 64 frame size and FS the 32 one; FS restates the default.
        /// </summary>
        private bool FrameSize(string param, Dictionary<string, object> options)
        {
            if (IsMatch(param, "FL"))
            {
                options["FRAMESIZE"] = NY4VoiceFrameSize.FS_64;
                return true;
            }

            if (IsMatch(param, "FS"))
            {
                options["FRAMESIZE"] = NY4VoiceFrameSize.FS_32;
                return true;
            }

            return false;
        }

        private bool Optimizer_And_NoiseFilter(string param, string value, Dictionary<string,object> options)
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
