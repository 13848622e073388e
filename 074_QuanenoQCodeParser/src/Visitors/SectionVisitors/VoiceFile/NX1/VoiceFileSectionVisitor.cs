/*
 * Parses the NX1 voice-file section. Each assignment statement that is not a size-optimize setting
 * is split by the inherited VisitStatement into file, flag, voice number and arguments. VidsitArg
 * turns the arguments into an options dictionary, and FactorAndAlgorithmValidator then checks the
 * factor against the chosen algorithm and fills in a default factor. QCodeFileFactory builds the
 * entry from these options and adds it to ParseInfo.VoiceFiles.Files. Once every statement has
 * been seen, the two size-optimize handlers run, and all errors gathered in Errhdr are returned in
 * one ParseVisitResult.
 */
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.VoiceFile.NX1
{
    class VoiceFileSectionVisitor : VoiceFileVisitorBase
    {
        public VoiceFileSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Service is given the two size-optimize tokens so that Visit can tell those
            // assignments apart from file entries and leave them for the handlers that run after
            // the loop.
            Service = new Service.CodeVariableAssignStmtService
            {
                TokenTable = new List<string>
                {
                    Core.Token.Tokens_Voice.Size_Optimize_ADPCM,
                    Core.Token.Tokens_Voice.Size_Optimize_SBC1
                }
            };
        }
        

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (CodeStatement statement in section.Statements)
            {
                var stmt = statement as CodeVariableAssignStatement;


                if (stmt != null)
                {
                    // Size-optimize assignments are skipped here without an error; they are
                    // applied later by Size_Optimize_SBC1 and Size_Optimize_ADPCM.
                    if (!Service.IsMatch(stmt))
                    {
                        string file, fileFlag, voiceNumber;
                        CodeExpressionCollection args;
                        // When VisitStatement returns false, this method adds no file and reports
                        // nothing further for the statement.
                        if (VisitStatement(stmt, out file, out fileFlag, out voiceNumber, out args))
                        {
                            try
                            {
                                // attempt visit.
                                CodeExpression factorExpr;
                                // VidsitArg reports bad single arguments but still returns
                                // options, so the file is still added. Only an exception thrown
                                // while parsing, validating or creating reaches the catch below,
                                // and that drops the entry.
                                var options = VidsitArg(args, out factorExpr);

                                // Validation has to wait until every argument has been read,
                                // because the ALGORITHM argument may come after the factor in the
                                // list.
                                FactorAndAlgorithmValidator(options, factorExpr);


                                ParseInfo.VoiceFiles.Files.Add(QCodeFileFactory.Create(file, fileFlag, voiceNumber,
                                    options));
                            }
                            catch
                            {
                                ERROR_INVALID_FILE_ARGUMENT(stmt);
                            }
                        }
                    }
                }
                else
                {
                    ERROR_INVALID_EXPRESSION(statement);
                }
            }

            // Each size-optimize handler is passed with its token to the inherited Visit overload.
            // These settings go to ParseInfo.VoiceFiles itself rather than to any file entry.
            Visit(Size_Optimize_SBC1, Core.Token.Tokens_Voice.Size_Optimize_SBC1);
            Visit(Size_Optimize_ADPCM, Core.Token.Tokens_Voice.Size_Optimize_ADPCM);

            return new ParseVisitResult { Errors = Errhdr.Errors };
        }

        /// <summary>
        /// Starts from the defaults SBC1, Undefined factor, noise filter on, STD3 optimizer, and
        /// split, mark and loop off; each claimed argument overwrites one entry. factorExpr keeps
        /// the last argument accepted as a factor so the validator can point its error at it. It
        /// stays null when no factor is given, which also turns off the validator's range check.
        /// </summary>
        private Dictionary<string, object> VidsitArg(CodeExpressionCollection collection, out CodeExpression factorExpr)
        {
            var options = new Dictionary<string, object>
            {
                {"ALGORITHM", VoiceEncodingAlgorithm.SBC1},
                {"FACTOR", VoiceEncodingFactor.Undefined},
                {"NOISEFILTER", true},
                {"SPLIT", false},
                {"MARK", false},
                {"OPTIMIZER", NoiseFilterEqOptimizerType.STD3},
                {"LOOP", false}
            };

            factorExpr = null;

            foreach (CodeExpression expression in collection)
            {
                var snippetExpr = expression as CodeSnippetExpression;

                if (snippetExpr != null)
                {
                    var match = ParamRegex.Match(snippetExpr.Value);

                    if (match.Success)
                    {
                        var param = match.Result("${param}").Trim();
                        // Handlers that need only the parameter name are tried first. Because ||
                        // stops at the first handler that claims the argument, a name matched here
                        // is never tried as a value or a factor.
                        if (NoiseFilter(param, options) || Split(param, options) || Mark(param, options) || Loop(param, options)) continue;

                        var value = match.Groups["value"]?.Value.Trim();
                        if (NoiseFilter_And_Optimizer(param, value, options) || Algorithm(param, value, options) || BandWidth(param, value, options)) continue;
                        // Factor is tried last because it takes a bare integer rather than a name.
                        // For example, argument 13 maps through Dict to F_22 and is remembered in
                        // factorExpr.
                        if (Factor(param, options))
                        {
                            factorExpr = expression;
                            continue;
                        }
                    }
                }

                // Reached for a non-snippet argument, a snippet the regex rejects, or one that no
                // handler claims. The options keep their earlier values.
                ERROR_INVALID_FILE_ARGUMENT(expression);
            }
            return options;
        }

        private bool NoiseFilter_And_Optimizer(string param, string value, Dictionary<string, object> options)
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

        /// <summary>
        /// Maps the ALGORITHM value to a VoiceEncodingAlgorithm; SUBBAND, SBC-1 and SBC1 all mean
        /// SBC1. An unknown value returns false and ends as an invalid-argument error.
        /// </summary>
        private bool Algorithm(string param, string value, Dictionary<string, object> options)
        {

            if (IsMatch(param, "ALGORITHM"))
            {
                if (IsMatch(value, "PCM"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.PCM;
                    return true;
                }

                if (IsMatch(value, "CELP"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.CELP;
                    return true;
                }

                if (IsMatch(value, "ADM4"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.ADM4;
                    return true;
                }

                if (IsMatch(value, "ADM5"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.ADM5;
                    return true;
                }

                if (IsMatch(value, "ADPCM4"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.ADPCM4;
                    return true;
                }

                if (IsMatch(value, "ADPCM5"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.ADPCM5;
                    return true;
                }

                if (IsMatch(value, "SBC2"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.SBC2;
                    return true;
                }

                if (IsMatch(value, "SUBBAND") || IsMatch(value, "SBC-1") || IsMatch(value,"SBC1"))
                {
                    options["ALGORITHM"] = VoiceEncodingAlgorithm.SBC1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds BANDWIDTH, which is not among the defaults, only when it is given, and the integer
        /// is cast as is to VoiceEncodingBandwidth. A missing or non-numeric value makes
        /// int.TryParse fail and the method return false.
        /// </summary>
        private bool BandWidth(string param, string value, Dictionary<string, object> options)
        {
            int n;
            if (IsMatch(param, "BANDWIDTH") && int.TryParse(value, out n))
            {
                options["BANDWIDTH"] = (VoiceEncodingBandwidth)n;
                return true;
            }
            return false;
        }


        private bool Loop(string param, Dictionary<string,object> options)
        {
            if (IsMatch(param, "Loop"))
            {
                options["LOOP"] = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only integers that are keys of Dict, from -2 through 16. For example, 5 gives
        /// Level5, -1 gives F_20, and 17 returns false.
        /// </summary>
        private bool Factor(string param, Dictionary<string, object> options)
        {
            int n;

            if (int.TryParse(param, out n) && Dict.ContainsKey(n))
            {
                options["FACTOR"] = Dict[n];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works in two steps. First, when a factor argument was given, a factor whose enum value
        /// is greater than Level12 is reported unless the algorithm is SBC1 or SBC2; for ADPCM4 and
        /// ADPCM5 it is then lowered to Level12, and for other algorithms it is kept. Second, a
        /// factor that is still Undefined gets a default chosen by algorithm.
        /// </summary>
        private void FactorAndAlgorithmValidator(Dictionary<string, object> options, CodeExpression factor)
        {
            if (factor != null && (VoiceEncodingFactor)options["FACTOR"] > VoiceEncodingFactor.Level12 && !options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.SBC1) && !options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.SBC2))
            {
                ERROR_INVALID_FILE_ARGUMENT(factor);

                if (options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.ADPCM4))
                {
                    options["FACTOR"] = VoiceEncodingFactor.Level12;
                }

                if (options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.ADPCM5))
                {
                    options["FACTOR"] = VoiceEncodingFactor.Level12;
                }
            }

            // Defaults are ADPCM4 Level5, ADPCM5 Level3, and SBC1 or SBC2 Level10, while PCM,
            // CELP, ADM4 and ADM5 stay Undefined. For example, ALGORITHM ADPCM5 with no factor
            // argument becomes Level3.
            if (options["FACTOR"].Equals(VoiceEncodingFactor.Undefined))
            {
                if (options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.ADPCM4))
                {
                    options["FACTOR"] = VoiceEncodingFactor.Level5;
                }

                if (options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.ADPCM5))
                {
                    options["FACTOR"] = VoiceEncodingFactor.Level3;
                }

                if (options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.SBC1) || options["ALGORITHM"].Equals(VoiceEncodingAlgorithm.SBC2))
                {
                    options["FACTOR"] = VoiceEncodingFactor.Level10;
                }
            }
        }

        /// <summary>
        /// Sets the ADPCM size-optimize flag from Enable or Disable and reports any other value.
        /// When GetValue yields nothing, the flag keeps its current value and this method raises no
        /// error.
        /// </summary>
        private void Size_Optimize_ADPCM(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                if (IsMatch(v, "Enable"))
                {
                    ParseInfo.VoiceFiles.OptimizeSize_ADPCM = true;
                    return;
                }

                if (IsMatch(v, "Disable"))
                {
                    ParseInfo.VoiceFiles.OptimizeSize_ADPCM = false;
                    return;
                }


                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Applies the same Enable or Disable rule as Size_Optimize_ADPCM, but to the SBC1 flag.
        /// </summary>
        private void Size_Optimize_SBC1(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                if (IsMatch(v, "Enable"))
                {
                    ParseInfo.VoiceFiles.OptimizeSize_SBC1 = true;
                    return;
                }

                if (IsMatch(v, "Disable"))
                {
                    ParseInfo.VoiceFiles.OptimizeSize_SBC1 = false;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }


        /// <summary>
        /// Maps integer factor arguments to factors: 1 to 12 give Level1 to Level12, while -2, -1,
        /// 0 and 13 to 16 map to the F_ values. The table is static, so every instance shares it.
        /// </summary>
        private static Dictionary<int, VoiceEncodingFactor> Dict { get; } = new Dictionary
            <int, VoiceEncodingFactor>
        {
            {-2, VoiceEncodingFactor.F_18},
            {-1, VoiceEncodingFactor.F_20},
            {0,VoiceEncodingFactor.F_30},
            {1, VoiceEncodingFactor.Level1},
            {2, VoiceEncodingFactor.Level2},
            {3, VoiceEncodingFactor.Level3},
            {4, VoiceEncodingFactor.Level4},
            {5, VoiceEncodingFactor.Level5},
            {6, VoiceEncodingFactor.Level6},
            {7, VoiceEncodingFactor.Level7},
            {8, VoiceEncodingFactor.Level8},
            {9, VoiceEncodingFactor.Level9},
            {10, VoiceEncodingFactor.Level10},
            {11, VoiceEncodingFactor.Level11},
            {12, VoiceEncodingFactor.Level12},
            {13, VoiceEncodingFactor.F_22},
            {14, VoiceEncodingFactor.F_24},
            {15,VoiceEncodingFactor.F_26},
            {16,VoiceEncodingFactor.F_28}
            
        };
    }
}
